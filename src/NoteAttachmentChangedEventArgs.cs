using System;
using System.Data;


namespace Sage.LS1.NotesAndAttachments
{
	/// <summary>
	/// Names the item row whose notes or attachments were changed.
	/// </summary>
	public class NoteAttachmentChangedEventArgs : EventArgs
	{
		private DataRow _row;

		public NoteAttachmentChangedEventArgs(DataRow row)
		{
			_row = row;
		}

		public DataRow Row
		{
			get { return _row; }
		}
	}
}
