namespace EasyCSharp {
    using System;
    using System.Collections;

    public class ProjectDirectoryCollection : CollectionBase {
        /// <summary>
        /// A missing, moved or deleted folder is dropped from this list; the list a folder was
        /// moved out of still hears its events and holds it no more, which is ignored.
        /// </summary>
        private void DirectoryNotExists(object sender, EventArgs e) {
            try {
                ProjectDirectory pd = (ProjectDirectory)sender;
                this.List.Remove(pd);
            } catch { }
        }
        public void Add(ProjectDirectory directory) {
            directory.DirectoryNotExist += new EventHandler(DirectoryNotExists);
            directory.DirectoryMoved += new EventHandler(DirectoryNotExists);
            directory.DirectoryDeleted += new EventHandler(DirectoryNotExists);
            this.List.Add(directory);
        }
        public void Remove(ProjectDirectory directory) {
            this.List.Remove(directory);
        }
        public ProjectDirectory this[int index] {
            get {
                return (ProjectDirectory)List[index];
            }
            set {
                List[index] = value;
            }
        }
    }
}
