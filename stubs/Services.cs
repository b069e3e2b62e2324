// Stand-ins for the notes and attachments services (Sage.Business.AOF.Services). Each service
// instance keeps the notes or attachments of items in DataTables of its own, standing in for the
// database behind the real services.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Sage.Business.AOF;

namespace Sage.Business.AOF.Services
{
	public class NotesService
	{
		private static readonly string[] _columns = { "Notes" };
		private readonly ItemStore _store = new ItemStore("Notes", "NoteId", _columns, new Type[] { typeof(string) });

		/// <summary>
		/// A new DataSet of the item's stored notes, unchanged.
		/// </summary>
		public DataSet GetNotes(DataRow item)
		{
			return _store.Get(item);
		}

		/// <summary>
		/// Writes the set's added, changed and deleted notes and accepts them. Throws
		/// DataUpdateException around a DBConcurrencyException, writing nothing, when a stored note
		/// was changed or removed since the set was read.
		/// </summary>
		public void UpdateNotes(DataRow item, DataSet notes)
		{
			_store.Update(item, notes);
		}

		public static void ValidateNotesDataSet(DataSet notes)
		{
			ItemStore.Validate(notes, _columns);
		}

		public static string GetStoItemDescription(DataRow row)
		{
			return ItemStore.Describe(row);
		}

		public static void AddNewNote(bool isPervasiveData, DataRow item, DataTable notes, string text)
		{
			DataRow note = ItemStore.NewRowFor(item, notes);
			note["Notes"] = text;
			notes.Rows.Add(note);
		}

		/// <summary>
		/// The live notes whose text is not empty.
		/// </summary>
		public static int GetNumberOfNotes(DataSet notes)
		{
			int count = 0;
			foreach (DataRow note in ItemStore.LiveRows(notes))
			{
				if (!string.IsNullOrEmpty(Convert.ToString(note["Notes"], CultureInfo.InvariantCulture)))
				{
					count++;
				}
			}
			return count;
		}
	}

	public class AttachmentsService
	{
		private static readonly string[] _columns = { "Name", "Description", "FileModifiedTime", "Location", "Owner" };
		private readonly ItemStore _store = new ItemStore("Attachments", "AttachmentId", _columns,
			new Type[] { typeof(string), typeof(string), typeof(DateTime), typeof(string), typeof(string) });

		public DataSet GetAttachments(DataRow item)
		{
			return _store.Get(item);
		}

		public void UpdateAttachments(DataRow item, DataSet attachments)
		{
			_store.Update(item, attachments);
		}

		public static void ValidateAttachmentsDataSet(DataSet attachments)
		{
			ItemStore.Validate(attachments, _columns);
		}

		public static string GetStoItemDescription(DataRow row)
		{
			return ItemStore.Describe(row);
		}

		public static void AddNewAttachment(bool isPervasiveData, DataRow item, DataTable attachments, string name,
			string description, string location, DateTime fileModifiedTime, string owner)
		{
			DataRow attachment = ItemStore.NewRowFor(item, attachments);
			attachment["Name"] = name;
			attachment["Description"] = description;
			attachment["Location"] = location;
			attachment["FileModifiedTime"] = fileModifiedTime;
			attachment["Owner"] = owner;
			attachments.Rows.Add(attachment);
		}

		public static int GetNumberOfAttachments(DataSet attachments)
		{
			return ItemStore.LiveRows(attachments).Count;
		}
	}

	/// <summary>
	/// The rows of one service, each under the key of the item it belongs to. A set handed out
	/// holds the item's key columns (their names listed in the table's ItemKeyColumns extended
	/// property), the store's id column and the content columns.
	/// </summary>
	internal class ItemStore
	{
		private const string _itemKeyColumnsProperty = "ItemKeyColumns";
		private readonly string _tableName;
		private readonly string _idColumn;
		private readonly string[] _columns;
		private readonly Type[] _types;
		private readonly Dictionary<int, object[]> _rows = new Dictionary<int, object[]>();
		private readonly Dictionary<int, string> _itemKeys = new Dictionary<int, string>();
		private int _nextId = 1;

		public ItemStore(string tableName, string idColumn, string[] columns, Type[] types)
		{
			_tableName = tableName;
			_idColumn = idColumn;
			_columns = columns;
			_types = types;
		}

		public DataSet Get(DataRow item)
		{
			DataColumn[] keys = KeyColumns(item);
			DataSet set = new DataSet();
			DataTable table = set.Tables.Add(_tableName);
			string[] keyNames = new string[keys.Length];
			for (int i = 0; i < keys.Length; i++)
			{
				keyNames[i] = keys[i].ColumnName;
				table.Columns.Add(keys[i].ColumnName, keys[i].DataType);
			}
			table.ExtendedProperties[_itemKeyColumnsProperty] = keyNames;
			table.Columns.Add(_idColumn, typeof(int));
			for (int i = 0; i < _columns.Length; i++)
			{
				table.Columns.Add(_columns[i], _types[i]);
			}

			string itemKey = Describe(item);
			foreach (KeyValuePair<int, object[]> stored in _rows)
			{
				if (_itemKeys[stored.Key] != itemKey)
				{
					continue;
				}
				DataRow row = NewRowFor(item, table);
				row[_idColumn] = stored.Key;
				for (int i = 0; i < _columns.Length; i++)
				{
					row[_columns[i]] = stored.Value[i];
				}
				table.Rows.Add(row);
			}
			set.AcceptChanges();
			return set;
		}

		public void Update(DataRow item, DataSet set)
		{
			DataTable table = set.Tables[0];
			foreach (DataRow row in table.Rows)
			{
				if (row.RowState == DataRowState.Modified || row.RowState == DataRowState.Deleted)
				{
					object[] stored;
					if (!_rows.TryGetValue((int)row[_idColumn, DataRowVersion.Original], out stored) || !SameContent(row, stored))
					{
						throw new DataUpdateException("The " + _tableName.ToLowerInvariant() + " were not saved.",
							new DBConcurrencyException("The stored row was changed or removed since it was read.", null, new DataRow[] { row }));
					}
				}
			}

			string itemKey = Describe(item);
			foreach (DataRow row in table.Rows)
			{
				switch (row.RowState)
				{
					case DataRowState.Added:
						row[_idColumn] = _nextId++;
						_rows[(int)row[_idColumn]] = Content(row);
						_itemKeys[(int)row[_idColumn]] = itemKey;
						break;
					case DataRowState.Modified:
						_rows[(int)row[_idColumn]] = Content(row);
						_itemKeys[(int)row[_idColumn]] = itemKey;
						break;
					case DataRowState.Deleted:
						_rows.Remove((int)row[_idColumn, DataRowVersion.Original]);
						break;
				}
			}
			set.AcceptChanges();
		}

		private bool SameContent(DataRow row, object[] stored)
		{
			for (int i = 0; i < _columns.Length; i++)
			{
				if (!object.Equals(row[_columns[i], DataRowVersion.Original], stored[i]))
				{
					return false;
				}
			}
			return true;
		}

		private object[] Content(DataRow row)
		{
			object[] content = new object[_columns.Length];
			for (int i = 0; i < _columns.Length; i++)
			{
				content[i] = row[_columns[i]];
			}
			return content;
		}

		public static void Validate(DataSet set, string[] columns)
		{
			if (set.Tables.Count == 0)
			{
				throw new ArgumentException("The data set has no table.", "set");
			}
			foreach (string column in columns)
			{
				if (!set.Tables[0].Columns.Contains(column))
				{
					throw new ArgumentException("The data set's first table has no " + column + " column.", "set");
				}
			}
		}

		/// <summary>
		/// The item's key values, read from an item row or from a row of a set of its notes or
		/// attachments.
		/// </summary>
		public static string Describe(DataRow row)
		{
			DataRowVersion version = row.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Default;
			List<string> values = new List<string>();
			foreach (DataColumn key in KeyColumns(row))
			{
				values.Add(Convert.ToString(row[key, version], CultureInfo.InvariantCulture));
			}
			return string.Join(", ", values.ToArray());
		}

		public static DataRow NewRowFor(DataRow item, DataTable table)
		{
			DataRow row = table.NewRow();
			foreach (DataColumn key in KeyColumns(item))
			{
				if (table.Columns.Contains(key.ColumnName))
				{
					row[key.ColumnName] = item[key];
				}
			}
			return row;
		}

		public static List<DataRow> LiveRows(DataSet set)
		{
			List<DataRow> rows = new List<DataRow>();
			foreach (DataRow row in set.Tables[0].Rows)
			{
				if (row.RowState != DataRowState.Deleted && row.RowState != DataRowState.Detached)
				{
					rows.Add(row);
				}
			}
			return rows;
		}

		private static DataColumn[] KeyColumns(DataRow row)
		{
			string[] names = row.Table.ExtendedProperties[_itemKeyColumnsProperty] as string[];
			if (names == null)
			{
				if (row.Table.PrimaryKey.Length == 0)
				{
					throw new ArgumentException("The item's table " + row.Table.TableName + " has no primary key.", "row");
				}
				return row.Table.PrimaryKey;
			}
			DataColumn[] columns = new DataColumn[names.Length];
			for (int i = 0; i < names.Length; i++)
			{
				columns[i] = row.Table.Columns[names[i]];
			}
			return columns;
		}
	}
}
