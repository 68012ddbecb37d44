// Stand-in for ActiproSoftware.SyntaxEditor (commercial, not served by any registry): the editor control, a RichTextBox with a narrow indicator margin, that raises the typing, token, paste and selection events.
using System;
using System.Collections;
using System.Drawing;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace ActiproSoftware.SyntaxEditor {
	/// <summary>
	/// Hosts the document's RichTextBox beside an indicator margin and turns the box's key, mouse,
	/// drop and selection events into this control's events. A typed character passes through
	/// KeyTyping, auto-replace, smart indent and triggers around Document.Replace. Resting the
	/// mouse on a character for half a second raises TokenMouseHover. A selection change recomputes
	/// the line and the tab-expanded column before raising SelectionChanged.
	/// </summary>
	public class SyntaxEditor : Control {
		static ImageList images;
		Document document;
		Label hoverTip;
		internal Panel margin = new Panel();
		System.Windows.Forms.Timer hover = new System.Windows.Forms.Timer();
		Point hoverPoint;
		int hoverIndex = -1, selStart = -1, selLength = -1, caretLine = -1;
		bool highlight;

		public SyntaxEditor() {
			margin.Width = 16;
			margin.Dock = DockStyle.Left;
			margin.BackColor = SystemColors.ControlLight;
			margin.MouseDown += delegate { if (IndicatorMarginClick != null) IndicatorMarginClick(this, new IndicatorMarginClickEventArgs()); };
			margin.Paint += PaintMargin;
			Controls.Add(margin);
			Font = new Font(FontFamily.GenericMonospace, 10f);
			hoverTip = MakeTip();
			hover.Interval = 500;
			hover.Tick += HoverTick;
			SelectedView = new EditorView(this);
			Caret = new Caret(this);
			IntelliPrompt = new IntelliPrompt(this);
			Document = new Document();
		}

		public static ImageList ReflectionImageList { get { return images ?? (images = IntelliPrompt.MakeImages()); } }

		public Document Document {
			get { return document; }
			set {
				if (document != null) {
					Controls.Remove(document.box);
					document.editor = null;
				}
				document = value;
				value.editor = this;
				value.box.Dock = DockStyle.Fill;
				value.box.Font = Font;
				value.box.ContextMenu = ContextMenu;
				Controls.Add(value.box);
				value.box.BringToFront();
				selStart = -1;
			}
		}

		public EditorView SelectedView { get; private set; }
		public Caret Caret { get; private set; }
		public IntelliPrompt IntelliPrompt { get; private set; }
		/// <summary>
		/// This value is only stored here, and no line numbers are ever drawn. The library, by
		/// contrast, shows a line number margin when it is true.
		/// </summary>
		public bool LineNumberMarginVisible { get; set; }
		/// <summary>
		/// This value is only stored here, and the view is never split. The library, by contrast,
		/// divides the editor into panes by this setting.
		/// </summary>
		public SyntaxEditorSplitType SplitType { get; set; }
		public IndentType IndentType { get; set; }

		public bool CurrentLineHighlightingVisible {
			get { return highlight; }
			set { highlight = value; document.box.Invalidate(); }
		}

		public void RefreshOutlining() { document.Outlining.Refresh(); }
		public void RefreshOutlining(int start, int end) { document.Outlining.Refresh(); }

		public event PasteDragDropEventHandler PasteDragDrop;
		public event KeyTypingEventHandler KeyTyping;
		public event TokenMouseEventHandler TokenMouseHover;
		public event TokenMouseEventHandler TokenMouseDown;
		public event SyntaxLanguageEventHandler DocumentSyntaxLanguageLoaded;
		public event SyntaxLanguageEventHandler DocumentSyntaxLanguageLoading;
		public event SmartIndentEventHandler SmartIndent;
		public event IndicatorMarginClickEventHandler IndicatorMarginClick;
		/// <summary>
		/// Added handlers are dropped here, so this event never fires. The library, by contrast,
		/// raises it while an incremental search runs.
		/// </summary>
		public event IncrementalSearchEventHandler IncrementalSearch { add {} remove {} }
		public event TriggerEventHandler Trigger;
		public event SelectionEventHandler SelectionChanged;

		protected override void OnFontChanged(EventArgs e) {
			base.OnFontChanged(e);
			if (document != null) document.box.Font = Font;
		}

		protected override void OnContextMenuChanged(EventArgs e) {
			base.OnContextMenuChanged(e);
			document.box.ContextMenu = ContextMenu;
		}

		protected override void OnInvalidated(InvalidateEventArgs e) {
			base.OnInvalidated(e);
			margin.Invalidate();
		}

		// Bookmarks as bars (grey when not navigable), breakpoints as red dots, on the first line of each.
		void PaintMargin(object sender, PaintEventArgs e) {
			Box b = document.box;
			foreach (Indicator i in document.indicators) {
				int y = b.GetPositionFromCharIndex(document.OffsetOfLine(i.FirstLine(document))).Y;
				if (i is BookmarkIndicator) e.Graphics.FillRectangle(i.CanNavigateTo ? Brushes.SteelBlue : Brushes.Silver, 3, y + 1, 10, b.Font.Height - 2);
				else e.Graphics.FillEllipse(i is BreakpointIndicator ? Brushes.Firebrick : Brushes.Gold, 3, y + 2, 10, 10);
			}
		}

		protected override void OnGotFocus(EventArgs e) {
			base.OnGotFocus(e);
			document.box.Focus();
		}

		internal void RaiseLanguage(bool loading, SyntaxLanguage language) {
			SyntaxLanguageEventHandler h = loading ? DocumentSyntaxLanguageLoading : DocumentSyntaxLanguageLoaded;
			if (h != null) h(this, new SyntaxLanguageEventArgs(language));
		}

		internal void Select(int start, int length) {
			document.box.Select(start, length);
			document.box.ScrollToCaret();
			SelectionMoved();
		}

		// A typed character, before it goes in: KeyTyping, auto-replace, smart indent on Enter, then the language's triggers.
		internal bool Typed(char c, Keys keys) {
			if (c < ' ' && c != '\t' && c != '\r') return false;
			KeyTypingEventArgs a = new KeyTypingEventArgs(c, keys);
			if (KeyTyping != null) KeyTyping(this, a);
			if (a.Cancel) return true;
			Document d = document;
			int at = SelectedView.Selection.FirstOffset, length = SelectedView.Selection.Length;
			bool word = Document.IsWord(c);
			if (!word && length == 0) at = AutoReplace(at);
			if (c == '\r') {
				string t = d.Text;
				int level = 0, spaces = 0;
				for (int i = d.LineStart(at); i < at && (t[i] == ' ' || t[i] == '\t'); i++)
					if (t[i] == '\t' || ++spaces % 4 == 0) level++;
				SmartIndentEventArgs s = new SmartIndentEventArgs(level);
				if (SmartIndent != null && IndentType == IndentType.Smart) SmartIndent(this, s);
				d.Replace(at, length, "\n" + new string('\t', Math.Max(0, s.IndentAmount)));
			} else d.Replace(at, length, c.ToString(), word);
			if (c == ')') IntelliPrompt.InfoTip.Hide();
			foreach (Trigger t in d.Language.triggers)
				if (t.character == c && (t.inKeys.Length == 0 || Array.IndexOf(t.inKeys, d.TokenAt(at).Key) >= 0) && Trigger != null) Trigger(this, new TriggerEventArgs(t));
			return true;
		}

		int AutoReplace(int at) {
			string t = document.Text;
			int w = at;
			while (w > 0 && Document.IsWord(t[w - 1])) w--;
			string word = t.Substring(w, at - w);
			foreach (AutoReplaceEntry e in document.Language.AutoReplace)
				if (w < at && e.find == word) {
					document.Replace(w, at - w, e.replace);
					return w + e.replace.Length;
				}
			return at;
		}

		internal bool CommandKey(Keys k) {
			IntelliPromptMemberList list = IntelliPrompt.MemberList;
			if (list.Visible)
				switch (k) {
					case Keys.Up: case Keys.Down: case Keys.PageUp: case Keys.PageDown: list.Move(k); return true;
					case Keys.Enter: case Keys.Tab: list.Commit(); return true;
					case Keys.Escape: list.Close(); return true;
				}
			switch (k) {
				case Keys.Escape: return IntelliPrompt.InfoTip.Hide();
				case Keys.Tab: return Typed('\t', k);
				case Keys.Control | Keys.Z: document.UndoRedo.Undo(); return true;
				case Keys.Control | Keys.Y: document.UndoRedo.Redo(); return true;
				case Keys.Control | Keys.C: case Keys.Control | Keys.Insert: SelectedView.CopyToClipboard(); return true;
				case Keys.Control | Keys.X: case Keys.Shift | Keys.Delete: SelectedView.CutToClipboard(); return true;
				case Keys.Control | Keys.V: case Keys.Shift | Keys.Insert: SelectedView.PasteFromClipboard(); return true;
			}
			return false;
		}

		internal void Paste(IDataObject data, PasteDragDropSource source) {
			if (data == null) return;
			PasteDragDropEventArgs a = new PasteDragDropEventArgs(data, source, data.GetData(DataFormats.UnicodeText) as string ?? data.GetData(DataFormats.Text) as string ?? "");
			if (PasteDragDrop != null) PasteDragDrop(this, a);
			if (!string.IsNullOrEmpty(a.Text)) SelectedView.InsertText(a.Text.Replace("\r\n", "\n"));
		}

		internal void SelectionMoved() {
			Box b = document.box;
			int length = SelectedView.Selection.Length;
			if (b.SelectionStart == selStart && length == selLength) return;
			selStart = b.SelectionStart;
			selLength = length;
			string t = document.Text;
			int caret = selStart + selLength, line = document.LineOf(caret), start = document.LineStart(caret), column = 0;
			for (int i = start; i < caret; i++) column = t[i] == '\t' ? column / 8 * 8 + 8 : column + 1;
			IntelliPrompt.CaretMoved(caret);
			if (highlight && line != caretLine) b.Invalidate();
			caretLine = line;
			if (SelectionChanged != null) SelectionChanged(this, new SelectionEventArgs(new Position(line + 1, caret - start + 1), column + 1));
		}

		internal void PaintHighlight() {
			if (!highlight) return;
			Box b = document.box;
			Point p = b.GetPositionFromCharIndex(document.LineStart(Caret.Offset));
			using (Graphics g = b.CreateGraphics())
				g.DrawRectangle(Pens.Goldenrod, 0, p.Y, b.ClientSize.Width - 1, b.Font.Height);
		}

		int CharAt(Point p) {
			Box b = document.box;
			string t = document.Text;
			int i = b.GetCharIndexFromPosition(p);
			for (int j = Math.Max(0, i - 1); j <= i && j < t.Length; j++) {
				Point a = b.GetPositionFromCharIndex(j), z = b.GetPositionFromCharIndex(j + 1);
				if (t[j] != '\n' && z.Y == a.Y && p.X >= a.X && p.X < z.X && p.Y >= a.Y && p.Y < a.Y + b.Font.Height) return j;
			}
			return -1;
		}

		internal void MouseMoved(Point p) {
			int i = CharAt(p);
			if (i == hoverIndex) return;
			hoverIndex = i;
			hoverPoint = p;
			hoverTip.Visible = false;
			hover.Stop();
			if (i >= 0) hover.Start();
		}

		void HoverTick(object sender, EventArgs e) {
			hover.Stop();
			if (hoverIndex < 0 || hoverIndex >= document.Text.Length) return;
			TokenMouseEventArgs a = new TokenMouseEventArgs(document.TokenAt(hoverIndex), MouseButtons.None, hoverPoint.X, hoverPoint.Y);
			if (TokenMouseHover != null) TokenMouseHover(this, a);
			if (!string.IsNullOrEmpty(a.ToolTipText)) ShowTip(hoverTip, a.ToolTipText, new Rectangle(hoverPoint.X + document.box.Left, hoverPoint.Y + document.box.Top, 0, 20), false);
		}

		internal bool TokenMouseDownAt(Point p, MouseButtons button) {
			hoverTip.Visible = false;
			int i = CharAt(p);
			if (i < 0 || TokenMouseDown == null) return false;
			TokenMouseEventArgs a = new TokenMouseEventArgs(document.TokenAt(i), button, p.X, p.Y);
			TokenMouseDown(this, a);
			return a.Cancel;
		}

		internal void BoxMouseUp(MouseEventArgs e) {
			SelectionMoved();
			OnMouseUp(new MouseEventArgs(e.Button, e.Clicks, e.X + document.box.Left, e.Y + document.box.Top, e.Delta));
		}

		internal Label MakeTip() {
			Label l = new Label();
			l.UseMnemonic = false;
			l.BorderStyle = BorderStyle.FixedSingle;
			l.BackColor = SystemColors.Info;
			l.ForeColor = SystemColors.InfoText;
			l.Visible = false;
			l.VisibleChanged += Uncovered;
			Controls.Add(l);
			return l;
		}

		// Mono draws nothing again where a tip or the member list was once it is hidden: the text is drawn anew.
		internal void Uncovered(object sender, EventArgs e) {
			if (!((Control)sender).Visible) document.box.Invalidate();
		}

		// Shows markup (<b>, <br/>, entities) as plain text, wrapped at 500 pixels, below the anchor, or above it when there is no room below; with right, beside it when there is room.
		internal void ShowTip(Label l, string markup, Rectangle anchor, bool right) {
			l.Text = WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(markup, @"<br\s*/?>", "\n"), "<[^>]*>", ""));
			l.Size = TextRenderer.MeasureText(l.Text, l.Font, new Size(496, 0), TextFormatFlags.WordBreak) + new Size(6, 4);
			l.Location = Place(l.Size, anchor, right);
			l.Visible = true;
			l.BringToFront();
		}

		internal Point Place(Size s, Rectangle anchor, bool right) {
			if (right && anchor.Right + 2 + s.Width <= Width) return new Point(anchor.Right + 2, anchor.Top);
			return new Point(Math.Max(0, Math.Min(anchor.Left, Width - s.Width)), anchor.Bottom + 2 + s.Height <= Height ? anchor.Bottom + 2 : Math.Max(0, anchor.Top - s.Height - 2));
		}

		// The line box of the character at offset, in the editor's coordinates.
		internal Rectangle LineAt(int offset) {
			Box b = document.box;
			Point p = b.GetPositionFromCharIndex(offset);
			return new Rectangle(p.X + b.Left, p.Y + b.Top, 0, b.Font.Height);
		}
	}

	internal class Box : RichTextBox {
		internal Document document;
		internal int busy;
		Keys keyData;

		// Mono gives a click no keyboard focus back once a dialog has closed.
		protected override void OnMouseDown(MouseEventArgs e) { if (!Focused) Focus(); base.OnMouseDown(e); }

		class NoKerning : Hashtable { public override void Add(object key, object value) {} }

		// Mono counts each tab twice on a line once its font is marked as kerned (any tab after text marks it): no font gets marked.
		static Box() {
			Type line = typeof(RichTextBox).Assembly.GetType("System.Windows.Forms.Line");
			if (line == null) return;
			RuntimeHelpers.RunClassConstructor(line.TypeHandle);
			line.GetField("kerning_fonts", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new NoKerning());
		}

		public Box() {
			WordWrap = false;
			AcceptsTab = true;
			DetectUrls = false;
			HideSelection = false;
			AllowDrop = true;
			BorderStyle = BorderStyle.None;
		}

		SyntaxEditor Ed { get { return document.editor; } }

		protected override void OnTextChanged(EventArgs e) {
			base.OnTextChanged(e);
			if (busy == 0) document.Changed(false);
		}

		protected override void OnVScroll(EventArgs e) {
			base.OnVScroll(e);
			document.Marks();
		}

		protected override void OnSelectionChanged(EventArgs e) {
			base.OnSelectionChanged(e);
			if (busy == 0 && Ed != null) Ed.SelectionMoved();
		}

		protected override void OnKeyDown(KeyEventArgs e) {
			keyData = e.KeyData;
			base.OnKeyDown(e);
		}

		protected override void OnKeyUp(KeyEventArgs e) {
			base.OnKeyUp(e);
			if (Ed != null) Ed.SelectionMoved();
		}

		protected override void OnKeyPress(KeyPressEventArgs e) {
			base.OnKeyPress(e);
			if (!e.Handled && Ed != null) e.Handled = Ed.Typed(e.KeyChar, keyData);
		}

		protected override bool ProcessCmdKey(ref Message m, Keys k) { return Ed != null && Ed.CommandKey(k) || base.ProcessCmdKey(ref m, k); }

		protected override void OnMouseMove(MouseEventArgs e) {
			base.OnMouseMove(e);
			if (Ed != null) Ed.MouseMoved(e.Location);
		}

		protected override void OnMouseLeave(EventArgs e) {
			base.OnMouseLeave(e);
			if (Ed != null) Ed.MouseMoved(new Point(-1, -1));
		}

		protected override void OnMouseUp(MouseEventArgs e) {
			base.OnMouseUp(e);
			if (Ed != null) Ed.BoxMouseUp(e);
		}

		protected override void OnDragEnter(DragEventArgs e) {
			e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) || e.Data.GetDataPresent(DataFormats.Text) ? DragDropEffects.Copy : DragDropEffects.None;
		}

		protected override void OnDragDrop(DragEventArgs e) {
			if (Ed == null) return;
			Ed.Select(GetCharIndexFromPosition(PointToClient(new Point(e.X, e.Y))), 0);
			Ed.Paste(e.Data, PasteDragDropSource.DragDrop);
		}

		protected override void WndProc(ref Message m) {
			long l = (long)m.LParam;
			if ((m.Msg == 0x201 || m.Msg == 0x204 || m.Msg == 0x207) && Ed != null
				&& Ed.TokenMouseDownAt(new Point((short)l, (short)(l >> 16)), m.Msg == 0x201 ? MouseButtons.Left : m.Msg == 0x204 ? MouseButtons.Right : MouseButtons.Middle)) return;
			base.WndProc(ref m);
			if (m.Msg == 0xF && Ed != null) Ed.PaintHighlight();
		}
	}
}
