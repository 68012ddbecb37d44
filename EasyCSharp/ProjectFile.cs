/*
 * Tracks one file on disk by a path prefix and a name, and wraps the file's existence check,
 * creation, move, copy, rename and delete. Every disk path is _filepath + _filename joined with no
 * separator, so the prefix must end in one. Move, Copy, Rename and Delete first call Exists and
 * report results through events; a ProjectFileCollection drops the file on FileNotExist, FileMoved
 * or FileDeleted.
 */
namespace EasyCSharp {
    using System;
    using System.IO;

    public class ProjectFile {
        public event EventHandler FileNotExist;
        public event EventHandler FileDeleted;
        public event EventHandler FileMoved;
        public event EventHandler FileRenamed;
        string _filename;
        string _filepath;
        ProjectFileType _filetype;
        bool _editing;

        /// <summary>
        /// Shared by both constructors; each constructor sets the file type itself.
        /// </summary>
        void Init() {
            _filename = "";
            _filepath = "";
            _editing = false;
        }

        public ProjectFile() {
            Init();
            _filetype = ProjectFileType.Code;
        }

        public ProjectFile(ProjectFileType filetype) {
            Init();
            _filetype = filetype;
        }

        public bool Exists() {
            try {
                // With no FileNotExist handler attached, raising the event throws and the catch
                // returns false, so the result is false either way.
                if(!File.Exists(_filepath + _filename)) {
                    this.FileNotExist(this, new System.EventArgs());
                    return false;
                } else {
                    return true;
                }
            } catch {
                return false;
            }
        }
        public void Create() {
            // Close releases the handle at once so later moves and deletes are not blocked. Does
            // nothing when the file already exists; a missing file is not reported, being made here.
            if(!File.Exists(_filepath + _filename))
                File.Create(_filepath + _filename).Close();
        }
        /// <summary>
        /// Takes a directory prefix ending in a separator, and the name stays the same. If
        /// File.Move throws, the catch leaves _filepath unchanged and no event fires.
        /// </summary>
        public void Move(string pathwithoutname) {
            try {
                if(Exists()) {
                    File.Move(_filepath + _filename, pathwithoutname + _filename);
                    _filepath = pathwithoutname;
                    this.FileMoved(this, new System.EventArgs());
                } else {
                    // When the file is missing, Exists has already raised this event once.
                    this.FileNotExist(this, new System.EventArgs());
                }
            } catch { }
        }
        public ProjectFile Copy(string path, string name) {
            if(Exists()) {
                ProjectFile newfile = new ProjectFile(_filetype);
                newfile.FilePath = path;
                newfile.FileName = name;
                // An existing target is left as it is, yet the returned object still points at it.
                if(!File.Exists(path + name))
                    File.Copy(_filepath + _filename, path + name);
                return newfile;
            } else {
                // Exists has raised the event already; outside a collection it has no handler.
                if(this.FileNotExist != null)
                    this.FileNotExist(this, new System.EventArgs());
                return null;
            }
        }
        /// <summary>
        /// Copies and then deletes rather than moving; if the copy fails, as when newname already
        /// exists, the catch skips the delete and keeps the old name.
        /// </summary>
        public void Rename(string newname) {
            try {
                if(Exists()) {
                    File.Copy(_filepath + _filename, _filepath + newname);
                    File.Delete(_filepath + _filename);
                    _filename = newname;
                    this.FileRenamed(this, new System.EventArgs());
                } else {
                    this.FileNotExist(this, new System.EventArgs());
                }
            }catch { }
        }
        /// <summary>
        /// With isExclude true the file stays on disk but FileDeleted still fires, so a collection
        /// drops it as if it were deleted. Failures here are not caught.
        /// </summary>
        public void Delete(bool isExclude) {
            if(Exists()) {
                if(!isExclude)
                    File.Delete(_filepath + _filename);
                this.FileDeleted(this, new System.EventArgs());
            } else if(this.FileNotExist != null) {
                this.FileNotExist(this, new System.EventArgs());
            }
        }

        public ProjectFileType FileType {
            get {
                return _filetype;
            }
            set {
                _filetype = value;
            }
        }
        /// <summary>
        /// Only stored here; nothing in this class reads it.
        /// </summary>
        public bool Editing {
            get {
                return _editing;
            }
            set {
                _editing = value;
            }
        }
        public string FileName {
            get {
                return _filename;
            }
            set {
                _filename = value;
            }
        }
        public string FilePath {
            get {
                return _filepath;
            }
            set {
                _filepath = value;
            }
        }
    }
}
