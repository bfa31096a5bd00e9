/*
 * Attribute that marks a property with integer Min and Max bounds; both values are stored as
 * given, and min greater than max is not rejected.
 */
using System;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace Xceed.Wpf.Toolkit.PropertyGrid.Implementation.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class RangeAttribute : Attribute
    {
        public int Min { get; private set; }
        public int Max { get; private set; }

        public RangeAttribute(int min, int max)
        {
            this.Min = min;
            this.Max = max;
        }
    }
}
