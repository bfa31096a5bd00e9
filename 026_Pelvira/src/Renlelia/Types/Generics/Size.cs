using System;

namespace Renlelia.Types.Generics
{
	/// <summary>
	/// Mutable width and height pair. Unlike Point&lt;T&gt;, it has no equality or ordering, so two
	/// instances compare by reference.
	/// </summary>
	[Serializable]
	public class Size<T>
	{
		#region Private Fields

		private T width;

		private T height;

		#endregion

		#region Public Properties

		/// <summary>
		///   Gets the Width of the size.
		/// </summary>
		public virtual T Width
		{
			get
			{
				return this.width;
			}

			set
			{
				this.width = value;
			}
		}

		/// <summary>
		///   Gets the Height of the size.
		/// </summary>
		public virtual T Height
		{
			get
			{
				return this.height;
			}

			set
			{
				this.height = value;
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		///   Initializes a new instance of the <see cref = "T:Size{T}" /> class.
		/// </summary>
		public Size()
		{
			// Both dimensions start at default(T), for example 0 for numeric T and null for
			// reference T.
			this.height = this.width = default(T);
		}

		/// <summary>
		///   Initializes a new instance of the <see cref = "T:Size{T}" /> class.
		/// </summary>
		public Size(T width, T height)
		{
			this.width = width;
			this.height = height;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Produces the form "WxH". For example, width 800 and height 600 gives "800x600".
		/// </summary>
		public override String ToString()
		{
			return this.width + "x" + this.height;
		}

		#endregion
	}
}
