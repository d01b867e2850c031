using System;
using dalraRa.Shared;

namespace dalraRa.ReportTemplates
{
    /// <summary>
    /// Values of the standard geographies that the boundaries fall in, optionally matched to a
    /// store layer. Registers its XML element when first used.
    /// </summary>
    [System.Runtime.InteropServices.Guid(Guid)]
    [XmlElement("StdGeoValues")]
    public sealed class StdGeoValuesMeta : TradeAreaCalculatorMeta
    {
        public const string Guid = "0681F73D-3C8B-45E0-ADB2-60214354ED9E";

        public static readonly MetaProperty StdGeosProperty;
        public static readonly MetaProperty StoresProperty;
        public static readonly MetaProperty StoreIdProperty;
        public static readonly MetaProperty BoundaryStoreIdProperty;

        static StdGeoValuesMeta()
        {
            Type owner = typeof(StdGeoValuesMeta);
            StdGeosProperty = MetaProperty.Register("StdGeos", owner, typeof(IBdsReference), new MetaProperty.Metadata(null, MetaPropertyOptions.MergeSignificant));
            StoresProperty = MetaProperty.Register("Stores", owner, typeof(ILayerReference), new MetaProperty.Metadata(null, MetaPropertyOptions.MergeSignificant));
            StoreIdProperty = MetaProperty.Register("StoreId", owner, typeof(string), new MetaProperty.Metadata(null));
            BoundaryStoreIdProperty = MetaProperty.Register("BoundaryStoreId", owner, typeof(string), new MetaProperty.Metadata(null));
            FieldsProperty.OverrideMetadata(owner, new MetaProperty.Metadata { Alias = "Standard Geography Fields" });
            RegisterType(owner);
        }

        /// <summary>
        /// The standard geography layer whose values are read.
        /// </summary>
        public IBdsReference StdGeos
        {
            get { return (IBdsReference)GetValue(StdGeosProperty); }
            set { SetValue(StdGeosProperty, value); }
        }

        public ILayerReference Stores
        {
            get { return (ILayerReference)GetValue(StoresProperty); }
            set { SetValue(StoresProperty, value); }
        }

        /// <summary>
        /// The store ID field of the store layer.
        /// </summary>
        public string StoreId
        {
            get { return (string)GetValue(StoreIdProperty); }
            set { SetValue(StoreIdProperty, value); }
        }

        /// <summary>
        /// The field of the boundary layer that holds the store ID.
        /// </summary>
        public string BoundaryStoreId
        {
            get { return (string)GetValue(BoundaryStoreIdProperty); }
            set { SetValue(BoundaryStoreIdProperty, value); }
        }


        public override string TypeDisplayName
        {
            get { return "Standard Geography Values"; }
        }
    }
}
