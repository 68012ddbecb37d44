/*
 * Models a project's files and directories on disk as objects holding a name and a path prefix,
 * which create, move, copy, rename and delete through System.IO and report the outcome through
 * events. Collections subscribe to each added item's not-exist, deleted and moved events, so such
 * an item leaves the collection and the collection raises its own removal event. An item's full
 * path is its path string followed directly by its name. ProjectDirectory owns one file collection
 * and one directory collection, which start empty.
 */
using System;

namespace EasyCSharp
{
	public enum ProjectType
	{
		Exe,
		Winexe,
		Library
	}
	public enum ProjectFileType
	{
		Code,
		Dll,
		Other
	}
	/// <summary>
	/// Passes two objects: FileCopied sends the source file and its new copy, and the collection
	/// events send the collection and the item.
	/// </summary>
	public delegate void DoubleObject ( object source , object to );
	public class ProjectFile
	{
		private string	_filename;
		/// <summary>
		/// The prefix is joined to the name with no separator in between, so it must end in a
		/// backslash, as Move and Copy set it; an empty prefix leaves the name relative to the
		/// current directory.
		/// </summary>
		private string	_filepath;
		private ProjectFileType	_filetype;

		public event EventHandler FileNotExist;
		public event EventHandler FileDeleted;
		public event EventHandler FileMoved;
		public event DoubleObject FileCopied;
		public event EventHandler FileRenamed;

		private void Init ()
		{
			_filename = "";
			_filepath = "";
		}
		
		public ProjectFile()
		{ 
			Init();
			_filetype = ProjectFileType.Code;
		}
		public ProjectFile ( ProjectFileType filetype )
		{
			Init();
			_filetype = filetype;
		}
			
		/// <summary>
		/// With path "C:\\proj\\" and name "a.cs" this checks "C:\\proj\\a.cs".
		/// </summary>
		public bool Exists () => System.IO.File.Exists( _filepath + _filename );
		
		public void Create ()
		{
			if ( !Exists() )
				System.IO.File.Create( _filepath + _filename ).Close();
		}
		
		/// <summary>
		/// The target is a full file path; if a file already exists there, nothing is moved and no
		/// event is raised.
		/// </summary>
		public void Move ( string path )
		{
			if ( Exists() ) {
				System.IO.FileInfo info = new System.IO.FileInfo ( path );
				if ( !info.Exists ) {
					System.IO.File.Move( _filepath + _filename , path );
					_filename = info.Name;
					_filepath = info.DirectoryName + "\\";
					// A collection holding this file treats FileMoved like a deletion and drops
					// the file from its list.
					FileMoved( this , new EventArgs() );
				}
			} else FileNotExist( this , new EventArgs() );
		}
		public ProjectFile Copy ( string path )
		{
			if ( Exists() ) {
				System.IO.FileInfo info = new System.IO.FileInfo ( path );
				// The new object is not added to any collection here.
				ProjectFile f = new ProjectFile ( _filetype );
				f.FilePath = info.DirectoryName + "\\";
				// The name is set as it is: the FileName setter would rename a file not made yet.
				f._filename = info.Name;
				// The copy holds the source file's contents at the new place, its type kept.
				if ( !f.Exists() )
					System.IO.File.Copy( _filepath + _filename , f.FilePath + f.FileName );
				// A collection does not listen for FileCopied, so it may have no handler.
				if ( FileCopied != null )
					FileCopied( this , f );
				return f;
			} else FileNotExist( this , new EventArgs() );
			return null;
		}		
		
		/// <summary>
		/// Works by copying and then deleting, and File.Copy throws if newname already exists, so
		/// the original stays in place in that case.
		/// </summary>
		public void Rename ( string newname )
		{
			if ( Exists() ) {
				System.IO.File.Copy( _filepath + _filename , _filepath + newname );
				System.IO.File.Delete( _filepath + _filename );
				_filename = newname;
				// A collection does not listen for FileRenamed either.
				if ( FileRenamed != null )
					FileRenamed( this , new EventArgs() );
			} else FileNotExist( this , new EventArgs() );
		}
		
		public void Delete ()
		{
			if ( Exists() ) {
				System.IO.File.Delete( _filepath + _filename );
				FileDeleted( this , new EventArgs() );
			} else FileNotExist( this , new EventArgs() );
		}
		
		public ProjectFileType FileType
		{
			set => _filetype = value;
			get => _filetype;
		}
		/// <summary>
		/// Setting this renames the file on disk, so the name only changes when a file exists at
		/// the old path.
		/// </summary>
		public string FileName
		{
			set => Rename( value );
			get => _filename;
		}
		public string FilePath
		{
			set => _filepath = value;
			get => _filepath;
		}

	}
	
	public class ProjectFileCollection : System.Collections.CollectionBase
	{
		public event DoubleObject FileAdded;
		public event DoubleObject FileRemoved;

		/// <summary>
		/// Serves the not-exist, deleted and moved events alike, so any of them removes the file
		/// and reports it through FileRemoved.
		/// </summary>
		private void ProjectFile_FileNotExists ( object sender , EventArgs e )
		{
			ProjectFile f = (ProjectFile)sender;
			List.Remove ( sender );
			FileRemoved ( this , f );
		}
		
		public ProjectFileCollection() : base()
		{
		}

		/// <summary>
		/// Subscribes before adding, so an operation on the file right after Add already updates
		/// this collection.
		/// </summary>
		public void Add ( ProjectFile file )
		{
			file.FileNotExist += new EventHandler ( ProjectFile_FileNotExists );
			file.FileDeleted += new EventHandler ( ProjectFile_FileNotExists );
			file.FileMoved += new EventHandler ( ProjectFile_FileNotExists );
			List.Add( file );
			FileAdded ( this , file );
		}
		public void Remove ( ProjectFile file )
		{
			List.Remove( file );
			FileRemoved ( this , file );
		}		
		public ProjectFile this[ int index ]
		{
			// Unlike Add, storing by index subscribes to no events, so a file stored this way
			// stays listed after it is deleted or moved.
			set => List[ index ] = value;
			get => (ProjectFile)List[ index ];
		}
	}

	public class ProjectDirectory 
	{
		private string _directoryname;
		private string _directorypath;
		private ProjectFileCollection _filecollection;
		private ProjectDirectoryCollection _directorycollection;
		
		public event EventHandler DirectoryNotExist;
		public event EventHandler DirectoryDeleted;
		public event EventHandler DirectoryMoved;
		public event EventHandler DirectoryRenamed;

		public ProjectDirectory() : base()
		{
			_directoryname = "";
			_directorypath = "";
			_filecollection = new ProjectFileCollection();
			_directorycollection = new ProjectDirectoryCollection();
		}
		
		/// <summary>
		/// DirectoryPath has no setter, so until Move sets it the path is empty and the name is
		/// taken relative to the current directory.
		/// </summary>
		public bool Exists () => System.IO.Directory.Exists( _directorypath + _directoryname );
		
		public void Create ()
		{
			if ( !Exists() )
				System.IO.Directory.CreateDirectory( _directorypath + _directoryname );
		}
		
		public void Delete ()
		{
			if ( Exists() ) {
				// The true flag deletes the directory with all files and subdirectories inside it.
				System.IO.Directory.Delete( _directorypath + _directoryname , true );
				DirectoryDeleted ( this , new EventArgs() );
			} else DirectoryNotExist ( this , new EventArgs() );
		}
		
		public void Rename ( string newname )
		{
			if ( Exists() ) {
				// The directory keeps its parent path and only its last segment changes.
				System.IO.Directory.Move( _directorypath + _directoryname , _directorypath + newname );
				_directoryname = newname;
				// A collection does not listen for DirectoryRenamed either.
				if ( DirectoryRenamed != null )
					DirectoryRenamed( this , new EventArgs() );
 			} else DirectoryNotExist ( this , new EventArgs() );
		}
		
		public void Move ( string path )
		{
			if ( Exists() ) {
				System.IO.DirectoryInfo info = new System.IO.DirectoryInfo ( path );
				if ( !info.Exists ) {
					System.IO.Directory.Move( _directorypath + _directoryname , path );
					// The prefix is rebuilt from the target's parent with a trailing backslash,
					// keeping the path-plus-name join valid.
					_directorypath = info.Parent.FullName + "\\";
					_directoryname = info.Name;
					DirectoryMoved ( this , new EventArgs() );
				}
			} else DirectoryNotExist ( this , new EventArgs() );
		}
		
		public string DirectoryName 
		{
			set => Rename ( value );
			get => _directoryname;
		}
		public string DirectoryPath
		{
			get => _directorypath;
		}
		public ProjectFileCollection FileCollection
		{
			set => _filecollection = value;
			get => _filecollection;
		}
		public ProjectDirectoryCollection DirectoryCollection
		{
			set => _directorycollection = value;
			get => _directorycollection;
		}
	}
	public class ProjectDirectoryCollection : System.Collections.CollectionBase
	{
		public event DoubleObject DirectoryAdded;
		public event DoubleObject DirectoryRemoved;

		/// <summary>
		/// As with files, not-exist, moved and deleted all remove the directory and raise
		/// DirectoryRemoved.
		/// </summary>
		private void DirectoryNotExists ( object sender , EventArgs e )
		{
			ProjectDirectory d = (ProjectDirectory)sender;
			List.Remove ( d );
			DirectoryRemoved ( this , d );
		}
		
		public void Add ( ProjectDirectory directory )
		{
			directory.DirectoryNotExist += new EventHandler ( DirectoryNotExists );
			directory.DirectoryMoved += new EventHandler ( DirectoryNotExists );
			directory.DirectoryDeleted += new EventHandler ( DirectoryNotExists );
			List.Add ( directory );
			DirectoryAdded ( this , directory );
		}
		public void Remove ( ProjectDirectory directory )
		{
			List.Remove ( directory );
			DirectoryRemoved ( this , directory );
		}
		/// <summary>
		/// Storing by index subscribes to no events, so that directory is not removed when it is
		/// moved or deleted.
		/// </summary>
		public ProjectDirectory this[ int index ]
		{
			set => List[ index ] = value;
			get => (ProjectDirectory)List[ index ];
		}
	}

}
