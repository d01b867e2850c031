// Stand-in for the product's native business-analysis library (stubs/BALibraries, see README): runs
// the script of a calculated variable. A script reads variables as [NAME] or GetValue("NAME")
// (Python: !NAME! or getValue("NAME")) and gives its result with ReturnValue(value). JavaScript
// runs in Jint (its last value is the result when ReturnValue is not called), Python in IronPython,
// and VB in a small interpreter of assignments, If ... Then ... Else (one line or a block) and
// ReturnValue whose expressions System.Data's expression evaluator computes, after the functions
// Round, Abs, Int, Fix, Sqr, CDbl and CInt have been worked out.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace BABusinessObjectsLib
{
	internal static class ScriptEvaluator
	{
		private static readonly Regex VariableVB = new Regex(@"\[([^\[\]]+)\]|GetValue\(\s*""([^""]*)""\s*\)", RegexOptions.IgnoreCase);
		private static readonly Regex VariablePython = new Regex(@"!([^!\s]+)!");
		private static readonly Regex FunctionVB = new Regex(@"\b(Round|Abs|Int|Fix|Sqr|CDbl|CInt)\s*\(", RegexOptions.IgnoreCase);
		private static readonly Lazy<Microsoft.Scripting.Hosting.ScriptEngine> Python = new Lazy<Microsoft.Scripting.Hosting.ScriptEngine>(() => IronPython.Hosting.Python.CreateEngine());

		/// <summary>The script's result; getValue gives the value of a variable by name.</summary>
		internal static object Evaluate(string script, string language, Func<string, object> getValue)
		{
			script = (script ?? "").Replace("%tb%", "\t");
			switch ((language ?? "").ToLowerInvariant())
			{
				case "python":
					return RunPython(script, getValue);
				case "javascript":
					return RunJavaScript(script, getValue);
				default:
					return new VBScript(getValue).Run(script);
			}
		}

		private static object RunPython(string script, Func<string, object> getValue)
		{
			object result = null;
			var scope = Python.Value.CreateScope();
			Func<string, object> get = getValue;
			Action<object> set = v => result = v;
			scope.SetVariable("getValue", get);
			scope.SetVariable("GetValue", get);
			scope.SetVariable("returnValue", set);
			scope.SetVariable("ReturnValue", set);
			Python.Value.Execute(VariablePython.Replace(script, m => "getValue(\"" + m.Groups[1].Value + "\")"), scope);
			return result;
		}

		private static object RunJavaScript(string script, Func<string, object> getValue)
		{
			object result = null;
			bool returned = false;
			var engine = new Jint.Engine();
			Func<string, object> get = getValue;
			Action<object> set = v => { result = v; returned = true; };
			engine.SetValue("getValue", get).SetValue("GetValue", get).SetValue("returnValue", set).SetValue("ReturnValue", set);
			object last = engine.Evaluate(VariableVB.Replace(script, m => "getValue(\"" + Name(m) + "\")")).ToObject();
			return returned ? result : last;
		}

		private static string Name(Match match)
		{
			return match.Groups[1].Success ? match.Groups[1].Value : match.Groups[2].Value;
		}

		/// <summary>A value as a literal of System.Data's expressions.</summary>
		private static string Literal(object value)
		{
			if (value == null || value is DBNull)
				return "NULL";
			if (value is string)
				return "'" + ((string)value).Replace("'", "''") + "'";
			if (value is bool)
				return (bool)value ? "true" : "false";
			double number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
			string text = number.ToString("0.0###############", CultureInfo.InvariantCulture);
			return number < 0 ? "(" + text + ")" : text;
		}

		private class VBScript
		{
			private readonly Func<string, object> m_getValue;
			private readonly Dictionary<string, object> m_locals = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
			private object m_result;
			private bool m_returned;

			internal VBScript(Func<string, object> getValue)
			{
				m_getValue = getValue;
			}

			internal object Run(string script)
			{
				List<string> lines = script.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("'") && !l.StartsWith("Rem ", StringComparison.OrdinalIgnoreCase)).ToList();
				Block(lines, 0, lines.Count);
				return m_result;
			}

			/// <summary>Runs lines [from, to); blocks of If ... End If are nested.</summary>
			private void Block(List<string> lines, int from, int to)
			{
				for (int i = from; i < to && !m_returned; i++)
				{
					string line = lines[i];
					Match ifLine = Regex.Match(line, @"^If\s+(.*?)\s+Then\s*(.*)$", RegexOptions.IgnoreCase);
					if (!ifLine.Success)
					{
						Statement(line);
						continue;
					}
					if (ifLine.Groups[2].Value.Length > 0)
					{
						string[] parts = Regex.Split(ifLine.Groups[2].Value, @"\s+Else\s+", RegexOptions.IgnoreCase);
						if (IsTrue(Eval(ifLine.Groups[1].Value)))
							Statement(parts[0]);
						else if (parts.Length > 1)
							Statement(parts[1]);
						continue;
					}
					// A block: find its ElseIf/Else branches and its End If at this depth.
					var branches = new List<KeyValuePair<string, int>> { new KeyValuePair<string, int>(ifLine.Groups[1].Value, i + 1) };
					int depth = 0, end = i + 1;
					for (; end < to; end++)
					{
						string l = lines[end];
						if (Regex.IsMatch(l, @"^If\s+.*\s+Then$", RegexOptions.IgnoreCase))
							depth++;
						else if (Regex.IsMatch(l, @"^End\s+If$", RegexOptions.IgnoreCase))
						{
							if (depth-- == 0)
								break;
						}
						else if (depth == 0)
						{
							Match elseIf = Regex.Match(l, @"^ElseIf\s+(.*?)\s+Then$", RegexOptions.IgnoreCase);
							if (elseIf.Success)
								branches.Add(new KeyValuePair<string, int>(elseIf.Groups[1].Value, end + 1));
							else if (Regex.IsMatch(l, @"^Else$", RegexOptions.IgnoreCase))
								branches.Add(new KeyValuePair<string, int>(null, end + 1));
						}
					}
					for (int b = 0; b < branches.Count; b++)
					{
						if (branches[b].Key == null || IsTrue(Eval(branches[b].Key)))
						{
							Block(lines, branches[b].Value, b + 1 < branches.Count ? branches[b + 1].Value - 1 : end);
							break;
						}
					}
					i = end;
				}
			}

			private void Statement(string statement)
			{
				Match call = Regex.Match(statement, @"^ReturnValue\s*\((.*)\)$", RegexOptions.IgnoreCase);
				Match assignment = Regex.Match(statement, @"^([A-Za-z_]\w*)\s*=\s*(.+)$");
				if (call.Success)
				{
					m_result = Eval(call.Groups[1].Value);
					m_returned = true;
				}
				else if (assignment.Success)
					m_locals[assignment.Groups[1].Value] = Eval(assignment.Groups[2].Value);
				else if (!Regex.IsMatch(statement, @"^Dim\s", RegexOptions.IgnoreCase))
					throw new NotSupportedException("The VB statement \"" + statement + "\" is not supported here.");
			}

			private static bool IsTrue(object value)
			{
				return value is bool ? (bool)value : Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0;
			}

			/// <summary>The value of a VB expression.</summary>
			private object Eval(string expression)
			{
				expression = VariableVB.Replace(expression, m => Literal(m_getValue(Name(m))));
				for (Match function = FunctionVB.Match(expression); function.Success; function = FunctionVB.Match(expression))
				{
					int close = Close(expression, function.Index + function.Length - 1);
					object[] args = SplitArguments(expression.Substring(function.Index + function.Length, close - function.Index - function.Length)).Select(Eval).ToArray();
					expression = expression.Substring(0, function.Index) + Literal(Call(function.Groups[1].Value, args)) + expression.Substring(close + 1);
				}
				var text = new StringBuilder();
				foreach (string token in Regex.Split(expression, "(\"[^\"]*\")"))
				{
					if (token.StartsWith("\""))
						text.Append(Literal(token.Substring(1, token.Length - 2)));
					else
						text.Append(Regex.Replace(token.Replace("&", "+"), @"\b[A-Za-z_]\w*\b", m =>
							m_locals.ContainsKey(m.Value) ? Literal(m_locals[m.Value]) : m.Value.Equals("Mod", StringComparison.OrdinalIgnoreCase) ? "%" : m.Value));
				}
				object result = new DataTable().Compute(text.ToString(), "");
				return result is decimal || result is int || result is long ? Convert.ToDouble(result, CultureInfo.InvariantCulture) : result;
			}

			private static object Call(string name, object[] args)
			{
				double x = Convert.ToDouble(args[0], CultureInfo.InvariantCulture);
				switch (name.ToLowerInvariant())
				{
					case "round":
						return Math.Round(x, args.Length > 1 ? Convert.ToInt32(args[1], CultureInfo.InvariantCulture) : 0, MidpointRounding.ToEven);
					case "abs":
						return Math.Abs(x);
					case "int":
						return Math.Floor(x);
					case "fix":
						return Math.Truncate(x);
					case "sqr":
						return Math.Sqrt(x);
					case "cint":
						return Math.Round(x, MidpointRounding.ToEven);
					default:
						return x;
				}
			}

			/// <summary>The position of the bracket that closes the one at open.</summary>
			private static int Close(string text, int open)
			{
				for (int i = open, depth = 0; i < text.Length; i++)
				{
					if (text[i] == '(')
						depth++;
					else if (text[i] == ')' && --depth == 0)
						return i;
				}
				throw new FormatException("Unbalanced brackets in \"" + text + "\".");
			}

			private static IEnumerable<string> SplitArguments(string text)
			{
				int depth = 0, start = 0;
				for (int i = 0; i < text.Length; i++)
				{
					if (text[i] == '(')
						depth++;
					else if (text[i] == ')')
						depth--;
					else if (text[i] == ',' && depth == 0)
					{
						yield return text.Substring(start, i - start);
						start = i + 1;
					}
				}
				yield return text.Substring(start);
			}
		}
	}
}
