/*
 * Keeps a registry of typed, named properties for meta elements, each with per-type metadata.
 * Register records a property under its name and owner type, gives it a global index in
 * registration order, and seals its default metadata. OverrideMetadata adds sealed metadata for a
 * subclass, taking unset fields from the nearest base entry. Lookups by type (GetMetadata,
 * FromName, GetProperties) walk the BaseType chain, so a subclass sees its ancestors' properties
 * and overrides. The three dictionaries and the index counter are static and shared by every
 * registered type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace dalraRa.ReportTemplates
{
    public class MetaProperty : IComparable<MetaProperty>
    {
        /// <summary>
        /// Keyed by GetHashCode(name, ownerType). Register adds entries with Dictionary.Add, so
        /// registering the same name twice on one owner throws ArgumentException.
        /// </summary>
        private static Dictionary<int, MetaProperty> propertyByName =
            new Dictionary<int, MetaProperty>();
        /// <summary>
        /// Holds per-type overrides, keyed the same way but with the overriding type in place of
        /// the owner, so there is at most one override per property name and type.
        /// </summary>
        private static Dictionary<int, Metadata> metadataOverrides = 
            new Dictionary<int, Metadata>();
        /// <summary>
        /// Lists each owner type's properties in registration order, for GetProperties.
        /// </summary>
        private static Dictionary<Type, List<MetaProperty>> propertiesByOwnerType =
            new Dictionary<Type, List<MetaProperty>>();

        /// <summary>
        /// Holds the next global index. Each Register call takes one, so indexes are unique and
        /// follow registration order.
        /// </summary>
        private static int globalIndexCount = 0;

        private Metadata defaultMetadata;
        private int globalIndex;

        /// <summary>
        /// Private, so Register is the only way to create a property.
        /// </summary>
        private MetaProperty()
        {
        }

        public static MetaProperty Register(string name, Type ownerType,
            Type propertyType)
        {
            return Register(name, ownerType, propertyType, null);
        }

        public static MetaProperty Register(string name, Type ownerType, 
            Type propertyType, Metadata metadata)
        {
            // With no metadata DefaultValue stays null. Registering a value-type property this
            // way, e.g. Register("X", t, typeof(int)), therefore makes CheckValue throw.
            if (metadata == null)
            {
                metadata = new Metadata();
            }
            // Sealing freezes the metadata. Later setter calls on it throw
            // InvalidOperationException, and passing the same instance to OverrideMetadata fails
            // inside Merge.
            metadata.Seal();

            var property = new MetaProperty();
            property.defaultMetadata = metadata;
            property.globalIndex = globalIndexCount++;

            property.Name = name;
            property.OwnerType = ownerType;
            property.Type = propertyType;
            // The default value must fit the property type, so a mismatched default fails at
            // registration.
            property.CheckValue(metadata.DefaultValue);
            propertyByName.Add(GetHashCode(name, ownerType), property);

            List<MetaProperty> properties;
            if (!propertiesByOwnerType.TryGetValue(ownerType, out properties))
            {
                properties = new List<MetaProperty>();
                propertiesByOwnerType.Add(ownerType, properties);
            }
            properties.Add(property);
            return property;
        }

        /// <summary>
        /// Reads the default metadata only, so a per-type override cannot change it.
        /// </summary>
        public bool IsAttached { get { return GetOption(MetaPropertyOptions.Attached); } }

        public bool CustomCloning(Type forType)
        {
            return GetOption(forType, MetaPropertyOptions.CustomCloning);
        }

        internal int GlobalIndex { get { return globalIndex; } }

        public string GetAlias(Type forType)
        {
            // Example: Parameter<T>.ValueProperty has Alias "Default Value", so GetAlias returns
            // that; a property with no alias falls back to Name.
            return (GetMetadata(forType).Alias ?? Name);
        }

        /// <summary>
        /// Walks from forType up the base types while forType is still a strict subclass of
        /// OwnerType, and returns the first override found. Reaching OwnerType, or starting from a
        /// type not derived from it, yields the default metadata. Example: for the ValueProperty of
        /// Parameter&lt;IBdsReference&gt;, GetMetadata(typeof(BdsParameter)) returns BdsParameter's
        /// override, and a subclass of BdsParameter finds the same override one step up.
        /// </summary>
        private Metadata GetMetadata(Type forType)
        {
            for (; (OwnerType != forType) && OwnerType.IsAssignableFrom(forType);
                forType = forType.BaseType)
            {
                Metadata metadata;
                if (metadataOverrides.TryGetValue(GetHashCode(Name, forType),
                    out metadata))
                {
                    return metadata;
                }
            }
            return defaultMetadata;
        }

        public bool IsEditorVisible(Type forType)
        {
            return !GetOption(forType, MetaPropertyOptions.EditorInvisible);
        }

        public bool IsMergeSignificant(Type forType)
        {
            return GetOption(forType, MetaPropertyOptions.MergeSignificant);
        }

        /// <summary>
        /// Comes from the default metadata, so overrides never change it even though Merge copies
        /// the flag.
        /// </summary>
        public bool CanReferenceParameter { get { return defaultMetadata.CanReferenceParameter; } }

        public bool CustomSerialization(Type forType)
        {
            return GetOption(forType, MetaPropertyOptions.CustomSerialization);
        }

        /// <summary>
        /// A type-independent variant that ignores overrides; IsAttached uses it.
        /// </summary>
        private bool GetOption(MetaPropertyOptions option)
        {
            return (defaultMetadata.Options & option) != 0;
        }

        private bool GetOption(Type forType, MetaPropertyOptions option)
        {
            return ((GetMetadata(forType).Options & option) != 0);
        }

        public string Name { get; private set; }
        public Type OwnerType { get; private set; }
        public Type Type { get; private set; }

        /// <summary>
        /// Returns the nearest override's default if there is one, otherwise the registered
        /// default. For example, IsOptionalProperty gives true for BoolParameter and false for
        /// StringParameter.
        /// </summary>
        public object GetDefaultValue(Type forType)
        {
            return GetMetadata(forType).DefaultValue;
        }

        public double GetOrder(Type forType)
        {
            return GetMetadata(forType).Order;
        }

        /// <summary>
        /// Call this at most once per property and type, because the override is stored with
        /// Dictionary.Add. Merge runs before Seal and takes unset fields from whatever
        /// GetMetadata(forType) returns now, so an override stacks on one already made for a base
        /// type.
        /// </summary>
        public void OverrideMetadata(Type forType, Metadata metadata)
        {
            // Only a default set on this metadata is checked; an inherited default was checked
            // when it was first stored.
            if (metadata.DefaultValueModified)
            {
                CheckValue(metadata.DefaultValue);
            }
            metadata.Merge(GetMetadata(forType));
            metadata.Seal();
            metadataOverrides.Add(GetHashCode(Name, forType), metadata);
        }

        /// <summary>
        /// ParameterReference values skip all checks. Otherwise null is rejected only for value
        /// types that IsNullable does not report as nullable, and a non-null value must be an
        /// instance of Type. For example, a boxed int 1 passes for typeof(int) but throws
        /// ArgumentException for typeof(string).
        /// </summary>
        internal void CheckValue(object value)
        {
            if (value is ParameterReference)
            {
                return;
            }
            var type = Type;
            if (value == null)
            {
                if (type.IsValueType && !type.IsNullable())
                {
                    throw new ArgumentException(
                        String.Format(
                            "Cannot assign NULL to non-nullable value type property '{0}' of type '{1}'",
                            Name, type.FullName));
                }
            }
            else if (!type.IsInstanceOfType(value))
            {
                throw new ArgumentException(
                    String.Format("'{0}' is not assignable to property '{1}' of type {2}", 
                        value, Name, type.FullName));
            }
        }

        /// <summary>
        /// Collects the properties registered on ownerType and every base type, then orders them by
        /// global index, which is registration order. For FieldsParameter this includes Alias,
        /// IsOptional and Visibility from Parameter, Value from
        /// Parameter&lt;FieldParameterValue[]&gt; and LayerParameter from
        /// LayerSubParameter&lt;FieldParameterValue[]&gt;.
        /// </summary>
        public static MetaProperty[] GetProperties(Type ownerType)
        {
            var properties = new List<MetaProperty>();

            while (ownerType != null)
            {
                List<MetaProperty> metaProperties;
                if (propertiesByOwnerType.TryGetValue(ownerType, out metaProperties))
                {
                    properties.AddRange(metaProperties);
                }

                ownerType = ownerType.BaseType;
            }

            return properties
                .OrderBy(p => p.GlobalIndex)
                .ThenBy(p => p.GetMetadata(ownerType).Order)
                .ToArray();
        }

        /// <summary>
        /// Searches ownerType first and then each base type, so a property registered on a subclass
        /// hides a same-named one on a base. Returns null when no type in the chain has the name.
        /// </summary>
        internal static MetaProperty FromName(string name, Type ownerType)
        {
            while (ownerType != null)
            {
                MetaProperty matchingProperty;
                if (propertyByName.TryGetValue(GetHashCode(name, ownerType), out matchingProperty))
                    return matchingProperty;
                ownerType = ownerType.BaseType;
            }
            return null;
        }

        /// <summary>
        /// XOR of the name's and the type's hash codes, used as the key of propertyByName and
        /// metadataOverrides.
        /// </summary>
        private static int GetHashCode(string name, Type ownerType)
        {
            return name.GetHashCode() ^ ownerType.GetHashCode();
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Identity is the global index, so two instances are equal only if they came from the same
        /// Register call.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is MetaProperty))
            {
                return false;
            }
            return globalIndex == ((MetaProperty)obj).globalIndex;
        }

        public override int GetHashCode()
        {
            return globalIndex;
        }

        /// <summary>
        /// Orders by registration; a null other sorts after this instance.
        /// </summary>
        public int CompareTo(MetaProperty other)
        {
            if (other == null)
            {
                return int.MinValue;
            }
            return globalIndex.CompareTo(other.globalIndex);
        }

        #region Inner Types
        /// <summary>
        /// Settings attached to a property for one type: default value, option flags, order, alias
        /// and CanReferenceParameter. Each setter records a Modified flag so Merge knows which
        /// fields were given explicitly, and Seal freezes the instance.
        /// </summary>
        public class Metadata
        {
            [Flags]
            private enum Flags
            {
                IsSealed                      = 0x01,
                DefaultValueModified          = 0x02,
                OptionsModified               = 0x04,
                OrderModified                 = 0x08,
                AliasModified                 = 0x10,
                CanReferenceParameterModified = 0x20
            }

            private Flags flags;
            private MetaPropertyOptions options;
            private object defaultValue;
            private double order;
            private string alias;
            /// <summary>
            /// Defaults to true; the Parameter properties set it to false explicitly.
            /// </summary>
            private bool canReferenceParameter = true;

            public Metadata()
            {
            }

            public Metadata(object defaultValue)
            {
                DefaultValue = defaultValue;
            }

            /// <summary>
            /// serializationOrder becomes Order, which GetOrder returns.
            /// </summary>
            public Metadata(object defaultValue, double serializationOrder)
            {
                DefaultValue = defaultValue;
                Order = serializationOrder;
            }

            public Metadata(object defaultValue, MetaPropertyOptions options, double serializationOrder)
            {
                DefaultValue = defaultValue;
                Options = options;
                Order = serializationOrder;
            }

            public Metadata(object defaultValue, MetaPropertyOptions options)
            {
                DefaultValue = defaultValue;
                Options = options;
            }


            /// <summary>
            /// Every setter and Merge call this, so a sealed instance can be neither edited nor
            /// merged again.
            /// </summary>
            private void CheckAccess()
            {
                if (GetFlag(Flags.IsSealed))
                {
                    throw new InvalidOperationException(
                        "Cannot modify metadata after if was applied");
                }
            }

            private bool GetFlag(Flags flag)
            {
                return (flags & flag) != 0;
            }

            private void SetFlag(Flags flag)
            {
                flags |= flag;
            }


            public string Alias
            {
                get { return alias; }
                set
                {
                    CheckAccess();
                    alias = value;
                    SetFlag(Flags.AliasModified);
                }
            }

            public bool CanReferenceParameter
            {
                get { return canReferenceParameter; }
                set
                {
                    CheckAccess();
                    canReferenceParameter = value;
                    SetFlag(Flags.CanReferenceParameterModified);
                }
            }

            public MetaPropertyOptions Options
            {
                get { return options; }
                set
                {
                    CheckAccess();
                    options = value;
                    SetFlag(Flags.OptionsModified);
                }
            }

            public object DefaultValue
            {
                get { return defaultValue; }
                set
                {
                    CheckAccess();
                    defaultValue = value;
                    SetFlag(Flags.DefaultValueModified);
                }
            }

            internal bool DefaultValueModified
            {
                get { return GetFlag(Flags.DefaultValueModified); }
            }

            public double Order
            {
                get { return order; }
                set
                {
                    CheckAccess();
                    order = value;
                    SetFlag(Flags.OrderModified);
                }
            }


            /// <summary>
            /// Copies each field not explicitly set from baseMetadata, writing the private fields
            /// directly so no Modified flags change. For example, UseSelectedParameter's override
            /// sets only DefaultValue, so Options, Order, Alias and CanReferenceParameter come from
            /// Parameter's IsOptional metadata.
            /// </summary>
            internal void Merge(Metadata baseMetadata)
            {
                CheckAccess();

                if (!GetFlag(Flags.AliasModified))
                {
                    alias = baseMetadata.alias;
                }

                if (!GetFlag(Flags.DefaultValueModified))
                {
                    defaultValue = baseMetadata.defaultValue;
                }

                if (!GetFlag(Flags.OptionsModified))
                {
                    options = baseMetadata.options;
                }

                if (!GetFlag(Flags.OrderModified))
                {
                    order = baseMetadata.order;
                }

                if (!GetFlag(Flags.CanReferenceParameterModified))
                {
                    canReferenceParameter = baseMetadata.canReferenceParameter;
                }
            }

            internal void Seal()
            {
                SetFlag(Flags.IsSealed);
            }
        }
        #endregion
    }
}
