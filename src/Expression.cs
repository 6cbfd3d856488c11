/*
 * Parses expression text once, when Function is set, into a tree of Node objects, then evaluates
 * that tree on demand against values bound by name. The setter tokenizes the text and parses it by
 * recursive descent: ParseBinary works from the loosest precedence level to the tightest, and
 * ParseUnary handles prefixes, brackets, numbers and names, recording each name it meets. Evaluate
 * walks the tree and looks up names in the bound values, so every name it reaches must be bound
 * before EvaluateB or EvaluateD. Values can be rebound between calls without parsing again.
 */
using System;
using System.Collections;
using System.Globalization;

namespace Zalbetia
{
	/// <summary>
	/// Parses and evaluates the expression text of criteria, pass rules, prefilters and
	/// functions, e.g. "(rank) &amp;&amp; (numPass >= 1)" or "( numPass / 3 ) * ( 1 - info )".
	/// Operators follow C precedence: || &amp;&amp;, == !=, &lt; &lt;= &gt; &gt;=, + -, * /, unary - + !.
	/// Arithmetic is double; a variable has the type (double or bool) it was bound with.
	/// </summary>
	public class Expression
	{
		/// <summary>
		/// One parsed node: a constant (Value), a variable (Name) or an operator (Op) over
		/// Left and, for binary operators, Right.
		/// </summary>
		private class Node
		{
			/// <summary>
			/// Set only on operator nodes. Binary operators keep their token, and unary ones get a
			/// "u" prefix (for example "u-") so Evaluate can tell them apart from binary "-".
			/// </summary>
			public string Op;
			public string Name;
			/// <summary>
			/// A boxed double, set only on constant nodes; a non-null Value is what marks a node as
			/// a constant.
			/// </summary>
			public object Value;
			public Node Left;
			public Node Right;
		}

		private string function;
		private Node root;
		private ArrayList variables = new ArrayList();
		/// <summary>
		/// Bindings by name, each a boxed double or bool; the AddSetVariable overload used decides
		/// the variable's type.
		/// </summary>
		private Hashtable values = new Hashtable();
		private ArrayList tokens;
		private int pos;

		public Expression()
		{
		}

		public Expression(string function)
		{
			this.Function = function;
		}

		/// <summary>
		/// The expression text. Setting it parses it; text that does not parse throws.
		/// </summary>
		public string Function
		{
			get { return function; }
			set
			{
				function = value;
				// Names from the old text are dropped, but bindings in values stay, so a name that
				// reappears keeps its value.
				variables.Clear();
				tokens = Tokenize(value);
				pos = 0;
				root = ParseBinary(0);
				// ParseBinary stops at the first token it cannot use, so any leftover token means
				// the text is invalid; for "a b" it stops before "b".
				if (pos < tokens.Count)
					throw new Exception("Unexpected '" + tokens[pos] + "' in expression: " + value);
			}
		}

		/// <summary>
		/// The distinct variable names, in order of first appearance.
		/// </summary>
		public ArrayList GetFunctionVariables()
		{
			return new ArrayList(variables);
		}

		public void AddSetVariable(string name, double value)
		{
			values[name] = value;
		}

		public void AddSetVariable(string name, bool value)
		{
			values[name] = value;
		}

		public bool EvaluateB()
		{
			return AsBool(Evaluate(root));
		}

		public double EvaluateD()
		{
			return AsDouble(Evaluate(root));
		}

		/// <summary>
		/// These are tried before single characters, so "&lt;=" is one token, not "&lt;" then "=";
		/// a lone "=", "&amp;" or "|" matches nothing and throws.
		/// </summary>
		private static readonly string[] twoCharOps = new string[] { "||", "&&", "==", "!=", "<=", ">=" };

		private static ArrayList Tokenize(string text)
		{
			ArrayList result = new ArrayList();
			int i = 0;
			while (i < text.Length)
			{
				char c = text[i];
				int start = i;
				if (Char.IsWhiteSpace(c))
				{
					i++;
					continue;
				}
				if (Char.IsDigit(c) || c == '.')
				{
					while (i < text.Length && (Char.IsDigit(text[i]) || text[i] == '.'))
						i++;
					if (i < text.Length && (text[i] == 'E' || text[i] == 'e'))
					{
						i++;
						if (i < text.Length && (text[i] == '+' || text[i] == '-'))
							i++;
						while (i < text.Length && Char.IsDigit(text[i]))
							i++;
					}
				}
				else if (Char.IsLetter(c) || c == '_')
				{
					while (i < text.Length && (Char.IsLetterOrDigit(text[i]) || text[i] == '_'))
						i++;
				}
				else if (i + 1 < text.Length && Array.IndexOf(twoCharOps, text.Substring(i, 2)) >= 0)
				{
					i += 2;
				}
				else if ("<>+-*/!()".IndexOf(c) >= 0)
				{
					i++;
				}
				else
				{
					throw new Exception("Unexpected character '" + c + "' in expression: " + text);
				}
				result.Add(text.Substring(start, i - start));
			}
			return result;
		}

		/// <summary>
		/// Binary operators by precedence level, loosest first.
		/// </summary>
		private static readonly string[][] levels = new string[][] {
			new string[] { "||" },
			new string[] { "&&" },
			new string[] { "==", "!=" },
			new string[] { "<", "<=", ">", ">=" },
			new string[] { "+", "-" },
			new string[] { "*", "/" } };

		private string Peek()
		{
			return pos < tokens.Count ? (string)tokens[pos] : null;
		}

		/// <summary>
		/// Each level parses its operands at the next tighter level and then loops, so operators of
		/// one level group to the left: "8 - 2 - 1" becomes (8 - 2) - 1 = 5.
		/// </summary>
		private Node ParseBinary(int level)
		{
			if (level == levels.Length)
				return ParseUnary();
			Node left = ParseBinary(level + 1);
			while (Array.IndexOf(levels[level], Peek()) >= 0)
			{
				Node n = new Node();
				n.Op = (string)tokens[pos++];
				n.Left = left;
				n.Right = ParseBinary(level + 1);
				left = n;
			}
			return left;
		}

		private Node ParseUnary()
		{
			string t = Peek();
			if (t == null)
				throw new Exception("Unexpected end of expression: " + function);
			pos++;
			Node n = new Node();
			if (t == "-" || t == "+" || t == "!")
			{
				n.Op = "u" + t;
				n.Left = ParseUnary();
			}
			else if (t == "(")
			{
				// A bracketed part restarts at the loosest level and its inner node is returned as
				// is.
				n = ParseBinary(0);
				if (Peek() != ")")
					throw new Exception("Missing ')' in expression: " + function);
				pos++;
			}
			else if (Char.IsDigit(t[0]) || t[0] == '.')
			{
				n.Value = Double.Parse(t, NumberStyles.Float, CultureInfo.InvariantCulture);
			}
			else if (Char.IsLetter(t[0]) || t[0] == '_')
			{
				n.Name = t;
				if (!variables.Contains(t))
					variables.Add(t);
			}
			else
			{
				throw new Exception("Unexpected '" + t + "' in expression: " + function);
			}
			return n;
		}

		private object Evaluate(Node n)
		{
			if (n.Value != null)
				return n.Value;
			if (n.Name != null)
			{
				if (!values.ContainsKey(n.Name))
					throw new Exception("Variable " + n.Name + " has no value in expression: " + function);
				return values[n.Name];
			}
			object a = Evaluate(n.Left);
			switch (n.Op)
			{
				case "u-": return -AsDouble(a);
				case "u+": return AsDouble(a);
				case "u!": return !AsBool(a);
				// The right side is evaluated only when the left does not decide the result, so an
				// unbound variable there raises no error when it is skipped.
				case "&&": return AsBool(a) && AsBool(Evaluate(n.Right));
				case "||": return AsBool(a) || AsBool(Evaluate(n.Right));
			}
			object b = Evaluate(n.Right);
			if (n.Op == "==" || n.Op == "!=")
			{
				// Both sides must have the same type, so "flag == 1" throws instead of comparing.
				if (a.GetType() != b.GetType())
					throw new Exception("Cannot compare a number with a boolean in expression: " + function);
				// double == double keeps IEEE rules, so NaN equals nothing.
				bool equal = a is bool ? (bool)a == (bool)b : (double)a == (double)b;
				return n.Op == "==" ? equal : !equal;
			}
			double x = AsDouble(a);
			double y = AsDouble(b);
			switch (n.Op)
			{
				case "<": return x < y;
				case "<=": return x <= y;
				case ">": return x > y;
				case ">=": return x >= y;
				case "+": return x + y;
				case "-": return x - y;
				case "*": return x * y;
				// Only "/" is left here; double division by zero gives infinity or NaN, not an
				// exception. For example, (numPass / 3) * (1 - info) with numPass 2 and info 0.25
				// gives 0.5.
				default: return x / y;
			}
		}

		private double AsDouble(object o)
		{
			if (!(o is double))
				throw new Exception("A number is needed where a boolean stands in expression: " + function);
			return (double)o;
		}

		private bool AsBool(object o)
		{
			if (!(o is bool))
				throw new Exception("A boolean is needed where a number stands in expression: " + function);
			return (bool)o;
		}
	}
}
