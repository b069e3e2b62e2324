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
		private static Point CellPoint(GridDataBoundGrid grid, int row, int col)
		{
			int left = 0;
			for (int c = 0; c < col; c++)
			{
				int width;
				int r;
				int found;
				for (width = 0; grid.PointToRowCol(new Point(left + width, 1), out r, out found) && found == c; width++)
				{
				}
				left += width;
			}
			return new Point(left + 5, row * grid.DefaultRowHeight + 5);
		}

		private static void Drop(GridDataBoundGrid grid, string handler, DragEventArgs args)
		{
			Ui.Raise(grid, handler, args);
		}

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
				Ui.When("Attachments - 1", delegate (Form dlg)
				{
					selected = GridUtility.GetRowNumbersForAnySelection(Grid(dlg));
					openEnabled = Button(dlg, "toolStripOpen").Enabled && Button(dlg, "toolStripDelete").Enabled;
					Assert.Equal("manual.txt", Grid(dlg)[1, Grid(dlg).NameToColIndex("Name")].Text);
					dlg.Close();
				});
				new AttachmentsDlg(service).ShowDialog(items.Rows[0], service.GetAttachments(items.Rows[0]));
				Assert.Equal(new List<int> { 1 }, selected);
				Assert.True(openEnabled);

				AttachmentsDlg empty = new AttachmentsDlg(service);
				empty.Show(items.Rows[1], service.GetAttachments(items.Rows[1]), "Nothing attached");
				Assert.Equal("Nothing attached", empty.Text);
				Assert.False(Button(empty, "toolStripOpen").Enabled);
				Assert.False(Button(empty, "toolStripDelete").Enabled);
				empty.Close();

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
				Action<string, string> choose = delegate (string files, string button)
				{
					Ui.When("Add file(s)", delegate (Form files_)
					{
						Ui.Find<ComboBox>(files_, delegate (ComboBox c) { return c.DropDownStyle == ComboBoxStyle.DropDown; }).Text = files;
						Ui.Click(files_, button);
					});
				};
				Action<string> answer = delegate (string button)
				{
					Ui.When(delegate (Form f) { return f != dlg && !f.Text.StartsWith("Add file"); }, delegate (Form box) { messages.Add(Ui.MessageText(box)); Ui.Click(box, button); });
				};

				Ui.When("Attachments - 1", delegate (Form f) { Button(f, "toolStripAdd").PerformClick(); });
				choose("\"" + first + "\" \"" + second + "\"", "Open");
				answer("Yes");
				Ui.When(delegate (Form f) { return f == dlg; }, delegate (Form f)
				{
					Assert.Equal(new List<int> { 3 }, GridUtility.GetRowNumbersForAnySelection(Grid(f)));
					Button(f, "toolStripAdd").PerformClick();
				});
				choose(attached, "Open");
				answer("OK");
				choose("", "Cancel");
				Ui.When(delegate (Form f) { return f == dlg; }, delegate (Form f)
				{
					GridDataBoundGrid grid = Grid(f);
					Drop(grid, "OnDragOver", Drag(first));
					DragEventArgs folder = Drag(Path.GetDirectoryName(first));
					Drop(grid, "OnDragOver", folder);
					Assert.Equal(DragDropEffects.None, folder.Effect);
					DragEventArgs dropped = Drag(Items.NewFile("dropped.txt"));
					Drop(grid, "OnDragOver", dropped);
					Assert.Equal(DragDropEffects.Copy, dropped.Effect);
					Drop(grid, "OnDragDrop", dropped);
					Assert.Equal(DragDropEffects.Copy, dropped.Effect);
					Drop(grid, "OnDragDrop", Drag("/nowhere/gone.txt"));
					Ui.Click(f, "OK");
				});
				answer("Yes");
				answer("OK");

				dlg.ShowDialog(item, attachments);

				Assert.Contains(first, messages[0]);
				Assert.Contains(second, messages[0]);
				Assert.Contains("already attached", messages[1]);
				Assert.Contains(attached, messages[1]);
				Assert.Contains("/nowhere/gone.txt", messages[3]);
				Assert.Equal(4, Rows(attachments).Rows.Count);
				DataRow added = Rows(attachments).Rows[1];
				Assert.Equal(DataRowState.Added, added.RowState);
				Assert.Equal("first.txt", added["Name"]);
				Assert.Equal("", added["Description"]);
				Assert.Equal(first, added["Location"]);
				Assert.Equal(File.GetLastWriteTime(first), added["FileModifiedTime"]);
				Assert.Equal(Environment.UserDomainName + "\\" + Environment.UserName, added["Owner"]);
				Assert.Equal(1, added["Id"]);
				Assert.Equal("dropped.txt", Rows(attachments).Rows[3]["Name"]);
			});
		}
	}
}
