/*
 * Converts property values to and from invariant strings, choosing one Converter subclass per
 * type. ForType picks the converter in this order: arrays get a cached ArrayConverter built for
 * their element type, IConvertible types share the generic converter, registered types use their
 * own converter, and nullable types resolve to their underlying type. Any other type throws.
 * IsTypeSupported follows the same order without throwing. ToString maps null to null before any
 * converter runs, and the array converter calls back into ToString and FromString for each
 * element.
 */
using dalraRa.Shared;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Version = System.Version;

namespace dalraRa.ReportTemplates
{
	public abstract class Converter
	{
		static Converter genericConverter = new GenericConverter();
		/// <summary>
		/// simpleConverters is filled once by the static constructor; arrayConverters grows in
		/// ForType, with one entry per array type.
		/// </summary>
		static Dictionary<Type, Converter> simpleConverters;
		static Dictionary<Type, Converter> arrayConverters;

		static Converter()
		{
			simpleConverters = new Dictionary<Type, Converter>();
			arrayConverters = new Dictionary<Type, Converter>();

			simpleConverters.Add(typeof(ILayerReference), new LayerReferenceConverter());
			simpleConverters.Add(typeof(IBdsReference), new BdsReferenceConverter());
			simpleConverters.Add(typeof(Size), new SizeConverter());
			simpleConverters.Add(typeof(Version), new VersionConverter());
		}

		public static bool IsTypeSupported(Type t)
		{
			// An array type is supported exactly when its element type is, so int[][] checks int[]
			// and then int.
			if (t.IsArray)
				return IsTypeSupported(t.GetElementType());

			if (typeof(IConvertible).IsAssignableFrom(t))
				return true;

			if (simpleConverters.ContainsKey(t))
				return true;

			// A type like int? passes here because its argument int is IConvertible.
			if (t.IsNullable() && IsTypeSupported(t.GetGenericArguments()[0]))
				return true;

			return false;
		}

		public static string ToString(object value, Type valueType)
		{
			if (value == null)
				return null;
			return ForType(valueType).ConvertToString(value, valueType);
		}

		public static object FromString(string s, Type targetType)
		{
			return ForType(targetType).ConvertFromString(s, targetType);
		}

		static Converter ForType(Type t)
		{
			Converter converter;

			if (t.IsArray)
			{
				// The ArrayConverter for the element type is built by reflection on first use and
				// then reused from the cache.
				if (!arrayConverters.TryGetValue(t, out converter))
				{
					Type elementType = t.GetElementType();
					converter = (Converter) Activator.CreateInstance(typeof(ArrayConverter<>).MakeGenericType(elementType));
					arrayConverters.Add(t, converter);
				}
				return converter;
			}

			if (typeof(IConvertible).IsAssignableFrom(t))
				return genericConverter;
			if (simpleConverters.TryGetValue(t, out converter))
				return converter;
			if (t.IsNullable())
				return ForType(t.GetGenericArguments()[0]);
			throw new ArgumentException("Converter is not registered for type " + t.FullName);
		}

		protected abstract string ConvertToString(object value, Type valueType);

		protected abstract object ConvertFromString(string s, Type targetType);

		class GenericConverter : Converter
		{
			protected override string ConvertToString(object value, Type valueType)
			{
				var convertible = (IConvertible)value;
				return convertible.ToString(CultureInfo.InvariantCulture);
			}

			protected override object ConvertFromString(string s, Type targetType)
			{
				// Any target that accepts a string, such as string itself, gets the text back
				// unchanged, including null.
				if (targetType.IsAssignableFrom(typeof(string)))
					return s;
				if (targetType.IsNullable())
				{
					// For a nullable target, null text gives null; otherwise parsing continues
					// with the underlying type, so "5" for int? yields 5.
					if (s == null)
						return null;
					targetType = targetType.GetGenericArguments()[0];
				}
				if (targetType.IsEnum)
					return Enum.Parse(targetType, s);
				// Invariant culture makes the text read back the same way whatever the current
				// culture is.
				return Convert.ChangeType(s, targetType, CultureInfo.InvariantCulture);
			}
		}

		class ArrayConverter<T> : Converter
		{
			private static readonly T[] EmptyArray = new T[0];
			private const string comma = ",";

			protected override string ConvertToString(object value, Type valueType)
			{
				Type elementType = typeof(T);
				var sb = new StringBuilder();
				var arr = (T[])value;
				int n = arr.Length;
				for (int i = 0; i < n; i++)
				{
					// Each element is converted by the general ToString, its commas are escaped
					// with a backslash, and a comma is appended. For example, {"a,b","c"} becomes
					// a\,b,c.
					sb.Append(Escape(ToString(arr[i], elementType)) + comma);
				}

				// Drops the trailing separator; an empty array yields an empty string.
				if (sb.Length > 0)
					sb.Length--;
				return sb.ToString();
			}

			protected override object ConvertFromString(string s, Type targetType)
			{
				// Null reads back as an empty array. An empty string gives a one-element array
				// parsed from "" for string elements, and an empty array otherwise.
				if (s == null)
					return EmptyArray;
				Type elementType = typeof(T);
				if (s.Length == 0 && !elementType.IsAssignableFrom(typeof(string)))
					return EmptyArray;
				// The lookbehind splits only at commas without a backslash before them, so a\,b,c
				// splits into a\,b and c, and Unescape then restores a,b.
				string[] strings = Regex.Split(s, @"(?<!\\)" + comma);
				int n = strings.Length;
				var arr = new T[n];
				for (int i = 0; i < n; i++)
				{
					arr[i] = (T)FromString(Unescape(strings[i]), elementType);
				}
				return arr;
			}

			private static string Escape(string s)
			{
				return s.Replace(comma, "\\" + comma);
			}

			private static string Unescape(string s)
			{
				return s.Replace("\\" + comma, comma);
			}
		}

		class LayerReferenceConverter : Converter
		{
			protected override string ConvertToString(object value, Type valueType)
			{
				var reference = (ILayerReference)value;
				return reference.Text;
			}

			protected override object ConvertFromString(string s, Type targetType)
			{
				// Only the text is kept, so reading back builds a simple reference that holds just
				// that text.
				return new LayerReferenceSimple { Text = s };
			}
		}

		class BdsReferenceConverter : Converter
		{
			protected override string ConvertToString(object value, Type valueType)
			{
				var bdsReference = (IBdsReference)value;
				return bdsReference.Text;
			}

			protected override object ConvertFromString(string s, Type targetType)
			{
				// The second BdsReference argument is null, so only the text is restored.
				return new BdsReference(s, null);
			}
		}

		class SizeConverter : Converter
		{
			protected override string ConvertToString(object value, Type valueType)
			{
				var size = (Size)value;
				// Written as width,height, so a 640 by 480 size becomes 640,480.
				return size.Width.ToString() + "," + size.Height;
			}

			protected override object ConvertFromString(string s, Type targetType)
			{
				int i = s.IndexOf(',');
				// Splits at the first comma: 640,480 gives width 640 and height 480.
				return new Size(int.Parse(s.Substring(0, i)), int.Parse(s.Substring(i + 1)));
			}
		}

		class VersionConverter : Converter
		{
			protected override string ConvertToString(object value, Type valueType)
			{
				return value.ToString();
			}

			protected override object ConvertFromString(string s, Type targetType)
			{
				return new Version(s);
			}
		}
	}
}
