/*
 * Drives the main window's menus, tool bar, docked panels, tab popup, status bar and clipboard
 * panel. A menu is opened and closed before its items are read, so their enabled and checked
 * states match the current pages. The tab popup is driven by a synthetic right mouse-up followed
 * by an item click, both started through host.Begin. The returned flag lets the test wait until
 * the right-click call has returned, while dialogs raised by the item are answered from the test
 * thread in the meantime.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Menus;
using Xunit;

namespace EasyCSharp.Tests {
	public class WindowTests {
		// The menu of the bar opened and closed again, as a click does, so its PopupStart has run.
		static ToolStripMenuItem Open(ProgramHost host, string menu) {
			return host.Get(() => {
				ToolStripMenuItem m = host.App.MainMenuInfo.Items.OfType<ToolStripMenuItem>().First(i => i.Text == menu);
				m.ShowDropDown();
				m.HideDropDown();
				return m;
			});
		}

		static ToolStripMenuItem Item(ToolStripMenuItem menu, string text) {
			return menu.DropDownItems.OfType<ToolStripMenuItem>().First(i => i.Text == text);
		}

		static ToolStripItem Item(MenuCommand c) {
			// MenuCommand keeps its ToolStripItem in a non-public instance field named Item;
			// reflection reads it so the item can be clicked.
			return (ToolStripItem)typeof(MenuCommand).GetField("Item", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(c);
		}

		static string[] Titles(ProgramHost host) {
			return host.Get(() => Enumerable.Range(0, host.App.TabControlInfo.TabPages.Count).Select(i => host.App.TabControlInfo.TabPages[i].Title).ToArray());
		}

		// A right-click on the page's tab, then a click on the popup's item; true once the right-click has returned.
		static Func<bool> TabPopup(ProgramHost host, int page, string item) {
			TabControl tab = host.App.TabControlInfo;
			bool back = false;
			host.Begin(() => {
				System.Drawing.Rectangle r = tab.GetTabRect(page);
				// OnMouseUp is protected, so it is invoked by reflection with the right button at
				// a point 3 pixels inside the tab's rectangle.
				typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance)
					.Invoke(tab, new object[] { new MouseEventArgs(MouseButtons.Right, 1, r.X + 3, r.Y + 3, 0) });
				back = true;
			});
			// Started as its own step after the right-click; the command is matched by its item's
			// text with '&' removed.
			host.Begin(() => Item(tab.ContextPopupMenu.MenuCommands.First(c => Item(c).Text.Replace("&", "") == item)).PerformClick());
			return () => back;
		}

		static void WaitUntil(Func<bool> done) {
			// Polls up to 200 times at 50 ms, about ten seconds, then asserts once more so a
			// timeout fails.
			for (int i = 0; i < 200 && !done(); i++) Thread.Sleep(50);
			Assert.True(done());
		}

		[Fact]
		public void NewFileFromTheMenuAndTheToolBarAddsNumberedPages() {
			using (ProgramHost host = new ProgramHost()) {
				host.Run(() => Item(Open(host, "&File"), "&New File").PerformClick());
				host.Run(() => host.App.ToolBarInfo.Items[0].PerformClick());
				// The start page is "1", so the menu item and the tool bar button add "2" and "3".
				Assert.Equal(new[] { "1", "2", "3" }, Titles(host));
			}
		}

		[Fact]
		public void MenusAndToolBarEnableTheirItemsForNoneOneAndTwoPages() {
			using (ProgramHost host = new ProgramHost()) {
				for (int n = 0; n <= 2; n++) {
					// Each round clears all pages and adds n. Items in the first group need at
					// least one page and those in the second at least two.
					host.Run(() => host.App.TabControlInfo.TabPages.Clear());
					for (int i = 0; i < n; i++) host.Run(() => host.App.NewFile(ProjectFileType.Code));
					ToolStripMenuItem file = Open(host, "&File"), edit = Open(host, "&Edit"), build = Open(host, "&Build"), debug = Open(host, "&Debug");
					bool[] one = host.Get(() => new[] { Item(file, "Save &File").Enabled, Item(file, "&Print").Enabled, Item(edit, "Cu&t").Enabled,
						Item(edit, "&BookMarks").Enabled, Item(build, "Build &Current").Enabled, Item(debug, "Debug &Current").Enabled, host.App.ToolBarInfo.Items[2].Enabled });
					bool[] two = host.Get(() => new[] { Item(file, "Save A&ll File").Enabled, Item(build, "Build &All").Enabled, Item(debug, "Debug A&ll With Command").Enabled });
					Assert.All(one, e => Assert.Equal(n >= 1, e));
					Assert.All(two, e => Assert.Equal(n >= 2, e));
					// These stay disabled in every round, since no project is open and no edit has
					// been made.
					Assert.False(host.Get(() => Item(file, "&Save Project").Enabled || Item(build, "Build &Project").Enabled || Item(edit, "&Undo").Enabled));
				}
			}
		}

		[Fact]
		public void ViewMenuHidesAndShowsEachPanelAndChecksFollow() {
			string dir = ProgramHost.TempFolder() + "/";
			Project.CreateNewProject(dir, "Demo", ProjectType.Exe);
			using (ProgramHost host = new ProgramHost(dir + "Demo/Demo.ecsproj")) {
				Assert.True(host.Get(() => host.App.MainMenuInfo.Items.OfType<ToolStripMenuItem>().First(i => i.Text == "&Project").Available));
				var contents = host.App.ECSDockingManagerInfo.GetDockingManager().Contents;
				// Each pair is a View item and the docking content it toggles. Content is looked
				// up by title, so the project panel's key holds the project name.
				foreach (string[] p in new[] { new[] { "&Error List", "Error Info" }, new[] { "Clip&Board", "Clip Board" }, new[] { "&Project Explorer", "Project - Demo" } })
					for (int i = 0; i < 2; i++) {
						// Panels start shown and checked; the first click hides a panel and
						// unchecks it, and the second shows it again.
						Assert.Equal(i == 0, host.Get(() => Item(Open(host, "&View"), p[0]).Checked));
						host.Run(() => Item(Open(host, "&View"), p[0]).PerformClick());
						Assert.Equal(i == 1, host.Get(() => contents[p[1]].Visible));
					}
			}
		}

		[Fact]
		public void ASecondProjectRetitlesTheTreePanelWhichTheViewMenuStillHidesAndShows() {
			string dir = ProgramHost.TempFolder() + "/";
			Project.CreateNewProject(dir, "Alpha", ProjectType.Exe);
			Project.CreateNewProject(dir, "Beta", ProjectType.Exe);
			using (ProgramHost host = new ProgramHost(dir + "Alpha/Alpha.ecsproj")) {
				host.Modal(() => host.App.OpenProject(), () => ProgramHost.Answer("Save Project", "No"), () => ProgramHost.ChooseFile("Open Project", dir + "Beta/Beta.ecsproj"));
				var contents = host.App.ECSDockingManagerInfo.GetDockingManager().Contents;
				// Opening Beta retitles the panel, so nothing is left under Alpha's title.
				Assert.Null(contents["Project - Alpha"]);
				for (int i = 0; i < 2; i++) {
					Assert.Equal(i == 0, host.Get(() => Item(Open(host, "&View"), "&Project Explorer").Checked));
					// The View item's check must follow this direct toggle, just as it follows a
					// menu click.
					host.Run(() => host.App.ShowOrHideProjectTree());
					Assert.Equal(i == 1, host.Get(() => contents["Project - Beta"].Visible));
				}
			}
		}

		[Fact]
		public void TabPopupSavesItsPageAndTheStatusBarShowsPathAndCaret() {
			string file = Path.Combine(ProgramHost.TempFolder(), "Hello.cs");
			File.WriteAllText(file, "class Hello {}\n");
			using (ProgramHost host = new ProgramHost(file)) {
				// The status bar shows the opened file's path.
				Assert.Equal(file, host.Get(() => host.App.StatusBarInfo.FilePath).Replace('\\', '/'));
				host.Run(() => host.App.NewFile(ProjectFileType.Code));
				host.Run(() => { host.Page.editor.SelectedView.Selection.StartOffset = 15; host.Page.editor.SelectedView.InsertText("ab"); host.Page.editor.SelectedView.Selection.StartOffset = 17; });
				Assert.Equal("Ln 2   \tCol 3   \tCh 3", host.Get(() => host.App.StatusBarInfo.LnAndCol));
				// Selecting the other page shows that the popup saves the clicked tab's page, not
				// the selected one.
				host.Run(() => host.App.TabControlInfo.TabPages[1].Selected = true);
				WaitUntil(TabPopup(host, 0, "Save"));
				Assert.Equal("Hello.cs", host.Get(() => host.App.TabControlInfo.TabPages[0].Title));
				// The saved text has "\r\n" although the file was written with "\n", so the save
				// writes CRLF line ends.
				Assert.Equal("class Hello {}\r\nab", File.ReadAllText(file));
			}
		}

		[Fact]
		public void TabPopupCloseRemovesTheClickedPageAndCloseAllAsksForChangedOnes() {
			using (ProgramHost host = new ProgramHost()) {
				host.Run(() => { host.App.NewFile(ProjectFileType.Code); host.App.NewFile(ProjectFileType.Code); });
				WaitUntil(TabPopup(host, 1, "Close"));
				// Closing tab 1 removes page "2"; the other pages keep their numbers.
				Assert.Equal(new[] { "1", "3" }, Titles(host));
				host.Run(() => host.App.TabControlInfo.TabPages[0].Selected = true);
				host.Run(() => host.Page.editor.SelectedView.InsertText("x"));
				// Yes, then a save dialog cancelled: the changed page stays.
				Func<bool> kept = TabPopup(host, 0, "Close");
				ProgramHost.Answer("Close", "Yes");
				// The dialog title names the page being saved, with the star marking it as
				// changed.
				ProgramHost.Answer("Save File - *1", "Cancel");
				WaitUntil(kept);
				Assert.Equal(new[] { "*1", "3" }, Titles(host));
				Func<bool> back = TabPopup(host, 0, "Close All");
				// No discards the changes, so every page closes without saving; with no pages
				// left, tool bar item 2 is disabled.
				ProgramHost.Answer("Close", "No");
				WaitUntil(back);
				Assert.Empty(Titles(host));
				Assert.False(host.Get(() => host.App.ToolBarInfo.Items[2].Enabled));
			}
		}

		[Fact]
		public void ACopiedTextBecomesAButtonThatInsertsItAndClearAllEmptiesThePanel() {
			using (ProgramHost host = new ProgramHost()) {
				ClipBoardPanel panel = host.Get(() => ProgramHost.AllControls(host.Form).OfType<ClipBoardPanel>().First());
				// The panel's buttons are searched again on each call, since the panel adds them
				// after the clipboard changes.
				Func<Button[]> buttons = () => host.Get(() => ProgramHost.AllControls(panel).OfType<Button>().Where(b => b.Text == "Console.WriteLine").ToArray());
				host.Run(() => Clipboard.SetText("Console.WriteLine"));
				// The button appears only after the panel reacts to the clipboard change, hence
				// the polling.
				WaitUntil(() => buttons().Length == 1);
				host.Run(() => buttons()[0].PerformClick());
				Assert.Equal("Console.WriteLine", host.Get(() => host.Page.editor.Document.Text));
				Assert.Empty(host.Get(() => {
					// Clear All is clicked in the same UI call that then reads the buttons again.
					ProgramHost.AllControls(panel).OfType<Button>().First(b => b.Text == "Clear All").PerformClick();
					return buttons();
				}));
			}
		}
	}
}
