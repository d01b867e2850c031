
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace dalraRa.Common
{
	/// <summary>
	/// Times parts of the product's work into the trace log (category Performance). Profiles nest:
	/// EndProfiling ends the one begun last. The categories to profile are the global property
	/// ProfilingCategories, separated by ';'.
	/// </summary>
	public static class PerformanceUtilities
	{
		[ThreadStatic]
		private static Stack<KeyValuePair<string, Stopwatch>> s_profiles;

		public static void BeginProfiling(string name)
		{
			if (s_profiles == null)
			{
				s_profiles = new Stack<KeyValuePair<string, Stopwatch>>();
			}
			s_profiles.Push(new KeyValuePair<string, Stopwatch>(name, Stopwatch.StartNew()));
		}

		/// <summary>Logs the time since the matching BeginProfiling; without one it does nothing.</summary>
		public static void EndProfiling()
		{
			if (s_profiles == null || s_profiles.Count == 0)
			{
				return;
			}
			KeyValuePair<string, Stopwatch> profile = s_profiles.Pop();
			Logger.Trace(profile.Key + " took " + profile.Value.ElapsedMilliseconds + " ms", "Performance", TraceLevel.Info);
		}

		/// <summary>True when the category is one of the ProfilingCategories.</summary>
		public static bool NeedCategory(string category)
		{
			return GlobalProperties.Get("ProfilingCategories", "").Split(';')
				.Any(c => string.Equals(c.Trim(), category, StringComparison.OrdinalIgnoreCase));
		}
	}
}
