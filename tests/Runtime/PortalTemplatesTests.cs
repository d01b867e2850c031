/*
 * Tests the portal client against the loopback portal of PortalFixture: listing and opening
 * standard templates, sharing, listing and updating uploaded ones, filtering a shared search, and
 * failing sign-in. The collection runs these tests one at a time because they set global
 * properties the fixture shares. Each test starts signed in as ann. Templates are uploaded through
 * Share, which first writes a fresh template folder under the fixture's Root, so each shared item
 * carries that folder's DataCollection of US and CA and its logo.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using dalraRa.Common;
using dalraRa.Common.GEClient;
using dalraRa.Common.Portal;
using dalraRa.Reports.ReportTemplates.PortalReports;
using dalraRa.ReportingCoreBase;
using dalraRa.ReportingRuntime;
using dalraRa.ReportTemplates;
using Content = dalraRa.Common.Portal.Content;
using Xunit;

namespace dalraRa.Tests.Runtime
{
	[Collection(PortalFixture.Collection)]
	public class PortalTemplatesTests
	{
		/// <summary>
		/// The country whose standard templates are listed: the fixture has one, standard/US/dip,
		/// and none under LOCAL.
		/// </summary>
		private static readonly CountryInfo US = new CountryInfo { id = "US" };
		private readonly PortalFixture m_portal;

		public PortalTemplatesTests(PortalFixture portal)
		{
			m_portal = portal;
			// The fixture is shared by the whole collection, so a test that signed in carl or
			// nobody would otherwise leave that user for the next test.
			portal.SignIn("ann");
		}

		/// <summary>
		/// Uploads a fresh copy of the fixture's template folder, named after the title, and
		/// returns the item id the service gives it; sharing a title again rewrites the same folder
		/// under Root.
		/// </summary>
		private Task<string> Share(PortalSharingService service, string title, ShareParameters share)
		{
			var handle = new DirectContainerHandle(new FileBasedFileContainer(m_portal.TemplateFolder(title)));
			return service.ShareTemplateAsync(handle, title, share);
		}

		[Fact]
		public async Task StandardAndSharedTemplatesAreListedAndOpened()
		{
			var connection = new PortalTemplatesConnection();
			// Single fails unless the fixture's standard folder yields exactly one template, dip
			// under US.
			TemplateHeader standard = (await connection.GetStandardReportTemplatesAsync(US)).Single();
			string folder = Directory.CreateDirectory(Path.Combine(m_portal.Root, "opened")).FullName;
			// Writes the template's files into folder; they are read back below as a
			// ReportTemplateEx and a logo.
			await connection.OpenStandardReportTemplateAsync(standard.Id, folder, US);
			var service = new PortalSharingService(m_portal.Root, null);
			string id = await Share(service, "Listed profile", new ShareParameters { IsSharingRequired = true, WithOrganization = true });
			// Other tests share into the same portal, so the listing is narrowed to this item's id
			// before Single.
			TemplateHeader shared = (await service.GetSharedTemplatesAsync()).Single(h => h.Id.Name == id);
			FileContainer sharedFiles = await (await service.OpenSharedTemplateAsync(shared.Id)).Open();

			// The header's id name is the dip folder's name, and its title comes from the
			// template's metadata.
			Assert.Equal(new[] { "dip", "esriReportTemplateStandard", "Standard", "Demographic and Income Profile" },
				new[] { standard.Id.Name, standard.Type, standard.Category, standard.Title });
			var opened = new ReportTemplateEx();
			opened.Load(new FileBasedFileContainer(folder));
			Assert.Equal("Demographic and Income Profile", opened.Meta.Title);
			Assert.NotEmpty(opened.Sections);
			// The four bytes the fixture writes as logo.png must come through the open unchanged.
			Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(Path.Combine(folder, "logo.png")));
			// A shared header's category is its owner, here the signed-in ann.
			Assert.Equal(new[] { "Report Template", "ann", "Listed profile" }, new[] { shared.Type, shared.Category, shared.Title });
			var sharedTemplate = new ReportTemplateEx();
			sharedTemplate.Load(sharedFiles);
			Assert.Equal("Demographic and Income Profile", sharedTemplate.Meta.Title);
			// Both copies come from the same report.xml, so their section counts match.
			Assert.Equal(opened.Sections.Count, sharedTemplate.Sections.Count);
		}

		[Fact]
		public async Task UploadedTemplateIsSharedAsAskedAndUpdatedByItsOwner()
		{
			// Shares under the census hierarchy, which IsHierarchySupported is checked against
			// below.
			var service = new PortalSharingService(m_portal.Root, new GEHierarchy { id = "census" });
			string everyone = await Share(service, "Public profile", new ShareParameters { IsSharingRequired = true, WithEveryone = true });
			// Uploaded with IsSharingRequired off; its title still appears among the restricted
			// names below.
			await Share(service, "Own profile", new ShareParameters { IsSharingRequired = false, WithEveryone = true });
			var restricted = (await service.GetRestrictedNamesAsync()).ToList();
			// Rewrites the Public profile folder and uploads it over the item with the everyone
			// id; true means the signed-in owner could update it.
			bool updated = await service.UpdateTemplateAsync(new DirectContainerHandle(new FileBasedFileContainer(m_portal.TemplateFolder("Public profile"))), new TemplateId(everyone));
			var shared = (await service.GetSharedPortalTemplatesAsync()).Select(x => x.portalItem).ToList();

			Assert.Contains("Public profile", restricted);
			Assert.Contains("Own profile", restricted);
			Assert.True(updated);
			var item = shared.Single(x => x.id == everyone);
			// The countries property joins the DataCollection's countries with commas.
			Assert.Equal("US,CA", item.properties["countries"]);
			// Supported only when both the country and the hierarchy id match the item: zip and DE
			// each fail.
			Assert.True(TemplateProperties.IsHierarchySupported(US, new GEHierarchy { id = "census" }, item));
			Assert.False(TemplateProperties.IsHierarchySupported(US, new GEHierarchy { id = "zip" }, item));
			Assert.False(TemplateProperties.IsHierarchySupported(new CountryInfo { id = "DE" }, new GEHierarchy { id = "census" }, item));
		}

		[Fact]
		public async Task SharedTemplateSearchKeepsReportsWithPropertiesAndDropsInfographicsUnlessSupported()
		{
			// The search is by owner carl, so ann's items from the other tests stay out of the
			// results.
			m_portal.SignIn("carl");
			await AddReportItem("plain", "esriWebReport", "{\"countries\":\"US\"}");
			await AddReportItem("single infographic", "esriWebReport,esriWebSingleInfographic", "{\"countries\":\"US\"}");
			await AddReportItem("graphic", "esriWebReport", "{\"isGraphicReport\":\"true\"}");
			await AddReportItem("no properties", "esriWebReport", null);
			var owner = new SearchParameters { Owner = "carl" };

			// Taken before the switch below, so this listing runs with InfographicReportsSupported
			// unset.
			var withoutInfographics = (await new PortalTemplatesConnection().GetSharedReportTemplatesAsync(owner)).Select(x => x.title);
			GlobalProperties.Set("InfographicReportsSupported", "true");
			try
			{
				var withInfographics = (await new PortalTemplatesConnection().GetSharedReportTemplatesAsync(owner)).Select(x => x.title);

				// Without the switch only plain is kept; the item without properties is dropped
				// from both listings.
				Assert.Equal(new[] { "plain" }, withoutInfographics);
				// With the switch the graphic report and the single infographic are added, and the
				// listing comes back in title order.
				Assert.Equal(new[] { "graphic", "plain", "single infographic" }, withInfographics);
			}
			finally
			{
				// Cleared in finally so a failing assert doesn't leave infographics on for later
				// tests.
				GlobalProperties.Set("InfographicReportsSupported", null);
			}
		}

		/// <summary>
		/// Adds a Report Template item directly through Content as the signed-in user; properties
		/// is a JSON string, and null leaves the field out.
		/// </summary>
		private static Task<Content.AddItemResult> AddReportItem(string title, string typeKeywords, string properties)
		{
			var item = new NameValueCollection { { "title", title }, { "type", "Report Template" }, { "typeKeywords", typeKeywords } };
			if (properties != null)
				item.Add("properties", properties);
			return Content.AddItemAsync(item, null);
		}

		[Fact]
		public void WithoutAUserOrAnAnsweringPortalNobodyIsSignedIn()
		{
			m_portal.SignIn(null);
			// With no user name the connection's constructor throws a plain Exception with this
			// message.
			Assert.Equal("Not signed in", Assert.Throws<Exception>(() => new PortalTemplatesConnection()).Message);
			m_portal.SignIn("ann");
			// Nothing answers on loopback port 1, so SignedIn is false even with ann set as the
			// user.
			GlobalProperties.Set("Portal", "http://127.0.0.1:1/");
			try
			{
				Assert.False(AGOUtilities.SignedIn);
			}
			finally
			{
				// Restores the fixture's URL so the other tests reach the portal again.
				GlobalProperties.Set("Portal", m_portal.Server.Url);
			}
		}
	}
}
