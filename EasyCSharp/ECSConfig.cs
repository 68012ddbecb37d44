/*
 * Holds the editor's settings, a Framework folder path and a list of referenced assemblies, and
 * stores them as XML through XmlSerializer, which reads and writes the public FrameworkPath and
 * References properties. GetFrameworks finds installed Framework folders that hold csc.exe. Set
 * appends seven standard Framework DLLs from one folder to References. LoadConfig returns a new
 * object built from the file rather than filling an existing one.
 */
namespace EasyCSharp {
    using System;
    using System.IO;
    using System.Xml.Serialization;

    public class ECSConfig {
        string _frameworkpath;
        ProjectFileCollection _references;

        public ECSConfig() {
            _references = new ProjectFileCollection();
        }
        public static ECSConfig LoadConfig(string path) {
            ECSConfig ec = new ECSConfig();
            using(FileStream fs = new FileStream(path, FileMode.Open)) {
                XmlSerializer ser = new XmlSerializer(typeof(ECSConfig));
                // The instance made above is discarded in favour of the deserialized one. A
                // missing file makes the FileStream throw, and nothing here catches it.
                ec = (ECSConfig)ser.Deserialize(fs);
                fs.Close();
            }
            return ec;
        }

        /// <summary>
        /// Lists Framework version folders under the Windows folder that contain csc.exe; returns
        /// an empty collection when none are found.
        /// </summary>
        static public ProjectDirectoryCollection GetFrameworks() {
            ProjectDirectoryCollection pdc = new ProjectDirectoryCollection();
            // mscoree.dll in the system directory is the .NET runtime loader; without it an empty
            // collection is returned.
            FileInfo fi = new FileInfo(System.Environment.SystemDirectory + "\\" + "mscoree.dll");
            if(!fi.Exists)
                return pdc;
            DirectoryInfo di = new DirectoryInfo(System.Environment.SystemDirectory);
            // The Windows folder is the parent of the system directory.
            di=di.Parent;

            DirectoryInfo di1;
            // For a system directory of C:\Windows\System32 the parent is C:\Windows, so this
            // looks in C:\Windows\Microsoft.NET\Framework.
            di1 = new DirectoryInfo(di.FullName + "\\" + "Microsoft.NET" + "\\"+"Framework");
            if(!di1.Exists)
                return pdc;
            DirectoryInfo[] myDirectory = di1.GetDirectories();
            if(myDirectory.Length == 0)
                return pdc;
            
            for(int i = 0; i < myDirectory.Length; i++) {
                
                if(File.Exists(myDirectory[i].FullName + "\\" + "csc.exe")) {
                    ProjectDirectory pp = new ProjectDirectory();
                    pp.DirectoryName = myDirectory[i].Name;
                    // DirectoryPath is the Framework folder plus a backslash and DirectoryName is
                    // the version folder, so the two joined give the folder holding csc.exe.
                    pp.DirectoryPath = myDirectory[i].Parent.FullName + "\\";
                    pdc.Add(pp);
                }
            }
            return pdc;
        }

        public string FrameworkPath {
            get {
                return _frameworkpath;
            }
            set 
            {
                _frameworkpath = value;
            }
        }
        /// <summary>
        /// value is used as a folder prefix, so it should end with a backslash.
        /// </summary>
        public void Set(string value) {
            // Nothing is removed first: each call appends the same seven files again, so a fresh
            // config holds seven references after one call and fourteen after two.
            ProjectFile pf;
            pf = new ProjectFile(ProjectFileType.Dll);
            pf.FilePath = value;
            pf.FileName = "mscorlib.dll";
            _references.Add(pf);
            pf = new ProjectFile(ProjectFileType.Dll);
            pf.FilePath = value;
            pf.FileName = "System.Data.dll";
            _references.Add(pf);
            pf = new ProjectFile(ProjectFileType.Dll);
            pf.FilePath = value;
            pf.FileName = "System.dll";
            _references.Add(pf);
            pf = new ProjectFile(ProjectFileType.Dll);
            pf.FilePath = value;
            pf.FileName = "System.Drawing.dll";
            _references.Add(pf);
            pf = new ProjectFile(ProjectFileType.Dll);
            pf.FilePath = value;
            pf.FileName = "System.Web.dll";
            _references.Add(pf);
            pf = new ProjectFile(ProjectFileType.Dll);
            pf.FilePath = value;
            pf.FileName = "System.Windows.Forms.dll";
            _references.Add(pf);
            pf = new ProjectFile(ProjectFileType.Dll);
            pf.FilePath = value;
            pf.FileName = "System.Xml.dll";
            _references.Add(pf);
        }
        public ProjectFileCollection References {
            get {
                return _references;
            }
            set {
                _references = value;
            }
        }
        public void SaveConfig(string path) {
            FileInfo fp = new FileInfo(path);
            // The old file is deleted because FileMode.CreateNew throws when the file already
            // exists.
            if(fp.Exists)
                fp.Delete();
            using(FileStream fs = new FileStream(path, FileMode.CreateNew)) {
                // this.GetType() serializes the runtime type of the object, while LoadConfig
                // always reads typeof(ECSConfig).
                XmlSerializer ser = new XmlSerializer(this.GetType());
                ser.Serialize(fs, this);
                fs.Close();
            }
        }
    }
}
