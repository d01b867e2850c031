
using Microsoft.Win32;

namespace dalraRa.Common
{
	/// <summary>
	/// The product's values in the registry (under Mono, its file-backed registry). Global
	/// properties are the values of the key HKEY_CURRENT_USER\Software\dalraRa\GlobalProperties.
	/// </summary>
	public static class BARegistryUtilities
	{
		public const string GlobalPropertiesKey = @"Software\dalraRa\GlobalProperties";

		/// <summary>The global property, or null when it is not set.</summary>
		public static object GetGlobalProperty(string name)
		{
			return GetValue(RegistryRoots.CurrentUser, GlobalPropertiesKey, name);
		}

		/// <summary>Sets the global property; null removes it.</summary>
		public static void SetGlobalProperty(string name, string value)
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(GlobalPropertiesKey))
			{
				if (value == null)
				{
					key.DeleteValue(name, false);
				}
				else
				{
					key.SetValue(name, value);
				}
			}
		}

		/// <summary>The value of the key, or null when the key or the value is missing.</summary>
		public static object GetValue(RegistryRoots root, string key, string valueName)
		{
			using (RegistryKey subKey = GetRoot(root).OpenSubKey(key))
			{
				return subKey == null ? null : subKey.GetValue(valueName);
			}
		}

		public static bool KeyExists(RegistryRoots root, string key)
		{
			using (RegistryKey subKey = GetRoot(root).OpenSubKey(key))
			{
				return subKey != null;
			}
		}

		private static RegistryKey GetRoot(RegistryRoots root)
		{
			switch (root)
			{
				case RegistryRoots.LocalMachine:
					return Registry.LocalMachine;
				case RegistryRoots.ClassRoot:
					return Registry.ClassesRoot;
				default:
					return Registry.CurrentUser;
			}
		}
	}
}
