/*
 * Builds the IDE's main menu bar on a DotNetMagic MenuControl and forwards menu clicks to methods
 * on a shared ECSApplication object. Init creates the whole command tree, gives items their
 * shortcuts and icons from two embedded resource sets, and wires the Click and PopupStart
 * handlers. The constructor then shows or hides the Project and Debug menus depending on whether
 * the application has a project loaded. Each time the File, Edit, View, Outlining, Build or Debug
 * menu opens, its PopupStart handler reads the current state and enables, checks or hides items to
 * match. That state is the number of open tabs, the selected editor's undo, outlining and
 * highlight settings, docking panel visibility and the cached project flag, while each click
 * handler is a single call into the application.
 */
namespace EasyCSharp
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using Crownwood.DotNetMagic.Common;
	using Crownwood.DotNetMagic.Menus;

	/// <summary>
	/// Apart from the project flag, the menu keeps no document state of its own. Everything shown
	/// in a popup is recomputed from _application when that menu opens, so items reflect the
	/// current editor without the application having to notify the menu.
	/// </summary>
	public class MainMenu : MenuControl
	{
		/// <summary>
		/// Cached project flag read by the File, View, Build and Debug popup handlers. The
		/// constructor sets it from ProjectInfo, and afterwards only the HasProject setter changes
		/// it, so it follows ProjectInfo only when that setter is called.
		/// </summary>
		bool					_hasproject=false;
		/// <summary>
		/// Receiver of every click handler's call. It is assigned in the constructor after Init has
		/// run; Init only subscribes handlers and does not call them.
		/// </summary>
		ECSApplication			_application;

		/// <summary>
		/// Resource set named ICO; icons are fetched from it by file name, such as NewProject.png,
		/// and cast to Image.
		/// </summary>
		System.Resources.ResourceManager rm;
		/// <summary>
		/// Resource set named ToolBar; only its serialized image list stream is read, and the icons
		/// taken from that list are addressed by index in Init.
		/// </summary>
		System.Resources.ResourceManager rm2;

		/// <summary>
		/// Top-level menus. File, Edit, View, Outlining, Build and Debug refresh their children
		/// through PopupStart handlers wired in Init; Project and Help have none.
		/// </summary>
		MenuCommand _File, _Edit, _View, _Outlining, _Project, _Build, _Debug, _Options, _Help;

		/// <summary>
		/// File menu items; the _F-numbered fields hold separators, created with the caption "-".
		/// </summary>
		MenuCommand _NewProject, _NewFile, _F1, _OpenProject, _OpenFile, _F2,
			_SaveProject, _SaveFile, _SaveAllFile, _F3, _SaveAsHTML, _SaveAsRTF, _F4,
			_Print, _PrintSetup, _PrintPreview, _F5, _Exit;

		/// <summary>
		/// Edit menu items; the _E-numbered fields are separators, and _BookMarks only opens the
		/// bookmark submenu and has no Click handler.
		/// </summary>
		MenuCommand _Undo, _Redo, _E1, _Cut, _Copy, _Paste, _Delete, _E2, _SelectAll, _E3,
			_FindAndReplace, _GoTo, _E4, _Indent, _Outdent, _CommentSelection, _UnCommentSelection,
			_MakeUpperCase, _MakeLowerCase, _E5, _HighlightCurrentLine, _E6, _BookMarks;

		/// <summary>
		/// View items that show or hide docking panels; their check marks are set in c_View from
		/// the panels' current visibility.
		/// </summary>
		MenuCommand _ErrorList, _ClipBoard, _ProjectInfo;

		/// <summary>
		/// Outlining items, whose visibility depends on the selected editor's outlining mode as
		/// computed in c_Outlining.
		/// </summary>
		MenuCommand _HideSelection, _ToggleOutliningExpansion, _ToggleAllOutlining,
			_StopOutlining, _StopHidingCurrent, _StartAutomation;

		MenuCommand _AddNewFile, _AddExistingFile, _AddFolder, _P1, _AddReference, _AddWebReference;

		/// <summary>
		/// _BuildAll and _BuildCurrent get no Click handler; they only open submenus that choose
		/// the output kind.
		/// </summary>
		MenuCommand _BuildProject, _BuildAll, _BuildCurrent;

		MenuCommand _DebugProject, _DebugAll, _DebugCurrent, _D1,
			_DebugProjectWithCommand, _DebugAllWithCommand, _DebugCurrentWithCommand;

		/// <summary>
		/// H_Help is the help item inside the menu, distinct from the top-level _Help menu that
		/// holds it.
		/// </summary>
		MenuCommand H_Help, _YourFeedBack, _WebSite, _H1, _About;

		/// <summary>
		/// New Project submenu items, each creating a project of one ProjectType.
		/// </summary>
		MenuCommand _WindowsApplication, _ConsoleApplication, _ClassLibrary;

		MenuCommand _ToggleBookMark, _EnableBookMark, _PreviousBookMark, _NextBookMark, _ClearBookMarks;

		/// <summary>
		/// The same captions recur in several submenus, so each submenu has its own command objects
		/// with a prefix (BA for Build All, BC for Build Current) to bind each one to its own
		/// handler.
		/// </summary>
		MenuCommand BA_BuildAsWindowsApplication, BA_BuildAsConsoleApplication, BA_BuildAsClassLibrary;
		MenuCommand BC_BuildAsWindowsApplication, BC_BuildAsConsoleApplication, BC_BuildAsClassLibrary;
		/// <summary>
		/// Debug submenus offer only Windows and console variants, with no class library entry. DA,
		/// DC, DAC and DCC belong to Debug All, Debug Current and their With Command forms.
		/// </summary>
		MenuCommand DA_DebugAsWindowsApplication, DA_DebugAsConsoleApplication;
		MenuCommand DC_DebugAsWindowsApplication, DC_DebugAsConsoleApplication;
		MenuCommand DAC_DebugAsWindowsApplication, DAC_DebugAsConsoleApplication;
		MenuCommand DCC_DebugAsWindowsApplication, DCC_DebugAsConsoleApplication;

		/// <summary>
		/// Builds the full command tree and must run before any field is read; the constructor
		/// calls it first because it then touches _Debug and _Project, which are null until this
		/// method assigns them.
		/// </summary>
		void Init()
		{
			// Both managers look their resources up by base name in the executing assembly.
			rm = new System.Resources.ResourceManager("ICO"
				, System.Reflection.Assembly.GetExecutingAssembly());
			rm2 = new System.Resources.ResourceManager("ToolBar"
				, System.Reflection.Assembly.GetExecutingAssembly());

			// Every index-based icon below, Images[1] through Images[20], comes from this list.
			// Reordering the images in the ToolBar stream therefore changes which item shows which
			// icon.
			System.Windows.Forms.ImageList imgs=new System.Windows.Forms.ImageList();

			imgs.ImageStream=(System.Windows.Forms.ImageListStreamer)rm2.GetObject("imageList.ImageStream");

			imgs.TransparentColor=System.Drawing.Color.Transparent;

			// The ampersand marks the access key letter in each caption, so &File opens with Alt+F
			// and Op&tions uses T.
			_File=new MenuCommand("&File");
			_Edit=new MenuCommand("&Edit");
			_View=new MenuCommand("&View");
			_Outlining=new MenuCommand("&Outlining");
			_Project=new MenuCommand("&Project");
			_Build=new MenuCommand("&Build");
			_Debug=new MenuCommand("&Debug");
			_Options=new MenuCommand("Op&tions");
			_Help=new MenuCommand("&Help");

			// These menus refresh their items when the popup starts rather than on every state
			// change; each handler receives the MenuCommand being opened and reads state from
			// _application.
			_File.PopupStart+=new CommandHandler(c_File);
			_Edit.PopupStart+=new CommandHandler(c_Edit);
			_Outlining.PopupStart+=new CommandHandler(c_Outlining);
			// Hidden from the start, and no code in this class sets it visible again, although
			// c_Outlining still keeps its items up to date.
			_Outlining.Visible=false;
			_Build.PopupStart+=new CommandHandler(c_Build);
			_Debug.PopupStart+=new CommandHandler(c_Debug);
			_View.PopupStart+=new CommandHandler(c_View);
			_Options.Click+=new EventHandler(c_Options);

			// Array order is the left-to-right order of the menus on the bar.
			this.MenuCommands.AddRange( new MenuCommand[] {_File, _Edit, _View, _Outlining, _Project, _Build, _Debug, _Help});

			_NewProject=new MenuCommand("New &Project");
			_NewProject.Image=(Image)rm.GetObject("NewProject.png");
			_NewFile=new MenuCommand("&New File");
			_NewFile.Shortcut=Shortcut.CtrlN;
			_NewFile.Image=(Image)rm.GetObject("NewFile.png");
			// A caption of "-" turns the command into a separator line.
			_F1=new MenuCommand("-");
			_OpenProject=new MenuCommand("Open &Project...");
			_OpenProject.Shortcut=Shortcut.CtrlShiftO;
			_OpenProject.Image=(Image)rm.GetObject("OpenProject.png");
			_OpenFile=new MenuCommand("&Open File...");
			_OpenFile.Shortcut=Shortcut.CtrlO;
			_OpenFile.Image=imgs.Images[1];
			_F2=new MenuCommand("-");
			// Ctrl+S saves the project, while saving the single current file is bound to
			// Ctrl+Shift+S.
			_SaveProject=new MenuCommand("&Save Project");
			_SaveProject.Shortcut=Shortcut.CtrlS;
			_SaveFile=new MenuCommand("Save &File");
			_SaveFile.Shortcut=Shortcut.CtrlShiftS;
			_SaveFile.Image=imgs.Images[2];
			_SaveAllFile=new MenuCommand("Save A&ll File");
			_SaveAllFile.Image=(Image)rm.GetObject("SaveAllFiles.png");
			_F3=new MenuCommand("-");
			_SaveAsHTML=new MenuCommand("Save As &HTML");
			_SaveAsRTF=new MenuCommand("Save As &RTF");
			_F4=new MenuCommand("-");
			_Print=new MenuCommand("&Print");
			_Print.Shortcut=Shortcut.CtrlP;
			_Print.Image=imgs.Images[3];
			_PrintSetup=new MenuCommand("Print &Setup...");
			_PrintSetup.Image=(Image)rm.GetObject("PrintSetup.png");
			_PrintPreview=new MenuCommand("Print Pre&view...");
			_PrintPreview.Image=imgs.Images[4];
			_F5=new MenuCommand("-");
			_Exit=new MenuCommand("&Exit");

			_OpenProject.Click+=new EventHandler(c_OpenProject);
			_NewFile.Click+=new EventHandler(c_NewFile);
			_OpenFile.Click+=new EventHandler(c_OpenFile);
			_SaveProject.Click+=new EventHandler(c_SaveProject);
			_SaveAllFile.Click+=new EventHandler(c_SaveAllFile);
			_SaveFile.Click+=new EventHandler(c_SaveFile);
			_SaveAsHTML.Click+=new EventHandler(c_SaveAsHTML);
			_SaveAsRTF.Click+=new EventHandler(c_SaveAsRTF);
			_Print.Click+=new EventHandler(c_Print);
			_PrintSetup.Click+=new EventHandler(c_PrintSetup);
			_PrintPreview.Click+=new EventHandler(c_PrintPreview);
			_Exit.Click+=new EventHandler(c_Exit);

			// Array order is display order, separators included.
			_File.MenuCommands.AddRange(new MenuCommand[]{
				_NewProject, _NewFile, _F1, _OpenProject, _OpenFile, _F2,
				_SaveProject, _SaveFile, _SaveAllFile, _F3,
				_SaveAsHTML, _SaveAsRTF, _F4,
				_Print, _PrintSetup, _PrintPreview, _F5,
				_Exit
			});

			// Edit menu items; their enabled state is recomputed in c_Edit each time the menu
			// opens.
			_Undo=new MenuCommand("&Undo");
			_Undo.Shortcut=Shortcut.CtrlZ;
			_Undo.Image=imgs.Images[9];
			_Redo=new MenuCommand("&Redo");
			_Redo.Shortcut=Shortcut.CtrlY;
			_Redo.Image=imgs.Images[10];
			_E1=new MenuCommand("-");
			_Cut=new MenuCommand("Cu&t");
			_Cut.Shortcut=Shortcut.CtrlX;
			_Cut.Image=imgs.Images[5];
			_Copy=new MenuCommand("&Copy");
			_Copy.Shortcut=Shortcut.CtrlC;
			_Copy.Image=imgs.Images[6];
			_Paste=new MenuCommand("&Paste");
			_Paste.Shortcut=Shortcut.CtrlV;
			_Paste.Image=imgs.Images[7];
			_Delete=new MenuCommand("&Delete");
			_Delete.Shortcut=Shortcut.Del;
			_Delete.Image=imgs.Images[8];
			_E2=new MenuCommand("-");
			_SelectAll=new MenuCommand("Select &All");
			_SelectAll.Shortcut=Shortcut.CtrlA;
			_E3=new MenuCommand("-");
			_FindAndReplace=new MenuCommand("&Find And Replace");
			_FindAndReplace.Shortcut=Shortcut.CtrlF;
			_FindAndReplace.Image=imgs.Images[11];
			_GoTo=new MenuCommand("&Goto");
			_GoTo.Shortcut=Shortcut.CtrlG;
			_E4=new MenuCommand("-");
			_Indent=new MenuCommand("&Indent");
			_Indent.Image=imgs.Images[13];
			_Outdent=new MenuCommand("&Outdent");
			_Outdent.Image=imgs.Images[14];
			_CommentSelection=new MenuCommand("&Comment Selection");
			_CommentSelection.Image=imgs.Images[15];
			_UnCommentSelection=new MenuCommand("U&nComment Selection");
			_UnCommentSelection.Image=imgs.Images[16];
			_MakeUpperCase=new MenuCommand("Make &Uppercase");
			_MakeLowerCase=new MenuCommand("Make &Lowercase");
			_E5=new MenuCommand("-");
			_HighlightCurrentLine=new MenuCommand("&Highlight Current Line");
			_HighlightCurrentLine.Shortcut=Shortcut.CtrlShiftH;
			_E6=new MenuCommand("-");
			// Parent of the bookmark submenu built further down.
			_BookMarks=new MenuCommand("&BookMarks");

			_Undo.Click+=new EventHandler(c_Undo);
			_Redo.Click+=new EventHandler(c_Redo);
			_Cut.Click+=new EventHandler(c_Cut);
			_Copy.Click+=new EventHandler(c_Copy);
			_Paste.Click+=new EventHandler(c_Paste);
			_Delete.Click+=new EventHandler(c_Delete);
			_SelectAll.Click+=new EventHandler(c_SelectAll);
			_FindAndReplace.Click+=new EventHandler(c_FindAndReplace);
			_GoTo.Click+=new EventHandler(c_GoTo);
			_Indent.Click+=new EventHandler(c_Indent);
			_Outdent.Click+=new EventHandler(c_Outdent);
			_CommentSelection.Click+=new EventHandler(c_CommentSelection);
			_UnCommentSelection.Click+=new EventHandler(c_UnCommentSelection);
			_MakeUpperCase.Click+=new EventHandler(c_MakeUpperCase);
			_MakeLowerCase.Click+=new EventHandler(c_MakeLowerCase);
			_HighlightCurrentLine.Click+=new EventHandler(c_HighlightCurrentLine);

			_Edit.MenuCommands.AddRange(new MenuCommand[]{
				_Undo, _Redo, _E1, _Cut,_Copy, _Paste, _Delete, _E2, _SelectAll, _E3,
				_FindAndReplace, _GoTo, _E4, _Indent, _Outdent, _CommentSelection, _UnCommentSelection,
				_MakeUpperCase, _MakeLowerCase, _E5, _HighlightCurrentLine, _E6, _BookMarks
			});

			// All three View items use Ctrl+Shift shortcuts.
			_ErrorList=new MenuCommand("&Error List");
			_ErrorList.Shortcut=Shortcut.CtrlShiftE;
			_ClipBoard=new MenuCommand("Clip&Board");
			_ClipBoard.Shortcut=Shortcut.CtrlShiftB;
			// Captioned Project Explorer; toggles the project tree panel, whose docking title
			// includes the project name (see c_View).
			_ProjectInfo=new MenuCommand("&Project Explorer");
			_ProjectInfo.Shortcut=Shortcut.CtrlShiftP;

			_ErrorList.Click+=new EventHandler(c_ErrorList);
			_ClipBoard.Click+=new EventHandler(c_ClipBoard);
			_ProjectInfo.Click+=new EventHandler(c_ProjectInfo);

			this._View.MenuCommands.AddRange( new MenuCommand[] {_ErrorList, _ClipBoard, _ProjectInfo});

			// Outlining items have neither icons nor shortcuts.
			_HideSelection=new MenuCommand("Hide Selection");
			_ToggleOutliningExpansion=new MenuCommand("Toggle Outlining Expansion");
			_ToggleAllOutlining=new MenuCommand("Toggle All Outlining");
			_StopOutlining=new MenuCommand("Stop Outlining");
			_StopHidingCurrent=new MenuCommand("Stop Hiding Current");
			_StartAutomation=new MenuCommand("Start Automation");

			_HideSelection.Click+=new EventHandler(c_HideSelection);
			_ToggleOutliningExpansion.Click+=new EventHandler(c_ToggleOutliningExpansion);
			_ToggleAllOutlining.Click+=new EventHandler(c_ToggleAllOutlining);
			_StopOutlining.Click+=new EventHandler(c_StopOutlining);
			_StopHidingCurrent.Click+=new EventHandler(c_StopHidingCurrent);
			_StartAutomation.Click+=new EventHandler(c_StartAutomation);

			_Outlining.MenuCommands.AddRange(new MenuCommand[]{
				_HideSelection, _ToggleOutliningExpansion,
				_ToggleAllOutlining, _StopOutlining, _StopHidingCurrent, _StartAutomation
			});

			// Shares the NewFile.png icon with File > New File but uses Ctrl+Shift+N instead of
			// Ctrl+N.
			_AddNewFile=new MenuCommand("Add &New File");
			_AddNewFile.Shortcut=Shortcut.CtrlShiftN;
			_AddNewFile.Image=(Image)rm.GetObject("NewFile.png");
			_AddExistingFile=new MenuCommand("Add E&xisting File...");
			_AddExistingFile.Shortcut=Shortcut.CtrlShiftX;
			_AddExistingFile.Image=(Image)rm.GetObject("AddExistFile.png");
			_AddFolder=new MenuCommand("Add &Folder");
			_AddFolder.Shortcut=Shortcut.CtrlShiftF;
			_AddFolder.Image=(Image)rm.GetObject("Folder.png");
			_P1=new MenuCommand("-");
			_AddReference=new MenuCommand("Add &Reference...");
			_AddWebReference=new MenuCommand("Add &Web Reference...");

			_AddNewFile.Click+=new EventHandler(c_AddNewFile);
			_AddExistingFile.Click+=new EventHandler(c_AddExistingFile);
			_AddFolder.Click+=new EventHandler(c_AddFolder);
			_AddReference.Click+=new EventHandler(c_AddReference);
			_AddWebReference.Click+=new EventHandler(c_AddWebReference);

			_Project.MenuCommands.AddRange(new MenuCommand[]{
				_AddNewFile, _AddExistingFile, _AddFolder, _P1, _AddReference,_AddWebReference
			});


			// Ctrl+F6 builds the project, while plain F6 is bound further down to building the
			// current file as a console application.
			_BuildProject=new MenuCommand("Build &Project");
			_BuildProject.Shortcut=Shortcut.CtrlF6;
			_BuildProject.Image=(Image)rm.GetObject("Build.png");
			_BuildAll=new MenuCommand("Build &All");
			_BuildCurrent=new MenuCommand("Build &Current");

			_BuildProject.Click+=new EventHandler(c_BuildProject);

			_Build.MenuCommands.AddRange(new MenuCommand[]{
				_BuildProject, _BuildAll, _BuildCurrent});


			// Ctrl+F5 debugs the project, while plain F5 is bound further down to debugging the
			// current file as a console application.
			_DebugProject=new MenuCommand("Debug &Project");
			_DebugProject.Shortcut=Shortcut.CtrlF5;
			_DebugProject.Image=(Image)rm.GetObject("DebugWithCommand.png");
			_DebugAll=new MenuCommand("Debug &All");
			_DebugCurrent=new MenuCommand("Debug &Current");
			_D1=new MenuCommand("-");
			_DebugProjectWithCommand=new MenuCommand("Debug P&roject With Command");
			_DebugAllWithCommand=new MenuCommand("Debug A&ll With Command");
			_DebugCurrentWithCommand=new MenuCommand("Debug C&urrent With Command");

			_DebugProject.Click+=new EventHandler(c_DebugProject);
			_DebugProjectWithCommand.Click+=new EventHandler(c_DebugProjectWithCommand);

			_Debug.MenuCommands.AddRange(new MenuCommand[]{
				_DebugProject, _DebugAll, _DebugCurrent, _D1,
				_DebugProjectWithCommand, _DebugAllWithCommand,_DebugCurrentWithCommand
			});

			// F1 opens help through this item.
			H_Help=new MenuCommand("H&elp");
			H_Help.Shortcut=Shortcut.F1;
			H_Help.Image=(Image)rm.GetObject("Help.png");
			_WebSite=new MenuCommand("&WebSite");
			_WebSite.Image=(Image)rm.GetObject("Web.png");
			_YourFeedBack=new MenuCommand("Your&FeedBack");
			_YourFeedBack.Image=(Image)rm.GetObject("Email.png");
			_H1=new MenuCommand("-");
			_About=new MenuCommand("&About EasyCSharp");

			H_Help.Click+=new EventHandler(cH_Help);
			_YourFeedBack.Click+=new EventHandler(c_YourFeedBack);
			_WebSite.Click+=new EventHandler(c_WebSite);
			_About.Click+=new EventHandler(c_About);

			_Help.MenuCommands.AddRange(new MenuCommand[]{
				H_Help, _YourFeedBack, _WebSite, _H1, _About
			});

			_WindowsApplication=new MenuCommand("&Windows Application");
			_WindowsApplication.Shortcut=Shortcut.CtrlShiftW;
			_ConsoleApplication=new MenuCommand("&Console Application");
			_ConsoleApplication.Shortcut=Shortcut.CtrlShiftC;
			_ClassLibrary=new MenuCommand("Class &Library");
			_ClassLibrary.Shortcut=Shortcut.CtrlShiftL;

			_WindowsApplication.Click+=new EventHandler(c_WindowsApplication);
			_ConsoleApplication.Click+=new EventHandler(c_ConsoleApplication);
			_ClassLibrary.Click+=new EventHandler(c_ClassLibrary);

			// Display order differs from creation order: Console Application is listed first.
			_NewProject.MenuCommands.AddRange(new MenuCommand[]{
				this._ConsoleApplication, this._WindowsApplication,
				this._ClassLibrary
			});

			// The bookmark icons use list indices 17 to 20; Clear Bookmarks takes its icon from
			// the ICO set instead.
			_ToggleBookMark=new MenuCommand("&Toggle Bookmark");
			_ToggleBookMark.Image=imgs.Images[17];
			_EnableBookMark=new MenuCommand("&Enable Bookmark");
			_EnableBookMark.Image=imgs.Images[18];
			_PreviousBookMark=new MenuCommand("&Previous Bookmark");
			_PreviousBookMark.Image=imgs.Images[19];
			_NextBookMark=new MenuCommand("&Next Bookmark");
			_NextBookMark.Image=imgs.Images[20];
			_ClearBookMarks=new MenuCommand("&Clear Bookmarks");
			_ClearBookMarks.Image=(Image)rm.GetObject("ClearBookMark.png");

			_ToggleBookMark.Click+=new EventHandler(c_ToggleBookMark);
			_EnableBookMark.Click+=new EventHandler(c_EnableBookMark);
			_PreviousBookMark.Click+=new EventHandler(c_PreviousBookMark);
			_NextBookMark.Click+=new EventHandler(c_NextBookMark);
			_ClearBookMarks.Click+=new EventHandler(c_ClearBookMarks);

			_BookMarks.MenuCommands.AddRange(new MenuCommand[]{
				this._ToggleBookMark, this._EnableBookMark,
				this._PreviousBookMark, this._NextBookMark, this._ClearBookMarks
			});

			// Leaves of the Build All submenu, each passing a different ProjectType to
			// CompileAllFiles.
			BA_BuildAsWindowsApplication=new MenuCommand("Build As &Windows Application");
			BA_BuildAsConsoleApplication=new MenuCommand("Build As &Console Application");
			BA_BuildAsClassLibrary=new MenuCommand("Build As &Class Library");

			BA_BuildAsWindowsApplication.Click+=new EventHandler(cBA_BuildAsWindowsApplication);
			BA_BuildAsConsoleApplication.Click+=new EventHandler(cBA_BuildAsConsoleApplication);
			BA_BuildAsClassLibrary.Click+=new EventHandler(cBA_BuildAsClassLibrary);

			this._BuildAll.MenuCommands.AddRange(new MenuCommand[]{
				this.BA_BuildAsWindowsApplication, this.BA_BuildAsConsoleApplication,
				this.BA_BuildAsClassLibrary
			});

			// Leaves of the Build Current submenu; only these carry the plain F6 shortcut.
			BC_BuildAsWindowsApplication=new MenuCommand("Build As &Windows Application");
			BC_BuildAsConsoleApplication=new MenuCommand("Build As &Console Application");
			// F6 and the BuildCurrent.png icon go to the console variant alone, so the plain key
			// builds the open file as a console program.
			BC_BuildAsConsoleApplication.Shortcut=Shortcut.F6;
			BC_BuildAsConsoleApplication.Image=(Image)rm.GetObject("BuildCurrent.png");
			BC_BuildAsClassLibrary=new MenuCommand("Build As Class &Library");

			BC_BuildAsWindowsApplication.Click+=new EventHandler(cBC_BuildAsWindowsApplication);
			BC_BuildAsConsoleApplication.Click+=new EventHandler(cBC_BuildAsConsoleApplication);
			BC_BuildAsClassLibrary.Click+=new EventHandler(cBC_BuildAsClassLibrary);

			this._BuildCurrent.MenuCommands.AddRange(new MenuCommand[]{
				this.BC_BuildAsWindowsApplication, this.BC_BuildAsConsoleApplication,
				this.BC_BuildAsClassLibrary
			});

			// Leaves of the Debug All submenu.
			DA_DebugAsWindowsApplication=new MenuCommand("Debug As &Windows Application");
			DA_DebugAsConsoleApplication=new MenuCommand("Debug As &Console Application");

			DA_DebugAsWindowsApplication.Click+=new EventHandler(cDA_DebugAsWindowsApplication);
			DA_DebugAsConsoleApplication.Click+=new EventHandler(cDA_DebugAsConsoleApplication);

			this._DebugAll.MenuCommands.AddRange(new MenuCommand[]{this.DA_DebugAsWindowsApplication,
																	  this.DA_DebugAsConsoleApplication});
			// Leaves of the Debug Current submenu; F5 and the Start.png icon go to the console
			// variant.
			DC_DebugAsWindowsApplication=new MenuCommand("Debug As &Windows Application");
			DC_DebugAsConsoleApplication=new MenuCommand("Debug As &Console Application");
			DC_DebugAsConsoleApplication.Shortcut=Shortcut.F5;
			DC_DebugAsConsoleApplication.Image=(Image)rm.GetObject("Start.png");

			DC_DebugAsWindowsApplication.Click+=new EventHandler(cDC_DebugAsWindowsApplication);
			DC_DebugAsConsoleApplication.Click+=new EventHandler(cDC_DebugAsConsoleApplication);


			this._DebugCurrent.MenuCommands.AddRange(new MenuCommand[]{this.DC_DebugAsWindowsApplication,
																		  this.DC_DebugAsConsoleApplication});
			// Leaves of the Debug All With Command submenu.
			DAC_DebugAsWindowsApplication=new MenuCommand("Debug As &Windows Application");
			DAC_DebugAsConsoleApplication=new MenuCommand("Debug As &Console Application");

			DAC_DebugAsWindowsApplication.Click+=new EventHandler(cDAC_DebugAsWindowsApplication);
			DAC_DebugAsConsoleApplication.Click+=new EventHandler(cDAC_DebugAsConsoleApplication);

			this._DebugAllWithCommand.MenuCommands.AddRange(new MenuCommand[]{this.DAC_DebugAsWindowsApplication,
																				 this.DAC_DebugAsConsoleApplication});

			// Leaves of the Debug Current With Command submenu.
			DCC_DebugAsWindowsApplication=new MenuCommand("Debug As &Windows Application");
			DCC_DebugAsConsoleApplication=new MenuCommand("Debug As &Console Application");

			DCC_DebugAsWindowsApplication.Click+=new EventHandler(cDCC_DebugAsWindowsApplication);
			DCC_DebugAsConsoleApplication.Click+=new EventHandler(cDCC_DebugAsConsoleApplication);

			this._DebugCurrentWithCommand.MenuCommands.AddRange(new MenuCommand[]{this.DCC_DebugAsWindowsApplication,
																					 this.DCC_DebugAsConsoleApplication});

			// Sets the Office 2003 visual style for the whole bar once all commands are in place.
			this.Style=VisualStyle.Office2003;

		}

		/// <summary>
		/// Init runs first so the fields exist before _Debug and _Project are touched. For example,
		/// a loaded project of type Library sets the flag to true, leaves Project visible and hides
		/// Debug. With no ProjectInfo, the flag is false and the Project menu is hidden.
		/// </summary>
		public MainMenu(ECSApplication application) : base()
		{
			Init();

			_application=application;

			if (_application.ProjectInfo!=null)
			{
				_hasproject=true;
				if (_application.ProjectInfo.Type==ProjectType.Library) _Debug.Visible=false;
			}
			else
			{
				_hasproject=false;
				_Project.Visible=false;
			}
		}

		/// <summary>
		/// Setting it updates the flag and the Project menu's visibility together, and recomputes
		/// Debug's visibility from the project type. The setter reads _application.ProjectInfo.Type
		/// whatever value is passed, so ProjectInfo must be non-null at that moment. Example: true
		/// with an Exe project shows both menus; true with a Library project shows Project and
		/// hides Debug.
		/// </summary>
		public bool HasProject
		{
			get
			{
				return _hasproject;
			}
			set
			{
				_hasproject=value;
				_Project.Visible=value;
				if (_application.ProjectInfo.Type==ProjectType.Library)
					_Debug.Visible=false;
				else _Debug.Visible=true;
			}
		}

		#region Global Options
		/// <summary>
		/// Wired to the Options command's Click in Init; it forwards straight to the application.
		/// </summary>
		void c_Options(object sender, EventArgs e)
		{
			_application.Options();
		}
		#endregion Global Options

		#region Edit Menu
		/// <summary>
		/// Runs each time the Edit menu opens. With at least one tab, every item is enabled first,
		/// and then Undo and Redo are narrowed to what the selected editor's undo history allows;
		/// with no tabs, every item is disabled. The selected tab is cast to SuperTextBoxPage, so
		/// every page in the tab control is expected to be of that type.
		/// </summary>
		void c_Edit(MenuCommand item)
		{
			if (_application.TabControlInfo.TabPages.Count != 0)
			{
				_Undo.Enabled=true;
				_Redo.Enabled=true;
				_Cut.Enabled=true;
				_Copy.Enabled=true;
				_Paste.Enabled=true;
				_Delete.Enabled=true;
				_SelectAll.Enabled=true;
				_FindAndReplace.Enabled=true;
				_GoTo.Enabled=true;
				_Indent.Enabled=true;
				_Outdent.Enabled=true;
				_CommentSelection.Enabled=true;
				_UnCommentSelection.Enabled=true;
				_MakeUpperCase.Enabled=true;
				_MakeLowerCase.Enabled=true;
				_HighlightCurrentLine.Enabled=true;
				this._BookMarks.Enabled=true;

				// Overrides the blanket enable above. For example, a file with no edits yet has
				// CanUndo false, so Undo is greyed out while Cut and Paste stay enabled.
				if (!((SuperTextBoxPage)_application.TabControlInfo.SelectedTab).editor.Document.UndoRedo.CanUndo)
					this._Undo.Enabled=false;
				else _Undo.Enabled=true;
				if (!((SuperTextBoxPage)_application.TabControlInfo.SelectedTab).editor.Document.UndoRedo.CanRedo)
					this._Redo.Enabled=false;
				else _Redo.Enabled=true;
				// The check mark copies the editor's own highlighting setting, so it is correct
				// even if that setting was changed elsewhere since the menu last opened.
				_HighlightCurrentLine.Checked=((SuperTextBoxPage)_application.TabControlInfo.SelectedTab).editor.CurrentLineHighlightingVisible;
			}
			else
			{
				// Highlight Current Line's check mark is not reset in this branch and keeps
				// whatever value it last had.
				_Undo.Enabled=false;
				_Redo.Enabled=false;
				_Cut.Enabled=false;
				_Copy.Enabled=false;
				_Paste.Enabled=false;
				_Delete.Enabled=false;
				_SelectAll.Enabled=false;
				_FindAndReplace.Enabled=false;
				_GoTo.Enabled=false;
				_Indent.Enabled=false;
				_Outdent.Enabled=false;
				_CommentSelection.Enabled=false;
				_UnCommentSelection.Enabled=false;
				_MakeUpperCase.Enabled=false;
				_MakeLowerCase.Enabled=false;
				_HighlightCurrentLine.Enabled=false;
				this._BookMarks.Enabled=false;
			}
		}

		/// <summary>
		/// Each Edit click handler makes one argument-free call on the application; enabling and
		/// disabling these items happens only in c_Edit.
		/// </summary>
		void c_Undo(object sender, EventArgs e)
		{
			_application.Undo();
		}
		void c_Redo(object sender, EventArgs e)
		{
			_application.Redo();
		}
		void c_Cut(object sender, EventArgs e)
		{
			_application.TextCut();
		}
		void c_Copy(object sender, EventArgs e)
		{
			_application.TextCopy();
		}
		void c_Paste(object sender, EventArgs e)
		{
			_application.TextPaste();
		}
		void c_Delete(object sender, EventArgs e)
		{
			_application.TextDelete();
		}
		void c_SelectAll(object sender, EventArgs e)
		{
			_application.SelectAll();
		}
		void c_FindAndReplace(object sender, EventArgs e)
		{
			_application.FindAndReplace();
		}
		void c_GoTo(object sender, EventArgs e)
		{
			_application.GoToLine();
		}
		void c_Indent(object sender, EventArgs e)
		{
			_application.Indent();
		}
		void c_Outdent(object sender, EventArgs e)
		{
			_application.Outdent();
		}
		void c_CommentSelection(object sender, EventArgs e)
		{
			_application.CommentSelection();
		}
		void c_UnCommentSelection(object sender, EventArgs e)
		{
			_application.UncommentSelection();
		}
		void c_MakeUpperCase(object sender, EventArgs e)
		{
			_application.MakeUppercase();
		}
		void c_MakeLowerCase(object sender, EventArgs e)
		{
			_application.MakeLowercase();
		}
		void c_HighlightCurrentLine(object sender, EventArgs e)
		{
			_application.HighlightCurrentLine();
		}

		#region BookMarks
		/// <summary>
		/// Bookmark handlers; their parent _BookMarks is enabled or disabled as a whole by c_Edit,
		/// depending on whether any tab is open.
		/// </summary>
		void c_ToggleBookMark(object sender, EventArgs e)
		{
			_application.ToggleBookMark();
		}
		void c_EnableBookMark(object sender, EventArgs e)
		{
			_application.EnableBookMark();
		}
		void c_PreviousBookMark(object sender, EventArgs e)
		{
			_application.PreviousBookMark();
		}
		void c_NextBookMark(object sender, EventArgs e)
		{
			_application.NextBookMark();
		}
		void c_ClearBookMarks(object sender, EventArgs e)
		{
			_application.ClearBookMarks();
		}
		#endregion BookMarks

		#endregion Edit Menu

		#region Outlining Menu
		/// <summary>
		/// Derives item visibility from the selected editor's outlining mode. Manual shows all six
		/// items. Automatic shows only Toggle Outlining Expansion, Toggle All Outlining and Stop
		/// Outlining. None shows only Start Automation and Stop Outlining. Stop Outlining is
		/// visible in every mode.
		/// </summary>
		void c_Outlining(MenuCommand item)
		{
			if (_application.TabControlInfo.TabPages.Count != 0)
			{
				this._HideSelection.Visible=((SuperTextBoxPage)_application.TabControlInfo.SelectedTab).editor.Document.Outlining.Mode==ActiproSoftware.SyntaxEditor.OutliningMode.Manual;
				this._StartAutomation.Visible=!(((SuperTextBoxPage)_application.TabControlInfo.SelectedTab).editor.Document.Outlining.Mode==ActiproSoftware.SyntaxEditor.OutliningMode.Automatic);
				this._StopHidingCurrent.Visible=((SuperTextBoxPage)_application.TabControlInfo.SelectedTab).editor.Document.Outlining.Mode==ActiproSoftware.SyntaxEditor.OutliningMode.Manual;
				this._StopOutlining.Visible=true;
				this._ToggleAllOutlining.Visible=!(((SuperTextBoxPage)_application.TabControlInfo.SelectedTab).editor.Document.Outlining.Mode==ActiproSoftware.SyntaxEditor.OutliningMode.None);
				this._ToggleOutliningExpansion.Visible=!(((SuperTextBoxPage)_application.TabControlInfo.SelectedTab).editor.Document.Outlining.Mode==ActiproSoftware.SyntaxEditor.OutliningMode.None);

				this._HideSelection.Enabled=true;
				this._ToggleOutliningExpansion.Enabled=true;
				this._ToggleAllOutlining.Enabled=true;
				this._StopOutlining.Enabled=true;
				this._StopHidingCurrent.Enabled=true;
				this._StartAutomation.Enabled=true;
			}
			else
			{
				// With no tabs the items are only disabled, and their visibility stays as the last
				// selected editor's mode left it.
				_HideSelection.Enabled=false;
				_ToggleOutliningExpansion.Enabled=false;
				_ToggleAllOutlining.Enabled=false;
				_StopOutlining.Enabled=false;
				_StopHidingCurrent.Enabled=false;
				_StartAutomation.Enabled=false;
			}
		}

		/// <summary>
		/// Outlining click handlers, each a single forwarding call; their visibility and enabled
		/// state come from c_Outlining.
		/// </summary>
		void c_HideSelection (object sender,EventArgs e)
		{
			_application.HideSelection();
		}
		void c_ToggleOutliningExpansion (object sender,EventArgs e)
		{
			_application.ToggleOutliningExpansion();
		}
		void c_ToggleAllOutlining (object sender,EventArgs e)
		{
			_application.ToggleAllOutlining();
		}
		void c_StopOutlining (object sender,EventArgs e)
		{
			_application.StopOutlining();
		}
		void c_StopHidingCurrent (object sender,EventArgs e)
		{
			_application.StopHidingCurrent();
		}
		void c_StartAutomation (object sender,EventArgs e)
		{
			_application.StartAutomation();
		}
		#endregion Outlining Menu

		#region View Menu
		/// <summary>
		/// Project Explorer is enabled only when the project flag is set. Check marks come from the
		/// docking manager's Contents, looked up by title, so these strings must match the titles
		/// the panels were created with. The project panel's title joins a fixed prefix and the
		/// project name: a project named Demo is looked up as "Project - Demo". That lookup runs
		/// only while _hasproject is true.
		/// </summary>
		void c_View(MenuCommand item)
		{
			if (!_hasproject)
				this._ProjectInfo.Enabled=false;
			else this._ProjectInfo.Enabled=true;

			_ErrorList.Checked=_application.ECSDockingManagerInfo.GetDockingManager().Contents["Error Info"].Visible;
			_ClipBoard.Checked=_application.ECSDockingManagerInfo.GetDockingManager().Contents["Clip Board"].Visible;
			if (_hasproject)
				_ProjectInfo.Checked=_application.ECSDockingManagerInfo.GetDockingManager().Contents["Project - "+_application.ProjectInfo.ProjectName].Visible;
		}
		/// <summary>
		/// View click handlers toggle a panel each; the check marks are refreshed the next time the
		/// menu opens.
		/// </summary>
		void c_ErrorList (object sender,EventArgs e)
		{
			_application.ShowOrHideErrorList();
		}
		void c_ClipBoard (object sender,EventArgs e)
		{
			_application.ShowOrHideClipBoard();
		}
		void c_ProjectInfo (object sender,EventArgs e)
		{
			_application.ShowOrHideProjectTree();
		}
		#endregion View Menu

		#region Project Menu
		/// <summary>
		/// These items are reachable only while the Project menu is visible, which the constructor
		/// and the HasProject setter tie to whether a project is loaded.
		/// </summary>
		void c_AddNewFile (object sender, EventArgs e)
		{
			_application.AddNewFile(ProjectFileType.Code, ".cs",false);
		}
		void c_AddExistingFile (object sender, EventArgs e)
		{
			_application.AddExistFile(false);
		}
		void c_AddFolder (object sender, EventArgs e)
		{
			_application.AddNewFolder(false);
		}
		void c_AddReference (object sender, EventArgs e)
		{
			_application.AddReference();
		}
		void c_AddWebReference (object sender, EventArgs e)
		{
			_application.AddWebReference(false);
		}
		#endregion Project Menu

		#region Build Menu
		/// <summary>
		/// Enables items from the project flag and the open tab count. Two or more tabs enable both
		/// Build All and Build Current, exactly one tab enables only Build Current, and none
		/// disables both. Example: with 3 tabs the first branch runs, because 3 is neither 0 nor 1.
		/// </summary>
		void c_Build (MenuCommand item)
		{
			if (!_hasproject)
				_BuildProject.Enabled=false;
			else _BuildProject.Enabled=true;

			if (_application.TabControlInfo.TabPages.Count!=0
				&& _application.TabControlInfo.TabPages.Count!=1)
			{
				_BuildAll.Enabled=true;
				_BuildCurrent.Enabled=true;
			}
			else if (_application.TabControlInfo.TabPages.Count==1)
			{
				_BuildAll.Enabled=false;
				_BuildCurrent.Enabled=true;
			}
			else
			{
				_BuildAll.Enabled=false;
				_BuildCurrent.Enabled=false;
			}
		}
		/// <summary>
		/// Reachable only when the flag set in c_Build marks a project as loaded.
		/// </summary>
		void c_BuildProject (object sender, System.EventArgs e)
		{
			_application.CompileProject();
		}
		/// <summary>
		/// Build All handlers map the Windows, console and library captions to ProjectType.Winexe,
		/// Exe and Library for CompileAllFiles.
		/// </summary>
		void cBA_BuildAsWindowsApplication (object sender, System.EventArgs e)
		{
			_application.CompileAllFiles(ProjectType.Winexe);
		}
		void cBA_BuildAsConsoleApplication (object sender, System.EventArgs e)
		{
			_application.CompileAllFiles(ProjectType.Exe);
		}
		void cBA_BuildAsClassLibrary (object sender, System.EventArgs e)
		{
			_application.CompileAllFiles(ProjectType.Library);
		}
		/// <summary>
		/// Build Current handlers use the same caption-to-type mapping for CompileCurrentFile, each
		/// passing false as its second argument.
		/// </summary>
		void cBC_BuildAsWindowsApplication (object sender, System.EventArgs e)
		{
			_application.CompileCurrentFile(ProjectType.Winexe,false);
		}
		void cBC_BuildAsConsoleApplication (object sender, System.EventArgs e)
		{
			_application.CompileCurrentFile(ProjectType.Exe,false);
		}
		void cBC_BuildAsClassLibrary (object sender, System.EventArgs e)
		{
			_application.CompileCurrentFile(ProjectType.Library,false);
		}
		#endregion Build Menu

		#region Debug Menu
		/// <summary>
		/// Applies the same tab-count rule as c_Build to both the plain and the With Command
		/// variants, and ties the project items to the flag. Example: with one tab, Debug Current
		/// and Debug Current With Command are enabled while both Debug All entries are disabled.
		/// The whole Debug menu is hidden for library projects by the constructor and HasProject.
		/// </summary>
		void c_Debug (MenuCommand item)
		{
			if (!_hasproject)
			{
				_DebugProject.Enabled=false;
				_DebugProjectWithCommand.Enabled=false;
			}
			else
			{
				_DebugProject.Enabled=true;
				_DebugProjectWithCommand.Enabled=true;
			}

			if (_application.TabControlInfo.TabPages.Count!=0 &&
				_application.TabControlInfo.TabPages.Count!=1)
			{
				_DebugAll.Enabled=true;
				_DebugCurrent.Enabled=true;
				_DebugAllWithCommand.Enabled=true;
				_DebugCurrentWithCommand.Enabled=true;
			}
			else if (_application.TabControlInfo.TabPages.Count==1)
			{
				_DebugAll.Enabled=false;
				_DebugAllWithCommand.Enabled=false;
				_DebugCurrent.Enabled=true;
				_DebugCurrentWithCommand.Enabled=true;
			}
			else
			{
				_DebugAll.Enabled=false;
				_DebugCurrent.Enabled=false;
				_DebugAllWithCommand.Enabled=false;
				_DebugCurrentWithCommand.Enabled=false;
			}

		}
		/// <summary>
		/// Project debug handlers, enabled by c_Debug only while a project is loaded.
		/// </summary>
		void c_DebugProject (object sender, EventArgs e)
		{
			_application.DebugProject();
		}
		void c_DebugProjectWithCommand (object sender, EventArgs e)
		{
			_application.DebugProjectWithCommand();
		}
		/// <summary>
		/// DA and DAC handlers debug all files, and DC and DCC handlers debug the current file,
		/// each as Winexe or Exe to match its caption.
		/// </summary>
		void cDA_DebugAsWindowsApplication(object sender, EventArgs e)
		{
			_application.DebugAllFiles(ProjectType.Winexe);
		}
		void cDA_DebugAsConsoleApplication(object sender, EventArgs e)
		{
			_application.DebugAllFiles(ProjectType.Exe);
		}
		void cDC_DebugAsWindowsApplication(object sender, EventArgs e)
		{
			_application.DebugCurrentFile(ProjectType.Winexe,false);
		}
		void cDC_DebugAsConsoleApplication(object sender, EventArgs e)
		{
			_application.DebugCurrentFile(ProjectType.Exe,false);
		}
		void cDAC_DebugAsWindowsApplication(object sender, EventArgs e)
		{
			_application.DebugAllFilesWithCommand(ProjectType.Winexe);
		}
		void cDAC_DebugAsConsoleApplication(object sender, EventArgs e)
		{
			_application.DebugAllFilesWithCommand(ProjectType.Exe);
		}
		void cDCC_DebugAsWindowsApplication(object sender, EventArgs e)
		{
			_application.DebugCurrentFileWithCommand(ProjectType.Winexe,false);
		}
		void cDCC_DebugAsConsoleApplication(object sender, EventArgs e)
		{
			_application.DebugCurrentFileWithCommand(ProjectType.Exe,false);
		}
		#endregion Debug Menu

		#region File Menu
		/// <summary>
		/// Save Project follows the project flag. Save All needs at least two tabs, while Save
		/// File, Print and the HTML and RTF exports need at least one. Print Setup, Print Preview
		/// and the new and open items are not changed here.
		/// </summary>
		void c_File(MenuCommand item)
		{
			if (!_hasproject)
				this._SaveProject.Enabled=false;
			else this._SaveProject.Enabled=true;

			if (_application.TabControlInfo.TabPages.Count!=0
				&& _application.TabControlInfo.TabPages.Count!=1)
			{
				this._SaveAllFile.Enabled=true;
				_SaveFile.Enabled=true;
				_Print.Enabled=true;
				_SaveAsHTML.Enabled=true;
				_SaveAsRTF.Enabled=true;
			}
			else if (_application.TabControlInfo.TabPages.Count==1)
			{
				this._SaveAllFile.Enabled=false;
				_SaveFile.Enabled=true;
				_Print.Enabled=true;
				_SaveAsHTML.Enabled=true;
				_SaveAsRTF.Enabled=true;
			}
			else
			{
				this._SaveAllFile.Enabled=false;
				_SaveFile.Enabled=false;
				_Print.Enabled=false;
				_SaveAsHTML.Enabled=false;
				_SaveAsRTF.Enabled=false;
			}
		}
		/// <summary>
		/// File click handlers, each forwarding to one application method; New File always asks for
		/// a code file.
		/// </summary>
		void c_OpenProject(object sender, EventArgs e)
		{
			_application.OpenProject();
		}
		void c_NewFile(object sender, EventArgs e)
		{
			_application.NewFile(ProjectFileType.Code);
		}
		void c_OpenFile(object sender, EventArgs e)
		{
			_application.OpenFile();
		}
		void c_SaveProject(object sender, EventArgs e)
		{
			_application.SaveProject();
		}
		void c_SaveAllFile(object sender, EventArgs e)
		{
			_application.SaveAllFiles();
		}
		void c_SaveFile(object sender, EventArgs e)
		{
			_application.SaveFile();
		}
		void c_SaveAsHTML(object sender, EventArgs e)
		{
			_application.SaveAsHTML();
		}
		void c_SaveAsRTF(object sender, EventArgs e)
		{
			_application.SaveAsRTF();
		}
		void c_Print(object sender, EventArgs e)
		{
			_application.Print();
		}
		void c_PrintSetup(object sender, EventArgs e)
		{
			_application.PrintSetup();
		}
		void c_PrintPreview(object sender, EventArgs e)
		{
			_application.PrintPreview();
		}
		/// <summary>
		/// Exit leaves closing the program to ApplicationEnd.
		/// </summary>
		void c_Exit(object sender, EventArgs e)
		{
			_application.ApplicationEnd();
		}

		/// <summary>
		/// New Project submenu handlers; each passes the ProjectType that matches its caption.
		/// </summary>
		void c_WindowsApplication(object sender, EventArgs e)
		{
			_application.CreateNewProject(ProjectType.Winexe);
		}
		void c_ConsoleApplication(object sender, EventArgs e)
		{
			_application.CreateNewProject(ProjectType.Exe);
		}
		void c_ClassLibrary(object sender, EventArgs e)
		{
			_application.CreateNewProject(ProjectType.Library);
		}
		#endregion File Menu

		#region Help Menu
		/// <summary>
		/// Help menu handlers, each a single forwarding call with no menu state to refresh.
		/// </summary>
		void cH_Help (object sender, EventArgs e)
		{
			_application.Help();
		}
		void c_YourFeedBack (object sender, EventArgs e)
		{
			_application.FeedBack();
		}
		void c_WebSite (object sender, EventArgs e)
		{
			_application.WebSite();
		}
		void c_About (object sender, EventArgs e)
		{
			_application.About();
		}
		#endregion Help Menu
	}
}
