// Stand-in for ActiproSoftware.SyntaxEditor (commercial, not served by any registry): event delegates, their arguments and the enums the program names.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace ActiproSoftware.SyntaxEditor {
	public delegate void DocumentModificationEventHandler(object sender, DocumentModificationEventArgs e);
	public delegate void PasteDragDropEventHandler(object sender, PasteDragDropEventArgs e);
	public delegate void KeyTypingEventHandler(object sender, KeyTypingEventArgs e);
	public delegate void TokenMouseEventHandler(object sender, TokenMouseEventArgs e);
	public delegate void SyntaxLanguageEventHandler(object sender, SyntaxLanguageEventArgs e);
	public delegate void SmartIndentEventHandler(object sender, SmartIndentEventArgs e);
	public delegate void IndicatorMarginClickEventHandler(object sender, IndicatorMarginClickEventArgs e);
	public delegate void IncrementalSearchEventHandler(object sender, IncrementalSearchEventArgs e);
	public delegate void TriggerEventHandler(object sender, TriggerEventArgs e);
	public delegate void SelectionEventHandler(object sender, SelectionEventArgs e);

	/// <summary>
	/// DocumentModificationEventArgs carries nothing in this stub, while SyntaxEditor's version
	/// describes the modification that was made.
	/// </summary>
	public class DocumentModificationEventArgs : EventArgs {}
	public class IndicatorMarginClickEventArgs : EventArgs {}
	public class IncrementalSearchEventArgs : EventArgs {}

	public class PasteDragDropEventArgs : EventArgs {
		internal PasteDragDropEventArgs(IDataObject data, PasteDragDropSource source, string text) { DataObject = data; Source = source; Text = text; }
		public IDataObject DataObject { get; private set; }
		public PasteDragDropSource Source { get; private set; }
		public string Text { get; set; }
	}

	public class KeyTypingEventArgs : CancelEventArgs {
		internal KeyTypingEventArgs(char keyChar, Keys keyData) { KeyChar = keyChar; KeyData = keyData; }
		public char KeyChar { get; private set; }
		public Keys KeyData { get; private set; }
	}

	public class TokenMouseEventArgs : MouseEventArgs {
		internal TokenMouseEventArgs(Token token, MouseButtons button, int x, int y) : base(button, 1, x, y, 0) { Token = token; }
		public Token Token { get; private set; }
		public bool Cancel { get; set; }
		public string ToolTipText { get; set; }
	}

	public class SyntaxLanguageEventArgs : EventArgs {
		internal SyntaxLanguageEventArgs(SyntaxLanguage language) { Language = language; }
		public SyntaxLanguage Language { get; private set; }
	}

	public class SmartIndentEventArgs : EventArgs {
		internal SmartIndentEventArgs(int amount) { IndentAmount = amount; }
		public int IndentAmount { get; set; }
	}

	public class TriggerEventArgs : EventArgs {
		internal TriggerEventArgs(Trigger trigger) { Trigger = trigger; }
		public Trigger Trigger { get; private set; }
	}

	public class SelectionEventArgs : EventArgs {
		internal SelectionEventArgs(Position display, int column) { DisplayPosition = display; DisplayCharacterColumn = column; }
		public Position DisplayPosition { get; private set; }
		public int DisplayCharacterColumn { get; private set; }
	}

	public enum LineEndStyle { Windows, WindowsCRLF, Newline }
	public enum HtmlExportType { ClassBased }
	public enum SyntaxEditorSplitType { None }
	public enum IndentType { Smart }
	public enum PasteDragDropSource { Paste, DragDrop }
	public enum OutliningMode { None, Manual, Automatic }
	[Flags] public enum IntelliPromptTypeMemberFlags { InheritedMembers = 1, NestedTypeMembers = 2, StaticMembers = 4, PublicMembers = 8 }
	[Flags] public enum IntelliPromptNamespaceAndTypeFlags { ListReferencedMembers = 1, ListReferenceNamespaces = 2, ListReferenceTypes = 4 }
}

namespace ActiproSoftware.Drawing {
	public class Range {
		public Range(int start, int end) { Min = Math.Min(start, end); Max = Math.Max(start, end); }
		public int Min { get; private set; }
		public int Max { get; private set; }
	}
}
