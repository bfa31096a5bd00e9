using System;
using System.Collections.Generic;
using System.Globalization;

namespace Pelvira.Units
{
    /// <summary>
    /// One unit of a category as the settings file defines it: the text that names it and the
    /// multiplier into the category's common base.
    /// </summary>
    public class MeasureItem
    {
        public MeasureCategory Category { get; set; }
        public Name Unit { get; set; }
        public string MatchString { get; set; }
        public double Multiplier { get; set; }
        public bool ForControls { get; set; }
        public bool ForHeaders { get; set; }
        public bool DefaultName { get; set; }
    }

    /// <summary>
    /// The units read from the settings file (UnitUtils.Init), and the text helpers that format
    /// and parse numbers for UnitUtils.
    /// </summary>
    public class MeasureItemDB
    {
        private static readonly MeasureItemDB s_instance = new MeasureItemDB();
        private readonly List<MeasureItem> m_items = new List<MeasureItem>();

        public static MeasureItemDB Get()
        {
            return s_instance;
        }

        public Name LinearSmall { get; private set; } = Name.Default;
        public Name LinearMiddle { get; private set; } = Name.Default;
        public Name LinearLarge { get; private set; } = Name.Default;

        public bool Init(string xmlConfigFileName)
        {
            m_items.Clear();
            using (XMLConfigReader reader = new XMLConfigReader())
            {
                if (!reader.Init(xmlConfigFileName))
                    return false;

                while (reader.GetNode(out string matchString, out Name unit, out MeasureCategory category,
                        out double multiplier, out bool forControls, out bool forHeaders, out bool defaultName))
                {
                    m_items.Add(new MeasureItem
                    {
                        Category = category, Unit = unit, MatchString = matchString, Multiplier = multiplier,
                        ForControls = forControls, ForHeaders = forHeaders, DefaultName = defaultName
                    });
                }

                LinearSmall = reader.LinearSmall;
                LinearMiddle = reader.LinearMiddle;
                LinearLarge = reader.LinearLarge;
            }
            return true;
        }

        public MeasureItem GetItem(MeasureCategory category, Name unit)
        {
            return GetItem(category, unit, true);
        }

        /// <summary>
        /// The unit's entry for controls (short text), or else its default caption; the first
        /// entry of the unit where neither is marked.
        /// </summary>
        public MeasureItem GetItem(MeasureCategory category, Name unit, bool bForControls)
        {
            MeasureItem first = null;
            foreach (MeasureItem item in m_items)
            {
                if (item.Category != category || item.Unit != unit)
                    continue;
                if (bForControls ? item.ForControls : item.DefaultName)
                    return item;
                if (first == null)
                    first = item;
            }
            return first;
        }

        public string GetDefaultMatchString(MeasureCategory category, Name unit)
        {
            MeasureItem item = GetItem(category, unit, false);
            return item == null ? "" : item.MatchString;
        }

        public bool GetIdForDefaultMatchString(string matchString, out MeasureCategory category, out Name unit)
        {
            foreach (MeasureItem item in m_items)
            {
                if (item.DefaultName && string.Equals(item.MatchString, matchString, StringComparison.OrdinalIgnoreCase))
                {
                    category = item.Category;
                    unit = item.Unit;
                    return true;
                }
            }
            category = MeasureCategory.Undefined;
            unit = Name.Undefined;
            return false;
        }

        /// <summary>
        /// The unit whose text stands at the start of s, the longest match first.
        /// </summary>
        private MeasureItem MatchUnit(MeasureCategory category, string s)
        {
            MeasureItem found = null;
            foreach (MeasureItem item in m_items)
            {
                if (item.Category == category && item.MatchString.Length > 0
                    && s.StartsWith(item.MatchString, StringComparison.OrdinalIgnoreCase)
                    && (found == null || item.MatchString.Length > found.MatchString.Length))
                    found = item;
            }
            return found;
        }

        /// <summary>
        /// True when the text after the number names a unit of the category.
        /// </summary>
        public static bool McHasValidUnitString(MeasureCategory category, string stValue)
        {
            if (stValue == null)
                return false;
            string rest = stValue.Trim().TrimStart("+-0123456789.,eE ".ToCharArray());
            return rest.Length > 0 && Get().MatchUnit(category, rest) != null;
        }

        /// <summary>
        /// Parses text made of one or more numbers, each followed by an optional unit text (as in
        /// 12.5mm, 5'-3.5" or 12d30'15"). A number without unit text is in unit. The sum is
        /// returned in defUnit.
        /// </summary>
        public static bool McStr2Data(MeasureCategory category, string stValue, out double rValue, Name unit, Name defUnit)
        {
            rValue = 0.0;
            MeasureItemDB db = Get();
            MeasureItem def = db.GetItem(category, defUnit);
            MeasureItem inUnit = db.GetItem(category, unit);
            if (stValue == null || def == null || def.Multiplier == 0.0)
                return false;

            string s = stValue.Trim();
            double sum = 0.0;
            int sign = 1;
            bool any = false;
            while (s.Length > 0)
            {
                int i = 0;
                if (s[0] == '-' || s[0] == '+')
                {
                    // A hyphen after a unit text separates the parts; only the first one is a sign.
                    if (!any && s[0] == '-')
                        sign = -1;
                    i = 1;
                }
                int start = i;
                while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.' || s[i] == ','))
                    i++;
                if (i == start)
                    return false;

                double number;
                try
                {
                    number = ToDoubleEx(s.Substring(start, i - start));
                }
                catch
                {
                    return false;
                }
                s = s.Substring(i).TrimStart();

                MeasureItem item = s.Length > 0 ? db.MatchUnit(category, s) : null;
                if (item != null)
                    s = s.Substring(item.MatchString.Length).TrimStart();
                else
                    item = inUnit;
                if (item == null || (s.Length > 0 && !"-+0123456789".Contains(s[0].ToString())))
                    return false;

                sum += number * item.Multiplier;
                any = true;
            }
            if (!any)
                return false;

            rValue = sign * sum / def.Multiplier;
            return true;
        }

        /// <summary>
        /// Reads a number written with either a point or a comma as decimal separator.
        /// </summary>
        public static double ToDoubleEx(string s)
        {
            return double.Parse(s.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        public static string McCutTrailingZeroes(double value, int precision)
        {
            string s = value.ToString("F" + Math.Max(precision, 0).ToString(CultureInfo.InvariantCulture), UnitUtils.g_Culture);
            string sep = UnitUtils.g_Culture.NumberFormat.NumberDecimalSeparator;
            if (s.Contains(sep))
            {
                s = s.TrimEnd('0');
                if (s.EndsWith(sep))
                    s = s.Substring(0, s.Length - sep.Length);
            }
            if (s == "-0")
                s = "0";
            return s;
        }

        public static string McCutLeadingZeroes(double value, int precision)
        {
            return CutLeadingZero(value.ToString("F" + Math.Max(precision, 0).ToString(CultureInfo.InvariantCulture), UnitUtils.g_Culture));
        }

        public static string McCutLeadingAndTrailingZeroes(double value, int precision)
        {
            return CutLeadingZero(McCutTrailingZeroes(value, precision));
        }

        // 0.5 is written .5 and -0.5 is written -.5; a plain 0 stays.
        private static string CutLeadingZero(string s)
        {
            string sep = UnitUtils.g_Culture.NumberFormat.NumberDecimalSeparator;
            if (s.StartsWith("0" + sep))
                return s.Substring(1);
            if (s.StartsWith("-0" + sep))
                return "-" + s.Substring(2);
            return s;
        }

        /// <summary>
        /// Splits value into a whole part and a fraction whose denominator is 2^precision,
        /// reduced. For example 3.75 at precision 3 gives 3 and 3/4.
        /// </summary>
        public static void ToPowerOfTwo(int precision, double value, out int iInt, out int iNum, out int iDen)
        {
            int den = 1 << Math.Max(0, Math.Min(precision, 16));
            long total = (long)Math.Round(Math.Abs(value) * den);
            int num = (int)(total % den);
            iInt = (int)(total / den) * (value < 0 ? -1 : 1);
            while (num > 0 && num % 2 == 0)
            {
                num /= 2;
                den /= 2;
            }
            iNum = num;
            iDen = den;
        }
    }
}
