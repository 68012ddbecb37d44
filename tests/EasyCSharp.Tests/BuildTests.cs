/*
 * Builds and runs the programs in the application's editor through its compile and debug jobs. It
 * then checks the Error Info list, the files the compiler writes and whether the built program
 * ran. Each test writes its source into a fresh temporary folder, where MARK becomes the path of
 * ran.txt, so a program that runs leaves its joined arguments there. Build empties the list,
 * starts the job and polls until every row is in, and Ran waits for the marker file. Controls are
 * read only through host.Get and changed through host.Run.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace EasyCSharp.Tests {
	public class BuildTests {
		/// <summary>
		/// Writes its command line arguments, joined with commas, to the MARK file. A run without
		/// arguments leaves an empty file, and a run with the arguments a and b c leaves a,b c.
		/// </summary>
		const string Good = "class Hello {\n\tstatic void Main(string[] args) {\n\t\tSystem.IO.File.WriteAllText(@\"MARK\", string.Join(\",\", args));\n\t}\n}\n";
		/// <summary>
		/// Never compiles: assigning a string literal to int on the fourth line is the error the
		/// tests expect. It sits at column 11 because the two leading tabs count one column each
		/// and the literal follows ten characters in.
		/// </summary>
		const string Bad = "class Bad {\n\tstatic void Main() {\n\t\tSystem.IO.File.WriteAllText(@\"MARK\", \"\");\n\t\tint x = \"text\";\n\t}\n}\n";

		static string Write(string dir, string name, string text) {
			string path = Path.Combine(dir, name);
			// Every MARK becomes the absolute path of ran.txt beside the written file, so the
			// built program writes its marker where Ran looks.
			File.WriteAllText(path, text.Replace("MARK", Path.Combine(dir, "ran.txt")));
			return path;
		}

		/// <summary>Starts a build or debug job and waits until the worker has filled the Error Info list.</summary>
		static ErrorListView Build(ProgramHost host, Action job) {
			ErrorListView view = host.App.ErrorListViewInfo;
			// Resetting ErrorInfo to null first lets the loop below tell this job's result from
			// one left by an earlier build in the same host.
			host.Run(() => { view.ErrorInfo = null; view.Items.Clear(); });
			host.Run(job);
			// Polls at most 600 times with 50 ms between checks, about 30 seconds. The list counts
			// as finished only when ErrorInfo is set and there is one row per entry, so a
			// half-filled list is never returned.
			for (int i = 0; i < 600; i++, Thread.Sleep(50))
				if (host.Get(() => view.ErrorInfo != null && view.Items.Count == view.ErrorInfo.Length)) return view;
			throw new TimeoutException("the build did not end");
		}

		static string Ran(string dir, bool expected) {
			string mark = Path.Combine(dir, "ran.txt");
			// Waits up to 300 × 50 ms, 15 seconds, when a run is expected, but only 60 × 50 ms, 3
			// seconds, when the test expects no run and just waits long enough to be sure.
			for (int i = 0; i < (expected ? 300 : 60) && !File.Exists(mark); i++) Thread.Sleep(50);
			// The extra pause gives a program that has just created the file time to finish
			// writing it. The result is null when no run happened, and the file's text otherwise.
			Thread.Sleep(200);
			return File.Exists(mark) ? File.ReadAllText(mark) : null;
		}

		static void SetText(ProgramHost host, string text) {
			// Replaces the whole text through the editor view, which leaves the page changed but
			// not saved.
			host.Run(() => { host.Page.editor.SelectedView.Selection.SelectAll(); host.Page.editor.SelectedView.InsertText(text); });
		}

		static string Cell(ErrorListView view, int row, int column) {
			// Columns as the tests read them: 0 kind, 2 number, 3 file, 4 line, 5 column.
			return view.Items[row].SubItems[column].Text;
		}

		[Fact]
		public void BuildCurrentSavesThePageAndBuildsACleanFileWithAnEmptyList() {
			string dir = ProgramHost.TempFolder();
			string file = Write(dir, "Hello.cs", Bad);
			using (ProgramHost host = new ProgramHost(file)) {
				// The disk still holds Bad while the page holds a clean program. So a successful
				// build, together with the new text on disk, shows the page was saved before
				// compiling.
				SetText(host, Good.Replace("MARK", "unused"));
				ErrorListView view = Build(host, () => host.App.CompileCurrentFile(ProjectType.Exe, false));
				Assert.Equal(0, host.Get(() => view.Items.Count));
				Assert.True(view.Success);
				Assert.True(File.Exists(Path.Combine(dir, "Hello.exe")));
				Assert.Contains("unused", File.ReadAllText(file));
			}
		}

		[Fact]
		public void ATypeErrorIsListedWithItsNumberLineAndColumn() {
			string dir = ProgramHost.TempFolder();
			string file = Write(dir, "Bad.cs", Bad);
			using (ProgramHost host = new ProgramHost(file)) {
				ErrorListView view = Build(host, () => host.App.CompileCurrentFile(ProjectType.Exe, false));
				Assert.False(view.Success);
				Assert.Equal(new[] { "Error", "29", "4", "11" }, host.Get(() => new[] { Cell(view, 0, 0), Cell(view, 0, 2), Cell(view, 0, 4), Cell(view, 0, 5) }));
				// Separators are turned into forward slashes before comparing, as the list may
				// name the file with backslashes.
				Assert.Equal(file, host.Get(() => Cell(view, 0, 3)).Replace('\\', '/'));
				Assert.False(File.Exists(Path.Combine(dir, "Bad.exe")));
			}
		}

		[Fact]
		public void AWarningAloneStillCountsAsSuccess() {
			string dir = ProgramHost.TempFolder();
			string file = Write(dir, "Warn.cs", "class Warn {\n\tstatic void Main() {\n\t\tint unused;\n\t}\n}\n");
			using (ProgramHost host = new ProgramHost(file)) {
				ErrorListView view = Build(host, () => host.App.CompileCurrentFile(ProjectType.Exe, false));
				Assert.True(view.Success);
				Assert.Equal(new[] { "Warning", "168", "3" }, host.Get(() => new[] { Cell(view, 0, 0), Cell(view, 0, 2), Cell(view, 0, 4) }));
				Assert.True(File.Exists(Path.Combine(dir, "Warn.exe")));
			}
		}

		[Fact]
		public void BuildAsClassLibraryNamesTheDllAfterTheTextBeforeTheFirstDot() {
			string dir = ProgramHost.TempFolder();
			string file = Write(dir, "Lib.Part.cs", "public class Part {}\n");
			using (ProgramHost host = new ProgramHost(file)) {
				Assert.True(Build(host, () => host.App.CompileCurrentFile(ProjectType.Library, false)).Success);
				// From Lib.Part.cs the name is cut at the first dot, giving Lib.dll, not
				// Lib.Part.dll.
				Assert.True(File.Exists(Path.Combine(dir, "Lib.dll")));
			}
		}

		[Fact]
		public void BuildAllAsWindowsApplicationBuildsEveryPageWithTheDefaultReferencesIntoTheLastPagesName() {
			string dir = ProgramHost.TempFolder();
			string main = Write(dir, "Main.cs", "class Main1 {\n\tstatic void Main() {\n\t\tSystem.Windows.Forms.Application.Run(new Win());\n\t}\n}\n");
			Write(dir, "Win.cs", "class Win : System.Windows.Forms.Form {\n\tpublic Win() { Text = System.Drawing.Color.Red.Name; }\n}\n");
			using (ProgramHost host = new ProgramHost(main)) {
				// Adds Win.cs as a second page so that Build All compiles both files together. Win
				// uses System.Windows.Forms and System.Drawing, and the test names no reference
				// for either.
				host.Run(() => {
					ProjectFile pf = new ProjectFile(ProjectFileType.Code);
					pf.FileName = "Win.cs";
					pf.FilePath = dir + "\\";
					host.App.TabControlInfo.TabPages.Add(new SuperTextBoxPage(pf, Language.CSharp, host.App));
				});
				ErrorListView view = Build(host, () => host.App.CompileAllFiles(ProjectType.Winexe));
				Assert.Equal(0, host.Get(() => view.Items.Count));
				// The output takes its name from Win.cs, the last page, even though Main is in
				// Main.cs.
				Assert.True(File.Exists(Path.Combine(dir, "Win.exe")));
			}
		}

		[Fact]
		public void DebugRunsTheBuiltProgramOnlyWhenTheBuildSucceeded() {
			string dir = ProgramHost.TempFolder();
			string file = Write(dir, "Hello.cs", Good);
			using (ProgramHost host = new ProgramHost(file)) {
				Assert.True(Build(host, () => host.App.DebugCurrentFile(ProjectType.Exe, false)).Success);
				// The first run gets no arguments, so ran.txt holds an empty string.
				Assert.Equal("", Ran(dir, true));
				File.Delete(Path.Combine(dir, "ran.txt"));
				// Casting a string to int makes the source fail. The marker from the first run is
				// gone, so any run now would show as a new ran.txt.
				SetText(host, File.ReadAllText(file).Replace("string.Join", "(int)string.Join"));
				Assert.False(Build(host, () => host.App.DebugCurrentFile(ProjectType.Exe, false)).Success);
				Assert.True(File.Exists(Path.Combine(dir, "Hello.exe")));
				// Hello.exe from the first build still exists, yet no run follows the failed
				// build, so Ran waits its short 3 seconds and returns null.
				Assert.Null(Ran(dir, false));
			}
		}

		[Theory]
		[InlineData("OK", "a,b c")]
		[InlineData("Cancel", null)]
		public void DebugWithCommandRunsTheProgramWithTheCommandLineUnlessCancelled(string button, string ran) {
			string dir = ProgramHost.TempFolder();
			using (ProgramHost host = new ProgramHost(Write(dir, "Hello.cs", Good))) {
				host.Run(() => host.App.DebugCurrentFileWithCommand(ProjectType.Exe, false));
				DebugWithCommandLineForm f = ProgramHost.WaitFor<DebugWithCommandLineForm>();
				// The command line a "b c" parses into the arguments a and b c, which the program
				// writes as a,b c. Cancel leaves no marker at all.
				f.Invoke((MethodInvoker)delegate { f.CommandLine = "a \"b c\""; });
				ProgramHost.Answer("Debug with command line", button);
				Assert.Equal(ran, Ran(dir, ran != null));
				// Whichever button is pressed, the main window must be enabled again afterwards.
				Assert.True(host.Get(() => host.Form.Enabled));
			}
		}

		static string NewProject(string dir, string name, ProjectType type, string text, params string[] others) {
			// Creates the project in a folder named after it under dir and writes its main source
			// there. Each extra file is registered with source that fails to compile. Returns the
			// .ecsproj path so the host opens the project.
			Project p = Project.CreateNewProject(dir + "\\", name, type);
			string folder = Path.Combine(dir, name);
			Write(folder, name + ".cs", text);
			foreach (string other in others) {
				ProjectFile pf = new ProjectFile(ProjectFileType.Code);
				pf.FileName = other;
				pf.FilePath = folder + "\\";
				// Every extra file holds the same string-to-int assignment, so a project build
				// lists an error in it.
				Write(folder, other, "class Other {\n\tint x = \"text\";\n}\n");
				p.Directory.FileCollection.Add(pf);
			}
			p.SaveProject();
			return Path.Combine(folder, name + ".ecsproj");
		}

		[Fact]
		public void BuildProjectMakesTheOutputInItsBinFolderWithTheProjectsReferences() {
			string dir = ProgramHost.TempFolder();
			// The library derives from Form, so it builds only with a reference to
			// System.Windows.Forms from the project. The output goes to the Bin folder inside the
			// project's folder.
			using (ProgramHost host = new ProgramHost(NewProject(dir, "App", ProjectType.Library, "public class App : System.Windows.Forms.Form {}\n"))) {
				ErrorListView view = Build(host, () => host.App.CompileProject());
				Assert.Equal(0, host.Get(() => view.Items.Count));
				Assert.True(File.Exists(Path.Combine(dir, "App", "Bin", "App.dll")));
			}
		}

		[Fact]
		public void DoubleClickOnAnErrorRowOpensItsFileOrSelectsItsPage() {
			string dir = ProgramHost.TempFolder();
			using (ProgramHost host = new ProgramHost(NewProject(dir, "App", ProjectType.Exe, Good, "Other.cs"))) {
				ErrorListView view = Build(host, () => host.App.CompileProject());
				// OnDoubleClick is protected, so the test calls it by reflection on the selected
				// first row, which names Other.cs.
				MethodInfo doubleClick = typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance);
				Action open = () => host.Run(() => { view.Items[0].Selected = true; doubleClick.Invoke(view, new object[] { EventArgs.Empty }); });
				open();
				Assert.Equal("Other.cs", host.Page.Title);
				// With the first page selected again, a second double-click must select the
				// Other.cs page already open rather than open it twice; the page count of 2
				// confirms this.
				host.Run(() => host.App.TabControlInfo.TabPages[0].Selected = true);
				open();
				Assert.Equal("Other.cs", host.Page.Title);
				Assert.Equal(2, host.Get(() => host.App.TabControlInfo.TabPages.Count));
			}
		}

		[Fact]
		public void APageNeverSavedIsRefused() {
			string dir = ProgramHost.TempFolder();
			using (ProgramHost host = new ProgramHost(NewProject(dir, "App", ProjectType.Exe, Good))) {
				host.Run(() => host.App.NewFile(ProjectFileType.Code));
				host.Run(() => host.App.TabControlInfo.TabPages[host.App.TabControlInfo.TabPages.Count - 1].Selected = true);
				// The new page has never been saved, so compiling asks to save it to the project,
				// and Cancel must stop the build.
				host.Modal(() => host.App.CompileCurrentFile(ProjectType.Exe, false), "Save File To Project", "Cancel");
				// ErrorInfo stays null, as no build has run in this host.
				Assert.Null(host.Get(() => host.App.ErrorListViewInfo.ErrorInfo));
			}
		}

		[Fact]
		public void DoubleClickOnARowThatNamesNoFileOpensNothing() {
			string dir = ProgramHost.TempFolder();
			using (ProgramHost host = new ProgramHost(Write(dir, "NoMain.cs", "class NoMain { }\n"))) {
				ErrorListView view = Build(host, () => host.App.CompileCurrentFile(ProjectType.Exe, false));
				// A program without Main gives error 5001 on a row that names no file.
				Assert.Equal(new[] { "5001", "" }, host.Get(() => new[] { Cell(view, 0, 2), Cell(view, 0, 3) }));
				host.Run(() => { view.Items[0].Selected = true; typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, new object[] { EventArgs.Empty }); });
				// Double-clicking that row must leave only the one page that was opened.
				Assert.Equal(1, host.Get(() => host.App.TabControlInfo.TabPages.Count));
			}
		}
	}
}
