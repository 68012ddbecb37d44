// Stand-in for ActiproSoftware.SyntaxEditor (commercial, not served by any registry): bookmark and breakpoint indicators kept on lines and ranges (drawn in the editor's margin).
using System.Collections.Generic;

namespace ActiproSoftware.SyntaxEditor {
	public class Indicator {
		internal string name;
		internal int line = -1, offset, length;
		internal Indicator(string name) { this.name = name; CanNavigateTo = true; }
		public bool CanNavigateTo { get; set; }
		internal virtual void Added(Document d) {}
		internal int FirstLine(Document d) { return line >= 0 ? line : d.LineOf(offset); }
		internal bool OnLine(Document d, int l) { return line >= 0 ? line == l : d.LineOf(offset) <= l && l <= d.LineOf(offset + length); }
	}

	public class BookmarkIndicator : Indicator {
		public const string DefaultName = "Bookmark";
		public BookmarkIndicator() : base(DefaultName) {}
	}

	public class BreakpointIndicator : Indicator {
		public const string DefaultName = "Breakpoint";
		public BreakpointIndicator() : base(DefaultName) {}
	}

	public class DisappearingIndicator : Indicator {
		int milliseconds;
		public DisappearingIndicator(int milliseconds) : base("Disappearing") { this.milliseconds = milliseconds; }
		internal override void Added(Document d) {
			System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
			t.Interval = milliseconds;
			t.Tick += delegate { t.Dispose(); d.indicators.Remove(this); d.Marks(); };
			t.Start();
		}
	}

	// The document's indicators, or only those on one line (line >= 0).
	public class IndicatorCollection {
		Document doc;
		int line;
		internal IndicatorCollection(Document doc, int line) { this.doc = doc; this.line = line; }

		List<Indicator> Items { get { return line < 0 ? doc.indicators : doc.indicators.FindAll(i => i.OnLine(doc, line)); } }

		public void Add(Indicator indicator, int line) {
			indicator.line = line;
			Add(indicator);
		}

		public void Add(Indicator indicator, int offset, int length) {
			indicator.offset = offset;
			indicator.length = length;
			Add(indicator);
		}

		void Add(Indicator indicator) {
			doc.indicators.Add(indicator);
			indicator.Added(doc);
			doc.Marks();
		}

		public bool Contains(string name) { return IndexOf(name) >= 0; }
		public int IndexOf(string name) { return Items.FindIndex(i => i.name == name); }
		public Indicator this[int index] { get { return Items[index]; } }
		public void Clear() { Clear(null); }
		public void Clear(string name) {
			foreach (Indicator i in Items.FindAll(i => name == null || i.name == name)) doc.indicators.Remove(i);
			doc.Marks();
		}
	}
}
