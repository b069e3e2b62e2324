using System;
using System.Data;
using Sage.Diagnostics;


namespace Sage.LS1.NotesAndAttachments
{
	public static class NotesAndAttachmentsHelper
	{
		#region Public Methods

		#region CopyDataSet

		/// <summary>
		/// Throws Exception if dsSrc or dsDest is null
		/// </summary>
		/// <param name="dsSrc">The data set to copy changes from</param>
		/// <param name="dsDest">The target data set to copy the changes to</param>
		public static void CopyDataSet(System.Data.DataSet dsSrc, System.Data.DataSet dsDest)
		{
			#region Validate Arguments

			ArgumentValidator.ValidateNonNullReference(dsSrc,
				"dsSrc",
				"NotesAndAttachmentsHelper.CopyDataSet");

			ArgumentValidator.ValidateNonNullReference(dsDest,
				"dsDest",
				"NotesAndAttachmentsHelper.CopyDataSet");

			#endregion

			// Rows are cleared before tables are removed. The destination object is kept, so
			// existing references to it see the copied data.
			dsDest.Clear();
			dsDest.Tables.Clear();

			foreach(DataTable dt in dsSrc.Tables)
			{
				// Copy brings over schema, rows and row states.
				DataTable newTable = dt.Copy();
				dsDest.Tables.Add(newTable);
			}
		}

		#endregion CopyDataSet

		#endregion Public Methods
	}
}
