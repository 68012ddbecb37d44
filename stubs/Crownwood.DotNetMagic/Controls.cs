// Stand-in for Crownwood.DotNetMagic's controls (commercial, not served by any registry): tab
// control, status bar, tool bar and button, built on the matching Windows Forms controls.
using System;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls.Command;
using Crownwood.DotNetMagic.Menus;

namespace Crownwood.DotNetMagic.Controls {
	public class ButtonWithStyle : Button {
	}

	public enum VisualAppearance { MultiDocument }

	public delegate void SelectTabHandler(TabControl sender, TabPage oldPage, TabPage newPage);

	public class TabControl : System.Windows.Forms.TabControl {
		TabPage _last;
		bool _changing;

		public TabControl() {
			TabPages = new PageCollection(this);
		}

		public event SelectTabHandler SelectionChanged;
		public new PageCollection TabPages { get; private set; }
		public new TabPage SelectedTab { get { return (TabPage)base.SelectedTab; } }
		public new VisualAppearance Appearance { get; set; }
		public PopupMenu ContextPopupMenu { get; set; }

		// Runs a change to the pages, then reports the selection once, whether it moved or not.
		internal void ChangePages(Action change) {
			_changing = true;
			try {
				change();
			} finally {
				_changing = false;
			}
			RaiseSelectionChanged();
		}

		void RaiseSelectionChanged() {
			TabPage old = _last;
			_last = SelectedTab;
			if (SelectionChanged != null) SelectionChanged(this, old, _last);
		}

		protected override void OnSelectedIndexChanged(EventArgs e) {
			base.OnSelectedIndexChanged(e);
			if (!_changing && SelectedTab != _last) RaiseSelectionChanged();
		}

		// A right-click on a tab selects it and shows the context menu.
		protected override void OnMouseUp(MouseEventArgs e) {
			base.OnMouseUp(e);
			if (e.Button != MouseButtons.Right || ContextPopupMenu == null) return;
			for (int i = 0; i < TabCount; i++)
				if (GetTabRect(i).Contains(e.Location)) {
					SelectedIndex = i;
					ContextPopupMenu.TrackPopup(PointToScreen(e.Location));
					return;
				}
		}
	}

	public class PageCollection {
		readonly TabControl _tab;
		readonly System.Windows.Forms.TabControl.TabPageCollection _pages;

		internal PageCollection(TabControl tab) {
			_tab = tab;
			_pages = ((System.Windows.Forms.TabControl)tab).TabPages;
		}

		public int Count { get { return _pages.Count; } }
		public TabPage this[int index] { get { return (TabPage)_pages[index]; } }

		public void Add(TabPage page) {
			_tab.ChangePages(() => _pages.Add(page));
		}

		// The selected page hands the selection to a neighbour first; Mono's TabControl would keep
		// the next page hidden.
		public void Remove(TabPage page) {
			_tab.ChangePages(() => {
				int index = _pages.IndexOf(page);
				if (page == _tab.SelectedTab && _pages.Count > 1)
					_tab.SelectedIndex = index + 1 < _pages.Count ? index + 1 : index - 1;
				_pages.Remove(page);
			});
		}

		public void Clear() {
			_tab.ChangePages(() => _pages.Clear());
		}
	}

	public class TabPage : System.Windows.Forms.TabPage {
		public string Title {
			get { return Text; }
			set { Text = value; }
		}

		public bool Selected {
			set {
				System.Windows.Forms.TabControl tab = Parent as System.Windows.Forms.TabControl;
				if (value && tab != null) tab.SelectedTab = this;
			}
		}
	}

	public class StatusBarControl : StatusBar {
		public StatusBarControl() {
			ShowPanels = true;
		}

		public StatusBarPanelCollection StatusPanels { get { return Panels; } }
	}

	public class StatusPanel : StatusBarPanel {
		public int RequestedWidth { set { Width = value; } }
		public StatusBarPanelAutoSize AutoSizing { set { AutoSize = value; } }

		public new StringAlignment Alignment {
			set {
				base.Alignment = value == StringAlignment.Near ? HorizontalAlignment.Left
					: value == StringAlignment.Center ? HorizontalAlignment.Center : HorizontalAlignment.Right;
			}
		}
	}

	public class ToolControl : ToolStrip {
		public ToolControl() {
			Commands = new CommandCollection(Items);
		}

		public CommandCollection Commands { get; private set; }
	}

	public class CommandCollection {
		readonly ToolStripItemCollection _items;

		internal CommandCollection(ToolStripItemCollection items) {
			_items = items;
		}

		public void AddRange(CommandBase[] commands) {
			foreach (CommandBase c in commands) _items.Add(c.Item);
		}
	}
}

namespace Crownwood.DotNetMagic.Controls.Command {
	public class CommandBase {
		internal ToolStripItem Item;
	}

	public class SeparatorCommand : CommandBase {
		public SeparatorCommand() {
			Item = new ToolStripSeparator();
		}
	}

	public class ButtonCommand : CommandBase {
		public ButtonCommand(Image image, string text, object unused, EventHandler click) {
			Item = new ToolStripButton(text, image, click);
		}

		public string Tooltip { set { Item.ToolTipText = value; } }
		public bool Enabled { set { Item.Enabled = value; } }
	}
}
