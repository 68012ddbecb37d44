// Stand-in for Microsoft.CSharp.Compiler of the old cscompmgd.dll (Mono's copy does not work here): hands the build to CSharpCodeProvider.
using System;
using System.CodeDom.Compiler;
using System.Collections;

namespace Microsoft.CSharp {
	/// <summary>
	/// Compiles the given sources with CSharpCodeProvider, each prefixed with a #line directive
	/// carrying its name, reads only the "target" option, and copies each resulting error into
	/// CompilerError.
	/// </summary>
	public enum ErrorLevel { Warning, Error }

	public class CompilerError {
		public ErrorLevel ErrorLevel;
		public string ErrorMessage;
		public int ErrorNumber;
		public string SourceFile;
		public int SourceLine;
		public int SourceColumn;
	}

	public class Compiler {
		public static CompilerError[] Compile(string[] sourceTexts, string[] sourceTextNames, string target, string[] imports, IDictionary options) {
			string kind = ((string)options["target"]).ToLower();
			CompilerParameters cp = new CompilerParameters(Array.ConvertAll(imports, r => r.Replace('\\', System.IO.Path.DirectorySeparatorChar)), target);
			cp.GenerateExecutable = kind != "library";
			cp.CompilerOptions = "/target:" + kind;
			string[] texts = new string[sourceTexts.Length];
			for (int i = 0; i < texts.Length; i++) texts[i] = "#line 1 \"" + sourceTextNames[i] + "\"\n" + sourceTexts[i];
			CompilerErrorCollection found = new CSharpCodeProvider().CompileAssemblyFromSource(cp, texts).Errors;
			CompilerError[] errors = new CompilerError[found.Count];
			for (int i = 0; i < errors.Length; i++) {
				System.CodeDom.Compiler.CompilerError e = found[i];
				int number;
				int.TryParse(e.ErrorNumber.TrimStart('C', 'S'), out number);
				errors[i] = new CompilerError { ErrorLevel = e.IsWarning ? ErrorLevel.Warning : ErrorLevel.Error, ErrorMessage = e.ErrorText, ErrorNumber = number, SourceFile = e.FileName, SourceLine = e.Line, SourceColumn = e.Column };
			}
			return errors;
		}
	}
}
