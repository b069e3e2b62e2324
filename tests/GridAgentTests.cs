/*
 * Tests activate a GridNotesAndAttachmentsAgent on a data-bound grid through a GridAgentOrganizer.
 * They check the icon columns it adds, the dialogs those columns open, its change events and its
 * answers on the TaskSession's message board. Host builds the window, the services and the session
 * in the order activation needs. The tests then drive the grid by raising its handlers and read
 * the stored notes back through NotesService. Responses come back as XML with a Status attribute,
 * and IsDirty also returns a ReturnParam element.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Linq;
using Sage.AOF;
using Sage.Business.AOF.Services;
using Sage.Messaging;
using Sage.Windows.Forms.AOF.Design;
using Syncfusion.Windows.Forms.Grid;
using Xunit;

namespace Sage.LS1.NotesAndAttachments.Tests
{
	public class GridAgentTests
	{
		/// <summary>
		/// A host window whose grid is bound to the item table, with the agent activated on it by a
		/// GridAgentOrganizer in the host's TaskSession.
		/// </summary>
		private class Host
		{
			public readonly Form Window = new Form();
			public readonly GridDataBoundGrid Grid = new GridDataBoundGrid();
			public readonly DataTable Items = Tests.Items.Table("Pump", "Valve");
			public readonly NotesService Notes = new NotesService();
			public readonly AttachmentsService Attachments = new AttachmentsService();
			public readonly TaskSession Session = new TaskSession();
			public readonly GridNotesAndAttachmentsAgent Agent = new GridNotesAndAttachmentsAgent();
			public readonly List<string> Changed = new List<string>();

			public Host(bool withAttachments, Action<Host> before)
			{
				// With the seed at 3, rows added in the grid get the keys 3 and 4, after Pump (1)
				// and Valve (2).
				Items.Columns["Id"].AutoIncrement = true;
				Items.Columns["Id"].AutoIncrementSeed = 3;
				Window.Size = new Size(600, 300);
				Grid.Dock = DockStyle.Fill;
				Window.Controls.Add(Grid);
				Grid.DataSource = Items;
				Session.SetValue("NotesService", Notes);
				if (withAttachments)
				{
					Session.SetValue("AttachmentsService", Attachments);
				}
				// The launch handler sets each dialog's title to "<ItemType> - <Item>". The tests
				// wait for titles such as "Notes - Valve" and "Attachments - Pump" because of it.
				Session.SetValue("OnLaunchDlgEvent", new EventHandler<NotesAndAttachmentsOnLaunchDialogEventArgs>(
					delegate (object sender, NotesAndAttachmentsOnLaunchDialogEventArgs e) { e.DialogTitle = e.ItemType + " - " + e.Row["Item"]; }));
				Agent.NoteChanged += delegate (object sender, NoteAttachmentChangedEventArgs e) { Changed.Add("Notes " + e.Row["Item"]); };
				Agent.AttachmentChanged += delegate (object sender, NoteAttachmentChangedEventArgs e) { Changed.Add("Attachments " + e.Row["Item"]); };
				// before runs after the services are in the session but before activation, so
				// notes stored there already exist when the agent first reads them.
				before(this);
				Window.Show();
				// Activation happens at EndInit; the unbound-grid test shows EndInit throwing
				// there. The grid and the working set must therefore be assigned between BeginInit
				// and EndInit.
				GridAgentOrganizer organizer = new GridAgentOrganizer();
				organizer.BeginInit();
				organizer.ActivationPipeline.Add(Agent);
				organizer.Grid = Grid;
				organizer.workingSet = Session;
				organizer.EndInit();
			}

			public string Send(string message, object argument)
			{
				// The message goes to the Workspace board, and only the first response string is
				// returned.
				return Session.MessageBoard(WorkingSetScope.Workspace).SendMessage(new MessageTypeDescriptor(message).Xml, argument)[0];
			}

			public Point Cell(int row, int col)
			{
				return AttachmentsDlgTests.CellPoint(Grid, row, col);
			}

			public void Click(int row, int col)
			{
				Point p = Cell(row, col);
				Ui.Raise(Grid, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
			}

			public void Type(string text)
			{
				// The first key press opens the cell editor. The rest is appended to the visible
				// TextBox, and Enter commits it.
				Ui.Raise(Grid, "OnKeyPress", new KeyPressEventArgs(text[0]));
				TextBox editor = Ui.Find<TextBox>(Grid, delegate (TextBox t) { return t.Visible; });
				editor.Text += text.Substring(1);
				Ui.Raise(editor, "OnKeyDown", new KeyEventArgs(Keys.Enter));
			}

			public void WriteNote(string title, string text)
			{
				Ui.When(title, delegate (Form dlg)
				{
					Ui.Find<RichTextBox>(dlg, "richTxtNotes").Text = text;
					Ui.Click(dlg, "OK");
				});
			}
		}

		private static string Status(string response)
		{
			return (string)XElement.Parse(response).Attribute("Status");
		}

		private static string IsDirty(Host host)
		{
			return XElement.Parse(host.Send("IsDirty", null)).Element("ReturnParam").Value;
		}

		private static int Notes(Host host, int id)
		{
			// Rows.Find needs the item table's primary key; a key with no row gives a null item.
			return host.Notes.GetNotes(host.Items.Rows.Find(id)).Tables[0].Rows.Count;
		}

		[Fact]
		public void ActivationAddsAFixedIconColumnForEachServiceAndNeedsADataSource()
		{
			Ui.Run(delegate
			{
				Host both = new Host(true, delegate (Host h) { });
				// The table's two columns come first, so the notes icon column is grid column 3
				// and the attachments column is grid column 4.
				Assert.Equal(4, both.Grid.GridBoundColumns.Count);
				Assert.Equal("NotesColumn", both.Grid.GridBoundColumns[2].Tag);
				Assert.Equal("AttachmentsColumn", both.Grid.GridBoundColumns[3].Tag);
				int row;
				int col;
				Point notes = both.Cell(1, 3);
				// The notes column's right edge lies between notes.X + 24 and notes.X + 26. A drag
				// from that edge to notes.X + 80 must not move it, so the column keeps its fixed
				// width.
				Assert.True(both.Grid.PointToRowCol(new Point(notes.X + 24, notes.Y), out row, out col));
				Assert.Equal(3, col);
				Assert.True(both.Grid.PointToRowCol(new Point(notes.X + 26, notes.Y), out row, out col));
				Assert.Equal(4, col);
				Ui.Raise(both.Grid, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, notes.X + 25, 5, 0));
				Ui.Raise(both.Grid, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 1, notes.X + 80, 5, 0));
				Ui.Raise(both.Grid, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, notes.X + 80, 5, 0));
				Assert.True(both.Grid.PointToRowCol(new Point(notes.X + 26, notes.Y), out row, out col));
				Assert.Equal(4, col);

				// Without an AttachmentsService in the session, only the notes column is added.
				Host notesOnly = new Host(false, delegate (Host h) { });
				Assert.Equal(3, notesOnly.Grid.GridBoundColumns.Count);

				GridDataBoundGrid unbound = new GridDataBoundGrid();
				GridAgentOrganizer organizer = new GridAgentOrganizer();
				organizer.ActivationPipeline.Add(new GridNotesAndAttachmentsAgent());
				organizer.Grid = unbound;
				organizer.workingSet = new TaskSession();
				Assert.Throws<ArgumentNullException>(delegate { organizer.EndInit(); });
			});
		}

		[Fact]
		public void EachRowsIconShowsWhetherItHasNotes()
		{
			Ui.Run(delegate
			{
				Host host = new Host(true, delegate (Host h) { Items.StoreNote(h.Notes, h.Items.Rows[0], "Seal"); });
				Bitmap some = new Bitmap(16, 16);
				Bitmap none = new Bitmap(16, 16);
				using (Graphics g = Graphics.FromImage(some)) { g.Clear(Color.Red); }
				using (Graphics g = Graphics.FromImage(none)) { g.Clear(Color.Blue); }
				// Solid red and blue bitmaps replace the private icons, so one painted pixel shows
				// which icon was drawn. x + 10 falls inside the 16-pixel icon.
				typeof(GridNotesAndAttachmentsAgent).GetField("_noteBmpHasSomeSmall", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(host.Agent, some);
				typeof(GridNotesAndAttachmentsAgent).GetField("_noteBmpHasNoneSmall", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(host.Agent, none);
				Func<int, Color> icon = delegate (int row)
				{
					Point p = host.Cell(row, 3);
					return AttachmentsDlgTests.Paint(host.Grid).GetPixel(p.X + 10, p.Y);
				};
				Assert.Equal(Color.Red.ToArgb(), icon(1).ToArgb());
				// Valve has no notes, yet its none icon is expected only after the mouse has moved
				// over that cell.
				Assert.NotEqual(Color.Blue.ToArgb(), icon(2).ToArgb());
				Point valve = host.Cell(2, 3);
				Ui.Raise(host.Grid, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, valve.X, valve.Y, 0));
				Assert.Equal(Color.Blue.ToArgb(), icon(2).ToArgb());

				// The new table has Pump under the same key, and the icon must again show its
				// stored note.
				host.Grid.DataSource = Items.Table("Pump");
				Assert.Equal(Color.Red.ToArgb(), icon(1).ToArgb());
			});
		}

		[Fact]
		public void AnIconCellOpensTheDialogForItsRowAndAChangeMarksTheAgentDirty()
		{
			Ui.Run(delegate
			{
				Host host = new Host(true, delegate (Host h) { });
				// The notes dialog for Valve is opened by clicking its icon. Saving there raises
				// NoteChanged for that row and makes IsDirty answer True.
				host.WriteNote("Notes - Valve", "Check the valve");
				host.Click(2, 3);
				Assert.Equal(new List<string> { "Notes Valve" }, host.Changed);
				Assert.Equal("True", IsDirty(host));

				host.Click(1, 2);
				// Two Right keys move from column 2 to the attachments column, where Enter opens
				// the dialog. Cancelling it raises no AttachmentChanged.
				Ui.Raise(host.Grid, "OnKeyDown", new KeyEventArgs(Keys.Right));
				Ui.Raise(host.Grid, "OnKeyDown", new KeyEventArgs(Keys.Right));
				bool opened = false;
				Ui.When("Attachments - Pump", delegate (Form dlg) { opened = true; Ui.Click(dlg, "Cancel"); });
				Ui.Raise(host.Grid, "OnKeyDown", new KeyEventArgs(Keys.Enter));
				Assert.True(opened);
				Assert.Single(host.Changed);

				Assert.Equal("Success", Status(host.Send("Save", null)));
				Assert.Equal("False", IsDirty(host));
				Assert.Contains("Check the valve", (string)host.Notes.GetNotes(host.Items.Rows[1]).Tables[0].Rows[0]["Notes"]);
			});
		}

		[Fact]
		public void NotesFollowNewEditedAndDeletedRows()
		{
			Ui.Run(delegate
			{
				Host host = new Host(true, delegate (Host h) { Items.StoreNote(h.Notes, h.Items.Rows[0], "Pump note"); Items.StoreNote(h.Notes, h.Items.Rows[1], "Valve note"); });
				// A note is written for a new row typed into row 3. Clicking row 1 then leaves the
				// new row, which keeps it. The row typed in row 4 is dropped with Escape, so only
				// three rows remain.
				host.Click(3, 2);
				host.Type("Filter");
				host.WriteNote("Notes - Filter", "Filter note");
				host.Click(3, 3);
				host.Click(1, 2);
				Assert.Equal(3, host.Items.Rows.Count);

				host.Click(4, 2);
				host.Type("Hose");
				host.WriteNote("Notes - Hose", "Hose note");
				host.Click(4, 3);
				Ui.Raise(host.Grid, "OnKeyDown", new KeyEventArgs(Keys.Escape));
				AttachmentsDlgTests.Paint(host.Grid);
				Assert.Equal(3, host.Items.Rows.Count);

				// Emptying Valve's note and then rewriting it must end with one note. Changing
				// Valve's key to 20 and deleting Pump must move the unsaved note to 20 and drop
				// Pump's note.
				host.WriteNote("Notes - Valve", "");
				host.Click(2, 3);
				host.WriteNote("Notes - Valve", "Valve rewritten");
				host.Click(2, 3);
				host.Click(2, 1);
				host.Type("20");
				host.Click(1, 1);
				Ui.Raise(host.Grid, "OnKeyDown", new KeyEventArgs(Keys.Delete));
				DataSet current = new DataSet();
				Assert.Equal("Success", Status(host.Send("GetCurrentNotes", current)));
				List<string> texts = new List<string>();
				foreach (DataRow note in current.Tables[0].Select())
				{
					texts.Add(note["Id"] + " " + note["Notes"]);
				}
				Assert.Equal(2, texts.Count);
				Assert.Contains(texts, delegate (string text) { return text.StartsWith("20 ") && text.Contains("Valve rewritten"); });

				Assert.Equal("Success", Status(host.Send("Save", null)));
				Assert.Equal(1, Notes(host, 20));
				Assert.Contains("Valve rewritten", (string)host.Notes.GetNotes(host.Items.Rows.Find(20)).Tables[0].Rows[0]["Notes"]);
				Assert.Equal(1, Notes(host, 3));
				Assert.Contains("Filter note", (string)host.Notes.GetNotes(host.Items.Rows.Find(3)).Tables[0].Rows[0]["Notes"]);
			});
		}

		[Fact]
		public void SaveLogsAConcurrencyViolationAndSavesTheOtherRows()
		{
			Ui.Run(delegate
			{
				Host host = new Host(true, delegate (Host h) { Items.StoreNote(h.Notes, h.Items.Rows[0], "Old"); });
				// "Mine" is written for Pump in the grid while another set saves "Theirs". Save
				// still answers Success: the failed row is only logged, the stored text stays
				// "Theirs", and Valve's note is saved.
				host.WriteNote("Notes - Pump", "Mine");
				host.Click(1, 3);
				host.WriteNote("Notes - Valve", "Valve note");
				host.Click(2, 3);
				DataSet theirs = host.Notes.GetNotes(host.Items.Rows[0]);
				theirs.Tables[0].Rows[0]["Notes"] = "Theirs";
				host.Notes.UpdateNotes(host.Items.Rows[0], theirs);
				StringTraceListener log = new StringTraceListener();
				Trace.Listeners.Add(log);
				// The listener is removed in finally so it does not keep collecting trace output
				// after this test.
				try
				{
					Assert.Equal("Success", Status(host.Send("Save", null)));
				}
				finally
				{
					Trace.Listeners.Remove(log);
				}
				Assert.Contains("Notes for 1 were not saved", log.Text);
				Assert.Equal("Theirs", host.Notes.GetNotes(host.Items.Rows[0]).Tables[0].Rows[0]["Notes"]);
				Assert.Equal(1, Notes(host, 2));

				// GetCurrentRowNotes and GetCurrentRowAttachments act on the row selected by the
				// click, which is Valve here.
				DataSet row = new DataSet();
				host.Click(2, 2);
				host.Send("GetCurrentRowNotes", row);
				Assert.Contains("Valve note", (string)row.Tables[0].Rows[0]["Notes"]);
				DataSet attachments = new DataSet();
				Assert.Equal("Success", Status(host.Send("GetCurrentRowAttachments", attachments)));
				Assert.Equal("Attachments", attachments.Tables[0].TableName);
				Assert.Equal("Success", Status(host.Send("GetCurrentAttachments", new DataSet())));
			});
		}

		/// <summary>
		/// Trace output is collected into Text so the test can search the logged message. Write and
		/// WriteLine are the two members TraceListener requires.
		/// </summary>
		private class StringTraceListener : TraceListener
		{
			public string Text = "";

			public override void Write(string message)
			{
				Text += message;
			}

			public override void WriteLine(string message)
			{
				Text += message + "\n";
			}
		}
	}
}
