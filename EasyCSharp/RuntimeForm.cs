using System;
using System.IO;
using System.Windows.Forms;

namespace EasyCSharp {
	/// <summary>
	/// First-start prompt for the framework whose libraries the builds reference. It lists the
	/// folders ECSConfig.GetFrameworks() finds, or the running runtime's folder when it finds none;
	/// the first one stays chosen unless the user picks another.
	/// </summary>
	public class RuntimeForm : Form {
		Label caption;
		ListBox versions;
		Button ok;
		ProjectDirectoryCollection frameworks;

		public RuntimeForm() {
			caption=new Label();
			versions=new ListBox();
			ok=new Button();
			frameworks=ECSConfig.GetFrameworks();
			if(frameworks.Count==0) {
				DirectoryInfo di=new DirectoryInfo(System.Runtime.InteropServices.RuntimeEnvironment.GetRuntimeDirectory());
				ProjectDirectory pd=new ProjectDirectory();
				pd.DirectoryName=di.Name;
				pd.DirectoryPath=di.Parent.FullName+Path.DirectorySeparatorChar;
				frameworks.Add(pd);
			}
			for(int i=0;i<frameworks.Count;i++)
				versions.Items.Add(frameworks[i].DirectoryPath+frameworks[i].DirectoryName);
			versions.SelectedIndex=0;

			this.Text="Select .NET Framework";
			base.MaximizeBox=false;
			base.MinimizeBox=false;
			base.StartPosition=FormStartPosition.CenterScreen;
			base.FormBorderStyle=FormBorderStyle.FixedDialog;
			base.Width=400;
			base.Height=200;
			base.AcceptButton=ok;

			caption.Text="Framework :";
			ok.Text="&OK";

			caption.Top=10;
			caption.Left=10;
			caption.Height=20;
			caption.Width=360;

			versions.Top=35;
			versions.Left=10;
			versions.Height=80;
			versions.Width=370;

			ok.Top=125;
			ok.Left=160;
			ok.Height=25;
			ok.Width=60;

			ok.Click+=new EventHandler(_ok);

			base.Controls.Add(this.caption);
			base.Controls.Add(this.versions);
			base.Controls.Add(this.ok);
		}

		private void _ok(object sender,EventArgs e) {
			this.Hide();
		}

		public ProjectDirectory SelectedVersion {
			get {
				return frameworks[versions.SelectedIndex];
			}
		}
	}
}
