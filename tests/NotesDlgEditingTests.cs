/*
 * Drives a NotesDlg through its right-click edit menu, word wrap, link clicks and Help button. It
 * also checks how NotesDlg.UpdateNotes handles notes that another copy saved first. Each test
 * queues answers with Ui.When before the dialog opens, because ShowDialog blocks until the queued
 * steps close it.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using Sage.Business.AOF.Services;
using Xunit;

namespace Sage.LS1.NotesAndAttachments.Tests
{
	public class NotesDlgEditingTests
	{
		[Fact]
		public void EditMenuLinksWordWrapAndHelp()
		{
			Ui.Run(delegate
			{
				DataRow item = Items.Table("Pump").Rows[0];
				NotesService service = new NotesService();
				Items.StoreNote(service, item, "Plain");
				DataSet notes = service.GetNotes(item);
				// Marking the set as pervasive makes the dialog show and save plain text, which is
				// why "Pasted" is later stored as typed.
				notes.ExtendedProperties["IsPervasiveData"] = true;
				NotesDlg dlg = new NotesDlg(service);
				RichTextBox text = Ui.Find<RichTextBox>(dlg, "richTxtNotes");
				ContextMenuStrip menu = Ui.Field<ContextMenuStrip>(dlg, "mnuEdit");
				Func<string, ToolStripItem> item_ = delegate (string name) { return menu.Items[name]; };
				string help = null;
				Ui.When("Pump notes", delegate (Form f)
				{
					// Nothing is selected yet, so the right-click menu opens with Copy and Delete
					// disabled.
					Ui.Raise(text, "OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0));
					Assert.True(menu.Visible);
					Assert.False(item_("copyToolStripMenuItem").Enabled);
					Assert.False(item_("deleteToolStripMenuItem").Enabled);
					menu.Close();

					// Selecting the five characters of "Plain" takes in the whole text, so Delete
					// below leaves the box empty. The event is raised by hand to make the menu
					// re-check its items.
					text.Select(0, 5);
					Ui.Raise(text, "OnSelectionChanged", EventArgs.Empty);
					Assert.True(item_("copyToolStripMenuItem").Enabled);
					Assert.True(item_("cutToolStripMenuItem").Enabled);
					Assert.True(item_("deleteToolStripMenuItem").Enabled);
					item_("deleteToolStripMenuItem").PerformClick();
					Assert.Equal("", text.Text);
					Assert.True(item_("undoToolStripMenuItem").Enabled);
					item_("undoToolStripMenuItem").PerformClick();
					// One undo restores the deletion and leaves nothing more to undo.
					Assert.False(item_("undoToolStripMenuItem").Enabled);
					text.Text = "";

					text.Text = "Pasted";
					item_("selectAllToolStripMenuItem").PerformClick();
					Assert.Equal("Pasted", text.SelectedText);

					dlg.WordWrap = false;
					Assert.False(text.WordWrap);

					// A file link must open without throwing, unlike the mailto link below.
					Ui.Raise(text, "OnLinkClicked", new LinkClickedEventArgs("file:///etc/hosts"));
					// This machine's Mono has no program to open links with, so opening one fails.
					TargetInvocationException opened = Assert.Throws<TargetInvocationException>(delegate
					{
						Ui.Raise(text, "OnLinkClicked", new LinkClickedEventArgs("mailto:service@example.com"));
					});
					Assert.IsType<Win32Exception>(opened.InnerException);

					Ui.Click(f, "Help");
				});
				Ui.When("Help", delegate (Form box) { help = Ui.MessageText(box); Ui.Click(box, "OK"); });
				// Requiring help to be set holds this OK click back until the Help box has been
				// read and closed.
				Ui.When(delegate (Form f) { return f == dlg && help != null; }, delegate (Form f) { Ui.Click(f, "OK"); });

				dlg.ShowDialog(item, notes, "Pump notes");

				Assert.Contains("notes/Notes_window.htm", help);
				Assert.Contains(System.IO.Path.Combine(Sage.Configuration.Paths.HelpFolder, "core.chm"), help);
				Assert.Equal("Pasted", notes.Tables[0].Rows[0]["Notes"]);
			});
		}

		/// <summary>
		/// Two copies of the stored note are loaded, and one is saved first. The other copy is then
		/// stale, and saving it makes the dialog ask whether to reload.
		/// </summary>
		[Fact]
		public void UpdateNotesReloadsTheStoredNotesOnAConcurrencyViolationWhenAsked()
		{
			Ui.Run(delegate
			{
				DataRow item = Items.Table("Pump").Rows[0];
				NotesService service = new NotesService();
				Items.StoreNote(service, item, "Old");
				DataSet stale = service.GetNotes(item);
				DataSet other = service.GetNotes(item);
				other.Tables[0].Rows[0]["Notes"] = "Theirs";
				service.UpdateNotes(item, other);
				stale.Tables[0].Rows[0]["Notes"] = "Mine";
				DataSet sameObject = stale;

				NotesDlg dlg = new NotesDlg(service);
				dlg.Show(item, stale, "Pump notes");
				// Answering No leaves the local edit "Mine" in place.
				Ui.When(delegate (Form f) { return f != dlg; }, delegate (Form box) { Ui.Click(box, "No"); });
				dlg.UpdateNotes();
				Assert.Equal("Mine", stale.Tables[0].Rows[0]["Notes"]);

				// Answering Yes reloads the stored "Theirs" into the same DataSet object and
				// leaves it with no pending changes.
				Ui.When(delegate (Form f) { return f != dlg; }, delegate (Form box) { Ui.Click(box, "Yes"); });
				dlg.UpdateNotes();
				Assert.Same(sameObject, stale);
				Assert.Equal("Theirs", stale.Tables[0].Rows[0]["Notes"]);
				Assert.False(stale.HasChanges());

				// After the reload the set matches what is stored, so this edit saves without a
				// question.
				stale.Tables[0].Rows[0]["Notes"] = "Mine again";
				dlg.UpdateNotes();
				Assert.Equal("Mine again", service.GetNotes(item).Tables[0].Rows[0]["Notes"]);
			});
		}
	}
}
