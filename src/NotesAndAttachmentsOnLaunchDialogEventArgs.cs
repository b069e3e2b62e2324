using System;
using System.Data;


namespace Sage.LS1.NotesAndAttachments
{
	/// <summary>
	/// Raised before a notes or attachments dialog opens, so the handler can set its title.
	/// A title left null keeps the dialog's default title.
	/// </summary>
	public class NotesAndAttachmentsOnLaunchDialogEventArgs : EventArgs
	{
		private DataRow _row;
		private NotesOrAttachments _itemType;
		private string _dialogTitle;

		public NotesAndAttachmentsOnLaunchDialogEventArgs(DataRow row, NotesOrAttachments itemType)
		{
			_row = row;
			_itemType = itemType;
		}

		public DataRow Row
		{
			get { return _row; }
		}

		public NotesOrAttachments ItemType
		{
			get { return _itemType; }
		}

		public string DialogTitle
		{
			get { return _dialogTitle; }
			set { _dialogTitle = value; }
		}
	}
}
