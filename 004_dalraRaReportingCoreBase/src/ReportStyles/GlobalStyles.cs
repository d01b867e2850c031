using System;
using System.Collections.Generic;

namespace dalraRa.ReportingCoreBase.ReportStyles
{
	/// <summary>
	/// The view styles a report can be rendered in (ReportTemplateInfo.Style), with the names shown
	/// for them.
	/// </summary>
	public static class GlobalStyles
	{
		private static readonly Dictionary<string, string> aliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
		{
			{ "Screen", "Screen" },
			{ "Paper", "Paper" },
		};

		public static ICollection<string> ViewStyles
		{
			get { return aliases.Keys; }
		}

		/// <summary>
		/// The name shown for the style; the style itself when it is no view style.
		/// </summary>
		public static string GetAlias(string style)
		{
			string alias;
			return style != null && aliases.TryGetValue(style, out alias) ? alias : style;
		}
	}
}
