using System;
using Renlelia.Types.Generics;


namespace Pelvira.Text
{
    /// <summary>
    /// Base class of all segments of any <see cref="Document"/>.
    /// <para>There are children for storing layout values such as text and drawing values such as strokes.</para>
    /// </summary>
    [Serializable]
    public abstract class Segment
	{
		Point<double> point;
		Size<double> size;
		protected int _iSymbolsCount;
        private int _iFragmentStart = -1;
        private int _subSuper;

        /// <summary>
		/// Defines starting point of this segment.
		/// </summary>
		public virtual Point<double> Point { get => point; set => point = value; }

		/// <summary>
		/// Defines size of this segment.
		/// </summary>
		public virtual Size<double> Size { get => size; set => size = value; }

		/// <summary>
		/// Defines quantity of characters in segment if the length of segment is consist of characters.
		/// </summary>
		public virtual int SymbolsCount { get => _iSymbolsCount; set => _iSymbolsCount = value; }

        /// <summary>
        /// -1 means unset.
        /// </summary>
        public virtual int FragmentStart { get => _iFragmentStart; set => _iFragmentStart = value; }

        /// <summary>
		/// Используется для реализации индексов.
		/// 1 - верхний индекс .
		/// -1 - нижний индекс .
		/// 0 - обычный текст .
		/// </summary>
        public int SubSuper { get => _subSuper; set => _subSuper = value; }

        /// <summary>
        /// Point and size start as fresh instances, so they are never null.
        /// </summary>
        protected Segment()
        {
            this.point = new Point<double>();
            this.size = new Size<double>();
        }
    }


}
