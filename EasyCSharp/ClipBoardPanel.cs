/*
 * Keeps a history of clipboard text as a column of buttons under a Clear All button. Once Begin
 * starts the one-second timer, each tick reads the clipboard text and adds a button unless the
 * text is empty or matches the newest button. Clicking a button inserts its text into the editor
 * of the selected tab, and Clear All empties the list. The field num counts the buttons and sets
 * both the next button's position and which button the duplicate test reads.
 */
using System;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using System.Drawing;

namespace EasyCSharp
{
	// 剪贴板显示面板
	public class ClipBoardPanel : Panel
	{
		/// <summary>
		/// The constructor does not start it; Begin enables it, so no clipboard polling happens
		/// before that.
		/// </summary>
		private Timer timer;
		private Panel clearpanel, clippanel;
		private ButtonWithStyle bclear;
		private int num;
		private ToolTip tt;
		// 文本框选项页
		private TabControl _tab;

		public ClipBoardPanel(TabControl tab)
		{
			_tab = tab;
			timer = new Timer();
			timer.Interval = 1000;
			timer.Tick += new EventHandler(tick);
			clearpanel = new Panel();
			clippanel = new Panel();
			bclear = new ButtonWithStyle();
			bclear.Top = 0;
			bclear.Left = 0;
			bclear.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			bclear.Height = 30;
			bclear.Text = "Clear All";
			bclear.Click += new EventHandler(bclear_clear);
			bclear.Dock = DockStyle.Fill;
			clearpanel.Height = 30;
			clearpanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			clearpanel.Controls.Add(bclear);
			clippanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			clippanel.Left = 0;
			// Places the list just below the 30-pixel button strip.
			clippanel.Top = clearpanel.Height;
			clippanel.AutoScroll = true;
			this.Controls.Add(clearpanel);
			this.Controls.Add(clippanel);
			this.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.Dock = DockStyle.Fill;
			num = 0;
			tt = new ToolTip();
			tt.Active = true;
		}
		public void Begin() { timer.Enabled = true; }
		private void tick(object sender, EventArgs e)
		{
			// 每隔 1 秒钟将剪贴板中内容放入 buttons
			try
			{
				// Any exception while reading or adding, for example when no text can be read, is
				// swallowed, so that tick adds nothing.
				String text = (String)Clipboard.GetDataObject().GetData(DataFormats.Text, false);
				// Only the newest button is compared, so copying "a" twice adds one button, but
				// "a", "b", "a" adds three.
				if (text.Equals("") || (num != 0 && text.Equals(clippanel.Controls[num - 1].Text))) return;
				Button b = new Button();
				tt.SetToolTip(b, text);
				b.TextAlign = ContentAlignment.MiddleLeft;
				b.Text = text;
				b.Click += new EventHandler(insert);
				b.FlatStyle = FlatStyle.Flat;
				b.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
				// Buttons stack 20 pixels apart by count; the third (num 2) sits at Top 40.
				b.Top = num * 20;
				b.Height = 20;
				// Mono draws no text on a button this low unless its padding makes room.
				b.Padding = new Padding(0, -3, 0, -3);
				b.Width = clippanel.Width;
				clippanel.Controls.Add(b);
				num++;
			}
			catch { }
		}
		// 向 tab 插入选定文本
		private void insert(object sender, EventArgs e)
		{
			if (_tab.TabPages.Count != 0)
			{
				ActiproSoftware.SyntaxEditor.SyntaxEditor s = (_tab.SelectedTab as SuperTextBoxPage).editor;
				s.SelectedView.InsertText((sender as Button).Text);
			}
		}
		// 删除所有剪贴板信息
		private void bclear_clear(object sender, EventArgs e)
		{
			clippanel.Controls.Clear();
			// Resetting num puts the next button back at Top 0 and lets the duplicate test start
			// fresh.
			num = 0;
		}
	}
}
