/*
 * Base for index-addressed string sequences, with a factory that tries each known kind in turn on
 * sample elements and keeps the first one that fits.
 */
using System;
using System.Reflection;
using System.Diagnostics;

namespace Renlelia.Sequences
{
	/// <summary>
	/// Генератор последовательностей.
	/// </summary>
	public abstract class Sequence
	{
        private string baseElement;

        public abstract string this[int index] { get; }

        public virtual string BaseElement
        {
            get { return baseElement; }
            protected set { baseElement = value; }
        }

        protected Sequence() 
        {
            baseElement = null;
        }

        protected Sequence(string baseElement)
        {
            this.baseElement = baseElement;
        }

        /// <summary>
        /// Order decides ties: {"1","1"} matches arithmetic with Delta 0 before Fibonacci,
        /// {"1","1","2"} becomes Fibonacci, and the periodic kind takes any non-empty remainder.
        /// </summary>
        private static Func<string[], Sequence>[] seqs = 
            {
                ArithmeticSequence.ByElements,
                FibonacciSequence.ByElements,
                GeometricSequence.ByElements,
                PeriodicSequence.ByElements
            };

        public static Sequence ByElements(string[] elements)
        {
            var stacks = new StackTrace().GetFrames();
            if (stacks[0].GetMethod() == stacks[1].GetMethod())
                throw new NotImplementedException("" + new StackTrace().GetFrame(0));

            Sequence sequence = null;
            // An empty array is rejected by all four kinds, so the result is null.
            for (int i = 0; i < seqs.Length; i++)
            {
                sequence = seqs[i](elements);
                if (sequence != null)
                    break;
            }

            return sequence;
        }
	}
}
