using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// A named property of report elements. Like a dependency property it is registered once per
	/// owner type, and its value may be set on any element; an element without a local value gets
	/// its style's value, then (for inheriting properties) its parent's, then the default.
	/// </summary>
	public sealed class ReportProperty
	{
		/// <summary>
		/// Returned by ReportElement.GetLocalValue when the element has no value of its own.
		/// </summary>
		public static readonly object UnsetValue = new UnsetValueMarker();

		private static readonly List<ReportProperty> registered = new List<ReportProperty>();

		private ReportProperty(string name, Type type, Type ownerType, object defaultValue, PropertyOptions options, PropertyChangedCallback changed)
		{
			Name = name;
			Type = type;
			OwnerType = ownerType;
			DefaultValue = defaultValue;
			Options = options;
			Changed = changed;
		}

		public string Name { get; private set; }

		public Type Type { get; private set; }

		public Type OwnerType { get; private set; }

		public object DefaultValue { get; private set; }

		public PropertyOptions Options { get; private set; }

		public bool Inherits
		{
			get { return (Options & PropertyOptions.Inherits) != 0; }
		}

		public bool IsChild
		{
			get { return (Options & PropertyOptions.Child) != 0; }
		}

		internal PropertyChangedCallback Changed { get; private set; }

		public static ReportProperty Register(string name, Type type, Type ownerType, object defaultValue)
		{
			return Register(name, type, ownerType, defaultValue, PropertyOptions.None, null);
		}

		public static ReportProperty Register(string name, Type type, Type ownerType, object defaultValue, PropertyOptions options)
		{
			return Register(name, type, ownerType, defaultValue, options, null);
		}

		public static ReportProperty Register(string name, Type type, Type ownerType, object defaultValue, PropertyChangedCallback changed)
		{
			return Register(name, type, ownerType, defaultValue, PropertyOptions.None, changed);
		}

		public static ReportProperty Register(string name, Type type, Type ownerType, object defaultValue, PropertyOptions options, PropertyChangedCallback changed)
		{
			if (name == null)
			{
				throw new ArgumentNullException("name");
			}
			lock (registered)
			{
				if (registered.Exists(p => p.OwnerType == ownerType && p.Name == name))
				{
					throw new ArgumentException("Property '" + name + "' is already registered for " + ownerType.Name);
				}
				var property = new ReportProperty(name, type, ownerType, defaultValue, options, changed);
				registered.Add(property);
				return property;
			}
		}

		/// <summary>
		/// Finds a property by name on the owner type or one of its base types, nearest first. A
		/// name no type in the chain registers is looked up among all properties, since a value
		/// may be set on any element. Returns null when no property has the name.
		/// </summary>
		public static ReportProperty FromName(string name, Type ownerType)
		{
			for (Type t = ownerType; t != null; t = t.BaseType)
			{
				RuntimeHelpers.RunClassConstructor(t.TypeHandle);
			}
			// The style properties may be set on any element.
			RuntimeHelpers.RunClassConstructor(typeof(StyledElement).TypeHandle);
			lock (registered)
			{
				for (Type t = ownerType; t != null; t = t.BaseType)
				{
					var property = registered.Find(p => p.OwnerType == t && p.Name == name);
					if (property != null)
					{
						return property;
					}
				}
				return registered.Find(p => p.Name == name);
			}
		}

		public override string ToString()
		{
			return OwnerType.Name + "." + Name;
		}

		[Serializable]
		private sealed class UnsetValueMarker
		{
			public override string ToString()
			{
				return "{UnsetValue}";
			}
		}
	}
}
