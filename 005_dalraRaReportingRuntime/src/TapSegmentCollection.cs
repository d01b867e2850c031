/*
 * Keeps an ordered list of TapSegment objects, used as the profile whose TargetPercent values
 * MRIAlgorithms uses to weight each cluster's index. The typed members forward to the inner list,
 * and the overrides reject any object of another type added through the untyped IList interface.
 */
using System;
using System.Collections;

namespace dalraRa.ReportingRuntime
{
   /// <summary>
   /// Represents collection of tap segments.
   /// </summary>
   [System.Runtime.InteropServices.ComVisible(false)]
   public class TapSegmentCollection : System.Collections.CollectionBase
	{
		public TapSegment this[int index]
		{
			get{return (TapSegment) this.List[index];}
			set{this.List[index] = value;}
		}

		public int Add(TapSegment value){return this.List.Add(value);}

		/// <summary>
		/// Lookup uses TapSegment.Equals, so IndexOf, Contains and Remove match the first segment
		/// with the same description.
		/// </summary>
		public int IndexOf(TapSegment value){return this.List.IndexOf(value);}

		public void Insert(int index, TapSegment value){this.List.Insert(index, value);}

		public void Remove(TapSegment value){this.List.Remove(value);}

		public bool Contains(TapSegment value){return this.List.Contains(value);}

		protected override void OnInsert(int index, Object value)
		{
			if (! (value is TapSegment))
				throw new ArgumentException("value must be of type TapSegment.", 
					"value");
		}

		protected override void OnRemove(int index, Object value)
		{
			if (! (value is TapSegment))
				throw new ArgumentException("value must be of type TapSegment.", 
					"value");
		}

		protected override void OnSet(int index, Object oldValue, Object newValue)
		{
			if (! (newValue is TapSegment))
				throw new ArgumentException("newValue must be of type TapSegment.", 
					"newValue");
		}

		protected override void OnValidate(Object value)
		{
			if (! (value is TapSegment))
				throw new ArgumentException("value must be of type TapSegment.");
		}
	}
}
