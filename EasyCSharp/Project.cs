/*
 * Project holds a project's name, folder path, type, creation date, root folder tree and two flat
 * lists, one of code files and one of library files, and XmlSerializer writes and reads it whole
 * through its public properties. CreateNewProject makes the folder, a Bin subfolder and a main .cs
 * file, links them into the tree and the lists, then saves. LoadProject deserializes and then
 * rebuilds the flat lists from the tree. Both constructors run Init, which hooks the root folder's
 * events so that a missing or deleted folder is replaced.
 */
namespace EasyCSharp {
    using System;
    using System.IO;
    using System.Xml.Serialization;
    using System.Windows.Forms;
    

    /// <summary>
    /// A project: its root folder tree plus flat lists of its code and library files; saved as XML
    /// to &lt;path&gt;&lt;name&gt;\\&lt;name&gt;.ecsproj.
    /// </summary>
    public class Project {
        string _projectname;
        string _projectpath;
        ProjectType _projecttype;
        ProjectDirectory _projectdirectory;
        ProjectFileCollection _codefiles;
        ProjectFileCollection _dllfiles;
        /// <summary>
        /// Only this string form is public, as CreateDate, so it is what gets saved; _createdate
        /// has no property and is set to the current time on every construction.
        /// </summary>
        string _createdateinfo;
        DateTime _createdate;
        /// <summary>
        /// Starts at 1 in Init; in this class it is only read and written through Count.
        /// </summary>
        int _count;
        /// <summary>
        /// Exposed as AddedDll and false after Init; nothing else in this class sets it.
        /// </summary>
        bool _added;

        /// <summary>
        /// Shared setup for both constructors, including the parameterless one that XmlSerializer
        /// calls before it sets the saved properties.
        /// </summary>
        void Init() {
            _count = 1;
            _projectname = "";
            _projectpath = "";
            _added = false;
            _codefiles = new ProjectFileCollection();
            _dllfiles = new ProjectFileCollection();
            _createdate = DateTime.Now;
            // Month and day are not zero-padded, e.g. "2024-3-5".
            _createdateinfo = _createdate.Year.ToString() + "-" + _createdate.Month.ToString() + "-" + _createdate.Day.ToString();
            _projectdirectory = new ProjectDirectory();
            // Both events go to the same handler, so a missing folder and a deleted one are
            // handled alike.
            _projectdirectory.DirectoryNotExist+=new EventHandler(ProjectDirectoryNotExist);
            _projectdirectory.DirectoryDeleted += new EventHandler(ProjectDirectoryNotExist);
        }
        /// <summary>
        /// Only Code and Dll files are added here; any other type is ignored, unlike SetTypeFile,
        /// which sends every non-Code file to DLLFiles.
        /// </summary>
        public void DealFile(ProjectFile pf) {
            switch(pf.FileType) {
                case ProjectFileType.Code:
                    this.CodeFiles.Add(pf);
                    break;
                case ProjectFileType.Dll:
                    this.DLLFiles.Add(pf);
                    break;

            }
        }
        /// <summary>
        /// If the root folder goes missing or is deleted, it is recreated empty on disk and
        /// replaces the old tree.
        /// </summary>
        void ProjectDirectoryNotExist(object sender, EventArgs e) {
            ProjectDirectory pd = new ProjectDirectory();
            pd.DirectoryPath = this.ProjectPath;
            pd.DirectoryName = this.ProjectName;
            pd.Create();
            this.Directory = pd;
        }
        /// <summary>
        /// Paths are joined by plain concatenation, so ProjectPath must end with a separator; for
        /// example "C:\Work\" and "Demo" give the Bin path "C:\Work\Demo\Bin" and the main file
        /// "C:\Work\Demo\Demo.cs".
        /// </summary>
        public static Project CreateNewProject(string ProjectPath,string ProjectName,ProjectType type) {
            Project project = new Project(type);
            project.ProjectName = ProjectName;
            project.ProjectPath = ProjectPath;
            ProjectDirectory pd = new ProjectDirectory();
            pd.DirectoryPath = ProjectPath;
            pd.DirectoryName = ProjectName;
            pd.Create();
            ProjectDirectory pdbin = new ProjectDirectory();
            // A Bin subfolder is created beside the main source file named after the project.
            pdbin.DirectoryPath = pd.DirectoryPath + pd.DirectoryName + "\\";
            pdbin.DirectoryName = "Bin";
            pdbin.Create();
            ProjectFile pf = new ProjectFile(ProjectFileType.Code);
            pf.FilePath = pd.DirectoryPath + pd.DirectoryName + "\\";
            pf.FileName = ProjectName + ".cs";
            // The new main file starts marked as being edited; SetAllNoEdit clears this flag
            // across the tree.
            pf.Editing = true;
            pf.Create();
            pd.FileCollection.Add(pf);
            pd.DirectoryCollection.Add(pdbin);
            project.CodeFiles.Add(pf);
            project.Directory = pd;
            // Called last, once the tree and CodeFiles hold the new file, so the saved XML
            // includes it.
            project.SaveProject();
            return project;
        }
        public Project() {
            Init ();
            // Defaults the type to Exe; on load the saved Type replaces this.
            _projecttype = ProjectType.Exe;
        }

        public Project(ProjectType projecttype) {
            Init();
            _projecttype = projecttype;
        }
        public int Count {
            get {
                return _count;
            }
            set {
                _count = value;
            }
        }
        public bool AddedDll {
            get {
                return _added;
            }
            set {
                _added = value;
            }
        }
        public string ProjectName {
            get {
                return _projectname;
            }
            set {
                _projectname = value;
            }
        }
        public string CreateDate {
            get {
                return _createdateinfo;
            }
            set {
                _createdateinfo = value;
            }
        }
        public string ProjectPath {
            get {
                return _projectpath;
            }
            set {
                _projectpath = value;
            }
        }
        public ProjectType Type {
            get {
                return _projecttype;
            }
            set {
                _projecttype = value;
            }
        }
        public ProjectFileCollection CodeFiles {
            get {
                return _codefiles;
            }
            set {
                _codefiles = value;
            }
        }
        public ProjectFileCollection DLLFiles {
            get {
                return _dllfiles;
            }
            set {
                _dllfiles = value;
            }
        }
        public ProjectDirectory Directory {
            get {
                return _projectdirectory;
            }
            set {
                _projectdirectory = value;
            }
        }
        /// <summary>
        /// Any error is reported in a message box and not rethrown.
        /// </summary>
        public void SaveProject() {
            try {
                // With ProjectPath "C:\Work\" and name "Demo" this is "C:\Work\Demo\Demo.ecsproj".
                string path = _projectpath + _projectname + "\\" + _projectname + ".ecsproj";
                FileInfo fp = new FileInfo(path);
                // Deleted first because FileMode.CreateNew throws if the file exists.
                if(fp.Exists)
                    fp.Delete();
                using(FileStream fs = new FileStream(path, FileMode.CreateNew)) {
                    // Serializes by the runtime type of this object.
                    XmlSerializer ser = new XmlSerializer(this.GetType());
                    ser.Serialize(fs, this);
                    fs.Close();
                }
            } catch {
                MessageBox.Show("An error occurred !", "Save Project", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Walks the tree depth first, clearing Editing on every file in this folder and then in
        /// each subfolder.
        /// </summary>
        public void SetAllNoEdit(ProjectDirectory pd) {
            for(int i1 = 0; i1 < pd.FileCollection.Count; i1++)
                pd.FileCollection[i1].Editing = false;
            for(int i2 = 0; i2 < pd.DirectoryCollection.Count; i2++) {
                this.SetAllNoEdit(pd.DirectoryCollection[i2]);
            }
        }
        /// <summary>
        /// Rebuilds the flat lists from the tree; any type other than Code goes to DLLFiles.
        /// </summary>
        public void SetTypeFile(ProjectDirectory pd) {
            for(int i1 = 0; i1 < pd.FileCollection.Count; i1++) {
                if(pd.FileCollection[i1].FileType == ProjectFileType.Code)
                    this.CodeFiles.Add(pd.FileCollection[i1]);
                else
                    this.DLLFiles.Add(pd.FileCollection[i1]);
            }
            for(int i2 = 0; i2 < pd.DirectoryCollection.Count; i2++) {
                this.SetTypeFile(pd.DirectoryCollection[i2]);
            }
        }
        /// <summary>
        /// Takes the full .ecsproj path and returns null after a message box if reading or
        /// deserializing fails.
        /// </summary>
        public static Project LoadProject(string path) {
            try {
                Project project;
                using(FileStream fs = new FileStream(path, FileMode.Open)) {
                    XmlSerializer ser = new XmlSerializer(typeof(Project));
                    project = (Project)ser.Deserialize(fs);
                    fs.Close();
                }
                // The flat lists are rebuilt from the tree so each file object is shared between
                // the tree and the lists; the default references, outside the project folder, stay.
                for(int i = project.DLLFiles.Count - 1; i >= 0; i--)
                    if(project.DLLFiles[i].FilePath.StartsWith(project.ProjectPath + project.ProjectName))
                        project.DLLFiles.RemoveAt(i);
                // Emptied entirely, so afterwards CodeFiles holds only the code files found in the
                // tree.
                project.CodeFiles.Clear();
                project.SetTypeFile(project.Directory);
                return project;
            } catch {
                MessageBox.Show("An error occurred !", "Load Project", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }
    }
}
