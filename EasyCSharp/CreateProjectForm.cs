/*
 * Collects a name and an existing folder for a new project, and reports them after the dialog
 * closes. The caller shows the form, then reads IsOK, and uses ProjectName and ProjectPath only
 * when IsOK is true; both read the text boxes at the time of the call. The OK handler keeps the
 * form open until the trimmed name is non-empty and the folder exists. Cancel, Escape or the title
 * bar's close button all leave IsOK false.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace EasyCSharp {
	/// <summary>
	/// New project prompt: the project's name and the folder it is made in (picked with
	/// Folder.Show()). IsOK tells whether the user pressed OK; ProjectPath ends with a separator
	/// since Project.CreateNewProject joins it straight to the name.
	/// </summary>
	public class CreateProjectForm : Form {
		Label caption1,caption2;
		TextBox name,path;
		Button browse,ok,cancel;
		/// <summary>
		/// Set to true only by the OK handler, after its checks pass; since it starts false, every
		/// other way of closing counts as a cancel.
		/// </summary>
		bool isok;

		public CreateProjectForm(ProjectType type) {
			caption1=new Label();
			caption2=new Label();
			name=new TextBox();
			path=new TextBox();
			browse=new Button();
			ok=new Button();
			cancel=new Button();
			isok=false;

			this.Text="New Project - "+type.ToString();
			base.MaximizeBox=false;
			base.MinimizeBox=false;
			base.StartPosition=FormStartPosition.CenterScreen;
			base.FormBorderStyle=FormBorderStyle.FixedDialog;
			base.Width=450;
			base.Height=130;
			// Enter clicks ok, which runs the checking handler. ok has no DialogResult, so the
			// form closes only through this.Close() in _ok, never by itself.
			base.AcceptButton=ok;
			base.CancelButton=cancel;

			caption1.Text="Project Name :";
			caption2.Text="Location :";
			browse.Text="&Browse...";
			ok.Text="&OK";
			cancel.Text="&Cancel";

			caption1.Top=0;
			caption1.Left=0;
			caption1.Height=20;
			caption1.Width=100;

			caption2.Top=30;
			caption2.Left=0;
			caption2.Height=20;
			caption2.Width=100;

			name.Top=0;
			name.Left=105;
			name.Height=20;
			name.Width=230;

			path.Top=30;
			path.Left=105;
			path.Height=20;
			path.Width=230;

			browse.Top=30;
			browse.Left=340;
			browse.Height=23;
			browse.Width=80;

			ok.Top=65;
			ok.Left=130;
			ok.Height=23;
			ok.Width=60;

			cancel.Top=65;
			cancel.Left=220;
			cancel.Height=23;
			cancel.Width=60;

			browse.Click+=new EventHandler(_browse);
			ok.Click+=new EventHandler(_ok);
			cancel.Click+=new EventHandler(_cancel);

			base.Controls.Add(this.caption1);
			base.Controls.Add(this.caption2);
			base.Controls.Add(this.name);
			base.Controls.Add(this.path);
			base.Controls.Add(this.browse);
			base.Controls.Add(this.ok);
			base.Controls.Add(this.cancel);
		}

		private void _browse(object sender,EventArgs e) {
			string folder=Folder.Show();
			// An empty result leaves whatever location is already in the box unchanged.
			if(folder!="")
				path.Text=folder;
		}

		private void _ok(object sender,EventArgs e) {
			// A name of only spaces fails once trimmed. An empty location fails Directory.Exists.
			// The location itself is not trimmed before the check.
			if(name.Text.Trim()=="" || !Directory.Exists(path.Text)) {
				MessageBox.Show("Please enter the project name and an existing location.","EasyCSharp");
				return;
			}
			isok=true;
			this.Close();
		}

		private void _cancel(object sender,EventArgs e) {
			isok=false;
			this.Close();
		}

		public bool IsOK {
			get {
				return isok;
			}
		}

		/// <summary>
		/// Trimmed to match the check in _ok, so "  Demo " gives "Demo".
		/// </summary>
		public string ProjectName {
			get {
				return name.Text.Trim();
			}
		}

		public string ProjectPath {
			get {
				string p=path.Text;
				// Adds a separator so the name can be appended directly. "C:\Projects" becomes
				// "C:\Projects\", while "C:\Projects\" comes back unchanged. Testing for a
				// backslash as well as the platform separator stops a path that already ends in a
				// backslash from getting a second separator.
				if(!p.EndsWith("\\") && !p.EndsWith(Path.DirectorySeparatorChar.ToString()))
					p+=Path.DirectorySeparatorChar;
				return p;
			}
		}
	}
}
