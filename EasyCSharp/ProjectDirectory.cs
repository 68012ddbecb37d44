/*
 * Models one project folder as a path, a name and lists of its files and subfolders, carries out
 * create, delete, rename and move on disk, and reports each outcome through an event. The
 * constructor subscribes the folder to its own events, so a rename or move rewrites every
 * descendant's stored path and a delete raises FileDeleted on each file below. Rename and Move
 * swallow any exception, leaving names and paths unchanged on failure.
 */
namespace EasyCSharp {
    using System;
    using System.IO;

    /// <summary>
    /// A project folder holding files and subfolders; its full path is DirectoryPath +
    /// DirectoryName.
    /// </summary>
    public class ProjectDirectory {
        /// <summary>
        /// No handler is attached here, and Exists, Rename and Move raise this without a null
        /// check. Outside a collection the resulting exception is caught, and the folder simply
        /// reads as missing.
        /// </summary>
        public event EventHandler DirectoryNotExist;
        public event EventHandler DirectoryDeleted;
        public event EventHandler DirectoryMoved;
        public event EventHandler DirectoryRenamed;
        string _directoryname;
        string _directorypath;
        ProjectFileCollection _filecollection;
        ProjectDirectoryCollection _directorycollection;

        public ProjectDirectory() {
            _directoryname = "";
            _directorypath = "";
            _filecollection = new ProjectFileCollection();
            _directorycollection = new ProjectDirectoryCollection();

            // Renaming or moving rewrites the stored paths of everything below, so the children
            // keep pointing inside this folder.
            this.DirectoryRenamed += new EventHandler(this.PathOrNameChange);
            this.DirectoryDeleted += new EventHandler(this.DirectoryDelete);
            this.DirectoryMoved += new EventHandler(this.PathOrNameChange);

        }
        void DirectoryDelete(object sender,EventArgs e) {
            // Handlers run in subscription order, so this one, added in the constructor, processes
            // the files before a collection's handler removes the folder from its list.
            this.DealFiles(this);
        }
        /// <summary>
        /// Raises FileDeleted on every file in the subtree without touching disk, since
        /// Directory.Delete has already removed them or the folder is only being excluded.
        /// </summary>
        void DealFiles(ProjectDirectory pd) {
            // Backwards, since each file leaves the list as it goes.
            for(int i = pd.FileCollection.Count - 1; i >= 0; i--)
                pd.FileCollection[i].Delete(true);
            // Subfolders are only walked; they get no DirectoryDeleted of their own, and only
            // their files are told.
            for(int i2 = 0; i2 < pd.DirectoryCollection.Count; i2++) {
                this.DealFiles(pd.DirectoryCollection[i2]);
            }

        }

        void PathOrNameChange(object sender, EventArgs e) {
            this.ChangePaths(this);
        }
        /// <summary>
        /// Example: a folder with DirectoryPath C:\P\ renamed from Src to Lib gives its files
        /// FilePath C:\P\Lib\ and a subfolder Util DirectoryPath C:\P\Lib\. Util's files then get
        /// C:\P\Lib\Util\, because the child's path is set before recursing.
        /// </summary>
        void ChangePaths(ProjectDirectory pd) {
            for(int i = 0; i < pd.FileCollection.Count; i++)
                pd.FileCollection[i].FilePath = pd.DirectoryPath + pd.DirectoryName + "\\";
            for(int i2 = 0; i2 < pd.DirectoryCollection.Count; i2++) {
                pd.DirectoryCollection[i2].DirectoryPath = pd.DirectoryPath + pd.DirectoryName + "\\";
                this.ChangePaths(pd.DirectoryCollection[i2]);
            }

        }
        public bool Exists() {
            try {
                if(!Directory.Exists(_directorypath + _directoryname)) {
                    this.DirectoryNotExist(this, new System.EventArgs());
                    return false;
                } else {
                    return true;
                }
            } catch {
                return false;
            }
        }
        public void Create() {
            // A missing folder is not reported, being made here.
            if(!Directory.Exists(_directorypath + _directoryname))
                Directory.CreateDirectory(_directorypath + _directoryname);
        }
        /// <summary>
        /// For a missing folder Exists has already raised DirectoryNotExist, so with a handler
        /// attached the event fires twice.
        /// </summary>
        public void Delete(bool isExclude) {
            if(Exists()) {
                if(!isExclude)
                    Directory.Delete(_directorypath + _directoryname, true);
                // No null check is needed, because the handler the constructor attached keeps this
                // event from being null.
                this.DirectoryDeleted(this, new System.EventArgs());
            } else if(this.DirectoryNotExist != null) {
                this.DirectoryNotExist(this, new System.EventArgs());
            }
        }
        public void Rename(string newname) {
            try {
                if(Exists()) {
                    Directory.Move(_directorypath + _directoryname, _directorypath + newname);
                    // The name changes only after Directory.Move succeeds and before the event, so
                    // ChangePaths builds child paths from the new name. If the target exists the
                    // move throws and nothing changes.
                    _directoryname = newname;
                    this.DirectoryRenamed(this, new System.EventArgs());
                } else {
                    this.DirectoryNotExist(this, new System.EventArgs());
                }
            } catch { }
        }
        public void Move(string pathwithoutname) {
            try {
                if(Exists()) {
                    // pathwithoutname must end with a backslash, because the name is appended
                    // directly.
                    Directory.Move(_directorypath + _directoryname, pathwithoutname + _directoryname);
                    // DirectoryMoved rewrites child paths and also, when this folder is in a
                    // collection, removes it from the list it was moved out of.
                    _directorypath = pathwithoutname;
                    this.DirectoryMoved(this, new System.EventArgs());
                } else {
                    this.DirectoryNotExist(this, new System.EventArgs());
                }
            }catch { }
        }

        public string DirectoryName {
            get {
                return _directoryname;
            }
            set {
                _directoryname = value;
            }
        }
        public string DirectoryPath {
            get {
                return _directorypath;
            }
            set {
                _directorypath = value;
            }
        }
        public ProjectFileCollection FileCollection {
            get {
                return _filecollection;
            }
            set {
                _filecollection = value;
            }
        }
        public ProjectDirectoryCollection DirectoryCollection {
            get {
                return _directorycollection;
            }
            set {
                _directorycollection = value;
            }
        }
    }
}
