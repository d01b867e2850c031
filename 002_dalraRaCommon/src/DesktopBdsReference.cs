using System;
using dalraRa.Shared;

namespace dalraRa.Common
{
	/// <summary>
	/// A BDS on this computer: its file and its name. Two references to the same file are equal.
	/// </summary>
	public class DesktopBdsReference : IBdsReference
	{
		public string Text { get; set; }

		public string BdsFile { get; set; }

		public IBdsHierarchyReference Hierarchy { get; set; }

		public ScriptLanguage ScriptLanguage { get; set; }

		public override bool Equals(object obj)
		{
			var other = obj as DesktopBdsReference;
			return other != null && string.Equals(other.BdsFile, BdsFile, StringComparison.OrdinalIgnoreCase)
				&& other.Text == Text;
		}

		public override int GetHashCode()
		{
			return (BdsFile ?? "").ToLowerInvariant().GetHashCode();
		}

		public override string ToString()
		{
			return Text;
		}
	}
}
