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

			// Rows are cleared before relations and tables are removed. The destination object is
			// kept, so existing references to it see the copied data.
			dsDest.Clear();
			dsDest.Relations.Clear();
			foreach(DataTable dt in dsDest.Tables)
			{
				// Removing a relation leaves its foreign key constraint, which keeps its tables in.
				dt.Constraints.Clear();
			}
			dsDest.Tables.Clear();

			foreach(DataTable dt in dsSrc.Tables)
			{
				// Copy brings over schema, rows and row states.
				DataTable newTable = dt.Copy();
				dsDest.Tables.Add(newTable);
			}

			// The relations are made again between the copied tables' columns of the same names.
			foreach(DataRelation relation in dsSrc.Relations)
			{
				dsDest.Relations.Add(relation.RelationName,
					CopiedColumns(dsDest, relation.ParentColumns),
					CopiedColumns(dsDest, relation.ChildColumns),
					relation.ChildKeyConstraint != null).Nested = relation.Nested;
			}
		}

		private static DataColumn[] CopiedColumns(DataSet dsDest, DataColumn[] columns)
		{
			DataColumn[] copied = new DataColumn[columns.Length];
			for(int i = 0; i < columns.Length; i++)
			{
				copied[i] = dsDest.Tables[columns[i].Table.TableName, columns[i].Table.Namespace].Columns[columns[i].ColumnName];
			}
			return copied;
		}

		#endregion CopyDataSet

		#endregion Public Methods
	}
}
