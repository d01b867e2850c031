namespace dalraRa.ReportTemplates
{
	using System;

	using dalraRa.ReportingCoreBase;
	using dalraRa.Shared;

	/// <summary>
	/// Stores the filter type and value on a metadata element through registered MetaProperty
	/// entries, using the base class's GetValue and SetValue.
	/// </summary>
	[XmlElement("LocatorStoresFilter")]
	public class LocatorStoresFilter : ValueElement
	{
		private static readonly MetaProperty TypeProperty;

		private static readonly MetaProperty ValueProperty;

		/// <summary>
		/// Type defaults to All and Value to null. Both are merge-significant and cannot reference
		/// a parameter. The inherited Name property is hidden from the editor for this type only.
		/// </summary>
		static LocatorStoresFilter()
		{
			var thisType = typeof(LocatorStoresFilter);
			TypeProperty = MetaProperty.Register(
				name: "Type",
				ownerType: thisType,
				propertyType: typeof(LocatorStoresFilterType),
				metadata: new MetaProperty.Metadata(LocatorStoresFilterType.All, MetaPropertyOptions.MergeSignificant)
				{
					CanReferenceParameter = false
				});

			ValueProperty = MetaProperty.Register(
				name: "Value",
				ownerType: thisType,
				propertyType: typeof(string),
				metadata: new MetaProperty.Metadata(null, MetaPropertyOptions.MergeSignificant)
				{
					CanReferenceParameter = false
				});

			NameProperty.OverrideMetadata(
				forType: thisType,
				metadata: new MetaProperty.Metadata
				{
					Options = MetaPropertyOptions.EditorInvisible
				});
		}

		public LocatorStoresFilterType Type
		{
			// The cast holds because the property is registered with this enum type.
			get { return (LocatorStoresFilterType)this.GetValue(TypeProperty); }
			set { this.SetValue(TypeProperty, value); }
		}

		public string Value
		{
			get { return (string)this.GetValue(ValueProperty); }
			set { this.SetValue(ValueProperty, value); }
		}
	}
}
