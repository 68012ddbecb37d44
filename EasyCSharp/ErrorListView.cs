/*
 * Provides the editor's compiler error list and three modal dialogs: one collects a command line
 * for a debug run, one a web service URL, and one picks a project folder and file name and saves
 * the current editor page there. Each dialog records which button was pressed in a flag and
 * closes, and the caller reads that flag and the entered text afterwards. The save dialog mirrors
 * the project's directory tree and remembers the chosen folder node. It writes the editor document
 * itself and updates the passed ProjectFile's name and path, so callers check HasSaved and
 * SavedInProject rather than a DialogResult.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace EasyCSharp {
#region ErrorListView

	using Microsoft.CSharp;

	/// <summary>
	/// A details-view grid showing one row per compiler message, with the columns laid out by Init.
	/// </summary>
	public class ErrorListView : ListView {
		/// <summary>
		/// Holds whatever array Show or the ErrorInfo setter last received; setting ErrorInfo
		/// directly neither redraws the rows nor recomputes Success.
		/// </summary>
		private CompilerError[] _err;
		private bool _compilesuccess;

		/// <summary>
		/// Success starts false, so it reads false until Show has judged a result.
		/// </summary>
		public ErrorListView() {
			Init();
			_compilesuccess=false;
		}

		public CompilerError[] ErrorInfo {
			get{
				return _err;
			}
			set {
				_err=value;
			}
		}

		public bool Success {
			get {
				return _compilesuccess;
			}
			set {
				_compilesuccess=value;
			}
		}

		/// <summary>
		/// Rebuilds the grid from err and decides Success: any entry whose level is not Warning
		/// marks a failure. For example, one Warning and one Error give false, two Warnings give
		/// true, and an empty array gives true.
		/// </summary>
		public void Show(CompilerError[] err) {
			_err=err;
			// err must not be null, since its Length is read straight away.
			if(_err.Length==0) 
				_compilesuccess=true;
			else {
				_compilesuccess=true;
				for(int i=0;i<_err.Length;i++) {
					if(_err[i].ErrorLevel!=ErrorLevel.Warning) {
						_compilesuccess=false;
						break;
					}
				}
			}

			// ListView.Clear drops the columns as well as the items, so Init must run again here;
			// without it, the rows would have no headers.
			base.Clear();
			Init();

			for(int i=0;i<_err.Length;i++) {
				ListViewItem lvi=new ListViewItem();
				ListViewItem.ListViewSubItem lvsi;
				// The first cell and the five sub-items follow the same order as the columns added
				// in Init, so both must change together.
				lvi.Text=_err[i].ErrorLevel.ToString();
				lvsi=new ListViewItem.ListViewSubItem();
				lvsi.Text=_err[i].ErrorMessage;
				lvi.SubItems.Add(lvsi);
				lvsi=new ListViewItem.ListViewSubItem();
				lvsi.Text=_err[i].ErrorNumber.ToString();
				lvi.SubItems.Add(lvsi);
				lvsi=new ListViewItem.ListViewSubItem();
				lvsi.Text=_err[i].SourceFile;
				lvi.SubItems.Add(lvsi);
				lvsi=new ListViewItem.ListViewSubItem();
				lvsi.Text=_err[i].SourceLine.ToString();
				lvi.SubItems.Add(lvsi);
				lvsi=new ListViewItem.ListViewSubItem();
				lvsi.Text=_err[i].SourceColumn.ToString();
				lvi.SubItems.Add(lvsi);
				base.Items.Add(lvi);
			}
		}

		/// <summary>
		/// Sets detail view with full-row selection and adds six fixed-width column headers; it
		/// does not remove existing columns, so it is only called on an empty control.
		/// </summary>
		private void Init() {
			base.View=View.Details;
			base.FullRowSelect=true;
			base.GridLines=true;
			ColumnHeader ch=new ColumnHeader();
			ch.Width=80;
			ch.Text="ErrorLevel";
			base.Columns.Add(ch);
			ch=new ColumnHeader();
			ch.Text="ErrorMessage";
			ch.Width=400;
			base.Columns.Add(ch);
			ch=new ColumnHeader();
			ch.Text="ErrorNumber";
			ch.Width=80;
			base.Columns.Add(ch);
			ch=new ColumnHeader();
			ch.Text="SourceFile";
			ch.Width=250;
			base.Columns.Add(ch);
			ch=new ColumnHeader();
			ch.Text="SourceLine";
			ch.Width=80;
			base.Columns.Add(ch);
			ch=new ColumnHeader();
			ch.Text="SourceColumn";
			ch.Width=80;
			base.Columns.Add(ch);
		}
	}
#endregion ErrorListView

#region DebugWithCommandLineForm
	
	/// <summary>
	/// Modal dialog that shows the program name read-only and lets the user type arguments for a
	/// debug run.
	/// </summary>
	public class DebugWithCommandLineForm : Form {
		Label caption1,caption2;
		TextBox name,commandline;
		Button ok,cancel;
		bool isok;

		public DebugWithCommandLineForm(string programname) {
			caption1=new Label();
			caption2=new Label();
			name=new TextBox();		
			commandline=new TextBox();
			ok=new Button();
			cancel=new Button();
			isok=false;

			this.Text="Debug with command line";
			base.MaximizeBox=false;
			base.MinimizeBox=false;
			base.StartPosition=FormStartPosition.CenterScreen;
			base.FormBorderStyle=FormBorderStyle.FixedDialog;
			base.Width=400;
			base.Height=130;
			// Enter triggers OK and Escape triggers Cancel, so keyboard use goes through the same
			// handlers that set isok.
			base.AcceptButton=ok;
			base.CancelButton=cancel;

			caption1.Text="Application Name :";
			caption2.Text="Command Line :";
			name.Text=programname;
			// Disabled so the program name is shown but cannot be edited.
			name.Enabled=false;
			ok.Text="&OK";
			cancel.Text="&Cancel";

			caption1.Top=0;
			caption1.Left=0;
			caption1.Height=20;
			caption1.Width=125;

			caption2.Top=30;
			caption2.Left=0;
			caption2.Height=20;
			caption2.Width=125;

			name.Top=0;
			name.Left=130;
			name.Height=20;
			name.Width=200;

			commandline.Top=30;
			commandline.Left=130;
			commandline.Height=20;
			commandline.Width=200;

			ok.Top=65;
			ok.Left=110;
			ok.Height=22;
			ok.Width=60;

			cancel.Top=65;
			cancel.Left=200;
			cancel.Height=22;
			cancel.Width=60;

			ok.Click+=new EventHandler(_ok);
			cancel.Click+=new EventHandler(_cancel);

			base.Controls.Add(this.caption1);
			base.Controls.Add(this.caption2);
			base.Controls.Add(this.name);
			base.Controls.Add(this.commandline);
			base.Controls.Add(this.ok);
			base.Controls.Add(this.cancel);
		}

		/// <summary>
		/// Close ends the dialog (under Mono, Hide leaves the other windows disabled); a form shown
		/// with ShowDialog is not disposed, so its text stays readable by the caller.
		/// </summary>
		private void _ok(object sender,EventArgs e) {
			isok=true;
			this.Close();
		}

		/// <summary>
		/// Closing through the title bar skips both handlers and leaves isok at its current value,
		/// false unless the IsOk setter changed it.
		/// </summary>
		private void _cancel(object sender,EventArgs e) {
			isok=false;
			this.Close();
		}

		/// <summary>
		/// Read by the caller after the dialog closes, together with IsOk.
		/// </summary>
		public string CommandLine {
			get {
				return commandline.Text;
			}
			set {
				commandline.Text=value;
			}
		}

		public bool IsOk {
			get {
				return isok;
			}
			set {
				isok=value;
			}
		}
	}
#endregion DebugWithCommandLineForm
	/// <summary>
	/// Modal dialog asking for a web service URL; the caller checks IsOk, then reads URL.
	/// </summary>
	public class WebServiceURLForm : Form {
		Label caption;
		TextBox url;
		Button ok,cancel;

		bool isok;

		public WebServiceURLForm() {
			caption=new Label();
			url=new TextBox();
			ok=new Button();
			cancel=new Button();

			isok=false;

			caption.Text="URL :";
			ok.Text="&OK";
			cancel.Text="&Cancel";
			ok.Click+=new EventHandler(_ok);
			cancel.Click+=new EventHandler(_cancel);

			this.Text="Web Services Description Language Utility";
			base.MaximizeBox=false;
			base.MinimizeBox=false;
			base.StartPosition=FormStartPosition.CenterScreen;
			base.FormBorderStyle=FormBorderStyle.FixedDialog;
			base.Width=400;
			base.Height=100;
			base.AcceptButton=ok;
			base.CancelButton=cancel;

			caption.Top=10;
			caption.Left=10;
			caption.Height=20;
			caption.Width=60;

			url.Top=10;
			url.Left=80;
			url.Height=20;
			url.Width=220;

			ok.Top=40;
			ok.Left=110;
			ok.Height=22;
			ok.Width=60;

			cancel.Top=40;
			cancel.Left=210;
			cancel.Height=22;
			cancel.Width=60;

			base.Controls.Add(this.caption);
			base.Controls.Add(this.url);
			base.Controls.Add(this.ok);
			base.Controls.Add(this.cancel);
		}

		/// <summary>
		/// True only after the OK button; Cancel, Escape or the title bar leave it false unless the
		/// setter changed it.
		/// </summary>
		public bool IsOk {
			get {
				return isok;
			}
			set {
				isok=value;
			}
		}

		public string URL {
			get {
				return url.Text;
			}
			set {
				url.Text=value;
			}		
		}

		private void _ok(object sender, EventArgs e) {
			isok=true;
			this.Close();
		}

		private void _cancel(object sender, EventArgs e) {
			isok=false;
			this.Close();
		}
	}	
	/// <summary>
	/// Dialog that saves the current editor page either into a folder of the project or to any path
	/// chosen through a standard save dialog.
	/// </summary>
	public class SaveFileForm : Form {
		Project						_project;
		Crownwood.DotNetMagic.Controls.TreeControl _tree;
		ProjectFile					_projectfile;
		SuperTextBoxPage			_page;
		bool						_hassaved;
		DirectoryNode				_base;

		TextBox		tbpath, tbname;
		bool _inProject;
		
		/// <summary>
		/// Builds the folder tree from the project's root directory before any controls are laid
		/// out, and starts with the root as the target folder.
		/// </summary>
		public SaveFileForm(Project project, ref ProjectFile projectfile,SuperTextBoxPage page) {
			_project=project;
			_projectfile=projectfile;
			_page=page;
			_hassaved=false;

			ProjectDirectory dir=_project.Directory;
			DirectoryNode dn=new DirectoryNode(dir);
			// Fills dn with child nodes for every nested project directory.
			ChangeProjectDirectoryToDirectoryNode(dir,ref dn);

			_tree=new Crownwood.DotNetMagic.Controls.TreeControl();
			_tree.Nodes.Add(dn);

			Button save=new Button();
			Button cancel=new Button();
			Button saveoutside=new Button();
			Label pathcaption=new Label();
			Label namecaption=new Label();
			tbpath=new TextBox();
			tbname=new TextBox();

			Text="Save File To Project";
			base.MaximizeBox=false; 
			base.MinimizeBox=false;
			base.StartPosition=FormStartPosition.CenterScreen;
			base.FormBorderStyle=FormBorderStyle.FixedDialog;
			Width=300;
			Height=560;
			base.AcceptButton=save;
			base.CancelButton=cancel;

			_tree.Top=0;
			_tree.Left=0;
			_tree.Width=300;
			_tree.Height=400;

			pathcaption.Text="File Path:";
			pathcaption.Top=420;
			pathcaption.Left=0;
			pathcaption.Height=20;
			pathcaption.Width=70;


			namecaption.Text="File Name:";
			namecaption.Top=450;			
			namecaption.Height=20;
			namecaption.Width=70;

			tbpath.Enabled=false;
			// The project's root folder is taken until another is picked.
			_base=dn;
			// The path is the directory path followed by its name and a backslash; for example,
			// path C:\Work\ and name App give C:\Work\App\.
			tbpath.Text=dir.DirectoryPath+dir.DirectoryName+@"\";

			tbpath.Top=420; 
			tbpath.Left=70;
			tbpath.Height=20;
			tbpath.Width=200;

			tbname.Top=450;
			tbname.Left=70;
			tbname.Height=20;
			tbname.Width=200;

			save.Text="&Save";
			save.Top=490;
			save.Left=20;
			save.Height=40;
			save.Width=60;

			cancel.Text="&Cancel";
			cancel.Top=490;
			cancel.Left=100;
			cancel.Height=40;
			cancel.Width=70;

			saveoutside.Text="Save Outside &Project";
			saveoutside.Top=490;
			saveoutside.Left=190;
			saveoutside.Height=40;
			saveoutside.Width=100;

			// Selecting a node retargets the save folder via _changepath.
			_tree.AfterSelect+=new Crownwood.DotNetMagic.Controls.NodeEventHandler(this._changepath);

			save.Click+=new EventHandler(this._ok);
			cancel.Click+=new EventHandler(this._cancel);
			saveoutside.Click+=new EventHandler(this._saveother);

			base.Controls.Add(_tree);
			base.Controls.Add(pathcaption);
			base.Controls.Add(namecaption);
			base.Controls.Add(save);
			base.Controls.Add(cancel);
			base.Controls.Add(saveoutside);
			base.Controls.Add(tbpath);
			base.Controls.Add(tbname);
		}

		public bool HasSaved {
			get {
				return _hassaved;
			}
			set {
				_hassaved=value;
			}
		}

		/// <summary>
		/// Lets the user save anywhere: the editor text is written to the picked file and the
		/// ProjectFile is updated, but the save is flagged as outside the project.
		/// </summary>
		private void _saveother(object sender,EventArgs e) {
			SaveFileDialog sfd=new SaveFileDialog();
			sfd.Title="Save File";
			sfd.Filter="CSharp File(*.cs)|*.cs|ASP.Net File(*.aspx)|*.aspx|All(*.*)|*.*";
			if(sfd.ShowDialog()==DialogResult.OK) {
				// FileInfo splits the chosen name; for C:\Temp\a.cs, FileName becomes a.cs and
				// FilePath becomes C:\Temp\ once a backslash is appended.
				FileInfo fi=new FileInfo(sfd.FileName);
				_projectfile.FileName=fi.Name;
				_projectfile.FilePath=fi.DirectoryName +@"\";
				_page.editor.Document.SaveFile(_projectfile.FilePath+_projectfile.FileName,ActiproSoftware.SyntaxEditor.LineEndStyle.WindowsCRLF);
				_hassaved=true;
				_inProject=false;
				Close();
			}
		}

		public bool SavedInProject {
			get {
				return _inProject;
			}
		}

		/// <summary>
		/// Saves into the folder shown in tbpath under the typed name, for example C:\Work\App\
		/// plus Main.cs, with Windows line endings.
		/// </summary>
		private void _ok(object sender,EventArgs e) {
			// Only an empty name is rejected.
			if(tbname.Text=="") {
				MessageBox.Show("File Name is needed!","Save File",MessageBoxButtons.OK,MessageBoxIcon.Information);
			}
			else {
				_projectfile.FilePath=tbpath.Text;
				_projectfile.FileName=tbname.Text;
				_page.editor.Document.SaveFile(_projectfile.FilePath+_projectfile.FileName,ActiproSoftware.SyntaxEditor.LineEndStyle.WindowsCRLF);
				_hassaved=true;
				_inProject=true;
				Close();
			}
		}

		/// <summary>
		/// Only resets HasSaved; SavedInProject keeps whatever value it already had.
		/// </summary>
		private void _cancel(object sender,EventArgs e) {
			_hassaved=false;
			Close();
		}

		/// <summary>
		/// Every node in the tree is a DirectoryNode built in the constructor, so the cast yields a
		/// node whose folder becomes the new target path.
		/// </summary>
		private void _changepath(Crownwood.DotNetMagic.Controls.TreeControl tc,Crownwood.DotNetMagic.Controls.NodeEventArgs e) {
			_base=_tree.SelectedNode as DirectoryNode;
			tbpath.Text=_base.ProjectDirectoryInfo.DirectoryPath +_base.ProjectDirectoryInfo.DirectoryName +@"\";
		}

		/// <summary>
		/// The folder node chosen for saving; this is the root node unless the user selected
		/// another.
		/// </summary>
		public DirectoryNode SelectedNode {
			get {
				if(_base==null)
					return null;
				else
					return _base;
			}
		}

		/// <summary>
		/// Depth-first copy of the directory structure: each child node is attached before its own
		/// children are added, and a directory with no subdirectories ends the recursion.
		/// </summary>
		private void ChangeProjectDirectoryToDirectoryNode(ProjectDirectory pd,
			ref DirectoryNode dn) {
			DirectoryNode tmpdn;
			for(int i=0;i<pd.DirectoryCollection.Count;i++) {
				tmpdn=new DirectoryNode(pd.DirectoryCollection[i]);
				dn.Nodes.Add(tmpdn);
				ChangeProjectDirectoryToDirectoryNode(pd.DirectoryCollection[i],ref tmpdn);
			}
		}
	}					
}
