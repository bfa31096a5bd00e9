/*
 * Describes one duration unit: its type, the words accepted when parsing, and the singular and
 * plural words used when formatting. New instances default to an astro day with empty text.
 */
using System.Collections.Generic;

namespace Pelvira.Wpf.Controls.McGanttChart
{
	public class ScheduleDurationUnit
	{
		public ScheduleDurationUnit()
		{
			DurationType = TaskDurationType.AstroDay;
			SingleOutputDurationTypeString = string.Empty;
			MultiOutputDurationTypeString = string.Empty;
			InputValidDurationTypeString = new List<string>();
		}
		
		public TaskDurationType DurationType { get; set; }
		public List<string> InputValidDurationTypeString { get; set; }
		public string SingleOutputDurationTypeString { get; set; }
		public string MultiOutputDurationTypeString { get; set; }
	}
}
