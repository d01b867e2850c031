
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;

namespace dalraRa.Common
{
	/// <summary>
	/// Resource strings of the product by key. A key is looked up in the string resources of the
	/// owner's assembly (every .resources file it embeds); a key that none of them holds comes back
	/// as it is, so a missing text shows its key.
	/// </summary>
	public static class RMW
	{
		private static readonly Dictionary<Assembly, ResourceManager[]> s_managers = new Dictionary<Assembly, ResourceManager[]>();

		/// <summary>The text of the key in the resources of the owner type's assembly.</summary>
		public static string GetStr(string key, Type owner)
		{
			foreach (ResourceManager manager in GetManagers(owner.Assembly))
			{
				string text = manager.GetString(key);
				if (text != null)
				{
					return text;
				}
			}
			return key;
		}

		/// <summary>The text of the key in the resources of the owner object's assembly.</summary>
		public static string GetStr(string key, object owner)
		{
			return GetStr(key, owner as Type ?? owner.GetType());
		}

		/// <summary>
		/// What the product calls the customers of a business: the global property CustomerAlias, or
		/// "Customers" when it is not set.
		/// </summary>
		public static string CustomerAlias
		{
			get { return GlobalProperties.Get("CustomerAlias", "Customers"); }
		}

		private static ResourceManager[] GetManagers(Assembly assembly)
		{
			lock (s_managers)
			{
				ResourceManager[] managers;
				if (!s_managers.TryGetValue(assembly, out managers))
				{
					const string suffix = ".resources";
					managers = assembly.GetManifestResourceNames()
						.Where(name => name.EndsWith(suffix, StringComparison.Ordinal))
						.Select(name => new ResourceManager(name.Substring(0, name.Length - suffix.Length), assembly))
						.ToArray();
					s_managers[assembly] = managers;
				}
				return managers;
			}
		}
	}
}
