// Stand-in for ActiproSoftware.SyntaxEditor (commercial, not served by any registry): the outlining model ({ } blocks in automatic mode, selections in manual mode); no folding is drawn.
using System.Collections.Generic;

namespace ActiproSoftware.SyntaxEditor {
	/// <summary>
	/// Keeps a tree of outlining nodes. In automatic mode the tree is rebuilt from brace tokens
	/// whenever the document version changes, and each node keeps its expanded flag by start
	/// offset. In manual mode nodes come only from selections, and edits shift their offsets.
	/// </summary>
	public class DocumentOutlining {
		Document doc;
		OutliningMode mode;
		OutliningNode root = new OutliningNode(0, 0);
		int built = -1;
		internal DocumentOutlining(Document doc) { this.doc = doc; }

		public OutliningMode Mode {
			get { return mode; }
			set { mode = value; built = -1; if (value == OutliningMode.None) Clear(); }
		}

		public OutliningNode RootNode {
			get {
				if (mode == OutliningMode.Automatic && built != doc.version) Build();
				return root;
			}
		}

		public void Clear() { root.nodes.Clear(); }

		public void Remove(OutliningNode node, bool removeChildren) {
			OutliningNode p = node.parent;
			int i = p.nodes.IndexOf(node);
			p.nodes.RemoveAt(i);
			if (!removeChildren) {
				foreach (OutliningNode c in node.nodes) c.parent = p;
				p.nodes.InsertRange(i, node.nodes);
			}
		}

		internal void Refresh() { built = -1; }

		// Moves the nodes after an edit at offset that replaced removed characters by removed + delta.
		internal void Shift(int offset, int removed, int delta) { root.Shift(offset + removed, delta); }

		void Build() {
			Dictionary<int, bool> expanded = new Dictionary<int, bool>();
			root.Collect(expanded);
			root.nodes.Clear();
			Stack<OutliningNode> open = new Stack<OutliningNode>();
			open.Push(root);
			foreach (Token t in doc.TokenList)
				if (t.Key == "OpenCurlyBraceToken") {
					OutliningNode n = new OutliningNode(t.start, doc.Text.Length);
					bool x;
					n.Expanded = !expanded.TryGetValue(t.start, out x) || x;
					open.Peek().Add(n);
					open.Push(n);
				} else if (t.Key == "CloseCurlyBraceToken" && open.Count > 1)
					open.Pop().EndOffset = t.start + 1;
			built = doc.version;
		}
	}

	public class OutliningNode {
		internal List<OutliningNode> nodes = new List<OutliningNode>();
		internal OutliningNode parent;
		internal OutliningNode(int start, int end) { StartOffset = start; EndOffset = end; Expanded = true; }

		public int StartOffset { get; internal set; }
		public int EndOffset { get; internal set; }
		public bool Expanded { get; set; }
		public int Count { get { return nodes.Count; } }
		public OutliningNode this[int index] { get { return nodes[index]; } }

		public OutliningNode FindNodeRecursive(int offset) {
			foreach (OutliningNode n in nodes)
				if (n.StartOffset <= offset && offset < n.EndOffset) return n.FindNodeRecursive(offset) ?? n;
			return null;
		}

		public void ToggleExpansion() { Expanded = !Expanded; }
		public void CollapseDescendants() { SetAll(false); }
		public void ExpandDescendants() { SetAll(true); }

		void SetAll(bool value) {
			foreach (OutliningNode n in nodes) {
				n.Expanded = value;
				n.SetAll(value);
			}
		}

		internal void Add(OutliningNode n) {
			n.parent = this;
			int i = nodes.FindIndex(c => c.StartOffset > n.StartOffset);
			nodes.Insert(i < 0 ? nodes.Count : i, n);
		}

		internal void Shift(int from, int delta) {
			foreach (OutliningNode n in nodes) {
				if (n.StartOffset >= from) n.StartOffset += delta;
				if (n.EndOffset >= from) n.EndOffset += delta;
				n.Shift(from, delta);
			}
		}

		internal void Collect(Dictionary<int, bool> expanded) {
			foreach (OutliningNode n in nodes) {
				expanded[n.StartOffset] = n.Expanded;
				n.Collect(expanded);
			}
		}
	}
}
