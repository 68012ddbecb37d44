using System;
using System.Drawing;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

using ActiproSoftware.SyntaxEditor;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Menus;

namespace EasyCSharp
{
	/// <summary>
	/// A tab page that owns one SyntaxEditor and ties it to a ProjectFile; the tab title carries a
	/// leading '*' while there are unsaved changes.
	/// </summary>
	public class SuperTextBoxPage:Crownwood.DotNetMagic.Controls.TabPage
	{
		public SyntaxEditor editor;
		private Document document1;
		private CodeSnippetFolder cSharpCodeSnippetFolder;
		private CodeSnippetFolder vbCodeSnippetFolder;
		private ImageList reflectionImageList;          // Holds an image strip of icons to show in the IntelliPrompt member list
		private ProjectFile _projectfile;
		private bool _hasfile;
		private ECSApplication _application;
		private bool _hasproject;


		public bool HasProject
		{
			get{return _hasproject;}
			set{_hasproject=value;}
		}
		public bool HasFile
		{
			get{return _hasfile;}
			set{_hasfile=value;}
		}
		/// <summary>
		/// to load a file
		/// </summary>
		/// <param name="projectfile"></param>
		public void LoadFile(ProjectFile projectfile)	
		{
			// A file that cannot be read leaves an empty editor: the user is told, and the page no
			// longer counts as having its file, so a save asks where instead of emptying it.
			try
			{
				// The full path is the folder plus the name, so FilePath is expected to end with a
				// separator, as the save dialog path below ensures.
				editor.Document.LoadFile(projectfile.FilePath + projectfile.FileName);
				this.Title = _projectfile.FileName;
			}
			catch
			{
				_hasfile=false;
				MessageBox.Show("Can't open '" + projectfile.FileName + "'!","Open File",MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}
		private void ReTitle()
		{
			// Drops the leading '*' that change() adds, marking the page as saved; a title without
			// it is left alone.
			if(this.Title[0]=='*')
				this.Title=this.Title.Remove(0,1);
		}
		/// <summary>
		/// to save file
		/// </summary>
		public void SaveFile()
		{
			// Three cases: a file already on disk is saved in place, a new file inside a project
			// goes through the project save form, and a file with no project uses a plain save
			// dialog.
			if(_hasfile)
			{
				editor.Document.SaveFile(_projectfile.FilePath + _projectfile.FileName,LineEndStyle.Windows);
				// SaveOK tells the application whether the last save went through; it is set false
				// when the project save form or the plain dialog is cancelled.
				_application.SaveOK=true;
				ReTitle();
			}
			else if(_hasproject)
			{
				//has the project ,but the file does not exist
				// open the saveas file form 
				SaveFileForm saveasform=new SaveFileForm(this._application.ProjectInfo,ref _projectfile,this);
				saveasform.ShowDialog();
				// The file type is set to Code whether or not the user saved in the form.
				_projectfile.FileType=ProjectFileType.Code;
				if(saveasform.HasSaved )
				{
					this.Title=_projectfile.FileName;		
					if(saveasform.SavedInProject)
					{
						DirectoryNode dirnode=saveasform.SelectedNode;
						//project Add file
						dirnode.ProjectDirectoryInfo.FileCollection.Add(this._projectfile);
						// The form's tree is its own: the file joins the project's lists and tree too.
						_application.ProjectInfo.DealFile(this._projectfile);
						DirectoryAndNode.FindNode(_application.RootInfo,dirnode.ProjectDirectoryInfo).Nodes.Add(new FileNode(this._projectfile));
					}
					//choose save ,so refresh this file 
					_application.SaveOK=true;
					_hasfile=true;
					ReTitle();
				}
				else
					_application.SaveOK=false;
				saveasform.Dispose();
			}
			else
			{
				SaveFileDialog savefiledlg=new SaveFileDialog();
				savefiledlg.Title="Save File - "+this.Title;
				savefiledlg.Filter="CSharp File(*.cs)|*.cs";
				if(savefiledlg.ShowDialog() == DialogResult.OK)
				{
				
					FileInfo fileinfo=new FileInfo(savefiledlg.FileName);
					this._projectfile.FileName=fileinfo.Name;
					// A trailing backslash is added so that FilePath + FileName forms a full path,
					// as LoadFile and the in-place save expect.
					_projectfile.FilePath=fileinfo.DirectoryName +"\\";
					_projectfile.FileType=ProjectFileType.Code;
				

					editor.Document.SaveFile(_projectfile.FilePath + _projectfile.FileName,LineEndStyle.Windows);
					this.Title=_projectfile.FileName;	
					
					// The main window title shows the file name only when no project is open.
					if(_application.ProjectInfo==null)
						_application.MainFormInfo.Text="EasyCharp 2.0 - ["+Title+"]";
					_application.SaveOK=true;
					_hasfile=true;
					ReTitle();
				}

				else
					_application.SaveOK=false;
			}
		}

		public ProjectFile ProjectFileInfo
		{
			get{return _projectfile;}
			set{_projectfile=value;}
		}

		private void FileNotExists(object sender,EventArgs e)
		{
			try
			{
				// Removing the page can fail if it is already gone from the tab control, and such
				// errors are ignored.
				this._application.TabControlInfo.TabPages.Remove(this);
			}
			catch
			{}
		}
		private void FileRename(object sender,EventArgs e)
		{
			// The new name comes from the project file, which has already been renamed when this
			// event fires.
			this.Title=this._projectfile.FileName;
		}
		private Language language=Language.CSharp;
		/// <summary>
		/// The project flag is taken from whether the application has a project open at the time
		/// the page is made and is not updated later by this page.
		/// </summary>
		public SuperTextBoxPage(ProjectFile projectfile,Language languageinfo,ECSApplication application)
		{
			_application=application;
			if(_application.ProjectInfo==null)
				_hasproject=false;
			else
				_hasproject=true;

			// Init must run before the file is loaded, because it creates the editor and document
			// that LoadFile writes into; it loads the language set here.
			language=languageinfo;
			Init();
			
			
			_projectfile=projectfile;
			// Events from the project file are only hooked when the file exists now; a new,
			// unsaved page does not follow renames or deletes.
			if(_projectfile.Exists())
			{
				_hasfile=true;
				Title=_projectfile.FileName;
				LoadFile(_projectfile);
				// A file that goes missing or is deleted closes this tab, and both go through the
				// same handler.
				_projectfile.FileNotExist+=new EventHandler(FileNotExists);
				_projectfile.FileDeleted+=new EventHandler(FileNotExists);
				_projectfile.FileRenamed+=new EventHandler(FileRename);

			}
			else
				_hasfile=false; 

			// Each new page replaces the tab control's shared context menu with a fresh one.
			PageMenu tabmenu=new PageMenu(_application);
        	_application.TabControlInfo.ContextPopupMenu=tabmenu;
		}
	
		#region Editor Initialization
		/// <summary>
		/// Initializes the editor.
		/// </summary>
		private void Init() 
		{
			// Create objects	
			editor=new SyntaxEditor();
			document1=new Document();
			// The snippet and language folders are found relative to the folder that holds the
			// running program, not the working directory.
			string rootPath=System.IO.Path.GetFullPath(System.IO.Path.GetDirectoryName(Application.ExecutablePath) + @"\");


			this.cSharpCodeSnippetFolder =new CodeSnippetFolder(
				"C#",
				rootPath + @"Snippets\C#");
			this.vbCodeSnippetFolder = new CodeSnippetFolder(
				"VB",
				rootPath + @"Snippets\VB");

			this.reflectionImageList = SyntaxEditor.ReflectionImageList;

			// Assign the document to the code editing control.
			this.editor.Document = this.document1;
			
			// Set document properties.  We want a modification bar showing.
			this.document1.LineModificationMarkingEnabled = true;
			// Set the document's outlining mode to allow multiple levels.
			this.document1.Outlining.Mode = OutliningMode.Automatic;

			this.editor.LineNumberMarginVisible = true;
			
			// Position the code entry control
			this.editor.Location = new System.Drawing.Point(10, 10);
			
			ContextMenu contextMenu=new ContextMenu();
			this.editor.ContextMenu=contextMenu;

			// Do not allow split panes
			this.editor.SplitType = SyntaxEditorSplitType.None;
			
			// Dock and position the SyntaxEditor.
			this.editor.Anchor = AnchorStyles.Left | AnchorStyles.Bottom| AnchorStyles.Top ;
			this.editor.Dock=DockStyle.Fill;

			
			
			// Set indenting
			this.editor.IndentType = ActiproSoftware.SyntaxEditor.IndentType.Smart;

			this.editor.MouseUp+=new MouseEventHandler(editor_OnMouseUp);
			this.editor.PasteDragDrop+=new PasteDragDropEventHandler(editor_PasteDragDrop);
			this.editor.KeyTyping+=new KeyTypingEventHandler(editor_KeyTyping);
			this.editor.TokenMouseHover+=new TokenMouseEventHandler(editor_TokenMouseHover);
			this.editor.DocumentSyntaxLanguageLoaded+=new SyntaxLanguageEventHandler(editor_DocumentSyntaxLanguageLoaded);
			this.editor.SmartIndent+=new SmartIndentEventHandler(editor_SmartIndent);
			this.editor.IndicatorMarginClick+=new IndicatorMarginClickEventHandler(editor_IndicatorMarginClick);
			this.editor.IncrementalSearch+=new IncrementalSearchEventHandler(editor_IncrementalSearch);
			this.editor.DocumentSyntaxLanguageLoading+=new SyntaxLanguageEventHandler(editor_DocumentSyntaxLanguageLoading);
			this.editor.TokenMouseDown+=new TokenMouseEventHandler(editor_TokenMouseDown);
			this.editor.Trigger+=new TriggerEventHandler(editor_Trigger);
			// Loaded once the page listens, so its language-loading handlers run.
			// The language file name is built from the language enum's name, for example
			// "CSharp.xml" in the Languages folder.
			editor.Document.LoadLanguageFromXml(rootPath+@"Languages\" + language.ToString() +".xml",0);
			// Any change to the document marks the tab as modified, including the text set while
			// loading a file.
			this.editor.Document.TextChanged+=new DocumentModificationEventHandler(change);

			this.Controls.Add(this.editor);
		}
	

		#endregion

		/// <summary>
		/// The '*' is added only once however many edits follow; ReTitle removes it on save.
		/// </summary>
		private void change(object sender,DocumentModificationEventArgs e)
		{
			// Reading Title[0] requires a non-empty title.
			if(this.Title[0]!='*')
			this.Title='*'+this.Title;

		}

		#region Menu Commands
		private void editor_OnMouseUp(object sender,MouseEventArgs e)
		{
			// The menu is built anew on each right-button release, and its items act on the
			// editor's selected view rather than on the sender.
			if(e.Button==MouseButtons.Right)
			{
				SyntaxEditor syntaxEditorControl=sender as SyntaxEditor;
				MenuCommand mnucopy=new MenuCommand("&Copy");
				mnucopy.Click+=new EventHandler(menu_copy);
				MenuCommand mnucut=new MenuCommand("Cu&t");
				mnucut.Click+=new EventHandler(menu_cut);
				MenuCommand mnupaste=new MenuCommand("&Paste");
				mnupaste.Click+=new EventHandler(menu_paste);
				MenuCommand mnudelete=new MenuCommand("&Delete");
				mnudelete.Click+=new EventHandler(menu_delete);
				MenuCommand sp=new MenuCommand("-");
				MenuCommand mnuselectall=new MenuCommand("&Select All");
				mnuselectall.Click+=new EventHandler(menu_selectall);

				// TrackPopup shows the menu and returns after it closes, so the menu can be
				// disposed straight after.
				using ( PopupMenu popupMenuDropDown = new PopupMenu() ) 
				{
					popupMenuDropDown.MenuCommands.AddRange(new MenuCommand[] {  mnucopy,mnucut,mnupaste,mnudelete,sp,mnuselectall});
					popupMenuDropDown.TrackPopup( syntaxEditorControl.PointToScreen( new Point( e.X, e.Y ) ) );
				}

			}



		}

		private void menu_copy(object sender,EventArgs e)
		{
			this.editor.SelectedView.CopyToClipboard();
		}
		private void menu_cut(object sender,EventArgs e)
		{
			this.editor.SelectedView.CutToClipboard();
		}
		private void menu_paste(object sender,EventArgs e)
		{
			this.editor.SelectedView.PasteFromClipboard();
		}
		private void menu_delete(object sender,EventArgs e)
		{
			this.editor.SelectedView.Delete();
		}
		private void menu_selectall(object sender,EventArgs e)
		{
			this.editor.SelectedView.Selection.SelectAll();
		}
		#endregion

		#region Editor Event Handlers

		/// <summary>
		/// Called when a document's syntax language is finished loading.
		/// </summary>
		private void editor_DocumentSyntaxLanguageLoaded(object sender, SyntaxLanguageEventArgs e) 
		{
			// Add AutoReplace entries that fix three misspelled C# keywords
			
			if(e.Language.Key=="C#")
				e.Language.AutoReplace.AddRange(
					new AutoReplaceEntry[] {
											   new AutoReplaceEntry("itn", "int"),
											   new AutoReplaceEntry("fro", "for"),
											   new AutoReplaceEntry("stirng", "string"),
										   });

		}

		/// <summary>
		/// Called before a document's syntax language is loaded.
		/// </summary>
		private void editor_DocumentSyntaxLanguageLoading(object sender, SyntaxLanguageEventArgs e)
        {
			//and add some semantic parser
            switch (e.Language.Key)
            {
                case "C#":
                    // Create a new semantic parser instance
                    e.Language.SemanticParser = new SemanticCSharpParser();
                    break;
                case "CSS":
                    // Create a new semantic parser instance
                    e.Language.SemanticParser = new SemanticCssParser();
                    break;
                case "HTML":
                    // Create a new semantic parser instance
                    e.Language.SemanticParser = new SemanticHtmlParser();
                    break;
                case "Java":
                    // Create a new semantic parser instance
                    e.Language.SemanticParser = new SemanticJavaParser();
                    break;
                case "JScript":
                    // Create a new semantic parser instance
                    e.Language.SemanticParser = new SemanticJScriptParser();
                    break;
                case "SQL":
                    // Create a new semantic parser instance
                    e.Language.SemanticParser = new SemanticSqlParser();
                    break;
                case "VB.NET":
                    // Create a new semantic parser instance
                    e.Language.SemanticParser = new SemanticVBDotNetParser();
                    break;
            }
        }

		/// <summary>
		/// Called when a click is detected within the indicator margin.
		/// </summary>
		private void editor_IndicatorMarginClick(object sender, IndicatorMarginClickEventArgs e)
		{
			// Toggle a breakpoint over a selection on any line that has text selected				

			if (this.editor.SelectedView.Selection.Length == 0)
			{
				MessageBox.Show("Please select some text and re-click within the indicator margin " +
					"to set a breakpoint over the selected text.");
			}					

			else if (Control.ModifierKeys == Keys.Shift)			
				this.editor.SelectedView.CurrentDocumentLine.Indicators.Clear();			

			else if (this.editor.SelectedView.CurrentDocumentLine.Indicators.Contains(BreakpointIndicator.DefaultName))			
				this.editor.Document.Indicators.Add(new DisappearingIndicator(2000), this.editor.SelectedView.Selection.FirstOffset, this.editor.SelectedView.Selection.Length);			

			else
				this.editor.Document.Indicators.Add(new BreakpointIndicator(), this.editor.SelectedView.Selection.FirstOffset, this.editor.SelectedView.Selection.Length);			
		}

		/// <summary>
		/// Called when the IncrementalSearch event is raised.
		/// </summary>
		private void editor_IncrementalSearch(object sender, IncrementalSearchEventArgs e)
		{
			// Incremental search results are not shown anywhere.
		}

		

		/// <summary>
		/// Called when a character is being typed.
		/// </summary>
		private void editor_KeyTyping(object sender, KeyTypingEventArgs e)
		{
			/////////////////////////////////////////////////////
			// For example, we want to automatically show method parameter tips when typing a method call.
			if (e.KeyChar=='(')
			{
				int position=this.editor.SelectedView.Selection.EndOffset;

				TextStream stream=this.editor.Document.GetTextStream(position);

				// The language is taken from the token at the caret, so C# blocks inside other
				// languages are also matched.
				SyntaxLanguage language=stream.CurrentToken.Language;

				// The check needs at least ten characters before the caret, because GetSubstring
				// reads the ten characters just before it; "Invalidate" is exactly ten long, so
				// position-10 is where the word starts and where the tip is anchored.
				if ((language.Key=="C#") && (position>=10) && (this.editor.Document.GetSubstring(position - 10, 10) == "Invalidate"))
				{
					// Create our info tips.
					this.editor.IntelliPrompt.InfoTip.Info.Clear();
					this.editor.IntelliPrompt.InfoTip.Info.Add("void <b>Control.Invalidate</b>()<br/>Invalidates the entire " +
						"surface of the control and causes the control to be redrawn.");
					this.editor.IntelliPrompt.InfoTip.Info.Add("void Control.Invalidate(<b>System.Drawing.Rectangle rc</b>, bool " +
						"invalidateChildren)<br/><b>rc:</b> A System.Drawing.Rectangle object that represents the region to invalidate.");
					this.editor.IntelliPrompt.InfoTip.Show(position-10);
				}
			}
			/////////////////////////////////////////////////////
			// Showing code snippets when a shortcut followed by <TAB> is typed.
			else if ((e.KeyData==Keys.Tab) && (this.editor.SelectedView.Selection.EndOffset>0))
			{
				// Get the word directly before the caret (excluding certain punctuation if any)
				int min=this.editor.Document.GetWordRange(this.editor.SelectedView.Selection.EndOffset-1).Min;
				// For example, a caret at offset 25 after the word "for" starting at 22 gives min
				// 22 and count 3, so the shortcut text is "for".
				int count=this.editor.SelectedView.Selection.EndOffset - min;
				string text=this.editor.Document.GetSubstring(min,count);

				// Get any matching code snippets from our code snippet folder using the
				//   exact shortcut.
				CodeSnippet codeSnippet=null;
				switch (this.editor.Document.Language.Key) 
				{
					case "C#":
						// C# shortcuts are searched with true and VB shortcuts with false for the
						// second argument; only these two languages are looked up, so any other
						// language leaves codeSnippet null and the Tab is typed normally.
						codeSnippet=this.cSharpCodeSnippetFolder.FindCodeSnippetWithShortcut(text,true);
						break;
					case "VB.NET":
						codeSnippet=this.vbCodeSnippetFolder.FindCodeSnippetWithShortcut(text,false);
						break;
				}

				// If a code snippet was returned, letting the Shortcut value select it
				//   perfectly, we need to cancel @Tab and replace the shortcut with
				//   the code snipet.
				if (codeSnippet!=null)
				{ 
					// Cancelling the key stops the Tab character from being inserted before the
					// snippet replaces the count characters starting at min.
					e.Cancel=true;
					// Activate this code snippet and replace the existing shortcut word
					//   with the code snippet's contents.
					this.editor.IntelliPrompt.CodeSnippets.Activate(codeSnippet,min,count);
				}
			}
		}

		/// <summary>
		/// Called when a paste or drag/drop occurs.
		/// </summary>
		private void editor_PasteDragDrop(object sender, PasteDragDropEventArgs e)
		{
			// Check for a .snippet file
			if (e.DataObject.GetDataPresent(DataFormats.FileDrop)) 
			{
				// Get the dropped list of files (only select the first)
				object data=e.DataObject.GetData(DataFormats.FileDrop);
				// FileDrop data is checked to be a non-empty string array before indexing, so an
				// empty drop falls through and the paste goes on unchanged.
				if ((data is string[]) && (((string[])data).Length>0)) 
				{
                    string filename = ((string[])data)[0];

					// See if it's a snippet and insert it if so
					if ((e.Source==PasteDragDropSource.DragDrop) && 
						(Path.GetExtension(filename).ToLower()==".snippet")) 
					{
						CodeSnippet[] codeSnippets=CodeSnippet.LoadFromXml(filename);
						if (codeSnippets.Length>0) {
							// Clearing the text keeps the file name from also being inserted where
							// the snippet is activated; only the first snippet in the file is
							// used.
							e.Text=String.Empty;

							// Activate the code snippet
							this.editor.IntelliPrompt.CodeSnippets.Activate(codeSnippets[0]);

							// Returning here skips the line below that would set the text to the
							// file name.
							return;
						}
					}

					// Otherwise, just insert the filename instead of the contents of the file
                    e.Text = filename;
				}
			}
		}

		/// <summary>
		/// Called when an automatic (smart) indent is needed.
		/// </summary>
		private void editor_SmartIndent(object sender, SmartIndentEventArgs e)
		{
			// Only allow smart indenting for languages that support curly braces
			switch (this.editor.Document.Language.Key) 
			{
				case "C#":
				case "Java":
				case "JScript":
				case "PHP":
					break;

				default:
					return;
			}

			// Get the line text preceeding caret position
			TextStream stream=this.editor.Document.GetTextStream(this.editor.SelectedView.Selection.FirstOffset);

			// Loop back until the first content is reached
			bool done=false;
			// The walk stops at the start of the document, so a caret on the first line with only
			// whitespace before it leaves the indent unchanged.
			while (stream.Position>0) 
			{
				stream.GoToPreviousToken();
			
				// Whitespace, keep going
				switch (stream.CurrentToken.Key) 
				{
					case "WhitespaceToken":
						break;

						// Increment one level if an open curly is preceeding the caret
					case "OpenCurlyBraceToken":
						// One extra level is added only when the nearest non-whitespace token
						// before the caret is an opening curly brace; any other token ends the
						// walk with the indent as the editor proposed it.
						e.IndentAmount++;
						done=true;
						break;

					default:
						done=true;
						break;
				}

				if (done) 
					break;
			}
		}

		/// <summary>
		/// Called when a token is clicked within the document.
		/// </summary>
		private void editor_TokenMouseDown(object sender, TokenMouseEventArgs e)
		{
			// Check for URL links within C# comments and navigate to them if CTRL + click
			SyntaxLanguage language=e.Token.Language;
            
			if (language.Key=="C#")
				switch (e.Token.Key) 
				{
					case "CommentURLToken":
					case "MultiLineCommentURLToken":
					case "XMLCommentURLToken":
						// Left button and CTRL pressed
						if (((MouseEventArgs)e).Button==MouseButtons.Left && (Control.ModifierKeys==Keys.Control)) 
						{
							e.Cancel=true;    // Prevent text selection

							// Open browser to URL

							ECSApplication.Open(this.editor.Document.GetTokenText(e.Token));
						}
						break;
				}
		}

		/// <summary>
		/// Called when a token is hovered over within the document.
		/// </summary>
		private void editor_TokenMouseHover(object sender, TokenMouseEventArgs e)
		{
			// Show tool tips for URL links within C# comments and for the System namespace
			SyntaxLanguage language=e.Token.Language;
			if (language.Key=="C#")
				switch (e.Token.Key) 
				{
					case "CommentURLToken":
					case "MultiLineCommentURLToken":
					case "XMLCommentURLToken":
						// The tip text uses the same small markup tags as the info tips, such as
						// <br/> and <b>.
						e.ToolTipText=this.editor.Document.GetTokenText(e.Token) + "<br/><b>CTRL + click to follow link</b>";
						break;            
					case "IdentifierToken":
						// Only the exact identifier "System" gets a tip; other identifiers keep
						// the default.
						if (this.editor.Document.GetTokenText(e.Token)=="System")
							e.ToolTipText="namespace <b>System</b>";
						break;
				}
		}

		/// <summary>
		/// Called when an action triggers within the editor.
		/// </summary>
		private void editor_Trigger(object sender, TriggerEventArgs e)
		{
			switch (this.editor.Document.Language.Key) 
			{
				case "C#":
					switch (e.Trigger.Key) 
					{
						case "MemberListTrigger":

							// Get the identifier preceeding the dot (.)  This will be 'string' for instance when 'string.'
							//   is typed.
							TokenStream stream=this.editor.Document.GetTokenStream(this.editor.Document.Tokens.IndexOf(this.editor.SelectedView.Selection.EndOffset-1));
							string typeName=String.Empty;

							// Preceed the 'selected offset -1' (which is the '.') and find the type.  The only tricky
							//   part is for namespace-qualified type names (e.g., 'System.Windows.Forms.Form').
							int dots=0;

							// Every case that should end the walk sets Position to 0, which is how
							// this loop is left; identifiers, native types and single '.' tokens
							// keep it going so a name like "System.Windows.Forms.Form" is rebuilt
							// right to left.
							while (stream.Position>0) 
							{
								// Read the token preceeding the current one.
								Token token=stream.ReadReverse();

								// Identifier, native type, prepend this to the type name string
								switch (token.Key) 
								{
									case "IdentifierToken":
									case "NativeTypeToken":
										typeName=this.editor.Document.GetTokenText(token)+typeName;
										break;

										// punctuation, consume the token and prepend it only if it's a '.' (used for namespace-qualified type names, such as 'Crownwood.DotNetMagic')
									case "PunctuationToken":
										// Only a one-character '.' is kept as part of the name and
										// counted; any other punctuation stops the walk without
										// adding itself.
										if ((token.Length==1)&&(this.editor.Document.GetTokenText(token)=="."))
										{
											typeName=this.editor.Document.GetTokenText(token)+typeName;
											dots++;
										}
										else
											stream.Position=0;
										break;

										// Nothing preceeding the dot, or some other token not previously defined; therefore,
										//   kill the while loop.
									default:
										stream.Position=0;
										break;
								}
							}

							// A native C# type (like 'string') maps 1:1 to a fully-qualified .NET type name
							//   (like 'System.String'), so map it to allow reflection on its members.
							if ((typeName.Length>0) && (dots==0)) 
							{
								switch (typeName) 
								{
									case "bool":
										typeName="System.Boolean";
										break;
									case "byte":
										typeName="System.Byte";
										break;
									case "char":
										typeName="System.Char";
										break;
									case "decimal":
										typeName="System.Decimal";
										break;
									case "double":
										typeName="System.Double";
										break;
									case "short":
										typeName="System.Int16";
										break;
									case "int":
										typeName="System.Int32";
										break;
									case "long":
										typeName="System.Int64";
										break;
									case "object":
										typeName="System.Object";
										break;
									case "sbyte":
										typeName="System.SByte";
										break;
									case "float":
										typeName="System.Single";
										break;
									case "string":
										typeName="System.String";
										break;
									case "ushort":
										typeName="System.UInt16";
										break;
									case "uint":
										typeName="System.UInt32";
										break;
									case "ulong":
										typeName="System.UInt64";
										break;
									case "void":
										typeName="System.Void";
										break;
								}
							}

							// Reflect on the capital-T Type name if found
							if (typeName.Length>0) 
							{
								// Reflect on this type and add its members into the 
								//   IntelliPrompt member list.
								IntelliPromptMemberList intelliPromptMemberList=this.editor.IntelliPrompt.MemberList;
								intelliPromptMemberList.ImageList=this.reflectionImageList;
								intelliPromptMemberList.Clear();
                                // Only assemblies already loaded in this process are searched, and
                                // the first one that knows the type wins; GetType is called with
                                // throwOnError false so a miss returns null rather than throwing,
                                // and the match is case sensitive.
                                System.Reflection.Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
								foreach (System.Reflection.Assembly assembly in assemblies) 
								{
									Type type=assembly.GetType(typeName,false,false);
									if (type!=null) 
									{
										intelliPromptMemberList.AddReflectionForTypeMembers(
											type,
											IntelliPromptTypeMemberFlags.InheritedMembers
											|IntelliPromptTypeMemberFlags.NestedTypeMembers
											|IntelliPromptTypeMemberFlags.StaticMembers
											|IntelliPromptTypeMemberFlags.PublicMembers
											);
										// Stopping at the first match keeps members of a
										// same-named type in a later assembly from being added
										// too.
										break;
									}
								}

								// Check for Source Browser namespaces and types
								if (intelliPromptMemberList.Count == 0)
								{
									StringCollection assemblyFilenames=new StringCollection();
									assemblyFilenames.Add(typeName);

									IntelliPromptNamespaceAndTypeFlags[] flags=new IntelliPromptNamespaceAndTypeFlags[assemblies.Length];
									for (int i=0;i<flags.Length;i++) 
										flags[i]=IntelliPromptNamespaceAndTypeFlags.ListReferencedMembers | 
											IntelliPromptNamespaceAndTypeFlags.ListReferenceNamespaces | 
											IntelliPromptNamespaceAndTypeFlags.ListReferenceTypes;

									intelliPromptMemberList.AddReflectionForAssemblyNamespacesAndTypes(
										assemblies,
										flags,
										assemblyFilenames,
										null,
										false
										);

									foreach (IntelliPromptMemberListItem memberItem in intelliPromptMemberList)
									{
										// Items added with image index 22 get a namespace
										// description built from their Tag; every other item whose
										// Tag is a Type is described by kind.
										if (memberItem.ImageIndex == 22)
											memberItem.Description =
												String.Format("namespace <b>{0}</b>", memberItem.Tag.ToString());
										else if (memberItem.Tag is Type) 
										{
											Type type=(Type)memberItem.Tag;
											// The order of these checks matters: enums are value
											// types too, so IsEnum must come before IsValueType,
											// or enums would be shown as structs.
											if (type.IsEnum)
												memberItem.Description =
													String.Format("enum <b>{0}</b>", type.FullName);
											else if (type.IsInterface)
												memberItem.Description =
													String.Format("interface <b>{0}</b>", type.FullName);
											else if (type.IsValueType)
												memberItem.Description =
													String.Format("struct <b>{0}</b>", type.FullName);
											else if (type.IsSubclassOf(typeof(System.Delegate)))
												memberItem.Description =
													String.Format("delegate <b>{0}</b>", type.FullName);
											else
												memberItem.Description =
													String.Format("class <b>{0}</b>", type.FullName);
										}
									}
								}

								// Now conditionally show the member list if anything above was added
								if (intelliPromptMemberList.Count>0) 
									intelliPromptMemberList.Show();
							}

							break;

						case "XMLCommentTagListTrigger":
							IntelliPromptMemberList memberList=this.editor.IntelliPrompt.MemberList;
							memberList.ImageList=this.reflectionImageList;

							// Every XML tag item shares this one image index from the reflection
							// image list.
							int imageIndex=50;

							memberList.Clear();			
							memberList.Add(new IntelliPromptMemberListItem("c",imageIndex,"Indicates that text within the tag should be marked as code.  Use &lt;code&gt; to indicate multiple lines as code."));
							memberList.Add(new IntelliPromptMemberListItem("code",imageIndex,"Indicates multiple lines as code. Use &lt;c&gt; to indicate that text within a description should be marked as code."));
							memberList.Add(new IntelliPromptMemberListItem("example",imageIndex,"Specifies an example of how to use a method or other library member."));
							// Items with the two extra strings insert the first before the caret
							// and the second after it, so choosing "param" leaves the caret inside
							// the name quotes.
							memberList.Add(new IntelliPromptMemberListItem("exception",imageIndex,"Specifies which exceptions a class can throw.","exception cref=\"","\""));
							memberList.Add(new IntelliPromptMemberListItem("include",imageIndex,"Refers to comments in another file that describe the types and members in your source code.","include file='","' path='[@name=\"\"]'/>"));
							memberList.Add(new IntelliPromptMemberListItem("list",imageIndex,"Provides a container for list items.","list type=\"","\""));
							memberList.Add(new IntelliPromptMemberListItem("listheader",imageIndex,"Defines the heading row of either a table or definition list."));
							memberList.Add(new IntelliPromptMemberListItem("item",imageIndex,"Defines an item in a table or definition list."));
							memberList.Add(new IntelliPromptMemberListItem("term",imageIndex,"A term to define, which will be defined in text."));
							memberList.Add(new IntelliPromptMemberListItem("description",imageIndex,"Either an item in a bullet or numbered list or the definition of a term."));
							memberList.Add(new IntelliPromptMemberListItem("para",imageIndex,"Provides a paragraph container."));
							memberList.Add(new IntelliPromptMemberListItem("param",imageIndex,"Describes one of the parameters for the method.","param name=\"","\"/>"));
							memberList.Add(new IntelliPromptMemberListItem("paramref",imageIndex,"Indicates that a word is a parameter.","paramref name=\"","\"/>"));
							memberList.Add(new IntelliPromptMemberListItem("permission",imageIndex,"Documents the access of a member.","permission cref=\"","\""));
							memberList.Add(new IntelliPromptMemberListItem("remarks",imageIndex,"Specifies overview information about a class or other type."));
							memberList.Add(new IntelliPromptMemberListItem("returns",imageIndex,"Describes the return value for a method declaration."));
							memberList.Add(new IntelliPromptMemberListItem("see",imageIndex,"Specifies a link from within text.","see cref=\"","\"/>"));
							memberList.Add(new IntelliPromptMemberListItem("seealso",imageIndex,"Specifies the text that you might want to appear in a See Also section.","seealso cref=\"","\"/>"));
							memberList.Add(new IntelliPromptMemberListItem("summary",imageIndex,"Describes a member for a type."));
							memberList.Add(new IntelliPromptMemberListItem("value",imageIndex,"Describes the value for a property declaration."));

							if (memberList.Count>0)
								memberList.Show();

							break;
						}
					break;

				case "HTML":

					switch (e.Trigger.Key) 
					{
						case "TagListTrigger":
							IntelliPromptMemberList memberList=this.editor.IntelliPrompt.MemberList;
							memberList.ImageList=this.reflectionImageList;

							// All HTML tags share this image index, while the comment entry just
							// below uses 45 instead.
							int imageIndex=43;

							memberList.Clear();
							// The list is opened after a '<' has been typed, so each insert text
							// starts after it; empty tags such as "br" insert a self-closing form
							// with nothing after the caret.
							memberList.Add(new IntelliPromptMemberListItem("<!-- -->",45,null,"!-- "," -->"));
							memberList.Add(new IntelliPromptMemberListItem("a",imageIndex,null,"a>","</a>"));
							memberList.Add(new IntelliPromptMemberListItem("acronym",imageIndex,null,"acronym>","</acronym>"));
							memberList.Add(new IntelliPromptMemberListItem("address",imageIndex,null,"address>","</address>"));
							memberList.Add(new IntelliPromptMemberListItem("applet",imageIndex,null,"applet>","</applet>"));  
							memberList.Add(new IntelliPromptMemberListItem("area",imageIndex,null,"area>","</area>"));  
							memberList.Add(new IntelliPromptMemberListItem("b",imageIndex,null,"b>","</b>"));
							memberList.Add(new IntelliPromptMemberListItem("base",imageIndex,null,"base","/>"));
							memberList.Add(new IntelliPromptMemberListItem("basefont",imageIndex,null,"basefont","/>"));
							memberList.Add(new IntelliPromptMemberListItem("bdo",imageIndex,null,"bdo>","</bdo>"));
							memberList.Add(new IntelliPromptMemberListItem("bgsound",imageIndex,null,"bgsound","/>"));
							memberList.Add(new IntelliPromptMemberListItem("big",imageIndex,null,"big>","</big>"));
							memberList.Add(new IntelliPromptMemberListItem("blockquote",imageIndex,null,"blockquote>","</blockquote>"));
							memberList.Add(new IntelliPromptMemberListItem("body",imageIndex,null,"body>","</body>"));
							memberList.Add(new IntelliPromptMemberListItem("br",imageIndex,null,"br />",null));
							memberList.Add(new IntelliPromptMemberListItem("button",imageIndex,null,"button>","</button>"));
							memberList.Add(new IntelliPromptMemberListItem("caption",imageIndex,null,"caption>","</caption>"));
							memberList.Add(new IntelliPromptMemberListItem("center",imageIndex,null,"center>","</center>"));
							memberList.Add(new IntelliPromptMemberListItem("cite",imageIndex,null,"cite>","</cite>"));
							memberList.Add(new IntelliPromptMemberListItem("code",imageIndex,null,"code>","</code>"));
							memberList.Add(new IntelliPromptMemberListItem("col",imageIndex,null,"col","/>"));
							memberList.Add(new IntelliPromptMemberListItem("colgroup",imageIndex,null,"colgroup>","</colgroup>"));
							memberList.Add(new IntelliPromptMemberListItem("dd",imageIndex,null,"dd>","</dd>"));
							memberList.Add(new IntelliPromptMemberListItem("del",imageIndex,null,"del>","</del>"));
							memberList.Add(new IntelliPromptMemberListItem("dfn",imageIndex,null,"dfn>","</dfn>"));
							memberList.Add(new IntelliPromptMemberListItem("dir",imageIndex,null,"dir>","</dir>"));
							memberList.Add(new IntelliPromptMemberListItem("div",imageIndex,null,"div>","</div>"));
							memberList.Add(new IntelliPromptMemberListItem("dl",imageIndex,null,"dl>","</dl>"));
							memberList.Add(new IntelliPromptMemberListItem("dt",imageIndex,null,"dt>","</dt>"));
							memberList.Add(new IntelliPromptMemberListItem("em",imageIndex,null,"em>","</em>"));
							memberList.Add(new IntelliPromptMemberListItem("embed",imageIndex,null,"embed","/>"));
							memberList.Add(new IntelliPromptMemberListItem("fieldset",imageIndex,null,"fieldset>","</fieldset>"));
							memberList.Add(new IntelliPromptMemberListItem("form",imageIndex,null,"form>","</form>"));
							memberList.Add(new IntelliPromptMemberListItem("frame",imageIndex,null,"frame","/>"));
							memberList.Add(new IntelliPromptMemberListItem("frameset",imageIndex,null,"frameset>","</frameset>"));
							memberList.Add(new IntelliPromptMemberListItem("h1",imageIndex,null,"h1>","</h1>"));
							memberList.Add(new IntelliPromptMemberListItem("h2",imageIndex,null,"h2>","</h2>"));
							memberList.Add(new IntelliPromptMemberListItem("h3",imageIndex,null,"h3>","</h3>"));
							memberList.Add(new IntelliPromptMemberListItem("h4",imageIndex,null,"h4>","</h4>"));
							memberList.Add(new IntelliPromptMemberListItem("h5",imageIndex,null,"h5>","</h5>"));
							memberList.Add(new IntelliPromptMemberListItem("h6",imageIndex,null,"h6>","</h6>"));
							memberList.Add(new IntelliPromptMemberListItem("head",imageIndex,null,"head>","</head>"));
							memberList.Add(new IntelliPromptMemberListItem("hr",imageIndex,null,"hr />",null));
							memberList.Add(new IntelliPromptMemberListItem("html",imageIndex,null,"html>","</html>"));
							memberList.Add(new IntelliPromptMemberListItem("i",imageIndex,null,"i>","</i>"));
							memberList.Add(new IntelliPromptMemberListItem("iframe",imageIndex,null,"iframe","/>"));
							memberList.Add(new IntelliPromptMemberListItem("img",imageIndex,null,"img","/>"));
							memberList.Add(new IntelliPromptMemberListItem("input",imageIndex,null,"input","/>"));
							memberList.Add(new IntelliPromptMemberListItem("ins",imageIndex,null,"ins>","</ins>"));
							memberList.Add(new IntelliPromptMemberListItem("isindex",imageIndex,null,"isindex>","</isindex>"));
							memberList.Add(new IntelliPromptMemberListItem("kbd",imageIndex,null,"kbd>","</kbd>"));
							memberList.Add(new IntelliPromptMemberListItem("label",imageIndex,null,"label>","</label>"));
							memberList.Add(new IntelliPromptMemberListItem("legend",imageIndex,null,"legend>","</legend>"));
							memberList.Add(new IntelliPromptMemberListItem("li",imageIndex,null,"li>","</li>"));  
							memberList.Add(new IntelliPromptMemberListItem("link",imageIndex,null,"link","/>"));  
							memberList.Add(new IntelliPromptMemberListItem("listing",imageIndex,null,"listing>","</listing>"));  
							memberList.Add(new IntelliPromptMemberListItem("map",imageIndex,null,"map>","</map>"));
							memberList.Add(new IntelliPromptMemberListItem("marquee",imageIndex,null,"marquee>","</marquee>"));
							memberList.Add(new IntelliPromptMemberListItem("menu",imageIndex,null,"menu>","</menu>"));
							memberList.Add(new IntelliPromptMemberListItem("meta",imageIndex,null,"meta","/>"));
							memberList.Add(new IntelliPromptMemberListItem("nobr",imageIndex,null,"nobr>","</nobr>"));
							memberList.Add(new IntelliPromptMemberListItem("noframes",imageIndex,null,"noframes>","</noframes>"));
							memberList.Add(new IntelliPromptMemberListItem("noscript",imageIndex,null,"noscript>","</noscript>"));
							memberList.Add(new IntelliPromptMemberListItem("object",imageIndex,null,"object>","</object>"));
							memberList.Add(new IntelliPromptMemberListItem("ol",imageIndex,null,"ol>","</ol>"));
							memberList.Add(new IntelliPromptMemberListItem("option",imageIndex,null,"option>","</option>"));
							memberList.Add(new IntelliPromptMemberListItem("p",imageIndex,null,"p>","</p>"));
							memberList.Add(new IntelliPromptMemberListItem("param",imageIndex,null,"param","/>"));
							memberList.Add(new IntelliPromptMemberListItem("plaintext",imageIndex,null,"plaintext>","</plaintext>"));
							memberList.Add(new IntelliPromptMemberListItem("pre",imageIndex,null,"pre>","</pre>"));
							memberList.Add(new IntelliPromptMemberListItem("q",imageIndex,null,"q>","</q>"));
							memberList.Add(new IntelliPromptMemberListItem("s",imageIndex,null,"s>","</s>"));
							memberList.Add(new IntelliPromptMemberListItem("samp",imageIndex,null,"samp>","</samp>"));
							memberList.Add(new IntelliPromptMemberListItem("script",imageIndex,null,"script>","</script>"));
							memberList.Add(new IntelliPromptMemberListItem("select",imageIndex,null,"select>","</select>"));
							memberList.Add(new IntelliPromptMemberListItem("small",imageIndex,null,"small>","</small>"));
							memberList.Add(new IntelliPromptMemberListItem("span",imageIndex,null,"span>","</span>"));
							memberList.Add(new IntelliPromptMemberListItem("strike",imageIndex,null,"strike>","</strike>"));
							memberList.Add(new IntelliPromptMemberListItem("strong",imageIndex,null,"strong>","</strong>"));
							memberList.Add(new IntelliPromptMemberListItem("style",imageIndex,null,"style>","</style>"));
							memberList.Add(new IntelliPromptMemberListItem("sub",imageIndex,null,"sub>","</sub>"));
							memberList.Add(new IntelliPromptMemberListItem("sup",imageIndex,null,"sup>","</sup>"));
							memberList.Add(new IntelliPromptMemberListItem("table",imageIndex,null,"table>","</table>"));
							memberList.Add(new IntelliPromptMemberListItem("tbody",imageIndex,null,"tbody>","</tbody>"));
							memberList.Add(new IntelliPromptMemberListItem("td",imageIndex,null,"td>","</td>"));
							memberList.Add(new IntelliPromptMemberListItem("textarea",imageIndex,null,"textarea>","</textarea>"));
							memberList.Add(new IntelliPromptMemberListItem("tfoot",imageIndex,null,"tfoot>","</tfoot>"));
							memberList.Add(new IntelliPromptMemberListItem("th",imageIndex,null,"th>","</th>"));
							memberList.Add(new IntelliPromptMemberListItem("thead",imageIndex,null,"thead>","</thead>"));
							memberList.Add(new IntelliPromptMemberListItem("title",imageIndex,null,"title>","</title>"));
							memberList.Add(new IntelliPromptMemberListItem("tr",imageIndex,null,"tr>","</tr>"));
							memberList.Add(new IntelliPromptMemberListItem("tt",imageIndex,null,"tt>","</tt>"));
							memberList.Add(new IntelliPromptMemberListItem("u",imageIndex,null,"u>","</u>"));
							memberList.Add(new IntelliPromptMemberListItem("ul",imageIndex,null,"ul>","</ul>"));
							memberList.Add(new IntelliPromptMemberListItem("var",imageIndex,null,"var>","</var>"));
							memberList.Add(new IntelliPromptMemberListItem("xml",imageIndex,null,"xml>","</xml>"));
							memberList.Add(new IntelliPromptMemberListItem("xmp",imageIndex,null,"xmp>","</xmp>"));

							if (memberList.Count>0)
								memberList.Show();

							break;
					}
					break;
			}
		}

		#endregion Event Handlers

	}
}
