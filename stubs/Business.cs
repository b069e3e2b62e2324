// Stand-ins for the business layer's exception, sign-in and attachment file facts
// (Sage.Business.AOF, Sage.Business.Security, Sage.Business.AOF.Services).
using System;
using System.IO;

namespace Sage.Business.AOF
{
	/// <summary>
	/// Thrown when a data set cannot be written; the cause is its inner exception.
	/// </summary>
	public class DataUpdateException : Exception
	{
		public DataUpdateException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}

namespace Sage.Business.Security
{
	/// <summary>
	/// Nobody signs in to the application here, so there is no current user identifier.
	/// </summary>
	public static class SecurityServices
	{
		public static string CurrentUserIdentifier()
		{
			return null;
		}
	}
}

namespace Sage.Business.AOF.Services
{
	public class AttachmentInfo
	{
		private string _fileName;
		private DateTime _fileModifiedDateTime;

		public AttachmentInfo(string fileName, DateTime fileModifiedDateTime)
		{
			_fileName = fileName;
			_fileModifiedDateTime = fileModifiedDateTime;
		}

		public string FileName
		{
			get { return _fileName; }
		}

		public DateTime FileModifiedDateTime
		{
			get { return _fileModifiedDateTime; }
		}
	}

	public static class AttachmentInfoHelper
	{
		/// <summary>
		/// The file's name and last-modified time, or null when the file is not there.
		/// </summary>
		public static AttachmentInfo GetAttachmentInfo(string path)
		{
			if (!File.Exists(path))
			{
				return null;
			}
			return new AttachmentInfo(Path.GetFileName(path), File.GetLastWriteTime(path));
		}
	}
}
