/*
 * Describes a report calculator that relates a layer of stores to a layer of points, with filters,
 * display titles, a distance alias, a distance calculation type and a field collection for each
 * layer. The static constructor registers every property key and the related filter, parameter and
 * field types once; each instance then stores its values through GetValue and SetValue against
 * those keys. The instance constructor and Clone both call Init so that each meta owns its own
 * store and point field collections. GetAllSupportedFields adds Direction and Distance fields to
 * Fields when they are missing. The mandatory and join-significant lists both gain the Stores and
 * Points properties, and joining copies both filters from the other meta.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using dalraRa.Shared;
using dalraRa.ReportingCoreBase;

namespace dalraRa.ReportTemplates
{
    /// <summary>
    /// <b>BALocator</b>'s meta
    /// </summary>
    [System.Runtime.InteropServices.Guid(Guid)]
    [XmlElement("Locator")]
    public sealed class LocatorMeta : CalculatorMeta, IMappableCalculator
    {
        /// <summary>
        /// <b>BALocator</b> Guid
        /// </summary>
        public const string Guid = "CD1C03F6-D337-4dde-B9E6-74890C900AE5";

        /// <summary>
        /// These keys exist once per type and are assigned only in the static constructor; instance
        /// values live in the property store that the accessors below read and write.
        /// </summary>
        public static readonly MetaProperty PointFieldsProperty;
        public static readonly MetaProperty PointsFilterProperty;
        public static readonly MetaProperty PointsProperty;
        public static readonly MetaProperty PointsTitleProperty;
        public static readonly MetaProperty DistanceAliasProperty;
        public static readonly MetaProperty DistanceCalcTypeProperty;
        public static readonly MetaProperty StoreFieldsProperty;
        public static readonly MetaProperty StoresFilterProperty;
        public static readonly MetaProperty StoresProperty;
        public static readonly MetaProperty StoresTitleProperty;

        /// <summary>
        /// Registers properties and types at start.
        /// </summary>
        static LocatorMeta()
        {
            // Every key below is registered against this owner type.
            var owner = typeof (LocatorMeta);

            // Point and store field collections are hidden from the editor; this one is also given
            // display order 0.5.
            PointFieldsProperty = MetaProperty.Register("PointFields", owner, typeof (FieldCollection),
                                                        new MetaProperty.Metadata
                                                            {
                                                                Order = 0.5,
                                                                Alias = "Point Layer Fields",
                                                                Options =
                                                                    MetaPropertyOptions.EditorInvisible
                                                            });

            PointsFilterProperty = MetaProperty.Register("PointsFilter", owner, typeof(LocatorPointsFilter), new MetaProperty.Metadata(null));
            
            // Points, Stores and DistanceCalcType are the properties registered with
            // MergeSignificant.
            PointsProperty = MetaProperty.Register("Points", owner, typeof (ILayerReference),
                                                   new MetaProperty.Metadata(null,
                                                                             MetaPropertyOptions.MergeSignificant));
            PointsTitleProperty = MetaProperty.Register("PointsTitle", owner, typeof(string),
                                                   new MetaProperty.Metadata(null,
                                                                             MetaPropertyOptions.EditorInvisible));
            DistanceAliasProperty = MetaProperty.Register("DistanceAlias",owner,typeof (string),
                new MetaProperty.Metadata(null, MetaPropertyOptions.EditorInvisible));
            // DistanceCalcType is the only property here registered with a non-null first metadata
            // argument (Planar).
            DistanceCalcTypeProperty = MetaProperty.Register("DistanceCalcType", owner, typeof(DistanceCalcType), new MetaProperty.Metadata(DistanceCalcType.Planar,MetaPropertyOptions.MergeSignificant));

            StoreFieldsProperty = MetaProperty.Register("StoreFields", owner, typeof (FieldCollection),
                                                        new MetaProperty.Metadata
                                                            {
                                                                Alias = "Store Layer Fields",
                                                                Options =
                                                                    MetaPropertyOptions.EditorInvisible
                                                            });
            
            StoresFilterProperty = MetaProperty.Register("StoresFilter", owner, typeof(LocatorStoresFilter), new MetaProperty.Metadata(null));
            StoresProperty = MetaProperty.Register("Stores", owner, typeof (ILayerReference),
                                                   new MetaProperty.Metadata(null,
                                                                             MetaPropertyOptions.MergeSignificant));
            StoresTitleProperty = MetaProperty.Register("StoresTitle", owner, typeof(string),
                                                   new MetaProperty.Metadata(null,
                                                                             MetaPropertyOptions.EditorInvisible));

            // This changes the inherited Fields alias only for this owner type, so other
            // calculators keep their own alias.
            FieldsProperty.OverrideMetadata(owner, new MetaProperty.Metadata {Alias = "Locator Fields"});

            // Registers the meta itself, its filter and parameter types, and the Distance and
            // Direction field types.
            RegisterType(typeof (LocatorMeta));
            RegisterType(typeof (LocatorStoresFilter));
            RegisterType(typeof (LocatorStoresFilterParameter));
            RegisterType(typeof (LocatorPointsFilter));
            RegisterType(typeof (LocatorPointsFilterParameter));
            RegisterType(typeof (Distance));
            RegisterType(typeof (Direction));
            RegisterType(typeof (DistanceCalcTypeParameter));

        }

        /// <summary>
        /// Meta creation
        /// </summary>
        public LocatorMeta()
        {
            // Without Init, PointFields and StoreFields would have no collection of their own.
            Init();
        }

        /// <summary>
        /// New meta creation
        /// </summary>
        private void Init()
        {
            // Each collection is built with this meta and its own property key, which binds it to
            // that property.
            PointFields = new FieldCollection(
                this, PointFieldsProperty);
            StoreFields = new FieldCollection(
                this, StoreFieldsProperty);
        }

        #region Properties

        public FieldCollection PointFields
        {
            get { return (FieldCollection) GetValue(PointFieldsProperty); }
            set { SetValue(PointFieldsProperty, value); }
        }

        public ILayerReference Points
        {
            get { return (ILayerReference)GetValue(PointsProperty); }
            set { SetValue(PointsProperty, value); }
        }

        public LocatorPointsFilter PointsFilter
        {
            get { return (LocatorPointsFilter) GetValue(PointsFilterProperty); }
            set { SetValue(PointsFilterProperty, value); }
        }

        public string PointsTitle
        {
            get { return (string)GetValue(PointsTitleProperty); }
            set { SetValue(PointsTitleProperty, value); }
        }

        public string DistanceAlias
        {
            get
            {
                return (string)GetValue(DistanceAliasProperty);
            }
            set
            {
                SetValue(DistanceAliasProperty,value);
            }
        }

        public DistanceCalcType DistanceCalcType
        {
            get
            {
                return (DistanceCalcType)GetValue(DistanceCalcTypeProperty);
            }
            set
            {
                SetValue(DistanceCalcTypeProperty, value);
            }
        }

        public FieldCollection StoreFields
        {
            get { return (FieldCollection) GetValue(StoreFieldsProperty); }
            // Only Init assigns StoreFields, because the setter is private; PointFields can still
            // be replaced from outside.
            private set { SetValue(StoreFieldsProperty, value); }
        }

        public ILayerReference Stores
        {
            get { return (ILayerReference)GetValue(StoresProperty); }
            set { SetValue(StoresProperty, value); }
        }

        public LocatorStoresFilter StoresFilter
        {
            get { return (LocatorStoresFilter) GetValue(StoresFilterProperty); }
            set { SetValue(StoresFilterProperty, value); }
        }

        public string StoresTitle
        {
            get { return (string)GetValue(StoresTitleProperty); }
            set { SetValue(StoresTitleProperty, value); }
        }

        #endregion

        /// <summary>
        /// Whatever base.Clone left in the two field properties is replaced by new collections
        /// owned by the clone. Those collections are then filled from this instance's collections
        /// using the same parameters map.
        /// </summary>
        public override object Clone(IDictionary<string, Parameter> parameters)
        {
            var clone = (LocatorMeta) base.Clone(parameters);
            clone.Init();
            CloneHelper.CopyFrom(clone.StoreFields, StoreFields, parameters);
            CloneHelper.CopyFrom(clone.PointFields, PointFields, parameters);
            return clone;
        }

        protected override FieldCollection GetAllSupportedFields(ReportEditorConnection connection)
        {
            connection.GetBdsService();

            // traverse fields
            var hasNoDirection = true;
            // The flags stay true until a field of the matching type is found, so an empty Fields
            // gets both fields added.
            var hasNoDistance = true;
            // list is the meta's own Fields collection, not a copy, so the Add calls below change
            // this meta, and the returned collection is that same object.
            var list = Fields;
            foreach (var field in list)
            {
                // Only the type matters here; a Distance field under any name counts as present.
                if (field is Distance)
                    hasNoDistance = false;
                else if (field is Direction)
                    hasNoDirection = false;
            }

            // add missing fields
            if (hasNoDirection)
            {
                // The name starts as "DIRECTION" and goes through ValidateFieldName with
                // IsFreeFieldName, so a clash with an existing name is handled there. For example,
                // if Fields holds only a Distance field, only a Direction field is added, and a
                // second call adds nothing.
                list.Add(new Direction
                             {
                                 Name = FieldChecker.ValidateFieldName("DIRECTION", IsFreeFieldName)
                             });
            }
            // Distance is handled the same way, starting from "DISTANCE"; when both fields are
            // missing it is added after Direction.
            if (hasNoDistance)
            {
                list.Add(new Distance
                             {
                                 Name = FieldChecker.ValidateFieldName("DISTANCE", IsFreeFieldName)
                             });
            }

            // finished
            return list;
        }

        /// <summary>
        /// Stores and Points are appended after the base class's mandatory properties.
        /// </summary>
        protected override void GetMandatoryProperties(IList<MetaProperty> result)
        {
            base.GetMandatoryProperties(result);
            result.Add(StoresProperty);
            result.Add(PointsProperty);
        }

        public override string TypeDisplayName
        {
            get { return res.localization.IDS_LOCATOR_DISPLAYNAME; }
        }

        /// <summary>
        /// The explicit interface exposes the Points layer property as the details layer.
        /// </summary>
        MetaProperty IMappableCalculator.DetailsLayerProperty
        {
            get { return PointsProperty; }
        }

        MetaProperty IMappableCalculator.UnionByProperty
        {
            // No union-by property is offered, so callers of this interface receive null.
            get { return null; }
        }

        /// <summary>
        /// Stores and Points are added after the base class's join-significant properties.
        /// </summary>
        protected override void GetJoinSignificantProperties(IList<MetaProperty> result)
        {
            base.GetJoinSignificantProperties(result);
            result.Add(StoresProperty);
            result.Add(PointsProperty);
        }

        protected override void JoinImpl(CalculatorMeta other, DataJoin join)
        {
            base.JoinImpl(other, join);
            // Only the two filters are copied from the other meta here, after the base join has
            // run; the Stores and Points references are not copied by this method.
            CloneHelper.CopyValue(other, this, StoresFilterProperty);
            CloneHelper.CopyValue(other, this, PointsFilterProperty);
        }
    }
}
