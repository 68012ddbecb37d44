/*
 * Converts a project folder tree in both directions between the model and a tree of DirectoryNode
 * and FileNode controls, recursing through subfolders. It also finds the node bound to a given
 * ProjectDirectory. Going from model to nodes wraps the existing model objects in new nodes. Going
 * from nodes to model builds fresh ProjectFile and ProjectDirectory objects from the names and
 * paths the nodes carry.
 */
namespace EasyCSharp {
    using Crownwood.DotNetMagic.Controls;

    public class DirectoryAndNode {
        /// <summary>
        /// Rebuilds a ProjectDirectory from tree nodes; any child that is not a FileNode is taken
        /// to be a DirectoryNode.
        /// </summary>
        static public void ChangeDirectoryNodeToProjectDirectory(DirectoryNode dn, ref ProjectDirectory pd) {
            for(int i = 0; i < dn.Nodes.Count; i++) {

                if(dn.Nodes[i] is FileNode) {
                    FileNode fn = dn.Nodes[i] as FileNode;
                    ProjectFile pf = new ProjectFile(fn.ProjectFileInfo.FileType);
                    pf.FilePath = fn.ProjectFileInfo.FilePath;
                    pf.FileName = fn.ProjectFileInfo.FileName;
                    // Entries are appended to pd without clearing it, so running this twice on the
                    // same pd lists every file and folder twice.
                    pd.FileCollection.Add(pf);
                } else {
                    DirectoryNode n = dn.Nodes[i] as DirectoryNode;
                    ProjectDirectory p = new ProjectDirectory();
                    p.DirectoryPath = n.ProjectDirectoryInfo.DirectoryPath;
                    p.DirectoryName = n.ProjectDirectoryInfo.DirectoryName;
                    // The recursive call fills p before p is added, so each subfolder arrives in
                    // pd complete.
                    ChangeDirectoryNodeToProjectDirectory(n, ref p);
                    pd.DirectoryCollection.Add(p);
                }
            }
        }
        static public void ChangeProjectDirectoryToDirectoryNode(ProjectDirectory pd, ref DirectoryNode dn) {
            // Subfolders are added before files, so folders list first under each node.
            for(int i = 0; i < pd.DirectoryCollection.Count; i++) {
                DirectoryNode ndn = new DirectoryNode(pd.DirectoryCollection[i]);
                dn.Nodes.Add(ndn);
                ChangeProjectDirectoryToDirectoryNode(pd.DirectoryCollection[i], ref ndn);
            }
            for(int i1 = 0; i1 < pd.FileCollection.Count; i1++) {
                FileNode fn = new FileNode(pd.FileCollection[i1]);
                dn.Nodes.Add(fn);
            }
        }
        /// <summary>
        /// The node under dn that shows pd, or null.
        /// </summary>
        static public DirectoryNode FindNode(DirectoryNode dn, ProjectDirectory pd) {
            // ProjectDirectory defines no equality, so this compares references. The search is
            // depth-first and returns the first match; FileNode children are skipped because the
            // as cast gives null.
            if(dn.ProjectDirectoryInfo == pd) return dn;
            for(int i = 0; i < dn.Nodes.Count; i++) {
                DirectoryNode n = dn.Nodes[i] as DirectoryNode;
                if(n != null && (n = FindNode(n, pd)) != null) return n;
            }
            return null;
        }
    }
}
