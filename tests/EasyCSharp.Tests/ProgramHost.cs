using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace EasyCSharp.Tests {
	/// <summary>
	/// Starts the real program (EntryPoint.Main) on an STA thread, the way a user starts it,
	/// and reaches the ECSApplication that its main window holds.
	/// </summary>
	public class ProgramHost : IDisposable {
		public static readonly string ExeFolder = Path.GetDirectoryName(Application.ExecutablePath);
		public static readonly string ConfigPath = Path.Combine(ExeFolder, "ECSConfig.config");
		readonly Thread thread;
		public readonly MainForm Form;
		public readonly ECSApplication App;

		public ProgramHost(params string[] args) : this(true, args) { }

		public ProgramHost(bool writeConfig, params string[] args) {
			if (writeConfig && !File.Exists(ConfigPath)) {
				ECSConfig config = new ECSConfig();
				config.FrameworkPath = System.Runtime.InteropServices.RuntimeEnvironment.GetRuntimeDirectory().TrimEnd('/') + "/";
				config.Set(config.FrameworkPath);
				config.SaveConfig(ConfigPath);
			}
			MethodInfo main = typeof(EntryPoint).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
			thread = new Thread(() => main.Invoke(null, new object[] { args }), 64 << 20);
			thread.SetApartmentState(ApartmentState.STA);
			thread.IsBackground = true;
			thread.Start();
			if (!writeConfig) return;
			Form = WaitFor<MainForm>();
			App = (ECSApplication)typeof(MainForm).GetField("_application", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
		}

		/// <summary>Waits for an open form of type T (the main window, a dialog, a message box) whose handle its
		/// thread has made: until then Mono's Invoke runs a call on the calling thread.</summary>
		public static T WaitFor<T>(Func<T, bool> match = null) where T : Form {
			for (int i = 0; i < 600; i++) {
				try {
					foreach (Form f in Application.OpenForms)
						if (f is T && f.Visible && f.InvokeRequired && (match == null || match((T)f))) return (T)f;
				}
				catch (InvalidOperationException) { }
				Thread.Sleep(50);
			}
			throw new TimeoutException("no " + typeof(T).Name + " opened");
		}

		/// <summary>Clicks the button with the given text on the open modal dialog whose title is given.</summary>
		public static void Answer(string title, string button) {
			Form f = WaitFor<Form>(x => x.Text == title && !(x is MainForm));
			f.Invoke((MethodInvoker)delegate {
				foreach (Control c in AllControls(f))
					if (c is Button && c.Text.Replace("&", "") == button) { ((Button)c).PerformClick(); return; }
				throw new InvalidOperationException("no button " + button);
			});
			// Waits for the dialog to go, so the next Answer cannot find it again.
			for (int i = 0; i < 200 && !f.IsDisposed && f.Visible; i++) Thread.Sleep(50);
		}

		public static System.Collections.Generic.IEnumerable<Control> AllControls(Control parent) {
			foreach (Control c in parent.Controls) {
				yield return c;
				foreach (Control d in AllControls(c)) yield return d;
			}
		}

		public void Run(Action action) { Form.Invoke(action); }

		public T Get<T>(Func<T> func) { return (T)Form.Invoke(func); }

		/// <summary>Starts an action that opens a modal dialog, without waiting for it to return.</summary>
		public void Begin(Action action) { Form.BeginInvoke(action); }

		/// <summary>Runs a command that opens modal dialogs, answers them, and waits for the command to end.</summary>
		public void Modal(Action command, params Action[] answers) {
			ManualResetEvent done = new ManualResetEvent(false);
			Begin(() => { try { command(); } finally { done.Set(); } });
			foreach (Action answer in answers) answer();
			Xunit.Assert.True(done.WaitOne(20000), "the command did not end");
		}

		public void Modal(Action command, string title, string button) {
			Modal(command, () => Answer(title, button));
		}

		/// <summary>Types the path into Mono's file dialog and presses its button.</summary>
		public static void ChooseFile(string title, string path, string button = "Open") {
			Form f = WaitFor<Form>(x => x.Text == title);
			f.Invoke((MethodInvoker)delegate { AllControls(f).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path; });
			Answer(title, button);
		}

		public SuperTextBoxPage Page { get { return Get(() => App.TabControlInfo.SelectedTab as SuperTextBoxPage); } }

		public bool Exited(int ms) { return thread.Join(ms); }

		public void Dispose() {
			if (thread.Join(0)) return;
			try {
				Run(() => { App.ProjectInfo = null; App.TabControlInfo.TabPages.Clear(); Form.Close(); });
			}
			catch (ObjectDisposedException) { }
			catch (InvalidOperationException) { }
			if (thread.Join(10000)) return;
			// A dialog left open keeps the program's loop alive: its thread's loops are ended, since
			// a second program's window on another thread would wait on the same X events.
			try { Form.BeginInvoke((MethodInvoker)Application.ExitThread); } catch (Exception) { }
			thread.Join(10000);
		}

		public static string TempFolder() {
			string d = Path.Combine(Path.GetTempPath(), "ecs-test-" + Guid.NewGuid().ToString("N").Substring(0, 8));
			Directory.CreateDirectory(d);
			return d;
		}
	}
}
