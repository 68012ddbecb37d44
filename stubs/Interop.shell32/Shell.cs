// Stand-in for the shell32 COM interop (Interop.shell32, Windows only): BrowseForFolder with a FolderBrowserDialog.
using System.Windows.Forms;

namespace Interop.shell32 {
	public interface Shell {
		Folder BrowseForFolder(int Hwnd, string Title, int Options, object RootFolder);
	}

	public interface Folder { }

	public interface Folder2 : Folder {
		FolderItem Self { get; }
	}

	public interface FolderItem {
		string Path { get; }
	}

	public class ShellClass : Shell {
		/// <summary>
		/// Unlike shell32, this stub ignores Hwnd, Options and RootFolder, which set the owner
		/// window, dialog flags and starting root.
		/// </summary>
		public Folder BrowseForFolder(int Hwnd, string Title, int Options, object RootFolder) {
			using (FolderBrowserDialog dialog = new FolderBrowserDialog()) {
				dialog.Description = Title;
				return dialog.ShowDialog() == DialogResult.OK ? new ChosenFolder(dialog.SelectedPath) : null;
			}
		}
	}

	class ChosenFolder : Folder2, FolderItem {
		string path;
		public ChosenFolder(string path) { this.path = path; }
		public FolderItem Self { get { return this; } }
		public string Path { get { return path; } }
	}
}
