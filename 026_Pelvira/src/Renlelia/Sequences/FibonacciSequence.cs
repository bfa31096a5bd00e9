/*
 * Models a sequence in which each element after the first two is the sum of the previous two. It
 * generates elements by index or recognizes the sequence from strings.
 */
using Pelvira;
using System;

namespace Renlelia.Sequences
{
	/// <summary>
	/// Последовательность Фибоначчи.
	/// </summary>
	public sealed class FibonacciSequence : Sequence
	{
		public double Second { get; private set; }

		public FibonacciSequence(double baseElement, double secondElement) : base(baseElement.ToString(Util.GetCulture()))
		{
			this.Second = secondElement;

            // Runs the override setter to fill the numeric base from the stored string.
            this.BaseElement = BaseElement;
		}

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
				// Walks index steps while holding two consecutive elements: starting from 1 and 1,
				// indices 0 to 3 give 1, 1, 2, 3. The cost grows linearly with index.
				double p1 = baseElement, p2 = Second, r = p1;
				for (int i = 0; i < index; i++)
				{
					r = p2;
					p2 = p1 + p2;
					p1 = p2 - p1;
				}
				return r.ToString(Util.GetCulture());
			}
		}

		public static Sequence ByElements(string[] elements)
		{
			if (elements.Length < 2)
				return null;
			double p1, p2, p3;
			if (!Double.TryParse(elements[0], out p1) || !Double.TryParse(elements[1], out p2))
				return null;

			if (elements.Length != 2)
			{
				for (int i = 2; i < elements.Length; i++)
				{
					if (!Double.TryParse(elements[i], out p3))
						return null;
					// Each element must equal the exact sum of the previous two:
					// {"2","5","7","12"} passes, but replacing 12 with 13 returns null.
					if (p3 != p2 + p1)
						return null;
					p1 = p2;
					p2 = p3;
				}
			}
			return new FibonacciSequence(Double.Parse(elements[0]), Double.Parse(elements[1]));
		}
	}
}
