/*
 * Checks start-up. With no config, the program asks for the framework and saves the runtime
 * directory and seven references. With a saved config, it reads it without asking. With no
 * argument or with a .cs file, it opens exactly one page.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace EasyCSharp.Tests {
	public class StartTests {
		static ProjectFileCollection StartReferences() {
			// Reads EntryPoint's non-public static field dll by reflection, to see which
			// references start-up loaded.
			return (ProjectFileCollection)typeof(EntryPoint).GetField("dll", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		}

		[Fact]
		public void FirstStartAsksForTheFrameworkAndSavesIt() {
			// Removing the config forces the first-start path.
			File.Delete(ProgramHost.ConfigPath);
			using (ProgramHost host = new ProgramHost(false)) {
				// The framework dialog is accepted as shown, so the saved path must be the running
				// runtime's directory.
				ProgramHost.Answer("Select .NET Framework", "OK");
				MainForm form = ProgramHost.WaitFor<MainForm>();
				form.Invoke((MethodInvoker)delegate { form.Close(); });
				Assert.True(host.Exited(10000));
			}
			ECSConfig config = ECSConfig.LoadConfig(ProgramHost.ConfigPath);
			string runtime = System.Runtime.InteropServices.RuntimeEnvironment.GetRuntimeDirectory();
			// Slashes are normalised and trailing separators trimmed, so both directory strings
			// compare in the same form.
			Assert.Equal(runtime.TrimEnd('/'), config.FrameworkPath.Replace('\\', '/').TrimEnd('/'));
			Assert.Equal(7, config.References.Count);
			for (int i = 0; i < 7; i++)
				Assert.True(File.Exists((config.References[i].FilePath + config.References[i].FileName).Replace('\\', '/')), config.References[i].FileName);
		}

		[Fact]
		public void LaterStartReadsTheSavedConfigWithoutAsking() {
			ECSConfig config = new ECSConfig();
			config.FrameworkPath = "/saved/framework/";
			// Set fills the references from the path, so the first reference's FilePath is the
			// saved framework path.
			config.Set(config.FrameworkPath);
			config.SaveConfig(ProgramHost.ConfigPath);
			// The config is deleted in finally so later tests start without it.
			try {
				using (ProgramHost host = new ProgramHost()) {
					Assert.Equal("/saved/framework/", StartReferences()[0].FilePath);
					Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f is RuntimeForm);
				}
			}
			finally { File.Delete(ProgramHost.ConfigPath); }
		}

		[Fact]
		public void StartWithoutArgumentOpensOneUntitledPage() {
			using (ProgramHost host = new ProgramHost()) {
				Assert.Equal(1, host.Get(() => host.App.TabControlInfo.TabPages.Count));
				Assert.False(host.Page.HasFile);
				Assert.Equal("", host.Get(() => host.Page.editor.Document.Text));
			}
		}

		[Fact]
		public void StartWithACsFileOpensIt() {
			string dir = ProgramHost.TempFolder();
			string file = Path.Combine(dir, "Hello.cs");
			File.WriteAllText(file, "class Hello {}\n");
			using (ProgramHost host = new ProgramHost(file)) {
				Assert.Equal(1, host.Get(() => host.App.TabControlInfo.TabPages.Count));
				Assert.Equal("Hello.cs", host.Get(() => host.Page.Title));
				Assert.Contains("class Hello {}", host.Get(() => host.Page.editor.Document.Text));
			}
		}
	}
}
