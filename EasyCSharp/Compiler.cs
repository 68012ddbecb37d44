/*
 * Builds either a whole project or a given set of files. It collects source and reference paths,
 * reads each source's text, and passes these with the output path and a target option to
 * Compiler.Compile. The constructor used picks the input: a Project gives an output path under its
 * Bin folder, and a CompilerFile gives its own lists and output path. The errors returned are kept
 * for ErrorInfo and shown in the error list on the main form's thread. When building for debug and
 * the list reports success, the output is started, optionally after asking for command-line
 * arguments.
 */
using System;
using System.Collections.Specialized;
using Microsoft.CSharp;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace EasyCSharp
{
	// 工程的编译 
	public class ProjectCompiler
	{
		private Project p;
		private CompilerFile cf;
		private bool isproject;	// 标志：是项目文件还是独立文件的编译
		// 错误信息
		private CompilerError[] errinfo;
		private ECSApplication _application;
		private bool _isdebug;
		private bool _hascommandline;

		// 编译错误列表信息
		public CompilerError[] ErrorInfo { get { return errinfo; } }
		// 以项目参数为基础的编译的构造函数
		public ProjectCompiler(Project p, ECSApplication application, bool isdebug, bool hascommandline)
		{
			this.p = p;
			// Compile reads p and leaves cf null when this constructor is used; the other
			// constructor does the opposite.
			isproject = true;
			_application = application;
			_isdebug = isdebug;
			_hascommandline = hascommandline;
		}
		// 以自定义参数为基础的编译的构造函数
		public ProjectCompiler(CompilerFile cf, ECSApplication application, bool isdebug, bool hascommandline)
		{
			this.cf = cf;
			isproject = false;
			_application = application;
			_isdebug = isdebug;
			_hascommandline = hascommandline;
		}

		// 开始编译
		public void Compile()
		{
			ProjectFileCollection codecollection;
			ProjectFileCollection dllcollection;
			string exepath;	// 输出路径
			ProjectType compilertype;
			if (isproject == false)
			{
				exepath = cf.OutPath;
				dllcollection = cf.DLL;
				codecollection = cf.Code;
				compilertype = cf.Type;
			}
			else
			{
				compilertype = p.Type;
				string ext;
				if (compilertype == ProjectType.Library) ext = "dll";
				else ext = "exe";
				// For example, path "C:\p\", name "App" and Library give "C:\p\App\Bin\App.dll".
				// Every other type gives ".exe".
				exepath = p.ProjectPath + p.ProjectName + "\\Bin\\" + p.ProjectName + "." + ext;
				dllcollection = p.DLLFiles;
				codecollection = p.CodeFiles;
			}
			// 确保文件存在
			for (int i = 0; i < codecollection.Count; i++) codecollection[i].Exists();
			// Each path is the file's folder joined directly to its name, so FilePath must already
			// end with a separator.
			string[] sources = new string[codecollection.Count];
			for (int i = 0; i < codecollection.Count; i++)
				sources[i] = codecollection[i].FilePath + codecollection[i].FileName;
			// 确保文件存在
			for (int i = 0; i < dllcollection.Count; i++) dllcollection[i].Exists();
			string[] references = new string[dllcollection.Count];
			for (int i = 0; i < dllcollection.Count; i++)
				references[i] = dllcollection[i].FilePath + dllcollection[i].FileName;
			
			string[] texts = new string[sources.Length];
			// texts[i] holds the contents of sources[i]; the two arrays go to the compiler in the
			// same order.
			for (int i = 0; i < sources.Length; i++)
			{
				StreamReader reader = File.OpenText(sources[i]);
				texts[i] = reader.ReadToEnd();
				reader.Close();
			}
			ListDictionary listDictionary = new ListDictionary();
			// The target is the ProjectType name itself; ProjectType.Library gives "Library".
			listDictionary.Add("target", compilertype.ToString());
			errinfo = Compiler.Compile(texts, sources, exepath, references, listDictionary);
			// The list is filled and the dialog shown on the window's thread: under Mono, filling it from this worker races its painting and ends the program.
			_application.MainFormInfo.Invoke((MethodInvoker)delegate {
			_application.ErrorListViewInfo.Show(errinfo);
			// The program starts only when errors were returned at all, this is a debug build and
			// the error list reports success.
			if (errinfo != null && _isdebug && _application.ErrorListViewInfo.Success)
				if (_hascommandline == true)
				{
					DebugWithCommandLineForm f = new DebugWithCommandLineForm(exepath);
					f.ShowDialog();
					// It starts only if the dialog was confirmed, with the arguments typed into
					// it.
					if (f.IsOk == true) Process.Start(exepath, f.CommandLine);
					f.Dispose();
				}
				else Process.Start(exepath);
			});
		}
	}

	// 自定义参数类
	public class CompilerFile
	{
		// 代码
		private ProjectFileCollection _code;
		// 引用
		private ProjectFileCollection _dll;
		// 输出路径，相当于 Framework 中的 OutPath
		private string _outpath;
		// 输出类型
		private ProjectType _type;

		/// <summary>
		/// The values are stored as given and read by Compile through the properties below.
		/// </summary>
		public CompilerFile(ProjectFileCollection code, ProjectFileCollection dll, string outpath, ProjectType type)
		{
			_code = code;
			_dll = dll;
			_outpath = outpath;
			_type = type;
		}

		// 属性
		public ProjectFileCollection Code { get { return _code; } }
		public ProjectFileCollection DLL { get { return _dll; } }
		public string OutPath { get { return _outpath; } }
		public ProjectType Type { get { return _type; } }
	}
}
