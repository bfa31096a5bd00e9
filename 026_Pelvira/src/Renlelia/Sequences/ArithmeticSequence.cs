/*
 * Models a sequence in which each element adds a fixed Delta to the previous one. It both
 * generates elements by index and recognizes such sequences from strings.
 */
using System;

using Pelvira;

namespace Renlelia.Sequences
{
	/// <summary>
	/// Арифметическая последовательность.
	/// </summary>
	public sealed class ArithmeticSequence : Sequence
	{
		public double Delta { get; private set; }

        #region Sequence

		private double baseElement;

        public override string this[int index]
		{
			get
			{
				// Element index is base plus Delta times index: base 2, Delta 3 and index 4 give
				// 14, formatted with Util.GetCulture().
				return (baseElement + Delta * index).ToString(Util.GetCulture());
			}
		}

        public override string BaseElement
        {
            get { return base.BaseElement; }
            protected set 
            {
                // The numeric copy feeds the indexer; it is parsed with the current culture's
                // rules.
                baseElement = Double.Parse(value);
                base.BaseElement = value;
            }
        }

        public ArithmeticSequence(double baseElement) : base(baseElement.ToString(Util.GetCulture()))
		{
            Delta = 0;

            // Re-assigns the string that the base constructor stored, only to run the override
            // setter and fill the numeric field, which would otherwise stay 0.
            this.BaseElement = BaseElement;
		}

		public ArithmeticSequence(double baseElement, double delta) : base(baseElement.ToString(Util.GetCulture()))
		{
			this.Delta = delta;
            
            this.BaseElement = BaseElement;
		}

		public static Sequence ByElements(string[] elements)
		{
            if (elements.Length == 0)
                return null;

			double tFloat, firstOne = Double.MinValue;

			if (!Double.TryParse(elements[0], out tFloat))
				return null;

			ArithmeticSequence seq = new ArithmeticSequence(tFloat);
			
			if (elements.Length == 1)
				seq.Delta = 0.0;
			else
			{
				if (!Double.TryParse(elements[1], out firstOne))
					return null;

				// Example: {"1","3","5"} gives Delta 2, while {"1","3","6"} fails at the third
				// element and returns null. Differences are compared exactly, so 0.2-0.1 and
				// 0.3-0.2 do not match.
				seq.Delta = firstOne - tFloat;

                tFloat = firstOne;
                for (int i = 2; i < elements.Length; i++)
                {
                    if (!Double.TryParse(elements[i], out firstOne))
                        return null;

                    if (seq.Delta != (firstOne - tFloat))
                        return null;

                    tFloat = firstOne;
                }
			}

			return seq;
		}

        #endregion
    }
}
