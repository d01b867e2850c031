/*
 * Stores each element's property values in a map keyed by MetaProperty. A value may be a
 * ParameterReference, which GetValue resolves, falling back to the property default when the
 * reference yields nothing. A static registry filled by RegisterType maps XML element names to
 * types and back, so ReadXml can create children by tag name and WriteXml can emit them: simple
 * values become attributes, while element and list values become nested elements. Merging walks
 * scopes supplied by subclasses, pairs source elements with compatible targets through Equals over
 * merge-significant properties, and renames and appends the rest. Listeners hear about every
 * SetValue, and also about changes arriving through a bound parameter reference.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace dalraRa.ReportTemplates
{
    /// <summary>
    /// Base class for all elements of a <see cref="Template"/>. 
    /// </summary>
    public abstract class MetaElement : ICloneableElement
    {
        // Name is a virtual property - its value is held in the Dictionary, but is wrapped
        // into a MetaProperty to simplify serialization and cloning operations. Since this is
        // the only element property, the full MetaProperty mechanism wouldn't have a lot of
        // benefits (like support for parameter references, property change events, etc.)
        public static readonly MetaProperty NameProperty;
        private static readonly Type listType = typeof(IList);
        /// <summary>
        /// Shared by every instance and filled only by RegisterType; ordinal comparison makes tag
        /// lookup case-sensitive.
        /// </summary>
        private static Dictionary<string, TypeInfo> typeInfos
            = new Dictionary<string, TypeInfo>(StringComparer.Ordinal);
        /// <summary>
        /// Reverse of typeInfos, added in the same RegisterType call, so WriteXml can find the tag
        /// for a runtime type.
        /// </summary>
        private static Dictionary<Type, string> typeNames = new Dictionary<Type, string>();
        /// <summary>
        /// Equals walks two of these lists in step and compares keys by GlobalIndex, so it depends
        /// on this sort order following GlobalIndex.
        /// </summary>
        private SortedList<MetaProperty, object> values = new SortedList<MetaProperty, object>();
        /// <summary>
        /// Created on the first AddListener and reset to null when the last listener is removed;
        /// Clone also clears it so a copy shares no subscribers.
        /// </summary>
        private SortedList<MetaProperty, List<IMetaPropertyListener>> propertyListeners;
        /// <summary>
        /// Holds at most one forwarder per property, and only while that property both has
        /// listeners and is bound to a reference.
        /// </summary>
        private SortedList<MetaProperty, ParameterReferenceListener> parameterReferenceListeners;

        static MetaElement()
        {
            Type type = typeof(MetaElement);
            // Registered on MetaElement itself, so every subclass has it; CanReferenceParameter
            // false makes SetParameterReference reject binding Name to a parameter.
            NameProperty = MetaProperty.Register("Name", type, typeof(string), new MetaProperty.Metadata
            {
                Order = -1d, // Make it before all others
                CanReferenceParameter = false // It's never equal to ParameterReference
            });
        }

        /// <summary>
        /// Returns 1 when x lists y's name among its References, so x belongs after y, and -1 in
        /// the mirror case. Otherwise it returns 0. Only direct references are checked. For
        /// example, if y.Name is "A" and x.References contains "A", Compare(x, y) is 1.
        /// </summary>
        private struct DependencyComparer : IComparer<MetaElement>
        {
            public int Compare(MetaElement x, MetaElement y)
            {
                IDependentMetaElement dependent = x as IDependentMetaElement;
                if (dependent != null)
                {
                    string yName = y.Name;
                    foreach (string reference in dependent.References)
                    {
                        if (yName == reference)
                            return 1;
                    }
                }

                dependent = y as IDependentMetaElement;
                if (dependent != null)
                {
                    string xName = x.Name;
                    foreach (string reference in dependent.References)
                    {
                        if (xName == reference)
                            return -1;
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// Pairs a registered type with a constructor delegate that is built on first use.
        /// </summary>
        private class TypeInfo
        {
            private Func<MetaElement> ctor;

            public TypeInfo(Type type)
            {
                Type = type;
            }

            public Func<MetaElement> Ctor
            {
                get
                {
                    // The delegate is compiled once per type and then reused by every
                    // CreateInstance; Expression.New needs a parameterless constructor and throws
                    // when the type has none.
                    if (ctor == null)
                    {
                        NewExpression newExpression = Expression.New(Type);
                        ctor = Expression.Lambda<Func<MetaElement>>(newExpression).Compile();
                    }

                    return ctor;
                }
            }

            public Type Type { get; private set; }
        }

        /// <summary>
        /// Forwards a ParameterReference's ValueChanged event to the owning element's
        /// OnPropertyChanged for one property, so property listeners also see changes made through
        /// the parameter.
        /// </summary>
        private class ParameterReferenceListener
        {
            private MetaElement element;
            private MetaProperty property;

            public ParameterReferenceListener(MetaElement element, MetaProperty property)
            {
                this.element = element;
                this.property = property;
            }

            public void OnValueChanged(object sender, EventArgs e)
            {
                element.OnPropertyChanged(property);
            }
        }

        /// <summary>
        /// Provides an enumerable over the contents of the local dictionary of values.
        /// </summary>
        public IEnumerable<KeyValuePair<MetaProperty, object>> LocalValues
        {
            // Yields lazily from the live list, so setting or clearing a value while enumerating
            // makes the SortedList enumerator throw.
            get
            {
                foreach (KeyValuePair<MetaProperty, object> pair in values)
                    yield return pair;
            }
        }

        /// <summary>
        /// Gets or sets the name of the element.
        /// </summary>
        public string Name
        {
            // Goes through the same store as any other property, so assigning Name notifies
            // NameProperty listeners.
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        /// <summary>
        /// Removes the local value of a MetaProperty.
        /// </summary>
        /// <param name="property">The property whose local value to remove.</param>
        /// <remarks>Subsequent calls to GetValue (until the SetValue called) will return the default property value.</remarks>
        public void ClearValue(MetaProperty property)
        {
            // Unlike SetValue, this raises no change notification.
            values.Remove(property);
        }

        /// <summary>
        /// Gets the value of a MetaProperty or its default value if it hasn't been set.
        /// </summary>
        /// <param name="property">The property whose value to get.</param>
        public object GetValue(MetaProperty property)
        {
            // A stored ParameterReference is resolved here. When it reports no value, the default
            // for this element's runtime type is returned, just as for an unset property.
            object value;
            if (values.TryGetValue(property, out value))
            {
                ParameterReference r = value as ParameterReference;
                if (r != null && !r.GetValue(out value))
                    return property.GetDefaultValue(GetType());

                return value;
            }

            return property.GetDefaultValue(GetType());
        }

        /// <summary>
        /// Gets the local value of a MetaProperty if it is set.
        /// </summary>
        /// <param name="property">The property whose local value to get.</param>
        /// <param name="localValue">If local value was set, contains the actual value of the MetaProperty.</param>
        /// <returns>True if local value was set; false otherwise.</returns>
        public bool TryGetLocalValue(MetaProperty property, out object localValue)
        {
            // Returns the raw stored value, so a bound property yields the ParameterReference
            // itself rather than its resolved value.
            return values.TryGetValue(property, out localValue);
        }

        /// <summary>
        /// Determines whether the MetaProperty has a local value.
        /// </summary>
        /// <param name="property">The property to check.</param>
        /// <returns><see langword="true"/> if the MetaProperty has a local value; otherwise <see langword="false"/>.</returns>
        public bool HasValue(MetaProperty property)
        {
            return values.ContainsKey(property);
        }

        /// <summary>
        /// Sets the local value of a MetaProperty.
        /// </summary>
        /// <param name="property">The property whose value to set.</param>
        /// <param name="value">The value to set.</param>
        public void SetValue(MetaProperty property, object value)
        {
            // Validation comes before any change, so a rejected value leaves the store and the
            // listeners untouched.
            property.CheckValue(value);

            // If value is set to property bound to Parameter, Parameter.SetValue should be used (for validation)
            object currentValue;
            // When the property is already bound and a plain value arrives, the value is written
            // through the reference and the binding survives. Assigning another ParameterReference
            // replaces the stored one instead. Listeners are notified in both cases.
            if (!(value is ParameterReference) && values.TryGetValue(property, out currentValue) && currentValue is ParameterReference)
                ((ParameterReference)currentValue).SetValue(value);
            else
                values[property] = value;

            OnPropertyChanged(property);
        }

        /// <summary>
        /// Gets parameter reference if the property is bound to it (<see cref="ParameterReference"/>) or <see langword="null"/> otherwise.
        /// </summary>
        /// <param name="property">The property to check for parameter reference.</param>
        /// <returns>The parameter reference anchored at this element, <see langword="null"/> if no reference is present.</returns>
        public ParameterReference GetParameterReference(MetaProperty property)
        {
            // Yields null both when the property is unset and when it holds a plain value.
            object value;
            values.TryGetValue(property, out value);
            return value as ParameterReference;
        }

        /// <summary>
        /// Binds the MetaProperty to a parameter by the object reference to it.
        /// </summary>
        /// <param name="property">The property to bind to the parameter.</param>
        /// <param name="r">The Paramter reference.</param>
        public void SetParameterReference(MetaProperty property, ParameterReference r)
        {
            // The order of steps is: validate, detach the forwarder from the old reference, store
            // the new reference, then attach a forwarder to it if anyone listens.
            if (!property.CanReferenceParameter)
            {
                throw new ArgumentException(
                    string.Format("Property {0} cannot reference a parameter", property.Name));
            }
            // The property type must accept the reference's result type. An object-typed property
            // accepts a reference returning string, while a string property rejects one returning
            // int.
            Type returnType = r.ReturnType;
            if (!property.Type.IsAssignableFrom(returnType))
            {
                throw new ArgumentException(
                    string.Format("Property {0} of type {1} is not assignable from {2} of type {3}",
                    property.Name,
                    property.Type.FullName,
                    r,
                    returnType.FullName)
                    );
            }

            // The old forwarder is removed before SetValue. A ParameterReference value takes
            // SetValue's replace branch, so the old reference is dropped rather than written to.
            RemoveParameterReferenceListener(property, GetParameterReference(property));
            SetValue(property, r);
            AddParameterReferenceListener(property, r);
        }

        /// <summary>
        /// Binds the MetaProperty to a Parameter.
        /// </summary>
        /// <param name="property">The property to bind to the parameter.</param>
        /// <param name="parameter">The parameter to bind the property to.</param>
        public void SetParameterReference(MetaProperty property, Parameter parameter)
        {
            // An empty path makes the reference point at the parameter itself.
            SetParameterReference(property, new ParameterReference(parameter, new ParameterPathElement[0]));
        }

        /// <summary>
        /// Updates all existing references to all existing references to the outdated parameters to their new state.
        /// </summary>
        /// <param name="oldParameter">The parameter to look for and replace with the new parameter</param>
        /// <param name="newParameter">The new value for references which point to oldParameter</param>
        public void UpdateParameterReferences(Parameter oldParameter, Parameter newParameter)
        {
            // We rely on the fact that there's only one reference per parameter for the whole tree. 
            foreach (ParameterReference reference in MetaTreeHelper.GetParameterReferences(this, null))
            {
                // Each matching reference object is repointed in place, so the stored values stay
                // the same objects.
                if (reference.Parameter == oldParameter)
                    reference.Parameter = newParameter;
            }
        }

        /// <summary>
        /// MemberwiseClone copies fields shallowly, so the clone gets its own values list and no
        /// listener maps. Properties whose CustomCloning is true for this type are not copied here;
        /// parameters is passed on to CloneHelper.CopyFrom.
        /// </summary>
        public virtual object Clone(IDictionary<string, Parameter> parameters)
        {
            Type thisType = GetType();
            MetaElement clone = (MetaElement)MemberwiseClone();

            clone.propertyListeners = null;
            clone.parameterReferenceListeners = null;

            clone.values = new SortedList<MetaProperty, object>(this.values.Capacity);
            // Copy values respecting the property cloning policy for element
            CloneHelper.CopyFrom(clone.values, this.values, delegate(MetaProperty p)
            {
                return !p.CustomCloning(thisType);
            }, parameters);

            return clone;
        }

        protected internal virtual void ReadXml(XmlElement xml, IDictionary<string, Parameter> parameters)
        {
            Type elementType = this.GetType();

            // Attributes are read first, then child elements. Names that ParseProperyName returns
            // null for are skipped, while an unregistered type prefix throws.
            foreach (XmlAttribute attr in xml.Attributes)
            {
                MetaProperty p = ParseProperyName(attr.Name, elementType);
                if (p == null)
                    continue;

                string attrValue = attr.Value;
                // A value starting with "{" is parsed as a parameter reference against the
                // supplied parameters and bound through SetParameterReference; any other value is
                // converted to the property's type.
                if (attrValue.StartsWith("{"))
                {
                    ParameterReference r = ParameterReference.Parse(attrValue, parameters);
                    SetParameterReference(p, r);
                    continue;
                }

                object value = Converter.FromString(attrValue, p.Type);
                SetValue(p, value);
            }

            // Complex properties
            foreach (XmlElement child in xml.ChildNodes.OfType<XmlElement>())
            {
                MetaProperty p = ParseProperyName(child.Name, elementType);
                if (p == null)
                    continue;

                // GetValue may return the default, so an existing list, local or default, receives
                // the children. Otherwise an array-typed property gets a new array. Any other
                // property takes a single element.
                IList collection = GetValue(p) as IList;
                if (collection == null)
                {
                    if (p.Type.IsArray)
                    {
                        // Collection is to be created - making an array to assign later 
                        List<object> list = new List<object>();
                        // Each child's tag must be registered or CreateInstance throws; the child
                        // reads its own subtree recursively.
                        foreach (XmlElement c in child.ChildNodes.OfType<XmlElement>())
                        {
                            MetaElement createdChildElement = CreateInstance(c.Name);
                            createdChildElement.ReadXml(c, parameters);
                            list.Add(createdChildElement);
                        }

                        // The cast to object[] relies on array covariance, so the array's element
                        // type must be a reference type.
                        object[] array = (object[])Array.CreateInstance(p.Type.GetElementType(), list.Count);
                        list.CopyTo(array);
                        SetValue(p, array);
                    }
                    else
                    {
                        // Complex (non-collection) property
                        XmlElement important = child.ChildNodes.OfType<XmlElement>().FirstOrDefault();
                        // Only the first child element is used and any others are ignored; with no
                        // child element the property is left as it was.
                        if (important != null)
                        {
                            MetaElement createdChildElement = CreateInstance(important.Name);
                            createdChildElement.ReadXml(important, parameters);
                            SetValue(p, createdChildElement);
                        }
                    }
                }
                else
                {
                    // Collection is already created 
                    foreach (XmlElement c in child.ChildNodes.OfType<XmlElement>())
                    {
                        MetaElement childElement = CreateInstance(c.Name);
                        childElement.ReadXml(c, parameters);
                        collection.Add(childElement);
                    }
                }
            }
        }

        /// <summary>
        /// The tag comes from the registry, so an unregistered type throws here. Attributes must go
        /// before content because XmlWriter accepts attributes only before child nodes.
        /// </summary>
        protected internal void WriteXml(XmlWriter writer)
        {
            string tagName = GetXmlElementName(GetType());

            writer.WriteStartElement(tagName);
            WriteXmlAttributes(writer);
            WriteXmlContent(writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// An attached property is written as owner tag, dot, property name; for example, an owner
        /// registered as "Grid" with property "Row" gives "Grid.Row". ParseProperyName splits it
        /// back at the first dot.
        /// </summary>
        private string GetNameForSerialization(MetaProperty property)
        {
            return property.IsAttached
                ? GetXmlElementName(property.OwnerType) + "." + property.Name
                : property.Name;
        }

        /// <summary>
        /// Returns null when the name is unknown for the type or when the property does its own
        /// serialization for this element type, which tells ReadXml to skip it.
        /// </summary>
        private MetaProperty ParseProperyName(string name, Type elementType)
        {
            MetaProperty result;
            int index = name.IndexOf('.');
            if (index < 0)
                result = MetaProperty.FromName(name, elementType);
            else
            {
                string prefix = name.Substring(0, index);
                TypeInfo typeInfo;
                if (!typeInfos.TryGetValue(prefix, out typeInfo))
                    ThrowTypeIsNotRegistered(prefix);

                result = MetaProperty.FromName(name.Substring(index + 1), typeInfo.Type);
            }

            if (result != null && result.CustomSerialization(elementType))
                return null;

            return result;
        }

        /// <summary>
        /// Writes the values that fit in attributes. Null values are skipped, references are
        /// written as their string form, and values whose type Converter cannot handle are left to
        /// WriteXmlContent. A value equal to the type's default is not written, so after reading it
        /// back HasValue reports false.
        /// </summary>
        protected virtual void WriteXmlAttributes(XmlWriter writer)
        {
            Type thisType = this.GetType();
            foreach (KeyValuePair<MetaProperty, object> pair in GetValuesForSerialization())
            {
                MetaProperty property = pair.Key;
                object localValue = pair.Value;

                if (localValue == null)
                    continue;

                if (property.CustomSerialization(thisType))
                    continue;

                if (localValue is ParameterReference)
                {
                    writer.WriteAttributeString(GetNameForSerialization(property), localValue.ToString());
                    continue;
                }

                if (!Converter.IsTypeSupported(property.Type))
                    continue;

                if (!object.Equals(localValue, property.GetDefaultValue(thisType)))
                    writer.WriteAttributeString(GetNameForSerialization(property), Converter.ToString(localValue, property.Type));
            }
        }

        /// <summary>
        /// Handles the values WriteXmlAttributes leaves out. A MetaElement value is wrapped in an
        /// element named after the property. A non-empty list is wrapped the same way and its
        /// MetaElement items are written in dependency order. Empty lists, nulls and other values
        /// produce nothing.
        /// </summary>
        protected virtual void WriteXmlContent(XmlWriter writer)
        {
            foreach (KeyValuePair<MetaProperty, object> pair in GetValuesForSerialization())
            {
                MetaProperty property = pair.Key;
                object value = pair.Value;

                if (value is ParameterReference)
                    continue;

                if (Converter.IsTypeSupported(property.Type))
                    continue;

                string joinedElementName = GetNameForSerialization(property);

                MetaElement element = value as MetaElement;
                if (element != null)
                {
                    writer.WriteStartElement(joinedElementName);
                    element.WriteXml(writer);
                    writer.WriteEndElement();
                    continue;
                }

                IList list = value as IList;
                if (list != null && list.Count != 0)
                {
                    writer.WriteStartElement(joinedElementName);

                    // The dependency comparer is not a total order, so elements are taken one at a
                    // time: the first remaining element that references no other remaining element
                    // comes next, and unrelated elements keep their list order.
                    foreach (MetaElement e in OrderByDependency(list.OfType<MetaElement>()))
                        e.WriteXml(writer);

                    writer.WriteEndElement();
                    continue;
                }
            }
        }

        /// <summary>
        /// For example, with [B, A] where B references A, B is not picked first because Compare(B,
        /// A) is 1. A comes out first, then B, giving [A, B].
        /// </summary>
        private static List<MetaElement> OrderByDependency(IEnumerable<MetaElement> elements)
        {
            List<MetaElement> remaining = new List<MetaElement>(elements);
            List<MetaElement> result = new List<MetaElement>(remaining.Count);
            DependencyComparer comparer = new DependencyComparer();
            while (remaining.Count != 0)
            {
                // When every remaining element references another, as in a cycle, no candidate is
                // found; the first remaining element is taken so the loop still ends.
                int index = remaining.FindIndex(e => !remaining.Any(o => o != e && comparer.Compare(e, o) > 0));
                if (index < 0)
                    index = 0;
                result.Add(remaining[index]);
                remaining.RemoveAt(index);
            }

            return result;
        }

        /// <summary>
        /// Sorting by order, then by name with the invariant culture, gives a stable output order;
        /// Name's Order of -1 puts it ahead of any property with a higher order.
        /// </summary>
        private IEnumerable<KeyValuePair<MetaProperty, object>> GetValuesForSerialization()
        {
            Type thisType = GetType();
            return values
                .Where(p => !p.Key.CustomSerialization(thisType))
                .OrderBy(p => p.Key.GetOrder(thisType))
                .ThenBy(p => p.Key.Name, StringComparer.InvariantCulture);
        }

        /// <summary>
        /// Reads the XmlElementAttribute declared below, because types of the enclosing namespace
        /// win over the imported System.Xml.Serialization one. Without that attribute the type's
        /// short name is used, and a subclass does not inherit its base's tag.
        /// </summary>
        protected static void RegisterType(Type type)
        {
            object[] attrs = type.GetCustomAttributes(typeof(XmlElementAttribute), false);

            string name;
            if (attrs.Length != 0)
            {
                XmlElementAttribute xmlElementAttribute = (XmlElementAttribute)attrs[0];
                name = xmlElementAttribute.Name;
            }
            else
            {
                name = type.Name;
            }

            // A duplicate tag throws before either map changes; typeNames.Add throws if the type
            // itself is already registered.
            if (typeInfos.ContainsKey(name))
            {
                throw new ArgumentException(string.Format(
                    "Cannot register type {0}. <{1}> XML element is already registered for another type: {2}",
                    type.FullName, name, typeInfos[name].Type.FullName));
            }

            typeInfos.Add(name, new TypeInfo(type));
            typeNames.Add(type, name);
        }

        private static string GetXmlElementName(Type type)
        {
            string name;
            if (!typeNames.TryGetValue(type, out name))
                ThrowTypeIsNotRegistered(type);

            return name;
        }

        /// <summary>
        /// Every call returns a new instance from the cached delegate; an unknown tag throws
        /// ArgumentException.
        /// </summary>
        public static MetaElement CreateInstance(string xmlElementName)
        {
            TypeInfo typeInfo;
            if (!typeInfos.TryGetValue(xmlElementName, out typeInfo))
                ThrowTypeIsNotRegistered(xmlElementName);

            return typeInfo.Ctor();
        }

        /// <summary>
        /// Going through the tag name applies the same registry checks as reading XML.
        /// </summary>
        public static MetaElement CreateInstance(Type type)
        {
            return CreateInstance(GetXmlElementName(type));
        }

        private static void ThrowTypeIsNotRegistered(string xmlElementName)
        {
            throw new ArgumentException(string.Format(
                    "There is no type registered for <{0}> XML element",
                    xmlElementName));
        }

        private static void ThrowTypeIsNotRegistered(Type type)
        {
            throw new ArgumentException(string.Format(
                    "The type is not registered: {0}",
                    type.FullName));
        }

        private static void ThrowPropertyIsNotRegistered(string name, Type ownerType)
        {
            throw new InvalidOperationException(string.Format(
                "Property {0} is not registered for type {1}",
                name, ownerType.FullName));
        }

        /// <summary>
        /// Merges the content of <see cref="MetaElement"/> with another, resulting in the creation of an initial merging context.
        /// If specific child elements within two parent <see cref="MetaElement"/>s are not compatible, they are added to the target list and reported as added items.
        /// </summary>
        /// <param name="other">Another meta element to merge.</param>
        /// <returns>MergeResult reporting of conflicting and compatible elements.</returns>
        public virtual MergeResult MergeWith(MetaElement other)
        {
            // Each scope's result is stored under its property name, so a later scope with the
            // same property name replaces an earlier one. The base class yields no scopes, so its
            // result is empty.
            MergeResult result = new MergeResult();

            foreach (IMergeScope pair in GetMergeScopes(other))
            {
                MergeResult merged = MergeLists(pair);
                result.Children[pair.Property] = merged;
            }

            return result;
        }

        /// <summary>
        /// Subclasses return one scope per list property to merge.
        /// </summary>
        protected virtual IEnumerable<IMergeScope> GetMergeScopes(MetaElement other)
        {
            return Enumerable.Empty<IMergeScope>();
        }

        public static string ValidateName(string baseName, Func<string, bool> acceptNamePredicate)
        {
            // Spaces become underscores, characters not allowed in an NCName are dropped, and a
            // leading digit gets an underscore prefix, so "1 Total" becomes "_1_Total". If nothing
            // is left, baseName[0] throws IndexOutOfRangeException.
            baseName = new string(baseName.Replace(" ", "_").Where(XmlConvert.IsNCNameChar).ToArray());
            if (char.IsDigit(baseName[0]))
                baseName = "_" + baseName;

            if (acceptNamePredicate(baseName))
                return baseName;

            // Does it already have an ordinal?
            int separatorIndex = baseName.LastIndexOf('_');
            // A trailing underscore followed only by digits is treated as an ordinal and stripped.
            // A trailing bare underscore also counts, because the digit loop never runs, so
            // "Name_" becomes "Name".
            if (separatorIndex >= 0)
            {
                bool hasSuffix = true;
                for (int i = separatorIndex + 1; i < baseName.Length; i++)
                {
                    if (!char.IsDigit(baseName, i))
                    {
                        hasSuffix = false;
                        break;
                    }
                }

                if (hasSuffix)
                    baseName = baseName.Substring(0, separatorIndex);
            }

            // The stripped base is tried first, then base_2, base_3 and so on. For example, if
            // "Total_1" and "Total" are both taken, the result is "Total_2".
            string result = baseName;
            int ordinal = 2;
            while (!acceptNamePredicate(result))
                result = (baseName + "_" + (ordinal++));

            return result;
        }

        /// <summary>
        /// MergeLists calls this on the source element, so a subclass can change how its names are
        /// made unique.
        /// </summary>
        protected virtual string ValidateNameOverride(string baseName, Func<string, bool> acceptNamePredicate)
        {
            return ValidateName(baseName, acceptNamePredicate);
        }

        /// <summary>
        /// Mutates both sides: source elements are renamed, and unmatched ones are appended to the
        /// target list as the same instances. The appended elements become candidates for later
        /// sources in the same call.
        /// </summary>
        protected static MergeResult MergeLists(IMergeScope mergeScope)
        {
            IList currentList = mergeScope.Target;
            IList otherList = mergeScope.Source;
            MergeResult result = new MergeResult();
            foreach (MetaElement source in otherList)
            {
                string sourceName = source.Name;
                string targetName = null;

                // Does the list contain element comparable with it?
                foreach (MetaElement target in currentList)
                {
                    // The first compatible target wins. The source takes its name, and their own
                    // lists are merged recursively under that name.
                    if (target.CanMergeWith(source) == false)
                        continue;

                    // force name match by rename
                    targetName = target.Name;
                    source.Name = targetName;
                    result.Children[targetName] = target.MergeWith(source);
                    result.MergedItems.Add(new MergeResult.Item() { Source = source, Target = target });
                    break;
                }

                // If there's no such element in the current list - add the new one
                if (targetName == null)
                {
                    // No compatible target exists, so the source gets a name the scope reports as
                    // free and is added as new.
                    targetName = source.ValidateNameOverride(source.Name, mergeScope.FreeName);
                    source.Name = targetName;
                    currentList.Add(source);
                    result.AddedItems.Add(source);
                }

                // When the source's name changed, every dependent element in the source list,
                // including ones already handled, has its references to the old name updated.
                if (!string.Equals(sourceName, targetName, StringComparison.Ordinal))
                {
                    foreach (IDependentMetaElement dependent in otherList.OfType<IDependentMetaElement>())
                        dependent.UpdateReference(sourceName, targetName);

                    result.RenamingMap[sourceName] = targetName;
                }
            }

            return result;
        }

        /// <summary>
        /// Elements of different runtime types never merge. Otherwise only merge-significant
        /// properties are compared, and a property set on one side only is compared against its
        /// default.
        /// </summary>
        internal bool CanMergeWith(MetaElement other)
        {
            if (this.GetType() != other.GetType())
                return false;

            return MetaElement.Equals(
                this, other,
                (MetaProperty p, Type t) => p.IsMergeSignificant(t));
        }

        /// <summary>
        /// Compares two elements through their stored values, treating an unset property as its
        /// default. Returns true for the same instance, false when exactly one is null. With a null
        /// isSignificant, every property counts.
        /// </summary>
        public static bool Equals(MetaElement element1, MetaElement element2, Func<MetaProperty, Type, bool> isSignificant)
        {
            if (element1 == element2)
                return true;

            if (element1 == null || element2 == null)
                return false;

            Type element1Type = element1.GetType();
            Type element2Type = element2.GetType();

            // Do a simultaneous scan of two records of different properties
            int indexElement1 = -1;
            int indexElement2 = -1;

            IEnumerator<KeyValuePair<MetaProperty, object>> enumerator1 = element1.values.GetEnumerator();
            IEnumerator<KeyValuePair<MetaProperty, object>> enumerator2 = element2.values.GetEnumerator();

            object value1, value2;
            do
            {
                // The side with the lower GlobalIndex advances, or both advance when the indexes
                // are equal; an exhausted side sits at int.MaxValue. For example, with {3:a}
                // against {3:a, 5:b}, both match at 3. Then side one is exhausted, so b is
                // compared with property 5's default for element1's type.
                int difference = indexElement2 - indexElement1;
                if (indexElement2 - indexElement1 >= 0)
                {
                    if (MoveEnumerator(enumerator1, element1Type, isSignificant))
                        indexElement1 = enumerator1.Current.Key.GlobalIndex;
                    else
                        indexElement1 = int.MaxValue;
                }

                if (difference <= 0)
                {
                    if (MoveEnumerator(enumerator2, element2Type, isSignificant))
                        indexElement2 = enumerator2.Current.Key.GlobalIndex;
                    else
                        indexElement2 = int.MaxValue;
                }

                // End of element values reached
                if (indexElement1 == int.MaxValue && indexElement2 == int.MaxValue)
                    return true;

                // The side lacking the current property contributes that property's default for
                // its own type.
                if (indexElement1 > indexElement2)
                    value1 = enumerator2.Current.Key.GetDefaultValue(element1Type);
                else
                    value1 = enumerator1.Current.Value;

                if (indexElement2 > indexElement1)
                    value2 = enumerator1.Current.Key.GetDefaultValue(element2Type);
                else
                    value2 = enumerator2.Current.Value;

            } while (ValuesEqual(value1, value2, null));

            return false;
        }

        /// <summary>
        /// Only local values are compared here, with no default substitution. Unset on both sides
        /// gives null against null, which counts as equal. Parameters in references are matched
        /// with CanMergeWith.
        /// </summary>
        public static bool ValuesEqual(MetaElement element1, MetaElement element2, MetaProperty property)
        {
            object value1, value2;
            element1.TryGetLocalValue(property, out value1);
            element2.TryGetLocalValue(property, out value2);

            return ValuesEqual(value1, value2, (p1, p2) => p1.CanMergeWith(p2));
        }

        /// <summary>
        /// When both values are references, ParameterReference.Equals decides; in every other case,
        /// including only one being a reference, object.Equals decides.
        /// </summary>
        private static bool ValuesEqual(object value1, object value2, Func<Parameter, Parameter, bool> parameterComparer)
        {
            // Are both parameters?
            ParameterReference r1 = value1 as ParameterReference;
            ParameterReference r2 = value2 as ParameterReference;

            if (r1 != null && r2 != null)
            {
                if (!ParameterReference.Equals(r1, r2, parameterComparer))
                    return false;
            }
            else
            {
                if (!object.Equals(value1, value2))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Skips entries the predicate rejects for this type; with no predicate, every entry
        /// counts.
        /// </summary>
        private static bool MoveEnumerator(
            IEnumerator<KeyValuePair<MetaProperty, object>> enumerator, Type forType, Func<MetaProperty, Type, bool> isSignificant)
        {
            if (isSignificant == null)
                return enumerator.MoveNext();

            while (enumerator.MoveNext())
            {
                KeyValuePair<MetaProperty, object> pair = enumerator.Current;

                if (isSignificant(pair.Key, forType))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// The same listener added twice is notified twice. If the property is already bound, a
        /// forwarder is attached; AddParameterReferenceListener keeps it to one per property.
        /// </summary>
        public void AddListener(MetaProperty property, IMetaPropertyListener listener)
        {
            List<IMetaPropertyListener> listeners;
            if (propertyListeners == null || !propertyListeners.TryGetValue(property, out listeners))
            {
                if (propertyListeners == null)
                    propertyListeners = new SortedList<MetaProperty, List<IMetaPropertyListener>>();

                listeners = new List<IMetaPropertyListener>();
                propertyListeners.Add(property, listeners);
            }

            listeners.Add(listener);

            object value;
            if (values.TryGetValue(property, out value))
                AddParameterReferenceListener(property, value as ParameterReference);
        }

        /// <summary>
        /// Removes one occurrence and drops empty lists, and the whole map once it is empty, so
        /// AddParameterReferenceListener sees no listeners.
        /// </summary>
        public void RemoveListener(MetaProperty property, IMetaPropertyListener listener)
        {
            List<IMetaPropertyListener> listeners;
            if (propertyListeners != null && propertyListeners.TryGetValue(property, out listeners))
            {
                listeners.Remove(listener);
                if (listeners.Count == 0)
                {
                    propertyListeners.Remove(property);
                    if (propertyListeners.Count == 0)
                        propertyListeners = null;
                }
            }

            object value;
            if (values.TryGetValue(property, out value))
                RemoveParameterReferenceListener(property, value as ParameterReference);
        }

        /// <summary>
        /// A forwarder is attached only when the value is a reference and the property has
        /// listeners; an existing forwarder is kept rather than doubled.
        /// </summary>
        private void AddParameterReferenceListener(MetaProperty property, ParameterReference r)
        {
            if (r == null)
                return;

            // Is anybody listening?
            if (propertyListeners == null || !propertyListeners.ContainsKey(property))
                return;

            if (parameterReferenceListeners == null)
                parameterReferenceListeners = new SortedList<MetaProperty, ParameterReferenceListener>();
            else if (parameterReferenceListeners.ContainsKey(property))
                return;

            ParameterReferenceListener listener = new ParameterReferenceListener(this, property);
            parameterReferenceListeners.Add(property, listener);
            r.ValueChanged += listener.OnValueChanged;
        }

        /// <summary>
        /// Unsubscribes the forwarder from the given reference and drops the map once it is empty.
        /// </summary>
        private void RemoveParameterReferenceListener(MetaProperty property, ParameterReference r)
        {
            ParameterReferenceListener listener;
            if (r != null && parameterReferenceListeners != null && parameterReferenceListeners.TryGetValue(property, out listener))
            {
                r.ValueChanged -= listener.OnValueChanged;
                parameterReferenceListeners.Remove(property);
                if (parameterReferenceListeners.Count == 0)
                    parameterReferenceListeners = null;
            }
        }

        /// <summary>
        /// Called by SetValue and by forwarders; listeners run in the order they were added.
        /// </summary>
        protected virtual void OnPropertyChanged(MetaProperty property)
        {
            List<IMetaPropertyListener> listeners;
            if (propertyListeners != null && propertyListeners.TryGetValue(property, out listeners))
            {
                foreach (IMetaPropertyListener l in listeners)
                    l.OnPropertyChanged(this, property);
            }
        }
    }

    /// <summary>
    /// Associates template XML element with its CLR counterpart.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public sealed class XmlElementAttribute : Attribute
    {
        private readonly string name;

        public XmlElementAttribute(string name)
        {
            this.name = name;
        }

        public string Name { get { return name; } }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
    public sealed class XmlTagNameAttribute : Attribute
    {
        private readonly string name;

        public XmlTagNameAttribute(string name)
        {
            this.name = name;
        }

        public string Name { get { return name; } }
    }
}
