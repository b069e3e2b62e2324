using System;
using System.Data;
using System.IO;
using Sage.Business.AOF.Services;

namespace Sage.LS1.NotesAndAttachments.Tests
{
	/// <summary>
	/// A host's item table, keyed by Id, and what the tests keep for its items.
	/// </summary>
	internal static class Items
	{
		public static DataTable Table(params string[] names)
		{
			DataTable table = new DataTable("Items");
			table.Columns.Add("Id", typeof(int));
			table.Columns.Add("Item", typeof(string));
			table.PrimaryKey = new DataColumn[] { table.Columns["Id"] };
			for (int i = 0; i < names.Length; i++)
			{
				table.Rows.Add(i + 1, names[i]);
			}
			table.AcceptChanges();
			return table;
		}

		public static void StoreNote(NotesService service, DataRow item, string text)
		{
			DataSet notes = service.GetNotes(item);
			NotesService.AddNewNote(false, item, notes.Tables[0], text);
			service.UpdateNotes(item, notes);
		}

		public static void StoreAttachment(AttachmentsService service, DataRow item, string location)
		{
			DataSet attachments = service.GetAttachments(item);
			AttachmentsService.AddNewAttachment(false, item, attachments.Tables[0], Path.GetFileName(location), "",
				location, new DateTime(2026, 1, 2), "tester");
			service.UpdateAttachments(item, attachments);
		}

		/// <summary>
		/// A new file with some text in a folder of its own.
		/// </summary>
		public static string NewFile(string name)
		{
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			string path = Path.Combine(folder, name);
			File.WriteAllText(path, name);
			return path;
		}

		/// <summary>
		/// Puts a program first on PATH under the name that the shell uses to open files and
		/// links; it writes what it was asked to open into the returned file.
		/// </summary>
		public static string RecordShellOpens()
		{
			string folder = Path.GetDirectoryName(NewFile("opened.txt"));
			string opened = Path.Combine(folder, "opened.txt");
			File.WriteAllText(opened, "");
			string script = Path.Combine(folder, "xdg-open");
			File.WriteAllText(script, "#!/bin/sh\necho \"$1\" >> '" + opened + "'\n");
			System.Diagnostics.Process.Start("chmod", "+x " + script).WaitForExit();
			Environment.SetEnvironmentVariable("PATH", folder + ":" + Environment.GetEnvironmentVariable("PATH"));
			return opened;
		}
	}
}
