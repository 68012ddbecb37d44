// Stand-in for Crownwood.DotNetMagic's menus (commercial, not served by any registry): menu bar,
// menu commands and popup menus, built on Windows Forms' MenuStrip and ContextMenuStrip.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;

namespace Crownwood.DotNetMagic.Menus {
	public delegate void CommandHandler(MenuCommand item);

	public class MenuCommand {
		internal readonly ToolStripItem Item;
		internal MenuCommand Parent;
		bool _enabled = true;
		Shortcut _shortcut;

		public MenuCommand(string text) {
			if (text == "-") {
				Item = new ToolStripSeparator();
				return;
			}
			ToolStripMenuItem item = new ToolStripMenuItem(text);
			Item = item;
			MenuCommands = new MenuCommandCollection(item.DropDownItems, this);
			item.DropDownOpening += delegate { OnPopupStart(); };
			item.Click += delegate { if (Click != null) Click(this, EventArgs.Empty); };
		}

		public event EventHandler Click;
		public event CommandHandler PopupStart;
		public MenuCommandCollection MenuCommands { get; private set; }
		public Image Image { set { Item.Image = value; } }
		// Mono does not lay out its strip again when an item hidden from the start comes back.
		public bool Visible {
			set {
				Item.Available = value;
				if (Item.Owner != null) Item.Owner.PerformLayout();
			}
		}
		public bool Checked { set { ((ToolStripMenuItem)Item).Checked = value; } }

		public bool Enabled { set { Item.Enabled = _enabled = value; } }

		public Shortcut Shortcut {
			set {
				_shortcut = value;
				((ToolStripMenuItem)Item).ShortcutKeyDisplayString = new KeysConverter().ConvertToString((Keys)value);
			}
		}

		internal void OnPopupStart() {
			if (PopupStart != null) PopupStart(this);
		}

		// Brings the enabled states up to date as if the menus holding this command were opened,
		// then clicks it if it and all its parents are shown and enabled.
		internal void PerformShortcut() {
			if (Parent != null) Parent.OnPopupStartChain();
			for (MenuCommand c = this; c != null; c = c.Parent)
				if (!c._enabled || !c.Item.Available) return;
			if (Click != null) Click(this, EventArgs.Empty);
		}

		void OnPopupStartChain() {
			if (Parent != null) Parent.OnPopupStartChain();
			OnPopupStart();
		}

		internal MenuCommand Find(Keys keys) {
			if (_shortcut != Shortcut.None && (Keys)_shortcut == keys) return this;
			return MenuCommands == null ? null : MenuCommands.Find(keys);
		}
	}

	public class MenuCommandCollection : Collection<MenuCommand> {
		readonly ToolStripItemCollection _items;
		readonly MenuCommand _parent;

		internal MenuCommandCollection(ToolStripItemCollection items, MenuCommand parent) {
			_items = items;
			_parent = parent;
		}

		public void AddRange(MenuCommand[] commands) {
			foreach (MenuCommand c in commands) Add(c);
		}

		protected override void InsertItem(int index, MenuCommand command) {
			base.InsertItem(index, command);
			command.Parent = _parent;
			_items.Insert(index, command.Item);
		}

		internal MenuCommand Find(Keys keys) {
			foreach (MenuCommand c in this) {
				MenuCommand found = c.Find(keys);
				if (found != null) return found;
			}
			return null;
		}
	}

	public class MenuControl : MenuStrip, IMessageFilter {
		public MenuControl() {
			MenuCommands = new MenuCommandCollection(Items, null);
			Application.AddMessageFilter(this);
		}

		public MenuCommandCollection MenuCommands { get; private set; }
		public VisualStyle Style { get; set; }

		// Shortcut keys work while any control of this menu's window has the focus, whether or not
		// their command is on screen.
		bool IMessageFilter.PreFilterMessage(ref Message m) {
			if (m.Msg != 0x100 && m.Msg != 0x104) return false;
			Control target = Control.FromChildHandle(m.HWnd);
			Form form = FindForm();
			// Mono leaves the keys with a control that is gone after a dialog or the last page closes:
			// they are this window's while no dialog is open.
			if (target == null) {
				foreach (Form f in Application.OpenForms)
					if (f.Modal) return false;
				target = form;
			}
			if (form == null || target == null || target.FindForm() != form) return false;
			MenuCommand c = MenuCommands.Find((Keys)(int)m.WParam | Control.ModifierKeys);
			if (c == null) return false;
			c.PerformShortcut();
			return true;
		}

		protected override void Dispose(bool disposing) {
			Application.RemoveMessageFilter(this);
			base.Dispose(disposing);
		}
	}

	public class PopupMenu : IDisposable, IMessageFilter {
		readonly ContextMenuStrip _strip = new ContextMenuStrip();

		public PopupMenu() {
			MenuCommands = new MenuCommandCollection(_strip.Items, null);
		}

		public MenuCommandCollection MenuCommands { get; private set; }

		// Shows the menu at a screen point and returns once it has closed. The control that got
		// the mouse button keeps the mouse until the event that calls this returns, which would
		// hide the clicks from the menu, so it lets go first.
		public void TrackPopup(Point screenPos) {
			foreach (Form form in Application.OpenForms) ReleaseCapture(form);
			Application.AddMessageFilter(this);
			_strip.Show(screenPos);
			while (_strip.Visible) {
				Application.DoEvents();
				Thread.Sleep(10);
			}
			Application.RemoveMessageFilter(this);
		}

		static void ReleaseCapture(Control control) {
			control.Capture = false;
			foreach (Control child in control.Controls) ReleaseCapture(child);
		}

		// While the loop above runs, Mono leaves closing the menu to it: Escape or a mouse button
		// pressed outside the menu closes it.
		bool IMessageFilter.PreFilterMessage(ref Message m) {
			if (!_strip.Visible) return false;
			bool escape = m.Msg == 0x100 && (Keys)(int)m.WParam == Keys.Escape;
			bool outside = (m.Msg == 0x201 || m.Msg == 0x204 || m.Msg == 0x207)
				&& !(Control.FromHandle(m.HWnd) is ToolStripDropDown);
			if (escape || outside) _strip.Close();
			return escape;
		}

		public void Dispose() {
			_strip.Dispose();
		}
	}
}
