using System;
using System.IO;
using dalraRa.Common;
using Xunit;

namespace dalraRa.Tests.Runtime
{
	/// <summary>
	/// The loopback portal (stubs/PortalServer) with one standard template, US/dip (a TemplateFolder),
	/// and a country LOCAL for standard geographies, made the portal of the settings: a
	/// settings file of its own names its address and the signed-in user.
	/// </summary>
	public sealed class PortalFixture : IDisposable
	{
		public const string Collection = "Portal";

		public readonly string Root = Path.Combine(Path.GetTempPath(), "portal-" + Guid.NewGuid().ToString("N"));
		public readonly PortalServer.Server Server;
		private readonly string m_settings = Environment.GetEnvironmentVariable(GlobalProperties.SettingsVariable);

		public PortalFixture()
		{
			TemplateFolder(Path.Combine("standard", "US", "dip"));
			Directory.CreateDirectory(Path.Combine(Root, "standard", "LOCAL"));
			Server = new PortalServer.Server(Path.Combine(Root, "standard"));
			Environment.SetEnvironmentVariable(GlobalProperties.SettingsVariable, Path.Combine(Root, "settings.xml"));
			GlobalProperties.Set("Portal", Server.Url);
			SignIn("ann");
		}

		public static string Data(params string[] path)
		{
			return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", Path.Combine(path));
		}

		/// <summary>Makes the user the signed-in one.</summary>
		public void SignIn(string user)
		{
			GlobalProperties.Set("PortalUserName", user);
		}

		/// <summary>A template folder: report.xml with its picture logo.png and a DataCollection of the countries US and CA.</summary>
		public string TemplateFolder(string name)
		{
			string folder = Path.Combine(Root, name);
			Directory.CreateDirectory(folder);
			File.Copy(Data("templates", "datacollection", "metadata.xml"), Path.Combine(folder, "metadata.xml"), true);
			File.Copy(Data("reportmodel", "report.xml"), Path.Combine(folder, "report.xml"), true);
			File.WriteAllBytes(Path.Combine(folder, "logo.png"), new byte[] { 137, 80, 78, 71 });
			return folder;
		}

		public void Dispose()
		{
			Server.Dispose();
			Environment.SetEnvironmentVariable(GlobalProperties.SettingsVariable, m_settings);
			Directory.Delete(Root, true);
		}
	}

	/// <summary>The portal's tests run alone: they change the settings file that every test reads.</summary>
	[CollectionDefinition(PortalFixture.Collection, DisableParallelization = true)]
	public class PortalCollection : ICollectionFixture<PortalFixture>
	{
	}
}
