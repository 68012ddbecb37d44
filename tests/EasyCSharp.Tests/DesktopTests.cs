/*
 * Drives the application's jobs that hand work to other windows or programs and checks their
 * outcome: About, the Help menu addresses, Add Web Reference, printing a page, and Exit with its
 * save questions. Desktop opening is observed through the EASYCSHARP_OPENED variable, which names
 * a log file that receives each address and that Opened polls. Web references are fetched from a
 * local HttpListener serving a small WSDL, or fail against an unused port or a fake wsdl tool put
 * first on PATH. Printing calls the private PrintDocument straight into a bitmap, and modal boxes
 * are answered by title.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace EasyCSharp.Tests {
	/// <summary>Help menu, About, Add Web Reference, printing and Exit: the jobs that hand work to the desktop or an outside tool.</summary>
	public class DesktopTests {
		// The opener runs on its own, so each line is awaited in the file it writes.
		static void Opened(string file, string line) {
			// Polls up to 100 times at 50 ms, about 5 seconds, until the log contains the line.
			for (int i = 0; i < 100 && !(File.Exists(file) && File.ReadAllText(file).Contains(line)); i++) Thread.Sleep(50);
			// A missing log counts as empty, so the test fails on the assertion naming the
			// expected line rather than on a missing file.
			Assert.Contains(line, File.Exists(file) ? File.ReadAllText(file) : "");
		}

		static string ProjectFile(string dir) {
			// A separator is appended to the folder. The project lands in dir/App with App.ecsproj
			// inside, and that path is returned.
			Project.CreateNewProject(dir + "/", "App", ProjectType.Exe);
			return Path.Combine(dir, "App", "App.ecsproj");
		}

		[Fact]
		public void AboutOpensAboutForm() {
			using (ProgramHost host = new ProgramHost()) {
				AboutForm f = null;
				host.Modal(() => host.App.About(), () => {
					f = ProgramHost.WaitFor<AboutForm>();
					// The About box must show the text EasyCSharp 2.0 on one of its controls
					// before OK closes it.
					Assert.Contains(ProgramHost.AllControls(f), c => c.Text == "EasyCSharp 2.0");
					ProgramHost.Answer("About", "OK");
				});
				// After OK the form is no longer visible.
				Assert.False(f.Visible);
			}
		}

		[Fact]
		public void HelpMenuHandsEachAddressToTheDesktopOpener() {
			string log = Path.Combine(ProgramHost.TempFolder(), "opened.txt"), help = Path.Combine(ProgramHost.ExeFolder, "Help.html");
			Environment.SetEnvironmentVariable("EASYCSHARP_OPENED", log);
			// Removing Help.html from the program's folder makes Help first fall back to the web
			// help address.
			File.Delete(help);
			try {
				using (ProgramHost host = new ProgramHost()) {
					host.Run(() => host.App.WebSite());
					// Each address is expected on a line of its own, so the later checks include
					// the newline before it.
					Opened(log, "http://www.site.example\n");
					host.Run(() => host.App.FeedBack());
					Opened(log, "\nmailto:feedback@site.example\n");
					host.Run(() => host.App.Help());
					Opened(log, "\nhttp://www.site.example/easycsharp/help.html\n");
					// Once Help.html exists, Help opens the local file instead, and its full path
					// is logged.
					File.WriteAllText(help, "<html></html>");
					host.Run(() => host.App.Help());
					Opened(log, "\n" + help + "\n");
				}
			}
			finally { Environment.SetEnvironmentVariable("EASYCSHARP_OPENED", null); File.Delete(help); }
		}

		/// <summary>
		/// A minimal WSDL for one SOAP service named Clock, with a single operation Now that
		/// returns a string. The proxy generated from it must contain class Clock.
		/// </summary>
		const string Wsdl = "<definitions xmlns='http://schemas.xmlsoap.org/wsdl/' xmlns:soap='http://schemas.xmlsoap.org/wsdl/soap/' xmlns:s='http://www.w3.org/2001/XMLSchema' xmlns:t='urn:t' targetNamespace='urn:t'>"
			+ "<types><s:schema elementFormDefault='qualified' targetNamespace='urn:t'><s:element name='Now'><s:complexType/></s:element><s:element name='NowResponse'><s:complexType><s:sequence><s:element name='NowResult' type='s:string'/></s:sequence></s:complexType></s:element></s:schema></types>"
			+ "<message name='In'><part name='parameters' element='t:Now'/></message><message name='Out'><part name='parameters' element='t:NowResponse'/></message>"
			+ "<portType name='ClockSoap'><operation name='Now'><input message='t:In'/><output message='t:Out'/></operation></portType>"
			+ "<binding name='ClockSoap' type='t:ClockSoap'><soap:binding transport='http://schemas.xmlsoap.org/soap/http'/><operation name='Now'><soap:operation soapAction='urn:t/Now'/><input><soap:body use='literal'/></input><output><soap:body use='literal'/></output></operation></binding>"
			+ "<service name='Clock'><port name='ClockSoap' binding='t:ClockSoap'><soap:address location='http://127.0.0.1/clock.asmx'/></port></service></definitions>";

		static int FreePort() {
			// Listening on port 0 lets the system pick an unused port. That port is read back and
			// released, either for the server or for an address that must find nothing.
			System.Net.Sockets.TcpListener free = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
			free.Start();
			int port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			return port;
		}

		// Enters the address in the Web Reference dialog, then answers the box that tells how it went.
		static void AddWebReference(ProgramHost host, string url) {
			// Modal gets two answers in order. First the URL form is filled and confirmed, then
			// the box titled Add Web Reference that reports the outcome is closed with OK.
			host.Modal(() => host.App.AddWebReference(false), () => {
				WebServiceURLForm f = ProgramHost.WaitFor<WebServiceURLForm>();
				f.Invoke((MethodInvoker)delegate { f.URL = url; });
				// The URL form is answered by its own title, whatever that is.
				ProgramHost.Answer(f.Text, "OK");
			}, () => ProgramHost.Answer("Add Web Reference", "OK"));
		}

		[Fact]
		public void AddWebReferenceAddsTheGeneratedProxyToTheProject() {
			string dir = ProgramHost.TempFolder(), proj = ProjectFile(dir);
			int port = FreePort();
			using (HttpListener server = new HttpListener()) {
				server.Prefixes.Add("http://127.0.0.1:" + port + "/");
				server.Start();
				// Only one request is answered, and it gets the WSDL whatever path was asked for.
				server.BeginGetContext(r => {
					HttpListenerResponse res = server.EndGetContext(r).Response;
					byte[] b = System.Text.Encoding.UTF8.GetBytes(Wsdl);
					res.ContentType = "text/xml";
					res.OutputStream.Write(b, 0, b.Length);
					res.Close();
				}, null);
				using (ProgramHost host = new ProgramHost(proj)) {
					AddWebReference(host, "http://127.0.0.1:" + port + "/clock.wsdl");
					Assert.Contains("class Clock", File.ReadAllText(Path.Combine(dir, "App", "clock.cs")));
					// It must then appear among the project's code files, in the project tree and
					// in the saved project file.
					Assert.Contains(host.Get(() => host.App.ProjectInfo.CodeFiles.Cast<ProjectFile>().Select(p => p.FileName).ToArray()), n => n == "clock.cs");
					Assert.Contains(host.Get(() => ((TreeNode)host.App.RootInfo).Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray()), n => n == "clock.cs");
					Assert.Contains("<FileName>clock.cs</FileName>", File.ReadAllText(proj));
				}
			}
		}

		[Fact]
		public void AddWebReferenceOfAnAddressThatServesNothingAddsNoFile() {
			string dir = ProgramHost.TempFolder(), proj = ProjectFile(dir), tool = ProgramHost.TempFolder();
			using (ProgramHost host = new ProgramHost(proj)) {
				// Nothing listens on a freshly freed port, so fetching none.wsdl fails.
				AddWebReference(host, "http://127.0.0.1:" + FreePort() + "/none.wsdl");
				// A tool that prints less than the banner the program skips counts as failing too.
				File.WriteAllText(tool + "/wsdl.exe", "#!/bin/sh\necho 'Error: unknown option'\n");
				// The fake tool is a shell script made executable with chmod, so this step relies
				// on a Unix-like system.
				System.Diagnostics.Process.Start("chmod", "+x " + tool + "/wsdl.exe").WaitForExit();
				// The tool folder goes first on PATH, so this wsdl.exe is found before any other.
				Environment.SetEnvironmentVariable("PATH", tool + ":" + Environment.GetEnvironmentVariable("PATH"));
				AddWebReference(host, "http://127.0.0.1:" + FreePort() + "/short.wsdl");
				// After both failures App.cs is still the only code file, and neither name reaches
				// the project file.
				Assert.Equal(new[] { "App.cs" }, host.Get(() => host.App.ProjectInfo.CodeFiles.Cast<ProjectFile>().Select(p => p.FileName).ToArray()));
				Assert.DoesNotContain("none.cs", File.ReadAllText(proj));
				Assert.DoesNotContain("short.cs", File.ReadAllText(proj));
			}
		}

		[Fact]
		public void PrintPageDrawsThePagesTextInsideTheMargins() {
			string file = Path.Combine(ProgramHost.TempFolder(), "Hello.cs");
			File.WriteAllText(file, "class Hello {\n\tint answer = 42;\n}\n");
			using (ProgramHost host = new ProgramHost(file))
			using (Bitmap page = new Bitmap(400, 500)) {
				// _print is read by reflection so the page can be printed into a bitmap without a
				// printer.
				PrintDocument doc = (PrintDocument)typeof(ECSApplication).GetField("_print", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(host.App);
				// Margins of 50, 60, 300, 380 bound the text area to x 50 to 349 and y 60 to 439
				// on the 400 × 500 page.
				Rectangle margins = new Rectangle(50, 60, 300, 380);
				// Prints the next page: whether another one follows.
				Func<bool> print = () => host.Get(() => {
					using (Graphics g = Graphics.FromImage(page)) {
						g.Clear(Color.White);
						// The page bounds cover the whole bitmap, and no page settings are given.
						PrintPageEventArgs e = new PrintPageEventArgs(g, margins, new Rectangle(0, 0, 400, 500), null);
						// OnPrintPage is protected and raises PrintPage, so the application's
						// handler draws just as it would for a real printout.
						typeof(PrintDocument).GetMethod("OnPrintPage", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(doc, new object[] { e });
						return e.HasMorePages;
					}
				});
				Action inMargins = () => {
					int inside = 0, outside = 0;
					for (int x = 0; x < page.Width; x++)
						for (int y = 0; y < page.Height; y++)
							if (page.GetPixel(x, y).GetBrightness() < 0.5f) { if (margins.Contains(x, y)) inside++; else outside++; }
					Assert.True(inside > 50, "dark pixels inside the margins: " + inside);
					Assert.Equal(0, outside);
				};
				// The three-line text fits on one page, so HasMorePages is false.
				Assert.False(print());
				inMargins();
				// A text longer than a page goes on over the next pages; the print after it starts at the top again.
				host.Run(() => host.Page.editor.SelectedView.InsertText(string.Concat(Enumerable.Range(1, 60).Select(i => "int line" + i + ";\n"))));
				// Each print() in the loop condition prints the next page. While it reports more,
				// that page is checked and pages rises, so when it returns false after page n,
				// pages equals n. The check after the loop covers that last page.
				int pages = 1;
				for (; print() && pages < 10; pages++) inMargins();
				inMargins();
				// Sixty extra lines need more than one page but fewer than ten.
				Assert.InRange(pages, 2, 9);
				// A further print starts the long text from the top again, so it again reports
				// more pages.
				Assert.True(print());
			}
		}

		[Fact]
		public void ExitAsksOnceForChangedFilesCancelKeepsTheWindowNoClosesWithoutSaving() {
			string file = Path.Combine(ProgramHost.TempFolder(), "Hello.cs");
			File.WriteAllText(file, "class Hello {}\n");
			using (ProgramHost host = new ProgramHost(file)) {
				// The changed page is what makes Exit ask.
				host.Run(() => host.Page.editor.SelectedView.InsertText("// changed\n"));
				// ApplicationEnd asks in a box titled Exit, and Cancel must keep the window.
				host.Modal(() => host.App.ApplicationEnd(), "Exit", "Cancel");
				Assert.True(host.Get(() => host.Form.Visible));
				// Begin does not wait, because Close blocks on the Exit box, which is answered on
				// the next line.
				host.Begin(() => host.Form.Close());
				ProgramHost.Answer("Exit", "No");
				// No closes without saving: the program ends within 10 seconds and the file on
				// disk keeps its first text.
				Assert.True(host.Exited(10000));
			}
			Assert.Equal("class Hello {}\n", File.ReadAllText(file));
		}

		[Fact]
		public void ExitCancelledInTheProjectSaveFormKeepsTheWindowAndTheNewPage() {
			using (ProgramHost host = new ProgramHost(ProjectFile(ProgramHost.TempFolder()))) {
				host.Run(() => {
					host.App.NewFile(ProjectFileType.Code);
					host.App.TabControlInfo.TabPages[1].Selected = true;
					host.Page.editor.SelectedView.InsertText("class New {}");
				});
				// Closing asks Exit, and Yes leads to saving the never-saved page to the project.
				// Cancel there must stop the whole exit.
				host.Modal(() => host.Form.Close(), () => ProgramHost.Answer("Exit", "Yes"), () => ProgramHost.Answer("Save File To Project", "Cancel"));
				// Half a second without exiting counts as the window staying open, and the page
				// keeps its text.
				Assert.False(host.Exited(500));
				Assert.Equal("class New {}", host.Get(() => host.Page.editor.Document.Text));
			}
		}

		[Fact]
		public void ExitSavesTheProjectOnYesAndCloses() {
			string proj = ProjectFile(ProgramHost.TempFolder());
			// The project file is dated an hour back so that a save on exit shows as a recent
			// write time.
			File.SetLastWriteTimeUtc(proj, DateTime.UtcNow.AddHours(-1));
			using (ProgramHost host = new ProgramHost(proj)) {
				host.Begin(() => host.Form.Close());
				ProgramHost.Answer("Exit", "Yes");
				Assert.True(host.Exited(10000));
			}
			// A write time within the last five minutes shows that Yes saved the project.
			Assert.True(File.GetLastWriteTimeUtc(proj) > DateTime.UtcNow.AddMinutes(-5));
		}
	}
}
