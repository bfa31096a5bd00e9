/*
 * Singleton that converts between duration text and a number with a TaskDurationType, using
 * per-language unit tables. ParseDurationString accepts either a bare number, taken in the unit of
 * the current chart scale, or number–word pairs whose words are matched against every language's
 * accepted inputs; several pairs are summed through McCalendarHelper into the greatest unit found.
 * GetDurationString goes the other way, choosing singular or plural words for the current
 * culture's language. Norm-unit conversions use the calendar given to SetCalendar.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvira.Wpf.Controls.McGanttChart;
using System.Xml;
using System.Globalization;
using System.Text.RegularExpressions;
using Pelvira.AplicationServices;

namespace Pelvira.Wpf.Controls.McGanttChart
{
	public sealed class ScheduleDurationHelper
	{
		ScheduleDurationHelper()
		{
		}

		private class FoundPattern
		{
			public int Index { get; set; }
			public string Pattern { get; set; }
			public ScheduleDurationUnit Unit { get; set; }
		}

		private class FoundeDuration
		{
			public double Duration { get; set; }
			public TaskDurationType DurationType { get; set; }
		}

		static readonly ScheduleDurationHelper _instance = new ScheduleDurationHelper();
		public static ScheduleDurationHelper Instance
		{
			get
			{
				return _instance;
			}
		}

		/// <summary>
		/// Gates parsing and unit lookup: while false, parsing returns false with its defaults and
		/// formatting returns the number without a unit.
		/// </summary>
		bool _loadResult = false;
		List<ScheduleDurationLanguage> _languages = null;
		Calendar _calendar = null;
		ScaleType _currentScaleChart = ScaleType.Day;

		public bool ParseDurationString(string durationString, out double duration, out TaskDurationType durationType)
		{
			// These defaults of one astro day are what callers receive on every false return.
			duration = 1;
			durationType = TaskDurationType.AstroDay;

			if (!_loadResult)
				return false;

			if (_languages != null)
			{
				durationString = durationString.TrimStart(' ').TrimEnd(' ');

				Regex rgxOnlyValue = new Regex(@"^((?:\d*(.|,))?\d+)$");
				var mOnlyValue = rgxOnlyValue.Match(durationString);
				if (mOnlyValue.Success)
				{
					var dur = GetDuration(mOnlyValue.Value);
					if (dur == null)
						return false;

					duration = dur.Value;
					// A bare number takes its unit from the chart scale set by SetCurrentScale.
					durationType = Task.GetDurationType(_currentScaleChart);
					return true;
				}

				// Matches each word that starts with a non-digit; in "2 d 4 h" it finds "d" and
				// "h", and the text between the previous word and each one ("2 ", " 4 ") is that
				// word's number.
				Regex rgxUnit = new Regex(@"((?!\d)\w)+\b");
				var mMatches = rgxUnit.Matches(durationString);
				List<FoundeDuration> fDurations = new List<FoundeDuration>();

				int startIndex = 0;
				foreach (Match m in mMatches)
				{
					if (!m.Success)
						return false;

					string value = durationString.Substring(startIndex, m.Index - startIndex);
					string pattern = m.Value;

					startIndex = m.Index + m.Length;

					var dur = GetDuration(value);
					var unit = SearchPattern(pattern);
					// One unparsable number or unknown word fails the whole string.
					if(unit == null || dur == null)
						return false;

					fDurations.Add(new FoundeDuration()
					{
						Duration = dur.Value,
						DurationType = unit.DurationType
					});
				}

				// A single pair is returned exactly as typed, without conversion.
				if (fDurations.Count == 1)
				{
					duration = fDurations.FirstOrDefault().Duration;
					durationType = fDurations.FirstOrDefault().DurationType;
					return true;
				}
				else if (fDurations.Count > 1)
				{
					// Norm parts are summed both as norm hours through the calendar and as astro
					// hours; astro parts are summed as astro hours. The greatest unit of each
					// kind, by enum order, becomes the output unit.
					bool hasAstro = false;
					bool hasNorma = false;
					double astroHours = 0;
					double normaHours = 0;
					double unifiedUndefined = 0;
					TaskDurationType maxAstroDurationType = TaskDurationType.AstroSecond;
					TaskDurationType maxNormaDurationType = TaskDurationType.NormaSecond;
					foreach (var fd in fDurations)
					{
						if (Task.IsNormaDurationType(fd.DurationType))
						{
							hasNorma = true;
							normaHours += McCalendarHelper.NormaDurationToNormaHours(_calendar, fd.Duration, fd.DurationType);
							unifiedUndefined += McCalendarHelper.AstroDurationToAstroHours(fd.Duration, fd.DurationType);

							if(maxNormaDurationType < fd.DurationType)
								maxNormaDurationType = fd.DurationType;
						}
						else
						{
							hasAstro = true;
							astroHours += McCalendarHelper.AstroDurationToAstroHours(fd.Duration, fd.DurationType);

							if (maxAstroDurationType < fd.DurationType)
								maxAstroDurationType = fd.DurationType;
						}
					}

					if (hasAstro && hasNorma)
					{
						// When both kinds appear, norm parts count at astro rates and the result
						// is in the greatest astro unit.
						duration = McCalendarHelper.AstroHoursToAstroDuration(astroHours + unifiedUndefined, maxAstroDurationType);
						durationType = maxAstroDurationType;
					}
					else if (hasAstro)
					{
						duration = McCalendarHelper.AstroHoursToAstroDuration(astroHours, maxAstroDurationType);
						durationType = maxAstroDurationType;
					}
					else
					{
						duration = McCalendarHelper.NormaHoursToNormaDuration(_calendar, normaHours, maxNormaDurationType);
						durationType = maxNormaDurationType;
					}

					return true;
				}
			}
			return false;
		}

		public string GetDurationString(double duration, TaskDurationType durationType)
		{
			// Three decimals, then trailing zeros and either separator are stripped: 2.500 becomes
			// "2.5" and 3.000 becomes "3".
			string dur = duration.ToString("F3");
			dur = dur.TrimEnd('0').TrimEnd(',').TrimEnd('.');

			string symbol;
			// Any value within 0.1 of one takes the singular word; 1.05 prints as "1.05" with the
			// singular form.
			if (Math.Abs(duration- 1) < 0.1)
				symbol = GetSingleOutputDurationUnitString(GetLanguageIdFromString(McContext.GetCulture().Name), durationType);
			else
				symbol = GetMultiOutputDurationUnitString(GetLanguageIdFromString(McContext.GetCulture().Name), durationType);

			if(_loadResult)
				return dur + " " + symbol;

			return dur;
		}

		public void SetCalendar(Calendar calendar)
		{
			_calendar = calendar;
		}

		public void SetCurrentScale(ScaleType scaleType)
		{
			_currentScaleChart = scaleType;
		}

		/// <summary>
		/// Commas become dots before an invariant-culture parse, so "2,5" yields 2.5; failure
		/// yields null.
		/// </summary>
		double? GetDuration(string durationString)
		{
			string resultdurationString = durationString.TrimStart(' ').TrimEnd(' ').Replace(',', '.');
			double result;
			if (double.TryParse(resultdurationString, NumberStyles.Number, CultureInfo.InvariantCulture, out result))
				return result;

			return null;
		}

		/// <summary>
		/// Maps a culture name to a LanguageID by its two-letter code; names CultureInfo rejects
		/// fall to LANGUAGE_NONE.
		/// </summary>
		LanguageID GetLanguageIdFromString(string languageString)
		{
			try
			{
				var parts = new CultureInfo(languageString).TwoLetterISOLanguageName;
				switch (parts)
				{
					case "ru":
						return LanguageID.LANGUAGE_RUSSIAN;
					case "en":
						return LanguageID.LANGUAGE_ENGLISH;
					case "es":
						return LanguageID.LANGUAGE_SPAIN;
					default:
						return LanguageID.LANGUAGE_NONE;
				}
			}
			catch (System.Exception)
			{
				return LanguageID.LANGUAGE_NONE;
			}
		}

		/// <summary>
		/// Builds a unit from an XML element: a "value" attribute code, an "outputs" child whose
		/// "output" elements with mode "single" and "multi" give the formatting words (first of
		/// each kept), and an "inputs" child whose non-empty children give the accepted words.
		/// Names compare case-insensitively; a missing piece returns null.
		/// </summary>
		ScheduleDurationUnit GetDurationUnit(XmlNode unitNode)
		{
			if (unitNode != null)
			{
				// скажем вычителяем  "value" - возможные значения
				TaskDurationType? durationType = null;
				foreach (XmlAttribute attribute in unitNode.Attributes)
				{
					if (string.Compare(attribute.Name, "value", StringComparison.OrdinalIgnoreCase) == 0)
					{
						durationType = GetScheduleType(attribute.InnerText);
						break;
					}
				}

				XmlNode outputsNode = null;
				XmlNode inputsNode = null;
				foreach (XmlNode node in unitNode.ChildNodes)
				{
					if (string.Compare(node.Name, "outputs", StringComparison.OrdinalIgnoreCase) == 0)
						outputsNode = node;
					if (string.Compare(node.Name, "inputs", StringComparison.OrdinalIgnoreCase) == 0)
						inputsNode = node;
				}

				if (!durationType.HasValue || outputsNode == null || inputsNode == null)
					return null;


				string outSingle = string.Empty;
				string outMulti = string.Empty;

				foreach (XmlNode childnode in outputsNode.ChildNodes)
				{
					if (string.Compare(childnode.Name, "output", StringComparison.OrdinalIgnoreCase) == 0)
					{
						foreach (XmlAttribute attribute in childnode.Attributes)
						{
							if (string.Compare(attribute.Name, "mode", StringComparison.OrdinalIgnoreCase) == 0)
							{
								if (string.Compare(attribute.Value, "single", StringComparison.OrdinalIgnoreCase) == 0 && string.IsNullOrEmpty(outSingle))
								{
									outSingle = childnode.InnerText;
								}

								if (string.Compare(attribute.Value, "multi", StringComparison.OrdinalIgnoreCase) == 0 && string.IsNullOrEmpty(outMulti))
								{
									outMulti = childnode.InnerText;
								}
							}
						}
					}
				}

				if (string.IsNullOrEmpty(outSingle) || string.IsNullOrEmpty(outMulti))
					return null;

				List<string> inputs = new List<string>();
				foreach(XmlNode childnode in inputsNode.ChildNodes)
				{
					if (string.Compare(inputsNode.Name, "inputs", StringComparison.OrdinalIgnoreCase) == 0 && !string.IsNullOrEmpty(childnode.InnerText))
						inputs.Add(childnode.InnerText);
				}

				if(inputs.Count == 0)
					return null;

				return new ScheduleDurationUnit()
				{
					DurationType = durationType.Value,
					SingleOutputDurationTypeString = outSingle,
					MultiOutputDurationTypeString = outMulti,
					InputValidDurationTypeString = inputs,
				};
			}

			return null;
		}

		/// <summary>
		/// Codes are trimmed and upper-cased; those starting with A are astro units, the rest norm
		/// units, and "M" means minute while "MO" means month.
		/// </summary>
		TaskDurationType? GetScheduleType(string haystack)
		{
			haystack = haystack.TrimStart(' ').TrimEnd(' ');

			switch (haystack.ToUpper())
			{
				case "AS":
					return TaskDurationType.AstroSecond;

				case "AM":
					return TaskDurationType.AstroMinute;

				case "AH":
					return TaskDurationType.AstroHour;

				case "AD":
					return TaskDurationType.AstroDay;

				case "AW":
					return TaskDurationType.AstroWeek;

				case "S":
					return TaskDurationType.NormaSecond;

				case "M":
					return TaskDurationType.NormaMinute;

				case "H":
					return TaskDurationType.NormaHour;

				case "D":
					return TaskDurationType.NormaDay;

				case "W":
					return TaskDurationType.NormaWeek;

				case "MO":
					return TaskDurationType.NormaMonth;

				case "Q":
					return TaskDurationType.NormaQuarter;

				case "Y":
					return TaskDurationType.NormaYear;

				default:
					return null;
			}
		}

		private string GetSingleOutputDurationUnitString(LanguageID langId, TaskDurationType durationType)
		{
			string result = string.Empty;
			if (!_loadResult)
				return result;

			// The first language with that id is used; no language or unit yields an empty string.
			var language = _languages.FirstOrDefault(item => item.LanguageId == langId);
			if (language != null)
			{
				var durationUnit = language.Units.FirstOrDefault(item => item.DurationType == durationType);
				if (durationUnit != null)
				{
					if (!string.IsNullOrEmpty(durationUnit.SingleOutputDurationTypeString))
						result = durationUnit.SingleOutputDurationTypeString;
				}
			}

			return result;
		}

		private string GetMultiOutputDurationUnitString(LanguageID langId, TaskDurationType durationType)
		{
			string result = string.Empty;
			if (!_loadResult)
				return result;

			var language = _languages.FirstOrDefault(item => item.LanguageId == langId);
			if (language != null)
			{
				var durationUnit = language.Units.FirstOrDefault(item => item.DurationType == durationType);
				if (durationUnit != null)
				{
					if (!string.IsNullOrEmpty(durationUnit.MultiOutputDurationTypeString))
						result = durationUnit.MultiOutputDurationTypeString;
				}
			}

			return result;
		}

		private ScheduleDurationUnit SearchPattern(string haystack)
		{
			if (_loadResult)
			{
				foreach(var lang in _languages)
				{
					foreach(var unit in lang.Units)
					{
						foreach(var str in unit.InputValidDurationTypeString)
						{
							// Equal length plus IndexOf amounts to a whole-word, case-insensitive
							// compare; the first match in language order wins, so a word shared by
							// two languages resolves to the earlier one.
							if (haystack.Length == str.Length  && haystack.IndexOf(str, StringComparison.InvariantCultureIgnoreCase) != -1)
								return unit;
						}
					}
				}
			}
			return null;
		}

	}
}
