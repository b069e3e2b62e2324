/*
 * Tests of the attachments dialog and its grid. Each test builds an item table, an
 * AttachmentsService with some stored attachments and a DataSet read from that service. It sets
 * up, in order, the steps for each window it expects, then calls the modal ShowDialog, and after
 * it returns it checks the rows of the DataSet and the collected message texts. Mouse, key, drag
 * and paint input is given by raising the grid's protected handlers directly, at pixel points
 * computed by CellPoint. CellPoint and Paint are internal because GridAgentTests uses them too.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Sage.Business.AOF.Services;
using Sage.Windows.Forms.AOF;
using Syncfusion.Windows.Forms.Grid;
using Xunit;

namespace Sage.LS1.NotesAndAttachments.Tests
{
	public class AttachmentsDlgTests
	{
		private static GridDataBoundGrid Grid(Form dlg)
		{
			return Ui.Find<GridDataBoundGrid>(dlg, "gridAttachments");
		}

		/// <summary>
		/// Toolbar items are looked up by name in the ToolStrip named toolStrip1, so a renamed
		/// button makes the indexer return null and the test fail there.
		/// </summary>
		private static ToolStripItem Button(Form dlg, string name)
		{
			return Ui.Find<ToolStrip>(dlg, "toolStrip1").Items[name];
		}

		private static DataTable Rows(DataSet attachments)
		{
			return attachments.Tables[0];
		}

		/// <summary>
		/// A point inside the cell, in the grid's coordinates.
		/// </summary>
		internal static Point CellPoint(GridDataBoundGrid grid, int row, int col)
		{
			int left = 0;
			for (int c = 0; c < col; c++)
			{
				int width;
				int r;
				int found;
				// The loop body is empty on purpose: the condition does the work, and width ends
				// at the first pixel past column c. This relies on columns lying side by side from
				// x = 0.
				for (width = 0; grid.PointToRowCol(new Point(left + width, 1), out r, out found) && found == c; width++)
				{
				}
				left += width;
			}
			return new Point(left + 5, row * grid.DefaultRowHeight + 5);
		}

		/// <summary>
		/// A left click on a row's Description cell, with Ctrl held or not.
		/// </summary>
		private static void ClickDescription(GridDataBoundGrid grid, int row, bool control)
		{
			Point description = CellPoint(grid, row, grid.NameToColIndex("Description"));
			// The reset sits in finally so that it runs even when raising the mouse event throws,
			// and later clicks in the same test are not affected.
			Ui.HoldControl(control);
			try
			{
				Ui.Raise(grid, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, description.X, description.Y, 0));
			}
			finally
			{
				Ui.HoldControl(false);
			}
		}

		private static void Drop(GridDataBoundGrid grid, string handler, DragEventArgs args)
		{
			Ui.Raise(grid, handler, args);
		}

		/// <summary>
		/// The allowed effect is Copy and the starting Effect is None, so an assertion on Effect
		/// sees only what the dialog's drag handler set.
		/// </summary>
		private static DragEventArgs Drag(params string[] files)
		{
			return new DragEventArgs(new DataObject(DataFormats.FileDrop, files), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.None);
		}

		[Fact]
		public void ShowsTheAttachmentsWithTheFirstRowSelected()
		{
			Ui.Run(delegate
			{
				DataTable items = Items.Table("Pump", "Valve");
				AttachmentsService service = new AttachmentsService();
				Items.StoreAttachment(service, items.Rows[0], Items.NewFile("manual.txt"));
				Items.StoreAttachment(service, items.Rows[0], Items.NewFile("drawing.dwg"));
				List<int> selected = null;
				bool openEnabled = false;
				// The checks run while the dialog is shown modally. Their results are copied into
				// locals and asserted after ShowDialog returns.
				Ui.When("Attachments - 1", delegate (Form dlg)
				{
					// Row 0 is the header, so row 1 is the first attachment. It is expected to be
					// selected when the dialog opens, with Open and Delete enabled.
					selected = GridUtility.GetRowNumbersForAnySelection(Grid(dlg));
					openEnabled = Button(dlg, "toolStripOpen").Enabled && Button(dlg, "toolStripDelete").Enabled;
					Assert.Equal("manual.txt", Grid(dlg)[1, Grid(dlg).NameToColIndex("Name")].Text);
					dlg.Close();
				});
				new AttachmentsDlg(service).ShowDialog(items.Rows[0], service.GetAttachments(items.Rows[0]));
				Assert.Equal(new List<int> { 1 }, selected);
				Assert.True(openEnabled);

				// The second item has no stored attachments. The title passed to Show replaces the
				// default one, and Open and Delete are expected to be disabled because nothing can
				// be selected.
				AttachmentsDlg empty = new AttachmentsDlg(service);
				empty.Show(items.Rows[1], service.GetAttachments(items.Rows[1]), "Nothing attached");
				Assert.Equal("Nothing attached", empty.Text);
				Assert.False(Button(empty, "toolStripOpen").Enabled);
				Assert.False(Button(empty, "toolStripDelete").Enabled);
				empty.Close();

				// A set marked with the IsPervasiveData extended property is expected to show
				// three bound columns, without Description and Owner. NameToColIndex gives -1 for
				// a column the grid does not show.
				DataSet pervasive = service.GetAttachments(items.Rows[0]);
				pervasive.ExtendedProperties["IsPervasiveData"] = true;
				AttachmentsDlg plain = new AttachmentsDlg(service);
				plain.Show(items.Rows[0], pervasive);
				Assert.Equal(3, Grid(plain).GridBoundColumns.Count);
				Assert.Equal(-1, Grid(plain).NameToColIndex("Description"));
				Assert.Equal(-1, Grid(plain).NameToColIndex("Owner"));
				plain.Close();
			});
		}

		[Fact]
		public void AddsFilesFromTheFileDialogAndByDrop()
		{
			Ui.Run(delegate
			{
				DataRow item = Items.Table("Pump").Rows[0];
				AttachmentsService service = new AttachmentsService();
				string attached = Items.NewFile("manual.txt");
				string first = Items.NewFile("first.txt");
				string second = Items.NewFile("second.txt");
				Items.StoreAttachment(service, item, attached);
				DataSet attachments = service.GetAttachments(item);
				AttachmentsDlg dlg = new AttachmentsDlg(service);
				List<string> messages = new List<string>();
				// Several files are given as quoted paths separated by spaces in the open dialog's
				// editable combo box, followed by a click on the named button.
				Action<string, string> choose = delegate (string files, string button)
				{
					Ui.When("Add file(s)", delegate (Form files_)
					{
						Ui.Find<ComboBox>(files_, delegate (ComboBox c) { return c.DropDownStyle == ComboBoxStyle.DropDown; }).Text = files;
						Ui.Click(files_, button);
					});
				};

				// The steps follow the order in which windows appear. Adding two files leads to a
				// question naming both, answered Yes (messages[0]), and the last added row, row 3,
				// is selected. Adding the already attached file leads to a message answered OK
				// (messages[1]). A cancelled add is next, then the drag checks, then OK.
				Ui.When("Attachments - 1", delegate (Form f) { Button(f, "toolStripAdd").PerformClick(); });
				choose("\"" + first + "\" \"" + second + "\"", "Open");
				Ui.Answer(dlg, "Yes", messages);
				Ui.When(delegate (Form f) { return f == dlg; }, delegate (Form f)
				{
					Assert.Equal(new List<int> { 3 }, GridUtility.GetRowNumbersForAnySelection(Grid(f)));
					Button(f, "toolStripAdd").PerformClick();
				});
				choose(attached, "Open");
				Ui.Answer(dlg, "OK", messages);
				choose("", "Cancel");
				Ui.When(delegate (Form f) { return f == dlg; }, delegate (Form f)
				{
					GridDataBoundGrid grid = Grid(f);
					// The first drag-over uses a file that was already added, and its effect is
					// not checked. A folder must be refused with None.
					Drop(grid, "OnDragOver", Drag(first));
					DragEventArgs folder = Drag(Path.GetDirectoryName(first));
					Drop(grid, "OnDragOver", folder);
					Assert.Equal(DragDropEffects.None, folder.Effect);
					// A new existing file must be accepted with Copy both on drag-over and on
					// drop. The last drop names a path that does not exist, which the asserts
					// expect in messages[3].
					DragEventArgs dropped = Drag(Items.NewFile("dropped.txt"));
					Drop(grid, "OnDragOver", dropped);
					Assert.Equal(DragDropEffects.Copy, dropped.Effect);
					Drop(grid, "OnDragDrop", dropped);
					Assert.Equal(DragDropEffects.Copy, dropped.Effect);
					Drop(grid, "OnDragDrop", Drag("/nowhere/gone.txt"));
					Ui.Click(f, "OK");
				});
				Ui.Answer(dlg, "Yes", messages);
				Ui.Answer(dlg, "OK", messages);

				dlg.ShowDialog(item, attachments);

				Assert.Contains(first, messages[0]);
				Assert.Contains(second, messages[0]);
				Assert.Contains("already attached", messages[1]);
				Assert.Contains(attached, messages[1]);
				Assert.Contains("/nowhere/gone.txt", messages[3]);
				// Four rows are expected: manual.txt, first.txt, second.txt and dropped.txt.
				// Neither the already attached file nor the missing path adds a row.
				Assert.Equal(4, Rows(attachments).Rows.Count);
				// The new rows stay Added until the set is saved. Location keeps the full path,
				// and Owner is built as domain backslash user name.
				DataRow added = Rows(attachments).Rows[1];
				Assert.Equal(DataRowState.Added, added.RowState);
				Assert.Equal("first.txt", added["Name"]);
				Assert.Equal("", added["Description"]);
				Assert.Equal(first, added["Location"]);
				Assert.Equal(File.GetLastWriteTime(first), added["FileModifiedTime"]);
				Assert.Equal(Environment.UserDomainName + "\\" + Environment.UserName, added["Owner"]);
				// Id is the owning item's key column, copied into each new row, not the
				// attachment's own id.
				Assert.Equal(1, added["Id"]);
				Assert.Equal("dropped.txt", Rows(attachments).Rows[3]["Name"]);
			});
		}
	
		/// <summary>
		/// An executable file that, opened through the shell, runs and writes a marker file.
		/// </summary>
		private static string NewScript(string name, string marker)
		{
			string path = Items.NewFile(name);
			File.WriteAllText(path, "#!/bin/sh\necho opened >> '" + marker + "'\n");
			System.Diagnostics.Process.Start("chmod", "+x " + path).WaitForExit();
			return path;
		}

		[Fact]
		public void OpensAndDeletesTheSelectedAttachments()
		{
			Ui.Run(delegate
			{
				DataRow item = Items.Table("Pump").Rows[0];
				AttachmentsService service = new AttachmentsService();
				string marker = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
				string script = NewScript("tool.sh", marker);
				Items.StoreAttachment(service, item, script);
				Items.StoreAttachment(service, item, Items.NewFile("plain.txt"));
				Items.StoreAttachment(service, item, Items.NewFile("third.txt"));
				Items.StoreAttachment(service, item, Items.NewFile("fourth.txt"));
				DataSet attachments = service.GetAttachments(item);
				AttachmentsDlg dlg = new AttachmentsDlg(service);
				List<string> messages = new List<string>();

				Ui.When("Attachments - 1", delegate (Form f)
				{
					// Open acts on the first row, tool.sh, which is selected at start. A double
					// click on plain.txt (row 2) is expected to bring the "Access denied" message,
					// answered OK.
					Button(f, "toolStripOpen").PerformClick();
					GridDataBoundGrid grid = Grid(f);
					Point plain = CellPoint(grid, 2, 1);
					Ui.Raise(grid, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, plain.X, plain.Y, 0));
					Ui.Raise(grid, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, plain.X, plain.Y, 0));
				});
				Ui.Answer(dlg, "OK", messages);
				Ui.When(delegate (Form f) { return f == dlg; }, delegate (Form f)
				{
					Assert.Equal(new List<int> { 2 }, GridUtility.GetRowNumbersForAnySelection(Grid(f)));
					Button(f, "toolStripDelete").PerformClick();
				});
				Ui.Answer(dlg, "Yes", messages);
				// After plain.txt is deleted nothing is selected, so Delete is disabled. A Ctrl
				// click on the selected row clears it. Ctrl clicking row 2 twice adds it and
				// removes it again, so only tool.sh (row 1) is left for the single-item question.
				Ui.When(delegate (Form f) { return f == dlg; }, delegate (Form f)
				{
					GridDataBoundGrid grid = Grid(f);
					Assert.False(Button(f, "toolStripDelete").Enabled);
					ClickDescription(grid, 2, false);
					Assert.True(Button(f, "toolStripOpen").Enabled && Button(f, "toolStripDelete").Enabled);
					ClickDescription(grid, 2, true);
					Assert.False(Button(f, "toolStripOpen").Enabled || Button(f, "toolStripDelete").Enabled);
					ClickDescription(grid, 1, false);
					ClickDescription(grid, 2, true);
					ClickDescription(grid, 2, true);
					Button(f, "toolStripDelete").PerformClick();
				});
				Ui.Answer(dlg, "No", messages);
				Ui.When(delegate (Form f) { return f == dlg; }, delegate (Form f)
				{
					// With two rows selected, the Delete key asks about "2 selected attachments".
					// The first question is answered No, which keeps both rows. The second is
					// answered Yes, which leaves only fourth.txt.
					GridDataBoundGrid grid = Grid(f);
					grid.Selections.SelectRange(GridRangeInfo.Rows(1, 2), true);
					Ui.Raise(grid, "OnKeyDown", new KeyEventArgs(Keys.Delete));
				});
				Ui.Answer(dlg, "No", messages);
				Ui.When(delegate (Form f) { return f == dlg; }, delegate (Form f) { Ui.Raise(Grid(f), "OnKeyDown", new KeyEventArgs(Keys.Delete)); });
				Ui.Answer(dlg, "Yes", messages);
				Ui.When(delegate (Form f) { return f == dlg; }, delegate (Form f) { Ui.Click(f, "OK"); });

				dlg.ShowDialog(item, attachments);

				// The script runs in its own process, so the marker may appear only after
				// ShowDialog has returned. The wait is polled for up to 50 × 100 ms, which is five
				// seconds.
				for (int i = 0; i < 50 && !File.Exists(marker); i++)
				{
					System.Threading.Thread.Sleep(100);
				}
				Assert.True(File.Exists(marker));
				Assert.Equal("Access denied", messages[0]);
				Assert.Equal("Delete the attachment plain.txt?", messages[1]);
				Assert.Equal("Delete the attachment tool.sh?", messages[2]);
				Assert.Equal("Delete the 2 selected attachments?", messages[3]);
				Assert.Equal("Delete the 2 selected attachments?", messages[4]);
				// GetNumberOfAttachments and Select() both skip deleted rows, so one live row
				// remains even though deleted rows stay in the table until the changes are
				// accepted.
				Assert.Equal(1, AttachmentsService.GetNumberOfAttachments(attachments));
				Assert.Equal("fourth.txt", Rows(attachments).Select()[0]["Name"]);
			});
		}

		[Fact]
		public void EditsDescriptionsAndAsksBeforeDroppingChanges()
		{
			Ui.Run(delegate
			{
				DataRow item = Items.Table("Pump").Rows[0];
				AttachmentsService service = new AttachmentsService();
				Items.StoreAttachment(service, item, Items.NewFile("manual.txt"));
				DataSet attachments = service.GetAttachments(item);
				AttachmentsDlg dlg = new AttachmentsDlg(service);
				List<string> messages = new List<string>();
				// The 'x' typed into the Name cell must not change it, since Name is still
				// manual.txt at the end. In the Description cell the first key press opens the
				// editor, the rest of the text is appended to the visible TextBox, and Enter
				// commits the value before the button is clicked.
				Action<string, string> describe = delegate (string text, string button)
				{
					Ui.When(delegate (Form f) { return f == dlg; }, delegate (Form f)
					{
						GridDataBoundGrid grid = Grid(f);
						Point name = CellPoint(grid, 1, 1);
						Ui.Raise(grid, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, name.X, name.Y, 0));
						Ui.Raise(grid, "OnKeyPress", new KeyPressEventArgs('x'));
						Point description = CellPoint(grid, 1, 2);
						Ui.Raise(grid, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, description.X, description.Y, 0));
						Ui.Raise(grid, "OnKeyPress", new KeyPressEventArgs(text[0]));
						TextBox editor = Ui.Find<TextBox>(grid, delegate (TextBox t) { return t.Visible; });
						editor.Text += text.Substring(1);
						Ui.Raise(editor, "OnKeyDown", new KeyEventArgs(Keys.Enter));
						Assert.Equal(text, grid[1, 2].Text);
						Ui.Click(f, button);
					});
				};

				// Cancel with changes asks whether to save them (messages[0]). Answering Cancel
				// keeps the dialog open, and the edit is already in the DataSet row. Help gives
				// "Not implemented yet!!!" (messages[1]). Closing and answering No restores the
				// empty Description and leaves WasDirty true.
				describe("Handbook", "Cancel");
				Ui.Answer(dlg, "Cancel", messages);
				Ui.When(delegate (Form f) { return f == dlg; }, delegate (Form f)
				{
					Assert.Equal("Handbook", Rows(attachments).Rows[0]["Description"]);
					Button(f, "toolStripHelp").PerformClick();
				});
				Ui.Answer(dlg, "OK", messages);
				Ui.When(delegate (Form f) { return f == dlg; }, delegate (Form f) { f.Close(); });
				Ui.Answer(dlg, "No", messages);
				dlg.ShowDialog(item, attachments);
				Assert.Equal("", Rows(attachments).Rows[0]["Description"]);
				Assert.Equal("manual.txt", Rows(attachments).Rows[0]["Name"]);
				Assert.True(dlg.WasDirty);

				// Answering Yes to the same question still returns Cancel from ShowDialog but
				// keeps the edit. OK keeps its edit without asking.
				describe("Kept", "Cancel");
				Ui.Answer(dlg, "Yes", messages);
				Assert.Equal(DialogResult.Cancel, dlg.ShowDialog(item, attachments));
				Assert.Equal("Kept", Rows(attachments).Rows[0]["Description"]);

				describe("Final", "OK");
				Assert.Equal(DialogResult.OK, dlg.ShowDialog(item, attachments));
				Assert.Equal("Final", Rows(attachments).Rows[0]["Description"]);
				Assert.Equal("Do you want to save the changes to the Attachments?", messages[0]);
				Assert.Equal("Not implemented yet!!!", messages[1]);
			});
		}

		[Fact]
		public void UpdateAttachmentsReloadsTheStoredOnesOnAConcurrencyViolationWhenAsked()
		{
			Ui.Run(delegate
			{
				DataRow item = Items.Table("Pump").Rows[0];
				AttachmentsService service = new AttachmentsService();
				Items.StoreAttachment(service, item, Items.NewFile("manual.txt"));
				// Both sets are read before the other one deletes the only row and is saved. The
				// stale set's edited row then has an id the store no longer holds, so
				// ItemStore.Update throws DataUpdateException around a DBConcurrencyException.
				DataSet stale = service.GetAttachments(item);
				DataSet other = service.GetAttachments(item);
				other.Tables[0].Rows[0].Delete();
				service.UpdateAttachments(item, other);
				Rows(stale).Rows[0]["Description"] = "Mine";

				AttachmentsDlg dlg = new AttachmentsDlg(service);
				dlg.Show(item, stale, "Pump attachments");
				// The question box is any form other than the dialog. Answering No keeps the
				// user's edit; answering Yes reloads the stored rows, and there are none.
				Ui.When(delegate (Form f) { return f != dlg; }, delegate (Form box) { Ui.Click(box, "No"); });
				dlg.UpdateAttachments();
				Assert.Equal("Mine", Rows(stale).Rows[0]["Description"]);

				Ui.When(delegate (Form f) { return f != dlg; }, delegate (Form box) { Ui.Click(box, "Yes"); });
				dlg.UpdateAttachments();
				Assert.Equal(0, Rows(stale).Rows.Count);
				dlg.Close();
			});
		}
	
		/// <summary>
		/// What the grid paints, as the screen would show it.
		/// </summary>
		internal static Bitmap Paint(GridDataBoundGrid grid)
		{
			Bitmap bitmap = new Bitmap(grid.Width, grid.Height);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				Ui.Raise(grid, "OnPaint", new PaintEventArgs(g, new Rectangle(Point.Empty, grid.Size)));
			}
			return bitmap;
		}

		/// <summary>
		/// The area is scanned column by column and the scan stops at the first matching pixel. An
		/// empty area gives false.
		/// </summary>
		private static bool HasColor(Bitmap bitmap, Rectangle area, Func<Color, bool> match)
		{
			for (int x = area.Left; x < area.Right; x++)
			{
				for (int y = area.Top; y < area.Bottom; y++)
				{
					if (match(bitmap.GetPixel(x, y)))
					{
						return true;
					}
				}
			}
			return false;
		}

		[Fact]
		public void DrawsIconsAndMissingFilesWithTooltipsAndSortsOnAHeaderDoubleClick()
		{
			Ui.Run(delegate
			{
				DataRow item = Items.Table("Pump").Rows[0];
				AttachmentsService service = new AttachmentsService();
				Items.StoreAttachment(service, item, Items.NewFile("b-manual.txt"));
				// The second attachment points at a path that does not exist.
				Items.StoreAttachment(service, item, "/nowhere/a-missing.pdf");
				AttachmentsDlg dlg = new AttachmentsDlg(service);
				dlg.Show(item, service.GetAttachments(item), "Pump attachments");
				GridDataBoundGrid grid = Grid(dlg);
				ToolTip tip = Ui.Field<ToolTip>(dlg, "toolTip");
				int height = grid.DefaultRowHeight;

				Bitmap shown = Paint(grid);
				Func<Color, bool> red = delegate (Color c) { return c.R > 150 && c.G < 80 && c.B < 80; };
				// Any visible pixel counts as drawn, except WhiteSmoke and the colour (190, 210,
				// 240), which this check treats as background.
				Func<Color, bool> drawn = delegate (Color c) { return c.A > 0 && c.ToArgb() != Color.WhiteSmoke.ToArgb() && c.ToArgb() != Color.FromArgb(190, 210, 240).ToArgb(); };
				// Both areas start 2 pixels below the row's top and are 4 pixels shorter than a
				// row. The icon area is x 2 to 17, and the name area is 70 pixels wide starting at
				// x 22. Only the missing file's row is expected to contain red.
				Assert.True(HasColor(shown, new Rectangle(2, height + 2, 16, height - 4), drawn));
				Assert.False(HasColor(shown, new Rectangle(22, height + 2, 70, height - 4), red));
				Assert.True(HasColor(shown, new Rectangle(22, 2 * height + 2, 70, height - 4), red));

				// Hovering column 4 of the missing file's row gives a tooltip with the missing
				// path. Hovering the name cell gives the file name.
				Point missing = CellPoint(grid, 2, 4);
				Ui.Raise(grid, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, missing.X, missing.Y, 0));
				Assert.Equal("The file cannot be found: /nowhere/a-missing.pdf", tip.GetToolTip(grid));
				Point name = CellPoint(grid, 1, 1);
				Ui.Raise(grid, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, name.X, name.Y, 0));
				Assert.Equal("b-manual.txt", tip.GetToolTip(grid));

				// y = 5 lies in the header row. The first double click sorts by name ascending,
				// and the second reverses the order.
				Ui.Raise(grid, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, name.X, 5, 0));
				Assert.Equal("a-missing.pdf", grid[1, 1].Text);
				Ui.Raise(grid, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, name.X, 5, 0));
				Assert.Equal("b-manual.txt", grid[1, 1].Text);

				Ui.Raise(grid, "OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, name.X, name.Y, 0));
				dlg.Close();
			});
		}
	}
}
