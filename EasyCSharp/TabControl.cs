/*
 * Keeps one editor page per open code file and reacts to application-wide file events. On
 * construction it subscribes to the close, close-all, save, save-all, add and open-from-project
 * events, and to its own tab selection change. A leading '*' in a page title marks unsaved changes
 * and brings up a save prompt before closing. After each save the handlers read the application's
 * SaveOK flag to decide whether to go on. Selection changes push the selected file's path, cursor
 * position and window title to the status bar and main form.
 */
namespace EasyCSharp
{
	using System;
	using System.Resources;
	using System.Windows.Forms;
	using Crownwood.DotNetMagic.Controls;

	/// <summary>
	/// 标签栏
	/// </summary>
	public class TabControl:Crownwood.DotNetMagic.Controls.TabControl
	{
		/// <summary>
		/// 应用程序摘要
		/// </summary>
		private ECSApplication _application;
		
		#region 消息反馈功能

		#region 文件的打开及创建和管理

		#region 文件关闭

		/// <summary>
		/// 关闭文件
		/// </summary>
		/// <param name="sender">发送者</param>
		/// <param name="e">事件参数</param>
		private void c_CloseFile(object sender,EventArgs e)
		{
			// The sender of CloseFileEvent must be the page itself, because this cast throws for
			// any other sender.
			SuperTextBoxPage page = (SuperTextBoxPage)sender;
			Close(page);
		}

		#endregion

		#region 关闭所有文件

		/// <summary>
		/// 关闭所有文件
		/// </summary>
		/// <param name="sender">发送者</param>
		/// <param name="e">事件参数</param>
		private void c_CloseAllFiles(object sender,EventArgs e)
		{
			bool flag = true;
			// Prompts for each dirty page in turn. A page that saves is removed and i steps back,
			// so the next page, now at the same index, is not skipped. With pages A*, B, C*,
			// saving A moves B to index 0 and i returns to 0.
			for(int i = 0;i < this.TabPages.Count;i ++)
				if(this.TabPages[i].Title[0] == '*')
				{
					DialogResult result = MessageBox.Show("'" + this.TabPages[i].Title.Remove(0,1) + "'" + " has changed. Would you like to save it?","Close",MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button1);
					if(result == DialogResult.Yes)
					{
						(this.TabPages[i] as SuperTextBoxPage).SaveFile();
						// A failed save clears flag, which keeps every remaining page open after
						// the loop.
						if(!_application.SaveOK)
							flag = false;
						else
						{
							this.TabPages.Remove(this.TabPages[i]);
							i --;
						}
					}
				}

			// Runs only when no save failed. It also closes pages whose prompt was answered No,
			// and their edits are not saved.
			if(flag)
				this.TabPages.Clear();

		}

		#endregion

		#region 节省代码

		/// <summary>
		/// 节省代码
		/// </summary>
		/// <param name="page">页面</param>
		private void Close(SuperTextBoxPage page)
		{
			// A leading '*' marks unsaved changes; the page is removed on No, or on Yes once the
			// save went through.
			if(page.Title[0] == '*')
			{
				// Remove(0,1) drops the '*' so the prompt shows the bare name. The title must not
				// be empty, because its first character is read.
				DialogResult result = MessageBox.Show("'" + page.Title.Remove(0,1) + "'" + " has changed. Would you like to save it?","Close",MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button1);
				if(result == DialogResult.Yes)
				{
					page.SaveFile();
					if(!_application.SaveOK)
						return;
				}
			}
			this.TabPages.Remove(page);
		}

		#endregion

		#region 文件保存

		/// <summary>
		/// 文件保存事件
		/// </summary>
		/// <param name="sender">发送者</param>
		/// <param name="e">事件参数</param>
		private void c_SaveFile(object sender,EventArgs e)
		{
			SuperTextBoxPage page=(SuperTextBoxPage)sender;
			page.SaveFile();

			// The path panel is updated only after a successful save. The path and name are joined
			// directly, with no separator added.
			if(_application.SaveOK)
				_application.StatusBarInfo.FilePath = page.ProjectFileInfo.FilePath + page.ProjectFileInfo.FileName;
		}
		
		#endregion

		#region 保存所有文件

		/// <summary>
		/// 保存所有文件
		/// </summary>
		/// <param name="sender">发送者</param>
		/// <param name="e">事件参数</param>
		private void c_SaveAllFiles(object sender,EventArgs e)
		{
			// SaveAllOK is only ever lowered here, never raised, so it reports a failed page only
			// if it was true before the event. Every page is still saved after a failure.
			for(int i = 0;i < this.TabPages.Count;i ++)
			{
				(this.TabPages[i] as SuperTextBoxPage).SaveFile();
				if(_application.SaveAllOK && !_application.SaveOK)
					_application.SaveAllOK = false;
			}
 		}
		
		#endregion

		#region 切换选项标签

		/// <summary>
		/// TabPage变化事件
		/// </summary>
		/// <param name="sender">发送者</param>
		/// <param name="oldPage">旧页面</param>
		/// <param name="newPage">新页面</param>
		private void _HaveTab(Crownwood.DotNetMagic.Controls.TabControl sender,Crownwood.DotNetMagic.Controls.TabPage oldPage,Crownwood.DotNetMagic.Controls.TabPage newPage)
		{
			// Runs on every selection change, including when the last page closes, which is why
			// the zero-page branch resets the path and the title.
			if(_application.TabControlInfo.TabPages.Count != 0)
			{
				if((_application.TabControlInfo.SelectedTab as SuperTextBoxPage).HasFile)
				{
					ProjectFile pf = (_application.TabControlInfo.SelectedTab as SuperTextBoxPage).ProjectFileInfo;
					_application.StatusBarInfo.FilePath = pf.FilePath + pf.FileName;
				}
				else
					_application.StatusBarInfo.FilePath = "";

				// Taken off first, so a page selected again does not get the handler twice.
				(_application.TabControlInfo.SelectedTab as SuperTextBoxPage).editor.SelectionChanged -= new ActiproSoftware.SyntaxEditor.SelectionEventHandler(editor_SelectionChanged);
				(_application.TabControlInfo.SelectedTab as SuperTextBoxPage).editor.SelectionChanged += new ActiproSoftware.SyntaxEditor.SelectionEventHandler(editor_SelectionChanged);

				// The window title follows the selected page only when no project is open. With a
				// project open, the main form text is left as it is.
				if(_application.ProjectInfo == null)
					_application.MainFormInfo.Text = "EasyCharp 2.0 - [" + _application.TabControlInfo.SelectedTab.Title + "]";
			}
			else
			{
				_application.StatusBarInfo.FilePath = "";
				if(_application.ProjectInfo == null)
					_application.MainFormInfo.Text = "EasyCharp 2.0 ";
			}
		}

		/// <summary>
		/// 当前光标改变事件
		/// </summary>
		/// <param name="sender">发送者</param>
		/// <param name="e">事件参数</param>
		private void editor_SelectionChanged(object sender, ActiproSoftware.SyntaxEditor.SelectionEventArgs e)
		{
			_application.StatusBarInfo.LnAndCol = "Ln " + e.DisplayPosition.Line + "   \tCol " + e.DisplayCharacterColumn + "   \tCh " + e.DisplayPosition.Character;
		}

		#endregion

		#endregion

		#region 添加并打开文件

		/// <summary>
		/// 添加并打开文件事件
		/// </summary>
		/// <param name="sender">发送者</param>
		/// <param name="e">事件参数</param>
		private void c_AddNewFile(object sender,EventArgs e)
		{
			ProjectFile pf = (ProjectFile)sender;
			OpenFile(pf);
		}

		#endregion

		#region 打开文件

		#region 打开文件方法

		/// <summary>
		/// 打开文件，已打开时选中该页面
		/// </summary>
		/// <param name="pf">项目文件</param>
		private void OpenFile(ProjectFile pf)
		{
			// A match needs both the file name and the path to be equal. If one is found, that
			// page is selected and no second page opens for the file.
			for(int i = 0;i < this.TabPages.Count;i ++)
				if((this.TabPages[i] as SuperTextBoxPage).ProjectFileInfo.FileName == pf.FileName && (this.TabPages[i] as SuperTextBoxPage).ProjectFileInfo.FilePath == pf.FilePath)
				{
					this.TabPages[i].Selected = true;
					return;
				}

			// Only code files get an editor page, with C# highlighting. Any other file type shows
			// a message and opens nothing.
			if(pf.FileType == ProjectFileType.Code)
			{
				SuperTextBoxPage newPage = new SuperTextBoxPage(pf,Language.CSharp, _application);
				this.TabPages.Add(newPage);
				newPage.Selected = true;
			}
			else
				MessageBox.Show("Can't open '" + pf.FileName + "'!");
		}

		#endregion

		#region 项目文件树打开文件

		/// <summary>
		/// 项目文件树中单击文件项打开文件
		/// </summary>
		/// <param name="sender">发送者</param>
		/// <param name="e">事件参数</param>
		private void c_OpenFileFromProject(object sender,EventArgs e)
		{
			// Clicks on directory or project nodes are ignored.
			if(!(_application.TreeControlInfo.SelectedNode is FileNode))
				return;

			FileNode fn = _application.TreeControlInfo.SelectedNode as FileNode;
			ProjectFile pf = fn.ProjectFileInfo;
			OpenFile(pf);
		}

		#endregion

		#endregion

		#endregion

		#region 构造器

		/// <summary>
		/// 构造器
		/// </summary>
		/// <param name="application">应用程序摘要</param>
		public TabControl(ECSApplication application)
		{
			_application = application;
			_application.CloseFileEvent += new EventHandler(c_CloseFile);
			_application.CloseAllFilesEvent += new EventHandler(c_CloseAllFiles);
			_application.SaveFileEvent += new EventHandler(c_SaveFile);
			_application.SaveAllFilesEvent += new EventHandler(c_SaveAllFiles);
			_application.AddNewFileEvent += new EventHandler(c_AddNewFile);
			_application.OpenFileFromProjectEvent += new EventHandler(c_OpenFileFromProject);

			this.SelectionChanged += new SelectTabHandler(_HaveTab);
		}

		#endregion
	}
}
