
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace dalraRa.Common
{
	/// <summary>
	/// Settings of the product, kept in a settings file: the file that the environment variable
	/// DALRARA_SETTINGS names, else settings.xml in the user's application data folder under
	/// dalraRa. The file is &lt;Settings&gt;&lt;Setting Name="..."&gt;value&lt;/Setting&gt;...&lt;/Settings&gt;; a setting
	/// that it does not hold has its default. The file is read on every access, so a change by
	/// another process shows at once.
	/// </summary>
	public static class GlobalProperties
	{
		public const string SettingsVariable = "DALRARA_SETTINGS";

		private static readonly object s_lock = new object();

		/// <summary>The settings file.</summary>
		public static string SettingsFile
		{
			get
			{
				string file = Environment.GetEnvironmentVariable(SettingsVariable);
				return string.IsNullOrEmpty(file)
					? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "dalraRa", "settings.xml")
					: file;
			}
		}

		/// <summary>The report style that reports are made in when none is given (default Screen).</summary>
		public static string DefaultReportStyle
		{
			get { return Get("DefaultReportStyle", "Screen"); }
			set { Set("DefaultReportStyle", value); }
		}

		/// <summary>The image format of charts in reports (default png).</summary>
		public static string ChartImageFormat
		{
			get { return Get("ChartImageFormat", "png"); }
			set { Set("ChartImageFormat", value); }
		}

		/// <summary>The resolution of chart images in reports (default 96).</summary>
		public static int ChartImageDpi
		{
			get { return int.Parse(Get("ChartImageDpi", "96"), CultureInfo.InvariantCulture); }
			set { Set("ChartImageDpi", value.ToString(CultureInfo.InvariantCulture)); }
		}

		/// <summary>The name of the user (default: the name the system gives).</summary>
		public static string UserName
		{
			get { return Get("UserName", Environment.UserName); }
			set { Set("UserName", value); }
		}

		/// <summary>The country whose data online reports use (default US).</summary>
		public static string DefaultGeoenrichmentCountry
		{
			get { return Get("DefaultGeoenrichmentCountry", "US"); }
			set { Set("DefaultGeoenrichmentCountry", value); }
		}

		/// <summary>True when online tasks go to the alternative service address (default false).</summary>
		public static bool OnlineTasksUseAltURL
		{
			get { return bool.Parse(Get("OnlineTasksUseAltURL", "false")); }
			set { Set("OnlineTasksUseAltURL", value.ToString()); }
		}

		/// <summary>The value of a setting, or the default when the file does not hold it.</summary>
		public static string Get(string name, string defaultValue)
		{
			lock (s_lock)
			{
				XElement setting = Find(Load(), name);
				return setting == null ? defaultValue : setting.Value;
			}
		}

		/// <summary>Writes a setting into the file; null removes it.</summary>
		public static void Set(string name, string value)
		{
			lock (s_lock)
			{
				XDocument document = Load();
				XElement setting = Find(document, name);
				if (setting != null)
				{
					setting.Remove();
				}
				if (value != null)
				{
					document.Root.Add(new XElement("Setting", new XAttribute("Name", name), value));
				}
				string file = SettingsFile;
				Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
				document.Save(file);
			}
		}

		private static XDocument Load()
		{
			string file = SettingsFile;
			return File.Exists(file) ? XDocument.Load(file) : new XDocument(new XElement("Settings"));
		}

		private static XElement Find(XDocument document, string name)
		{
			return document.Root.Elements("Setting").FirstOrDefault(
				s => string.Equals((string)s.Attribute("Name"), name, StringComparison.OrdinalIgnoreCase));
		}
	}
}
