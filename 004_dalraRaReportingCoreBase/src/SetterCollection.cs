using System.Collections.ObjectModel;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// The setters of a trigger case, one per property.
	/// </summary>
	public class SetterCollection : Collection<Setter>
	{
		/// <summary>
		/// The setter of the property, or null.
		/// </summary>
		public Setter this[ReportProperty property]
		{
			get
			{
				foreach (Setter setter in this)
				{
					if (setter.Property == property)
					{
						return setter;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// A setter for a property already present replaces the old one.
		/// </summary>
		protected override void InsertItem(int index, Setter item)
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i].Property == item.Property)
				{
					SetItem(i, item);
					return;
				}
			}
			base.InsertItem(index, item);
		}
	}
}
