/*
 * Wraps the docking manager that places the project tree, the error list and the clipboard history
 * in the given container. It also hosts the error list in a panel whose double click opens the
 * file an error names. Each added panel gets a caption bar and no close button, and the clipboard
 * panel's timer is started as it is added.
 */
using System;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Docking;
using Crownwood.DotNetMagic.Common;

namespace EasyCSharp
{
	public class ECSDockingManager
	{
		private DockingManager DM;

		public ECSDockingManager(ContainerControl container, VisualStyle vstyle)
		{ DM = new DockingManager(container, vstyle); }

		// 添加 ProjectTreePanel
		public void AddProjectTreePanel(ProjectTreePanel ptp, string projectname)
		{
			Content c = DM.Contents.Add(ptp, "Project - " + projectname);
			c.CaptionBar = true;
			c.CloseButton = false;
			DM.AddContentWithState(c, State.DockRight);
		}
		// 添加 ErrorListViewPanel
		public void AddErrorListViewPanel(ErrorListViewPanel panel)
		{
			Content c = DM.Contents.Add(panel, "Error Info");
			c.CaptionBar = true;
			c.CloseButton = false;
			DM.AddContentWithState(c, State.DockBottom);
		}
		// 添加 ClipBoardPanel
		public void AddClipBoardPanel(ClipBoardPanel panel)
		{
			// Starting here means the clipboard history only begins collecting once the panel is
			// docked.
			panel.Begin();
			Content c = DM.Contents.Add(panel, "Clip Board");
			c.CaptionBar = true;
			c.CloseButton = false;
			DM.AddContentWithState(c, State.DockRight);
		}
		// 返回 DockingManager
		public DockingManager GetDockingManager() { return DM; }
	}

	// CompilerError 信息面板
	public class ErrorListViewPanel : Panel
	{
		private ECSApplication _application;

		public ErrorListViewPanel(ECSApplication application) 
		{
			_application = application;
			Controls.Add(_application.ErrorListViewInfo);
			_application.ErrorListViewInfo.DoubleClick += new EventHandler(openfile);
		}
		// 打开文件
		private void openfile(object sender, EventArgs e)
		{
			// 如果选中1项，就打开相关的出错文件
			// A row that names no file (an error of the whole build) opens nothing.
			ListView.SelectedListViewItemCollection lvic = _application.ErrorListViewInfo.SelectedItems;
			if (lvic.Count == 1 && lvic[0].SubItems[3].Text != "")
			{
				// Column 3 of the row holds the file's full path; "C:\p\App\Main.cs" gives name
				// "Main.cs" and folder "C:\p\App\", with the backslash added so it can be compared
				// with FilePath.
				string originPath = lvic[0].SubItems[3].Text;
				System.IO.FileInfo info = new System.IO.FileInfo(originPath);
				string fileName = info.Name;
				string realPath = info.DirectoryName;
				realPath += @"\";
				// 先判断该文件是否正在编辑，如果是，返回
				for (int i = 0; i < _application.TabControlInfo.TabPages.Count; i++)
					if (_application.TabControlInfo.TabPages[i].Title == fileName)
					{
						// An open tab is matched by file name alone and just brought to the front.
						_application.TabControlInfo.TabPages[i].Selected = true;
						return;
					}
				// Otherwise the file must be one of the project's code files with the same name
				// and folder; if none matches, or no project is loaded, nothing opens.
				if (_application.ProjectInfo != null)
					for (int i = 0; i < _application.ProjectInfo.CodeFiles.Count; i++)
						if (_application.ProjectInfo.CodeFiles[i].FileName == fileName && _application.ProjectInfo.CodeFiles[i].FilePath == realPath)
						{
							ProjectFile file = _application.ProjectInfo.CodeFiles[i];
							SuperTextBoxPage stbp = new SuperTextBoxPage(file, Language.CSharp, _application);
							_application.TabControlInfo.TabPages.Add(stbp);
							stbp.Selected = true;
							return;
						}
			}
		}
	}
}
