// Stand-in for ActiproSoftware.SyntaxEditor (commercial, not served by any registry): syntax languages read from a plain XML file, a regex tokenizer, tokens and token streams.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;

namespace ActiproSoftware.SyntaxEditor {
	/// <summary>
	/// Reads a language from XML and splits text into tokens. All top-level token patterns are
	/// joined into one anchored regex, and each match is re-split by the patterns of any token
	/// kinds whose In names its kind. TokenCollection, TextStream and TokenStream look tokens up
	/// through the owning Document.
	/// </summary>
	public class SyntaxLanguage {
		List<string> keys = new List<string>(), inKeys = new List<string>();
		List<Regex> subs = new List<Regex>();
		Regex main;
		internal List<Trigger> triggers = new List<Trigger>();

		internal SyntaxLanguage(string key) { Key = key; AutoReplace = new AutoReplaceEntryCollection(); }
		public string Key { get; private set; }
		public AutoReplaceEntryCollection AutoReplace { get; private set; }
		public SemanticParser SemanticParser { get; set; }

		// <SyntaxLanguage Key> with <Token Key Pattern [In]> and <Trigger Key Character [In]>; In names the token kinds the rule works inside.
		internal static SyntaxLanguage Load(string path, int index) {
			XmlDocument x = new XmlDocument();
			x.Load(path);
			XmlElement e = (XmlElement)x.GetElementsByTagName("SyntaxLanguage")[index];
			SyntaxLanguage l = new SyntaxLanguage(e.GetAttribute("Key"));
			List<string> top = new List<string>();
			foreach (XmlElement t in e.GetElementsByTagName("Token")) {
				string inKey = t.GetAttribute("In"), pattern = t.GetAttribute("Pattern");
				if (inKey.Length == 0) top.Add("(?<t" + l.keys.Count + ">" + pattern + ")");
				l.keys.Add(t.GetAttribute("Key"));
				l.inKeys.Add(inKey);
				l.subs.Add(inKey.Length == 0 ? null : new Regex(pattern, RegexOptions.ExplicitCapture));
			}
			l.main = new Regex(@"\G(?:" + string.Join("|", top.ToArray()) + ")", RegexOptions.ExplicitCapture);
			foreach (XmlElement t in e.GetElementsByTagName("Trigger"))
				l.triggers.Add(new Trigger(t.GetAttribute("Key"), t.GetAttribute("Character")[0], t.GetAttribute("In")));
			return l;
		}

		internal List<Token> Tokenize(string text) {
			List<Token> list = new List<Token>();
			for (int p = 0; p < text.Length;) {
				Match m = main == null ? Match.Empty : main.Match(text, p);
				int k = -1, len = 1;
				if (m.Success && m.Length > 0) {
					len = m.Length;
					for (k = 0; subs[k] != null || !m.Groups["t" + k].Success; k++) {}
				}
				string key = k < 0 ? "DefaultToken" : keys[k];
				int sub = inKeys.IndexOf(key), at = p;
				if (sub >= 0)
					for (Match s = subs[sub].Match(text.Substring(p, len)); s.Success && s.Length > 0; s = s.NextMatch()) {
						if (p + s.Index > at) list.Add(new Token(key, at, p + s.Index - at, this));
						list.Add(new Token(keys[sub], p + s.Index, s.Length, this));
						at = p + s.Index + s.Length;
					}
				if (p + len > at) list.Add(new Token(key, at, p + len - at, this));
				p += len;
			}
			return list;
		}
	}

	public class AutoReplaceEntryCollection : List<AutoReplaceEntry> {}

	public class AutoReplaceEntry {
		internal string find, replace;
		public AutoReplaceEntry(string find, string replace) { this.find = find; this.replace = replace; }
	}

	public class Trigger {
		internal char character;
		internal string[] inKeys;
		internal Trigger(string key, char c, string inKeys) { Key = key; character = c; this.inKeys = inKeys.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries); }
		public string Key { get; private set; }
	}

	public class Token {
		internal int start;
		internal Token(string key, int start, int length, SyntaxLanguage language) { Key = key; this.start = start; Length = length; Language = language; }
		public string Key { get; private set; }
		public int Length { get; private set; }
		public SyntaxLanguage Language { get; private set; }
	}

	public class TokenCollection {
		Document doc;
		internal TokenCollection(Document doc) { this.doc = doc; }
		public int IndexOf(int offset) { return doc.TokenIndex(offset); }
	}

	public class TextStream {
		Document doc;
		internal TextStream(Document doc, int position) { this.doc = doc; Position = position; }
		public int Position { get; private set; }
		public Token CurrentToken { get { return doc.TokenAt(Position); } }
		public void GoToPreviousToken() {
			int i = doc.TokenIndex(Position);
			Position = i > 0 ? doc.TokenList[i - 1].start : 0;
		}
	}

	public class TokenStream {
		Document doc;
		internal TokenStream(Document doc, int position) { this.doc = doc; Position = position; }
		public int Position { get; set; }
		public Token ReadReverse() {
			Token t = doc.TokenList[doc.TokenIndex(Position - 1)];
			Position = t.start;
			return t;
		}
	}

	/// <summary>
	/// These parser classes have empty bodies here, so setting a SemanticParser changes nothing.
	/// The library's parsers, by contrast, analyse the document.
	/// </summary>
	public class SemanticParser {}
	public class SemanticCSharpParser : SemanticParser {}
	public class SemanticCssParser : SemanticParser {}
	public class SemanticHtmlParser : SemanticParser {}
	public class SemanticJavaParser : SemanticParser {}
	public class SemanticJScriptParser : SemanticParser {}
	public class SemanticSqlParser : SemanticParser {}
	public class SemanticVBDotNetParser : SemanticParser {}
}
