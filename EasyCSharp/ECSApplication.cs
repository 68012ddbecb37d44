/*
 * Runs the whole editor. The constructor builds the main window, menus, tool bar, tab pages, error
 * list and docking panels, then enters the message loop, so it returns only after that loop ends.
 * It works in project mode, with a tree of directories and files in a docked panel, or in
 * single-file mode when no project is given, and most commands branch on whether _project is null.
 * Public command methods mostly act on the selected tab's editor or the tree's selected node.
 * Saving and closing are raised as events, and save results come back through the SaveOK and
 * SaveAllOK flags. Builds run ProjectCompiler on a new thread.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using Microsoft.Win32;
using Crownwood.DotNetMagic.Docking;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Common;
using System.Diagnostics;
using ActiproSoftware.SyntaxEditor;

namespace EasyCSharp
{
	/// <summary>
	/// 类名：ECSApplication
	/// 描述：整个ECS应用程序的核心类.包含了各种菜单和窗口;各种命令菜单响应的处理;编译process的调用.
	///		  对于整个应用程序的修改,基本上都往这个类中加方法和属性.
	/// </summary>
	public class ECSApplication
	{
		#region VariableMembers
		// 工程
		private Project _project;
		// 剪贴板
		private FileAndDirectoryClipBoard _clipboard;
		// 文件快捷菜单
		private FilePopupMenu _filemenu;
		// 文件夹快捷菜单
		private DirectoryPopupMenu _directorymenu;
		// 项目快捷菜单
		private ProjectPopupMenu _projectmenu;
		// 树控件
		private TreeControl _tree;
		// 编辑窗口管理
		private TabControl _tab;
		// 错误清单控件
		private ErrorListView _view;
		// 主菜单控件
		private MainMenu _menu;
		// 工具栏控件
		private ToolBar _tool;
		// 状态栏控件
		private StatusBar _bar;
		// Main窗口控件
		private MainForm _form;
		// 打印控件
		private System.Drawing.Printing.PrintDocument _print;
		/// <summary>
		/// The print, setup and preview dialogs all point at the one _print document set in Init,
		/// so page settings chosen in setup carry into printing and preview.
		/// </summary>
		private System.Windows.Forms.PrintDialog _printdialog;
		private System.Windows.Forms.PrintPreviewDialog _printpreview;
		private System.Windows.Forms.PageSetupDialog _page;
		// Docking管理控件
		private ECSDockingManager _manager;
		// 树根
		private DirectoryNode _root;
		// 窗口菜单
		private PageMenu _pagemenu;
		// 只有一个单个文件的时候用到
		private ProjectFile _file;
		// 新输入窗口标签
		private int _newpagenumber;
		// 检测是否需要保存
		private bool _saveok;
		// 检测是否所有保存OK
		private bool _saveallok;
		// 专门用来保存dll的信息
		private ProjectFileCollection _dll;
		// 是否第一次创建树
		private bool _FirstTime;
		// Characters of the page's text already printed on earlier pages of the current print.
		private int _printed;
		#endregion
		#region //事件和事件处理
		//事件
		public event System.EventHandler SaveFileEvent;
		public event System.EventHandler SaveAllFilesEvent;
		public event System.EventHandler AddNewFileEvent;
		/// <summary>
		/// CloseFileEvent and SaveFileEvent pass the selected page as sender. AddNewFileEvent and
		/// OpenFileFromProjectEvent pass the ProjectFile concerned. SaveAllFilesEvent and
		/// CloseAllFilesEvent pass this application.
		/// </summary>
		public event System.EventHandler CloseFileEvent;
		public event System.EventHandler CloseAllFilesEvent;
		public event System.EventHandler OpenFileFromProjectEvent;
		#endregion
		#region Init
		/// <summary>
		/// 方法名：Init
		/// 描述：冲这个方法中，设置各个控件的属性.
		/// </summary>
		private void Init()
		{
			#region 初始化各个控件(controls)信息
			// Controls are only created here. ApplicationStart sizes them and adds them to the
			// form. Several of them receive this application instance.
			this._tab = new TabControl(this);//选项卡控件
			this._view = new ErrorListView();//列表控件
			this._menu = new MainMenu(this);//菜单控件
			this._tool = new ToolBar(this);//工具栏控件
			this._bar = new StatusBar();//状态栏控件
			this._form = new MainForm(this);//主窗口控件
			this._pagemenu = new PageMenu(this);//窗口菜单
			this._form.Width=600;
			this._form.Height=400;
			// Maximized overrides the 600 by 400 size at start; that size and the centring apply
			// once the window is restored.
			this._form.StartPosition=FormStartPosition.CenterScreen;//设置主窗口将在桌面居中
			this._form.WindowState=FormWindowState.Maximized;//设置主窗口大小
			this._manager=new ECSDockingManager(this._form,VisualStyle.Office2003);
			this._print=new System.Drawing.Printing.PrintDocument();
			// Every printed or previewed page comes from _BeginPrint, which is hooked to the
			// document once for the life of the application.
			this._print.PrintPage+=new System.Drawing.Printing.PrintPageEventHandler(_BeginPrint);
			this._printdialog=new PrintDialog();
			this._printpreview=new PrintPreviewDialog();
			this._page=new PageSetupDialog();
			this._printdialog.Document=_print;
			this._printpreview.Document=_print;
			this._page.Document=_print;
			//设置Docking管理控件属性
			this._manager.GetDockingManager().InnerControl=_tab;
			this._manager.GetDockingManager().OuterControl=_tool;
			this._newpagenumber=1;//用这个变量来记录一个工程，会有多少个新文件存在。
			// Both save flags start true, so a compile or close before any save sees success until
			// a setter changes them.
			this._saveok=true;
			this._saveallok=true;
			this._FirstTime=true;
			// The constructors overwrite this empty collection right after Init with the
			// references they were given.
			this._dll=new ProjectFileCollection();//初始化这个变量，用来保存DLL信息。
			#endregion
		}
		#endregion
		#region 工程开始方法
		/// <summary>
		/// 方法名：ProjectBegin
		/// 描述：只在初始化时调用.调用各个控件的构造函数.
		/// </summary>
		private void ProjectBegin()
		{
			// Runs once per application, from ApplicationStart or the first NewProject, guarded by
			// _FirstTime. The menus and tree made here are kept for every later project.
			this._filemenu=new FilePopupMenu(this);//初始化各种快捷菜单
			this._directorymenu=new DirectoryPopupMenu(this);
			this._projectmenu=new ProjectPopupMenu(this);
			this._tree=new TreeControl(this);//初始化树控件
		}
		/// <summary>
		/// 方法名：DealFile
		/// 描述：按文件类型把文件加入工程的代码文件或DLL文件集合.
		/// </summary>
		/// <param name="pf">文件</param>
		private void DealFile(ProjectFile pf)
		{
			// Types other than Code and Dll match neither case and are added to neither
			// collection.
			switch(pf.FileType)
			{
				case ProjectFileType.Code:
					this._project.CodeFiles.Add(pf);
					break;
				case ProjectFileType.Dll:
					this._project.DLLFiles.Add(pf);
					break;
			}
		}
		#endregion
		#region BeginPrint
		/// <summary>
		/// 开始打印
		/// </summary>
		private void _BeginPrint(object sender,System.Drawing.Printing.PrintPageEventArgs e)
		{
			try
			{
				// Draws the selected editor's text from where the last page stopped, as many whole
				// lines as the margin bounds hold; HasMorePages asks for another page while text is left.
				RectangleF bounds=new RectangleF(e.MarginBounds.Left,e.MarginBounds.Top,e.MarginBounds.Width,e.MarginBounds.Height);
				Font font=new Font("simsum",10);
				string text=(_tab.SelectedTab as SuperTextBoxPage).editor.Document.Text;
				StringFormat format=new StringFormat(StringFormatFlags.LineLimit);
				int chars,lines;
				// With LineLimit, MeasureString reports how many characters fit as whole lines.
				// For example, take a 5000-character text where 2000 fit. _printed becomes 2000
				// and page 2 is requested. If the next page holds the remaining 3000, _printed
				// reaches 5000, the job ends and _printed resets to 0.
				e.Graphics.MeasureString(text.Substring(_printed),font,bounds.Size,format,out chars,out lines);
				e.Graphics.DrawString(text.Substring(_printed),font,Brushes.Black,bounds,format);
				_printed+=chars;
				// The chars>0 test ends the job when nothing fits on a page, which would otherwise
				// request pages without end.
				e.HasMorePages=chars>0&&_printed<text.Length;
				if(!e.HasMorePages) _printed=0;
				font.Dispose();
			}
			catch
			{
				// Resetting on failure keeps the next print job from starting partway through the
				// text.
				_printed=0;
				MessageBox.Show("An error occurred !","Print",MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}
		#endregion
		#region 工程的构造函数和(和放在类头部事件的测试处理方法)
		/// <summary>
		/// 方法名：ECSApplication
		/// 描述：这个应用程序的构造函数.
		/// </summary>
		/// <param name="project">传进来的一个project(工程)</param>
		/// <param name="dll">系统资源里带有的dll文件信息</param>
		public ECSApplication(Project project,ProjectFileCollection dll)
		{
			this._project=project;
			// Init must run before _dll is assigned, because Init replaces _dll with an empty
			// collection. _project is set first because Init leaves it alone and ApplicationStart
			// reads it to pick the mode.
			this.Init();
			this._dll=dll;
			// ApplicationStart ends in Application.Run, so this constructor returns only after the
			// message loop ends.
			this.ApplicationStart();
		}
		/// <summary>
		/// 方法名：ECSApplication
		/// 描述：这个应用程序的构造函数.
		/// </summary>
		/// <param name="file">传进来的一个单独的文件(工程为空)</param>
		/// <param name="dll">传进来的一个dll文件信息</param>
		public ECSApplication(ProjectFile file,ProjectFileCollection dll)
		{
			this._project=null;
			this._root=null;
			// _file becomes the document of the only tab ApplicationStart opens in single-file
			// mode.
			this._file=file;
			this.Init();
			this._dll=dll;
			this.ApplicationStart();
		}
		#endregion
		#region 属性的set和get
		/// <summary>
		/// CompileCurrentFile and the DebugCurrentFile methods read this right after SaveFile.
		/// Unlike SaveAllOK it is not reset to true before that call, so it carries whatever value
		/// was last set.
		/// </summary>
		public bool SaveOK
		{
			get{return _saveok;}
			set{_saveok=value;}
		}
		/// <summary>
		/// Callers set _saveallok to true, call SaveAllFiles and read it back. A false value stops
		/// the close, open or build that asked for the save.
		/// </summary>
		public bool SaveAllOK
		{
			get{return _saveallok;}
			set{_saveallok=value;}
		}
		public PageMenu PageMenuInfo
		{
			get{return _pagemenu;}
			set{_pagemenu=value;}
		}
		public DirectoryNode RootInfo
		{
			get{return _root;}
			set{_root=value;}
		}
		public ECSDockingManager ECSDockingManagerInfo
		{
			get{return _manager;}
			set{_manager=value;}
		}
		public Project ProjectInfo
		{
			get{return _project;}
			set{_project=value;}
		}
		public FileAndDirectoryClipBoard FileAndDirectoryClipBoardInfo
		{
			get{return _clipboard;}
			set{_clipboard=value;}
		}
		public FilePopupMenu FilePopupMenuInfo
		{
			get{return _filemenu;}
			set{_filemenu=value;}
		}
		public DirectoryPopupMenu DirectoryPopupMenuInfo
		{
			get{return _directorymenu;}
			set{_directorymenu=value;}
		}
		public ProjectPopupMenu ProjectPopupMenuInfo
		{
			get{return _projectmenu;}
			set{_projectmenu=value;}
		}
		public TreeControl TreeControlInfo
		{
			get{return _tree;}
			set{_tree=value;}
		}
		public TabControl TabControlInfo
		{
			get{return _tab;}
			set{_tab=value;}
		}
		public ErrorListView ErrorListViewInfo
		{
			get{return _view;}
			set{_view=value;}
		}
		public MainMenu MainMenuInfo
		{
			get{return _menu;}
			set{_menu=value;}
		}
		public ToolBar ToolBarInfo
		{
			get{return _tool;}
			set{_tool=value;}
		}
		public StatusBar StatusBarInfo
		{
			get{return _bar;}
			set{_bar=value;}
		}
		public MainForm MainFormInfo
		{
			get{return _form;}
			set{_form=value;}
		}
		/// <summary>
		/// Write-only. It replaces the collection that new projects copy their references from and
		/// that single-file builds compile against.
		/// </summary>
		public ProjectFileCollection DllFileCollection
		{
			set{_dll=value;}
		}
		#endregion
		#region 编译工程和错误处理的方法.
		/// <summary>
		/// Starts the given program directly, with CommandLine as its arguments, no shell and no
		/// window. It returns everything the program wrote to standard output; standard error is
		/// not captured.
		/// </summary>
		private string RunAndReadOutput(string CmdExePath, string CommandLine)// 返回cmd.exe CommandLine 后的回显信息
		{
			Process cmdprocess = new Process();// 创建进程对象
			ProcessStartInfo startinfo = new ProcessStartInfo(CmdExePath);//设置启动参数
			startinfo.UseShellExecute = false;			// 不使用操作系统的壳命令
			startinfo.RedirectStandardOutput = true;	// 重定向输出
			startinfo.CreateNoWindow = true;
			cmdprocess.StartInfo = startinfo;
			startinfo.Arguments = CommandLine;
			cmdprocess.Start();							// 启动
			StreamReader reader = cmdprocess.StandardOutput;//读输出流
			// ReadToEnd returns only when the program closes its output, so the calling thread
			// waits for the tool to finish.
			string line=reader.ReadToEnd();
			cmdprocess.Close();
			return line;			
		}
		/// <summary>
		/// Builds one file: the selected tab's file, or the selected tree node's file when
		/// isFromTree is set. The output path is written to path; every caller shown passes a
		/// throwaway empty string.
		/// </summary>
		private void CompileFile(ref string path,ProjectType type,bool isFromTree,bool isdebug,bool hascommandline)
		{
			ProjectFileCollection pfc=new ProjectFileCollection();
			ProjectFile pf;
			SuperTextBoxPage stb;
			FileNode file;
			if(!isFromTree)
			{
				stb=_tab.SelectedTab as SuperTextBoxPage;
				pf=stb.ProjectFileInfo;
				//检测是否已经保存了，如果没有保存，那么返回。
				if(!stb.HasFile)
				{
					MessageBox.Show("Please save '"+pf.FileName+"',then compile it !","Compile",MessageBoxButtons.OK,MessageBoxIcon.Information);
					return;
				}
			}
			else
			{
				file=_tree.SelectedNode as FileNode;
				pf=file.ProjectFileInfo;
			}
			// Only this one file is compiled, against the references gathered in dfc below.
			pfc.Add(pf);
			ProjectFileCollection dfc;
			string namedll;
			// Library output gets .dll and any other type gets .exe, so Hello.cs becomes Hello.dll
			// or Hello.exe.
			if(type==ProjectType.Library)
				namedll=this.GetFileName(pf.FileName,false);
			else
				namedll=this.GetFileName(pf.FileName,true);

			// Without a project, the output lands beside the source file and references come from
			// _dll. With a project, it goes to the project's Bin folder; for example, ProjectPath
			// C:\Work\ and ProjectName Demo give C:\Work\Demo\Bin\Hello.exe.
			if(_project==null)
			{
				dfc=_dll;
				path=pf.FilePath+namedll;
			}
			else
			{
				dfc=_project.DLLFiles;
				path=_project.ProjectPath+_project.ProjectName+"\\Bin\\"+namedll;
			}
			CompilerFile cpf=new CompilerFile(pfc,dfc,path,type);
			ProjectCompiler pc=new ProjectCompiler(cpf,this,isdebug,hascommandline);
			// Compile runs on a new thread, so this method returns before the build finishes.
			System.Threading.Thread t=new System.Threading.Thread(new System.Threading.ThreadStart(pc.Compile));
			t.Start();
		}
		/// <summary>
		/// Keeps everything up to and including the first dot and appends cs, so Service.asmx gives
		/// Service.cs. A name like a.b.asmx gives a.cs. A name with no dot gives just cs, because
		/// IndexOf returns -1 and the substring is empty.
		/// </summary>
		private string GetFileName(string path)
		{
			int end=path.IndexOf(".");
			string result;
			result=path.Substring(0,end+1);
			return result+"cs";
		}
		/// <summary>
		/// Cuts the name the same way as the one-argument overload, then ends it in exe or dll.
		/// </summary>
		private string GetFileName(string path,bool isexe)
		{
			int end=path.IndexOf(".");
			string result;
			result=path.Substring(0,end+1);
			if(isexe)
				result=result+"exe";
			else
				result=result+"dll";
			return result;
		}
		/// <summary>
		/// 方法名：CompileFiles
		/// 描述：编译所有的文件（当工程为空时）.
		/// </summary>
		/// <param name="path">给path变量赋值用</param>
		/// <param name="type">编译类型</param>
		private void CompileFiles(ref string path,ProjectType type,bool isdebug,bool hascommandline)
		{
			ProjectFileCollection pfc=new ProjectFileCollection();
			ProjectFile pf=new ProjectFile(ProjectFileType.Code);
			// Every open tab must have a saved file. The first unsaved one stops the whole build
			// with a message, and nothing is compiled.
			for(int i=0;i<_tab.TabPages.Count;i++)//取得所有的当前的文件信息
			{
				SuperTextBoxPage stb=_tab.TabPages[i] as SuperTextBoxPage;
				//检测是否已经保存了，如果没有保存，那么返回。
				if(!stb.HasFile)
				{
					MessageBox.Show("Please save '"+stb.Title+"',then compile it !","Compile",MessageBoxButtons.OK,MessageBoxIcon.Information);
					return;
				}
				// pf ends as the last tab's file, so the output is named after it. With no tabs,
				// pf stays the blank ProjectFile created above.
				pf=stb.ProjectFileInfo;
				pfc.Add(pf);
			}
			ProjectFileCollection dfc;
			string namedll;
			if(type==ProjectType.Library)
				namedll=this.GetFileName(pf.FileName,false);
			else
				namedll=this.GetFileName(pf.FileName,true);

			if(_project==null)
			{
				dfc=_dll;
				path=pf.FilePath+namedll;
			}
			else
			{
				dfc=_project.DLLFiles;
				path=_project.ProjectPath+_project.ProjectName+"\\Bin\\"+namedll;
			}

			// All tab files compile together into one output, with the same Bin-or-beside-source
			// rule as CompileFile.
			CompilerFile cpf=new CompilerFile(pfc,dfc,path,type);
			ProjectCompiler pc=new ProjectCompiler(cpf,this,isdebug,hascommandline);
			System.Threading.Thread t=new System.Threading.Thread(new System.Threading.ThreadStart(pc.Compile));
			t.Start();
		}
		#endregion
		#region 处理打开的文件显示在编辑窗口中.
		/// <summary>
		/// 方法名：DealEditFile
		/// 描述：检测树目录中有哪些文件是被打开的(Edit)，并且显示在编辑窗口中。
		/// </summary>
		/// <param name="pd">树目录</param>
		private void DealEditFile(ProjectDirectory pd)
		{
			// Opens a tab for each file whose Editing flag is set, then recurses into
			// subdirectories, so a directory's files come before its subfolders' files.
			// SaveProject sets these flags from the open tabs, which is how a reopened project
			// restores its tabs.
			for(int k=0;k<pd.FileCollection.Count;k++)
				if(pd.FileCollection[k].Editing)
				{
					SuperTextBoxPage s=new SuperTextBoxPage(pd.FileCollection[k],Language.CSharp,this);
					_tab.TabPages.Add(s);
				}
			for(int j=0;j<pd.DirectoryCollection.Count;j++)
				this.DealEditFile(pd.DirectoryCollection[j]);
		}
		#endregion
		#region ApplicationStart
		/// <summary>
		/// 方法名：ApplicationStart
		/// 描述：应用程序开始,用于Dock控件的初始化处理.
		/// </summary>
		private void ApplicationStart()
		{
			#region 画界面
			// The menu is 25 high and the tool bar is placed at y 25, just below it.
			this._menu.Height=25;
			this._menu.Dock=DockStyle.Top;
			this._tab.Appearance=VisualAppearance.MultiDocument;//选项卡将每个选项卡按序展开
			this._tab.AllowDrop=false;//不允许拖拉
			this._tab.Anchor=AnchorStyles.Top|AnchorStyles.Bottom|AnchorStyles.Left|AnchorStyles.Right;//设置锚定
			this._tab.Dock=DockStyle.Fill;//完全填充
			this._view.Anchor=AnchorStyles.Top|AnchorStyles.Bottom|AnchorStyles.Left|AnchorStyles.Right;//设置锚定
			this._view.Dock=DockStyle.Fill;//完全填充
			this._tool.Location=new System.Drawing.Point(0,25);
			this._tool.Dock=DockStyle.Top;
			// The error list and clipboard panels are docked in both modes; the project tree panel
			// is added only in project mode.
			ErrorListViewPanel errorpanel=new ErrorListViewPanel(this);
			this._manager.AddErrorListViewPanel(errorpanel);	
            ClipBoardPanel clipboardpanel=new ClipBoardPanel(this._tab);
			this._manager.AddClipBoardPanel(clipboardpanel);
			this._bar.Dock=DockStyle.Bottom;
			// Docking lays out from the last-added control back to the first. The status bar and
			// menu take their edges first, the tool bar sits below the menu, and the tab control,
			// added first, fills what is left.
			this._form.Controls.Add(this._tab);
			this._form.Controls.Add(this._tool);
			this._form.Controls.Add(this._menu);
			this._form.Controls.Add(this._bar);
			#endregion
			//显示界面
			if(this._project==null)
			{
				// Single-file mode: _file, from the constructor, becomes the only tab.
				SuperTextBoxPage page=new SuperTextBoxPage(_file,Language.CSharp,this);
				// New untitled pages are numbered from _newpagenumber, which starts at 1 and rises on
				// every new page. Numbers are never reused; a file opened at the start keeps its name.
				if(!page.HasFile) page.Title=page.Title+_newpagenumber.ToString();
				_newpagenumber++;
				this._tab.TabPages.Add(page);
				this._form.Text="EasyCSharp 2.0 - ["+page.Title+"]";				
				Application.Run(_form);
			}
			else
			{
				// Project mode repeats NewProject's setup steps directly. _FirstTime ends false,
				// so a later NewProject reuses this tree and panel.
				this.ProjectBegin();
				this._tree.Anchor=AnchorStyles.Top|AnchorStyles.Bottom|AnchorStyles.Left|AnchorStyles.Right;
				this._tree.Dock=DockStyle.Fill;
				this._tree.AutoEdit=false;//屏蔽树节点的Edit功能
				ProjectTreePanel treepanel=new ProjectTreePanel(this._tree);
				this._manager.AddProjectTreePanel(treepanel,_project.ProjectName);
				_clipboard=new FileAndDirectoryClipBoard(_project);
				// _root mirrors the project's directory. ChangeProjectDirectoryToDirectoryNode
				// fills it with child nodes before it goes into the emptied tree.
				_root=new DirectoryNode(_project.Directory);
				_root.IsProjectNode=true;
				DirectoryAndNode.ChangeProjectDirectoryToDirectoryNode(_project.Directory,ref _root);
				this._tree.Nodes.Clear();
				this._tree.Nodes.Add(_root);
				this.DealEditFile(_project.Directory);
				this._form.Text="EasyCSharp 2.0 - ["+_project.ProjectName+"]";
				this._FirstTime=false;//表示创建了树了
				Application.Run(_form);
			}
		}
		#endregion
		#region 工程操纵方法（如：新建工程，打开工程，关闭窗口，保存，另存为等等）
		/// <summary>
		/// 方法名：CreateNewProject
		/// 描述：创建一个新的工程.
		/// </summary>
		/// <param name="type">类型</param>
		public void CreateNewProject(ProjectType type)
		{
			// EndSave may save or discard the current work. Cancel or a failed save leaves
			// everything as it was.
			if(!EndSave()) return;
			CreateProjectForm projectform=new CreateProjectForm(type);
			projectform.ShowDialog();
			// IsOK is false when the dialog closes without confirming, and then no project is
			// made.
			if(projectform.IsOK)
			{
				Project project=Project.CreateNewProject(projectform.ProjectPath,projectform.ProjectName,type);
				this.NewProject(project);
			}
			// Under Mono a message box it showed stays owned by it; left undisposed, the box's
			// finalizer lays it out again once its font is gone and the exit crashes.
			projectform.Dispose();
		}
		/// <summary>
		/// 方法名：EndSave
		/// 描述：做关闭工程/关闭文件之前的文件保存检测.
		/// </summary>
		/// <returns>如果执行到出错或者不可以关闭返回false</returns>
		private bool EndSave()
		{
			if(_project!=null)//project
			{
				// Project mode always asks, whether or not anything changed. Yes saves all files
				// and then the project structure; No goes on without saving.
				DialogResult result=MessageBox.Show("Would you like to save the project '"+_project.ProjectName+"'?","Save Project",MessageBoxButtons.YesNoCancel,MessageBoxIcon.Information,MessageBoxDefaultButton.Button1);
				if(result==DialogResult.Yes)
				{
					this._saveallok=true;
					this.SaveAllFiles();
					if(!this._saveallok)
						return false;
					this.SaveProject();
				}
				else if(result==DialogResult.Cancel)
					return false;
			}
			else//single file
			{
				// A title starting with '*' marks a modified page, and the user is asked only if
				// such a page exists.
				bool saveok=true;
				for(int i=0;i<_tab.TabPages.Count;i++)
					if((_tab.TabPages[i].Title[0]=='*'))
					{
						saveok=false;
						break;
					}
				if(!saveok)
				{
					DialogResult result=MessageBox.Show("Files have changed ! Would you like to save it","Exit",MessageBoxButtons.YesNoCancel,MessageBoxIcon.Information,MessageBoxDefaultButton.Button1);
					if(result==DialogResult.Yes)
					{
						this._saveallok=true;
						this.SaveAllFiles();
						if(!this._saveallok)
							return false;
					}
					else if(result==DialogResult.Cancel)
						return false;
				}
			}
			// True lets the caller go on to replace or close the current work.
			return true;
		}
		/// <summary>
		/// 方法名：NewProject
		/// 描述：创建新的工程，做应用程序的初始化处理.
		/// </summary>
		/// <param name="project">工程</param>
		private void NewProject(Project project)
		{
			// The tree panel made for the first project stays: its caption takes the new name.
			if(!_FirstTime)
				this._manager.GetDockingManager().Contents["Project - "+this._project.ProjectName].Title="Project - "+project.ProjectName;
			// _project is replaced only after the caption lookup above, because that lookup needs
			// the old name as its key.
			this._project=project;
			//进行DLL的检测
			if(!project.AddedDll)
			{
				// The application's shared references are copied into a project once; AddedDll
				// marks it, so a project already marked keeps its own list untouched.
				for(int i=0;i<_dll.Count;i++)
					this._project.DLLFiles.Add(_dll[i]);
				this._project.AddedDll=true;
			}
			if(_FirstTime)
			{
				this.ProjectBegin();//调用工程开始初始化各个控件(controls)
				this._tree.Anchor=AnchorStyles.Top|AnchorStyles.Bottom|AnchorStyles.Left|AnchorStyles.Right;
				this._tree.Dock=DockStyle.Fill;
				this._tree.AutoEdit=false;//屏蔽树节点的Edit功能
				ProjectTreePanel treepanel=new ProjectTreePanel(this._tree);
				this._manager.AddProjectTreePanel(treepanel,_project.ProjectName);
				_FirstTime=false;//不再是第一次了
			}
			this._menu.HasProject=true;//设置菜单中有Project
			// Tabs from the previous work are dropped without saving, which is why callers run
			// EndSave first.
			this._tab.TabPages.Clear();//清除当前的TAB项
			// The clipboard is rebuilt for the new project, so anything cut or copied in the old
			// one is gone.
			this._clipboard=new FileAndDirectoryClipBoard(_project);
			this._root=new DirectoryNode(_project.Directory);
			this._root.IsProjectNode=true;
			DirectoryAndNode.ChangeProjectDirectoryToDirectoryNode(_project.Directory,ref _root);
			this._tree.Nodes.Clear();
			this._tree.Nodes.Add(_root);
			this.DealEditFile(_project.Directory);
			this._form.Text="EasyCSharp 2.0 - ["+_project.ProjectName+"]";//设置Title
		}
		/// <summary>
		/// 方法名：NewFile
		/// 描述：创建一个新的单个文件.
		/// </summary>
		/// <param name="type">类型</param>
		public void NewFile(ProjectFileType type)
		{
			// Not tied to a project. Page numbers rise by one per new page. In single-file mode
			// the start page took 1, so the first NewFile page gets 2.
			ProjectFile pf=new ProjectFile(type);
			SuperTextBoxPage s=new SuperTextBoxPage(pf,Language.CSharp,this);
			s.Title=s.Title+_newpagenumber.ToString();
			_newpagenumber++;
			this._tab.TabPages.Add(s);
		}
		/// <summary>
		/// 方法名：OpenProject
		/// 描述：打开一个工程.
		/// </summary>
		public void OpenProject()
		{
			if(!EndSave()) return;
			OpenFileDialog openproject=new OpenFileDialog();
			openproject.Title="Open Project";
			openproject.Filter="Easy CSharp Project File(*.ecsproj)|*.ecsproj";
			DialogResult result=openproject.ShowDialog();//打开对话框
			if(result==DialogResult.OK)
			{
				// A null from LoadProject leaves the current state in place, although EndSave has
				// already run.
				Project pro=Project.LoadProject(openproject.FileName);
				if(pro!=null)
					this.NewProject(pro);
			}
		}
		/// <summary>
		/// 方法名：OpenFile
		/// 描述：打开一个单个的文件.
		/// </summary>
		public void OpenFile()
		{
			OpenFileDialog openfile=new OpenFileDialog();
			openfile.Title="Open File";
			openfile.Filter="CSharp File(*.cs)|*.cs";
			if(openfile.ShowDialog()==DialogResult.OK)
			{
				ProjectFile pf=new ProjectFile(ProjectFileType.Code);
				FileInfo fileinfo=new FileInfo(openfile.FileName);
				pf.FileName=fileinfo.Name;
				// FilePath always ends with a backslash, because paths throughout this class are
				// joined by plain concatenation.
				pf.FilePath=fileinfo.DirectoryName+"\\";
				// The page is built from the file's name and path alone.
				SuperTextBoxPage s=new SuperTextBoxPage(pf,Language.CSharp,this);
				_tab.TabPages.Add(s);
			}
		}
		/// <summary>
		/// 方法名：SaveProject
		/// 描述：保存工程
		/// </summary>
		public void SaveProject()
		{
			// Clears every file's Editing flag and sets it only for files open in tabs. The saved
			// project then records exactly the open tabs, for DealEditFile to reopen.
			this._project.SetAllNoEdit(this._project.Directory);
			for(int i=0;i<_tab.TabPages.Count;i++)
				(_tab.TabPages[i] as SuperTextBoxPage).ProjectFileInfo.Editing=true;
			this._project.SaveProject();
		}
		/// <summary>
		/// 方法名：SaveFile
		/// 描述：保存文件
		/// </summary>
		public void SaveFile()
		{
			// Hands the selected page to SaveFileEvent's handlers; the outcome is read from
			// SaveOK, not returned.
			this.SaveFileEvent(_tab.SelectedTab as SuperTextBoxPage,new System.EventArgs());
		}
		/// <summary>
		/// 方法名：SaveAllFiles
		/// 描述：保存所有的文件
		/// </summary>
		public void SaveAllFiles()
		{
			// Hands the work to SaveAllFilesEvent's handlers; callers read SaveAllOK afterward.
			this.SaveAllFilesEvent(this,new System.EventArgs());
		}
		/// <summary>
		/// 方法名：SaveAsHTML
		/// 描述：保存成为HTML格式的文件
		/// </summary>
		public void SaveAsHTML()
		{
			SaveFileDialog savehtml=new SaveFileDialog();
			savehtml.Title="Save File As HTML";
			savehtml.Filter="HTML(*.html)|*.html|HTM(*.htm)|*.htm";
			if(savehtml.ShowDialog()==DialogResult.OK)
			{
				// Exports the selected editor's document with class-based styles, then opens the
				// result with the system's handler through Open.
				string savehtmlpath=savehtml.FileName;
				(_tab.SelectedTab as SuperTextBoxPage).editor.Document.SaveFileAsHtml(savehtmlpath,HtmlExportType.ClassBased,LineEndStyle.Newline);
				Open(savehtmlpath);
			}
		}
		/// <summary>
		/// 方法名：SaveAsRTF
		/// 描述：保存成为RTF格式的文件
		/// </summary>
		public void SaveAsRTF()
		{
			SaveFileDialog savertf=new SaveFileDialog();
			savertf.Title="Save File As RTF";
			savertf.Filter="Rich Text Format(*.rtf)|*.rtf";
			if(savertf.ShowDialog()==DialogResult.OK)
			{
				// RTF export uses the editor's own font, then opens the file the same way as the
				// HTML export.
				string savertfpath=savertf.FileName;
				(_tab.SelectedTab as SuperTextBoxPage).editor.Document.SaveFileAsRtf(savertfpath,(_tab.SelectedTab as SuperTextBoxPage).editor.Font,LineEndStyle.Newline);
				Open(savertfpath);
			}
		}
		/// <summary>
		/// 方法名：Print
		/// 描述：打印当前窗口的内容
		/// </summary>
		public void Print()
		{
			try
			{
				// Printing goes through the PrintPage handler _BeginPrint, which draws the text of
				// the selected page over as many pages as it takes.
				if(this._printdialog.ShowDialog()==DialogResult.OK)	this._print.Print();
			}
			catch
			{
				MessageBox.Show("An error occurred !","Print",MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}
		/// <summary>
		/// 方法名：PrintSetup
		/// 描述：打印设置（页面）
		/// </summary>
		public void PrintSetup()
		{
			try
			{
				this._page.ShowDialog();
			}
			catch
			{
				MessageBox.Show("An error occurred !","Print Setup",MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}
		/// <summary>
		/// 方法名：PrintPreview
		/// 描述：打印预览
		/// </summary>
		public void PrintPreview()
		{
			try
			{
				// Under Mono the preview keeps a PrintController the document already has (Print's, so it prints instead)
				// and leaves its own on it (so Print only previews again): it gets a plain one and Print's comes back.
				System.Drawing.Printing.PrintController c=this._print.PrintController;
				this._print.PrintController=new System.Drawing.Printing.StandardPrintController();
				this._printpreview.ShowDialog();
				this._print.PrintController=c;
			}
			catch
			{
				MessageBox.Show("An error occurred !","Print Preview",MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}
		/// <summary>
		/// 方法名：ApplicationEnd
		/// 描述：关闭整个应用程序，并且做对工程和文件关闭之前是否要保存的检测
		/// </summary>
		public bool ApplicationEnd()
		{
			// Returns false to keep the application open. Otherwise ExitThread ends the message
			// loop that ApplicationStart is running, and true is returned.
			if(_project!=null)//project
			{
				DialogResult result=MessageBox.Show("Would you like to save the project '"+_project.ProjectName+"'!","Exit",MessageBoxButtons.YesNoCancel,MessageBoxIcon.Information,MessageBoxDefaultButton.Button1);
				if(result==DialogResult.Yes)
				{
					this._saveallok=true;
					SaveAllFiles();
					if(!this._saveallok)
						return false;
					// Same Editing-flag bookkeeping as SaveProject, so the open tabs are recorded
					// before exit.
					this._project.SetAllNoEdit(this._project.Directory);
					for(int i=0;i<_tab.TabPages.Count;i++)
						(_tab.TabPages[i] as SuperTextBoxPage).ProjectFileInfo.Editing=true;
					this._project.SaveProject();
					Application.ExitThread();
				}
				else if(result==DialogResult.No)
					Application.ExitThread();
				else
					return false;
			}
			else//single file
			{
				bool saveok=true;
				for(int i=0;i<_tab.TabPages.Count;i++)
					if((_tab.TabPages[i].Title[0]=='*'))
					{
						saveok=false;
						break;
					}
				if(saveok)
					Application.ExitThread();
				else
				{
					DialogResult result=MessageBox.Show("File has changed ! Would you like to save it","Exit",MessageBoxButtons.YesNoCancel,MessageBoxIcon.Information,MessageBoxDefaultButton.Button1);
					if(result==DialogResult.Yes)
					{
						this._saveallok=true;
						SaveAllFiles();
						if(!this._saveallok)
							return false;
						Application.ExitThread();
					}
					else if(result==DialogResult.No)
						Application.ExitThread();
					else if(result==DialogResult.Cancel)
						return false;
				}
			}
			return true;
		}
		#endregion
		#region TextEdit(reset, copy, ...)
		/// <summary>
		/// 方法名：Undo
		/// 描述：撤销
		/// </summary>
		public void Undo()
		{
			// CanUndo guards an empty history. Each call looks up the selected tab afresh rather
			// than caching it.
			if((_tab.SelectedTab as SuperTextBoxPage).editor.Document.UndoRedo.CanUndo)
			(_tab.SelectedTab as SuperTextBoxPage).editor.Document.UndoRedo.Undo();
		}
		/// <summary>
		/// 方法名：Redo
		/// 描述：重做
		/// </summary>
		public void Redo()
		{
			if((_tab.SelectedTab as SuperTextBoxPage).editor.Document.UndoRedo.CanRedo)
			(_tab.SelectedTab as SuperTextBoxPage).editor.Document.UndoRedo.Redo();
		}
		/// <summary>
		/// 方法名：TextCopy
		/// 描述：文本复制
		/// </summary>
		public void TextCopy()
		{
			(_tab.SelectedTab as SuperTextBoxPage).editor.SelectedView.CopyToClipboard();
		}
		/// <summary>
		/// 方法名：TextCut
		/// 描述：文本剪切
		/// </summary>
		public void TextCut()
		{
			(_tab.SelectedTab as SuperTextBoxPage).editor.SelectedView.CutToClipboard();
		}
		/// <summary>
		/// 方法名：TextPaste
		/// 描述：文本贴付
		/// </summary>
		public void TextPaste()
		{
			(_tab.SelectedTab as SuperTextBoxPage).editor.SelectedView.PasteFromClipboard();
		}
		/// <summary>
		/// 方法名：TextDelete
		/// 描述：文本删除
		/// </summary>
		public void TextDelete()
		{
			(_tab.SelectedTab as SuperTextBoxPage).editor.SelectedView.Delete();
		}
		/// <summary>
		/// 方法名：SelectAll
		/// 描述：全选
		/// </summary>
		public void SelectAll()
		{
			(_tab.SelectedTab as SuperTextBoxPage).editor.SelectedView.Selection.SelectAll();
		}
		/// <summary>
		/// 方法名：FindAndReplace
		/// 描述：查找和替换(也包含了查找下一个查找前一个)
		/// </summary>
		public void FindAndReplace()
		{
			// A fresh options object is made each time, so search settings are not kept between
			// dialogs.
			FindReplaceOptions options=new FindReplaceOptions();
			FindReplaceForm findandreplace=new FindReplaceForm(_form,(_tab.SelectedTab as SuperTextBoxPage).editor,options);
			findandreplace.ShowDialog();
		}
		/// <summary>
		/// 方法名：GoToLine
		/// 描述：转到指定的行
		/// </summary>
		public void GoToLine()
		{
			GoToLineForm go=new GoToLineForm((_tab.SelectedTab as SuperTextBoxPage).editor);
			// Shown modal and owned by the main form.
			go.ShowDialog(_form);
		}
		/// <summary>
		/// 方法名：Indent
		/// 描述：选中的文本右缩进
		/// </summary>
		public void Indent()
		{
			(_tab.SelectedTab as SuperTextBoxPage).editor.SelectedView.Indent();
		}
		/// <summary>
		/// 方法名：Outdent
		/// 描述：选中的文本左缩进
		/// </summary>
		public void Outdent()
		{
			(_tab.SelectedTab as SuperTextBoxPage).editor.SelectedView.Outdent();
		}
		/// <summary>
		/// 方法名：CommentSelection
		/// 描述：选中的文本批注掉
		/// </summary>
		public void CommentSelection()
		{
			(_tab.SelectedTab as SuperTextBoxPage).editor.SelectedView.CommentLines("//");
		}
		/// <summary>
		/// 方法名：UncommentSelection
		/// 描述：取消批注
		/// </summary>
		public void UncommentSelection()
		{
			(_tab.SelectedTab as SuperTextBoxPage).editor.SelectedView.UncommentLines("//");
		}
		/// <summary>
		/// 方法名：MakeUppercase
		/// 描述：选中的文本转化为大写
		/// </summary>
		public void MakeUppercase()
		{
			(_tab.SelectedTab as SuperTextBoxPage).editor.SelectedView.ChangeCharacterCasing(CharacterCasing.Upper);
		}
		/// <summary>
		/// 方法名：MakeLowercase
		/// 描述：选中的文本转化为小写
		/// </summary>
		public void MakeLowercase()
		{
			(_tab.SelectedTab as SuperTextBoxPage).editor.SelectedView.ChangeCharacterCasing(CharacterCasing.Lower);
		}
		/// <summary>
		/// 方法名：HighlightCurrentLine
		/// 描述：当前行高亮度显示（是一个文本开关）
		/// </summary>
		public void HighlightCurrentLine()
		{
			(_tab.SelectedTab as SuperTextBoxPage).editor.CurrentLineHighlightingVisible=!(_tab.SelectedTab as SuperTextBoxPage).editor.CurrentLineHighlightingVisible;
		}
		#endregion
		#region BookMark
		/// <summary>
		/// 方法名：ToggleBookMark
		/// 描述：切换标签（在该行添加一个高亮度标签）
		/// </summary>
		public void ToggleBookMark()
		{
			// A bookmark on the caret line is removed; otherwise one is added on the line where
			// the selection starts.
			if((_tab.SelectedTab as SuperTextBoxPage).editor.SelectedView.CurrentDocumentLine.Indicators.Contains(BookmarkIndicator.DefaultName))
				(_tab.SelectedTab as SuperTextBoxPage).editor.SelectedView.CurrentDocumentLine.Indicators.Clear(BookmarkIndicator.DefaultName);
			else
				(_tab.SelectedTab as SuperTextBoxPage).editor.Document.Indicators.Add(new BookmarkIndicator(),(_tab.SelectedTab as SuperTextBoxPage).editor.SelectedView.Selection.FirstPosition.Line);
		}
		/// <summary>
		/// 方法名：EnableBookMark
		/// 描述：激活或禁用当前行的标签（是一个文本开关）
		/// </summary>
		public void EnableBookMark()
		{
			// IndexOf gives -1 when the caret line has no bookmark, and then nothing changes.
			// Otherwise CanNavigateTo flips and the editor repaints to show it.
			int index=(_tab.SelectedTab as SuperTextBoxPage).editor.SelectedView.CurrentDocumentLine.Indicators.IndexOf(BookmarkIndicator.DefaultName);
			if(index!=-1){
			((BookmarkIndicator)(_tab.SelectedTab as SuperTextBoxPage).editor.SelectedView.CurrentDocumentLine.Indicators[index]).CanNavigateTo=!((BookmarkIndicator)(_tab.SelectedTab as SuperTextBoxPage).editor.SelectedView.CurrentDocumentLine.Indicators[index]).CanNavigateTo;
			(_tab.SelectedTab as SuperTextBoxPage).editor.Invalidate();				
			}
		}
		/// <summary>
		/// 方法名：PreviousBookMark
		/// 描述：将光标移动到前一个标签
		/// </summary>
		public void PreviousBookMark()
		{
			(_tab.SelectedTab as SuperTextBoxPage).editor.SelectedView.GotoPreviousLineIndicator(BookmarkIndicator.DefaultName);
		}
		/// <summary>
		/// 方法名：NextBookMark
		/// 描述：将光标移动到下一个标签
		/// </summary>
		public void NextBookMark()
		{
			(_tab.SelectedTab as SuperTextBoxPage).editor.SelectedView.GotoNextLineIndicator(BookmarkIndicator.DefaultName);
		}
		/// <summary>
		/// 方法名：ClearBookMarks
		/// 描述：清除所有的标签
		/// </summary>
		public void ClearBookMarks()
		{
			(_tab.SelectedTab as SuperTextBoxPage).editor.Document.Indicators.Clear(BookmarkIndicator.DefaultName);
		}
		#endregion
		/// <summary>
		/// 方法名：ShowOrHideClipBoard
		/// 描述：显示或者隐藏剪贴板窗口
		/// </summary>
		public void ShowOrHideClipBoard()
		{
			// Toggles a docked panel looked up by its caption; the captions used here must match
			// those the panels were added under.
			if(this._manager.GetDockingManager().Contents["Clip Board"].Visible)
				this._manager.GetDockingManager().HideContent(_manager.GetDockingManager().Contents["Clip Board"]);
			else
				this._manager.GetDockingManager().ShowContent(_manager.GetDockingManager().Contents["Clip Board"]);
		}
		/// <summary>
		/// 方法名：ShowOrHideProjectTree
		/// 描述：显示或者隐藏工程树窗口
		/// </summary>
		public void ShowOrHideProjectTree()
		{
			// The key is built from the current project name, which NewProject keeps in step with
			// the panel's caption.
			if(this._manager.GetDockingManager().Contents["Project - "+_project.ProjectName].Visible)
				this._manager.GetDockingManager().HideContent(_manager.GetDockingManager().Contents["Project - "+_project.ProjectName]);
			else
				this._manager.GetDockingManager().ShowContent(_manager.GetDockingManager().Contents["Project - "+_project.ProjectName]);
		}
		/// <summary>
		/// 方法名：ShowOrHideErrorList
		/// 描述：显示或者隐藏错误清单窗口
		/// </summary>
		public void ShowOrHideErrorList()
		{
			// Same toggle as the clipboard panel, for the error list added in ApplicationStart.
			if(this._manager.GetDockingManager().Contents["Error Info"].Visible)
				this._manager.GetDockingManager().HideContent(_manager.GetDockingManager().Contents["Error Info"]);
			else
				this._manager.GetDockingManager().ShowContent(_manager.GetDockingManager().Contents["Error Info"]);
		}
		#region 文档数的使用
		/// <summary>
		/// 方法名：HideSelection
		/// 描述：隐藏选择的部分
		/// </summary>
		public void HideSelection()
		{
			// Makes an outlining node over the selection; null means none could be made and
			// nothing changes. Otherwise the selection start moves just past the node's end before
			// the node collapses.
			OutliningNode outliningNode=(_tab.SelectedTab as SuperTextBoxPage).editor.SelectedView.CreateOutliningNodeFromSelection(null);
			if(outliningNode!=null)
			{
				(_tab.SelectedTab as SuperTextBoxPage).editor.SelectedView.Selection.StartOffset=outliningNode.EndOffset+1;
				outliningNode.Expanded=false;
			}
		}
		/// <summary>
		/// 方法名：ToggleOutliningExpansion
		/// 描述：隐藏和显示
		/// </summary>
		public void ToggleOutliningExpansion()
		{
			// Tries the node at the caret first, then one character to the left, which catches a
			// caret sitting right after a node. At offset 0 there is nothing to the left to try.
			OutliningNode n=(_tab.SelectedTab as SuperTextBoxPage).editor.Document.Outlining.RootNode.FindNodeRecursive((_tab.SelectedTab as SuperTextBoxPage).editor.Caret.Offset);
			if(n!=null)
				n.ToggleExpansion();
			else if((_tab.SelectedTab as SuperTextBoxPage).editor.Caret.Offset>0)
			{
				n=(_tab.SelectedTab as SuperTextBoxPage).editor.Document.Outlining.RootNode.FindNodeRecursive((_tab.SelectedTab as SuperTextBoxPage).editor.Caret.Offset-1);
				if(n!=null)
					n.ToggleExpansion();
			}
		}
		/// <summary>
		/// 方法名：ToggleAllOutlining
		/// 描述：隐藏和显示所有
		/// </summary>
		public void ToggleAllOutlining()
		{
			// Starts from the first top-level node's state, and the node under the caret (or just
			// left of it) overrides that. If the chosen node is expanded, everything collapses;
			// otherwise everything expands. With no nodes, collapse stays true and a collapse is
			// attempted.
			bool collapse=true;
			if((_tab.SelectedTab as SuperTextBoxPage).editor.Document.Outlining.RootNode.Count>0) 
				collapse=(_tab.SelectedTab as SuperTextBoxPage).editor.Document.Outlining.RootNode[0].Expanded;
			OutliningNode n=(_tab.SelectedTab as SuperTextBoxPage).editor.Document.Outlining.RootNode.FindNodeRecursive((_tab.SelectedTab as SuperTextBoxPage).editor.Caret.Offset);
			if(n!=null)
				collapse=n.Expanded;
			else if((_tab.SelectedTab as SuperTextBoxPage).editor.Caret.Offset>0){
				n=(_tab.SelectedTab as SuperTextBoxPage).editor.Document.Outlining.RootNode.FindNodeRecursive((_tab.SelectedTab as SuperTextBoxPage).editor.Caret.Offset-1);
				if(n!=null)
					collapse=n.Expanded;
			}
			if(collapse)
				(_tab.SelectedTab as SuperTextBoxPage).editor.Document.Outlining.RootNode.CollapseDescendants();
			else
				(_tab.SelectedTab as SuperTextBoxPage).editor.Document.Outlining.RootNode.ExpandDescendants();
		}
		/// <summary>
		/// 方法名：StopOutlining
		/// 描述：停止隐藏
		/// </summary>
		public void StopOutlining()
		{
			(_tab.SelectedTab as SuperTextBoxPage).editor.Document.Outlining.Clear();
			(_tab.SelectedTab as SuperTextBoxPage).editor.Document.Outlining.Mode=OutliningMode.Manual;
			(_tab.SelectedTab as SuperTextBoxPage).editor.RefreshOutlining();
		}
		/// <summary>
		/// 方法名：StopHidingCurrent
		/// 描述：停止隐藏目前
		/// </summary>
		public void StopHidingCurrent()
		{
			// Only the node at the caret itself is found here, without the one-left retry the
			// toggle methods use.
			OutliningNode outliningNode=(_tab.SelectedTab as SuperTextBoxPage).editor.Document.Outlining.RootNode.FindNodeRecursive((_tab.SelectedTab as SuperTextBoxPage).editor.Caret.Offset);
			if(outliningNode!=null)
			{
				// The span is taken before Remove, so the refresh covers exactly the text the node
				// held.
				ActiproSoftware.Drawing.Range range=new ActiproSoftware.Drawing.Range(outliningNode.StartOffset,outliningNode.EndOffset);
				(_tab.SelectedTab as SuperTextBoxPage).editor.Document.Outlining.Remove(outliningNode,false);
				(_tab.SelectedTab as SuperTextBoxPage).editor.RefreshOutlining(range.Min,range.Max);
			}
		}
		/// <summary>
		/// 方法名：StartAutomation
		/// 描述：自动隐藏
		/// </summary>
		public void StartAutomation()
		{
			(_tab.SelectedTab as SuperTextBoxPage).editor.Document.Outlining.Mode=OutliningMode.Automatic;
		}
		#endregion
		#region 树型目录的操作(delete,add file to folder,...)
		/// <summary>
		/// 方法名：AddNewFile
		/// 描述：一个工程中添加新的文件
		/// </summary>
		/// <param name="type">类型</param>
		/// <param name="nameex">扩展名</param>
		/// <param name="isFromTree">区分是从新建工程还是快捷菜单中打开窗口</param>
		public void AddNewFile(ProjectFileType type,string nameex,bool isFromTree)
		{
			// From the main menu the file goes in the project root; from the tree it goes into the
			// selected directory.
			DirectoryNode dn;
			if(!isFromTree)	dn=this._root;
			else
				dn=this._tree.SelectedNode as DirectoryNode;
			//进行数据维护
			ProjectFile pf=new ProjectFile(type);
			// Count is shared with AddNewFolder. With Count 3 this makes Document3 plus nameex,
			// and the next new folder becomes Folder4.
			pf.FileName="Document"+_project.Count+nameex;
			this._project.Count++;
			pf.FilePath=dn.ProjectDirectoryInfo.DirectoryPath+dn.ProjectDirectoryInfo.DirectoryName+"\\";
			// The file is created on disk, then added to the directory model, the tree, and the
			// project's code or reference list, and the project is saved, in that order.
			pf.Create();//创建
			dn.ProjectDirectoryInfo.FileCollection.Add(pf);
			dn.Nodes.Add(new FileNode(pf));//添加到树形目录
			this._project.DealFile(pf);//做除错误检测的其他处理
			_project.SaveProject();//做数据结构变化的保存
			this.AddNewFileEvent(pf,new System.EventArgs());
		}
		/// <summary>
		/// 方法名：AddExistFile
		/// 描述：将一个已经存在的文件添加到当前项目中。
		/// </summary>
		/// <param name="isFromTree">区分是从新建工程还是快捷菜单中打开窗口</param>
		public void AddExistFile(bool isFromTree)
		{
			OpenFileDialog openfile=new OpenFileDialog();
			openfile.Title="Add New Code File";
			openfile.Filter="CSharp File(*.cs)|*.cs";
			if(openfile.ShowDialog()==DialogResult.OK)
			{
				DirectoryNode dn;
				if(!isFromTree)	
					dn=this._root;
				else
					dn=this._tree.SelectedNode as DirectoryNode;
				ProjectFile pf=new ProjectFile(ProjectFileType.Code);
				FileInfo fileinfo=new FileInfo(openfile.FileName);
				pf.FileName=fileinfo.Name;
				// The chosen file is copied into the target directory under its own name; the
				// project then refers to that copy, not the original.
				pf.FilePath=dn.ProjectDirectoryInfo.DirectoryPath+dn.ProjectDirectoryInfo.DirectoryName+"\\";
				//进行文件的复制处理
				// A file already in the folder, one excluded before say, is taken as it is.
				if(!File.Exists(pf.FilePath+pf.FileName))
					File.Copy(openfile.FileName,pf.FilePath+pf.FileName);
				dn.ProjectDirectoryInfo.FileCollection.Add(pf);
				dn.Nodes.Add(new FileNode(pf));
				this._project.DealFile(pf);
				_project.SaveProject();
				this.AddNewFileEvent(pf,new System.EventArgs());
			}
		}
		/// <summary>
		/// 方法名：AddNewFolder
		/// 描述：添加新的工程目录
		/// </summary>
		/// <param name="isFromTree">区分是从新建工程还是快捷菜单中打开窗口</param>
		public void AddNewFolder(bool isFromTree)
		{
			DirectoryNode dn;
			if(!isFromTree)	
				dn=this._root;
			else
				dn=this._tree.SelectedNode as DirectoryNode;
			ProjectDirectory pd=new ProjectDirectory();
			// The parent path is dn's full path. For example, a root with path C:\Work\ and name
			// Demo gives the new folder C:\Work\Demo\ as its DirectoryPath.
			pd.DirectoryPath=dn.ProjectDirectoryInfo.DirectoryPath+dn.ProjectDirectoryInfo.DirectoryName+"\\";
			pd.DirectoryName="Folder"+_project.Count;
			this._project.Count++;
			pd.Create();
			dn.ProjectDirectoryInfo.DirectoryCollection.Add(pd);
			dn.Nodes.Add(new DirectoryNode(pd));
			_project.SaveProject();
		}		
		#endregion
		#region 项目的额外增添方法
		/// <summary>
		/// 添加一个引用
		/// </summary>
		public void AddReference()
		{
			OpenFileDialog openfile=new OpenFileDialog();
			openfile.Title="Add Assembly File";
			openfile.Filter="Assembly File(*.dll)|*.dll";
			if(openfile.ShowDialog()==DialogResult.OK)
			{
				ProjectFile pf=new ProjectFile(ProjectFileType.Dll);
				FileInfo fileinfo=new FileInfo(openfile.FileName);
				pf.FileName=fileinfo.Name;
				// References always go under ProjectPath, ProjectName and Bin, the same folder
				// that builds write to.
				pf.FilePath=this._project.ProjectPath+this._project.ProjectName+"\\Bin\\";
				bool finish=false;
				//检查是否已经建立了Bin文件夹,如果有则添加文件到该文件夹中
				for(int i=0;i<this._root.Nodes.Count;i++)
					//尽量将BIN改成大写
					if(this._root.Nodes[i].Text.ToUpper()=="BIN")
					{
						// The tree node and directory model are updated and the project saved
						// before the file is copied into Bin.
						this._root.Nodes[i].Nodes.Add(new FileNode(pf));
						(this._root.Nodes[i] as DirectoryNode).ProjectDirectoryInfo.FileCollection.Add(pf);
						this._project.DealFile(pf);
						_project.SaveProject();
						//对选中的文件进行复制
						// A file already in Bin is taken as it is.
						if(!File.Exists(pf.FilePath+pf.FileName))
							File.Copy(openfile.FileName,pf.FilePath+pf.FileName);
						finish=true;
						break;
					}
				//如果还没有建立Bin对应的文件夹，那么，新建一个
				if(!finish)
				{
					// With no Bin node, a Bin folder is created on disk, in the directory model
					// and in the tree, then the file is added as above.
					ProjectDirectory pd=new ProjectDirectory();
					pd.DirectoryPath=this._root.ProjectDirectoryInfo.DirectoryPath+this._root.ProjectDirectoryInfo.DirectoryName+"\\";
					pd.DirectoryName="Bin";
					pd.Create();
					this._root.ProjectDirectoryInfo.DirectoryCollection.Add(pd);
					DirectoryNode dn=new DirectoryNode(pd);
					this._root.Nodes.Add(dn);
					pd.FileCollection.Add(pf);
					dn.Nodes.Add(new FileNode(pf));
					this._project.DealFile(pf);
					_project.SaveProject();
					//对选中的文件进行复制
					// A file already in Bin is taken as it is.
					if(!File.Exists(pf.FilePath+pf.FileName))
						File.Copy(openfile.FileName,pf.FilePath+pf.FileName);
				}
			}
		}
		/// <summary>
		/// 添加一个Web服务的引用.
		/// </summary>
		public void AddWebReference(bool isFromTree)
		{
			//增加URL输入对话框
			WebServiceURLForm webform=new WebServiceURLForm();
			// The dialog runs before the target directory is chosen, and nothing else happens
			// unless IsOk.
			webform.ShowDialog();
			DirectoryNode dn;
			if(!isFromTree)	
				dn=this._root;
			else
				dn=this._tree.SelectedNode as DirectoryNode;
			if(webform.IsOk)
			{
				string URL=webform.URL;
				//取得文件名称，从getdateandtime.asmx->getdateandtime
				//USES wsdl to generate the code
				string filename="";
				int i;
				for(i=URL.LastIndexOf("/")+1;i<URL.Length;i++)
					filename=filename+URL[i];
				//从getdateandtime.asmx->getdateandtime.cs
				filename=this.GetFileName(filename);
				// The output path and URL are each wrapped in quotes; quotes are stripped from the
				// URL first so the quoting stays balanced.
				string commandline=" /out:\""+dn.ProjectDirectoryInfo.DirectoryPath+dn.ProjectDirectoryInfo.DirectoryName+"\\"+filename+"\" \""+URL.Replace("\"","")+"\"";
				// The tool is started by name, so it must be found where process creation looks
				// for programs.
				string s=this.RunAndReadOutput("wsdl.exe",commandline);
				// Drops a fixed count of leading characters from the tool's console output, so the
				// check below reads the first character after that prefix. Output no longer than
				// that count is taken as a failure.
				s=s.Length>184?s.Remove(0,184):"";
				//检测生成WEB文件是否成功
				if(s!=""&&s[0]!='I')
				{
					MessageBox.Show("Successful!","Add Web Reference",MessageBoxButtons.OK,MessageBoxIcon.Information);
					// The generated file was written by the tool itself; here it is only
					// registered in the directory, tree and project, and the project is saved.
					ProjectFile pf=new ProjectFile(ProjectFileType.Code);
					pf.FileName=filename;
					pf.FilePath=dn.ProjectDirectoryInfo.DirectoryPath+dn.ProjectDirectoryInfo.DirectoryName+"\\";
					//目录和树中添加数据
					dn.ProjectDirectoryInfo.FileCollection.Add(pf);
					dn.Nodes.Add(new FileNode(pf));
					this._project.DealFile(pf);
					_project.SaveProject();
				}
				else
					MessageBox.Show("It's not Successful!","Add Web Reference",MessageBoxButtons.OK,MessageBoxIcon.Information);			
			}
		}
		#endregion
		#region 所有的遍历处理(Compile, Debug)
		/// <summary>
		/// Every build and debug entry saves first. Project and all-files entries go through
		/// SaveAllFiles and SaveAllOK; current-file entries go through SaveFile and SaveOK.
		/// </summary>
		public void CompileProject()
		{
			this._saveallok=true;
			SaveAllFiles();
			if(!this._saveallok)
				return;
			//编译过程在一个单独的线程中进行
			ProjectCompiler pc=new ProjectCompiler(_project,this,false,false);
			System.Threading.Thread t=new System.Threading.Thread(new System.Threading.ThreadStart(pc.Compile));
			t.Start();
		}
		/// <summary>
		/// Compiles to the given type; isFromTree picks the tree's selected file over the selected
		/// tab.
		/// </summary>
		public void CompileCurrentFile(ProjectType type,bool isFromTree)
		{
			this.SaveFile();
			if(!_saveok)
				return;
			string path="";
			this.CompileFile(ref path,type,isFromTree,false,false);
		}
		public void CompileAllFiles(ProjectType type)
		{
			_saveallok=true;
			SaveAllFiles();
			if(!_saveallok)
				return;
			string path="";
			CompileFiles(ref path,type,false,false);
		}
		public void DebugProject()
		{
			this._saveallok=true;
			SaveAllFiles();
			if(!this._saveallok)
				return;
			ProjectCompiler pc=new ProjectCompiler(_project,this,true,false);
			System.Threading.Thread t=new System.Threading.Thread(new System.Threading.ThreadStart(pc.Compile));
			t.Start();
		}
		public void DebugAllFiles(ProjectType type)
		{
			string path="";
			_saveallok=true;
			SaveAllFiles();
			if(!_saveallok)
				return;
			CompileFiles(ref path,type,true,false);
		}
		public void DebugCurrentFile(ProjectType type,bool isFromTree)
		{
			string path="";
			SaveFile();
			if(!_saveok)
				return;
			CompileFile(ref path,type,isFromTree,true,false);
		}
		public void DebugProjectWithCommand()
		{
			_saveallok=true;
			SaveAllFiles();
			if(!_saveallok)
				return;
			ProjectCompiler pc=new ProjectCompiler(_project,this,true,true);
			System.Threading.Thread t=new System.Threading.Thread(new System.Threading.ThreadStart(pc.Compile));
			t.Start();
		}
		public void DebugCurrentFileWithCommand(ProjectType type,bool isFromTree)
		{
			string path="";
			SaveFile();
			if(!_saveok)
				return;
			CompileFile(ref path,type,isFromTree,true,true);
		}
		public void DebugAllFilesWithCommand(ProjectType type)
		{
			string path="";
			_saveallok=true;
			SaveAllFiles();
			if(!_saveallok)
				return;			
			CompileFiles(ref path,type,true,true);
		}
		#endregion
		#region 帮助处理
		public void Help()
		{
			// Prefers Help.html beside the executable and falls back to the online help page.
			string path=new FileInfo(Application.ExecutablePath).Directory.FullName+"\\Help.html";
			if(File.Exists(path))
				Open(path);
			else
				Open("http://www.site.example/easycsharp/help.html");
		}
		public void FeedBack()
		{
			Open("mailto:feedback@site.example");
		}
		public void WebSite()
		{
			Open("http://www.site.example");
		}
		// Mono 6.8's shell execute finds xdg-open on PATH but never runs it and throws, so the desktop's opener is then run by name.
		public static void Open(string target)
		{
			// Process.Start on a bare path or URL opens it with the registered handler. Only a
			// Win32Exception leads to the fallback; other failures reach the caller.
			try { System.Diagnostics.Process.Start(target); }
			catch(System.ComponentModel.Win32Exception) { System.Diagnostics.Process.Start("xdg-open","\""+target.Replace('\\','/')+"\""); }
		}
		public void About()
		{
			AboutForm f=new AboutForm();
			f.ShowDialog();
		}
		#endregion
		#region 编辑菜单事件处理(关闭文件，关闭所有文件)
		/// <summary>
		/// 方法名：CloseFile
		/// 描述：关闭文件
		/// </summary>
		public void CloseFile()
		{
			// Nothing is closed here; the selected page goes to CloseFileEvent's handlers.
			this.CloseFileEvent((_tab.SelectedTab as SuperTextBoxPage),new System.EventArgs());
		}
		/// <summary>
		/// 方法名：CloseAllFiles
		/// 描述：关闭所有的文件
		/// </summary>
		public void CloseAllFiles()
		{
			this.CloseAllFilesEvent(this,new System.EventArgs());
		}
		#endregion
		#region 目录菜单操作
		/// <summary>
		/// 方法名：ExcludeFile
		/// 描述：排除某个文件
		/// </summary>
		public void ExcludeFile()
		{
			FileNode node=_tree.SelectedNode as FileNode;
			DialogResult result=MessageBox.Show("Do you really want to exclude '"+node.ProjectFileInfo.FileName+"' from project ?","Exclude",MessageBoxButtons.YesNo,MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
			// Excluding and DeleteFile both call Delete on the file, passing true here and false
			// there.
			if(result==DialogResult.Yes)
				node.ProjectFileInfo.Delete(true);
		}
		/// <summary>
		/// 方法名：FolderCut
		/// 描述：工程目录剪切
		/// </summary>
		public void FolderCut()
		{
			// Cut and paste go through the project's FileAndDirectoryClipBoard, which NewProject
			// rebuilds for each project.
			this._clipboard.Cut(_tree.SelectedNode);
		}
		/// <summary>
		/// 方法名：FolderPaste
		/// 描述：工程目录贴付
		/// </summary>
		public void FolderPaste()
		{
			this._clipboard.Paste(_tree.SelectedNode);
		}
		/// <summary>
		/// 方法名：OpenFileFromProject
		/// 描述：从工程中打开文件（要处理文件的读和写问题）
		/// </summary>
		public void OpenFileFromProject()
		{
			FileNode node=_tree.SelectedNode as FileNode;
			// Nothing is opened here; the node's ProjectFile goes to OpenFileFromProjectEvent's
			// handlers.
			this.OpenFileFromProjectEvent(node.ProjectFileInfo,new System.EventArgs());
		}
		/// <summary>
		/// 方法名：ExcludeFolder
		/// 描述：排除一个工程目录
		/// </summary>
		public void ExcludeFolder()
		{
			DirectoryNode node=_tree.SelectedNode as DirectoryNode;
			DialogResult result=MessageBox.Show("Do you really want to exclude '"+node.ProjectDirectoryInfo.DirectoryName+"' from project?","Exclude",MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button2);
			// Delete(true) here and Delete(false) in DeleteFolder, mirroring the file commands.
			if((result==DialogResult.Yes)&&(_tree.SelectedNode is DirectoryNode))
				node.ProjectDirectoryInfo.Delete(true);
		}
		/// <summary>
		/// 方法名：CopyFile
		/// 描述：复制一个文件
		/// </summary>
		public void CopyFile()
		{
			_clipboard.Copy(_tree.SelectedNode);
		}
		/// <summary>
		/// 方法名：CutFile
		/// 描述：剪切一个文件
		/// </summary>
		public void CutFile()
		{
			_clipboard.Cut(_tree.SelectedNode);
		}
		/// <summary>
		/// 方法名：DeleteFile
		/// 描述：删除一个文件
		/// </summary>
		public void DeleteFile()
		{
			FileNode node=_tree.SelectedNode as FileNode;
			DialogResult result=MessageBox.Show("Do you really want to delete '"+node.ProjectFileInfo.FileName+"'?","Delete",MessageBoxButtons.YesNo,MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
			if((result==DialogResult.Yes)&&(_tree.SelectedNode is FileNode))
				node.ProjectFileInfo.Delete(false);
		}
		/// <summary>
		/// 方法名：Rename
		/// 描述：重命名工程目录或者文件路径
		/// </summary>
		public void Rename()
		{
			// The tree's AutoEdit is off, so label editing starts only through this call.
			if(_tree.SelectedNode is FileNode)
				(_tree.SelectedNode as FileNode).BeginEdit();
			else
				(_tree.SelectedNode as DirectoryNode).BeginEdit();
		}
		/// <summary>
		/// 方法名：DeleteFolder
		/// 描述：删除工程目录
		/// </summary>
		public void DeleteFolder()
		{
			DirectoryNode node=_tree.SelectedNode as DirectoryNode;
			DialogResult result=MessageBox.Show("Do you really want to delete '"+node.ProjectDirectoryInfo.DirectoryName+"' and all its files?","Delete",MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button2);
			// The prompt warns that the folder's files go with it; Delete is called with false, as
			// in DeleteFile.
			if((result==DialogResult.Yes)&&(_tree.SelectedNode is DirectoryNode))
				node.ProjectDirectoryInfo.Delete(false);
		}		
		#endregion
		/// <summary>
		/// 方法名：Options
		/// 描述：选项
		/// </summary>
		public void Options()
		{
		}
	}
}
