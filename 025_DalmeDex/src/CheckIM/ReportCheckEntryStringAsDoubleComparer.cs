/*
 * Orders two objects by one property read through reflection and turned into a double by
 * Utils.GetDoubleValue, ascending or descending as chosen at construction.
 */
using Pelvira;
using System.Collections;
using System.Reflection;
using DalmeDex.Properties;

namespace DalmeDex.CheckIM { 
    public class ReportCheckEntryStringAsDoubleComparer : IComparer
    {
        private PropertyInfo m_propertyInfo;
        private bool m_isAscending;

        public int Compare(object x, object y)
        {
            int result = 0;
            double xValue = Utils.GetDoubleValue(m_propertyInfo.GetValue(x, BindingFlags.Default, null, null, Resources.Culture));
            double yValue = Utils.GetDoubleValue(m_propertyInfo.GetValue(y, BindingFlags.Default, null, null, Resources.Culture));

            bool xIsNan = double.IsNaN(xValue);
            bool yIsNan = double.IsNaN(yValue);
            int sign = m_isAscending ? 1 : -1;

            // NaN counts as smaller than any number. In ascending order, x = NaN and y = 2 gives
            // -1; in descending order it gives 1. Two NaNs, or two numbers for which neither
            // Util.FLT nor Util.FGT holds, give 0.
            if ((xIsNan == true && yIsNan == false) || (xIsNan == false && yIsNan == false && Util.FLT(xValue, yValue))) 
            {
                result = -1 * sign;
            }
            else if ((xIsNan == false && yIsNan == true) || (xIsNan == false && yIsNan == false && Util.FGT(xValue, yValue))) 
            {
                result = 1 * sign;
            }

            return result;
        }

        /// <summary>
        /// propertyInfo has to belong to the type of the objects being compared, since GetValue is
        /// called on both arguments.
        /// </summary>
        public ReportCheckEntryStringAsDoubleComparer(PropertyInfo propertyInfo, bool isAscending)
        {
            m_propertyInfo = propertyInfo;
            m_isAscending = isAscending;
        }
    }
}
