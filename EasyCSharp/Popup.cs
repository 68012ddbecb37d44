/*
 * Defines the right-click menus of the project tree: one for file nodes, one for folder nodes and
 * one for the project node. Each constructor builds its commands, nests some under parent items as
 * submenus, hooks each leaf command's Click to a handler and adds the top-level items in display
 * order. Each handler just calls one ECSApplication method with fixed arguments. The menus hold no
 * state of their own beyond the commands that setters show, hide, enable or disable.
 */
using System;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Menus;
using System.Diagnostics;
using Microsoft.CSharp;
using System.IO;
using Crownwood.DotNetMagic.Controls;

namespace EasyCSharp
{
	// 所有节点（除了空白节点）的右键菜单
	public class FilePopupMenu : PopupMenu
	{
		// 应用程序
		private ECSApplication _application;
		// 分隔线
		private MenuCommand mc1;
		// build
		private MenuCommand _build;
		// debug
		private MenuCommand _debug;
		/// <summary>
		/// Kept as a field, like mc1, _build and _debug, because IsCode changes its visibility
		/// after construction.
		/// </summary>
		private MenuCommand _debugwithcommandline;

		// 是否是代码文件
		public bool IsCode
		{
			set
			{
				// Hiding mc1 along with the groups keeps two dividers from appearing in a row when
				// the menu shows a file that is not code.
				mc1.Visible = value;
				_build.Visible = value;
				_debug.Visible = value;
				_debugwithcommandline.Visible = value;
			}
		}

		// 构造函数
		public FilePopupMenu(ECSApplication application)
		{
			_application = application;	// 传入应用程序
			MenuCommand _open = new MenuCommand("&Open");
			MenuCommand _exclude = new MenuCommand("&Exclude From Project");
			mc1 = new MenuCommand("-");
			_build = new MenuCommand("&Build File");
			MenuCommand _buildconsole = new MenuCommand("Build As &Console");
			MenuCommand _buildwinexe = new MenuCommand("Build As &WinForm");
			MenuCommand _buildlibrary = new MenuCommand("Build As &Library");
			// Build File has no handler of its own; it only opens this submenu of three output
			// types, each mapped to a ProjectType in its handler.
			_build.MenuCommands.AddRange(new MenuCommand[] { _buildconsole, _buildwinexe, _buildlibrary });
			
			_debug = new MenuCommand("&Debug File");
			MenuCommand _debugconsole = new MenuCommand("Debug As &Console");
			MenuCommand _debugwinexe = new MenuCommand("Debug As &WinForm");
			// Debug offers only Exe and Winexe; unlike the build submenu, it has no library entry.
			_debug.MenuCommands.AddRange(new MenuCommand[] { _debugconsole, _debugwinexe });
			
			_debugwithcommandline = new MenuCommand("Debug With Command &Line");
			MenuCommand _debugconsolewithcommandline = new MenuCommand("Debug As &Console With Command Line");
			MenuCommand _debugwinexewithcommandline = new MenuCommand("Debug As &WinForm With Command Line");
			// The command-line variants call DebugCurrentFileWithCommand rather than
			// DebugCurrentFile, with the same two types.
			_debugwithcommandline.MenuCommands.AddRange(
				new MenuCommand[] { _debugconsolewithcommandline, _debugwinexewithcommandline });
			
			MenuCommand mc3 = new MenuCommand("-");
			MenuCommand _cut = new MenuCommand("&Cut");
			MenuCommand _copy = new MenuCommand("Co&py");
			MenuCommand _delete = new MenuCommand("Dele&te");
			MenuCommand mc4 = new MenuCommand("-");
			MenuCommand _rename = new MenuCommand("&Rename");
			// Only leaf commands get Click handlers; parents such as _build, _debug and
			// _debugwithcommandline just open their submenus.
			_open.Click += new EventHandler(open);
			_exclude.Click += new EventHandler(exclude);
			// Every build and debug handler from this menu passes true as the second argument.
			_buildconsole.Click += new EventHandler(buildexe);
			_buildwinexe.Click += new EventHandler(buildwinexe);
			_buildlibrary.Click += new EventHandler(buildlibrary);
			_debugconsole.Click += new EventHandler(debugexe);
			_debugwinexe.Click += new EventHandler(debugwinexe);
			_debugconsolewithcommandline.Click += new EventHandler(debugwithexe);
			_debugwinexewithcommandline.Click += new EventHandler(debugwithwinexe);
			_cut.Click += new EventHandler(cut);
			_copy.Click += new EventHandler(copy);
			_delete.Click += new EventHandler(delete);
			_rename.Click += new EventHandler(rename);
			// This array sets the order shown: open and exclude, the code-only group, then cut,
			// copy and delete, then rename, each group split by a separator.
			this.MenuCommands.AddRange(new MenuCommand[] { _open, _exclude, mc1, _build, _debug, _debugwithcommandline, mc3, _cut, _copy, _delete, mc4, _rename });
		}

		// 右键菜单 Open
		private void open(object sender, EventArgs e) { _application.OpenFileFromProject(); }
		// 右键菜单 ExcludeFromProject
		private void exclude(object sender, EventArgs e) { _application.ExcludeFile(); }
		// 右键菜单 Build As Exe
		private void buildexe(object sender, EventArgs e) { _application.CompileCurrentFile(ProjectType.Exe, true); }
		// 右键菜单 Build As WinForm
		private void buildwinexe(object sender, EventArgs e) { _application.CompileCurrentFile(ProjectType.Winexe, true); }
		// 右键菜单 Build As Library
		private void buildlibrary(object sender, EventArgs e) { _application.CompileCurrentFile(ProjectType.Library, true); }
		// 右键菜单 Debug As Exe
		private void debugexe(object sender, EventArgs e) { _application.DebugCurrentFile(ProjectType.Exe, true); }
		// 右键菜单 Debug As WinForm
		private void debugwinexe(object sender, EventArgs e) { _application.DebugCurrentFile(ProjectType.Winexe, true); }
		// 右键菜单 Debug As Exe With Command Line
		private void debugwithexe(object sender, EventArgs e) { _application.DebugCurrentFileWithCommand(ProjectType.Exe, true); }
		// 右键菜单 Debug As WinForm With Command Line
		private void debugwithwinexe(object sender, EventArgs e) { _application.DebugCurrentFileWithCommand(ProjectType.Winexe, true); }
		// 右键菜单 Cut
		private void cut(object sender, EventArgs e) { _application.CutFile(); }
		// 右键菜单 Copy
		private void copy(object sender, EventArgs e) { _application.CopyFile(); }
		// 右键菜单 Delete
		private void delete(object sender, EventArgs e) { _application.DeleteFile(); }
		// 右键菜单 Rename
		private void rename(object sender, EventArgs e) { _application.Rename(); }
	}

	// 文件夹节点专用菜单
	public class DirectoryPopupMenu : PopupMenu
	{
		// 应用程序
		private ECSApplication _application;
		// "Paste"
		private MenuCommand _paste;

		// 右键菜单 Paste 是否有效
		public bool PasteEnabled { set { _paste.Enabled = value; } }

		// 构造函数
		public DirectoryPopupMenu(ECSApplication application)
		{
			// Only _paste is kept as a field, since PasteEnabled toggles it; the other commands
			// live only in this constructor.
			_application = application;	// 传入应用程序
			MenuCommand _add = new MenuCommand("&Add");
			MenuCommand _newfile = new MenuCommand("&New File");
			MenuCommand _codefile = new MenuCommand("&Code File");
			MenuCommand _folder = new MenuCommand("New &Folder");
			// Add is a parent only: new file, existing code file and new folder sit beneath it.
			_add.MenuCommands.AddRange(new MenuCommand[] { _newfile, _codefile, _folder });
			MenuCommand _exclude = new MenuCommand("&Exclude From Project");
			MenuCommand mc0 = new MenuCommand("-");
			MenuCommand _cut = new MenuCommand("&Cut");
			_paste = new MenuCommand("Pa&ste");
			MenuCommand _delete = new MenuCommand("Dele&te");
			MenuCommand mc1 = new MenuCommand("-");
			MenuCommand _rename = new MenuCommand("Re&name");
			// New File, Code File and New Folder here pass true as the last argument, where the
			// project menu passes false to the same methods.
			_newfile.Click += new EventHandler(newfile);
			_codefile.Click += new EventHandler(codefile);
			_folder.Click += new EventHandler(folder);
			_exclude.Click += new EventHandler(exclude);
			_cut.Click += new EventHandler(cut);
			// Paste calls FolderPaste, the same method the project menu's Paste uses.
			_paste.Click += new EventHandler(paste);
			_delete.Click += new EventHandler(delete);
			// Rename calls the same Rename method as the file menu.
			_rename.Click += new EventHandler(rename);
			// Unlike the file menu, this one has no copy, build or debug entries.
			this.MenuCommands.AddRange(new MenuCommand[] { _add, _exclude, mc0, _cut, _paste, _delete, mc1, _rename });
		}

		// 右键菜单 New File
		private void newfile(object sender, EventArgs e) { _application.AddNewFile(ProjectFileType.Code, ".cs", true); }
		// 右键菜单 Add Existed File
		private void codefile(object sender, EventArgs e) { _application.AddExistFile(true); }
		// 右键菜单 New Folder
		private void folder(object sender, EventArgs e) { _application.AddNewFolder(true); }
		// 右键菜单 ExcludeFromProject
		private void exclude(object sender, EventArgs e) { _application.ExcludeFolder(); }
		// 右键菜单 Cut
		private void cut(object sender, EventArgs e) { _application.FolderCut(); }
		// 右键菜单 Paste
		private void paste(object sender, EventArgs e) { _application.FolderPaste(); }
		// 右键菜单 Delete
		private void delete(object sender, EventArgs e) { _application.DeleteFolder(); }
		// 右键菜单 Rename
		private void rename(object sender, EventArgs e) { _application.Rename(); }
	}

	// 项目节点专用菜单
	public class ProjectPopupMenu : PopupMenu
	{
		// 应用程序
		private ECSApplication _application;
		// "Debug Project"
		private MenuCommand _debug;
		// "Paste"
		private MenuCommand _paste;
		// "Debug With Command Line"
		private MenuCommand _debugwithcommandline;

		// 右键菜单 Debug Project(With Command Line) 是否有效
		public bool DebugEnabled
		{
			set
			{
				// Both debug entries are switched together, so one cannot be enabled without the
				// other.
				_debug.Enabled = value;
				_debugwithcommandline.Enabled = value;
			}
		}
		// 右键菜单 Paste 是否有效
		public bool PasteEnabled { set { _paste.Enabled = value; } }

		// 构造函数
		public ProjectPopupMenu(ECSApplication application)
		{
			// Adds reference and web reference entries that the folder menu lacks, and offers
			// build and debug for the whole project.
			_application = application;	// 传入应用程序
			MenuCommand _add = new MenuCommand("&Add");
			MenuCommand _newfile = new MenuCommand("&New File");
			MenuCommand _codefile = new MenuCommand("&Code File");
			MenuCommand _assemblyfile = new MenuCommand("&Assembly File");
			MenuCommand _webassembly = new MenuCommand("&Web Assembly File");
			MenuCommand _folder = new MenuCommand("New &Folder");
			// The two assembly entries call AddReference and AddWebReference(false); the other
			// three map to the same methods as in the folder menu.
			_add.MenuCommands.AddRange(new MenuCommand[] { _newfile, _codefile, _assemblyfile, _webassembly, _folder });
			MenuCommand mc = new MenuCommand("-");
			// Build Project is not a field, so no setter can disable it, while Debug Project and
			// its command-line variant can be disabled through DebugEnabled.
			MenuCommand _build = new MenuCommand("&Build Project");
			_debug = new MenuCommand("&Debug Project");
			_debugwithcommandline = new MenuCommand("Debug Project with Command &Line");
			MenuCommand mc1 = new MenuCommand("-");
			_paste = new MenuCommand("&Paste");
			_newfile.Click += new EventHandler(newfile);
			_codefile.Click += new EventHandler(codefile);
			_assemblyfile.Click += new EventHandler(assembly);
			_webassembly.Click += new EventHandler(webassembly);
			_folder.Click += new EventHandler(folder);
			_build.Click += new EventHandler(build);
			_debug.Click += new EventHandler(debug);
			_debugwithcommandline.Click += new EventHandler(debugwithcommandline);
			_paste.Click += new EventHandler(paste);
			// No cut, copy, delete or rename appears here; paste is the only editing command.
			this.MenuCommands.AddRange(new MenuCommand[] { _add, mc, _build, _debug, _debugwithcommandline, mc1, _paste });
		}

		// 右键菜单 Add Assembly File
		private void assembly(object sender, EventArgs e) { _application.AddReference(); }
		// 右键菜单 Add Web Assembly File
		private void webassembly(object sender, EventArgs e) { _application.AddWebReference(false); }
		// 右键菜单 New File
		private void newfile(object sender, EventArgs e) { _application.AddNewFile(ProjectFileType.Code, ".cs", false); }
		// 右键菜单 Add Existed File
		private void codefile(object sender, EventArgs e) { _application.AddExistFile(false); }
		// 右键菜单 New Folder
		private void folder(object sender, EventArgs e) { _application.AddNewFolder(false); }
		// 右键菜单 Build Project
		private void build(object sender, EventArgs e) { _application.CompileProject(); }
		// 右键菜单 Debug Project
		private void debug(object sender, EventArgs e) { _application.DebugProject(); }
		// 右键菜单 Debug Project With Command Line
		private void debugwithcommandline(object sender, EventArgs e) { _application.DebugProjectWithCommand(); }
		// 右键菜单 Paste
		private void paste(object sender, EventArgs e) { _application.FolderPaste(); }
	}
}
