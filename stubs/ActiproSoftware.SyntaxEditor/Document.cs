// Stand-in for ActiproSoftware.SyntaxEditor (commercial, not served by any registry): the document, its text kept in a RichTextBox, undo/redo, files and exports.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;

namespace ActiproSoftware.SyntaxEditor {
	public class Document {
		internal readonly Box box = new Box();
		internal readonly List<Indicator> indicators = new List<Indicator>();
		internal SyntaxEditor editor;
		internal int version;
		string text, last = "";
		List<Token> tokens;
		int tokenVersion = -1;

		public Document() {
			box.document = this;
			Language = new SyntaxLanguage("PlainText");
			Outlining = new DocumentOutlining(this);
			UndoRedo = new UndoRedo(this);
			Indicators = new IndicatorCollection(this, -1);
			Tokens = new TokenCollection(this);
		}

		public event DocumentModificationEventHandler TextChanged;
		public string Text { get { return text ?? (text = box.Text); } }
		public bool LineModificationMarkingEnabled { get; set; }
		public DocumentOutlining Outlining { get; private set; }
		public UndoRedo UndoRedo { get; private set; }
		public IndicatorCollection Indicators { get; private set; }
		public SyntaxLanguage Language { get; private set; }
		public TokenCollection Tokens { get; private set; }

		public void LoadFile(string path) {
			box.busy++;
			box.Text = File.ReadAllText(path).Replace("\r\n", "\n").Replace('\r', '\n');
			box.busy--;
			indicators.Clear();
			Changed(false);
			UndoRedo.Clear();
		}

		public void SaveFile(string path, LineEndStyle style) { File.WriteAllText(path, Text.Replace("\n", Eol(style))); }

		/// <summary>
		/// The HtmlExportType argument is ignored, and the page holds the text uncoloured in one
		/// pre block, whereas SyntaxEditor's HTML export keeps the syntax highlighting.
		/// </summary>
		public void SaveFileAsHtml(string path, HtmlExportType type, LineEndStyle style) {
			string page = "<html>\n<head>\n<title>" + WebUtility.HtmlEncode(Path.GetFileNameWithoutExtension(path)) + "</title>\n<style>.code { font-family: monospace; }</style>\n</head>\n<body>\n<pre class=\"code\">"
				+ WebUtility.HtmlEncode(Text) + "</pre>\n</body>\n</html>\n";
			File.WriteAllText(path, page.Replace("\n", Eol(style)));
		}

		/// <summary>
		/// Writes the text in one font with no colours, whereas SyntaxEditor's RTF export keeps the
		/// syntax highlighting.
		/// </summary>
		public void SaveFileAsRtf(string path, Font font, LineEndStyle style) {
			StringBuilder b = new StringBuilder(@"{\rtf1\ansi\deff0{\fonttbl{\f0\fmodern " + font.Name + @";}}" + Eol(style) + @"\f0\fs" + (int)Math.Round(font.SizeInPoints * 2) + (font.Bold ? @"\b" : "") + (font.Italic ? @"\i" : "") + " ");
			foreach (char c in Text)
				if (c == '\n') b.Append(@"\par" + Eol(style));
				else if (c == '\t') b.Append(@"\tab ");
				else if (c == '\\' || c == '{' || c == '}') b.Append('\\').Append(c);
				else if (c > 127) b.Append(@"\u" + (short)c + "?");
				else b.Append(c);
			File.WriteAllText(path, b.Append("}").Append(Eol(style)).ToString(), Encoding.ASCII);
		}

		static string Eol(LineEndStyle style) { return style == LineEndStyle.Newline ? "\n" : "\r\n"; }

		public void LoadLanguageFromXml(string path, int index) {
			SyntaxLanguage l = SyntaxLanguage.Load(path, index);
			if (editor != null) editor.RaiseLanguage(true, l);
			Language = l;
			tokenVersion = -1;
			if (editor != null) editor.RaiseLanguage(false, l);
		}

		public TextStream GetTextStream(int offset) { return new TextStream(this, offset); }
		public TokenStream GetTokenStream(int index) { return new TokenStream(this, index < TokenList.Count ? TokenList[index].start : Text.Length); }
		public string GetSubstring(int offset, int length) { return Text.Substring(offset, length); }
		public string GetTokenText(Token token) { return Text.Substring(token.start, token.Length); }

		public ActiproSoftware.Drawing.Range GetWordRange(int offset) {
			string t = Text;
			int a = offset, b = offset;
			if (offset >= t.Length) return new ActiproSoftware.Drawing.Range(offset, offset);
			if (IsWord(t[offset])) {
				while (a > 0 && IsWord(t[a - 1])) a--;
				while (b < t.Length && IsWord(t[b])) b++;
			} else if (t[offset] == ' ' || t[offset] == '\t') {
				while (a > 0 && (t[a - 1] == ' ' || t[a - 1] == '\t')) a--;
				while (b < t.Length && (t[b] == ' ' || t[b] == '\t')) b++;
			} else b++;
			return new ActiproSoftware.Drawing.Range(a, b);
		}

		internal static bool IsWord(char c) { return char.IsLetterOrDigit(c) || c == '_'; }

		internal List<Token> TokenList {
			get {
				if (tokenVersion != version) {
					tokens = Language.Tokenize(Text);
					tokenVersion = version;
				}
				return tokens;
			}
		}

		// Index of the token holding offset; the count of tokens past the end.
		internal int TokenIndex(int offset) {
			List<Token> l = TokenList;
			int lo = 0, hi = l.Count;
			while (lo < hi) {
				int m = (lo + hi) / 2;
				if (l[m].start + l[m].Length <= offset) lo = m + 1; else hi = m;
			}
			return lo;
		}

		internal Token TokenAt(int offset) {
			int i = TokenIndex(offset);
			return i < TokenList.Count ? TokenList[i] : new Token("DefaultToken", Text.Length, 0, Language);
		}

		internal int LineOf(int offset) {
			string t = Text;
			int n = 0;
			for (int i = Math.Min(offset, t.Length) - 1; i >= 0; i--) if (t[i] == '\n') n++;
			return n;
		}

		internal int LineStart(int offset) { return offset <= 0 ? 0 : Text.LastIndexOf('\n', Math.Min(offset, Text.Length) - 1) + 1; }

		internal int LineEnd(int offset) {
			int i = Text.IndexOf('\n', offset);
			return i < 0 ? Text.Length : i;
		}

		internal int OffsetOfLine(int line) {
			int o = 0;
			for (; line > 0 && o >= 0; line--) o = Text.IndexOf('\n', o) + 1;
			return Math.Max(o, 0);
		}

		internal void Replace(int start, int length, string s, bool typing = false) {
			box.busy++;
			box.Select(start, length);
			box.SelectedText = s;
			box.Select(start + s.Length, 0);
			box.busy--;
			Changed(typing);
		}

		// Replaces only the part of the text that differs from s.
		internal void Edit(string s) {
			string t = Text;
			int p = 0, e = 0, n = Math.Min(t.Length, s.Length);
			while (p < n && t[p] == s[p]) p++;
			while (e < n - p && t[t.Length - 1 - e] == s[s.Length - 1 - e]) e++;
			Replace(p, t.Length - p - e, s.Substring(p, s.Length - p - e));
		}

		internal void Changed(bool typing) {
			text = null;
			string now = Text;
			if (now == last) return;
			int p = 0, e = 0, n = Math.Min(now.Length, last.Length);
			while (p < n && now[p] == last[p]) p++;
			while (e < n - p && now[now.Length - 1 - e] == last[last.Length - 1 - e]) e++;
			string removed = last.Substring(p, last.Length - p - e), inserted = now.Substring(p, now.Length - p - e);
			UndoRedo.Record(p, removed, inserted, typing);
			int line = LineOf(p), lines = Count(inserted) - Count(removed), delta = inserted.Length - removed.Length;
			Outlining.Shift(p, removed.Length, delta);
			foreach (Indicator i in indicators)
				if (i.line < 0 && i.offset >= p + removed.Length) i.offset += delta;
				else if (i.line > line) i.line = Math.Max(line, i.line + lines);
			last = now;
			version++;
			Marks();
			if (TextChanged != null) TextChanged(this, new DocumentModificationEventArgs());
			if (editor != null) editor.SelectionMoved();
		}

		internal void Marks() { if (editor != null) editor.margin.Invalidate(); }

		static int Count(string s) {
			int n = 0;
			foreach (char c in s) if (c == '\n') n++;
			return n;
		}
	}

	public class UndoRedo {
		class Step { public int start; public string removed, inserted; }
		Document doc;
		List<Step> undo = new List<Step>(), redo = new List<Step>();
		bool busy, lastTyping;
		internal UndoRedo(Document doc) { this.doc = doc; }

		public bool CanUndo { get { return undo.Count > 0; } }
		public bool CanRedo { get { return redo.Count > 0; } }
		public void Undo() { Move(undo, redo, true); }
		public void Redo() { Move(redo, undo, false); }

		void Move(List<Step> from, List<Step> to, bool back) {
			if (from.Count == 0) return;
			Step s = from[from.Count - 1];
			from.RemoveAt(from.Count - 1);
			to.Add(s);
			busy = true;
			doc.Replace(s.start, (back ? s.inserted : s.removed).Length, back ? s.removed : s.inserted);
			busy = false;
			lastTyping = false;
		}

		internal void Record(int start, string removed, string inserted, bool typing) {
			if (busy) return;
			redo.Clear();
			Step l = undo.Count > 0 ? undo[undo.Count - 1] : null;
			if (typing && lastTyping && removed.Length == 0 && l != null && l.start + l.inserted.Length == start) l.inserted += inserted;
			else undo.Add(new Step { start = start, removed = removed, inserted = inserted });
			lastTyping = typing;
		}

		internal void Clear() { undo.Clear(); redo.Clear(); }
	}
}
