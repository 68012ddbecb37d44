/*
 * Shows a context menu when the right mouse button is released over the project tree. It picks one
 * of three application menus by the selected node: file, ordinary directory, or anything else.
 * Before a menu opens, it sets that menu's flags from the file type, the shared file-and-directory
 * clipboard, and the project type.
 */
namespace EasyCSharp
{
	using System;
	using System.Resources;
	using System.Drawing;
	using System.Windows.Forms;
	using Crownwood.DotNetMagic.Controls;

	/// <summary>
	/// 项目浏览器中的树控件
	/// </summary>
	public class TreeControl:Crownwood.DotNetMagic.Controls.TreeControl
	{
		private ECSApplication _application;

		#region 列表快捷键菜单的显示
 
		/// <summary>
		/// 项目浏览器中右键项目文件或文件夹时弹出快捷键菜单
		/// </summary>
		/// <param name="sender">发送者</param>
		/// <param name="e">鼠标参数</param>
		private void MenuUp(object sender, MouseEventArgs e)
		{
			// Only right-button releases act. The menu follows SelectedNode, not a hit test at the
			// pointer.
			if(e.Button == MouseButtons.Right)
				if(this.SelectedNode is FileNode)
				{
					if((this.SelectedNode as FileNode).ProjectFileInfo.FileType == ProjectFileType.Code)
						_application.FilePopupMenuInfo.IsCode = true;
					else
						_application.FilePopupMenuInfo.IsCode = false;

					// Mouse coordinates are relative to the control, so they are converted to
					// screen coordinates for the popup.
					_application.FilePopupMenuInfo.TrackPopup(this.PointToScreen(new Point(e.X,e.Y)));
				}
				else if(this.SelectedNode is DirectoryNode && !(this.SelectedNode as DirectoryNode).IsProjectNode)
				{
					// Paste is offered whenever the clipboard flag is anything other than
					// EditType.No.
					if(_application.FileAndDirectoryClipBoardInfo.Flag == EditType.No)
						_application.DirectoryPopupMenuInfo.PasteEnabled = false;
					else
						_application.DirectoryPopupMenuInfo.PasteEnabled = true;
					_application.DirectoryPopupMenuInfo.TrackPopup(this.PointToScreen(new Point(e.X,e.Y)));
				}
				else
				{
					// This branch is reached by the project node and by any other node that is not
					// a file or an ordinary directory, including no selection at all. ProjectInfo
					// is read below, so a project must be open.
					if(_application.FileAndDirectoryClipBoardInfo.Flag == EditType.No)
						_application.ProjectPopupMenuInfo.PasteEnabled = false;
					else
						_application.ProjectPopupMenuInfo.PasteEnabled = true;

					if(_application.ProjectInfo.Type == ProjectType.Library)
						_application.ProjectPopupMenuInfo.DebugEnabled = false;
					else
						_application.ProjectPopupMenuInfo.DebugEnabled = true;

					_application.ProjectPopupMenuInfo.TrackPopup(this.PointToScreen(new Point(e.X,e.Y)));
				}
		}

		#endregion

		#region 构造器

		/// <summary>
		/// 构造器
		/// </summary>
		/// <param name="application">应用程序摘要</param>
		public TreeControl(ECSApplication application)
		{
			_application = application;
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(MenuUp);
		}

		#endregion
	}
}
