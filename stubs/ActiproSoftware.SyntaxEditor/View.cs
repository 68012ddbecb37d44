// Stand-in for ActiproSoftware.SyntaxEditor (commercial, not served by any registry): the editor's view, selection, caret and the line edits (indent, comment, casing).
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ActiproSoftware.SyntaxEditor {
	/// <summary>
	/// Makes every edit through Document.Replace on the box's selection. Line edits take each line
	/// the selection touches, rewrite it through a function and select the result. Indicator
	/// navigation jumps to the next or previous navigable mark of a name and wraps round at either
	/// end. The caret is the selection's end.
	/// </summary>
	public class EditorView {
		SyntaxEditor ed;
		internal EditorView(SyntaxEditor editor) { ed = editor; Selection = new Selection(editor); }

		Document Doc { get { return ed.Document; } }
		public Selection Selection { get; private set; }
		public DocumentLine CurrentDocumentLine { get { return new DocumentLine(new IndicatorCollection(Doc, Doc.LineOf(ed.Caret.Offset))); } }

		public void InsertText(string text) { Doc.Replace(Selection.FirstOffset, Selection.Length, text); }

		public void CopyToClipboard() {
			if (Selection.Length > 0) Clipboard.SetText(Doc.GetSubstring(Selection.FirstOffset, Selection.Length).Replace("\n", Environment.NewLine));
		}

		public void CutToClipboard() {
			if (Selection.Length == 0) return;
			CopyToClipboard();
			InsertText("");
		}

		public void PasteFromClipboard() { ed.Paste(Clipboard.GetDataObject(), PasteDragDropSource.Paste); }

		public void Delete() {
			if (Selection.Length > 0) InsertText("");
			else if (Selection.FirstOffset < Doc.Text.Length) Doc.Replace(Selection.FirstOffset, 1, "");
		}

		public void Indent() { EditLines(l => "\t" + l); }
		public void Outdent() { EditLines(l => l.StartsWith("\t") ? l.Substring(1) : l.Substring(Math.Min(4, l.Length - l.TrimStart(' ').Length))); }
		public void CommentLines(string prefix) { EditLines(l => prefix + l); }

		public void UncommentLines(string prefix) {
			EditLines(l => {
				int i = l.Length - l.TrimStart().Length;
				return string.CompareOrdinal(l, i, prefix, 0, prefix.Length) == 0 ? l.Remove(i, prefix.Length) : l;
			});
		}

		// Rewrites each line the selection touches and selects the result.
		void EditLines(Func<string, string> edit) {
			int first = Doc.LineStart(Selection.FirstOffset), end = Selection.EndOffset;
			if (Selection.Length > 0 && end > first && Doc.Text[end - 1] == '\n') end--;
			end = Doc.LineEnd(end);
			string[] lines = Doc.GetSubstring(first, end - first).Split('\n');
			for (int i = 0; i < lines.Length; i++) lines[i] = edit(lines[i]);
			string block = string.Join("\n", lines);
			Doc.Replace(first, end - first, block);
			ed.Select(first, block.Length);
		}

		public void ChangeCharacterCasing(CharacterCasing casing) {
			int start = Selection.FirstOffset, length = Selection.Length;
			string s = Doc.GetSubstring(start, length);
			Doc.Replace(start, length, casing == CharacterCasing.Upper ? s.ToUpper() : casing == CharacterCasing.Lower ? s.ToLower() : s);
			ed.Select(start, length);
		}

		public void GotoNextLineIndicator(string name) { GotoLineIndicator(name, true); }
		public void GotoPreviousLineIndicator(string name) { GotoLineIndicator(name, false); }

		void GotoLineIndicator(string name, bool next) {
			List<int> lines = new List<int>();
			foreach (Indicator n in Doc.indicators)
				if (n.name == name && n.CanNavigateTo) lines.Add(n.FirstLine(Doc));
			if (lines.Count == 0) return;
			lines.Sort();
			int here = Doc.LineOf(ed.Caret.Offset), i = next ? lines.FindIndex(l => l > here) : lines.FindLastIndex(l => l < here);
			ed.Select(Doc.OffsetOfLine(lines[i >= 0 ? i : next ? 0 : lines.Count - 1]), 0);
		}

		public OutliningNode CreateOutliningNodeFromSelection(OutliningNode parent) {
			if (Doc.Outlining.Mode != OutliningMode.Manual || Selection.Length == 0) return null;
			OutliningNode root = Doc.Outlining.RootNode, n = new OutliningNode(Selection.FirstOffset, Selection.EndOffset);
			(parent ?? root.FindNodeRecursive(n.StartOffset) ?? root).Add(n);
			return n;
		}
	}

	public class Selection {
		SyntaxEditor ed;
		internal Selection(SyntaxEditor editor) { ed = editor; }
		Box B { get { return ed.Document.box; } }

		public void SelectAll() { ed.Select(0, ed.Document.Text.Length); }
		// Mono's RichTextBox counts each line end twice in SelectionLength.
		public int Length { get { return B.SelectedText.Length; } }
		public int FirstOffset { get { return B.SelectionStart; } }
		public int EndOffset { get { return B.SelectionStart + Length; } }

		public int StartOffset {
			get { return B.SelectionStart; }
			set { ed.Select(Math.Min(Math.Max(value, 0), ed.Document.Text.Length), 0); }
		}

		public Position FirstPosition {
			get {
				Document d = ed.Document;
				return new Position(d.LineOf(FirstOffset), FirstOffset - d.LineStart(FirstOffset));
			}
		}
	}

	public class Position {
		internal Position(int line, int character) { Line = line; Character = character; }
		public int Line { get; private set; }
		public int Character { get; private set; }
	}

	public class DocumentLine {
		internal DocumentLine(IndicatorCollection indicators) { Indicators = indicators; }
		public IndicatorCollection Indicators { get; private set; }
	}

	public class Caret {
		SyntaxEditor ed;
		internal Caret(SyntaxEditor editor) { ed = editor; }
		public int Offset { get { return ed.SelectedView.Selection.EndOffset; } }
	}
}
