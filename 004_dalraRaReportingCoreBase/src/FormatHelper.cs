/*
 * Builds and edits numeric format strings made of an optional escaped dollar prefix, an optional
 * "#,#" thousands part, a "0" digit with optional zero decimals, and an optional escaped percent
 * suffix. Each Set method inspects the current string with the Get methods and inserts or removes
 * only the affected piece, so it relies on the layout that Create produces. A null format throws
 * ArgumentNullException through CheckFormat.
 */
using System;
using System.Text;

namespace dalraRa.ReportingCoreBase
{
	public static class FormatHelper
	{
		private const string PercentSuffix = @"\%";
		private const string CurrencyPrefix = @"\$";
		private const string ThousandsPart = @"#,#";

		public static string Create(int decimals, bool currency, bool percent, bool thousands)
		{
			// For example, Create(2, true, false, true) builds "0.00", then "#,#0.00", then
			// "\$#,#0.00". The currency prefix is inserted after the thousands part, so it ends up
			// first.
			StringBuilder format = new StringBuilder("0");
			if (decimals > 0)
			{
				format.Append("." + new string('0', decimals));
			}
			if (thousands)
			{
				format.Insert(0, ThousandsPart);
			}
			if (currency)
			{
				format.Insert(0, CurrencyPrefix);
			}
			if (percent)
			{
				format.Append(PercentSuffix);
			}
			return format.ToString();
		}

		public static string SetDecimals(string format, int decimals)
		{
			CheckFormat(format);
			StringBuilder sb = new StringBuilder(format);
			int oldDecimals, index;
			GetDecimals(format, out oldDecimals, out index);
			if (oldDecimals == decimals)
			{
				return format;
			}
			// index points just past the last decimal zero, so zeros are inserted or removed right
			// at that spot.
			if (index >= 0)
			{
				if (oldDecimals < decimals)
				{
					sb.Insert(index, new string('0', decimals - oldDecimals));
				}
				else
				{
					// Going to zero decimals removes the dot as well: "0.00" with decimals 0
					// removes three characters ending at index 4, leaving "0".
					int removeLength = oldDecimals - decimals;
					if (decimals == 0)
					{
						removeLength++;
					}
					sb.Remove(index - removeLength, removeLength);
				}
			}
			else
			{
				// With no dot yet, the new decimals go before any percent suffix; for example,
				// "0\%" with 2 becomes "0.00\%".
				if (GetIsPercent(format))
				{
					index = format.Length - PercentSuffix.Length;
				}
				else
				{
					index = format.Length;
				}
				sb.Insert(index, "." + new string('0', decimals));
			}
			return sb.ToString();
		}

		public static string SetSymbol(string format, bool currency, bool percent)
		{
			// Currency is handled first and returns at once; the percent state is only checked
			// when the currency state already matches.
			if (GetIsCurrency(format) != currency)
			{
				if (currency)
				{
					return CurrencyPrefix + format;
				}
				return format.Substring(CurrencyPrefix.Length);
			}
			if (GetIsPercent(format) != percent)
			{
				if (percent)
				{
					return format + PercentSuffix;
				}
				return format.Substring(0, format.Length - PercentSuffix.Length);
			}
			return format;
		}

		public static string SetThousands(string format, bool thousands)
		{
			if (GetThousands(format) != thousands)
			{
				int index;
				// The thousands part sits right after any currency prefix, which is where Create
				// puts it.
				if (GetIsCurrency(format))
				{
					index = CurrencyPrefix.Length;
				}
				else
				{
					index = 0;
				}
				if (thousands)
				{
					return format.Insert(index, ThousandsPart);
				}
				return format.Remove(index, ThousandsPart.Length);
			}
			return format;
		}

		public static int GetDecimals(string format)
		{
			CheckFormat(format);
			int index, decimals;
			GetDecimals(format, out decimals, out index);
			return decimals;
		}

		private static void GetDecimals(string format, out int decimals, out int index)
		{
			decimals = 0;
			// With no dot, index stays -1 and decimals stays 0. Otherwise index stops on the first
			// non-zero character after the zeros; for example, "0.00\%" gives 2 decimals and index
			// 4.
			index = format.IndexOf('.');
			if (index > 0)
			{
				while (++index < format.Length && format[index] == '0')
				{
					decimals++;
				}
			}
		}

		public static bool GetIsCurrency(string format)
		{
			CheckFormat(format);
			return format.StartsWith(CurrencyPrefix);
		}

		public static bool GetIsPercent(string format)
		{
			CheckFormat(format);
			return format.EndsWith(PercentSuffix);
		}

		public static bool GetThousands(string format)
		{
			CheckFormat(format);
			return format.Contains(ThousandsPart);
		}

		/// <summary>
		/// Strips only the currency prefix; a percent suffix stays in the returned part.
		/// </summary>
		public static string GetNumberPart(string format, out bool currency)
		{
			CheckFormat(format);
			currency = format.StartsWith(CurrencyPrefix);
			if (currency)
			{
				return format.Substring(CurrencyPrefix.Length);
			}
			return format;
		}

		private static void CheckFormat(string format)
		{
			if (format == null)
			{
				throw new ArgumentNullException("format");
			}
		}
	}
}
