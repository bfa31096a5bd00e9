/*
 * Groups the duration units of one language; it starts as LANGUAGE_NONE with an empty unit list,
 * ready to fill.
 */
using System.Collections.Generic;
using Pelvira.AplicationServices;

namespace Pelvira.Wpf.Controls.McGanttChart
{
	public class ScheduleDurationLanguage
	{
		public LanguageID LanguageId { get; set; }
		public List<ScheduleDurationUnit> Units { get; private set; }
		public ScheduleDurationLanguage()
		{
			LanguageId = LanguageID.LANGUAGE_NONE;
			Units = new List<ScheduleDurationUnit>();
		}
	}
}
