/*
 * Checks that NotesAndAttachmentsHelper.CopyDataSet replaces the contents of an existing target
 * DataSet with a source's tables, relations and rows. The target must stay the same object, row
 * states must carry over, and null arguments must be refused by name.
 */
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
			// Accepting here makes "kept" Unchanged while "added", added after, stays Added, so
			// the test can see whether row states survive the copy.
			table.AcceptChanges();
			table.Rows.Add("added");
			DataTable lines = source.Tables.Add("Lines");
			lines.Columns.Add("Note", typeof(string));
			source.Relations.Add("NoteLines", table.Columns["Notes"], lines.Columns["Note"]);
			// The child value "kept" matches the first parent row, so GetChildRows in the target
			// finds exactly one row.
			lines.Rows.Add("kept");
			DataSet target = new DataSet();
			// The target starts with two other tables and a relation between them, all of which
			// must be gone after the copy.
			target.Tables.Add("Old").Columns.Add("X", typeof(int));
			target.Tables.Add("OldLines").Columns.Add("X", typeof(int));
			target.Relations.Add("OldRelation", target.Tables[0].Columns["X"], target.Tables[1].Columns["X"]);
			// A second reference to the target lets Assert.Same prove that the copy fills the
			// given object instead of replacing it.
			DataSet sameTarget = target;

			NotesAndAttachmentsHelper.CopyDataSet(source, target);

			Assert.Same(sameTarget, target);
			Assert.Equal(2, target.Tables.Count);
			Assert.Equal("Notes", target.Tables[0].TableName);
			Assert.Equal("NoteLines", ((DataRelation)Assert.Single(target.Relations)).RelationName);
			Assert.Single(target.Tables[0].Rows[0].GetChildRows("NoteLines"));
			Assert.Equal(DataRowState.Unchanged, target.Tables[0].Rows[0].RowState);
			Assert.Equal(DataRowState.Added, target.Tables[0].Rows[1].RowState);
			Assert.Equal("added", target.Tables[0].Rows[1]["Notes"]);
			Assert.Equal("dsSrc", Assert.Throws<ArgumentNullException>(() => NotesAndAttachmentsHelper.CopyDataSet(null, target)).ParamName);
			Assert.Equal("dsDest", Assert.Throws<ArgumentNullException>(() => NotesAndAttachmentsHelper.CopyDataSet(source, null)).ParamName);
		}
	}
}
