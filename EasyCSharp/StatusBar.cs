/*
 * Builds a status bar docked at the bottom with three panels: a cursor position panel 200 wide, a
 * file path panel that takes the leftover width, and a date panel 150 wide. Other code writes the
 * cursor and path text through the two string properties. The date text is set once at
 * construction.
 */
namespace EasyCSharp
{
	using System;
	using System.Resources;
	using System.Drawing;
	using System.Windows.Forms;
	using Crownwood.DotNetMagic.Controls;

	/// <summary>
	/// 状态栏
	/// </summary>
	public class StatusBar:StatusBarControl
	{
		/// <summary>
		/// 显示当前光标位置的状态栏
		/// </summary>
		private StatusPanel _LnAndCol;
		/// <summary>
		/// 显示当前选中文件路径的状态栏
		/// </summary>
		private StatusPanel _FilePath;
		/// <summary>
		/// 显示当前日期的状态栏
		/// </summary>
		private StatusPanel _Date;

		#region 初始化

		/// <summary>
		/// 初始化
		/// </summary>
		private void Init()
		{
			#region 设置状态栏

			#region 光标位置信息
			
			_LnAndCol = new StatusPanel();
			
			_LnAndCol.RequestedWidth = 200;//要求宽度
			_LnAndCol.AutoSizing = StatusBarPanelAutoSize.None;//不自动调整宽度
			_LnAndCol.Alignment = StringAlignment.Center;//水平居中

			#endregion

			#region 文件路径信息

			_FilePath = new StatusPanel();

			_FilePath.AutoSizing = StatusBarPanelAutoSize.Spring;//自动设为行的剩余宽度

			#endregion

			#region 当前日期信息

			_Date = new StatusPanel();

			DateTime date = DateTime.Today;
			
			// The date is read once here and never refreshed. Month and day are not zero-padded,
			// so month 3 and day 5 print as -3-5 after the year.
			_Date.Text = "   "
					+ date.Year
					+ "-"
					+ date.Month
					+ "-"
					+ date.Day
					+ "    ";
			_Date.RequestedWidth = 150;//要求宽度
			_Date.AutoSizing = StatusBarPanelAutoSize.None;//不自动调整宽度
			_Date.Alignment = StringAlignment.Center;//水平居中

			#endregion

			// Panels appear in the order added, left to right, which puts the spring-sized path
			// panel between the two fixed ones.
			this.StatusPanels.Add(_LnAndCol);
			this.StatusPanels.Add(_FilePath);
			this.StatusPanels.Add(_Date);

			#endregion

			this.Dock = DockStyle.Bottom;
		}

		#endregion

		#region 构造器

		/// <summary>
		/// 构造器
		/// </summary>
		public StatusBar()
		{
			Init();
		}

		#endregion

		#region 属性

		/// <summary>
		/// 当前光标的位置，属性
		/// </summary>
		public string LnAndCol
		{
			get
			{
				return _LnAndCol.Text;
			}
			set
			{
				// Writes straight to the panel text. The bar keeps no separate copy of the value.
				_LnAndCol.Text = value;
			}
		}

		/// <summary>
		/// 文件路径，属性
		/// </summary>
		public string FilePath
		{
			get
			{
				return _FilePath.Text;
			}
			set
			{
				_FilePath.Text = value;
			}
		}

		#endregion
	}
}
