using System;
using System.Data;
using Sage.Business.AOF.Services;


namespace Sage.LS1.NotesAndAttachments
{
	/// <summary>
	/// The notes and attachments cached for one item row of a grid.
	/// </summary>
	public class NotesAndAttachmentsRowData
	{
		private DataRow _stoItem;
		private DataSet _notes;
		private DataSet _attachments;

		public NotesAndAttachmentsRowData(DataRow stoItem, DataSet notes, DataSet attachments)
		{
			_stoItem = stoItem;
			_notes = notes;
			_attachments = attachments;
		}

		public DataRow StoItem
		{
			get { return _stoItem; }
		}

		public DataSet Notes
		{
			get { return _notes; }
		}

		public DataSet Attachments
		{
			get { return _attachments; }
		}

		/// <summary>
		/// A null set holds no notes.
		/// </summary>
		public bool HasNotes
		{
			get { return (_notes != null) && (NotesService.GetNumberOfNotes(_notes) > 0); }
		}

		/// <summary>
		/// A null set holds no attachments.
		/// </summary>
		public bool HasAttachments
		{
			get { return (_attachments != null) && (AttachmentsService.GetNumberOfAttachments(_attachments) > 0); }
		}
	}
}
