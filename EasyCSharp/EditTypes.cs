/*
 * Declares a callback delegate taking two objects, and the kinds of copy or cut edit.
 */
using System.Windows.Forms;

namespace EasyCSharp
{
	public delegate void DoubleObject(object source, object to);
	public enum EditType
	{
		CopyFile,
		CutFile,
		CutDirectory,
		No
	}
}
