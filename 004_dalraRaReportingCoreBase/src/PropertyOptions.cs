using System;

namespace dalraRa.ReportingCoreBase
{
	/// <summary>
	/// How a registered property behaves on the elements it is set on.
	/// </summary>
	[Flags]
	public enum PropertyOptions
	{
		None = 0,
		/// <summary>
		/// An element without its own value takes the value of its parent.
		/// </summary>
		Inherits = 1,
		/// <summary>
		/// The value is an element owned by the element it is set on, which becomes its parent.
		/// </summary>
		Child = 2,
	}
}
