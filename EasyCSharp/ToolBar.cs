/*
 * Builds the main command strip from an embedded image list and passes each button click to the
 * matching method on the application object. It listens to the tab control's selection changes and
 * turns the editing, saving and printing buttons on or off as tab pages appear and disappear. The
 * new-file and open-file buttons are never disabled. The _hastab field remembers the last state,
 * so the buttons are reset only when the page count crosses between zero and non-zero. The
 * application's tab control must exist before this tool bar is constructed.
 */
namespace EasyCSharp
{
	using System;
	using System.Resources;
	using System.Reflection;
	using System.Drawing;
	using System.Windows.Forms;
	using Crownwood.DotNetMagic.Controls;
	using Crownwood.DotNetMagic.Controls.Command;

	/// <summary>
	/// 主要工具栏
	/// </summary>
	public class ToolBar:ToolControl
	{
		/// <summary>
		/// 应用程序摘要
		/// </summary>
		private ECSApplication _application;
		/// <summary>
		/// 是否拥有TabPage
		/// </summary>
		private bool _hastab;
		/// <summary>
		/// 图像列表
		/// </summary>
		private ImageList _list;
		/// <summary>
		/// 资源管理器
		/// </summary>
		private ResourceManager _rm;
		/// <summary>
		/// 新代码命令
		/// </summary>
		private Crownwood.DotNetMagic.Controls.Command.ButtonCommand _NewCodeFile;
		/// <summary>
		/// 打开命令
		/// </summary>
		private Crownwood.DotNetMagic.Controls.Command.ButtonCommand _OpenFile;
		/// <summary>
		/// 保存命令
		/// </summary>
		private Crownwood.DotNetMagic.Controls.Command.ButtonCommand _SaveFile;
		/// <summary>
		/// 分隔符
		/// </summary>
		private Crownwood.DotNetMagic.Controls.Command.SeparatorCommand _T1;
		/// <summary>
		/// 打印命令
		/// </summary>
		private Crownwood.DotNetMagic.Controls.Command.ButtonCommand _Print;
		/// <summary>
		/// 打印预览命令
		/// </summary>
		private Crownwood.DotNetMagic.Controls.Command.ButtonCommand _PrintPreview;
		/// <summary>
		/// 分隔符
		/// </summary>
		private Crownwood.DotNetMagic.Controls.Command.SeparatorCommand _T2;
		/// <summary>
		/// 复制命令
		/// </summary>
		private Crownwood.DotNetMagic.Controls.Command.ButtonCommand _Copy;
		/// <summary>
		/// 剪切命令
		/// </summary>
		private Crownwood.DotNetMagic.Controls.Command.ButtonCommand _Cut;
		/// <summary>
		/// 粘贴命令
		/// </summary>
		private Crownwood.DotNetMagic.Controls.Command.ButtonCommand _Paste;
		/// <summary>
		/// 删除命令
		/// </summary>
		private Crownwood.DotNetMagic.Controls.Command.ButtonCommand _Delete;
		/// <summary>
		/// 分隔符
		/// </summary>
		private Crownwood.DotNetMagic.Controls.Command.SeparatorCommand _T3;
		/// <summary>
		/// 撤销命令
		/// </summary>
		private Crownwood.DotNetMagic.Controls.Command.ButtonCommand _Undo;
		/// <summary>
		/// 重做命令
		/// </summary>
		private Crownwood.DotNetMagic.Controls.Command.ButtonCommand _Redo;
		/// <summary>
		/// 分隔符
		/// </summary>
		private Crownwood.DotNetMagic.Controls.Command.SeparatorCommand _T4;
		/// <summary>
		/// 查找替换命令
		/// </summary>
		private Crownwood.DotNetMagic.Controls.Command.ButtonCommand _FindAndReplace;
		/// <summary>
		/// 分隔符
		/// </summary>
		private Crownwood.DotNetMagic.Controls.Command.SeparatorCommand _T5;
		/// <summary>
		/// 缩进命令
		/// </summary>
		private Crownwood.DotNetMagic.Controls.Command.ButtonCommand _Indent;
		/// <summary>
		/// 减少缩进量命令
		/// </summary>
		private Crownwood.DotNetMagic.Controls.Command.ButtonCommand _Outdent;
		/// <summary>
		/// 分隔符
		/// </summary>
		private Crownwood.DotNetMagic.Controls.Command.SeparatorCommand _T6;
		/// <summary>
		/// 注释所选命令
		/// </summary>
		private Crownwood.DotNetMagic.Controls.Command.ButtonCommand _CommentSelection;
		/// <summary>
		/// 取消注释所选命令
		/// </summary>
		private Crownwood.DotNetMagic.Controls.Command.ButtonCommand _UncommentSelection;
		/// <summary>
		/// 分隔符
		/// </summary>
		private Crownwood.DotNetMagic.Controls.Command.SeparatorCommand _T7;
		/// <summary>
		/// 切换书签命令
		/// </summary>
		private Crownwood.DotNetMagic.Controls.Command.ButtonCommand _ToggleBookMark;
		/// <summary>
		/// 上一个书签命令
		/// </summary>
		private Crownwood.DotNetMagic.Controls.Command.ButtonCommand _PreviousBookMark;
		/// <summary>
		/// 下一个书签命令
		/// </summary>
		private Crownwood.DotNetMagic.Controls.Command.ButtonCommand _NextBookMark;
		/// <summary>
		/// 清除所有书签命令
		/// </summary>
		private Crownwood.DotNetMagic.Controls.Command.ButtonCommand _ClearBookMarks;

		#region 工具栏选项显示控制

		/// <summary>
		/// 无TabPage时
		/// </summary>
		private void NoTabPage()
		{
			// Disables every command that needs an open page. New code file and open file are left
			// out, so the user can still create or open a file with no page showing.
			_SaveFile.Enabled = false;
			_Print.Enabled = false;
			_PrintPreview.Enabled = false;
			_Copy.Enabled = false;
			_Cut.Enabled = false;
			_Paste.Enabled = false;
			_Delete.Enabled = false;
			_Undo.Enabled = false;
			_Redo.Enabled = false;
			_FindAndReplace.Enabled = false;
			_Indent.Enabled = false;
			_Outdent.Enabled = false;
			_CommentSelection.Enabled = false;
			_UncommentSelection.Enabled = false;
			_ToggleBookMark.Enabled = false;
			_PreviousBookMark.Enabled = false;
			_NextBookMark.Enabled = false;
			_ClearBookMarks.Enabled = false;

			// Recorded so that _HaveTab can tell when the page count later becomes non-zero.
			_hastab = false;
		}

		/// <summary>
		/// 有TabPage时
		/// </summary>
		private void HaveTabPage()
		{
			// The mirror of NoTabPage: it enables the same eighteen commands that NoTabPage
			// disables.
			_SaveFile.Enabled = true;
			_Print.Enabled = true;
			_PrintPreview.Enabled = true;
			_Copy.Enabled = true;
			_Cut.Enabled = true;
			_Paste.Enabled = true;
			_Delete.Enabled = true;
			_Undo.Enabled = true;
			_Redo.Enabled = true;
			_FindAndReplace.Enabled = true;
			_Indent.Enabled = true;
			_Outdent.Enabled = true;
			_CommentSelection.Enabled = true;
			_UncommentSelection.Enabled = true;
			_ToggleBookMark.Enabled = true;
			_PreviousBookMark.Enabled = true;
			_NextBookMark.Enabled = true;
			_ClearBookMarks.Enabled = true;

			// Recorded so that _HaveTab disables the buttons again only once the last page closes.
			_hastab = true;
		}

		#endregion

		#region 初始化

		/// <summary>
		/// 初始化
		/// </summary>
		private void Init()
		{
			#region 设置按钮

			// The ToolBar resource holds the serialized image list. The buttons below pick images
			// by position, so the image order in that resource must match the indices used here.
			_rm = new ResourceManager("ToolBar",Assembly.GetExecutingAssembly());
			_list = new ImageList();
			_list.ImageStream = (ImageListStreamer)_rm.GetObject("imageList.ImageStream");
			_list.TransparentColor = Color.Transparent;

			// A second resource set supplies the clear-bookmarks image, which is looked up by name
			// rather than taken from the list.
			ResourceManager icons = new ResourceManager("ICO",Assembly.GetExecutingAssembly());

			// Each ButtonCommand gets an image, empty text, null as its third argument, and its
			// click handler. Indices 12 and 18 are skipped, so those list images go unused here.
			_NewCodeFile = new ButtonCommand(_list.Images[0],"",null,new EventHandler(c_NewCodeFile));
			_OpenFile = new ButtonCommand(_list.Images[1],"",null,new EventHandler(c_OpenFile));
			_SaveFile = new ButtonCommand(_list.Images[2],"",null,new EventHandler(c_SaveFile));
			_T1 = new SeparatorCommand();
			_Print = new ButtonCommand(_list.Images[3],"",null,new EventHandler(c_Print));
			_PrintPreview = new ButtonCommand(_list.Images[4],"",null,new EventHandler(c_PrintPreview));
			_T2 = new SeparatorCommand();
			_Cut = new ButtonCommand(_list.Images[5],"",null,new EventHandler(c_Cut));
			_Copy = new ButtonCommand(_list.Images[6],"",null,new EventHandler(c_Copy));
			_Paste = new ButtonCommand(_list.Images[7],"",null,new EventHandler(c_Paste));
			_Delete = new ButtonCommand(_list.Images[8],"",null,new EventHandler(c_Delete));
			_T3 = new SeparatorCommand();
			_Undo = new ButtonCommand(_list.Images[9],"",null,new EventHandler(c_Undo));
			_Redo = new ButtonCommand(_list.Images[10],"",null,new EventHandler(c_Redo));
			_T4 = new SeparatorCommand();
			_FindAndReplace = new ButtonCommand(_list.Images[11],"",null,new EventHandler(c_FindAndReplace));
			_T5 = new SeparatorCommand();
			_Indent = new ButtonCommand(_list.Images[13],"",null,new EventHandler(c_Indent));
			_Outdent = new ButtonCommand(_list.Images[14],"",null,new EventHandler(c_Outdent));
			_T6 = new SeparatorCommand();
			_CommentSelection = new ButtonCommand(_list.Images[15],"",null,new EventHandler(c_CommentSelection));
			_UncommentSelection = new ButtonCommand(_list.Images[16],"",null,new EventHandler(c_UncommentSelection));
			_T7 = new SeparatorCommand();
			_ToggleBookMark = new ButtonCommand(_list.Images[17],"",null,new EventHandler(c_ToggleBookMark));
			_PreviousBookMark = new ButtonCommand(_list.Images[19],"",null,new EventHandler(c_PreviousBookMark));
			_NextBookMark = new ButtonCommand(_list.Images[20],"",null,new EventHandler(c_NextBookMark));
			// This is the only button whose image comes from the ICO resource instead of the image
			// list.
			_ClearBookMarks = new ButtonCommand((Image)icons.GetObject("ClearBookMark.png"),"",null,new EventHandler(c_ClearBookMarks));

			// The button text is empty, so these tooltips are the only text the buttons show.
			_NewCodeFile.Tooltip = "New Code File";
			_OpenFile.Tooltip = "Open File";
			_SaveFile.Tooltip = "Save File";
			_Print.Tooltip = "Print";
			_PrintPreview.Tooltip = "Print Preview";
			_Cut.Tooltip = "Cut";
			_Copy.Tooltip = "Copy";
			_Paste.Tooltip = "Paste";
			_Delete.Tooltip = "Delete";
			_Undo.Tooltip = "Undo";
			_Redo.Tooltip = "Redo";
			_FindAndReplace.Tooltip = "Find And Replace";
			_Indent.Tooltip = "Indent";
			_Outdent.Tooltip = "Outdent";
			_CommentSelection.Tooltip = "Comment Selection";
			_UncommentSelection.Tooltip = "Uncomment Selection";
			_ToggleBookMark.Tooltip = "Toggle Bookmark";
			_PreviousBookMark.Tooltip = "Previous Bookmark";
			_NextBookMark.Tooltip = "Next Bookmark";
			_ClearBookMarks.Tooltip = "Clear Bookmarks";
			#endregion

			#region 添加按钮

			// The order of this array is the order on screen. The separators split the buttons
			// into groups: file, print, clipboard, undo and redo, find, indent, comment and
			// bookmarks.
			this.Commands.AddRange(new Crownwood.DotNetMagic.Controls.Command.CommandBase[]
			{
				_NewCodeFile,
				_OpenFile,
				_SaveFile,
				_T1,
				_Print,
				_PrintPreview,
				_T2,
				_Cut,
				_Copy,
				_Paste,
				_Delete,
				_T3,
				_Undo,
				_Redo,
				_T4,
				_FindAndReplace,
				_T5,
				_Indent,
				_Outdent,
				_T6,
				_CommentSelection,
				_UncommentSelection,
				_T7,
				_ToggleBookMark,
				_PreviousBookMark,
				_NextBookMark,
				_ClearBookMarks
			});

			#endregion

			// The strip is not docked, so its position depends on the container that holds it.
			this.Dock = DockStyle.None;
		}

		#endregion

		#region 构造器

		/// <summary>
		/// 构造器
		/// </summary>
		/// <param name="application">应用程序摘要</param>
		public ToolBar(ECSApplication application)
		{
			// Init must run first, because NoTabPage below sets Enabled on the commands that Init
			// creates. Init does not read _application, so assigning it afterwards makes no
			// difference to Init.
			Init();
			_application = application;

			// This reads TabControlInfo right away, so the application's tab control must already
			// be set.
			_application.TabControlInfo.SelectionChanged += new SelectTabHandler(_HaveTab);

			// With pages present, only the flag is set and the buttons keep the state Init gave
			// them. With no pages, they are disabled at once.
			if(_application.TabControlInfo.TabPages.Count == 0)
				NoTabPage();
			else
				_hastab = true;
		}

		#endregion

		#region 属性

		/// <summary>
		/// 应用程序摘要
		/// </summary>
		public ECSApplication ECSApplicationInfo
		{
			get
			{
				return _application;
			}
			set
			{
				// Replacing the application here does not move the SelectionChanged subscription
				// made in the constructor, which stays on the original tab control.
				_application = value;
			}
		}

		#endregion

		#region TabPage变化事件

		/// <summary>
		/// TabPage变化事件
		/// </summary>
		private void _HaveTab(Crownwood.DotNetMagic.Controls.TabControl sender,Crownwood.DotNetMagic.Controls.TabPage oldPage,Crownwood.DotNetMagic.Controls.TabPage newPage)
		{
			// Acts only when the count crosses zero: going from some pages to none disables the
			// buttons, and going from none to some enables them. Switching between two open pages
			// changes nothing. The count comes from the application's tab control, not from
			// sender.
			if(_hastab && _application.TabControlInfo.TabPages.Count == 0)
				NoTabPage();
			else if(!_hastab && _application.TabControlInfo.TabPages.Count != 0)
				HaveTabPage();
		}

		#endregion

		#region 按钮单击反映

		#region 新建文件

		/// <summary>
		/// 新建文件事件
		/// </summary>
		/// <param name="sender">发送者</param>
		/// <param name="e">事件参数</param>
		private void c_NewCodeFile(object sender, System.EventArgs e)
		{
			// Click handler for _NewCodeFile. It stays clickable at all times, since neither
			// NoTabPage nor HaveTabPage touches it, and it asks the application for a new file of
			// the code type.
			_application.NewFile(ProjectFileType.Code);
		}

		#endregion

		#region 打开文件

		/// <summary>
		/// 打开文件事件
		/// </summary>
		/// <param name="sender">发送者</param>
		/// <param name="e">事件参数</param>
		private void c_OpenFile(object sender, System.EventArgs e)
		{
			// Click handler for _OpenFile. Like new file, it stays enabled when no page is open,
			// so a first file can always be opened.
			_application.OpenFile();
		}

		#endregion

		#region 保存文件

		/// <summary>
		/// 保存文件事件
		/// </summary>
		/// <param name="sender">发送者</param>
		/// <param name="e">事件参数</param>
		private void c_SaveFile(object sender, System.EventArgs e)
		{
			// The save button is enabled only while a page is open. Sender and event data are
			// ignored and the application does the work.
			_application.SaveFile();
		}

		#endregion

		#region 打印

		/// <summary>
		/// 打印事件
		/// </summary>
		/// <param name="sender">发送者</param>
		/// <param name="e">事件参数</param>
		private void c_Print(object sender, System.EventArgs e)
		{
			// Print and print preview are both enabled only while a page exists, and each one
			// simply calls the application.
			_application.Print();
		}

		#endregion

		#region 打印预览

		/// <summary>
		/// 打印预览事件
		/// </summary>
		/// <param name="sender">发送者</param>
		/// <param name="e">事件参数</param>
		private void c_PrintPreview(object sender, System.EventArgs e)
		{
			_application.PrintPreview();
		}

		#endregion

		#region 剪切
	
		/// <summary>
		/// 剪切事件
		/// </summary>
		/// <param name="sender">发送者</param>
		/// <param name="e">事件参数</param>
		private void c_Cut(object sender, System.EventArgs e)
		{
			// Cut, copy, paste and delete all pass straight to the application's text methods. The
			// toolbar does not check for a selection first.
			_application.TextCut();
		}

		#endregion

		#region 复制

		/// <summary>
		/// 复制事件
		/// </summary>
		/// <param name="sender">发送者</param>
		/// <param name="e">事件参数</param>
		private void c_Copy(object sender, System.EventArgs e)
		{
			_application.TextCopy();
		}

		#endregion

		#region 粘贴

		/// <summary>
		/// 粘贴事件
		/// </summary>
		/// <param name="sender">发送者</param>
		/// <param name="e">事件参数</param>
		private void c_Paste(object sender, System.EventArgs e)
		{
			_application.TextPaste();
		}

		#endregion

		#region 删除

		/// <summary>
		/// 删除事件
		/// </summary>
		/// <param name="sender">发送者</param>
		/// <param name="e">事件参数</param>
		private void c_Delete(object sender, System.EventArgs e)
		{
			_application.TextDelete();
		}

		#endregion

		#region 撤销

		/// <summary>
		/// 撤销事件
		/// </summary>
		/// <param name="sender">发送者</param>
		/// <param name="e">事件参数</param>
		private void c_Undo(object sender, System.EventArgs e)
		{
			// Undo and redo pass to the application. Their enabled state follows only the page
			// count, not whether there is a step to undo or redo.
			_application.Undo();
		}

		#endregion

		#region 重做

		/// <summary>
		/// 重做事件
		/// </summary>
		/// <param name="sender">发送者</param>
		/// <param name="e">事件参数</param>
		private void c_Redo(object sender, System.EventArgs e)
		{
			_application.Redo();
		}

		#endregion

		#region 查找和替换

		/// <summary>
		/// 查找替换事件
		/// </summary>
		/// <param name="sender">发送者</param>
		/// <param name="e">事件参数</param>
		private void c_FindAndReplace(object sender, System.EventArgs e)
		{
			// Find and replace is disabled along with the other editing commands when the last
			// page closes.
			_application.FindAndReplace();
		}

		#endregion

		#region 缩进

		/// <summary>
		/// 缩进事件
		/// </summary>
		/// <param name="sender">发送者</param>
		/// <param name="e">事件参数</param>
		private void c_Indent(object sender, System.EventArgs e)
		{
			// Indent and outdent call the application's methods of the same name with no
			// arguments.
			_application.Indent();
		}

		#endregion

		#region 减少缩进量

		/// <summary>
		/// 减少缩进量事件
		/// </summary>
		/// <param name="sender">发送者</param>
		/// <param name="e">事件参数</param>
		private void c_Outdent(object sender, System.EventArgs e)
		{
			_application.Outdent();
		}

		#endregion

		#region 注释所选

		/// <summary>
		/// 注释所选择
		/// </summary>
		/// <param name="sender">发送者</param>
		/// <param name="e">事件参数</param>
		private void c_CommentSelection(object sender, System.EventArgs e)
		{
			// Comment and uncomment call the application with no arguments, so the selection they
			// work on is not passed from here.
			_application.CommentSelection();
		}

		#endregion

		#region 取消注释

		/// <summary>
		/// 取消注释所选
		/// </summary>
		/// <param name="sender">发送者</param>
		/// <param name="e">事件参数</param>
		private void c_UncommentSelection(object sender, System.EventArgs e)
		{
			_application.UncommentSelection();
		}

		#endregion

		#region 切换书签

		/// <summary>
		/// 切换书签事件
		/// </summary>
		/// <param name="sender">发送者</param>
		/// <param name="e">事件参数</param>
		private void c_ToggleBookMark(object sender, System.EventArgs e)
		{
			// The bookmark commands pass to the application. The toolbar keeps no bookmark state
			// of its own.
			_application.ToggleBookMark();
		}

		#endregion

		#region 前一个书签

		/// <summary>
		/// 前一个书签
		/// </summary>
		/// <param name="sender">发送者</param>
		/// <param name="e">事件参数</param>
		private void c_PreviousBookMark(object sender, System.EventArgs e)
		{
			_application.PreviousBookMark();
		}

		#endregion

		#region 下一个书签

		/// <summary>
		/// 下一个书签
		/// </summary>
		/// <param name="sender">发送者</param>
		/// <param name="e">事件参数</param>
		private void c_NextBookMark(object sender, System.EventArgs e)
		{
			_application.NextBookMark();
		}

		#endregion

		#region 清除书签

		/// <summary>
		/// 清除所有书签
		/// </summary>
		/// <param name="sender">发送者</param>
		/// <param name="e">事件参数</param>
		private void c_ClearBookMarks(object sender, System.EventArgs e)
		{
			// The clear-bookmarks button's image came from the ICO resource, but its click follows
			// the same path as the other buttons.
			_application.ClearBookMarks();
		}

		#endregion

		#endregion
	}
}
