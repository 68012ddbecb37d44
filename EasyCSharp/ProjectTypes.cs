/*
 * Lists project output kinds and the kinds of file a project holds.
 */
using System.Windows.Forms;

namespace EasyCSharp
{
	public enum ProjectType
	{
		Exe,
		Winexe,
		Library
	}
	public enum ProjectFileType
	{
		Code,
		Dll
	}
}
