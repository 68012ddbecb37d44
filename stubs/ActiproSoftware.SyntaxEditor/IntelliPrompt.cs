// Stand-in for ActiproSoftware.SyntaxEditor (commercial, not served by any registry): the member list (filled by hand or by reflection), the info tip and code snippets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

namespace ActiproSoftware.SyntaxEditor {
	public class IntelliPrompt {
		internal IntelliPrompt(SyntaxEditor editor) {
			InfoTip = new InfoTip(editor);
			CodeSnippets = new CodeSnippetActivator(editor);
			MemberList = new IntelliPromptMemberList(editor);
		}

		public InfoTip InfoTip { get; private set; }
		public CodeSnippetActivator CodeSnippets { get; private set; }
		public IntelliPromptMemberList MemberList { get; private set; }

		internal void CaretMoved(int caret) {
			MemberList.CaretMoved(caret);
			InfoTip.CaretMoved(caret);
		}

		// Image indexes: 0 class, 1 struct, 2 interface, 3 enum, 4 delegate, 5 method, 6 property, 7 field, 8 event, 9 constant, 10 enum value, 22 namespace, 43 and 50 tag, 45 comment.
		internal static ImageList MakeImages() {
			ImageList l = new ImageList();
			l.ColorDepth = ColorDepth.Depth32Bit;
			l.ImageSize = new Size(16, 16);
			string glyphs = "CSIEDMPFVKe";
			Color[] colors = { Color.DarkGoldenrod, Color.Teal, Color.SteelBlue, Color.DarkOrange, Color.Purple, Color.MediumPurple, Color.SlateGray, Color.RoyalBlue, Color.Goldenrod, Color.Gray, Color.DarkOrange };
			StringFormat center = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
			using (Font f = new Font(FontFamily.GenericSansSerif, 7f, FontStyle.Bold))
				for (int i = 0; i <= 50; i++) {
					Bitmap b = new Bitmap(16, 16);
					string g = i < glyphs.Length ? glyphs[i].ToString() : i == 22 ? "N" : i == 43 || i == 50 ? "<>" : i == 45 ? "!" : null;
					if (g != null)
						using (Graphics gr = Graphics.FromImage(b))
						using (Brush br = new SolidBrush(i < glyphs.Length ? colors[i] : i == 45 ? Color.Green : i == 22 ? Color.DimGray : Color.Brown)) {
							gr.FillRectangle(br, 1, 1, 14, 14);
							gr.DrawString(g, f, Brushes.White, new RectangleF(0, 0, 16, 16), center);
						}
					l.Images.Add(b);
				}
			return l;
		}
	}

	public class InfoTip {
		SyntaxEditor ed;
		Label label;
		int offset;
		internal InfoTip(SyntaxEditor editor) { ed = editor; label = editor.MakeTip(); Info = new List<string>(); }

		public List<string> Info { get; private set; }

		public void Show(int offset) {
			this.offset = offset;
			ed.ShowTip(label, string.Join("<br/><br/>", Info.ToArray()), ed.LineAt(offset), false);
		}

		internal bool Hide() {
			bool shown = label.Visible;
			label.Visible = false;
			return shown;
		}

		internal void CaretMoved(int caret) {
			if (label.Visible && (caret < offset || ed.Document.LineOf(caret) != ed.Document.LineOf(offset))) Hide();
		}
	}

	public class CodeSnippetActivator {
		SyntaxEditor ed;
		internal CodeSnippetActivator(SyntaxEditor editor) { ed = editor; }

		public void Activate(CodeSnippet snippet) { Activate(snippet, ed.SelectedView.Selection.FirstOffset, ed.SelectedView.Selection.Length); }

		// Puts the code in place of the range, each new line indented like the first; the caret goes to $end$, or after the code.
		public void Activate(CodeSnippet snippet, int offset, int length) {
			Document d = ed.Document;
			string t = d.Text;
			int start = d.LineStart(offset), i = start;
			while (i < offset && (t[i] == ' ' || t[i] == '\t')) i++;
			string code = snippet.code.Replace("\n", "\n" + t.Substring(start, i - start));
			int end = code.IndexOf("$end$");
			// Only the $end$ marker is handled. Other $name$ placeholders stay in the inserted
			// text exactly as written, whereas SyntaxEditor turns a snippet's declared literals
			// into fields the user can tab through.
			code = code.Replace("$end$", "");
			d.Replace(offset, length, code);
			ed.Select(offset + (end < 0 ? code.Length : end), 0);
		}
	}

	public class CodeSnippet {
		internal string shortcut, code;

		// Reads each <CodeSnippet> with a <Shortcut> and its <Code>.
		public static CodeSnippet[] LoadFromXml(string path) {
			XmlDocument x = new XmlDocument();
			x.Load(path);
			List<CodeSnippet> l = new List<CodeSnippet>();
			foreach (XmlElement e in x.GetElementsByTagName("CodeSnippet")) {
				XmlNode s = e.GetElementsByTagName("Shortcut")[0], c = e.GetElementsByTagName("Code")[0];
				if (c != null) l.Add(new CodeSnippet { shortcut = s == null ? "" : s.InnerText.Trim(), code = c.InnerText.Replace("\r\n", "\n").Trim('\n') });
			}
			return l.ToArray();
		}
	}

	public class CodeSnippetFolder {
		List<CodeSnippet> snippets = new List<CodeSnippet>();

		public CodeSnippetFolder(string name, string folderPath) {
			if (Directory.Exists(folderPath))
				foreach (string f in Directory.GetFiles(folderPath, "*.snippet")) snippets.AddRange(CodeSnippet.LoadFromXml(f));
		}

		public CodeSnippet FindCodeSnippetWithShortcut(string shortcut, bool caseSensitive) {
			return snippets.Find(s => string.Compare(s.shortcut, shortcut, !caseSensitive) == 0);
		}
	}

	public class IntelliPromptMemberListItem {
		internal string text, preText, postText;
		internal int overloads;

		public IntelliPromptMemberListItem(string text, int imageIndex, string description) : this(text, imageIndex, description, null, null) {}

		public IntelliPromptMemberListItem(string text, int imageIndex, string description, string preText, string postText) {
			this.text = text;
			ImageIndex = imageIndex;
			Description = description;
			this.preText = preText;
			this.postText = postText;
		}

		public int ImageIndex { get; private set; }
		public string Description { get; set; }
		public object Tag { get; internal set; }
	}

	// A list at the caret: typing selects the first item that starts with the word typed since it opened, Enter, Tab or a click puts that item in.
	public class IntelliPromptMemberList : IEnumerable {
		static readonly string[] aliases = { "Boolean", "bool", "Byte", "byte", "Char", "char", "Decimal", "decimal", "Double", "double", "Int16", "short", "Int32", "int", "Int64", "long",
			"Object", "object", "SByte", "sbyte", "Single", "float", "String", "string", "UInt16", "ushort", "UInt32", "uint", "UInt64", "ulong", "Void", "void" };
		static readonly string[] kinds = { "class", "struct", "interface", "enum", "delegate" };
		SyntaxEditor ed;
		List<IntelliPromptMemberListItem> items = new List<IntelliPromptMemberListItem>(), shown = new List<IntelliPromptMemberListItem>();
		ListBox box = new ListBox();
		Label tip;
		int start;

		internal IntelliPromptMemberList(SyntaxEditor editor) {
			ed = editor;
			box.DrawMode = DrawMode.OwnerDrawFixed;
			box.ItemHeight = 18;
			box.IntegralHeight = false;
			box.Size = new Size(260, 184);
			box.Visible = false;
			box.DrawItem += DrawItem;
			box.MouseClick += delegate { Commit(); };
			box.SelectedIndexChanged += delegate { ShowDescription(); };
			box.VisibleChanged += editor.Uncovered;
			editor.Controls.Add(box);
			tip = editor.MakeTip();
		}

		public ImageList ImageList { get; set; }
		public int Count { get { return items.Count; } }
		public void Clear() { items.Clear(); }
		public void Add(IntelliPromptMemberListItem item) { items.Add(item); }
		public IEnumerator GetEnumerator() { return items.GetEnumerator(); }

		public void Show() {
			string t = ed.Document.Text;
			int caret = ed.Caret.Offset;
			for (start = caret; start > 0 && Document.IsWord(t[start - 1]); start--) {}
			shown = new List<IntelliPromptMemberListItem>(items);
			shown.Sort((a, b) => string.Compare(a.text, b.text, StringComparison.OrdinalIgnoreCase));
			box.BeginUpdate();
			box.Items.Clear();
			foreach (IntelliPromptMemberListItem i in shown) box.Items.Add(i.text);
			box.EndUpdate();
			box.Location = ed.Place(box.Size, ed.LineAt(start), false);
			box.Visible = true;
			box.BringToFront();
			CaretMoved(caret);
		}

		internal bool Visible { get { return box.Visible; } }

		internal void Close() {
			box.Visible = false;
			tip.Visible = false;
		}

		internal void Move(Keys k) {
			int i = box.SelectedIndex + (k == Keys.Up ? -1 : k == Keys.Down ? 1 : k == Keys.PageUp ? -9 : 9);
			box.SelectedIndex = Math.Max(0, Math.Min(box.Items.Count - 1, i));
		}

		internal void Commit() {
			int i = box.SelectedIndex;
			Close();
			if (i < 0) return;
			string pre = shown[i].preText ?? shown[i].text, post = shown[i].postText ?? "";
			ed.Document.Replace(start, ed.Caret.Offset - start, pre + post);
			ed.Select(start + pre.Length, 0);
			ed.Document.box.Focus();
		}

		internal void CaretMoved(int caret) {
			if (!box.Visible) return;
			string t = ed.Document.Text;
			for (int i = start; i < caret; i++) if (!Document.IsWord(t[i])) caret = -1;
			if (caret < start) {
				Close();
				return;
			}
			string typed = t.Substring(start, caret - start);
			int k = shown.FindIndex(x => x.text.StartsWith(typed, StringComparison.OrdinalIgnoreCase));
			if (k >= 0) box.SelectedIndex = k;
		}

		void DrawItem(object sender, DrawItemEventArgs e) {
			e.DrawBackground();
			if (e.Index < 0 || e.Index >= shown.Count) return;
			IntelliPromptMemberListItem it = shown[e.Index];
			if (ImageList != null && it.ImageIndex >= 0 && it.ImageIndex < ImageList.Images.Count) ImageList.Draw(e.Graphics, e.Bounds.X + 1, e.Bounds.Y + 1, it.ImageIndex);
			TextRenderer.DrawText(e.Graphics, it.text, e.Font, new Point(e.Bounds.X + 20, e.Bounds.Y + 2), e.ForeColor);
		}

		void ShowDescription() {
			int i = box.SelectedIndex;
			if (i < 0 || !box.Visible || string.IsNullOrEmpty(shown[i].Description)) tip.Visible = false;
			else ed.ShowTip(tip, shown[i].Description, box.Bounds, true);
		}

		public void AddReflectionForTypeMembers(Type type, IntelliPromptTypeMemberFlags flags) {
			BindingFlags b = (flags & IntelliPromptTypeMemberFlags.InheritedMembers) != 0 ? BindingFlags.FlattenHierarchy : BindingFlags.DeclaredOnly;
			if ((flags & IntelliPromptTypeMemberFlags.PublicMembers) != 0) b |= BindingFlags.Public;
			if ((flags & IntelliPromptTypeMemberFlags.StaticMembers) != 0) b |= BindingFlags.Static;
			Dictionary<string, IntelliPromptMemberListItem> seen = new Dictionary<string, IntelliPromptMemberListItem>();
			foreach (MemberInfo m in type.GetMembers(b)) {
				if (m is MethodBase mb && (mb.IsSpecialName || mb.IsConstructor) || m is Type && (flags & IntelliPromptTypeMemberFlags.NestedTypeMembers) == 0) continue;
				if (seen.TryGetValue(m.Name, out IntelliPromptMemberListItem item)) {
					item.overloads++;
					continue;
				}
				int image;
				string description = Describe(m, out image);
				items.Add(seen[m.Name] = new IntelliPromptMemberListItem(m.Name, image, description) { Tag = m });
			}
			foreach (IntelliPromptMemberListItem i in seen.Values)
				if (i.overloads > 0) i.Description += " (+ " + i.overloads + " overload" + (i.overloads > 1 ? "s)" : ")");
		}

		public void AddReflectionForAssemblyNamespacesAndTypes(Assembly[] assemblies, IntelliPromptNamespaceAndTypeFlags[] flags, StringCollection namespaces, StringCollection excludedNamespaces, bool includeNonPublicTypes) {
			HashSet<string> seen = new HashSet<string>();
			foreach (IntelliPromptMemberListItem i in items) seen.Add(i.text);
			for (int a = 0; a < assemblies.Length; a++) {
				Type[] types;
				try {
					types = includeNonPublicTypes ? assemblies[a].GetTypes() : assemblies[a].GetExportedTypes();
				} catch (Exception) {
					continue;
				}
				foreach (Type t in types) {
					string ns = t.Namespace ?? "";
					if (t.IsNested || excludedNamespaces != null && excludedNamespaces.Contains(ns)) continue;
					foreach (string parent in namespaces) {
						IntelliPromptMemberListItem item = null;
						if (ns == parent && (flags[a] & IntelliPromptNamespaceAndTypeFlags.ListReferenceTypes) != 0)
							item = new IntelliPromptMemberListItem(t.Name.Split('`')[0], TypeImage(t), null) { Tag = t };
						else if (ns.StartsWith(parent + ".") && (flags[a] & IntelliPromptNamespaceAndTypeFlags.ListReferenceNamespaces) != 0) {
							string child = ns.Substring(parent.Length + 1).Split('.')[0];
							item = new IntelliPromptMemberListItem(child, 22, null) { Tag = parent + "." + child };
						}
						if (item != null && seen.Add(item.text)) items.Add(item);
					}
				}
			}
		}

		static int TypeImage(Type t) { return t.IsEnum ? 3 : t.IsInterface ? 2 : t.IsValueType ? 1 : t.IsSubclassOf(typeof(Delegate)) ? 4 : 0; }

		static string TypeName(Type t) {
			if (t.IsByRef) return "ref " + TypeName(t.GetElementType());
			if (t.IsArray) return TypeName(t.GetElementType()) + "[]";
			int i = t.Namespace == "System" ? Array.IndexOf(aliases, t.Name) : -1;
			return i >= 0 && i % 2 == 0 ? aliases[i + 1] : t.Name.Split('`')[0];
		}

		static string Describe(MemberInfo m, out int image) {
			string name = " <b>" + m.DeclaringType.Name + "." + m.Name + "</b>";
			if (m is MethodInfo mi) {
				image = 5;
				List<string> ps = new List<string>();
				foreach (ParameterInfo p in mi.GetParameters()) ps.Add(TypeName(p.ParameterType) + " " + p.Name);
				return (mi.IsStatic ? "static " : "") + TypeName(mi.ReturnType) + name + "(" + string.Join(", ", ps.ToArray()) + ")";
			}
			if (m is PropertyInfo pi) {
				image = 6;
				return TypeName(pi.PropertyType) + name;
			}
			if (m is FieldInfo fi) {
				image = fi.IsLiteral ? (fi.DeclaringType.IsEnum ? 10 : 9) : 7;
				return (fi.IsLiteral ? "const " : fi.IsStatic ? "static " : "") + TypeName(fi.FieldType) + name;
			}
			if (m is EventInfo ei) {
				image = 8;
				return "event " + TypeName(ei.EventHandlerType) + name;
			}
			Type t = (Type)m;
			image = TypeImage(t);
			return kinds[image] + " <b>" + t.FullName + "</b>";
		}
	}
}
