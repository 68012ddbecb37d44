// Stand-in for ActiproSoftware.SyntaxEditor (commercial, not served by any registry): the find/replace and go-to-line dialogs.
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace ActiproSoftware.SyntaxEditor {
	public class FindReplaceOptions {
		internal string findText = "", replaceText = "";
		internal bool matchCase, matchWholeWord;
	}

	public class FindReplaceForm : Form {
		SyntaxEditor ed;
		FindReplaceOptions o;
		TextBox find, replace;
		CheckBox matchCase, wholeWord;

		public FindReplaceForm(Form owner, SyntaxEditor editor, FindReplaceOptions options) {
			ed = editor;
			o = options;
			Owner = owner;
			Text = "Find and Replace";
			DialogSetup(this, 420, 150);
			AddLabel(this, "Find what:", 10, 14);
			find = Add(this, new TextBox { Text = o.findText }, 100, 10, 200);
			AddLabel(this, "Replace with:", 10, 44);
			replace = Add(this, new TextBox { Text = o.replaceText }, 100, 40, 200);
			matchCase = Add(this, new CheckBox { Text = "Match case", Checked = o.matchCase }, 10, 74, 140);
			wholeWord = Add(this, new CheckBox { Text = "Match whole word", Checked = o.matchWholeWord }, 10, 100, 160);
			AcceptButton = AddButton(this, "Find Next", 310, 8, delegate { FindNext(); });
			AddButton(this, "Replace", 310, 38, delegate { Replace(); });
			AddButton(this, "Replace All", 310, 68, delegate { ReplaceAll(); });
			CancelButton = AddButton(this, "Close", 310, 98, delegate { Close(); });
		}

		Regex Pattern() {
			o.findText = find.Text;
			o.replaceText = replace.Text;
			o.matchCase = matchCase.Checked;
			o.matchWholeWord = wholeWord.Checked;
			string w = o.matchWholeWord ? @"(?<!\w)" : "", e = o.matchWholeWord ? @"(?!\w)" : "";
			// Builds the search only from the escaped literal text plus the case and whole-word
			// choices. SyntaxEditor's own find dialog can also search with regular expressions and
			// wildcards, which this stub cannot.
			return o.findText.Length == 0 ? null : new Regex(w + Regex.Escape(o.findText) + e, o.matchCase ? RegexOptions.None : RegexOptions.IgnoreCase);
		}

		// From the caret to the end, then from the top.
		bool FindNext() {
			Regex r = Pattern();
			if (r == null) return false;
			string t = ed.Document.Text;
			Match m = r.Match(t, ed.Caret.Offset);
			if (!m.Success) m = r.Match(t);
			if (!m.Success) {
				MessageBox.Show(this, "The text \"" + o.findText + "\" was not found.", Text);
				return false;
			}
			ed.Select(m.Index, m.Length);
			return true;
		}

		void Replace() {
			Regex r = Pattern();
			if (r == null) return;
			Selection s = ed.SelectedView.Selection;
			Match m = r.Match(ed.Document.Text, s.FirstOffset);
			if (m.Success && m.Index == s.FirstOffset && m.Length == s.Length) ed.SelectedView.InsertText(o.replaceText);
			FindNext();
		}

		void ReplaceAll() {
			Regex r = Pattern();
			if (r == null) return;
			string t = ed.Document.Text;
			int n = r.Matches(t).Count;
			if (n > 0) ed.Document.Edit(r.Replace(t, o.replaceText.Replace("$", "$$")));
			MessageBox.Show(this, n + " occurrence(s) replaced.", Text);
		}

		internal static void DialogSetup(Form f, int width, int height) {
			f.ClientSize = new Size(width, height);
			f.FormBorderStyle = FormBorderStyle.FixedDialog;
			f.MaximizeBox = f.MinimizeBox = f.ShowInTaskbar = false;
			f.StartPosition = FormStartPosition.CenterParent;
		}

		internal static T Add<T>(Form f, T c, int x, int y, int width) where T : Control {
			c.SetBounds(x, y, width, c.Height);
			f.Controls.Add(c);
			return c;
		}

		internal static void AddLabel(Form f, string text, int x, int y) { Add(f, new Label { Text = text, AutoSize = true }, x, y, 0); }

		internal static Button AddButton(Form f, string text, int x, int y, EventHandler click) {
			Button b = Add(f, new Button { Text = text }, x, y, 100);
			b.Click += click;
			return b;
		}
	}

	public class GoToLineForm : Form {
		public GoToLineForm(SyntaxEditor editor) {
			int lines = editor.Document.LineOf(editor.Document.Text.Length) + 1;
			Text = "Go To Line";
			FindReplaceForm.DialogSetup(this, 260, 80);
			FindReplaceForm.AddLabel(this, "Line number (1 - " + lines + "):", 10, 10);
			TextBox number = FindReplaceForm.Add(this, new TextBox { Text = (editor.Document.LineOf(editor.Caret.Offset) + 1).ToString() }, 10, 30, 120);
			AcceptButton = FindReplaceForm.AddButton(this, "OK", 150, 8, delegate {
				int line;
				if (!int.TryParse(number.Text.Trim(), out line) || line < 1 || line > lines) {
					MessageBox.Show(this, "Enter a line number from 1 to " + lines + ".", Text);
					return;
				}
				editor.Select(editor.Document.OffsetOfLine(line - 1), 0);
				DialogResult = DialogResult.OK;
			});
			CancelButton = FindReplaceForm.AddButton(this, "Cancel", 150, 40, delegate { DialogResult = DialogResult.Cancel; });
		}
	}
}
