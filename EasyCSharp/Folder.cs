/*
 * Shows the Shell folder-browse dialog titled "Create New Project" and returns the chosen folder's
 * path, or an empty string when no folder comes back.
 */
namespace EasyCSharp {
    using System.Windows.Forms;

    public class Folder {
        static public string Show() {
            Interop.shell32.Shell shell = new Interop.shell32.ShellClass();
            Interop.shell32.Folder folder = shell.BrowseForFolder(0, "Create New Project", 0, 0);
            if(folder == null)
                return "";
            Interop.shell32.FolderItem fi = (folder as Interop.shell32.Folder2).Self;
            return fi.Path;
        }
    }
}
