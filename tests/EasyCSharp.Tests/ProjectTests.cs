/*
 * Drives the editor's project features end to end through a ProgramHost. Each test builds a
 * console project in a temporary folder, opens it, and calls App actions on the node selected in
 * the tree: adding, renaming, copying, cutting, pasting, excluding and deleting files and folders,
 * answering any dialogs on the way. After a change, InStep compares one nested name[children]
 * string taken from four views: the tree, the folder on disk, the in-memory Project and a freshly
 * loaded .ecsproj. It also checks the project's code list, so a change that reaches one view but
 * not another fails. Nodes are found by their text, so the numbered default names these actions
 * give matter.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using Xunit;

namespace EasyCSharp.Tests {
	public class ProjectTests {
		// A new console project made on disk; returns its .ecsproj path.
		static string MakeProject(string name) {
			// The trailing slash matters because the returned path is built by plain
			// concatenation, giving dir/name/name.ecsproj.
			string dir = ProgramHost.TempFolder() + "/";
			Project.CreateNewProject(dir, name, ProjectType.Exe);
			return dir + name + "/" + name + ".ecsproj";
		}

		/// <summary>
		/// Paths built by the app may use backslashes and paths built here use forward slashes;
		/// turning both to '/' lets them compare equal.
		/// </summary>
		static string N(string path) { return path.Replace('\\', '/'); }

		// Folders as name[children], children sorted: the tree, the model and the disk compare alike.
		static string Dump(TreeNode n) {
			// A directory node with no children still prints its brackets, e.g. Bin[], while a
			// file node prints only its text. Sorting makes the order nodes were inserted
			// irrelevant.
			return n is DirectoryNode ? n.Text + "[" + string.Join(" ", n.Nodes.Cast<TreeNode>().Select(Dump).OrderBy(s => s)) + "]" : n.Text;
		}

		static string Dump(ProjectDirectory d) {
			// Besides building the string, this checks a rule: every file's FilePath must equal
			// its folder's DirectoryPath + DirectoryName + "/". A move that updates the tree but
			// leaves a stale FilePath fails here.
			foreach (ProjectFile f in d.FileCollection) Assert.Equal(N(d.DirectoryPath + d.DirectoryName + "/"), N(f.FilePath));
			// Subfolders and files are merged into one sorted list, matching the tree dump, where
			// folders and files share one level.
			return d.DirectoryName + "[" + string.Join(" ", d.DirectoryCollection.Cast<ProjectDirectory>().Select(Dump)
				.Concat(d.FileCollection.Cast<ProjectFile>().Select(f => f.FileName)).OrderBy(s => s)) + "]";
		}

		static string Dump(DirectoryInfo d) {
			// The .ecsproj is left out because neither the tree nor the model lists it. Every
			// other file on disk counts, so a file left behind shows up as a difference.
			return d.Name + "[" + string.Join(" ", d.GetDirectories().Select(Dump)
				.Concat(d.GetFiles().Where(f => f.Extension != ".ecsproj").Select(f => f.Name)).OrderBy(s => s)) + "]";
		}

		static string[] Paths(ProjectFileCollection files) {
			// Full normalised paths, sorted, so two collections compare regardless of order.
			return files.Cast<ProjectFile>().Select(f => N(f.FilePath + f.FileName)).OrderBy(s => s).ToArray();
		}

		static string[] CodePaths(ProjectDirectory d) {
			// Walks the model recursively and collects only Code-type files. InStep expects this
			// to equal the project's flat CodeFiles list, so CodeFiles must follow every add, move
			// and removal.
			return d.FileCollection.Cast<ProjectFile>().Where(f => f.FileType == ProjectFileType.Code).Select(f => N(f.FilePath + f.FileName))
				.Concat(d.DirectoryCollection.Cast<ProjectDirectory>().SelectMany(CodePaths)).OrderBy(s => s).ToArray();
		}

		// The tree, the disk, the project's code list and the saved .ecsproj all show `expected`.
		static void InStep(ProgramHost host, string ecsproj, string expected) {
			// The project is read once here; every later check is made against this same object.
			Project p = host.App.ProjectInfo;
			Assert.Equal(expected, host.Get(() => Dump(host.App.RootInfo)));
			// The disk check calls Dump directly rather than through host.Get, since it reads only
			// the file system.
			Assert.Equal(expected, Dump(new DirectoryInfo(Path.GetDirectoryName(ecsproj))));
			Assert.Equal(expected, host.Get(() => Dump(p.Directory)));
			Assert.Equal(CodePaths(p.Directory), host.Get(() => Paths(p.CodeFiles)));
			// Loading the file from disk proves the change was saved, not only held in memory, so
			// the app must already have written the .ecsproj.
			Assert.Equal(expected, Dump(Project.LoadProject(ecsproj).Directory));
		}

		static Node Node(ProgramHost host, string text) {
			// First throws when no node has this text, so a missing name fails the test here. When
			// two nodes share a text, the one met first in pre-order is taken.
			return host.Get(() => All(host.App.RootInfo).First(n => n.Text == text));
		}

		static System.Collections.Generic.IEnumerable<Node> All(TreeNode n) {
			// Casts every tree node to Node and yields each node before its descendants.
			return new[] { (Node)n }.Concat(n.Nodes.Cast<TreeNode>().SelectMany(All));
		}

		static string[] Titles(ProgramHost host) {
			// Tab titles in tab order, so tests can check both which pages are open and their
			// sequence.
			return host.Get(() => Enumerable.Range(0, host.App.TabControlInfo.TabPages.Count).Select(i => host.App.TabControlInfo.TabPages[i].Title).ToArray());
		}

		/// <summary>
		/// Later App calls such as CopyFile, FolderPaste or AddNewFile act on whatever this
		/// selects.
		/// </summary>
		static void Select(ProgramHost host, Node n) { host.Run(() => ((TreeView)host.App.TreeControlInfo).SelectedNode = n); }

		// Clicks a dialog's button without waiting, for buttons that open a dialog of their own.
		static void Click(string title, string button) {
			Form f = ProgramHost.WaitFor<Form>(x => x.Text == title);
			// BeginInvoke queues the click and returns at once, so the test thread is not held
			// while the nested dialog opened by the click is open. '&' is dropped so a button text
			// with a mnemonic still matches.
			f.BeginInvoke((MethodInvoker)delegate { ProgramHost.AllControls(f).OfType<Button>().First(b => b.Text.Replace("&", "") == button).PerformClick(); });
		}

		static void Rename(ProgramHost host, Node node, string name) {
			Select(host, node);
			// Rename puts the selected node into label editing; the next Run types into the edit
			// box and commits it.
			host.Run(() => host.App.Rename());
			host.Run(() => {
				// The first TextBox under the tree control is taken to be the label-edit box.
				ProgramHost.AllControls(host.App.TreeControlInfo).OfType<TextBox>().First().Text = name;
				// EndEdit(false) ends the edit without cancelling, so the typed name is applied.
				node.EndEdit(false);
			});
		}

		[Fact]
		public void NewConsoleProjectIsMadeShownAndReadBack() {
			string dir = ProgramHost.TempFolder();
			using (ProgramHost host = new ProgramHost()) {
				// In the New Project form, the first text box gets the name and the second the
				// parent folder; OK then creates dir/Hello.
				host.Modal(() => host.App.CreateNewProject(ProjectType.Exe), () => {
					CreateProjectForm form = ProgramHost.WaitFor<CreateProjectForm>();
					form.Invoke((MethodInvoker)delegate {
						TextBox[] boxes = ProgramHost.AllControls(form).OfType<TextBox>().ToArray();
						boxes[0].Text = "Hello";
						boxes[1].Text = dir;
					});
					ProgramHost.Answer("New Project - Exe", "OK");
				});
				// The window title shows the project name in brackets, and the form must be
				// enabled again once the dialog is gone.
				Assert.Contains("[Hello]", host.Get(() => host.Form.Text));
				Assert.True(host.Get(() => host.Form.Enabled));
				Assert.Equal("Hello.cs", host.Page.Title);
				// A new console project holds an empty Bin folder and a code file named after the
				// project.
				InStep(host, dir + "/Hello/Hello.ecsproj", "Hello[Bin[] Hello.cs]");
				Assert.Equal(ProjectType.Exe, Project.LoadProject(dir + "/Hello/Hello.ecsproj").Type);
			}
		}

		[Fact]
		public void ProjectSavedOnOpeningAnotherReopensWithTheSameTreePagesAndReferences() {
			string ecsproj = MakeProject("Keep");
			using (ProgramHost host = new ProgramHost(ecsproj)) {
				// A new project starts with 7 references.
				Assert.Equal(7, host.Get(() => host.App.ProjectInfo.DLLFiles.Count));
				host.Run(() => host.App.AddNewFolder(false));
				Select(host, Node(host, "Folder1"));
				host.Run(() => host.App.AddNewFile(ProjectFileType.Code, ".cs", true));
				// Opening another project first asks whether to save the current one. Yes saves
				// it, then the same .ecsproj is chosen and reopened.
				host.Modal(() => host.App.OpenProject(), () => ProgramHost.Answer("Save Project", "Yes"), () => ProgramHost.ChooseFile("Open Project", ecsproj));
				// New folders and files draw on one counter: Folder1, then Document2.
				Assert.Equal("Keep[Bin[] Folder1[Document2.cs] Keep.cs]", host.Get(() => Dump(host.App.RootInfo)));
				// Pages open before the reopen come back in the same order.
				Assert.Equal(new[] { "Keep.cs", "Document2.cs" }, Titles(host));
				Assert.Equal(7, host.Get(() => host.App.ProjectInfo.DLLFiles.Count));
			}
		}

		[Fact]
		public void CopyPasteMakesNumberedCopiesAndCutPasteMovesAFile() {
			string ecsproj = MakeProject("Cp");
			// Known text in the code file lets the copy's content be checked.
			File.WriteAllText(Path.GetDirectoryName(ecsproj) + "/Cp.cs", "class Cp {}");
			using (ProgramHost host = new ProgramHost(ecsproj)) {
				host.Run(() => host.App.AddNewFolder(false));
				Select(host, Node(host, "Cp.cs"));
				host.Run(() => host.App.CopyFile());
				Select(host, Node(host, "Folder1"));
				host.Run(() => host.App.FolderPaste());
				// After a copy-paste the clipboard flag is back to No, so each paste needs a fresh
				// CopyFile.
				Assert.Equal(EditType.No, host.App.FileAndDirectoryClipBoardInfo.Flag);
				Select(host, Node(host, "Cp.cs"));
				host.Run(() => host.App.CopyFile());
				Select(host, host.App.RootInfo);
				host.Run(() => host.App.FolderPaste());
				// Copies are named "CopyN of" with N rising across pastes: the first copy, in
				// Folder1, is Copy2 and this one at the root is Copy3.
				Select(host, Node(host, "Copy3 of Cp.cs"));
				host.Run(() => host.App.CutFile());
				Select(host, Node(host, "Folder1"));
				host.Run(() => host.App.FolderPaste());
				// The cut copy left the root for Folder1, while the original Cp.cs stayed in
				// place.
				InStep(host, ecsproj, "Cp[Bin[] Cp.cs Folder1[Copy2 of Cp.cs Copy3 of Cp.cs]]");
				Assert.Equal("class Cp {}", File.ReadAllText(Path.GetDirectoryName(ecsproj) + "/Folder1/Copy2 of Cp.cs"));
			}
		}

		[Fact]
		public void RenamedCutAndPastedFolderMovesItsFilesAndOpenPagesFollow() {
			string ecsproj = MakeProject("Mv");
			using (ProgramHost host = new ProgramHost(ecsproj)) {
				host.Run(() => host.App.AddNewFolder(false));
				host.Run(() => host.App.AddNewFolder(false));
				Select(host, Node(host, "Folder1"));
				host.Run(() => host.App.AddNewFile(ProjectFileType.Code, ".cs", true));
				host.Run(() => host.App.AddNewFile(ProjectFileType.Code, ".cs", true));
				// Renaming before the cut checks that the move uses the new name both on disk and
				// in the model.
				Rename(host, Node(host, "Folder1"), "Src");
				Select(host, Node(host, "Src"));
				host.Run(() => host.App.FolderCut());
				Select(host, Node(host, "Folder2"));
				host.Run(() => host.App.FolderPaste());
				InStep(host, ecsproj, "Mv[Bin[] Folder2[Src[Document3.cs Document4.cs]] Mv.cs]");
				// The open page's file record follows the moved folder, so its FilePath now points
				// into Folder2/Src.
				Assert.Equal(N(Path.GetDirectoryName(ecsproj) + "/Folder2/Src/"), N(host.Page.ProjectFileInfo.FilePath));
				Select(host, Node(host, "Folder2"));
				// Deleting Folder2 takes Src and its two files with it and closes their pages.
				host.Modal(() => host.App.DeleteFolder(), "Delete", "Yes");
				host.Run(() => host.App.SaveProject());
				InStep(host, ecsproj, "Mv[Bin[] Mv.cs]");
				Assert.Equal(new[] { "Mv.cs" }, Titles(host));
			}
		}

		[Fact]
		public void AFolderMovedByCutAndPasteCanThenBeExcludedOrDeleted() {
			string ecsproj = MakeProject("Mf");
			string dir = Path.GetDirectoryName(ecsproj);
			using (ProgramHost host = new ProgramHost(ecsproj)) {
				// Three empty folders. The loop then adds a file to Folder1 and to Folder3 and
				// moves each of them under Folder2.
				host.Run(() => { host.App.AddNewFolder(false); host.App.AddNewFolder(false); host.App.AddNewFolder(false); });
				foreach (string folder in new[] { "Folder1", "Folder3" }) {
					Select(host, Node(host, folder));
					host.Run(() => host.App.AddNewFile(ProjectFileType.Code, ".cs", true));
					host.Run(() => host.App.FolderCut());
					Select(host, Node(host, "Folder2"));
					host.Run(() => host.App.FolderPaste());
				}
				Select(host, Node(host, "Folder1"));
				// Excluding drops Folder1 from the project but keeps it on disk, while deleting
				// Folder3 also removes it from disk.
				host.Modal(() => host.App.ExcludeFolder(), "Exclude", "Yes");
				Select(host, Node(host, "Folder3"));
				host.Modal(() => host.App.DeleteFolder(), "Delete", "Yes");
				host.Run(() => host.App.SaveProject());
				// Disk still holds the excluded Folder1 under Folder2; the tree, the saved project
				// and the code list hold neither folder.
				Assert.Equal("Mf[Bin[] Folder2[Folder1[Document4.cs]] Mf.cs]", Dump(new DirectoryInfo(dir)));
				Assert.Equal("Mf[Bin[] Folder2[] Mf.cs]", host.Get(() => Dump(host.App.RootInfo)));
				Assert.Equal("Mf[Bin[] Folder2[] Mf.cs]", Dump(Project.LoadProject(ecsproj).Directory));
				Assert.Equal(new[] { N(dir + "/Mf.cs") }, host.Get(() => Paths(host.App.ProjectInfo.CodeFiles)));
				Assert.Equal(new[] { "Mf.cs" }, Titles(host));
			}
		}

		[Fact]
		public void RenameDeleteAndExcludeReachTheDiskTheTreeAndTheProjectAndNoChangesNothing() {
			string ecsproj = MakeProject("Ex");
			string dir = Path.GetDirectoryName(ecsproj);
			using (ProgramHost host = new ProgramHost(ecsproj)) {
				// The files become Document1 and Document2 and the folder Folder3, since files and
				// folders share one counter.
				host.Run(() => { host.App.AddNewFile(ProjectFileType.Code, ".cs", false); host.App.AddNewFile(ProjectFileType.Code, ".cs", false); host.App.AddNewFolder(false); });
				Select(host, Node(host, "Folder3"));
				host.Run(() => { host.App.AddNewFile(ProjectFileType.Code, ".cs", true); host.App.AddNewFile(ProjectFileType.Code, ".cs", true); });
				Rename(host, Node(host, "Document1.cs"), "Renamed.cs");
				// Renaming an open file retitles its page in place.
				Assert.Equal(new[] { "Ex.cs", "Renamed.cs", "Document2.cs", "Document4.cs", "Document5.cs" }, Titles(host));
				// No leaves the file on disk; the Yes that follows deletes it, which the later
				// disk dump confirms by its absence.
				host.Modal(() => host.App.DeleteFile(), "Delete", "No");
				Assert.True(File.Exists(dir + "/Renamed.cs"));
				host.Modal(() => host.App.DeleteFile(), "Delete", "Yes");
				Select(host, Node(host, "Document2.cs"));
				// The excluded Document2.cs leaves the tree but stays on disk.
				host.Modal(() => host.App.ExcludeFile(), "Exclude", "Yes");
				Select(host, Node(host, "Folder3"));
				// Answering No to the exclude prompt changes nothing; the tree still lists Folder3
				// with both files.
				host.Modal(() => host.App.ExcludeFolder(), "Exclude", "No");
				Assert.Equal("Ex[Bin[] Ex.cs Folder3[Document4.cs Document5.cs]]", host.Get(() => Dump(host.App.RootInfo)));
				host.Modal(() => host.App.ExcludeFolder(), "Exclude", "Yes");
				host.Run(() => host.App.SaveProject());
				// Everything but the deleted Renamed.cs is still on disk, yet the project keeps
				// only Ex.cs.
				Assert.Equal("Ex[Bin[] Document2.cs Ex.cs Folder3[Document4.cs Document5.cs]]", Dump(new DirectoryInfo(dir)));
				Assert.Equal("Ex[Bin[] Ex.cs]", host.Get(() => Dump(host.App.RootInfo)));
				Assert.Equal("Ex[Bin[] Ex.cs]", Dump(Project.LoadProject(ecsproj).Directory));
				Assert.Equal(new[] { N(dir + "/Ex.cs") }, host.Get(() => Paths(host.App.ProjectInfo.CodeFiles)));
				Assert.Equal(new[] { "Ex.cs" }, Titles(host));
			}
		}

		[Fact]
		public void AddReferenceCopiesTheDllIntoBinMadeWhenMissing() {
			string ecsproj = MakeProject("Rf");
			string dll = ProgramHost.TempFolder() + "/Lib.dll";
			// The dll needs no real content; only the copied text is compared.
			File.WriteAllText(dll, "dll");
			using (ProgramHost host = new ProgramHost(ecsproj)) {
				Select(host, Node(host, "Bin"));
				// Bin is deleted first, so AddReference must create it again before copying the
				// dll in.
				host.Modal(() => host.App.DeleteFolder(), "Delete", "Yes");
				host.Modal(() => host.App.AddReference(), () => ProgramHost.ChooseFile("Add Assembly File", dll));
				InStep(host, ecsproj, "Rf[Bin[Lib.dll] Rf.cs]");
				Assert.Equal("dll", File.ReadAllText(Path.GetDirectoryName(ecsproj) + "/Bin/Lib.dll"));
				Assert.Contains(N(Path.GetDirectoryName(ecsproj) + "/Bin/Lib.dll"), host.Get(() => Paths(host.App.ProjectInfo.DLLFiles)));
				// The saved project holds the 7 starting references plus Lib.dll.
				Assert.Equal(8, Project.LoadProject(ecsproj).DLLFiles.Count);
			}
		}

		[Fact]
		public void AddExistingFileCopiesItIntoTheSelectedFolderAndOpenSelectsItsPage() {
			string ecsproj = MakeProject("Ae");
			string source = ProgramHost.TempFolder() + "/Util.cs";
			File.WriteAllText(source, "class Util {}");
			using (ProgramHost host = new ProgramHost(ecsproj)) {
				host.Run(() => host.App.AddNewFolder(false));
				Select(host, Node(host, "Folder1"));
				// The chosen file is copied into the selected Folder1 and opened in a page.
				host.Modal(() => host.App.AddExistFile(true), () => ProgramHost.ChooseFile("Add New Code File", source));
				InStep(host, ecsproj, "Ae[Ae.cs Bin[] Folder1[Util.cs]]");
				Assert.Equal("class Util {}", host.Get(() => host.Page.editor.Document.Text));
				Select(host, Node(host, "Ae.cs"));
				// Opening a file that already has a page selects that page instead of adding
				// another, so there are still two titles.
				host.Run(() => host.App.OpenFileFromProject());
				Assert.Equal(new[] { "Ae.cs", "Util.cs" }, Titles(host));
				Assert.Equal("Ae.cs", host.Page.Title);
				// Excluded, the file stays in its folder; added from there, it is taken back as it is.
				Select(host, Node(host, "Util.cs"));
				host.Modal(() => host.App.ExcludeFile(), "Exclude", "Yes");
				Select(host, Node(host, "Folder1"));
				host.Modal(() => host.App.AddExistFile(true), () => ProgramHost.ChooseFile("Add New Code File", Path.GetDirectoryName(ecsproj) + "/Folder1/Util.cs"));
				InStep(host, ecsproj, "Ae[Ae.cs Bin[] Folder1[Util.cs]]");
				Assert.Equal("class Util {}", host.Get(() => host.Page.editor.Document.Text));
			}
		}

		/// <summary>
		/// Adds an untitled code page, selects the last tab, taken to be the new page, and types
		/// into it so SaveFile acts on it.
		/// </summary>
		static void NewPage(ProgramHost host, string text) {
			host.Run(() => {
				host.App.NewFile(ProjectFileType.Code);
				host.App.TabControlInfo.TabPages[host.App.TabControlInfo.TabPages.Count - 1].Selected = true;
				host.Page.editor.SelectedView.InsertText(text);
			});
		}

		static void SaveInProject(string folder, string name) {
			Form form = ProgramHost.WaitFor<SaveFileForm>();
			form.Invoke((MethodInvoker)delegate {
				TreeView tree = ProgramHost.AllControls(form).OfType<TreeView>().First();
				// With null the form's own selection is kept, which saves at the project root.
				// Otherwise the folder is picked among the root node's direct children only.
				if (folder != null) tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text == folder);
				// The first enabled text box is taken to be the file-name box.
				ProgramHost.AllControls(form).OfType<TextBox>().First(t => t.Enabled).Text = name;
			});
			ProgramHost.Answer("Save File To Project", "Save");
		}

		[Fact]
		public void SaveFileFormSavesANewPageIntoThePickedFolderTheRootOrOutside() {
			string ecsproj = MakeProject("Sf");
			string dir = Path.GetDirectoryName(ecsproj), outside = ProgramHost.TempFolder() + "/Out.cs";
			using (ProgramHost host = new ProgramHost(ecsproj)) {
				host.Run(() => host.App.AddNewFolder(false));
				NewPage(host, "class A {}");
				// Three dialogs in turn: the choice dialog's Save (clicked without waiting, since
				// it opens more), then a "Save File" prompt answered OK, then the save form where
				// Folder1 and A.cs are picked.
				host.Modal(() => host.App.SaveFile(), () => Click("Save File To Project", "Save"),
					() => ProgramHost.Answer("Save File", "OK"), () => SaveInProject("Folder1", "A.cs"));
				Assert.Equal("class A {}", File.ReadAllText(dir + "/Folder1/A.cs"));
				Assert.Equal("A.cs", host.Page.Title);
				NewPage(host, "class B {}");
				host.Modal(() => host.App.SaveFile(), () => SaveInProject(null, "B.cs"));
				// Writes the .ecsproj so that InStep's reload sees B.cs.
				host.Run(() => host.App.SaveProject());
				InStep(host, ecsproj, "Sf[B.cs Bin[] Folder1[A.cs] Sf.cs]");
				NewPage(host, "class C {}");
				// "Save Outside Project" goes to a file chooser instead of the project tree, and
				// the page then takes the outside file's name.
				host.Modal(() => host.App.SaveFile(), () => Click("Save File To Project", "Save Outside Project"), () => ProgramHost.ChooseFile("Save File", outside, "Save"));
				Assert.Equal("class C {}", File.ReadAllText(outside));
				Assert.Equal("Out.cs", host.Page.Title);
			}
		}
	}
}
