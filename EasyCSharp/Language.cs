/*
 * Lists languages and file formats, along with a Custom entry.
 */
namespace EasyCSharp
{
	public enum Language 
	{
		BatchFile,
		CSharp,
		CSS,
		HTML,
		INIFile,
		Java,
		JScript,
		Perl,
		PHP,
		Python,
		VBDotNet,
		VBScript,
		SQL,
		XML,
		Custom,
		AspNet
	}
}
