// Stand-in for Crownwood.DotNetMagic's docking manager (commercial, not served by any registry):
// each content is docked at an edge of the container, under a caption, beside a splitter.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;

namespace Crownwood.DotNetMagic.Docking {
	public enum State { DockRight, DockBottom }

	public class DockingManager {
		readonly ContainerControl _container;
		Control _inner, _outer;

		public DockingManager(ContainerControl container, VisualStyle style) {
			_container = container;
			Contents = new ContentCollection();
			container.ControlAdded += delegate { Arrange(); };
		}

		public ContentCollection Contents { get; private set; }

		public Control InnerControl {
			set {
				_inner = value;
				Arrange();
			}
		}

		public Control OuterControl {
			set {
				_outer = value;
				Arrange();
			}
		}

		public void AddContentWithState(Content content, State state) {
			content.DockAt(state == State.DockRight ? DockStyle.Right : DockStyle.Bottom);
			_container.Controls.Add(content.Splitter);
			_container.Controls.Add(content.Panel);
			ShowContent(content);
		}

		public void HideContent(Content content) {
			content.Show(false);
		}

		public void ShowContent(Content content) {
			content.Show(true);
		}

		// Windows Forms docks the last child first, so the order of the children is set to: the
		// inner control (docked last, filling what is left), then the contents, the latest docked
		// innermost, each after its splitter, then the outer control and everything else.
		void Arrange() {
			Control.ControlCollection children = _container.Controls;
			int index = 0;
			if (_inner != null && _inner.Parent == _container) children.SetChildIndex(_inner, index++);
			for (int i = Contents.List.Count - 1; i >= 0; i--) {
				Content c = Contents.List[i];
				if (c.Panel.Parent != _container) continue;
				children.SetChildIndex(c.Splitter, index++);
				children.SetChildIndex(c.Panel, index++);
			}
			if (_outer != null && _outer.Parent == _container) children.SetChildIndex(_outer, index);
		}
	}

	public class ContentCollection {
		internal readonly List<Content> List = new List<Content>();

		public Content Add(Control control, string title) {
			Content content = new Content(control, title);
			List.Add(content);
			return content;
		}

		public Content this[string title] { get { return List.Find(c => c.Title == title); } }
	}

	public class Content {
		internal readonly Panel Panel = new Panel();
		internal readonly Splitter Splitter = new Splitter();
		readonly Label _caption = new Label();

		internal Content(Control control, string title) {
			Title = title;
			_caption.Dock = DockStyle.Top;
			_caption.Height = 20;
			_caption.TextAlign = ContentAlignment.MiddleLeft;
			_caption.BackColor = SystemColors.ActiveCaption;
			_caption.ForeColor = SystemColors.ActiveCaptionText;
			control.Dock = DockStyle.Fill;
			Panel.Controls.Add(control);
			Panel.Controls.Add(_caption);
		}

		public string Title { get { return _caption.Text; } set { _caption.Text = value; } }
		public bool CaptionBar { set { _caption.Visible = value; } }
		public bool CloseButton { get; set; }
		public bool Visible { get; private set; }

		internal void DockAt(DockStyle edge) {
			Panel.Dock = Splitter.Dock = edge;
			if (edge == DockStyle.Right) Panel.Width = 220;
			else Panel.Height = 150;
		}

		internal void Show(bool visible) {
			Visible = Panel.Visible = Splitter.Visible = visible;
		}
	}
}
