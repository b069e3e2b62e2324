using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using System.Globalization;
using System.Data;
using System.Text;
using System.Threading;
using Sage.Diagnostics;
using Sage.Windows.Forms;
using Sage.Windows.Forms.Controls;
using Sage.Windows.Forms.CompositeControls;
using Sage.Business.AOF.Services;
using Sage.Configuration;
using Sage.UI.Help;


namespace Sage.LS1.NotesAndAttachments
{
	/// <summary>	
	/// Notes dialog.
	/// </summary>
	public class NotesDlg : System.Windows.Forms.Form
	{
		/// <summary>
		/// Upper bound on note length, applied to the text box only for Pervasive data; SQL data
		/// keeps the designer's MaxLength.
		/// </summary>
		const int	_maxNotesLengthPervasive = 16000;
		private const string _notesHelpFileName = @"core.chm";
		private const string _notesHelpFileDefaultPage = @"notes/Notes_window.htm";

		private System.Data.DataRow		_drCache;
		private System.Data.DataSet		_dsCache;
		/// <summary>
		/// Baseline for change detection, captured in the same form that GetCurrentNotesFromUI
		/// returns, so an untouched note compares equal.
		/// </summary>
		private string					_origValue;
		/// <summary>
		/// Set by the Cancel button and consumed by Form_Closing, which resets it before prompting.
		/// </summary>
		private bool					_cancelled;
		private bool					_isPervasiveData;
		private NotesService			_notesService;
		private Sage.UI.Help.HelpProvider	_helpProvider;
		/// <summary>
		/// Becomes true the first time SaveChanges finds a change and stays true for the life of
		/// this instance.
		/// </summary>
		private bool					_wasDirty;

		private string					_notesHelpFileFullPath;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.RichTextBox richTxtNotes;
		private System.Windows.Forms.Button cmdHelp;
		private System.Windows.Forms.Button cmdCancel;
		private System.Windows.Forms.Button cmdOK;
        private System.Windows.Forms.ContextMenuStrip mnuEdit;
        private System.Windows.Forms.ToolStripMenuItem undoToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem cutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pasteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem selectAllToolStripMenuItem;
		private PersistWindowStateComponent persistWindowStateComponent1;


		private NotesDlg()
		: base()
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="notesService">NotesService.  NotesService.SetTaskContext &amp; 
		/// NotesService.SetApplicationContext must already have been called by calling client.
		/// </param>
		public NotesDlg(NotesService notesService)
		: base()
		{
			#region Validate Argument
			ArgumentValidator.ValidateNonNullReference
				(notesService,
				 "notesService",
				 "NotesDlg.NotesDlg");
			#endregion

			_notesService = notesService;

			InitializeComponent();
			InitializeContextHelp();
		}

		/// <summary>
		/// Displays Notes in non-modal fashion.
		/// </summary>
		/// <param name="drStoItem">Contains notes &amp; attachment information.
		/// Note - drStoItem must have been created with a call to GetStoItem and cannot
		/// be a copy (i.e., DataRowVersion.Original must still be accessible).
		/// </param>
		/// <param name="notes">Notes to edit.  Checks and ensures notes.Tables[0].TableName = "Notes".
		/// Updates notes.Tables[0].TableName = "None" if notes.Tables[] does not contain "Notes".
		/// </param>
		public void Show(System.Data.DataRow drStoItem, System.Data.DataSet notes)
		{
			// InitializeNotesDlg must run before the form is shown, because the Load handler fills
			// the text box from _dsCache and reads _isPervasiveData.
			InitializeNotesDlg(drStoItem, notes, null);
			this.Show();
		}

		/// <summary>
		/// Displays Notes in non-modal fashion.
		/// </summary>
		/// <param name="drStoItem">Contains notes &amp; attachment information.
		/// Note - drStoItem must have been created with a call to GetStoItem and cannot
		/// be a copy (i.e., DataRowVersion.Original must still be accessible).
		/// </param>
		/// <param name="notes">Notes to edit.  Checks and ensures notes.Tables[0].TableName = "Notes".
		/// Updates notes.Tables[0].TableName = "None" if notes.Tables[] does not contain "Notes".
		/// </param>
		public void Show(System.Data.DataRow drStoItem, System.Data.DataSet notes, string dlgTitle)
		{
			InitializeNotesDlg(drStoItem, notes, dlgTitle);
			this.Show();
		}

		/// <summary>
		/// Displays Notes in non-modal fashion.
		/// </summary>
		/// <param name="owner">Any object that implements System.Windows.Forms.IWin32Window 
		/// to own this form.
		/// </param>
		/// <param name="drStoItem">Contains notes &amp; attachment information.
		/// Note - drStoItem must have been created with a call to GetStoItem and cannot
		/// be a copy (i.e., DataRowVersion.Original must still be accessible).
		/// </param>
		/// <param name="notes">Notes to edit.  Checks and ensures notes.Tables[0].TableName = "Notes".
		/// Updates notes.Tables[0].TableName = "None" if notes.Tables[] does not contain "Notes".
		/// </param>
		public void Show(IWin32Window owner, System.Data.DataRow drStoItem, System.Data.DataSet notes)
		{
			InitializeNotesDlg(drStoItem, notes, null);
			this.Show(owner);
		}

		/// <summary>
		/// Displays Notes in non-modal fashion.
		/// </summary>
		/// <param name="owner">Any object that implements System.Windows.Forms.IWin32Window 
		/// to own this form.
		/// </param>
		/// <param name="drStoItem">Contains notes &amp; attachment information.
		/// Note - drStoItem must have been created with a call to GetStoItem and cannot
		/// be a copy (i.e., DataRowVersion.Original must still be accessible).
		/// </param>
		/// <param name="notes">Notes to edit.  Checks and ensures notes.Tables[0].TableName = "Notes".
		/// Updates notes.Tables[0].TableName = "None" if notes.Tables[] does not contain "Notes".
		/// </param>
		public void Show(IWin32Window owner, System.Data.DataRow drStoItem, System.Data.DataSet notes, string dlgTitle)
		{
			InitializeNotesDlg(drStoItem, notes, dlgTitle);
			this.Show(owner);
		}

		/// <summary>
		/// Displays Notes in modal fashion.
		/// </summary>
		/// <param name="drStoItem">Contains notes &amp; attachment information.
		/// Note - drStoItem must have been created with a call to GetStoItem and cannot
		/// be a copy (i.e., DataRowVersion.Original must still be accessible).
		/// </param>
		/// <param name="notes">Notes to edit.  Checks and ensures notes.Tables[0].TableName = "Notes".
		/// Updates notes.Tables[0].TableName = "None" if notes.Tables[] does not contain "Notes".
		/// </param>
		/// <returns>Returns DialogResult.
		/// </returns>
		public System.Windows.Forms.DialogResult ShowDialog(System.Data.DataRow drStoItem, System.Data.DataSet notes)
		{
			InitializeNotesDlg(drStoItem, notes, null);
			return this.ShowDialog();
		}

		/// <summary>
		/// Displays Notes in modal fashion.
		/// </summary>
		/// <param name="drStoItem">Contains notes &amp; attachment information.
		/// Note - drStoItem must have been created with a call to GetStoItem and cannot
		/// be a copy (i.e., DataRowVersion.Original must still be accessible).
		/// </param>
		/// <param name="notes">Notes to edit.  Checks and ensures notes.Tables[0].TableName = "Notes".
		/// Updates notes.Tables[0].TableName = "None" if notes.Tables[] does not contain "Notes".
		/// </param>
		/// <returns>Returns DialogResult.
		/// </returns>
		public System.Windows.Forms.DialogResult ShowDialog(System.Data.DataRow drStoItem, System.Data.DataSet notes, string dlgTitle)
		{
			InitializeNotesDlg(drStoItem, notes, dlgTitle);
			return this.ShowDialog();
		}

		/// <summary>
		/// Displays Notes in modal fashion.
		/// </summary>
		/// <param name="owner">Any object that implements System.Windows.Forms.IWin32Window 
		/// that represents the top-level window that will own the modal dialog box.
		/// </param>
		/// <param name="drStoItem">Contains notes &amp; attachment information.
		/// Note - drStoItem must have been created with a call to GetStoItem and cannot
		/// be a copy (i.e., DataRowVersion.Original must still be accessible).
		/// </param>
		/// <param name="notes">Notes to edit.  Checks and ensures notes.Tables[0].TableName = "Notes".
		/// Updates notes.Tables[0].TableName = "None" if notes.Tables[] does not contain "Notes".
		/// </param>
		/// <returns>Returns DialogResult.
		/// </returns>
		public System.Windows.Forms.DialogResult ShowDialog(System.Windows.Forms.IWin32Window owner, System.Data.DataRow drStoItem, System.Data.DataSet notes)
		{
			InitializeNotesDlg(drStoItem, notes, null);
			return this.ShowDialog(owner);
		}

		/// <summary>
		/// Displays Notes in modal fashion.
		/// </summary>
		/// <param name="owner">Any object that implements System.Windows.Forms.IWin32Window 
		/// that represents the top-level window that will own the modal dialog box.
		/// </param>
		/// <param name="drStoItem">Contains notes &amp; attachment information.
		/// Note - drStoItem must have been created with a call to GetStoItem and cannot
		/// be a copy (i.e., DataRowVersion.Original must still be accessible).
		/// </param>
		/// <param name="notes">Notes to edit.  Checks and ensures notes.Tables[0].TableName = "Notes".
		/// Updates notes.Tables[0].TableName = "None" if notes.Tables[] does not contain "Notes".
		/// </param>
		/// <returns>Returns DialogResult.
		/// </returns>
		public System.Windows.Forms.DialogResult ShowDialog(System.Windows.Forms.IWin32Window owner, System.Data.DataRow drStoItem, System.Data.DataSet notes, string dlgTitle)
		{
			InitializeNotesDlg(drStoItem, notes, dlgTitle);
			return this.ShowDialog(owner);
		}

		/// <summary>
		/// Write Notes to Tasks database.
		/// </summary>
		public void UpdateNotes()
		{
			// On a concurrency violation the user chooses: Yes replaces the cached notes with the
			// database's current notes and drops the local edits; No leaves the cache as it is. In
			// both cases nothing is rethrown. Every other failure propagates.
			try
			{
				_notesService.UpdateNotes(_drCache, _dsCache);
			}
			catch (Sage.Business.AOF.DataUpdateException dataUpdateEx)
			{
				if ((dataUpdateEx.InnerException != null) && (dataUpdateEx.InnerException is DBConcurrencyException))
				{
					DialogResult result = MessageBoxHelper.Show(this,
						Resources.MsgNotesConcurrencyViolation,
						this.Text,
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Information);

					if (result == DialogResult.Yes)
					{
						//update _dsCache with current notes in database from DB
						DataSet dsDb = _notesService.GetNotes(_drCache);
						// The copy happens in place, so the caller's DataSet reference and
						// _dsCache stay the same object.
						NotesAndAttachmentsHelper.CopyDataSet(dsDb, _dsCache);
					}
				}
				else
				{
					throw;
				}
			}
		}

		public bool WordWrap
		{
			get
			{
				return richTxtNotes.WordWrap;
			}

			set
			{
				richTxtNotes.WordWrap = value;
			}
		}

		public bool WasDirty
		{
			get
			{
				return _wasDirty;
			}
		}

		private void InitializeNotesDlg(
			System.Data.DataRow drStoItem,
			System.Data.DataSet notes,
			string dlgTitle)
		{
			#region Validate Arguments
			ArgumentValidator.ValidateNonNullReference
				(drStoItem,
				"drStoItem",
				"NotesDlg.InitializeNotesDlg");
			ArgumentValidator.ValidateNonNullReference
				(notes,
				"notes",
				"NotesDlg.InitializeNotesDlg");
			NotesService.ValidateNotesDataSet(notes);
			#endregion

			if (dlgTitle == null)
			{
				dlgTitle = string.Format(Thread.CurrentThread.CurrentCulture,
					Resources.NotesDlgDefaultTitle,
					NotesService.GetStoItemDescription(drStoItem));
			}

			this.Text = dlgTitle;

			// Only the presence of the key matters. Its value is ignored.
			_isPervasiveData = notes.ExtendedProperties.Contains("IsPervasiveData");

			richTxtNotes.AllowDrop = (_isPervasiveData == false);

			if (_isPervasiveData)
			{
				richTxtNotes.MaxLength = _maxNotesLengthPervasive;
			}

			richTxtNotes.Focus();

			_drCache = drStoItem;
			_dsCache = notes;
			// Mono raises the closing events for Cancel before its Click handler sets _cancelled,
			// so a flag left over from the last show is cleared here.
			_cancelled = false;

			// Each initialisation resets the edit menu, because no text is selected or typed yet.
			SetInitialMenuButtonStatus();
		}
		
		private void SetInitialMenuButtonStatus()
		{
			undoToolStripMenuItem.Enabled = false;
			copyToolStripMenuItem.Enabled = false;
			cutToolStripMenuItem.Enabled = false;
			deleteToolStripMenuItem.Enabled = false;
		}

		private void FillNotesUI(System.Data.DataSet notes)
		{
			StringBuilder sbNotes = new StringBuilder();

			// Every live row's text is joined in table order. Deleted rows are skipped because
			// reading their current values throws.
			foreach (DataRow noteRow in notes.Tables[0].Rows)
			{
				if ((noteRow.RowState != DataRowState.Deleted) &&
					(noteRow.RowState != DataRowState.Detached))
				{
					//as note column in LS_Note table is image data type, need to cast it before appending it to string builder
					//this append results in string conversion
					sbNotes.Append(noteRow["Notes"]);
				}
			}

			if (_isPervasiveData)
			{
				// Stored carriage returns are shown as line feeds, as the control's Text reports them
				// (Mono's control would keep them as they are).
				richTxtNotes.Text = sbNotes.ToString().Replace('\r', '\n');
				_origValue = GetNotesInNormalFormat();
			}
			else
			{
				richTxtNotes.Rtf = sbNotes.ToString();
				// The baseline is read back from the control rather than taken from the loaded
				// string, because the control rewrites RTF; comparing against the raw string would
				// report a change on every close.
				_origValue = richTxtNotes.Rtf;
			}
		}

		private string GetNotesInNormalFormat()
		{
			// Turns each carriage return into a line feed so the baseline matches the control's
			// Text.
			return richTxtNotes.Text.Replace('\r', '\n');
		}

		private string GetNotesInSaveFormat()
		{
			if (_isPervasiveData)
			{
				// Stores line breaks as carriage returns, e.g. "a\nb" is saved as "a\rb".
				return richTxtNotes.Text.Replace('\n', '\r');
			}

			return richTxtNotes.Rtf;
		}

		/// <summary>
		/// Pervasive stores '\n', RichTextBox outputs '\r' as carriage-return/line-feed.
		/// </summary>
		/// <returns></returns>
		private string GetCurrentNotesFromUI()
		{
			if (_isPervasiveData)
			{
				return richTxtNotes.Text;
			}

			return richTxtNotes.Rtf;
		}

		private DataFormats.Format GetFormatForPaste()
		{
			if (_isPervasiveData)
			{
				return DataFormats.GetFormat(DataFormats.Text);
			}

			return DataFormats.GetFormat(DataFormats.Rtf);
		}

		/// <summary>
		/// Changes only the cached DataSet. Writing to the database is done separately by
		/// UpdateNotes.
		/// </summary>
		private void SaveChanges()
		{
			if (HaveNotesChanged())
			{
				_wasDirty = true;

				string newNotes = GetNotesInSaveFormat();

				//if this is a sql database, spFillStoNotesDialog does not return a NULL notes row
				//so if newNotes is empty, make sure existing notes row is marked for deletion. 
				//No call to notes collection's RemoveAt method is performed because it marks record as new.
				//Without a live notes row there is nothing to delete.
				if (_isPervasiveData == false && richTxtNotes.Text.Length == 0)
				{
					int index = -1;
					DataRowCollection drCollection = _dsCache.Tables[0].Rows;

					foreach (DataRow note in drCollection)
					{
						if ((note.RowState != DataRowState.Deleted) &&
							(note.RowState != DataRowState.Detached))
						{
							index = drCollection.IndexOf(note);
							break;
						}
					}

					if (index >= 0)
						drCollection[index].Delete();
				}
				else
				{
					bool addNewNotesRow = true;

					//update path
					foreach (DataRow note in _dsCache.Tables[0].Rows)
					{
						if ((note.RowState != DataRowState.Deleted) &&
							(note.RowState != DataRowState.Detached))
						{
							note["Notes"] = newNotes;
							addNewNotesRow = false;
							break;
						}
					}

					//add new path
					if (addNewNotesRow == true)
					{
						 // Reached when no live row exists. For Pervasive data this also happens
						 // when the text is empty.
						 NotesService.AddNewNote(_isPervasiveData, _drCache, _dsCache.Tables[0], newNotes);
					}
				}
			}
		}

		private bool HaveNotesChanged()
		{
			// The comparison uses display form, not save form, to match how _origValue was
			// captured.
			string currNotes = GetCurrentNotesFromUI();

			return (_origValue != currNotes);
		}

		private void InitializeContextHelp()
		{
			_helpProvider = new Sage.UI.Help.HelpProvider();

			_notesHelpFileFullPath = System.IO.Path.Combine(Paths.HelpFolder, _notesHelpFileName);
		}

		private void cmdOK_Click(object sender, System.EventArgs e)
		{
			SaveChanges();
		}

		private void cmdHelp_Click(object sender, System.EventArgs e)
		{
			_helpProvider.ShowHelpPage(this
				, _notesHelpFileFullPath
				, _notesHelpFileDefaultPage);
		}

		/// <summary>
		/// The button's DialogResult closes the form, and Form_Closing then sees this flag and asks
		/// about unsaved changes.
		/// </summary>
		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			_cancelled = true;
		}

		private void Form_Closing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			// Runs for Cancel, Escape (CancelButton) and user closes. The flag is cleared first so
			// that choosing Cancel in the prompt does not leave it set for the next close. Yes
			// saves to the cache, No discards the edits, and Cancel keeps the dialog open. OK has
			// saved already; Mono reports its close as UserClosing too.
			if (_cancelled || (e.CloseReason == CloseReason.UserClosing && this.DialogResult != DialogResult.OK))
			{
				_cancelled = false;

				if (HaveNotesChanged())
				{
					string confirmMessage = string.Format(Thread.CurrentThread.CurrentCulture
						, Resources.MsgSaveChanges
						, Resources.MsgNotes);

					System.Windows.Forms.DialogResult result = MessageBoxHelper.Show(
						this
						, confirmMessage
						, this.Text
						, MessageBoxButtons.YesNoCancel
						, MessageBoxIcon.Question);

					if (result == System.Windows.Forms.DialogResult.Yes)
					{
						SaveChanges();
					}
					else if (result == System.Windows.Forms.DialogResult.Cancel)
					{
						e.Cancel = true;
					}
				}
			}
		}

		private void On_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The menu opens only if it is not already showing.
			if ((e.Button == MouseButtons.Right)
				&& (mnuEdit.Visible == false)
				)
			{
				mnuEdit.Show(richTxtNotes, e.Location);
			}
		}

		private void copyToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			richTxtNotes.Copy();
		}

		private void cutToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			richTxtNotes.Cut();
		}

		private void undoToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			richTxtNotes.Undo();
			// Undo itself raises TextChanged, which re-enables this item, so the item must be
			// disabled after the call.
			undoToolStripMenuItem.Enabled = false;
		}

		private void pasteToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			if (_isPervasiveData)
			{  //pervasive SQL does not support rtf format
				richTxtNotes.Paste(DataFormats.GetFormat(DataFormats.Text));
			}
			else
			{
				richTxtNotes.Paste();
			}
		}

		private void deleteToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			// Replacing the selection with empty text deletes the selected content. (Empty RTF
			// does the same on Windows, but never returns under Mono.)
			richTxtNotes.SelectedText = "";
		}

		private void selectAllToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			richTxtNotes.SelectAll();
		}

		private void On_TextChanged(object sender, System.EventArgs e)
		{
			undoToolStripMenuItem.Enabled = true;
		}

		private void On_SelectionChanged(object sender, System.EventArgs e)
		{
			bool bSelectedFlag = (richTxtNotes.SelectedText.Length > 0);

			copyToolStripMenuItem.Enabled = bSelectedFlag;
			cutToolStripMenuItem.Enabled = bSelectedFlag;
			deleteToolStripMenuItem.Enabled = bSelectedFlag;
		}

		private void On_LinkClicked(object sender, System.Windows.Forms.LinkClickedEventArgs e)
		{
			// Only web, FTP and mail links are launched. Other schemes, such as file links, are
			// ignored.
			if (IsWebOrMailLink(e.LinkText))
			{
				System.Diagnostics.Process.Start(e.LinkText);
			}
		}

		private static bool IsWebOrMailLink(string linkText)
		{
			Uri uri;
			// Null, empty, relative or malformed link text is rejected before the scheme check.
			if (string.IsNullOrEmpty(linkText) || !Uri.TryCreate(linkText, UriKind.Absolute, out uri))
			{
				return false;
			}

			return uri.Scheme == Uri.UriSchemeHttp
				|| uri.Scheme == Uri.UriSchemeHttps
				|| uri.Scheme == Uri.UriSchemeFtp
				|| uri.Scheme == Uri.UriSchemeMailto;
		}

		/// <summary>
		/// Filling happens on Load, once InitializeNotesDlg has set the cache and the data mode.
		/// </summary>
		private void Form_OnLoad(object sender, System.EventArgs e)
		{
			FillNotesUI(_dsCache);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}

			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.richTxtNotes = new System.Windows.Forms.RichTextBox();
            this.cmdHelp = new System.Windows.Forms.Button();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.cmdOK = new System.Windows.Forms.Button();
            this.mnuEdit = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.undoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.cutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.selectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.persistWindowStateComponent1 = new Sage.Windows.Forms.CompositeControls.PersistWindowStateComponent(this.components);
            this.mnuEdit.SuspendLayout();
            this.SuspendLayout();
            // 
            // richTxtNotes
            // 
            this.richTxtNotes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.richTxtNotes.BackColor = System.Drawing.SystemColors.Info;
            this.richTxtNotes.Location = new System.Drawing.Point(10, 10);
            this.richTxtNotes.MaxLength = 0;
            this.richTxtNotes.Name = "richTxtNotes";
            this.richTxtNotes.Size = new System.Drawing.Size(553, 318);
            this.richTxtNotes.TabIndex = 0;
            this.richTxtNotes.Text = Resources.MsgEmptyText;
            this.richTxtNotes.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.On_LinkClicked);
            this.richTxtNotes.SelectionChanged += new System.EventHandler(this.On_SelectionChanged);
            this.richTxtNotes.TextChanged += new System.EventHandler(this.On_TextChanged);
            this.richTxtNotes.MouseDown += new System.Windows.Forms.MouseEventHandler(this.On_MouseDown);
            // 
            // cmdHelp
            // 
            this.cmdHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdHelp.Location = new System.Drawing.Point(488, 334);
            this.cmdHelp.Name = "cmdHelp";
            this.cmdHelp.Size = new System.Drawing.Size(75, 23);
            this.cmdHelp.TabIndex = 3;
            this.cmdHelp.Text = Resources.BtnHelpTitle;
            this.cmdHelp.UseVisualStyleBackColor = true;
            this.cmdHelp.Click += new System.EventHandler(this.cmdHelp_Click);
            // 
            // cmdCancel
            // 
            this.cmdCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdCancel.Location = new System.Drawing.Point(407, 334);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(75, 23);
            this.cmdCancel.TabIndex = 2;
            this.cmdCancel.Text = Resources.BtnCancelTitle;
            this.cmdCancel.UseVisualStyleBackColor = true;
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // cmdOK
            // 
            this.cmdOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.cmdOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdOK.Location = new System.Drawing.Point(326, 334);
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Size = new System.Drawing.Size(75, 23);
            this.cmdOK.TabIndex = 1;
            this.cmdOK.Text = Resources.BtnOkTitle;
            this.cmdOK.UseVisualStyleBackColor = true;
            this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
            // 
            // mnuEdit
            // 
            this.mnuEdit.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.undoToolStripMenuItem,
            this.toolStripSeparator1,
            this.cutToolStripMenuItem,
            this.copyToolStripMenuItem,
            this.pasteToolStripMenuItem,
            this.deleteToolStripMenuItem,
            this.toolStripSeparator3,
            this.selectAllToolStripMenuItem});
            this.mnuEdit.Name = "contextMenuStrip1";
            this.mnuEdit.ShowImageMargin = false;
            this.mnuEdit.Size = new System.Drawing.Size(104, 148);
            // 
            // undoToolStripMenuItem
            // 
            this.undoToolStripMenuItem.Name = "undoToolStripMenuItem";
            this.undoToolStripMenuItem.Size = new System.Drawing.Size(103, 22);
            this.undoToolStripMenuItem.Text = Resources.LabelUndo;
            this.undoToolStripMenuItem.Click += new System.EventHandler(this.undoToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(100, 6);
            // 
            // cutToolStripMenuItem
            // 
            this.cutToolStripMenuItem.Name = "cutToolStripMenuItem";
            this.cutToolStripMenuItem.Size = new System.Drawing.Size(103, 22);
            this.cutToolStripMenuItem.Text = Resources.LabelCut;
            this.cutToolStripMenuItem.Click += new System.EventHandler(this.cutToolStripMenuItem_Click);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.Size = new System.Drawing.Size(103, 22);
            this.copyToolStripMenuItem.Text = Resources.LabelCopy;
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // pasteToolStripMenuItem
            // 
            this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
            this.pasteToolStripMenuItem.Size = new System.Drawing.Size(103, 22);
            this.pasteToolStripMenuItem.Text = Resources.LabelPaste;
            this.pasteToolStripMenuItem.Click += new System.EventHandler(this.pasteToolStripMenuItem_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(103, 22);
            this.deleteToolStripMenuItem.Text = Resources.LabelDelete;
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(100, 6);
            // 
            // selectAllToolStripMenuItem
            // 
            this.selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
            this.selectAllToolStripMenuItem.Size = new System.Drawing.Size(103, 22);
            this.selectAllToolStripMenuItem.Text = Resources.LabelSelectAll;
            this.selectAllToolStripMenuItem.Click += new System.EventHandler(this.selectAllToolStripMenuItem_Click);
            // 
            // persistWindowStateComponent1
            // 
            this.persistWindowStateComponent1.Form = this;
            this.persistWindowStateComponent1.PersistenceEnabled = true;
            this.persistWindowStateComponent1.SettingsFileName = "WindowState-Notes";
            this.persistWindowStateComponent1.SettingsFolderName = "Notes";
            // 
            // NotesDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cmdCancel;
            this.ClientSize = new System.Drawing.Size(573, 370);
            this.Controls.Add(this.cmdHelp);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdOK);
            this.Controls.Add(this.richTxtNotes);
            this.MinimumSize = new System.Drawing.Size(267, 78);
            this.Name = "NotesDlg";
            this.Padding = new System.Windows.Forms.Padding(10);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_Closing);
            this.Load += new System.EventHandler(this.Form_OnLoad);
            this.mnuEdit.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion
	}
}
