/*
 * Drives a page's source editor through its own input paths and the application's edit commands.
 * It checks the resulting text, selection, title, indicators and outlining. Helpers find the
 * editor's inner controls by type: a RichTextBox for text, a ListBox for the member list, a Panel
 * for the margin and Labels for tips. They call those controls' protected handlers by reflection,
 * so keys, clicks, drags and hovers follow the route of real input. Control access goes through
 * h.Run and h.Get, dialogs are driven with Modal, WaitFor and Click, and message boxes are
 * answered with Ok.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ActiproSoftware.SyntaxEditor;
using Xunit;

namespace EasyCSharp.Tests {
	public class EditorTests {
		static SyntaxEditor Ed(ProgramHost h) { return h.Page.editor; }
		/// <summary>
		/// Takes the first child of the type and throws when the editor has none.
		/// </summary>
		static T Part<T>(SyntaxEditor e) where T : Control { return e.Controls.OfType<T>().First(); }
		/// <summary>
		/// Looks up the non-public instance method by name on the control's runtime type, invokes
		/// it and returns its result.
		/// </summary>
		static object Call(Control c, string method, params object[] args) { return c.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, args); }

		// Types through the editor's own key path: Tab, Enter (\n) and Esc (\x1b) as command keys first, then as key presses.
		static void Type(ProgramHost h, string text) {
			h.Run(() => {
				RichTextBox b = Part<RichTextBox>(Ed(h));
				foreach (char c in text) {
					// Only Tab, Enter and Escape are tried as command keys. Every other character
					// maps to Keys.None and goes straight to OnKeyPress.
					Keys k = c == '\t' ? Keys.Tab : c == '\n' ? Keys.Enter : c == '\x1b' ? Keys.Escape : Keys.None;
					// A command key that ProcessCmdKey handles, returning true, gets no key press.
					// Enter reaches OnKeyPress as a carriage return, as a real keyboard sends it.
					if (k == Keys.None || !(bool)Call(b, "ProcessCmdKey", new Message(), k)) Call(b, "OnKeyPress", new KeyPressEventArgs(c == '\n' ? '\r' : c));
				}
			});
		}

		/// <summary>
		/// Replaces all text in one insert without the typing path, so no correction or indenting
		/// runs.
		/// </summary>
		static void Set(ProgramHost h, string text) { h.Run(() => { Ed(h).SelectedView.Selection.SelectAll(); Ed(h).SelectedView.InsertText(text); }); }
		static string Text(ProgramHost h) { return h.Get(() => Ed(h).Document.Text); }
		static void Select(ProgramHost h, int start, int length) { h.Run(() => Part<RichTextBox>(Ed(h)).Select(start, length)); }
		static int Line(ProgramHost h) { return h.Get(() => Ed(h).SelectedView.Selection.FirstPosition.Line); }
		/// <summary>
		/// Joins the texts of the visible labels with a bar; when no tip is shown the result is an
		/// empty string.
		/// </summary>
		static string Tips(ProgramHost h) { return h.Get(() => string.Join("|", Ed(h).Controls.OfType<Label>().Where(l => l.Visible).Select(l => l.Text))); }
		/// <summary>
		/// An item's tag is a MemberInfo for members and is otherwise turned into a string, which
		/// yields namespace names such as System.Collections.
		/// </summary>
		static string[] Members(ProgramHost h) { return h.Get(() => Ed(h).IntelliPrompt.MemberList.Cast<IntelliPromptMemberListItem>().Select(i => i.Tag is MemberInfo ? ((MemberInfo)i.Tag).Name : i.Tag + "").ToArray()); }

		// Without waiting: the click may open a message box.
		static void Click(Form f, string button) { f.BeginInvoke((MethodInvoker)delegate { ProgramHost.AllControls(f).OfType<Button>().First(b => b.Text == button).PerformClick(); }); }

		// Clicks OK on the message box with the title, not on a dialog of the same title.
		static void Ok(string title) { Click(ProgramHost.WaitFor<Form>(f => f.Text == title && !(f is MainForm) && f.GetType().Assembly != typeof(SyntaxEditor).Assembly), "OK"); }

		static void Fill(Form f, params string[] texts) {
			f.Invoke((MethodInvoker)delegate {
				// Boxes are sorted by their top edge, so texts fill them from the top down, and
				// boxes past the given texts keep their content.
				TextBox[] boxes = ProgramHost.AllControls(f).OfType<TextBox>().OrderBy(b => b.Top).ToArray();
				for (int i = 0; i < texts.Length; i++) boxes[i].Text = texts[i];
			});
		}

		// The margin's mouse press, as the indicator margin sees it.
		static void MarginClick(ProgramHost h, params Action[] answers) { h.Modal(() => Call(Part<Panel>(Ed(h)), "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0)), answers); }

		[Fact]
		public void TypingMarksThePageFixesMisspellingsAndIndentsAfterABrace() {
			using (ProgramHost h = new ProgramHost()) {
				Type(h, "class A {\nitn x;\nstirng itns;\n");
				// Enter after the brace indents the next lines by a tab. The misspelt itn and
				// stirng become int and string, while itns, a different word, stays.
				Assert.Equal("class A {\n\tint x;\n\tstring itns;\n\t", Text(h));
				// The unsaved new page is titled 1, and the star marks it as changed.
				Assert.Equal("*1", h.Get(() => h.Page.Title));
			}
		}

		[Fact]
		public void SavingAnOpenFileWritesCrLfInPlaceAndDropsTheMark() {
			string file = Path.Combine(ProgramHost.TempFolder(), "A.cs");
			File.WriteAllText(file, "class A {}\n");
			using (ProgramHost h = new ProgramHost(file)) {
				Type(h, "// x\n");
				Assert.Equal("*A.cs", h.Get(() => h.Page.Title));
				h.Run(() => h.App.SaveFile());
				// Each newline is written as CR LF, and the star leaves the title once the page is
				// saved.
				Assert.Equal("// x\r\nclass A {}\r\n", File.ReadAllText(file));
				Assert.Equal("A.cs", h.Get(() => h.Page.Title));
			}
		}

		[Fact]
		public void OpenFileOpensTheFileAndOneThatCannotBeReadIsToldAndNotEmptiedOnSave() {
			string dir = ProgramHost.TempFolder(), file = Path.Combine(dir, "A.cs"), locked = Path.Combine(dir, "B.cs");
			File.WriteAllText(file, "class A {}\n");
			File.WriteAllText(locked, "class B {}\n");
			using (ProgramHost h = new ProgramHost()) {
				h.Modal(() => h.App.OpenFile(), () => ProgramHost.ChooseFile("Open File", file));
				h.Run(() => h.App.TabControlInfo.TabPages[1].Selected = true);
				Assert.Equal(new[] { "A.cs", "class A {}\n" }, h.Get(() => new[] { h.Page.Title, Text(h) }));
				using (new FileStream(locked, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
					h.Modal(() => h.App.OpenFile(), () => ProgramHost.ChooseFile("Open File", locked), () => Ok("Open File"));
				h.Run(() => h.App.TabControlInfo.TabPages[2].Selected = true);
				// Saving the unread page must ask first, and Cancel must leave the file on disk
				// untouched.
				h.Modal(() => h.App.SaveFile(), "Save File - B.cs", "Cancel");
				Assert.Equal("class B {}\n", File.ReadAllText(locked));
			}
		}

		[Fact]
		public void SaveAsRtfAndHtmlWriteThePageTextAndOpenTheFile() {
			string dir = ProgramHost.TempFolder(), log = Path.Combine(dir, "opened.txt");
			Environment.SetEnvironmentVariable("EASYCSHARP_OPENED", log);
			using (ProgramHost h = new ProgramHost()) {
				Set(h, "class A {\n\tstring s = \"<b>\";\n}");
				foreach (string kind in new[] { "RTF", "HTML" }) {
					string path = Path.Combine(dir, "a." + kind.ToLower());
					// Each save picks its file in a dialog titled after the kind, then hands the
					// written file to the desktop opener.
					h.Modal(() => { if (kind == "RTF") h.App.SaveAsRTF(); else h.App.SaveAsHTML(); }, () => ProgramHost.ChooseFile("Save File As " + kind, path, "Save"));
					// Waits up to 5 seconds for the log to name the file before the next kind,
					// which fixes the order checked below.
					for (int i = 0; i < 100 && !(File.Exists(log) && File.ReadAllText(log).Contains(path)); i++) Thread.Sleep(50);
				}
				Environment.SetEnvironmentVariable("EASYCSHARP_OPENED", null);
				Assert.Equal(new[] { Path.Combine(dir, "a.rtf"), Path.Combine(dir, "a.html") }, File.ReadAllLines(log));
				string rtf = File.ReadAllText(Path.Combine(dir, "a.rtf"));
				Assert.StartsWith(@"{\rtf1", rtf);
				// In RTF, braces are escaped with a backslash, line ends become \par and tabs
				// become \tab.
				Assert.Contains("class A \\{\\par\n\\tab string s = \"<b>\";\\par\n\\}", rtf);
				// In HTML the text sits in a pre block of class code, with quotes and angle
				// brackets written as entities.
				Assert.Contains("<pre class=\"code\">class A {\n\tstring s = &quot;&lt;b&gt;&quot;;\n}</pre>", File.ReadAllText(Path.Combine(dir, "a.html")));
			}
		}

		[Fact]
		public void UndoAndRedoStepThroughTypedWords() {
			using (ProgramHost h = new ProgramHost()) {
				Type(h, "ab cd");
				h.Run(() => h.App.Undo());
				// Undo takes back the last word first, then the space before it.
				Assert.Equal("ab ", Text(h));
				h.Run(() => h.App.Undo());
				Assert.Equal("ab", Text(h));
				h.Run(() => h.App.Redo());
				Assert.Equal("ab ", Text(h));
				Assert.True(h.Get(() => Ed(h).Document.UndoRedo.CanRedo));
				Type(h, "x");
				// Typing after an undo drops the redo step.
				Assert.False(h.Get(() => Ed(h).Document.UndoRedo.CanRedo));
			}
		}

		[Fact]
		public void CutCopyPasteDeleteAndSelectAllWorkOnTheSelection() {
			using (ProgramHost h = new ProgramHost()) {
				Set(h, "one two three");
				Select(h, 0, 3);
				h.Run(() => h.App.TextCopy());
				Select(h, 13, 0);
				h.Run(() => h.App.TextPaste());
				// The copied one was pasted at offset 13, the end of the text.
				Assert.Equal("one two threeone", Text(h));
				Select(h, 3, 4);
				h.Run(() => h.App.TextCut());
				// Offsets 3 to 6 hold " two", which the cut removes.
				Assert.Equal("one threeone", Text(h));
				Select(h, 0, 0);
				h.Run(() => h.App.TextPaste());
				// Pasting at the start shows that the cut replaced the copied text on the
				// clipboard.
				Assert.Equal(" twoone threeone", Text(h));
				Select(h, 0, 4);
				h.Run(() => h.App.TextDelete());
				// Delete removes the same four characters again.
				Assert.Equal("one threeone", Text(h));
				h.Run(() => h.App.SelectAll());
				// All twelve characters of one threeone are selected.
				Assert.Equal(12, h.Get(() => Ed(h).SelectedView.Selection.Length));
			}
		}

		[Fact]
		public void AClipBoardButtonInsertsItsTextIntoThePage() {
			using (ProgramHost h = new ProgramHost()) {
				Set(h, "alpha ");
				Select(h, 0, 5);
				h.Run(() => h.App.TextCopy());
				Button b = null;
				// The copied text appears as a button on the ClipBoardPanel, which is polled for
				// up to 60 × 100 ms, 6 seconds.
				for (int i = 0; i < 60 && b == null; i++, Thread.Sleep(100))
					b = h.Get(() => ProgramHost.AllControls(h.Form).OfType<ClipBoardPanel>().SelectMany(p => ProgramHost.AllControls(p)).OfType<Button>().FirstOrDefault(x => x.Text == "alpha"));
				Select(h, 6, 0);
				h.Run(() => b.PerformClick());
				// The click inserts alpha at the caret, set at offset 6, the end of the text.
				Assert.Equal("alpha alpha", Text(h));
			}
		}

		[Fact]
		public void ReplaceAllHonoursCaseAndWholeWordAndGotoMovesToTheLine() {
			using (ProgramHost h = new ProgramHost()) {
				Set(h, "int print;\nInt x;\nint y;");
				h.Modal(() => h.App.FindAndReplace(), () => {
					FindReplaceForm f = ProgramHost.WaitFor<FindReplaceForm>();
					Fill(f, "int", "long");
					// Every check box on the form is ticked.
					f.Invoke((MethodInvoker)delegate { foreach (CheckBox c in ProgramHost.AllControls(f).OfType<CheckBox>()) c.Checked = true; });
					Click(f, "Replace All");
					Ok("Find and Replace");
					// Int differs in case, and print contains int only inside a word, so only the
					// first and last int are replaced. The box that follows is answered first.
					Assert.Equal("long print;\nInt x;\nlong y;", Text(h));
					// Only the top box changes; the second keeps long.
					Fill(f, "x");
					Click(f, "Find Next");
					// x is at offset 16: long print; and its newline are 12 characters, and Int
					// with its space are 4 more.
					Assert.Equal(16, h.Get(() => Ed(h).SelectedView.Selection.FirstOffset));
					Click(f, "Close");
				});
				h.Modal(() => h.App.GoToLine(), () => {
					GoToLineForm g = ProgramHost.WaitFor<GoToLineForm>();
					Fill(g, "9");
					Click(g, "OK");
					Ok("Go To Line");
					Fill(g, "3");
					Click(g, "OK");
				});
				Assert.Equal(2, Line(h));
			}
		}

		[Fact]
		public void LineCommandsRewriteTheSelectedLines() {
			using (ProgramHost h = new ProgramHost()) {
				Set(h, "a = 1;\nb = 2;\nc = 3;");
				// Offsets 2 to 8 run from the first line into the second, so both whole lines are
				// rewritten and the third is not.
				Select(h, 2, 7);
				h.Run(() => h.App.CommentSelection());
				Assert.Equal("//a = 1;\n//b = 2;\nc = 3;", Text(h));
				h.Run(() => h.App.Indent());
				Assert.Equal("\t//a = 1;\n\t//b = 2;\nc = 3;", Text(h));
				h.Run(() => h.App.UncommentSelection());
				Assert.Equal("\ta = 1;\n\tb = 2;\nc = 3;", Text(h));
				h.Run(() => h.App.Outdent());
				// Outdent takes the tabs off again, and upper case changes the letters of the two
				// selected lines.
				h.Run(() => h.App.MakeUppercase());
				Assert.Equal("A = 1;\nB = 2;\nc = 3;", Text(h));
				h.Run(() => h.App.MakeLowercase());
				Assert.Equal("a = 1;\nb = 2;\nc = 3;", Text(h));
				h.Run(() => h.App.HighlightCurrentLine());
				Assert.True(h.Get(() => Ed(h).CurrentLineHighlightingVisible));
			}
		}

		[Fact]
		public void BookmarksAreToggledVisitedSkippedWhenDisabledAndCleared() {
			using (ProgramHost h = new ProgramHost()) {
				Set(h, "a\nb\nc\nd\n");
				Select(h, 2, 0);
				h.Run(() => h.App.ToggleBookMark());
				Select(h, 6, 0);
				h.Run(() => h.App.ToggleBookMark());
				Select(h, 0, 0);
				int[] seen = new int[4];
				for (int i = 0; i < 3; i++) { h.Run(() => h.App.NextBookMark()); seen[i] = Line(h); }
				h.Run(() => h.App.PreviousBookMark());
				seen[3] = Line(h);
				Assert.Equal(new[] { 1, 3, 1, 3 }, seen);
				h.Run(() => h.App.EnableBookMark());
				h.Run(() => h.App.NextBookMark());
				h.Run(() => h.App.NextBookMark());
				Assert.Equal(1, Line(h));
				h.Run(() => h.App.ToggleBookMark());
				// Toggling on a bookmarked line removes the bookmark.
				Assert.False(h.Get(() => Ed(h).SelectedView.CurrentDocumentLine.Indicators.Contains(BookmarkIndicator.DefaultName)));
				h.Run(() => h.App.ClearBookMarks());
				Select(h, 0, 0);
				h.Run(() => h.App.NextBookMark());
				Assert.Equal(0, Line(h));
			}
		}

		[Fact]
		public void ADotAfterATypeOrNamespaceListsItsMembersAndATagOpenListsXmlTags() {
			using (ProgramHost h = new ProgramHost()) {
				// A dot after string must list its members, Format among them, and show the list
				// box.
				Type(h, "string.");
				Assert.Contains("Format", Members(h));
				Assert.True(h.Get(() => Part<ListBox>(Ed(h)).Visible));
				// Enter takes the chosen Format from the list, and the dot after Form lists static
				// members such as ActiveForm.
				Type(h, "Forma\n;\nSystem.Windows.Forms.Form.");
				Assert.Contains("ActiveForm", Members(h));
				// Escape closes the list and leaves the dot as typed; after System the list holds
				// both namespaces and types.
				Type(h, "\x1b\nSystem.");
				Assert.Contains("System.Collections", Members(h));
				Assert.Contains("String", Members(h));
				// No list is shown after this.
				Type(h, "\x1b\nthis.");
				Assert.False(h.Get(() => Part<ListBox>(Ed(h)).Visible));
				// Opening a param tag and typing the name completes the tag as <param name="x"/>.
				Type(h, "\n/// <param\nx");
				Assert.Equal("string.Format;\nSystem.Windows.Forms.Form.\nSystem.\nthis.\n/// <param name=\"x\"/>", Text(h));
			}
		}

		[Fact]
		public void AnOpeningParenthesisAfterInvalidateShowsItsParameterTip() {
			using (ProgramHost h = new ProgramHost()) {
				Type(h, "this.Refresh(");
				// Refresh shows no parameter tip, so no label is visible.
				Assert.Equal("", Tips(h));
				Type(h, ");\nthis.Invalidate(");
				// The tip starts with the signature, followed by the summary on the next line.
				Assert.StartsWith("void Control.Invalidate()\nInvalidates", Tips(h));
				// Closing the parenthesis hides the tip.
				Type(h, ")");
				Assert.Equal("", Tips(h));
			}
		}

		[Fact]
		public void ASnippetShortcutAndTabOrADroppedSnippetFileInsertTheCode() {
			string dir = ProgramHost.TempFolder();
			string snippet = Path.Combine(dir, "d.snippet"), other = Path.Combine(dir, "notes.txt");
			File.WriteAllText(snippet, "<CodeSnippet><Shortcut>d</Shortcut><Code><![CDATA[Debug.Assert($end$);]]></Code></CodeSnippet>");
			using (ProgramHost h = new ProgramHost()) {
				// for followed by Tab expands to a loop on four lines with the caret in its body.
				// So x; lands there, indented one step deeper than the loop inside the brace.
				Type(h, "{\nfor\tx;");
				Assert.Equal("{\n\tfor (int i = 0; i < length; i++)\n\t{\n\t\tx;\n\t}", Text(h));
				Set(h, "");
				Type(h, "zz\tcw\t1");
				foreach (string file in new[] { snippet, other })
					h.Run(() => {
						RichTextBox b = Part<RichTextBox>(Ed(h));
						// DragEventArgs carries screen coordinates, so the drop point is the first
						// character's position converted to screen space.
						System.Drawing.Point p = b.PointToScreen(b.GetPositionFromCharIndex(0));
						Call(b, "OnDragDrop", new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { file }), 0, p.X, p.Y, DragDropEffects.Copy, DragDropEffects.Copy));
					});
			}
		}

		[Fact]
		public void HoveringSystemOrACommentUrlShowsATip() {
			using (ProgramHost h = new ProgramHost()) {
				Set(h, "using System;\n\t// see http://example.com/x");
				// Offset 8 is inside System and offset 30 inside the address. The address starts
				// at 22, after the 14 characters of the first line and the 8 of tab, // and see.
				string[] tips = new[] { 8, 30 }.Select(at => {
					h.Run(() => {
						RichTextBox b = Part<RichTextBox>(Ed(h));
						System.Drawing.Point p = b.GetPositionFromCharIndex(at);
						// The pointer is placed 2 pixels into the character.
						Call(b, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, p.X + 2, p.Y + 2, 0));
					});
					// The tip appears after a hover delay, so each position waits 900 ms.
					Thread.Sleep(900);
					return Tips(h);
				}).ToArray();
				Assert.Equal(new[] { "namespace System", "http://example.com/x\nCTRL + click to follow link" }, tips);
			}
		}

		[Fact]
		public void AMarginClickSetsABreakpointOverTheSelectionOrAsksForOne() {
			using (ProgramHost h = new ProgramHost()) {
				Set(h, "int a;\nint b;");
				// With no selection the click asks, and the box with an empty title is answered.
				MarginClick(h, () => Ok(""));
				// Offsets 7 to 9 select int on the second line, where the breakpoint goes.
				Select(h, 7, 3);
				MarginClick(h);
				Assert.True(h.Get(() => Ed(h).SelectedView.CurrentDocumentLine.Indicators.Contains(BreakpointIndicator.DefaultName)));
				// A second click on the same line must show an indicator named Disappearing.
				MarginClick(h);
				Assert.True(h.Get(() => Ed(h).SelectedView.CurrentDocumentLine.Indicators.Contains("Disappearing")));
				// That indicator must be gone again within 2.5 seconds.
				Thread.Sleep(2500);
				Assert.False(h.Get(() => Ed(h).SelectedView.CurrentDocumentLine.Indicators.Contains("Disappearing")));
			}
		}

		[Fact]
		public void OutliningFoldsBlocksAndHiddenSelections() {
			using (ProgramHost h = new ProgramHost()) {
				Set(h, "class A {\n\tvoid F() {\n\t}\n}\n");
				Func<OutliningNode> root = () => Ed(h).Document.Outlining.RootNode;
				// Offset 22 starts the line with the inner closing brace, inside F's block, which
				// is the block toggled.
				Select(h, 22, 0);
				h.Run(() => h.App.ToggleOutliningExpansion());
				Assert.False(h.Get(() => root()[0][0].Expanded));
				// With a block folded, toggling all expands every block, and a second toggle folds
				// them all.
				h.Run(() => h.App.ToggleAllOutlining());
				Assert.True(h.Get(() => root()[0].Expanded && root()[0][0].Expanded));
				h.Run(() => h.App.ToggleAllOutlining());
				Assert.False(h.Get(() => root()[0].Expanded || root()[0][0].Expanded));
				// Stopping outlining removes every node.
				h.Run(() => h.App.StopOutlining());
				Assert.Equal(0, h.Get(() => root().Count));
				// Offsets 11 to 18 hold void F(), which is hidden as one folded node ending at 19.
				// The caret ends at offset 20, before the opening brace.
				Select(h, 11, 8);
				h.Run(() => h.App.HideSelection());
				Assert.Equal(new[] { 11, 19, 0 }, h.Get(() => new[] { root()[0].StartOffset, root()[0].EndOffset, root()[0].Expanded ? 1 : 0 }));
				Assert.Equal(20, h.Get(() => Ed(h).Caret.Offset));
				// Offset 12 is inside the hidden part, so StopHidingCurrent finds that part and
				// removes it.
				Select(h, 12, 0);
				h.Run(() => h.App.StopHidingCurrent());
				Assert.Equal(0, h.Get(() => root().Count));
				// Starting automatic outlining again builds one top-level node.
				h.Run(() => h.App.StartAutomation());
				Assert.Equal(1, h.Get(() => root().Count));
			}
		}
	}
}
