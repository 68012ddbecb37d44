/*
 * Holds ProjectFile objects and drops each one when it reports that it is missing, moved or
 * deleted; a rename keeps it listed.
 */
namespace EasyCSharp {
    using System;
    using System.Collections;

    public class ProjectFileCollection : CollectionBase {
        /// <summary>
        /// Remove leaves these handlers attached, so a file already removed can still call here;
        /// CollectionBase then throws for the absent item and the catch ignores it.
        /// </summary>
        private void ProjectFile_FileNotExists(object sender,EventArgs e) {
            try {
                ProjectFile pf = (ProjectFile)sender;
                this.List.Remove(pf);
            } catch { }
        }
        public void Add(ProjectFile file) {
            file.FileNotExist += new EventHandler(ProjectFile_FileNotExists);
            file.FileDeleted += new EventHandler(ProjectFile_FileNotExists);
            file.FileMoved += new EventHandler(ProjectFile_FileNotExists);
            this.List.Add(file);
        }
        public void Remove(ProjectFile file) {
            this.List.Remove(file);
        }
        
        public ProjectFile this[int index] {
            get {
                return (ProjectFile)List[index];
            }
            // The new item's events are not hooked, so unlike an item from Add it stays listed
            // after a move or delete.
            set {
                List[index] = value;
            }
        }
    }
}
