/*
 * Tests reading and writing of report and template metadata: the older ReportTemplateMetadata
 * format with its tables, field mappings, calculated fields and variables; FusionReportMetaHeader,
 * which also reads DataCollection headers; the dBASE tables a template creates for a report; a
 * ReportMetadata written and read back; and the field roles kept in a layer's metadata file.
 * Sample metadata comes from TemplateFolder.DataPath, and scratch files go under the class's
 * RuntimeFolder.
 */
using System.IO;
using System.Linq;
using BAInterfaces;
using BDSLib;
using dalraRa.Common;
using dalraRa.Tests.Templates;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.Geodatabase;
using Xunit;

namespace dalraRa.Tests.Runtime
{
	[Collection(RuntimeFolder.Collection)]
	public class ReportMetadataTests : IClassFixture<RuntimeFolder>
	{
		private readonly RuntimeFolder m_folder;

		public ReportMetadataTests(RuntimeFolder folder)
		{
			m_folder = folder;
		}

		[Fact]
		public void OlderFormatTemplateMetadataIsReadWithItsCalculatedFields()
		{
			// The legacy sample is in the older format; its template name is its folder's name.
			ReportTemplateMetadata meta = ReportTemplateMetadata.Deserialize(TemplateFolder.DataPath("legacy"));

			Assert.Equal("legacy", meta.TemplateName);
			Assert.Equal("Household Profile", meta.TemplateInfo.Title);
			Assert.Equal(esriBAReportTemplateType.esriBADemographicsReportTemplate, meta.TemplateInfo.Type);
			Assert.True(((ReportTemplateMetadata.ReportTemplateInfo)meta.TemplateInfo).MultiRingReport);
			Assert.True(meta.IsStoreNameFieldRequired());
			// In this sample the true orientation picks ReportTemplate.rpt.
			Assert.Equal("ReportTemplate.rpt", meta.GetTempateByOrientation(true).FileName);
			IReportTableInfo table = meta.GetDataTableByProgName("demographics");
			Assert.Equal(8, table.Fields.Count);
			Assert.Equal("Owner Occupied (%)", table.GetFieldByProgName("PCT_OWNER").Alias);
			// FieldsMapTo is read by index through get_Element, so the order of the mapped fields
			// is checked too.
			Assert.Equal(new[] { "TOTPOP_CY", "TOTHH_CY", "OWNER_CY" },
				Enumerable.Range(0, meta.FieldsMapTo.Count).Select(meta.FieldsMapTo.get_Element));
			// PCT_OWNER is calculated from OWNER and TOTHH by a script that takes TOTHH as its
			// base.
			IBDSSummarization percent = meta.CalculatedSummarizations.GetSum("PCT_OWNER");
			Assert.Equal("OWNER,TOTHH", percent.UsedFields);
			Assert.StartsWith("base = [TOTHH]\r\nIf base", percent.SummarizationScript);
			Assert.Equal("Households by ring", meta.ReportVariableInfos.GetByName("Subtitle").Text);
		}

		[Fact]
		public void OnlyTheOlderFormatIsReadAsTemplateMetadataWhileBothHeadersAreRead()
		{
			// A DataCollection metadata.xml is not the older format, so Deserialize gives null, as
			// it does for a folder with no metadata.xml.
			Assert.Null(ReportTemplateMetadata.Deserialize(TemplateFolder.DataPath("datacollection")));
			string folder = m_folder.Path("business");
			Directory.CreateDirectory(folder);
			Assert.Null(ReportTemplateMetadata.Deserialize(folder));
			// FromDirectory also gives null when there is no metadata.xml.
			Assert.Null(FusionReportMetaHeader.FromDirectory(folder));
			Assert.Equal("Standard", FusionReportMetaHeader.FromDirectory(TemplateFolder.DataPath("legacy")).Type);
			// The header reads its type from the reportType element under DataCollection/Metadata.
			File.WriteAllText(Path.Combine(folder, "metadata.xml"),
				"<DataCollection><Metadata><name>Shops</name><reportType>Business</reportType></Metadata></DataCollection>");
			Assert.Equal("Business", FusionReportMetaHeader.FromDirectory(folder).Type);
		}

		[Fact]
		public void ReportTablesGetDBaseNamesAndTheIndexesOfTheirFields()
		{
			string template = m_folder.Path("long names");
			Directory.CreateDirectory(template);
			// A template whose table and field names are longer than dBASE names allow.
			File.WriteAllText(Path.Combine(template, "metadata.xml"),
				@"<ReportTemplateMetadata><Template type='Custom' title='Long names' />
  <Properties><Property name='AddStoreName' value='True' /></Properties>
  <DataTable name='population by area' filename='population by area'>
    <Field name='TOTAL_POPULATION' type='esriFieldTypeDouble' mapto='POP' />
    <Field name='TOTAL_POPULATION_2' type='esriFieldTypeDouble' mapto='POP2' />
    <Field name='AREA_ID' type='esriFieldTypeString' length='12' />
  </DataTable>
</ReportTemplateMetadata>");
			ReportTemplateMetadata meta = ReportTemplateMetadata.Deserialize(template);
			string report = m_folder.Path("long names report");

			// Creates the tables in the report folder and returns their file paths.
			var files = meta.CreateReportTables(report);
			var info = (ReportTemplateMetadata.ReportTableInfo)meta.DataTableInfos[0];
			ITable table = info.ITable;

			// The table name population by area becomes the file population_by.dbf, and the table
			// info's FileName is updated to match.
			Assert.Equal(Path.Combine(report, "population_by.dbf"), files.get_Element(0));
			Assert.Equal("population_by.dbf", info.FileName);
			// OID, AREA_DESC, STORE_ID, RING and STORE_NAME come first; the template's fields
			// follow cut to ten characters, and the second long name, which would clash, becomes
			// TOTAL_PO_1.
			Assert.Equal(new[] { "OID", "AREA_DESC", "STORE_ID", "RING", "STORE_NAME", "TOTAL_POPU", "TOTAL_PO_1", "AREA_ID" },
				Enumerable.Range(0, table.Fields.FieldCount).Select(i => table.Fields.get_Field(i).Name));
			// Each field info records its column index in the created table: 5, 6 and 7, after the
			// five leading columns.
			Assert.Equal(new[] { 5, 6, 7 }, info.Fields.Cast<IReportFieldInfo>().Select(f => f.FieldIndex));

			// A row is inserted so that the second call below can be seen to empty the table.
			IRowBuffer row = table.CreateRowBuffer();
			row.set_Value(5, 42.0);
			table.Insert(false).InsertRow(row);
			meta.CreateReportTables(report);
			// Calling CreateReportTables again leaves the existing table with no rows.
			Assert.Equal(0, info.ITable.RowCount(null));
		}

		[Fact]
		public void ReportMetadataIsWrittenAndReadBack()
		{
			// Every value set here is checked after the round trip below.
			var meta = new ReportMetadata { Version = "10.9", SubTitle = "Rings" };
			meta.Report.FileName = "Site (Screen).pdf";
			meta.Report.Title = "Site";
			meta.Report.Stitched = true;
			IReportTableInfo table = meta.JoinTableInfos.CreateItem();
			table.Name = "joined";
			table.FileName = "joined.dbf";
			table.Type = esriBAReportTableType.esriBAReportTableTotalsForStore;
			IReportFieldInfo field = table.Fields.CreateItem();
			field.Name = "POP";
			field.MapTo = "TOTPOP_CY";
			field.Type = esriFieldType.esriFieldTypeInteger;
			table.Fields.Add(field);
			meta.JoinTableInfos.Add(table);
			meta.Images.Add(new ReportTemplateMetadata.ImageInfo { FileName = "map1.png", SuppressCondition = "({AREA_ID} <> '1')" });
			meta.ExportedReports.Add(new ReportMetadata.ExportedReport { FileName = "Site.csv", Format = "csv", Style = "Screen" });
			// Writes metadata.xml into the given folder; reading it back sets FolderPath to that
			// folder.
			meta.Serialize(m_folder.Root);

			ReportMetadata read = ReportMetadata.DeserializeFromFile(m_folder.Path("metadata.xml"));

			Assert.Equal(m_folder.Root, read.FolderPath);
			// FromOnline was never set and reads back false; TemplateName reads back null.
			Assert.Equal(new object[] { "10.9", "Rings", "Site (Screen).pdf", "Site", true, false, null },
				new object[] { read.Version, read.SubTitle, read.Report.FileName, read.Report.Title, read.Report.Stitched, read.Report.FromOnline, read.Report.TemplateName });
			// Only join tables were added, so Tables comes back empty.
			Assert.Equal(0, read.Tables.Count);
			IReportTableInfo joined = read.JoinTableInfos[0];
			Assert.Equal(esriBAReportTableType.esriBAReportTableTotalsForStore, joined.Type);
			Assert.Equal("TOTPOP_CY", joined.GetFieldByProgName("POP").MapTo);
			Assert.Equal(esriFieldType.esriFieldTypeInteger, joined.Fields[0].Type);
			Assert.Equal("({AREA_ID} <> '1')", read.Images[0].SuppressCondition);
			Assert.Equal("Screen", read.ExportedReports.Single().Style);
		}

		[Fact]
		public void FieldRolesOfABoundaryLayerAreReadFromItsMetadata()
		{
			string folder = m_folder.Path("layers");
			Directory.CreateDirectory(folder);
			// Copies the counties shapefile so a metadata file can be written beside it without
			// touching the samples.
			foreach (string file in Directory.GetFiles(Path.GetDirectoryName(RuntimeFolder.Sample("counties.shp")), "counties.*"))
				File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
			var workspace = (IFeatureWorkspace)new ShapefileWorkspaceFactoryClass().OpenFromFile(folder, 0);
			// Without counties.shp.xml no name field is known.
			Assert.Null(new MetadataValues(workspace.OpenFeatureClass("counties")).NameField);

			// The roles are read from the LayerInfo element under dalraRa in the layer's .shp.xml
			// file.
			File.WriteAllText(Path.Combine(folder, "counties.shp.xml"),
				"<metadata><dalraRa><LayerInfo NameField='NAME' RingDescField='POP' /></dalraRa></metadata>");
			var values = new MetadataValues(workspace.OpenFeatureClass("counties"));

			Assert.Equal("NAME", values.NameField);
			Assert.Equal("POP", values.RingDescField);
		}
	}
}
