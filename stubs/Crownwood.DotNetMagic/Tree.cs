// Stand-in for Crownwood.DotNetMagic's tree control (commercial, not served by any registry),
// built on Windows Forms' TreeView: nodes carry their own image and can be renamed in place.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Controls {
	public delegate void NodeEventHandler(TreeControl tc, NodeEventArgs e);

	public class NodeEventArgs : EventArgs {
	}

	public class TreeControl : TreeView {
		readonly List<Image> _images = new List<Image>();
		bool _autoEdit;

		public TreeControl() {
			ImageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit };
			Nodes = new NodeCollection(base.Nodes);
		}

		public new event NodeEventHandler AfterSelect;
		public new NodeCollection Nodes { get; private set; }
		public new Node SelectedNode { get { return (Node)base.SelectedNode; } }

		public bool AutoEdit {
			set { LabelEdit = _autoEdit = value; }
		}

		internal int ImageIndexOf(Image image) {
			if (image == null) return -1;
			int index = _images.IndexOf(image);
			if (index >= 0) return index;
			_images.Add(image);
			ImageList.Images.Add(image);
			return _images.Count - 1;
		}

		protected override void OnAfterSelect(TreeViewEventArgs e) {
			base.OnAfterSelect(e);
			if (AfterSelect != null) AfterSelect(this, new NodeEventArgs());
		}

		// A right-click selects the node under the mouse, so MouseUp handlers find it selected.
		protected override void OnMouseDown(MouseEventArgs e) {
			TreeNode node = GetNodeAt(e.X, e.Y);
			if (e.Button == MouseButtons.Right && node != null) base.SelectedNode = node;
			base.OnMouseDown(e);
		}

		protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e) {
			base.OnAfterLabelEdit(e);
			LabelEdit = _autoEdit;
			Node node = (Node)e.Node;
			if (e.CancelEdit || e.Label == null || e.Label == node.Text) return;
			node.Text = e.Label;
			node.OnTextChanged();
		}
	}

	public class NodeCollection {
		readonly TreeNodeCollection _nodes;

		internal NodeCollection(TreeNodeCollection nodes) {
			_nodes = nodes;
		}

		public int Count { get { return _nodes.Count; } }
		public Node this[int index] { get { return (Node)_nodes[index]; } }

		public void Add(Node node) {
			_nodes.Add(node);
			node.ShowImages();
		}

		public void Remove(Node node) {
			_nodes.Remove(node);
		}

		public void Clear() {
			_nodes.Clear();
		}
	}

	public class Node : TreeNode {
		Image _image;

		public event EventHandler TextChanged;
		public new NodeCollection Nodes { get { return new NodeCollection(base.Nodes); } }

		// The collection that holds this node: its parent's nodes, or the tree's for a top node.
		public NodeCollection ParentNodes {
			get {
				if (Parent != null) return ((Node)Parent).Nodes;
				return TreeView == null ? null : ((TreeControl)TreeView).Nodes;
			}
		}

		public Image Image {
			get { return _image; }
			set {
				_image = value;
				ShowImages();
			}
		}

		// Edits the label in place even when the tree does not allow editing by itself.
		public new void BeginEdit() {
			TreeView.LabelEdit = true;
			base.BeginEdit();
		}

		internal void OnTextChanged() {
			if (TextChanged != null) TextChanged(this, EventArgs.Empty);
		}

		// Images are kept by the tree, so they are handed to it once the node is in one.
		internal void ShowImages() {
			TreeControl tree = TreeView as TreeControl;
			if (tree == null) return;
			ImageIndex = SelectedImageIndex = tree.ImageIndexOf(_image);
			foreach (Node child in base.Nodes) child.ShowImages();
		}
	}
}
