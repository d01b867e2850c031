using System.Collections.ObjectModel;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// A list of elements owned by one element: each item added gets the owner as its parent.
	/// </summary>
	public class ChildCollection<T> : Collection<T> where T : ReportElement
	{
		private readonly ReportElement owner;

		public ChildCollection(ReportElement owner)
		{
			this.owner = owner;
		}

		public ReportElement Owner
		{
			get { return owner; }
		}

		public void AddRange(System.Collections.Generic.IEnumerable<T> items)
		{
			foreach (T item in items)
			{
				Add(item);
			}
		}

		protected override void InsertItem(int index, T item)
		{
			base.InsertItem(index, item);
			if (item != null)
			{
				item.Parent = owner;
			}
		}

		protected override void SetItem(int index, T item)
		{
			Release(this[index]);
			base.SetItem(index, item);
			if (item != null)
			{
				item.Parent = owner;
			}
		}

		protected override void RemoveItem(int index)
		{
			Release(this[index]);
			base.RemoveItem(index);
		}

		protected override void ClearItems()
		{
			foreach (T item in this)
			{
				Release(item);
			}
			base.ClearItems();
		}

		private void Release(T item)
		{
			if (item != null && item.Parent == owner)
			{
				item.Parent = null;
			}
		}

		/// <summary>
		/// Fills this collection with clones of the source's items.
		/// </summary>
		internal void CloneFrom(System.Collections.Generic.IEnumerable<T> source)
		{
			foreach (T item in source)
			{
				Add(item == null ? null : (T)item.Clone());
			}
		}
	}
}
