// Stand-in for Crownwood.DotNetMagic's shared style names (commercial, not served by any registry).
namespace Crownwood.DotNetMagic.Common {
	public enum VisualStyle { Office2003 }
}
