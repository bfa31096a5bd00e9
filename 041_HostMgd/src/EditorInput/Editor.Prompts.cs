using System;
using System.Globalization;
using Teigha.Geometry;
using HostMgd.Native;
using HostMgd.Runtime;

namespace HostMgd.EditorInput
{
	/// <summary>
	/// The command-line half of the editor: each prompt is written to the host's output and
	/// answered by one line of the host's input (HostConsole.In/Out). The end of input, or an ESC
	/// character, cancels the prompt; an empty line is Enter.
	/// </summary>
	public sealed partial class Editor
	{
		/// <summary>The current UCS: the console host draws in the world coordinate system.</summary>
		public Matrix3d CurrentUserCoordinateSystem { get; set; } = Matrix3d.Identity;

		/// <summary>Sets the current view: the console host shows no view.</summary>
		public void SetCurrentView(Teigha.DatabaseServices.ViewTableRecord value)
		{
		}

		/// <summary>
		/// The console host draws in world coordinates, so the UCS is kept only so that a value set
		/// here reads back.
		/// </summary>
		private enum TypePrompt { promptPoint, promptCorner, promptAngle, promptDistance, promptDouble }

		public void WriteMessage(string message)
		{
			Write(message);
		}

		internal static void Write(string message)
		{
			HostConsole.Out.Write(message);
			// Flushing puts the prompt on screen before ReadLine blocks.
			HostConsole.Out.Flush();
		}

		/// <summary>Writes the prompt on a new line and reads the answer; null when the prompt is cancelled.</summary>
		internal static string ReadLine(string prompt)
		{
			Write("\n" + prompt + ": ");
			string line = HostConsole.In.ReadLine();
			// An ESC anywhere in the line cancels the prompt, not only an ESC at its start.
			if (line == null || line.IndexOf('\u001b') >= 0)
				return null;
			return line.Trim();
		}

		/// <summary>Writes the prompt with its keywords and default and reads the answer; null when the prompt is cancelled.</summary>
		internal static string ReadAnswer(PromptOptions options)
		{
			string prompt = options.FormatPrompt();
			// A "[%s]" placeholder takes the keyword list in place. Otherwise the list is appended
			// only when the prompt shows no '[' of its own.
			if (prompt.Contains("[%s]"))
				prompt = prompt.Replace("[%s]", options.Keywords.GetDisplayString(true));
			else if (options.AppendKeywordsToMessage && options.Keywords.Count > 0 && prompt.IndexOf('[') < 0)
				prompt += " " + options.Keywords.GetDisplayString(true);
			return ReadLine(prompt);
		}

		/// <summary>Global name of the enabled keyword the answer names (whole name or a unique prefix of the local name), else null.</summary>
		internal static string MatchKeyword(KeywordCollection keywords, string answer)
		{
			if (answer.Length == 0)
				return null;
			string found = null;
			foreach (Keyword k in keywords)
			{
				if (!k.Enabled)
					continue;
				// An exact global or local name, or the global name after leading underscores,
				// returns at once, even after an ambiguous prefix was seen earlier in the loop.
				if (string.Equals(answer, k.GlobalName, StringComparison.OrdinalIgnoreCase) || string.Equals(answer, k.LocalName, StringComparison.OrdinalIgnoreCase)
					|| string.Equals(answer.TrimStart('_'), k.GlobalName, StringComparison.OrdinalIgnoreCase))
					return k.GlobalName;
				if (k.LocalName.StartsWith(answer, StringComparison.OrdinalIgnoreCase))
					found = found == null ? k.GlobalName : "";
			}
			return string.IsNullOrEmpty(found) ? null : found;
		}

		private static PromptStatus Cancelled(PromptOptions options, string answer, out string keyword)
		{
			// A null answer is Cancel, a matching keyword is Keyword, and anything else is OK,
			// including an empty line. Keywords are matched before the caller parses, so a keyword
			// wins over a number or a point.
			keyword = answer == null ? null : MatchKeyword(options.Keywords, answer);
			return answer == null ? PromptStatus.Cancel : keyword != null ? PromptStatus.Keyword : PromptStatus.OK;
		}

		/// <summary>Reads "x,y[,z]", or "@dx,dy[,dz]" from the base point.</summary>
		internal static bool TryParsePoint(string answer, Point3d basePoint, out Point3d point)
		{
			bool relative = answer.StartsWith("@");
			string[] parts = answer.TrimStart('@').Split(',');
			double[] xyz = new double[3];
			bool ok = parts.Length == 2 || parts.Length == 3;
			for (int i = 0; ok && i < parts.Length; i++)
				ok = double.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out xyz[i]);
			// The point is built from whatever parsed before a failure, so callers must check the
			// return value, not the point. "1,2" gives z 0, and "@1,2" from (5,5,5) gives (6,7,5).
			point = new Point3d(xyz[0], xyz[1], xyz[2]);
			if (relative)
				point = new Point3d(basePoint.X + point.X, basePoint.Y + point.Y, basePoint.Z + point.Z);
			return ok;
		}

		internal PromptPointResult GetPointSelf(PromptCornerOptions options)
		{
			return ReadPoint(options, options.BasePoint);
		}

		/// <summary>The console drag: the selection is not shown moving; the answer is the drag's final point.</summary>
		public PromptPointResult Drag(PromptDragOptions options)
		{
			// With the origin as base, "@dx,dy" gives the same point as "dx,dy".
			return ReadPoint(options, new Point3d());
		}

		private PromptPointResult ReadPoint(PromptEditorOptions options, Point3d basePoint)
		{
			for (;;)
			{
				string answer = ReadAnswer(options);
				PromptStatus status = Cancelled(options, answer, out string keyword);
				if (status != PromptStatus.OK)
					return new PromptPointResult(status, keyword ?? "", new Point3d());
				// The order matters: cancel and keywords come first, then Enter as None, then
				// coordinates, then arbitrary text. Enter without AllowNone fails to parse and is
				// asked again.
				if (answer.Length == 0 && options.AllowNone)
					return new PromptPointResult(PromptStatus.None, "", new Point3d());
				if (TryParsePoint(answer, basePoint, out Point3d p))
					return new PromptPointResult(PromptStatus.OK, "", p);
				if (options.AllowArbitraryInput && answer.Length > 0)
					return new PromptPointResult(PromptStatus.Keyword, answer, new Point3d());
				WriteMessage("Требуется точка или ключевое слово.");
			}
		}

		/// <summary>Hooks the native input-context reactor for one event flag; the first flag creates the reactor.</summary>
		private void addInputContextEvent(long flag)
		{
			if (m_contextReactor == IntPtr.Zero)
				m_contextReactor = HostToolkitPINVOKE.new_SelfTransferContextReactor(m_document, this);
			HostToolkitPINVOKE.SelfTransferContextReactor_add(m_contextReactor, flag);
			// Keeps this editor reachable until the native calls it was handed to have returned.
			GC.KeepAlive(this);
		}

		public PromptResult GetString(PromptStringOptions options)
		{
			string answer = ReadAnswer(options);
			if (answer == null)
				return new PromptResult(PromptStatus.Cancel, "");
			string keyword = MatchKeyword(options.Keywords, answer);
			if (keyword != null)
				return new PromptResult(PromptStatus.Keyword, keyword);
			// The keyword check runs before the default, so a keyword never yields DefaultValue.
			// Without AllowSpaces only the first word is kept: "ab cd" gives "ab". An empty line
			// with no default is OK with "".
			if (answer.Length == 0 && options.UseDefaultValue)
				answer = options.DefaultValue;
			else if (!options.AllowSpaces && answer.IndexOf(' ') >= 0)
				answer = answer.Substring(0, answer.IndexOf(' '));
			return new PromptResult(PromptStatus.OK, answer);
		}

		public PromptResult GetKeywords(PromptKeywordOptions options)
		{
			for (;;)
			{
				string answer = ReadAnswer(options);
				if (answer == null)
					return new PromptResult(PromptStatus.Cancel, "");
				if (answer.Length == 0)
				{
					// The keywords' default is preferred over None. Enter with neither is asked
					// again, because an empty answer matches no keyword.
					if (options.Keywords.Default.Length > 0)
						return new PromptResult(PromptStatus.OK, options.Keywords.Default);
					if (options.AllowNone)
						return new PromptResult(PromptStatus.None, "");
				}
				string keyword = MatchKeyword(options.Keywords, answer);
				if (keyword != null)
					return new PromptResult(PromptStatus.OK, keyword);
				if (options.AllowArbitraryInput && answer.Length > 0)
					return new PromptResult(PromptStatus.OK, answer);
				WriteMessage("Неверный выбор ключевого слова.");
			}
		}

		public PromptIntegerResult GetInteger(PromptIntegerOptions options)
		{
			for (;;)
			{
				string answer = ReadAnswer(options);
				PromptStatus status = Cancelled(options, answer, out string keyword);
				if (status != PromptStatus.OK)
					return new PromptIntegerResult(status, keyword ?? "", 0);
				if (answer.Length == 0 && options.UseDefaultValue)
					return new PromptIntegerResult(PromptStatus.OK, "", options.DefaultValue);
				int value = 0;
				bool none = answer.Length == 0;
				// Enter skips parsing, so value stays 0 for None. Answers the check rejects, and
				// non-numbers without arbitrary input, are asked again with no message.
				if ((none || int.TryParse(answer, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
					&& IsIntegerInputCorrect(none ? ResultNone : ResultOK, options, value))
					return new PromptIntegerResult(none ? PromptStatus.None : PromptStatus.OK, "", value);
				if (!none && options.AllowArbitraryInput)
					return new PromptIntegerResult(PromptStatus.Keyword, answer, 0);
			}
		}

		public PromptDoubleResult GetDouble(PromptDoubleOptions options)
		{
			return GetReal(options, options.UseDefaultValue, options.AllowArbitraryInput,
				s => double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture));
		}

		public PromptDoubleResult GetDistance(PromptDistanceOptions options)
		{
			return GetReal(options, options.UseDefaultValue, options.AllowArbitraryInput,
				s => Converter.StringToDistance(s, DistanceUnitFormat.Current));
		}

		public PromptDoubleResult GetAngle(PromptAngleOptions options)
		{
			// The parsed answer is in radians.
			return GetReal(options, options.UseDefaultValue, options.AllowArbitraryInput,
				s => Converter.StringToAngle(s, AngularUnitFormat.Current));
		}

		private PromptDoubleResult GetReal(PromptOptions options, bool useDefault, bool arbitrary, Func<string, double> parse)
		{
			for (;;)
			{
				string answer = ReadAnswer(options);
				PromptStatus status = Cancelled(options, answer, out string keyword);
				if (status != PromptStatus.OK)
					return new PromptDoubleResult(status, keyword ?? "", 0.0);
				if (answer.Length == 0 && useDefault)
					return new PromptDoubleResult(PromptStatus.OK, "", (double)options.DefaultValueWorker);
				bool none = answer.Length == 0;
				double value = 0.0;
				try
				{
					if (!none)
						value = parse(answer);
				}
				catch (Exception)
				{
					if (arbitrary)
						return new PromptDoubleResult(PromptStatus.Keyword, answer, 0.0);
					WriteMessage("Требуется численное значение.");
					continue;
				}
				// A value or a None that the check rejects is asked again with no message.
				if (IsDoubleInputCorrect(none ? ResultNone : ResultOK, options, value))
					return new PromptDoubleResult(none ? PromptStatus.None : PromptStatus.OK, "", value);
			}
		}
	}
}
