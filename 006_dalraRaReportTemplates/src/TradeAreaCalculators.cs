/*
 * Declares report-template meta elements for trade-area output: a plain Distance field, a
 * Direction field whose data type defaults to string, and an enum parameter for DistanceCalcType.
 * It also declares SpecialTradeAreaFieldsMeta, a calculator that offers five fixed fields with
 * report-specific aliases. That calculator carries a MultiRing flag that is kept when merging.
 */
using System;
using dalraRa.Shared;
using dalraRa.ReportingCoreBase;

namespace dalraRa.ReportTemplates
{
	[XmlElement("Distance")]
	public class Distance : FieldMeta
	{}

	[XmlElement("Direction")]
	public class Direction : FieldMeta
	{
		static Direction()
		{
			// Overrides only the default of Type for Direction, so a new Direction reports
			// DataType.String while other FieldMeta types keep their own default.
			TypeProperty.OverrideMetadata(typeof(Direction), new MetaProperty.Metadata(DataType.String));
		}

	}

	[XmlElement("DistanceCalcType")]   
	class DistanceCalcTypeParameter : EnumParameter<DistanceCalcType>
	{}

	[XmlElement("SpecialTradeAreaFields")]
	public sealed class SpecialTradeAreaFieldsMeta : TradeAreaCalculatorMeta
	{
		/// <summary>
		/// Defaults to false. MergeWith keeps it true once either side has set it.
		/// </summary>
		public static readonly MetaProperty MultiRingProperty = MetaProperty.Register("MultiRing", typeof(SpecialTradeAreaFieldsMeta), typeof(bool), new MetaProperty.Metadata(Boxes.False) );

		static SpecialTradeAreaFieldsMeta()
		{
			CalculatorMeta.FieldsProperty.OverrideMetadata(typeof(SpecialTradeAreaFieldsMeta), new MetaProperty.Metadata() { Alias = "Special Fields" });
		}
		public override double ExecutionTimeEstimate
		{
			// A constant estimate that does not depend on which fields are chosen.
			get { return 0.1; }
		}

		public bool MultiRing
		{
			get { return (bool) GetValue(MultiRingProperty); }
			set { SetValue(MultiRingProperty, Boxes.Box(value)); }
		}

		public override string TypeDisplayName
		{
			get { return dalraRa.ReportTemplates.res.localization.IDS_SPECIALTRADEAREAFIELDS_DISPLAYNAME; }
		}

		protected override FieldCollection GetAllSupportedFields(ReportEditorConnection connection)
		{
			connection.GetBdsService();

			// Merge the selected template fields with the "special" fields.
			// The tricky part is that we need to customize the alias of a few standard fields...
			var result = CreateFieldCollection();

			var store = new SpecialField()
			{
				Name = "STORE_ADDR",
				Alias = "Header1"
			};

			var marketName = new SpecialField()
			{
				Name = "AREA_DESC2",
				Alias = "Header2"
			};

			var storeY = new SpecialField()
			{
				Name = "STORE_LAT",
				Alias = "Latitude"
			};

			var storeX = new SpecialField()
			{
				Name = "STORE_LONG",
				Alias = "Longitude"
			};

			var storeId2 = new SpecialField()
			{
				Name = "SITE_NAME",
				Alias = "SiteName"
			};

			// For each of the five names, a field already in Fields is reused with its Alias
			// overwritten, which changes the configured field itself. Otherwise the new
			// SpecialField is added. The five are added to the result in this order.
			var fields = Fields;
			SpecialField[] special = { store, marketName, storeY, storeX, storeId2 };
			foreach(var sp in special)
			{
				FieldMeta existing;
				if (!fields.TryGetValue(sp.Name, out existing))
					existing = sp;
				else
					existing.Alias = sp.Alias;

				result.Add(existing);
			}

			return result;
		}

		public override MergeResult MergeWith(MetaElement other)
		{
			var result = base.MergeWith (other);
			// The cast throws InvalidCastException if other is not a SpecialTradeAreaFieldsMeta.
			// MultiRing is only raised here and never cleared, so merging false into true leaves
			// it true.
			var o = (SpecialTradeAreaFieldsMeta) other;
			if (o.MultiRing)
				MultiRing = true;
			return result;
		}
	}
}
