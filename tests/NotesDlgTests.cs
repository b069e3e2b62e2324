/*
 * Covers how NotesDlg loads, edits and writes back one item's notes. Stored RTF is shown as
 * rendered text and pervasive data as plain text. OK writes the box into the notes DataSet by
 * modifying, adding or deleting its single row. Closing with unsaved edits asks Yes, No or Cancel.
 * Ui.When steps are queued before each blocking ShowDialog and answer the windows in order.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Sage.Business.AOF.Services;
using Xunit;

namespace Sage.LS1.NotesAndAttachments.Tests
{
	public class NotesDlgTests
	{
		private static RichTextBox Notes(Form dlg)
		{
			return Ui.Find<RichTextBox>(dlg, "richTxtNotes");
		}

		/// <summary>
		/// Moving the caret to the end and replacing the empty selection appends text the way
		/// typing would.
		/// </summary>
		private static void Type(Form dlg, string text)
		{
			RichTextBox notes = Notes(dlg);
			notes.SelectionStart = notes.TextLength;
			notes.SelectedText = text;
		}

		[Fact]
		public void ShowsSqlNotesAsRtfAndPervasiveNotesAsPlainText()
		{
			Ui.Run(delegate
			{
				DataRow item = Items.Table("Pump").Rows[0];
				NotesService service = new NotesService();
				Items.StoreNote(service, item, @"{\rtf1\ansi Check the seal}");
				string title = null;
				string text = null;
				// With no title passed, the window for the first item, whose Id is 1, is titled
				// "Notes - 1".
				Ui.When("Notes - 1", delegate (Form dlg) { title = dlg.Text; text = Notes(dlg).Text; dlg.Close(); });

				new NotesDlg(service).ShowDialog(item, service.GetNotes(item));

				Assert.Equal("Notes - 1", title);
				// The box shows the RTF as text; TrimEnd drops any line end that the box adds.
				Assert.Equal("Check the seal", text.TrimEnd());

				NotesService pervasive = new NotesService();
				Items.StoreNote(pervasive, item, "Plain {\\rtf1 text}\rsecond line");
				DataSet notes = pervasive.GetNotes(item);
				notes.ExtendedProperties["IsPervasiveData"] = true;
				NotesDlg plain = new NotesDlg(pervasive);
				plain.Show(item, notes, "Pump notes");
				Assert.Equal("Pump notes", plain.Text);
				Assert.Equal("Plain {\\rtf1 text}\nsecond line", Notes(plain).Text);
				Assert.Equal(16000, Notes(plain).MaxLength);
				Assert.False(Notes(plain).AllowDrop);
				plain.Close();
				Assert.False(plain.Visible);
				// Showing and closing without edits must leave the stored row Unchanged.
				Assert.Equal(DataRowState.Unchanged, notes.Tables[0].Rows[0].RowState);
			});
		}

		[Fact]
		public void OkWritesTheTextIntoTheNotesSet()
		{
			Ui.Run(delegate
			{
				DataTable table = Items.Table("Pump", "Valve");
				NotesService service = new NotesService();
				Items.StoreNote(service, table.Rows[0], @"{\rtf1\ansi Old}");

				DataSet changed = service.GetNotes(table.Rows[0]);
				NotesDlg dlg = new NotesDlg(service);
				Ui.When("Notes - 1", delegate (Form f) { Type(f, " and new"); Ui.Click(f, "OK"); });
				Assert.Equal(DialogResult.OK, dlg.ShowDialog(table.Rows[0], changed));
				Assert.True(dlg.WasDirty);
				Assert.Equal(DataRowState.Modified, changed.Tables[0].Rows[0].RowState);
				Assert.Contains("Old and new", (string)changed.Tables[0].Rows[0]["Notes"]);

				// The second item has no note yet, so OK adds a row keyed with its Id, 2.
				DataSet added = service.GetNotes(table.Rows[1]);
				Ui.When("Notes - 2", delegate (Form f) { Type(f, "Fresh"); Ui.Click(f, "OK"); });
				new NotesDlg(service).ShowDialog(table.Rows[1], added);
				Assert.Equal(2, added.Tables[0].Rows[0]["Id"]);
				Assert.Contains("Fresh", (string)added.Tables[0].Rows[0]["Notes"]);

				NotesDlg untouched = new NotesDlg(service);
				Ui.When("Notes - 2", delegate (Form f) { Ui.Click(f, "OK"); });
				untouched.ShowDialog(table.Rows[1], service.GetNotes(table.Rows[1]));
				Assert.False(untouched.WasDirty);

				// Text typed and then erased leaves the box empty, so OK leaves no row at all.
				DataSet erased = service.GetNotes(table.Rows[1]);
				Ui.When("Notes - 2", delegate (Form f) { Type(f, "xy"); Notes(f).SelectAll(); Notes(f).SelectedText = ""; Ui.Click(f, "OK"); });
				Assert.Equal(DialogResult.OK, new NotesDlg(service).ShowDialog(table.Rows[1], erased));
				Assert.Equal(0, erased.Tables[0].Rows.Count);

				// Emptying an existing note marks its row Deleted rather than saving empty text.
				Ui.When("Notes - 1", delegate (Form f) { Notes(f).Text = ""; Ui.Click(f, "OK"); });
				new NotesDlg(service).ShowDialog(table.Rows[0], changed);
				Assert.Equal(DataRowState.Deleted, changed.Tables[0].Rows[0].RowState);
			});
		}

		[Fact]
		public void ClosingWithUnsavedEditsAsksToSave()
		{
			Ui.Run(delegate
			{
				DataRow item = Items.Table("Pump").Rows[0];
				NotesService service = new NotesService();
				Items.StoreNote(service, item, @"{\rtf1\ansi Old}");

				DataSet kept = service.GetNotes(item);
				// Cancel with edits brings up a question box; Yes keeps the edits in the set.
				Ui.When("Notes - 1", delegate (Form f) { Type(f, " kept"); Ui.Click(f, "Cancel"); });
				Ui.When(delegate (Form f) { return !(f is NotesDlg); }, delegate (Form box) { Ui.Click(box, "Yes"); });
				new NotesDlg(service).ShowDialog(item, kept);
				Assert.Contains("Old kept", (string)kept.Tables[0].Rows[0]["Notes"]);

				DataSet dropped = service.GetNotes(item);
				// Escape reaches the dialog through ProcessDialogKey, and No drops the edits.
				Ui.When("Notes - 1", delegate (Form f) { Type(f, " dropped"); Ui.Raise(f, "ProcessDialogKey", Keys.Escape); });
				Ui.When(delegate (Form f) { return !(f is NotesDlg); }, delegate (Form box) { Ui.Click(box, "No"); });
				new NotesDlg(service).ShowDialog(item, dropped);
				Assert.False(dropped.HasChanges());

				bool stayedOpen = false;
				NotesDlg dlg = new NotesDlg(service);
				// Answering Cancel to the question keeps the dialog open. The next step records
				// that and clicks Cancel again, and the second question is answered No.
				Ui.When("Notes - 1", delegate (Form f) { Type(f, " again"); f.Close(); });
				Ui.When(delegate (Form f) { return !(f is NotesDlg); }, delegate (Form box) { Ui.Click(box, "Cancel"); });
				Ui.When(delegate (Form f) { return f == dlg; }, delegate (Form f) { stayedOpen = f.Visible; Ui.Click(f, "Cancel"); });
				Ui.When(delegate (Form f) { return !(f is NotesDlg); }, delegate (Form box) { Ui.Click(box, "No"); });
				dlg.ShowDialog(item, service.GetNotes(item));
				Assert.True(stayedOpen);
				Assert.False(dlg.WasDirty);

				DataSet later = service.GetNotes(item);
				Ui.When("Notes - 1", delegate (Form f) { Type(f, " later"); Ui.Click(f, "OK"); });
				// The same dialog object is shown again for another set, so earlier state must not
				// carry over.
				Assert.Equal(DialogResult.OK, dlg.ShowDialog(item, later));
				Assert.Contains("Old later", (string)later.Tables[0].Rows[0]["Notes"]);
			});
		}
	}
}
