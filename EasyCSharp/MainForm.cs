/*
 * Hosts the main window: it keeps the application object, sets the window icon from the embedded
 * ICO resource, and on closing asks that object whether the application may end, keeping the
 * window open when it refuses.
 */
namespace EasyCSharp
{
	using System.Resources;
	using System.Reflection;
	using System.Drawing;
	using System.Windows.Forms;
	using Crownwood.DotNetMagic.Controls;

	/// <summary>
	/// 主窗体
	/// </summary>
	public class MainForm:Form
	{
		private ECSApplication _application;

		#region 构造器

		/// <summary>
		/// 构造器
		/// </summary>
		/// <param name="application">应用程序摘要</param>
		public MainForm(ECSApplication application)
		{
			_application = application;
			Closing += new System.ComponentModel.CancelEventHandler(_Close);

			ResourceManager icons=new ResourceManager("ICO",Assembly.GetExecutingAssembly());
			Icon = (Icon)icons.GetObject("EasyCSharp.ico");
		}

		#endregion

		#region 关闭主窗体事件反映

		/// <summary>
		/// 关闭主窗体事件反映
		/// </summary>
		/// <param name="sender">发送者</param>
		/// <param name="e">事件参数</param>
		private void _Close(object sender,System.ComponentModel.CancelEventArgs e)
		{
			// A false result from ApplicationEnd vetoes the close by setting Cancel, so the form
			// stays open and nothing else happens here.
			if(!_application.ApplicationEnd())
				e.Cancel = true;
		}

		#endregion
	}
}
