/*
 * Converts the two locator filter kinds used as layer sub-parameters to and from short text.
 * LocatorStoresFilterParameter writes a store filter as "id=value", "name=value", "selected" or
 * "all". LocatorPointsFilterParameter writes a point filter as "within <value> <unit>", "nearest
 * <value> points" or "selected", and LocatorPointsFilter holds the meta-property values that those
 * strings encode. Both parsers accept any case-insensitive prefix of a keyword. On blank or
 * unrecognised input, both fall back to a new default filter.
 */
using System;
using dalraRa.Shared;
using System.Linq;

namespace dalraRa.ReportTemplates
{
	[XmlElement("LocatorStoresFilterParam")]
	public class LocatorStoresFilterParameter : LayerSubParameter<LocatorStoresFilter>
	{
		public static readonly MetaProperty IDFieldProperty = MetaProperty.Register("IDField", typeof(LocatorStoresFilterParameter), typeof(string));
		public static readonly MetaProperty NameFieldProperty = MetaProperty.Register("NameField", typeof(LocatorStoresFilterParameter), typeof(string));

		public string IDField
		{
			get { return (string) GetValue(IDFieldProperty); }
			set { SetValue(IDFieldProperty, value); }
		}

		public string NameField
		{
			get { return (string) GetValue(NameFieldProperty); }
			set { SetValue(NameFieldProperty, value); }
		}

		/// <summary>
		/// Keywords shared by ValueToString and ValueFromString, so changing one changes both the
		/// written form and what the parser accepts.
		/// </summary>
		const string equals = "=";
		const string all = "all";
		const string id = "id";
		const string name = "name";
		const string selected = "selected";

		/// <summary>
		/// Filter.Value is appended as is, so a store filter by id 42 becomes "id=42". Any type
		/// other than ById, ByName or Selected is written as "all".
		/// </summary>
		public static string ValueToString(LocatorStoresFilter filter)
		{
			switch (filter.Type)
			{
				case LocatorStoresFilterType.ById:
					return id + equals + filter.Value;
				case LocatorStoresFilterType.ByName:
					return name + equals + filter.Value;
				case LocatorStoresFilterType.Selected:
					return selected;
				default:
					return all;
			}
		}

		public static LocatorStoresFilter ValueFromString(string text)
		{
			if (string.IsNullOrWhiteSpace(text))
				return new LocatorStoresFilter();
			
			// Splitting on '=' with empty entries dropped turns "id=42" into ["id","42"]. "id="
			// gives only ["id"], so it no longer qualifies as an id filter. If a value itself
			// contains '=', only the text before that sign is kept.
			var parts = text.Split(new string[] { equals }, StringSplitOptions.RemoveEmptyEntries);
			// The test is reversed: parts[0] must be a prefix of the keyword, so "i", "ID" and
			// "id" all select ById. Id is tried before name, and name before selected.
			if (parts.Length >= 2 && id.StartsWith(parts[0], StringComparison.OrdinalIgnoreCase))
				return new LocatorStoresFilter() { Type = LocatorStoresFilterType.ById, Value = parts[1] };
			else if (parts.Length >= 2 && name.StartsWith(parts[0], StringComparison.OrdinalIgnoreCase))
				return new LocatorStoresFilter() { Type = LocatorStoresFilterType.ByName, Value = parts[1] };
			else if (parts.Length >= 1 && selected.StartsWith(parts[0], StringComparison.OrdinalIgnoreCase))
				return new LocatorStoresFilter() { Type = LocatorStoresFilterType.Selected };
			
			// Reached for "all" and for any unrecognised keyword such as "x=1", giving the same
			// result as blank input.
			return new LocatorStoresFilter();
		}
	}

	/// <summary>
	/// A fresh instance defaults, by its registered metadata, to a distance filter of 20 miles.
	/// Type, Units and Value are marked merge-significant and cannot reference a parameter.
	/// </summary>
	[XmlElement("LocatorPointsFilter")]
	public class LocatorPointsFilter : ValueElement
	{
		static readonly MetaProperty BoundariesProperty = MetaProperty.Register("Boundaries", typeof(LocatorPointsFilter), typeof(ILayerReference));
		static readonly MetaProperty BoundariesStoreIdFieldProperty = MetaProperty.Register("BoundariesStoreIdField", typeof(LocatorPointsFilter), typeof(string));
		static readonly MetaProperty TypeProperty = MetaProperty.Register("Type", typeof(LocatorPointsFilter), typeof(LocatorPointsFilterType), new MetaProperty.Metadata(LocatorPointsFilterType.Distance, MetaPropertyOptions.MergeSignificant) { CanReferenceParameter = false });
		static readonly MetaProperty UnitsProperty = MetaProperty.Register("Units", typeof(LocatorPointsFilter), typeof(Units), new MetaProperty.Metadata(Units.esriMiles, MetaPropertyOptions.MergeSignificant) { CanReferenceParameter = false });
		static readonly MetaProperty ValueProperty = MetaProperty.Register("Value", typeof(LocatorPointsFilter), typeof(double), new MetaProperty.Metadata(20.0, MetaPropertyOptions.MergeSignificant) { CanReferenceParameter = false });

		static readonly MetaProperty WhereClauseProperty = MetaProperty.Register("WhereClause", typeof(LocatorPointsFilter), typeof(string));

		static LocatorPointsFilter()
		{
			// Hides the inherited Name from the editor for this type only.
			NameProperty.OverrideMetadata(typeof(LocatorPointsFilter), new MetaProperty.Metadata() { Options = MetaPropertyOptions.EditorInvisible } );
		}

		public ILayerReference Boundaries
		{
			get { return (ILayerReference) GetValue(BoundariesProperty); }
			set { SetValue(BoundariesProperty, value); }
		}

		public string BoundariesStoreIdField
		{
			get { return (string) GetValue(BoundariesStoreIdFieldProperty); }
			set { SetValue(BoundariesStoreIdFieldProperty, value); }
		}

		public LocatorPointsFilterType Type
		{
			get { return (LocatorPointsFilterType) GetValue(TypeProperty); }
			set { SetValue(TypeProperty, value); }
		}

		public Units Units
		{
			get { return (Units) GetValue(UnitsProperty); }
			set { SetValue(UnitsProperty, value); }
		}

		public double Value
		{
			get { return (double) GetValue(ValueProperty); }
			set { SetValue(ValueProperty, value); }
		}

		public string WhereClause
		{
			get { return (string) GetValue(WhereClauseProperty); }
			set { SetValue(WhereClauseProperty, value); }
		}
	}

	[XmlElement("LocatorPointsFilterParam")]
	public class LocatorPointsFilterParameter : LayerSubParameter<LocatorPointsFilter>
	{
		const string space = " ";
		const string within = "within";
		const string nearest = "nearest";
		const string selected = "selected";
		const string centimeters = "centimeters";
		const string decimaldegrees = "decimaldegrees";
		const string decimeters = "decimeters";
		const string feet = "feet";
		const string inches = "inches";
		const string kilometers = "kilometers";
		const string meters = "meters";
		const string millimeters = "millimeters";
		const string nauticalmiles = "nauticalmiles";
		const string yards = "yards";
		const string miles = "miles";

		/// <summary>
		/// Numbers use the invariant culture so the text parses back the same on any machine, e.g.
		/// 2.5 kilometres is written as "within 2.5 kilometers" rather than "2,5". A Count filter
		/// of 5 gives "nearest 5 points", and an unknown type gives an empty string.
		/// </summary>
		public static string ValueToString(LocatorPointsFilter filter)
		{
			switch (filter.Type)
			{
				case LocatorPointsFilterType.Distance:
					return within + space + filter.Value.ToString(System.Globalization.NumberFormatInfo.InvariantInfo) + space + UnitToString(filter.Units);
				case LocatorPointsFilterType.Count:
					return nearest + space + filter.Value.ToString(System.Globalization.NumberFormatInfo.InvariantInfo) + " points";
				case LocatorPointsFilterType.Selected:
					return selected;
				default:
					return "";
			}
		}

		public static LocatorPointsFilter ValueFromString(string text)
		{
			if (string.IsNullOrWhiteSpace(text))
				return new LocatorPointsFilter();
			
			// Text that is not blank yields at least one part here, so reading parts[0] is safe.
			// Runs of spaces collapse because empty entries are removed.
			var parts = text.Split(new string[] { space }, StringSplitOptions.RemoveEmptyEntries);
			double d;
			// Here too parts[0] only needs to be a prefix of the keyword, so "w 3 mi" is a 3-mile
			// distance filter. A matched keyword with too few parts or an unparsable number falls
			// through to the default filter at the end.
			if (within.StartsWith(parts[0], StringComparison.OrdinalIgnoreCase))
			{
				if (parts.Length >= 3 && double.TryParse(parts[1], System.Globalization.NumberStyles.Float, System.Globalization.NumberFormatInfo.InvariantInfo, out d))
					return new LocatorPointsFilter() { Type = LocatorPointsFilterType.Distance, Value = d, Units = UnitsFromString(parts[2]) };
			}
			else if (nearest.StartsWith(parts[0], StringComparison.OrdinalIgnoreCase))
			{
				// Only the number is read, so the trailing "points" that ValueToString writes is
				// optional.
				if (parts.Length >= 2 && double.TryParse(parts[1], System.Globalization.NumberStyles.Float, System.Globalization.NumberFormatInfo.InvariantInfo, out d))
					return new LocatorPointsFilter() { Type = LocatorPointsFilterType.Count, Value = d };
			}
			else if (selected.StartsWith(parts[0], StringComparison.OrdinalIgnoreCase))
				return new LocatorPointsFilter() { Type = LocatorPointsFilterType.Selected };

			return new LocatorPointsFilter();
		}

		/// <summary>
		/// Any unit not listed, including esriMiles itself, is written as "miles".
		/// </summary>
		private static string UnitToString(Units units)
		{
			switch (units)
			{
				case Units.esriCentimeters:
					return centimeters;
				case Units.esriDecimalDegrees:
					return decimaldegrees;
				case Units.esriDecimeters:
					return decimeters;
				case Units.esriFeet:
					return feet;
				case Units.esriInches:
					return inches;
				case Units.esriKilometers:
					return kilometers;
				case Units.esriMeters:
					return meters;
				case Units.esriMillimeters:
					return millimeters;
				case Units.esriNauticalMiles:
					return nauticalmiles;
				case Units.esriYards:
					return yards;
				default:
					return miles;
			}
		}

		/// <summary>
		/// Prefixes are matched in a fixed order, and the first keyword that starts with the text
		/// wins. "m" and "mil" give miles, "me" gives meters and "mill" gives millimeters. "dec"
		/// and "decim" both give decimal degrees, so decimeters needs "decime". Text that matches
		/// nothing, such as "km", also gives miles.
		/// </summary>
		private static Units UnitsFromString(string units)
		{
			if (miles.StartsWith(units, StringComparison.OrdinalIgnoreCase))
				return Units.esriMiles;
			else if (centimeters.StartsWith(units, StringComparison.OrdinalIgnoreCase))
				return Units.esriCentimeters;
			else if (decimaldegrees.StartsWith(units, StringComparison.OrdinalIgnoreCase))
				return Units.esriDecimalDegrees;
			else if (decimeters.StartsWith(units, StringComparison.OrdinalIgnoreCase))
				return Units.esriDecimeters;
			else if (feet.StartsWith(units, StringComparison.OrdinalIgnoreCase))
				return Units.esriFeet;
			else if (inches.StartsWith(units, StringComparison.OrdinalIgnoreCase))
				return Units.esriInches;
			else if (kilometers.StartsWith(units, StringComparison.OrdinalIgnoreCase))
				return Units.esriKilometers;
			else if (meters.StartsWith(units, StringComparison.OrdinalIgnoreCase))
				return Units.esriMeters;
			else if (millimeters.StartsWith(units, StringComparison.OrdinalIgnoreCase))
				return Units.esriMillimeters;
			else if (nauticalmiles.StartsWith(units, StringComparison.OrdinalIgnoreCase))
				return Units.esriNauticalMiles;
			else if (yards.StartsWith(units, StringComparison.OrdinalIgnoreCase))
				return Units.esriYards;
			else
				return Units.esriMiles; 
		}
	}
}
