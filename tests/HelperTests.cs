using System;
using System.Data;
using Sage.LS1.NotesAndAttachments;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Sage.LS1.NotesAndAttachments.Tests
{
	public class HelperTests
	{
		[Fact]
		public void CopyDataSetCopiesIntoTheSameTarget()
		{
			DataSet source = new DataSet();
			DataTable table = source.Tables.Add("Notes");
			table.Columns.Add("Notes", typeof(string));
			table.Rows.Add("kept");
			table.AcceptChanges();
			table.Rows.Add("added");
			DataSet target = new DataSet();
			target.Tables.Add("Old").Columns.Add("X", typeof(int));
			DataSet sameTarget = target;

			NotesAndAttachmentsHelper.CopyDataSet(source, target);

			Assert.Same(sameTarget, target);
			Assert.Single(target.Tables);
			Assert.Equal("Notes", target.Tables[0].TableName);
			Assert.Equal(DataRowState.Unchanged, target.Tables[0].Rows[0].RowState);
			Assert.Equal(DataRowState.Added, target.Tables[0].Rows[1].RowState);
			Assert.Equal("added", target.Tables[0].Rows[1]["Notes"]);
			Assert.Equal("dsSrc", Assert.Throws<ArgumentNullException>(() => NotesAndAttachmentsHelper.CopyDataSet(null, target)).ParamName);
			Assert.Equal("dsDest", Assert.Throws<ArgumentNullException>(() => NotesAndAttachmentsHelper.CopyDataSet(source, null)).ParamName);
		}
	}
}
