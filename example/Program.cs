// A short example program that does the host's part: it fills an item table from the command
// line, shows it in a grid with the notes and attachments agents, and saves through the
// TaskSession's message board.
using System;
using System.Data;
using System.Windows.Forms;
using Sage.AOF;
using Sage.Business.AOF.Services;
using Sage.LS1.NotesAndAttachments;
using Sage.Messaging;
using Sage.Windows.Forms.AOF.Design;
using Syncfusion.Windows.Forms.Grid;

namespace NotesAndAttachmentsExample
{
	internal static class Program
	{
		[STAThread]
		private static int Main(string[] args)
		{
			if (args.Length == 0)
			{
				Console.Error.WriteLine("usage: NotesAndAttachmentsExample.exe ITEM [ITEM ...]");
				return 2;
			}

			// No column may share a name with a notes or attachments column: the grid agent copies
			// same-named values into the cached sets.
			DataTable items = new DataTable("Items");
			DataColumn key = items.Columns.Add("ItemId", typeof(int));
			key.AutoIncrement = true;
			key.AutoIncrementSeed = 1;
			items.Columns.Add("Item", typeof(string));
			items.PrimaryKey = new DataColumn[] { key };
			foreach (string name in args)
			{
				items.Rows.Add(null, name);
			}
			items.AcceptChanges();

			Form window = new Form();
			window.Text = "Items";
			window.Size = new System.Drawing.Size(500, 300);
			ToolStripButton notesButton = new ToolStripButton("Notes");
			ToolStripButton attachmentsButton = new ToolStripButton("Attachments");
			ToolStripButton saveButton = new ToolStripButton("Save");
			GridDataBoundGrid grid = new GridDataBoundGrid();
			grid.Dock = DockStyle.Fill;
			window.Controls.Add(grid);
			ToolStrip toolStrip = new ToolStrip();
			toolStrip.GripStyle = ToolStripGripStyle.Hidden;
			toolStrip.Items.AddRange(new ToolStripItem[] { notesButton, attachmentsButton, saveButton });
			window.Controls.Add(toolStrip);
			grid.DataSource = items;

			TaskSession session = new TaskSession();
			session.SetValue("NotesService", new NotesService());
			session.SetValue("AttachmentsService", new AttachmentsService());
			session.SetValue("NotesToolStripButton", notesButton);
			session.SetValue("AttachmentsToolStripButton", attachmentsButton);
			session.SetValue("StoItemDataTable", items);
			session.SetValue("OwnerControl", window);
			session.SetValue("OnLaunchDlgEvent", new EventHandler<NotesAndAttachmentsOnLaunchDialogEventArgs>(
				delegate (object sender, NotesAndAttachmentsOnLaunchDialogEventArgs e) { e.DialogTitle = e.ItemType + " - " + e.Row["Item"]; }));

			SingleStoItemNotesAndAttachmentsAgent toolbarAgent = new SingleStoItemNotesAndAttachmentsAgent();
			toolbarAgent.bSaveOnStoItemCommit = true;
			toolbarAgent.Activate(session);

			GridNotesAndAttachmentsAgent gridAgent = new GridNotesAndAttachmentsAgent();
			gridAgent.NoteChanged += delegate (object sender, NoteAttachmentChangedEventArgs e) { Console.WriteLine("Notes changed: " + e.Row["Item"]); };
			gridAgent.AttachmentChanged += delegate (object sender, NoteAttachmentChangedEventArgs e) { Console.WriteLine("Attachments changed: " + e.Row["Item"]); };
			GridAgentOrganizer organizer = new GridAgentOrganizer();
			organizer.BeginInit();
			organizer.ActivationPipeline.Add(gridAgent);
			organizer.Grid = grid;
			organizer.workingSet = session;
			organizer.EndInit();

			saveButton.Click += delegate
			{
				items.AcceptChanges();
				MessageBoard board = session.MessageBoard(WorkingSetScope.Workspace);
				foreach (string response in board.SendMessage(new MessageTypeDescriptor("Save").Xml, null))
				{
					Console.WriteLine(response);
				}
				// As a host's reload after saving does, the items' binding reports its current item
				// anew, so the toolbar agent fetches what is now stored.
				((CurrencyManager)window.BindingContext[items]).Refresh();
				foreach (string response in board.SendMessage(new MessageTypeDescriptor(Constants.IsDirty).Xml, null))
				{
					Console.WriteLine(response);
				}
			};

			Application.Run(window);
			return 0;
		}
	}
}
