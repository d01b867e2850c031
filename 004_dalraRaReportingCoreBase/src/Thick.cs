/*
 * A value type holding four side widths in twips. Equals, == and != compare all four sides, and
 * Union keeps the larger width of each side.
 */
using System;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// Four side widths in twips, for margins and borders.
	/// </summary>
	[Serializable]
	public struct Thick : IEquatable<Thick>
	{
		public Thick(int all)
			: this(all, all, all, all)
		{
		}

		public Thick(int left, int top, int right, int bottom)
			: this()
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		public int Left { get; set; }

		public int Top { get; set; }

		public int Right { get; set; }

		public int Bottom { get; set; }

		public bool IsEmpty
		{
			get { return Left == 0 && Top == 0 && Right == 0 && Bottom == 0; }
		}

		/// <summary>
		/// The larger width of each side.
		/// </summary>
		public static Thick Union(Thick a, Thick b)
		{
			// Example: (10,0,5,0) and (0,20,5,0) give (10,20,5,0).
			return new Thick(Math.Max(a.Left, b.Left), Math.Max(a.Top, b.Top), Math.Max(a.Right, b.Right), Math.Max(a.Bottom, b.Bottom));
		}

		public bool Equals(Thick other)
		{
			return Left == other.Left && Top == other.Top && Right == other.Right && Bottom == other.Bottom;
		}

		public override bool Equals(object obj)
		{
			return obj is Thick && Equals((Thick)obj);
		}

		public override int GetHashCode()
		{
			// Multiplying by 397 before each XOR keeps the order of the sides in the hash, so
			// (1,0,0,0) hashes to 397³ and (0,1,0,0) to 397².
			return ((Left * 397 ^ Top) * 397 ^ Right) * 397 ^ Bottom;
		}

		public static bool operator ==(Thick a, Thick b)
		{
			return a.Equals(b);
		}

		public static bool operator !=(Thick a, Thick b)
		{
			return !a.Equals(b);
		}

		public override string ToString()
		{
			// The order is Left, Top, Right, Bottom, so new Thick(5) gives "5,5,5,5".
			return string.Format("{0},{1},{2},{3}", Left, Top, Right, Bottom);
		}
	}
}
