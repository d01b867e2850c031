using System;
using System.Collections.Generic;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// Base of every part of a report template. Values of registered properties are kept per
	/// element; an element without a local value takes its parent's value for an inheriting
	/// property, else the property's default.
	/// </summary>
	public abstract class ReportElement
	{
		private Dictionary<ReportProperty, object> localValues;
		private List<VariableBinding> bindings;
		private int initCount;

		protected ReportElement()
		{
		}

		public ReportElement Parent
		{
			get;
			internal set;
		}

		public Trigger Trigger
		{
			get;
			set;
		}

		/// <summary>
		/// Properties whose value comes from a report variable when the report is rendered.
		/// </summary>
		public IList<VariableBinding> Bindings
		{
			get { return bindings ?? (bindings = new List<VariableBinding>()); }
		}

		public bool IsInitializing
		{
			get { return initCount > 0; }
		}

		public object GetValue(ReportProperty property)
		{
			for (ReportElement element = this; element != null; element = element.Parent)
			{
				object value;
				if (element.localValues != null && element.localValues.TryGetValue(property, out value))
				{
					return value;
				}
				if (!property.Inherits)
				{
					break;
				}
			}
			return property.DefaultValue;
		}

		/// <summary>
		/// The element's own value, or ReportProperty.UnsetValue when it has none.
		/// </summary>
		public object GetLocalValue(ReportProperty property)
		{
			object value;
			if (localValues != null && localValues.TryGetValue(property, out value))
			{
				return value;
			}
			return ReportProperty.UnsetValue;
		}

		public bool HasLocalValue(ReportProperty property)
		{
			return localValues != null && localValues.ContainsKey(property);
		}

		public void SetValue(ReportProperty property, object value)
		{
			if (property == null)
			{
				throw new ArgumentNullException("property");
			}
			if (value == ReportProperty.UnsetValue)
			{
				ClearValue(property);
				return;
			}
			object old = GetLocalValue(property);
			if (localValues == null)
			{
				localValues = new Dictionary<ReportProperty, object>();
			}
			localValues[property] = value;
			if (property.IsChild)
			{
				Adopt(old, value);
			}
			OnPropertyChanged(property);
		}

		public void ClearValue(ReportProperty property)
		{
			if (localValues == null || !localValues.ContainsKey(property))
			{
				return;
			}
			object old = localValues[property];
			localValues.Remove(property);
			if (property.IsChild)
			{
				Adopt(old, null);
			}
			OnPropertyChanged(property);
		}

		/// <summary>
		/// The properties that have a local value on this element.
		/// </summary>
		public IEnumerable<ReportProperty> LocalProperties
		{
			get { return localValues != null ? (IEnumerable<ReportProperty>)localValues.Keys : new ReportProperty[0]; }
		}

		private void Adopt(object oldChild, object newChild)
		{
			var old = oldChild as ReportElement;
			if (old != null && old.Parent == this)
			{
				old.Parent = null;
			}
			var child = newChild as ReportElement;
			if (child != null)
			{
				child.Parent = this;
			}
		}

		protected virtual void OnPropertyChanged(ReportProperty property)
		{
			if (property.Changed != null)
			{
				property.Changed(this);
			}
		}

		public virtual void BeginInit()
		{
			initCount++;
		}

		public virtual void EndInit()
		{
			if (initCount > 0)
			{
				initCount--;
			}
		}

		/// <summary>
		/// The elements this one owns: child property values and the items of child collections.
		/// </summary>
		protected internal virtual IEnumerable<ReportElement> GetChildren()
		{
			if (localValues == null)
			{
				yield break;
			}
			foreach (var pair in localValues)
			{
				var child = pair.Value as ReportElement;
				if (pair.Key.IsChild && child != null)
				{
					yield return child;
				}
			}
		}

		/// <summary>
		/// Copies the element with its local values; values of child properties are cloned and
		/// owned by the copy, other values are shared. Subclasses clone their child collections.
		/// The copy has no parent.
		/// </summary>
		public virtual ReportElement Clone()
		{
			var clone = (ReportElement)MemberwiseClone();
			clone.Parent = null;
			clone.initCount = 0;
			if (localValues != null)
			{
				clone.localValues = new Dictionary<ReportProperty, object>(localValues.Count);
				foreach (var pair in localValues)
				{
					object value = pair.Value;
					var child = value as ReportElement;
					if (pair.Key.IsChild && child != null)
					{
						child = child.Clone();
						child.Parent = clone;
						value = child;
					}
					clone.localValues.Add(pair.Key, value);
				}
			}
			if (bindings != null)
			{
				clone.bindings = new List<VariableBinding>(bindings.Count);
				foreach (var binding in bindings)
				{
					clone.bindings.Add(binding.Clone());
				}
			}
			return clone;
		}

		/// <summary>
		/// The nearest ancestor of the given type, or null.
		/// </summary>
		public T FindAncestor<T>() where T : ReportElement
		{
			for (ReportElement element = Parent; element != null; element = element.Parent)
			{
				if (element is T)
				{
					return (T)element;
				}
			}
			return null;
		}
	}
}
