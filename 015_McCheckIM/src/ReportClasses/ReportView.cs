/*
 * Keeps the view state of a report grid: the shown rule, the scroll offsets and the column widths
 * keyed by column system name. Three dictionaries work together. VisibleWidthDictionary holds the
 * current width, which is 0 while a column is hidden; HiddenWidthDictionary holds the width to
 * restore; VisibilityDictionary holds the shown flag. HideColumn and ShowColumn both go through
 * ModifyColumnWidth, which only updates keys already present, so the dictionaries must be filled
 * elsewhere before any column can be toggled.
 */
using System.Collections.Generic;
using System.ComponentModel;

using McCheckIM.RuleClasses;
using DalmeDex;

namespace McCheckIM.ReportClasses
{
	public class ReportView : INotifyPropertyChanged
	{
	    public event PropertyChangedEventHandler PropertyChanged;

		private JsRuleQuery m_rule;
		private double m_horizontalScrollOffset;
		private double m_verticalScrollOffset;

		private Dictionary<string, double> m_visibleWidthDictionary = new Dictionary<string, double>();
		private Dictionary<string, double> m_hiddenWidthDictionary = new Dictionary<string, double>();
		private Dictionary<string, bool> m_visibilityDictionary = new Dictionary<string, bool>();
		private double m_visibleWidthSum;

		public JsRuleQuery Rule
		{
			get { return m_rule; }
			// Clearing the rule also resets both scroll offsets to 0; the notification is raised
			// even when the same rule is assigned again.
			set
			{
				m_rule = value;
				Utils.PropertyChangedNotify(this, () => Rule, PropertyChanged);

				if (m_rule == null)
				{
					HorizontalScrollOffset = 0;
					VerticalScrollOffset = 0;
				}
			}
		}

		public double HorizontalScrollOffset
		{
			get { return m_horizontalScrollOffset; }
			set
			{
				m_horizontalScrollOffset = value;
				Utils.PropertyChangedNotify(this, () => HorizontalScrollOffset, PropertyChanged);
			}
		}
		public double VerticalScrollOffset
		{
			get { return m_verticalScrollOffset; }
			set
			{
				m_verticalScrollOffset = value;
				Utils.PropertyChangedNotify(this, () => VerticalScrollOffset, PropertyChanged);
			}
		}

		public Dictionary<string, double> VisibleWidthDictionary { get { return m_visibleWidthDictionary; } }
		public Dictionary<string, double> HiddenWidthDictionary { get { return m_hiddenWidthDictionary; } }
		public Dictionary<string, bool> VisibilityDictionary { get { return m_visibilityDictionary; } }

		public double VisibleWidthSum
		{
			get { return m_visibleWidthSum; }
			set
			{
				m_visibleWidthSum = value;
				Utils.PropertyChangedNotify(this, () => VisibleWidthSum, PropertyChanged);
			}
		}

		/// <summary>
		/// Raises one notification for the whole dictionary, then recomputes VisibleWidthSum;
		/// widths 120, 0 and 80 give 200.
		/// </summary>
		public void NotifyWidthChanged()
		{
			Utils.PropertyChangedNotify(this, () => VisibleWidthDictionary, PropertyChanged); //для уведомления табличной части для перерисовки всех столбцов

            double wSum = 0;
            foreach (var perWidth in VisibleWidthDictionary.Values)
                wSum += perWidth;

            VisibleWidthSum = wSum;
        }

        /// <summary>
        /// Take column "A" with visible width 120 and saved width 0. Hiding saves 120 as the hidden
        /// width, sets the visible width to 0, lowers the sum by 120 and sets the flag to false.
        /// Showing restores 120, sets the saved width back to 0 and sets the flag to true.
        /// </summary>
        private void ModifyColumnWidth(string columnHeaderSystemName, double width)
		{
			if (columnHeaderSystemName != null)
			{
				if (width == 0) //стоит задача скрыть столбец
				{
					if (HiddenWidthDictionary.ContainsKey(columnHeaderSystemName))
                    {
						// Saves only when nothing is saved yet, so hiding a column a second time
						// keeps the width from the first hide.
						if ((HiddenWidthDictionary[columnHeaderSystemName] == 0) && VisibleWidthDictionary.ContainsKey(columnHeaderSystemName)
							&& (VisibleWidthDictionary[columnHeaderSystemName] > 0))
						{
							HiddenWidthDictionary[columnHeaderSystemName] = VisibleWidthDictionary[columnHeaderSystemName];
						}
                    }
				}
				else if (HiddenWidthDictionary.ContainsKey(columnHeaderSystemName)) //стоит задача показать столбец
                {
					HiddenWidthDictionary[columnHeaderSystemName] = 0;
                }
					

				if (VisibleWidthDictionary.ContainsKey(columnHeaderSystemName))
				{
					if (VisibleWidthDictionary[columnHeaderSystemName] != width)
					{
						VisibleWidthDictionary[columnHeaderSystemName] = width;
						NotifyWidthChanged();
					}
				}	

				if (VisibilityDictionary.ContainsKey(columnHeaderSystemName))
				{
					var vis = (width > 0) ? true : false;
					if (VisibilityDictionary[columnHeaderSystemName] != vis)
					{
						VisibilityDictionary[columnHeaderSystemName] = vis;

                        Utils.PropertyChangedNotify(this, () => VisibilityDictionary, PropertyChanged);
                    }
				}					
			}
		}

		public void ShowColumn(string columnHeaderSystemName)
		{
			// Does nothing unless an earlier hide saved a non-zero width.
			if (HiddenWidthDictionary.ContainsKey(columnHeaderSystemName) && (HiddenWidthDictionary[columnHeaderSystemName] != 0))
				ModifyColumnWidth(columnHeaderSystemName, HiddenWidthDictionary[columnHeaderSystemName]);
		}

		public void HideColumn(string columnHeaderSystemName)
		{
			ModifyColumnWidth(columnHeaderSystemName, 0);
		}
	}
}
