/*
 * Keeps the view state of one report grid for WPF binding: the rule shown, the scroll offsets, and
 * per-column widths and visibility keyed by a column system name. Hiding a column saves its width
 * in HiddenWidthDictionary and sets the visible width to zero; showing it restores that width.
 * Both go through ModifyColumnWidth, which keeps the visible-width sum and the visibility flags in
 * step and raises PropertyChanged for each.
 */
using DalmeDex.CheckIM.RuleClasses;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DalmeDex.CheckIM.ReportClasses
{
    using Utils = DalmeDex.Utils;

    public class ReportView : INotifyPropertyChanged
    {
        #region member variables

        private JsRuleQuery m_rule;

        private double m_horizontalScrollOffset;

        private double m_verticalScrollOffset;

        /// <summary>
        /// A hidden width holds the width to restore, or 0 while the column is visible. None of
        /// these three dictionaries gains keys here, so a column must already be in them before
        /// hiding or showing has any effect.
        /// </summary>
        private Dictionary<string, double> m_visibleWidthDictionary = new Dictionary<string, double>();

        private Dictionary<string, double> m_hiddenWidthDictionary = new Dictionary<string, double>();

        private Dictionary<string, bool> m_visibilityDictionary = new Dictionary<string, bool>();

        private double m_visibleWidthSum;

        #endregion member variables

        public event PropertyChangedEventHandler PropertyChanged;

        public JsRuleQuery Rule
        {
            get
            {
                return m_rule;
            }
            set
            {
                m_rule = value;

                Utils.PropertyChangedNotify(this, () => Rule, PropertyChanged);

                // Clearing the rule scrolls both offsets back to 0; assigning a new non-null rule
                // keeps the current offsets.
                if (m_rule == null)
                {
                    HorizontalScrollOffset = 0;

                    VerticalScrollOffset = 0;
                }
            }
        }

        public double HorizontalScrollOffset
        {
            get
            {
                return m_horizontalScrollOffset;
            }
            set
            {
                m_horizontalScrollOffset = value;

                Utils.PropertyChangedNotify(this, () => HorizontalScrollOffset, PropertyChanged);
            }
        }

        public double VerticalScrollOffset
        {
            get
            {
                return m_verticalScrollOffset;
            }
            set
            {
                m_verticalScrollOffset = value;

                Utils.PropertyChangedNotify(this, () => VerticalScrollOffset, PropertyChanged);
            }
        }

        public Dictionary<string, double> VisibleWidthDictionary
        {
            get
            {
                return m_visibleWidthDictionary;
            }
        }

        public Dictionary<string, double> HiddenWidthDictionary
        {
            get
            {
                return m_hiddenWidthDictionary;
            }
        }

        public Dictionary<string, bool> VisibilityDictionary
        {
            get
            {
                return m_visibilityDictionary;
            }
        }

        public double VisibleWidthSum
        {
            get
            {
                return m_visibleWidthSum;
            }
            set
            {
                m_visibleWidthSum = value;

                Utils.PropertyChangedNotify(this, () => VisibleWidthSum, PropertyChanged);
            }
        }

        public void NotifyWidthChanged()
        {
            // Raises a change for the whole dictionary, since edits to its entries raise nothing
            // by themselves, then recomputes VisibleWidthSum as the sum of all visible widths.
            Utils.PropertyChangedNotify(this, () => VisibleWidthDictionary, PropertyChanged);

            double width = 0;

            foreach (double w in VisibleWidthDictionary.Values)
            {
                width += w;
            }

            VisibleWidthSum = width;
        }

        private void ModifyColumnWidth(string columnHeaderSystemName, double width)
        {
            if (columnHeaderSystemName == null)
            {
                return;
            }

            // Width 0 means hide. The current width is saved only when no width is saved yet (0)
            // and the column is wider than 0, so hiding twice keeps the first saved width. Any
            // other width means show, and it clears the saved width.
            if (width == 0)
            {
                if (HiddenWidthDictionary.ContainsKey(columnHeaderSystemName) &&
                    HiddenWidthDictionary[columnHeaderSystemName] == 0 &&
                    VisibleWidthDictionary.ContainsKey(columnHeaderSystemName) &&
                    VisibleWidthDictionary[columnHeaderSystemName] > 0)
                {
                    HiddenWidthDictionary[columnHeaderSystemName] = VisibleWidthDictionary[columnHeaderSystemName];
                }
            }
            else
            {
                if (HiddenWidthDictionary.ContainsKey(columnHeaderSystemName))
                {
                    HiddenWidthDictionary[columnHeaderSystemName] = 0;
                }
            }

            // Example: visible A=100 and B=50. HideColumn("A") saves 100, sets A to 0 and the sum
            // to 50; ShowColumn("A") restores 100, clears the saved width, and the sum returns to
            // 150.
            if (VisibleWidthDictionary.ContainsKey(columnHeaderSystemName) && VisibleWidthDictionary[columnHeaderSystemName] != width)
            {
                VisibleWidthDictionary[columnHeaderSystemName] = width;

                NotifyWidthChanged();
            }

            if (VisibilityDictionary.ContainsKey(columnHeaderSystemName))
            {
                // Visible means a width greater than zero, so a negative width also counts as
                // hidden.
                bool val = width > 0;

                if (VisibilityDictionary[columnHeaderSystemName] != val)
                {
                    VisibilityDictionary[columnHeaderSystemName] = val;

                    Utils.PropertyChangedNotify(this, () => VisibilityDictionary, PropertyChanged);
                }
            }
        }

        public void ShowColumn(string columnHeaderSystemName)
        {
            // Does nothing for an unknown column or for one with no saved width, such as a column
            // that was never hidden.
            if (HiddenWidthDictionary.ContainsKey(columnHeaderSystemName) && HiddenWidthDictionary[columnHeaderSystemName] != 0)
            {
                ModifyColumnWidth(columnHeaderSystemName, HiddenWidthDictionary[columnHeaderSystemName]);
            }
        }

        public void HideColumn(string columnHeaderSystemName)
        {
            ModifyColumnWidth(columnHeaderSystemName, 0);
        }
    }
}
