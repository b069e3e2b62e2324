/*
 * Tests the agent that wires the notes and attachments toolbar buttons to the current item of a
 * host's item table. Host puts the services, buttons, table, owner and a title handler into a
 * TaskSession before Activate. Tests then move the binding position, click buttons, and send
 * IsDirty and Save messages. They also commit the item table to check when edits are written to
 * the services.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Xml.Linq;
using Sage.AOF;
using Sage.Business.AOF.Services;
using Sage.Messaging;
using Xunit;

namespace Sage.LS1.NotesAndAttachments.Tests
{
	public class ToolbarAgentTests
	{
		/// <summary>
		/// A host window with the two buttons, the agent activated in its TaskSession.
		/// </summary>
		private class Host
		{
			public readonly Form Owner = new Form();
			public readonly ToolStripButton NotesButton = new ToolStripButton("Notes");
			public readonly ToolStripButton AttachmentsButton = new ToolStripButton("Attachments");
			/// <summary>
			/// Two items, Pump with Id 1 and Valve with Id 2; row 0 is the current item at first.
			/// </summary>
			public readonly DataTable Items = Tests.Items.Table("Pump", "Valve");
			public readonly NotesService Notes = new NotesService();
			public readonly AttachmentsService Attachments = new AttachmentsService();
			public readonly TaskSession Session = new TaskSession();
			public readonly SingleStoItemNotesAndAttachmentsAgent Agent = new SingleStoItemNotesAndAttachmentsAgent();

			public Host(Action<Host> before)
			{
				ToolStrip strip = new ToolStrip(NotesButton, AttachmentsButton);
				Owner.Controls.Add(strip);
				Session.SetValue("NotesService", Notes);
				Session.SetValue("AttachmentsService", Attachments);
				Session.SetValue("NotesToolStripButton", NotesButton);
				Session.SetValue("AttachmentsToolStripButton", AttachmentsButton);
				Session.SetValue("StoItemDataTable", Items);
				Session.SetValue("OwnerControl", Owner);
				// The handler sets the dialog title to the item type and name, such as "Notes -
				// Valve".
				Session.SetValue("OnLaunchDlgEvent", new EventHandler<NotesAndAttachmentsOnLaunchDialogEventArgs>(
					delegate (object sender, NotesAndAttachmentsOnLaunchDialogEventArgs e) { e.DialogTitle = e.ItemType + " - " + e.Row["Item"]; }));
				// The callback runs before activation, so data it stores is there when the agent
				// first sets the buttons' images.
				before(this);
				// With this flag set, committing the item table saves pending notes, which
				// CommittingTheItemRowSavesTheNotes depends on.
				Agent.bSaveOnStoItemCommit = true;
				Agent.Activate(Session);
			}

			public string Send(string message)
			{
				// Only the first response to the message is used.
				return Session.MessageBoard(WorkingSetScope.Workspace).SendMessage(new MessageTypeDescriptor(message).Xml, null)[0];
			}

			public void MoveTo(int position)
			{
				// Moving the owner's binding position for the table is what changes the current
				// item for the agent.
				Owner.BindingContext[Items].Position = position;
			}
		}

		/// <summary>
		/// Reads the ReturnParam element of an IsDirty response, "True" or "False".
		/// </summary>
		private static string IsDirty(string response)
		{
			return XElement.Parse(response).Element("ReturnParam").Value;
		}

		[Fact]
		public void ActivationSetsUpTheButtonsForTheCurrentItemAndNeedsATaskSession()
		{
			Ui.Run(delegate
			{
				// Only Pump has a note, so the notes button image changes when moving to Valve and
				// back. The attachments image stays the same because neither item has attachments.
				Host host = new Host(delegate (Host h) { Items.StoreNote(h.Notes, h.Items.Rows[0], "Seal"); });
				Assert.Equal("Notes", host.NotesButton.ToolTipText);
				Assert.Equal("Attachments", host.AttachmentsButton.ToolTipText);
				Assert.Equal(ToolStripItemDisplayStyle.Image, host.NotesButton.DisplayStyle);
				System.Drawing.Image some = host.NotesButton.Image;
				System.Drawing.Image none = host.AttachmentsButton.Image;
				Assert.NotNull(some);

				host.MoveTo(1);
				Assert.NotSame(some, host.NotesButton.Image);
				Assert.Same(none, host.AttachmentsButton.Image);
				host.MoveTo(0);
				Assert.Same(some, host.NotesButton.Image);

				WorkingSet plain = new WorkingSet();
				// A plain WorkingSet is refused; the agent needs a TaskSession.
				ArgumentException refused = Assert.Throws<ArgumentException>(delegate { new SingleStoItemNotesAndAttachmentsAgent().Activate(plain); });
				Assert.Equal("SingleStoItemNotesAndAttachmentsAgent must be activated in a TaskSession.", refused.Message);
			});
		}

		[Fact]
		public void TheNotesButtonOpensTheDialogAndSaveWritesWhatItHolds()
		{
			Ui.Run(delegate
			{
				Host host = new Host(delegate (Host h) { });
				System.Drawing.Image none = host.NotesButton.Image;
				host.MoveTo(1);
				string title = null;
				Ui.When("Notes - Valve", delegate (Form dlg)
				{
					title = dlg.Text;
					Ui.Find<RichTextBox>(dlg, "richTxtNotes").Text = "Check the valve";
					Ui.Click(dlg, "OK");
				});
				// Clicking the button opens the dialog for the current item, Valve, and the queued
				// step fills it and clicks OK.
				host.NotesButton.PerformClick();

				Assert.Equal("Notes - Valve", title);
				Assert.NotSame(none, host.NotesButton.Image);
				Assert.Equal("True", IsDirty(host.Send("IsDirty")));
				// OK only keeps the note as pending: nothing reaches the service until Save.
				Assert.Equal(0, host.Notes.GetNotes(host.Items.Rows[1]).Tables[0].Rows.Count);

				Assert.Equal("Success", (string)XElement.Parse(host.Send("Save")).Attribute("Status"));
				Assert.Equal("False", IsDirty(host.Send("IsDirty")));
				Assert.Contains("Check the valve", (string)host.Notes.GetNotes(host.Items.Rows[1]).Tables[0].Rows[0]["Notes"]);
			});
		}

		[Fact]
		public void CommittingTheItemRowSavesTheNotes()
		{
			Ui.Run(delegate
			{
				Host host = new Host(delegate (Host h) { });
				Ui.When("Notes - Pump", delegate (Form dlg)
				{
					Ui.Find<RichTextBox>(dlg, "richTxtNotes").Text = "Saved on commit";
					Ui.Click(dlg, "OK");
				});
				host.NotesButton.PerformClick();
				// Editing notes marks the item row Modified, so committing the table later
				// triggers the save.
				Assert.Equal(DataRowState.Modified, host.Items.Rows[0].RowState);
				host.MoveTo(1);
				Assert.Equal("True", IsDirty(host.Send("IsDirty")));

				// Committing the item table writes the pending note, and IsDirty then reports
				// False.
				host.Items.AcceptChanges();

				Assert.Contains("Saved on commit", (string)host.Notes.GetNotes(host.Items.Rows[0]).Tables[0].Rows[0]["Notes"]);
				Assert.Equal("False", IsDirty(host.Send("IsDirty")));

				// A removed item drops the edits typed for it, and the item table still commits.
				Ui.When("Notes - Valve", delegate (Form dlg)
				{
					Ui.Find<RichTextBox>(dlg, "richTxtNotes").Text = "Valve removed";
					Ui.Click(dlg, "OK");
				});
				host.NotesButton.PerformClick();
				// Removing Valve before the commit discards its pending note, so nothing is left
				// dirty.
				host.Items.Rows.Remove(host.Items.Rows[1]);
				host.Items.AcceptChanges();
				Assert.Equal("False", IsDirty(host.Send("IsDirty")));
			});
		}
	
		[Fact]
		public void TheAttachmentsButtonOpensTheDialogForTheCurrentItem()
		{
			Ui.Run(delegate
			{
				Host host = new Host(delegate (Host h) { });
				System.Drawing.Image none = host.AttachmentsButton.Image;
				string file = Items.NewFile("manual.txt");
				Ui.When("Attachments - Pump", delegate (Form dlg)
				{
					// Dropping a file onto the grid adds it as an attachment; the drop is raised
					// directly on the grid control.
					Ui.Raise(Ui.Find<Control>(dlg, "gridAttachments"), "OnDragDrop", new DragEventArgs(
						new DataObject(DataFormats.FileDrop, new string[] { file }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.None));
				});
				// The question box raised by the drop is any window other than the attachments
				// dialog, and Yes accepts the file.
				Ui.When(delegate (Form f) { return !(f is AttachmentsDlg); }, delegate (Form box) { Ui.Click(box, "Yes"); });
				Ui.When("Attachments - Pump", delegate (Form dlg) { Ui.Click(dlg, "OK"); });
				host.AttachmentsButton.PerformClick();

				Assert.NotSame(none, host.AttachmentsButton.Image);
				Assert.Equal("True", IsDirty(host.Send("IsDirty")));
				Assert.Equal("Success", (string)XElement.Parse(host.Send("Save")).Attribute("Status"));
				// The stored location is the full path of the dropped file.
				Assert.Equal(file, host.Attachments.GetAttachments(host.Items.Rows[0]).Tables[0].Rows[0]["Location"]);
			});
		}
	}
}
