using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

namespace Sage.LS1.NotesAndAttachments.Tests
{
	/// <summary>
	/// Runs test code on one user-interface thread and answers the windows that it opens as a user
	/// would: each step waits for an open form whose title matches and then acts on it.
	/// </summary>
	internal static class Ui
	{
		private static readonly BlockingCollection<Action> _work = new BlockingCollection<Action>();
		private static Thread _thread;

		public static void Run(Action action)
		{
			if (_thread == null)
			{
				_thread = new Thread(delegate () { foreach (Action work in _work.GetConsumingEnumerable()) { work(); } });
				_thread.IsBackground = true;
				_thread.SetApartmentState(ApartmentState.STA);
				_thread.Start();
			}
			Exception error = null;
			ManualResetEvent done = new ManualResetEvent(false);
			_work.Add(delegate
			{
				Queue<KeyValuePair<Func<Form, bool>, Action<Form>>> steps = _steps = new Queue<KeyValuePair<Func<Form, bool>, Action<Form>>>();
				_error = null;
				_deadline = DateTime.Now.AddSeconds(30);
				try
				{
					action();
					if (_error != null)
					{
						throw _error;
					}
					if (steps.Count > 0)
					{
						throw new InvalidOperationException(steps.Count + " answer(s) found no window.");
					}
				}
				catch (Exception ex)
				{
					error = _error ?? ex;
				}
				finally
				{
					if (_timer != null)
					{
						_timer.Stop();
					}
					foreach (Form form in new List<Form>(OpenForms()))
					{
						form.Dispose();
					}
				}
				done.Set();
			});
			if (!done.WaitOne(TimeSpan.FromSeconds(60)))
			{
				throw new TimeoutException("The user-interface work did not end.");
			}
			if (error != null)
			{
				ExceptionDispatchInfo.Capture(error).Throw();
			}
		}

		private static Queue<KeyValuePair<Func<Form, bool>, Action<Form>>> _steps;
		private static Exception _error;
		private static DateTime _deadline;
		private static System.Windows.Forms.Timer _timer;

		/// <summary>
		/// Once a form whose title contains the text is open, acts on it.
		/// </summary>
		public static void When(string title, Action<Form> act)
		{
			When(delegate (Form f) { return f.Text.Contains(title); }, act);
		}

		public static void When(Func<Form, bool> match, Action<Form> act)
		{
			_steps.Enqueue(new KeyValuePair<Func<Form, bool>, Action<Form>>(match, act));
			if (_timer == null)
			{
				_timer = new System.Windows.Forms.Timer();
				_timer.Interval = 50;
				_timer.Tick += Tick;
			}
			_timer.Start();
		}

		private static void Tick(object sender, EventArgs e)
		{
			if (DateTime.Now > _deadline)
			{
				Fail(new TimeoutException("A window was left open: " + (OpenForms().Count > 0 ? OpenForms()[0].Text : "")));
				return;
			}
			if (_steps.Count == 0)
			{
				return;
			}
			KeyValuePair<Func<Form, bool>, Action<Form>> step = _steps.Peek();
			// Only the newest visible window can take the user's input.
			foreach (Form form in OpenForms())
			{
				if (!form.Visible)
				{
					continue;
				}
				if (step.Key(form))
				{
					_steps.Dequeue();
					form.BeginInvoke((MethodInvoker)delegate
					{
						try
						{
							step.Value(form);
						}
						catch (Exception ex)
						{
							Fail(ex);
						}
					});
				}
				return;
			}
		}

		/// <summary>
		/// Keeps the first failure and closes every window, so that the test's own call returns.
		/// </summary>
		private static void Fail(Exception ex)
		{
			if (_error == null)
			{
				_error = ex;
			}
			_steps.Clear();
			foreach (Form form in OpenForms())
			{
				form.DialogResult = DialogResult.Abort;
				form.Dispose();
			}
		}

		private static List<Form> OpenForms()
		{
			List<Form> forms = new List<Form>();
			foreach (Form form in Application.OpenForms)
			{
				forms.Add(form);
			}
			forms.Reverse();
			return forms;
		}

		/// <summary>
		/// Once a window other than the given one is open, keeps its message and clicks the button.
		/// </summary>
		public static void Answer(Form other, string button, List<string> messages)
		{
			When(delegate (Form f) { return f != other && !f.Text.StartsWith("Add file"); }, delegate (Form box) { messages.Add(MessageText(box)); Click(box, button); });
		}

		/// <summary>
		/// Clicks the button whose text, without its mnemonic, is the given one.
		/// </summary>
		public static void Click(Control parent, string text)
		{
			Find<Button>(parent, delegate (Button b) { return b.Text.Replace("&", "") == text; }).PerformClick();
		}

		public static T Find<T>(Control parent, string name) where T : Control
		{
			return Find<T>(parent, delegate (T c) { return c.Name == name; });
		}

		public static T Find<T>(Control parent, Func<T, bool> match) where T : Control
		{
			foreach (Control child in parent.Controls)
			{
				T found = child as T;
				if (found != null && match(found))
				{
					return found;
				}
				found = Find<T>(child, match);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		/// <summary>
		/// The message that a message box shows.
		/// </summary>
		public static string MessageText(Form box)
		{
			return Field<string>(box, "msgbox_text");
		}

		/// <summary>
		/// A component of a form that is not among its controls, by its designer name.
		/// </summary>
		public static T Field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
		}

		/// <summary>
		/// Holds or lets go of Ctrl in Mono's X11 keyboard state, which Control.ModifierKeys reads.
		/// </summary>
		public static void HoldControl(bool down)
		{
			object keyboard = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11").GetField("Keyboard", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
			Field<byte[]>(keyboard, "key_state_table")[(int)Keys.ControlKey] = (byte)(down ? 0x80 : 0);
		}

		/// <summary>
		/// Calls a protected method of a control, as Windows Forms does for a key or mouse event.
		/// </summary>
		public static object Raise(object target, string method, params object[] args)
		{
			for (Type type = target.GetType(); type != null; type = type.BaseType)
			{
				foreach (MethodInfo info in type.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (info.Name == method && info.GetParameters().Length == args.Length)
					{
						return info.Invoke(target, args);
					}
				}
			}
			throw new MissingMethodException(target.GetType().Name, method);
		}
	}
}
