/*
 * Starts the editor by getting a reference list from a config file beside the executable. On the
 * first run, with no config, a dialog picks a framework directory, and the config is built from it
 * and saved. The references are kept in a static field and passed to each ECSApplication. A single
 * command-line argument opens a project or a code file; otherwise an empty code file opens.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace EasyCSharp {
	/// <summary>
	/// 프로그램의 진입점을 나타내는 클래스입니다.
	/// </summary>
	public class EntryPoint {
		private static ECSApplication application;
		private static ProjectFileCollection dll;
		[STAThread]
		private static void Main(String[] args) {
			string configpathfile = new FileInfo(Application.ExecutablePath).Directory.FullName + "\\ECSConfig.config";
			if (!File.Exists(configpathfile)) {
				RuntimeForm form = new RuntimeForm();
				form.ShowDialog();

				ProjectDirectory project = form.SelectedVersion;
				ECSConfig config = new ECSConfig();
				config.FrameworkPath = project.DirectoryPath + project.DirectoryName + "\\";
				config.Set(config.FrameworkPath);
				dll = config.References;
				config.SaveConfig(configpathfile);
			}
			else {
				ECSConfig config = ECSConfig.LoadConfig(configpathfile);
				dll = config.References;
			}

			if (args.Length == 1) {
				// Extension match ignores case: "a.ecsproj" opens as a project.
				if (Path.GetExtension(args[0]).ToUpper() == ".ECSPROJ") OpenProject(args[0]);
				else OpenFile(args[0]);
			}
			else OpenNothing();
		}

		private static void OpenProject(string path) {
			Project project = Project.LoadProject(path);
			if (project != null) {
				// Setting the flag afterwards stops a second pass from adding the references
				// again.
				if (!project.AddedDll) {
					for (int i = 0; i < dll.Count; i++) {
						project.DLLFiles.Add(dll[i]);
					}
					project.AddedDll = true;
				}
				application = new ECSApplication(project, dll);
			}
		}

		private static void OpenFile(string path) {
			if (path != "") {
				// Any exception while building the file falls back to an empty file.
				try {
					FileInfo info = new FileInfo(path);
					ProjectFile file = new ProjectFile(ProjectFileType.Code);
					file.FileName = info.Name;
					file.FilePath = info.DirectoryName + "\\";
					application = new ECSApplication(file, dll);
				}
				catch { OpenNothing(); }
			}
			else OpenNothing();
		}

		private static void OpenNothing() {
			application = new ECSApplication(new ProjectFile(ProjectFileType.Code), dll);
		}

		
	}
}
