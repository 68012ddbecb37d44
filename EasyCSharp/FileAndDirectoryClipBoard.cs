/*
 * Holds one pending copy or cut from the project tree and carries it out on paste into a folder
 * node. Copy and Cut only record the node and set Flag. Paste then copies or moves the file, or
 * moves the folder, through its ProjectFile or ProjectDirectory, adds a node for it under the
 * target, resets Flag to No and saves the project.
 */
using Crownwood.DotNetMagic.Controls;

namespace EasyCSharp
{
	// 文件与文件夹的剪贴板
	public class FileAndDirectoryClipBoard
	{
		// 标志
		private EditType _flag;
		// 项目信息
		private Project _project;
		// 旧文件名
		private FileNode _OldFileNode;
		// 旧文件夹名
		private DirectoryNode _OldDirectoryNode;

		// 接受相关信息
		public FileAndDirectoryClipBoard(Project project) { _flag = EditType.No; _project = project; }
		// CopyFileName、Cut、Paste 都要判断标志
		public EditType Flag { get { return _flag; } set { _flag = value; } }
		// 拷贝文件名
		public void Copy(Node node) { _OldFileNode = node as FileNode; _flag = EditType.CopyFile; }
		// 剪切
		public void Cut(Node node)
		{
			// A node that is neither a file nor a folder leaves the pending state unchanged.
			if (node is FileNode)
			{
				_OldFileNode = node as FileNode;
				_flag = EditType.CutFile;
			}
			else if (node is DirectoryNode)
			{
				_OldDirectoryNode = node as DirectoryNode;
				_flag = EditType.CutDirectory;
			}
		}
		// 粘贴
		public void Paste(Node node)
		{
			switch (_flag)
			{
			case EditType.No:
				// Returning here skips the project save at the end.
				return;
			case EditType.CopyFile:
				DirectoryNode newDirNode1 = node as DirectoryNode;
				ProjectDirectory newProDir1 = newDirNode1.ProjectDirectoryInfo;
				// The copy is named from the project's counter, which is then raised: Count 3 and
				// "Main.cs" give "Copy3 of Main.cs", and Count becomes 4.
				ProjectFile newProFile1 = _OldFileNode.ProjectFileInfo.Copy(newProDir1.DirectoryPath + newProDir1.DirectoryName + "\\", "Copy" + _project.Count++ + " of " + _OldFileNode.ProjectFileInfo.FileName);
				newProDir1.FileCollection.Add(newProFile1);
				newDirNode1.Nodes.Add(new FileNode(newProFile1));
				_project.DealFile(newProFile1);
				_flag = EditType.No;
				break;
			case EditType.CutFile:
				DirectoryNode newDirNode2 = node as DirectoryNode;
				ProjectDirectory newProDir2 = newDirNode2.ProjectDirectoryInfo;
				ProjectFile newProFile2 = _OldFileNode.ProjectFileInfo;
				newProFile2.Move(newProDir2.DirectoryPath + newProDir2.DirectoryName + "\\");
				newProDir2.FileCollection.Add(newProFile2);
				_project.DealFile(newProFile2);
				newDirNode2.Nodes.Add(new FileNode(newProFile2));
				_flag = EditType.No;
				break;
			case EditType.CutDirectory:
				DirectoryNode newDirNode3 = node as DirectoryNode;
				ProjectDirectory newProDir3 = newDirNode3.ProjectDirectoryInfo;
				ProjectDirectory oldProDir3 = _OldDirectoryNode.ProjectDirectoryInfo;
				oldProDir3.Move(newProDir3.DirectoryPath + newProDir3.DirectoryName + "\\");
				newProDir3.DirectoryCollection.Add(oldProDir3);
				// A fresh node is built for the moved folder and passed by reference to
				// DirectoryAndNode before it joins the target node.
				DirectoryNode oldDirNode = new DirectoryNode(oldProDir3);
				DirectoryAndNode.ChangeProjectDirectoryToDirectoryNode(oldProDir3, ref oldDirNode);
				newDirNode3.Nodes.Add(oldDirNode);
				_flag = EditType.No;
				break;
			}
			_project.SaveProject();
		}
	}
}
