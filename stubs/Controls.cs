// Stand-ins for the framework's message box helper and the Windows shell's context menu
// (Sage.Windows.Forms.Controls).
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace Sage.Windows.Forms.Controls
{
	public static class MessageBoxHelper
	{
		public static DialogResult Show(string text)
		{
			return MessageBox.Show(text);
		}

		public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			return MessageBox.Show(owner, text, caption, buttons, icon);
		}
	}

	/// <summary>
	/// The shell's context menu is not to be had here: a plain menu with Open stands in for it.
	/// </summary>
	public static class ContextMenuHelper
	{
		/// <summary>
		/// Shows the menu for the file at the point (x, y), taken in the coordinates of owner when
		/// clientPoint is true, else of the screen.
		/// </summary>
		public static void DisplayExplorerContextMenu(string path, bool clientPoint, Control owner, int x, int y)
		{
			ContextMenuStrip menu = new ContextMenuStrip();
			menu.Items.Add("Open", null, delegate { Process.Start(path); });
			menu.Closed += delegate { owner.BeginInvoke((MethodInvoker)menu.Dispose); };
			Point screenPoint = clientPoint ? owner.PointToScreen(new Point(x, y)) : new Point(x, y);
			menu.Show(screenPoint);
		}
	}
}
