/*
 * Models a sequence in which each element multiplies the previous one by a fixed Factor. It
 * generates elements by index or recognizes the sequence from strings.
 */
using System;

using Pelvira;

namespace Renlelia.Sequences
{
	/// <summary>
	/// Геометрическая последовательность.
	/// </summary>
	public sealed class GeometricSequence : Sequence
	{
		public double Factor { get; private set; }

        private double baseElement;
        public override string BaseElement
        {
            get { return base.BaseElement; }
            protected set
            {
                baseElement = Double.Parse(value);
                base.BaseElement = value;
            }
        }

		public override string this[int index]
		{
			get
			{
				// Example: base 3, Factor 2 and index 4 give 3*16 = 48.
				return (baseElement * Math.Pow(Factor, index)).ToString(Util.GetCulture());
			}
		}

        public GeometricSequence(double baseElement) : base(baseElement.ToString(Util.GetCulture()))
		{
			Factor = 1.0;
            // Runs the override setter so that the numeric base is filled from the stored string.
            this.BaseElement = BaseElement;
		}

		public GeometricSequence(double baseElement, double factor) : base(baseElement.ToString(Util.GetCulture()))
		{
			this.Factor = factor;
            this.BaseElement = BaseElement;
		}

        public static Sequence ByElements(string[] elements)
		{
            if (elements.Length == 0)
                return null;

            double last;

            if (!Double.TryParse(elements[0], out last))
                return null;

            // A single element yields Factor 1.
            if (elements.Length == 1)
                return new GeometricSequence(last);

            double fac, now;

            if (!Double.TryParse(elements[1], out now))
                return null;

            // The ratio comes from the first two elements, so {"3","6","12"} gives 2, and each
            // later ratio must match it exactly. A first element of zero makes this ratio infinite
            // or NaN.
            fac = now / last;
            last = now;

            for (int i = 2; i < elements.Length; i++)
            {
                if (!Double.TryParse(elements[i], out now))
                    return null;

                if (now / last != fac)
                    return null;

                last = now;
            }

            return new GeometricSequence(Double.Parse(elements[0]), fac); 
		}
	}
}
