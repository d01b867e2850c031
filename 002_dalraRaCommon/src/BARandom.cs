
using System;

namespace dalraRa.Common
{
	/// <summary>
	/// One random number generator for the product, so that values drawn one after another differ.
	/// </summary>
	public static class BARandom
	{
		private static readonly Random s_random = new Random();

		public static double NextDouble()
		{
			lock (s_random)
			{
				return s_random.NextDouble();
			}
		}

		public static int Next(int maxValue)
		{
			lock (s_random)
			{
				return s_random.Next(maxValue);
			}
		}
	}
}
