/*
 * Generic serializable point over comparable coordinates, with value equality, an additive hash
 * and ordering by X then Y.
 */
using System;

namespace Renlelia.Types.Generics
{
	[Serializable]
	public struct Point<T> : IComparable<Point<T>> where T : IComparable
	{
		#region Private

		private T x;

		private T y;

		#endregion

		#region Public Properies

		/// <summary>
		///   Gets the X of the point.
		/// </summary>
		public T X
		{
			get { return this.x; }

			set { this.x = value; }
		}

		/// <summary>
		///   Gets the Y of the point.
		/// </summary>
		public T Y
		{
			get { return this.y; }

			set { this.y = value; }
		}

		#endregion		

		#region Constructors

		/// <summary>
		///   Initializes a new instance of the <see cref = "T:Point{T}" /> struct.
		/// </summary>
		public Point(T x, T y)
		{
			this.x = x;
			this.y = y;
		}

		#endregion

		#region Public Methods

		public override string ToString()
		{
			return this.ToString(',');
		}

		public string ToString(char delimiter)
		{
			// Delimiter followed by a space: Point<int>(3, 4).ToString() gives "3, 4".
			return this.x.ToString() + delimiter.ToString() + " " + this.y;
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			if (obj is not Point<T>)
			{
				return false;
			}

			var point = (Point<T>)obj;

			return (point.x.Equals(this.x)) && (point.y.Equals(this.y));
		}

		public static bool operator !=(Point<T> left, Point<T> right)
		{
			return !(left == right);
		}

		public static bool operator ==(Point<T> left, Point<T> right)
		{
			// Same per-coordinate Equals test as Equals(object), so the operators and Equals
			// agree.
			return (right.x.Equals(left.x)) && (right.y.Equals(left.y));
		}

		public override int GetHashCode()
		{
			// Sum of the coordinate hashes; for int, (1, 2) and (2, 1) both hash to 3, while equal
			// points still hash alike.
			return this.x.GetHashCode() + this.y.GetHashCode();
		}

		#endregion

		#region IComparable<Point<T>> Members

		/// <summary>
		/// Compares other against this, giving descending order: for a = (1, 5) and b = (2, 0),
		/// a.CompareTo(b) is 2.CompareTo(1) = 1, so a sorts after b. Y is compared only when X
		/// ties.
		/// </summary>
		public int CompareTo(Point<T> other)
		{
			if (other.x.CompareTo(this.x) != 0)
			{
				return other.x.CompareTo(this.x);
			}
			if (other.y.CompareTo(this.y) != 0)
			{
				return other.y.CompareTo(this.y);
			}
			return 0;
		}

		#endregion
	}
}
