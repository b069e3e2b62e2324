// Stand-ins for the framework's path, configuration, help and logging helpers and for the
// Windows shell's file icons (Sage.IO, Sage.Configuration, Sage.UI.Help, Sage.Logging, Sage.PInvoke).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Sage.IO
{
	public static class PathUtils
	{
		/// <summary>
		/// True for a \\server\share\... path.
		/// </summary>
		public static bool IsPathUNC(string path)
		{
			if (path == null || !path.StartsWith(@"\\", StringComparison.Ordinal))
			{
				return false;
			}
			string[] parts = path.Substring(2).Split('\\');
			return parts.Length >= 2 && parts[0].Length > 0 && parts[1].Length > 0;
		}

		/// <summary>
		/// A UNC path comes back unchanged. A local path would come back as the UNC path of the
		/// share it lies in; this machine shares no folder, so it stays as given.
		/// </summary>
		public static string GetUNCPathForFilePath(string path)
		{
			return path;
		}
	}
}

namespace Sage.Configuration
{
	public static class Paths
	{
		public static string HelpFolder
		{
			get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help"); }
		}
	}
}

namespace Sage.UI.Help
{
	/// <summary>
	/// The help viewer is not to be had here: a message names the file and the page instead.
	/// </summary>
	public class HelpProvider
	{
		public void ShowHelpPage(IWin32Window owner, string file, string page)
		{
			MessageBox.Show(owner, "Help file: " + file + Environment.NewLine + "Page: " + page, "Help");
		}
	}
}

namespace Sage.Logging
{
	public enum LogType
	{
		Application,
	}

	public enum LogSeverity
	{
		Exclamation,
	}

	public static class Log
	{
		public static void CreateEntry(string message, LogType type, LogSeverity severity)
		{
			Trace.WriteLine(type + " " + severity + ": " + message);
		}
	}
}

namespace Sage.PInvoke
{
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	public struct SHFILEINFO
	{
		public IntPtr hIcon;
		public int iIcon;
		public uint dwAttributes;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
		public string szDisplayName;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
		public string szTypeName;
	}

	/// <summary>
	/// The Windows shell is not to be had here: the file's icon comes from Windows Forms.
	/// </summary>
	public static class Shell32
	{
		public const uint SHGFI_ICON = 0x100;
		public const uint SHGFI_SMALLICON = 0x1;

		/// <summary>
		/// The icons whose handles were handed out and not yet destroyed.
		/// </summary>
		internal static readonly Dictionary<IntPtr, Icon> HandedOut = new Dictionary<IntPtr, Icon>();

		/// <summary>
		/// With SHGFI_ICON, puts a handle to the file's icon into hIcon and returns non-zero;
		/// returns zero for a path that is not there.
		/// </summary>
		public static IntPtr SHGetFileInfo(string path, uint fileAttributes, ref SHFILEINFO info, int size, uint flags)
		{
			if (!File.Exists(path))
			{
				return IntPtr.Zero;
			}
			if ((flags & SHGFI_ICON) != 0)
			{
				Icon icon = Icon.ExtractAssociatedIcon(path);
				if ((flags & SHGFI_SMALLICON) != 0)
				{
					Bitmap small = new Bitmap(icon.ToBitmap(), SystemInformation.SmallIconSize);
					icon = Icon.FromHandle(small.GetHicon());
				}
				HandedOut[icon.Handle] = icon;
				info.hIcon = icon.Handle;
			}
			info.szDisplayName = Path.GetFileName(path);
			return new IntPtr(1);
		}
	}

	public static class User32
	{
		/// <summary>
		/// Releases an icon handle that SHGetFileInfo handed out; false for any other handle.
		/// </summary>
		public static bool DestroyIcon(IntPtr icon)
		{
			Icon handedOut;
			if (!Shell32.HandedOut.TryGetValue(icon, out handedOut))
			{
				return false;
			}
			Shell32.HandedOut.Remove(icon);
			handedOut.Dispose();
			return true;
		}
	}
}
