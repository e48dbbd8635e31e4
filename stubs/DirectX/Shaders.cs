// Part of the Managed DirectX 1.1 stand-in (a renderer): D3DX shader loading; the source is preprocessed and its top-level constants described, no code is generated.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Microsoft.DirectX.Direct3D
{
	[Flags] public enum ShaderFlags { }
	public enum ParameterClass { Scalar = 0, Vector = 1, MatrixRows = 2, MatrixColumns = 3, Object = 4 }
	public enum ParameterType { Bool = 1, Int = 2, Float = 3, Texture1D = 6, Texture2D = 7, Texture3D = 8, TextureCube = 9, Sampler = 10, Sampler1D = 11, Sampler2D = 12, Sampler3D = 13, SamplerCube = 14 }

	public struct Macro
	{
		public string Name, Definition;
	}

	public class Include { }

	public sealed class EffectHandle
	{
		internal readonly string Name;
		EffectHandle(string name) { Name = name; }
		public static EffectHandle FromString(string name) { return new EffectHandle(name); }
	}

	public struct ConstantDescription
	{
		internal string Name;
		internal char RegisterSet;
		internal int RegisterCount;
		public ParameterClass Class { get; set; }
		public ParameterType ParameterType { get; set; }
		public int Rows { get; set; }
		public int Columns { get; set; }
		public int Elements { get; internal set; }
		public int RegisterIndex { get; internal set; }
	}

	public sealed class ConstantTable
	{
		readonly List<ConstantDescription> constants;
		internal ConstantTable(List<ConstantDescription> constants) { this.constants = constants; }

		// A handle names a constant, or one element of an array constant as "name[i]".
		ConstantDescription Find(EffectHandle handle)
		{
			string name = handle.Name ?? "";
			Match m = Regex.Match(name, @"^(\w+)\[(\d+)\]$");
			string baseName = m.Success ? m.Groups[1].Value : name;
			foreach (ConstantDescription c in constants)
			{
				if (c.Name != baseName) continue;
				if (!m.Success) return c;
				int i = int.Parse(m.Groups[2].Value);
				if (i >= c.Elements) break;
				ConstantDescription e = c;
				e.RegisterCount = c.RegisterCount / c.Elements;
				e.RegisterIndex = c.RegisterIndex + i * e.RegisterCount;
				e.Elements = 1;
				return e;
			}
			throw new DirectXException("Error in the application: no constant '" + name + "' in the constant table");
		}

		public ConstantDescription[] GetConstantDescription(EffectHandle constant, int numberConstants)
		{
			// The numberConstants argument is ignored in this stub and exactly one description is
			// always returned, whereas D3DX can return more than one for a constant that is bound
			// in several register sets.
			return new[] { Find(constant) };
		}

		// Setting values drives the device only; the handle must still name a constant.
		public void SetDefaults(Device device) { }
		public void SetValue(Device device, EffectHandle effectHandle, ColorValue value) { Find(effectHandle); }
		public void SetValue(Device device, EffectHandle effectHandle, Matrix value) { Find(effectHandle); }
		public void SetValue(Device device, EffectHandle effectHandle, Vector4 value) { Find(effectHandle); }
		public void SetValue(Device device, EffectHandle effectHandle, bool[] value) { Find(effectHandle); }
		public void SetValue(Device device, EffectHandle effectHandle, float value) { Find(effectHandle); }
	}

	public sealed class ShaderLoader
	{
		/// <summary>
		/// The device is ignored in this stub and the profile is fixed; D3DX returns the highest
		/// profile the device supports.
		/// </summary>
		public static string GetVertexShaderProfile(Device device) { return "vs_2_0"; }
		/// <summary>
		/// The pixel profile is fixed here too, with the device ignored.
		/// </summary>
		public static string GetPixelShaderProfile(Device device) { return "ps_2_0"; }

		// HLSL: the entry point must be defined; the returned stream holds the preprocessed source.
		public static GraphicsStream CompileShaderFromFile(string file, string function, Macro[] defines, Include includeFile,
			string profile, ShaderFlags flags, out string compilationErrors, out ConstantTable constantTable)
		{
			constantTable = null;
			// The includeFile and flags arguments are ignored in this stub; D3DX opens #include
			// files through a given Include handler, while here they are looked up beside the
			// including file and then in the working directory.
			string text = Preprocessor.Run(file, null, defines, out compilationErrors);
			if (text == null) return null;
			if (profile == null || !Regex.IsMatch(profile, @"^(vs|ps)_[1-3]_(\d|x|sw|a|b)$"))
			{
				compilationErrors = file + ": error X3539: invalid target profile '" + profile + "'\n";
				return null;
			}
			List<string> functions = new List<string>();
			List<ConstantDescription> constants = Declarations.Parse(text, functions);
			if (!functions.Contains(function))
			{
				compilationErrors = file + ": error X3501: '" + function + "': entrypoint not found\n";
				return null;
			}
			constantTable = new ConstantTable(constants);
			return Code(text);
		}

		// Assembly: the source must start with a version instruction.
		public static GraphicsStream FromFile(string file, Macro[] defines, Include includeFile, ShaderFlags flags, out string errors)
		{
			return Assemble(file, null, defines, out errors);
		}
		public static GraphicsStream FromString(string source, Macro[] defines, Include includeFile, ShaderFlags flags, out string errors)
		{
			return Assemble("(memory)", source, defines, out errors);
		}

		static GraphicsStream Assemble(string file, string source, Macro[] defines, out string errors)
		{
			string text = Preprocessor.Run(file, source, defines, out errors);
			if (text == null) return null;
			Match m = Regex.Match(text, @"^\s*(\S+)");
			if (!m.Success || !Regex.IsMatch(m.Groups[1].Value, @"^(vs|ps)(_[1-3]_(\d|x|sw|a|b)|\.[1-3]\.\d)$"))
			{
				errors = file + "(1): error X5301: missing or invalid shader version instruction\n";
				return null;
			}
			return Code(text);
		}

		static GraphicsStream Code(string text)
		{
			byte[] b = Encoding.UTF8.GetBytes(text);
			return new GraphicsStream(b, 0, b.Length);
		}
	}

	// The C preprocessor subset shaders use: comments, #define/#undef (object-like macros are
	// expanded), #if/#ifdef/#ifndef/#elif/#else/#endif, #include "file", #error.
	static class Preprocessor
	{
		internal static string Run(string file, string source, Macro[] defines, out string errors)
		{
			errors = null;
			if (source == null)
			{
				if (!File.Exists(file))
				{
					errors = file + ": error X1507: failed to open source file: '" + file + "'\n";
					return null;
				}
				source = File.ReadAllText(file);
			}
			Dictionary<string, string> macros = new Dictionary<string, string>();
			if (defines != null)
				foreach (Macro d in defines)
					if (d.Name != null) macros[d.Name] = d.Definition ?? "";
			StringBuilder output = new StringBuilder();
			string error = Process(file, source, macros, output, 0);
			if (error != null) { errors = error + "\n"; return null; }
			return output.ToString();
		}

		static string Process(string file, string source, Dictionary<string, string> macros, StringBuilder output, int nesting)
		{
			// Comments go first; newlines inside block comments are kept so line numbers stay right.
			source = Regex.Replace(source, @"/\*.*?\*/|//[^\n]*", m => Regex.Replace(m.Value, @"[^\n]", ""), RegexOptions.Singleline);
			string[] lines = source.Replace("\r", "").Split('\n');
			// Each open #if: is its branch active, has any branch been taken, was the enclosing block active.
			Stack<bool[]> conds = new Stack<bool[]>();
			bool active = true;
			for (int n = 0; n < lines.Length; n++)
			{
				string where = file + "(" + (n + 1) + "): ";
				Match d = Regex.Match(lines[n], @"^\s*#\s*(\w+)\s*(.*?)\s*$");
				if (!d.Success)
				{
					if (active) output.Append(Expand(lines[n], macros, 0));
					output.Append('\n');
					continue;
				}
				output.Append('\n');
				string arg = d.Groups[2].Value;
				switch (d.Groups[1].Value)
				{
					case "ifdef":
					case "ifndef":
					case "if":
						bool cond = active && (d.Groups[1].Value == "if" ? Evaluate(arg, macros) != 0
							: macros.ContainsKey(arg) == (d.Groups[1].Value == "ifdef"));
						conds.Push(new[] { cond, cond, active });
						active = cond;
						continue;
					case "elif":
					case "else":
						if (conds.Count == 0) return where + "error X1004: unexpected #" + d.Groups[1].Value;
						bool[] c = conds.Peek();
						active = c[2] && !c[1] && (d.Groups[1].Value == "else" || Evaluate(arg, macros) != 0);
						c[1] |= active;
						continue;
					case "endif":
						if (conds.Count == 0) return where + "error X1004: unexpected #endif";
						active = conds.Pop()[2];
						continue;
				}
				if (!active) continue;
				switch (d.Groups[1].Value)
				{
					case "define":
						Match m = Regex.Match(arg, @"^(\w+)(\([^)]*\))?\s*(.*)$");
						if (m.Success) macros[m.Groups[1].Value] = m.Groups[2].Success ? null : m.Groups[3].Value;
						break;
					case "undef":
						macros.Remove(arg);
						break;
					case "error":
						return where + "error X1003: #error " + arg;
					case "include":
						string name = arg.Trim('"', '<', '>');
						string path = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(file)), name);
						if (!File.Exists(path)) path = name;
						if (!File.Exists(path) || nesting > 16) return where + "error X1507: failed to open source file: '" + name + "'";
						string error = Process(path, File.ReadAllText(path), macros, output, nesting + 1);
						if (error != null) return error;
						break;
				}
			}
			return conds.Count != 0 ? file + ": error X1004: missing #endif" : null;
		}

		// Replaces object-like macros by their definitions (function-like ones are left as written).
		internal static string Expand(string text, Dictionary<string, string> macros, int depth)
		{
			if (depth > 32) return text;
			return Regex.Replace(text, @"\b[A-Za-z_]\w*\b", m =>
			{
				string v;
				return macros.TryGetValue(m.Value, out v) && v != null ? Expand(v, macros, depth + 1) : m.Value;
			});
		}

		// Integer #if expressions: defined, macros, ! ~ unary -, * / %, + -, comparisons, && ||.
		static long Evaluate(string expr, Dictionary<string, string> macros)
		{
			expr = Regex.Replace(expr, @"\bdefined\s*(\(\s*(\w+)\s*\)|(\w+))",
				m => macros.ContainsKey(m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value) ? "1" : "0");
			expr = Regex.Replace(Expand(expr, macros, 0), @"\b[A-Za-z_]\w*\b", "0");
			MatchCollection tokens = Regex.Matches(expr, @"\d+|&&|\|\||==|!=|<=|>=|\S");
			int pos = 0;
			return Binary(tokens, ref pos, 0);
		}

		static readonly string[][] levels = {
			new[] { "||" }, new[] { "&&" }, new[] { "==", "!=" }, new[] { "<", ">", "<=", ">=" }, new[] { "+", "-" }, new[] { "*", "/", "%" } };

		static long Binary(MatchCollection t, ref int pos, int level)
		{
			if (level == levels.Length) return Unary(t, ref pos);
			long a = Binary(t, ref pos, level + 1);
			while (pos < t.Count && Array.IndexOf(levels[level], t[pos].Value) >= 0)
			{
				string op = t[pos++].Value;
				long b = Binary(t, ref pos, level + 1);
				switch (op)
				{
					case "||": a = (a != 0 || b != 0) ? 1 : 0; break;
					case "&&": a = (a != 0 && b != 0) ? 1 : 0; break;
					case "==": a = a == b ? 1 : 0; break;
					case "!=": a = a != b ? 1 : 0; break;
					case "<": a = a < b ? 1 : 0; break;
					case ">": a = a > b ? 1 : 0; break;
					case "<=": a = a <= b ? 1 : 0; break;
					case ">=": a = a >= b ? 1 : 0; break;
					case "+": a += b; break;
					case "-": a -= b; break;
					case "*": a *= b; break;
					case "/": a = b == 0 ? 0 : a / b; break;
					default: a = b == 0 ? 0 : a % b; break;
				}
			}
			return a;
		}

		static long Unary(MatchCollection t, ref int pos)
		{
			if (pos >= t.Count) return 0;
			string s = t[pos++].Value;
			if (s == "!") return Unary(t, ref pos) == 0 ? 1 : 0;
			if (s == "-") return -Unary(t, ref pos);
			if (s == "~") return ~Unary(t, ref pos);
			if (s == "(")
			{
				long v = Binary(t, ref pos, 0);
				if (pos < t.Count && t[pos].Value == ")") pos++;
				return v;
			}
			long n;
			return long.TryParse(s, out n) ? n : 0;
		}
	}

	// Finds the top-level functions and uniform constants of preprocessed HLSL and lays the
	// constants out in registers: c for float and int, b for bool, s for samplers; explicit
	// register(xN) bindings are kept, the others fill the free registers in declaration order.
	static class Declarations
	{
		internal static List<ConstantDescription> Parse(string text, List<string> functions)
		{
			List<string> statements = new List<string>();
			StringBuilder stmt = new StringBuilder();
			int depth = 0;
			foreach (char ch in text)
			{
				if (ch == '{')
				{
					// A '(' before any ':' or '=' makes this a function body; its name is the word before it.
					Match f = Regex.Match(stmt.ToString(), @"^[^=:(]*?(\w+)\s*\(");
					if (depth++ == 0 && f.Success)
					{
						functions.Add(f.Groups[1].Value);
						stmt.Length = 0;
					}
				}
				else if (ch == '}') depth--;
				else if (depth > 0) continue;
				else if (ch == ';') { statements.Add(stmt.ToString()); stmt.Length = 0; }
				else stmt.Append(ch);
			}

			List<ConstantDescription> list = new List<ConstantDescription>();
			List<int> explicitRegister = new List<int>();
			foreach (string s in statements)
				Declare(s, list, explicitRegister);

			Dictionary<char, List<bool>> used = new Dictionary<char, List<bool>>();
			for (int pass = 0; pass < 2; pass++)
				for (int i = 0; i < list.Count; i++)
				{
					if ((explicitRegister[i] >= 0) != (pass == 0)) continue;
					ConstantDescription c = list[i];
					List<bool> u;
					if (!used.TryGetValue(c.RegisterSet, out u)) used[c.RegisterSet] = u = new List<bool>();
					int r = explicitRegister[i];
					if (r < 0)
						for (r = 0; !Free(u, r, c.RegisterCount); r++) { }
					while (u.Count < r + c.RegisterCount) u.Add(false);
					for (int k = 0; k < c.RegisterCount; k++) u[r + k] = true;
					c.RegisterIndex = r;
					list[i] = c;
				}
			return list;
		}

		static bool Free(List<bool> used, int start, int count)
		{
			for (int k = start; k < start + count && k < used.Count; k++)
				if (used[k]) return false;
			return true;
		}

		static void Declare(string statement, List<ConstantDescription> list, List<int> explicitRegister)
		{
			// Split the declarators at commas outside parentheses.
			List<string> parts = new List<string>();
			int parens = 0, from = 0;
			for (int i = 0; i < statement.Length; i++)
			{
				if (statement[i] == '(') parens++;
				else if (statement[i] == ')') parens--;
				else if (statement[i] == ',' && parens == 0) { parts.Add(statement.Substring(from, i - from)); from = i + 1; }
			}
			parts.Add(statement.Substring(from));

			string type = null;
			bool rowMajor = false;
			foreach (string part in parts)
			{
				string decl = part.Split('=')[0];
				Match reg = Regex.Match(decl, @":\s*register\s*\(\s*([bcsi])(\d+)\s*\)");
				decl = decl.Split(':')[0];
				if (decl.Contains("(")) return;
				List<string> words = new List<string>(decl.Split(new[] { ' ', '\t', '\n' }, StringSplitOptions.RemoveEmptyEntries));
				if (type == null)
				{
					if (words.Contains("static") || words.Contains("struct") || words.Contains("typedef")) return;
					rowMajor = words.Contains("row_major");
					words.RemoveAll(w => w == "uniform" || w == "extern" || w == "shared" || w == "const" || w == "volatile" || w == "row_major" || w == "column_major");
					if (words.Count < 2) return;
					type = words[0];
					words.RemoveAt(0);
				}
				Match name = Regex.Match(string.Join(" ", words), @"^([A-Za-z_]\w*)\s*(?:\[\s*(\d+)\s*\])?\s*$");
				if (!name.Success) return;

				ConstantDescription c = new ConstantDescription();
				c.Name = name.Groups[1].Value;
				c.Elements = name.Groups[2].Success ? int.Parse(name.Groups[2].Value) : 1;
				if (!Describe(type, rowMajor, ref c)) return;
				list.Add(c);
				explicitRegister.Add(reg.Success && reg.Groups[1].Value[0] == c.RegisterSet ? int.Parse(reg.Groups[2].Value) : -1);
			}
		}

		static bool Describe(string type, bool rowMajor, ref ConstantDescription c)
		{
			Match m = Regex.Match(type, @"^(bool|int|half|float|double)([1-4])?(?:x([1-4]))?$");
			if (m.Success)
			{
				string t = m.Groups[1].Value;
				c.ParameterType = t == "bool" ? ParameterType.Bool : t == "int" ? ParameterType.Int : ParameterType.Float;
				c.RegisterSet = t == "bool" ? 'b' : 'c';
				c.Rows = m.Groups[3].Success ? int.Parse(m.Groups[2].Value) : 1;
				c.Columns = m.Groups[3].Success ? int.Parse(m.Groups[3].Value) : m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 1;
				c.Class = m.Groups[3].Success ? (rowMajor ? ParameterClass.MatrixRows : ParameterClass.MatrixColumns)
					: m.Groups[2].Success ? ParameterClass.Vector : ParameterClass.Scalar;
				int perElement = c.Class == ParameterClass.MatrixRows ? c.Rows : c.Class == ParameterClass.MatrixColumns ? c.Columns : 1;
				c.RegisterCount = perElement * c.Elements;
				return true;
			}
			switch (type.ToLowerInvariant())
			{
				case "sampler": c.ParameterType = ParameterType.Sampler; break;
				case "sampler1d": c.ParameterType = ParameterType.Sampler1D; break;
				case "sampler2d": c.ParameterType = ParameterType.Sampler2D; break;
				case "sampler3d": c.ParameterType = ParameterType.Sampler3D; break;
				case "samplercube": c.ParameterType = ParameterType.SamplerCube; break;
				default: return false;
			}
			c.Class = ParameterClass.Object;
			c.Rows = c.Columns = 1;
			c.RegisterSet = 's';
			c.RegisterCount = c.Elements;
			return true;
		}
	}
}
