/*
 * Supplies the panel that holds the project tree and the tree's node types for files and folders.
 * Each node wraps a project model object and shows that object's name and an icon from the ICO
 * resources. A node removes itself from its parent when the object reports it is missing, deleted
 * or moved, and renames the object whenever the node's text changes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Crownwood.DotNetMagic.Controls;
using ActiproSoftware.SyntaxEditor;
using Microsoft.CSharp;
using System.Resources;
using System.Reflection;

namespace EasyCSharp
{
	public class ProjectTreePanel : Panel
	{
		public ProjectTreePanel(TreeControl tree) { Controls.Add(tree); }
	}

	// 树的文件节点
	public class FileNode : Node
	{
		// 本节点的项目文件类
		private ProjectFile _projectfile;
		// 判断项目文件是否存在
		private void FileNotExists(object sender, EventArgs e)
		{
			// Any failure to remove the node is ignored.
			try { ParentNodes.Remove(this); }
			catch { }
		}
		public ProjectFile ProjectFileInfo { get { return _projectfile; } set { _projectfile = value; } }
		/// <summary>
		/// Reads and writes straight through to the wrapped ProjectFile.
		/// </summary>
		public ProjectFileType FileType { get { return _projectfile.FileType; } set { _projectfile.FileType = value; } }
		// 构造函数
		public FileNode(ProjectFile projectfile)
		{
			_projectfile = projectfile;
			_projectfile.FileNotExist += new EventHandler(FileNotExists);
			_projectfile.FileDeleted += new EventHandler(FileNotExists);
			_projectfile.FileMoved += new EventHandler(FileNotExists);
			// Text is set before TextChanged is hooked, so building the node does not call Rename.
			Text = _projectfile.FileName;
			TextChanged += new EventHandler(EditName);
			ResourceManager rm = new ResourceManager("ICO", Assembly.GetExecutingAssembly());
			// Code files get Code.png; every other file type gets Dll.png.
			if (_projectfile.FileType == ProjectFileType.Code)
				Image = (Image)rm.GetObject("Code.png");
			else
				Image = (Image)rm.GetObject("Dll.png");
		}
		// 编辑 FileNode 的名字
		private void EditName(object sender, EventArgs e) { _projectfile.Rename(Text); }
	}

	// 树的文件夹节点
	public class DirectoryNode : Node
	{
		// 本节点的项目文件夹类
		private ProjectDirectory _projectdirectory;
		// 该节点是否为项目父节点
		private bool _isProjectNode;
		// 判断项目文件夹是否存在
		private void DirectoryNotExists(object sender, EventArgs e)
		{
			// 注意此处，不能用try，只能这样，找到父节点，删除自己
			// A node that a move already took out of the tree has no parent nodes.
			if (ParentNodes != null)
				ParentNodes.Remove(this);
		}

		public ProjectDirectory ProjectDirectoryInfo { get { return _projectdirectory; } set { _projectdirectory = value; } }

		// 该节点是否为项目父节点
		public bool IsProjectNode
		{
			get { return _isProjectNode; }
			set
			{
				_isProjectNode = value;
				// Only true changes the icon, to Project.png; setting false leaves the current
				// image in place.
				if (value == true)
				{
					// 初始化项目父节点的资源
					ResourceManager rm = new ResourceManager("ICO", Assembly.GetExecutingAssembly());
					Image = (Image)rm.GetObject("Project.png");
				}
			}
		}

		// 构造函数
		public DirectoryNode(ProjectDirectory projectdirectory)
		{
			_projectdirectory = projectdirectory;
			// The same handler serves all three events, so a folder that is missing, deleted or
			// moved drops its node from the tree.
			_projectdirectory.DirectoryNotExist += new EventHandler(DirectoryNotExists);
			_projectdirectory.DirectoryDeleted += new EventHandler(DirectoryNotExists);
			_projectdirectory.DirectoryMoved += new EventHandler(DirectoryNotExists);
			_isProjectNode = false;
			// 无论是否为项目节点，都需初始化该文件夹节点的资源
			Text = _projectdirectory.DirectoryName;
			// Hooked after Text is set, as in FileNode, so the constructor does not rename the folder.
			TextChanged += new EventHandler(EditName);
			ResourceManager rm = new ResourceManager("ICO", Assembly.GetExecutingAssembly());
			Image = (Image)rm.GetObject("Folder.png");
		}
		// 编辑 DirectoryNode 的名字
		private void EditName(object sender, EventArgs e) { _projectdirectory.Rename(Text); }
	}
}
