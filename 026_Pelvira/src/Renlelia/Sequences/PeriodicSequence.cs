using System;

namespace Renlelia.Sequences
{
    /// <summary>
    /// Repeats a fixed list of strings forever. It accepts any non-empty array, so it can describe
    /// any input.
    /// </summary>
    public class PeriodicSequence : Sequence
    {
        public PeriodicSequence(string[] elements)
        {
            this.elements = elements;            
        }

        private string[] elements;

        public override string this[int index]
        {
            // Example: {"a","b","c"} at index 4 gives "b"; a negative index gives a negative
            // remainder and throws.
            get { return elements[index % elements.Length]; }
        }

        public override string BaseElement
        {
            get
            {
                // Reads the array directly; this getter does not use the value stored in the base.
                return elements[0];
            }
            protected set
            {
                base.BaseElement = value;
            }
        }

        public static Sequence ByElements(string[] elements)
        {
            if (elements == null)
                throw new ArgumentNullException("elements");

            if (elements.Length == 0)
                return null;

            return new PeriodicSequence(elements);
        }
    }
}
