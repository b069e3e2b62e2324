// Stand-in for the framework's window state keeper (Sage.Windows.Forms.CompositeControls).
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace Sage.Windows.Forms.CompositeControls
{
	/// <summary>
	/// While PersistenceEnabled, restores its Form's size and location from a settings file under
	/// the user's application-data folder when the form loads, and writes them when it closes.
	/// </summary>
	public class PersistWindowStateComponent : Component
	{
		private Form _form;

		public PersistWindowStateComponent()
		{
		}

		public PersistWindowStateComponent(IContainer container)
		{
			container.Add(this);
		}

		public bool PersistenceEnabled { get; set; }

		public string SettingsFolderName { get; set; }

		public string SettingsFileName { get; set; }

		public Form Form
		{
			get { return _form; }
			set
			{
				if (_form != null)
				{
					_form.Load -= Form_Load;
					_form.FormClosed -= Form_FormClosed;
				}
				_form = value;
				if (_form != null)
				{
					_form.Load += Form_Load;
					_form.FormClosed += Form_FormClosed;
				}
			}
		}

		private string SettingsPath
		{
			get
			{
				return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
					SettingsFolderName ?? string.Empty), SettingsFileName ?? "WindowState");
			}
		}

		private void Form_Load(object sender, EventArgs e)
		{
			if (!PersistenceEnabled || !File.Exists(SettingsPath))
			{
				return;
			}
			string[] parts = File.ReadAllText(SettingsPath).Split(',');
			int[] values = new int[4];
			if (parts.Length != 4)
			{
				return;
			}
			for (int i = 0; i < 4; i++)
			{
				if (!int.TryParse(parts[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out values[i]))
				{
					return;
				}
			}
			_form.StartPosition = FormStartPosition.Manual;
			_form.Bounds = new Rectangle(values[0], values[1], values[2], values[3]);
		}

		private void Form_FormClosed(object sender, FormClosedEventArgs e)
		{
			if (!PersistenceEnabled || _form.WindowState != FormWindowState.Normal)
			{
				return;
			}
			Rectangle bounds = _form.Bounds;
			Directory.CreateDirectory(Path.GetDirectoryName(SettingsPath));
			File.WriteAllText(SettingsPath, string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}",
				bounds.X, bounds.Y, bounds.Width, bounds.Height));
		}
	}
}
