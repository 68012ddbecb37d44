/*
 * Builds a small About dialog that is fixed in size and centred on the screen, with a centred
 * caption and one OK button. OK is both the accept and the cancel button and sets DialogResult.OK,
 * so when the form is shown with ShowDialog, Enter, Escape or a click on OK all close it.
 */
using System;
using System.Windows.Forms;

namespace EasyCSharp {
	/// <summary>
	/// Help > About: the program's name and version, as the main window's title shows them.
	/// </summary>
	public class AboutForm : Form {
		Label caption;
		Button ok;

		public AboutForm() {
			caption=new Label();
			ok=new Button();

			this.Text="About";
			base.MaximizeBox=false;
			base.MinimizeBox=false;
			base.StartPosition=FormStartPosition.CenterScreen;
			base.FormBorderStyle=FormBorderStyle.FixedDialog;
			base.Width=300;
			base.Height=130;
			base.AcceptButton=ok;
			base.CancelButton=ok;

			caption.Text="EasyCSharp 2.0";
			caption.TextAlign=System.Drawing.ContentAlignment.MiddleCenter;
			ok.Text="&OK";
			ok.DialogResult=DialogResult.OK;

			caption.Top=10;
			caption.Left=10;
			caption.Height=30;
			caption.Width=270;

			ok.Top=55;
			ok.Left=115;
			ok.Height=23;
			ok.Width=60;

			base.Controls.Add(this.caption);
			base.Controls.Add(this.ok);
		}
	}
}
