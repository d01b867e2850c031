using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using dalraRa.Common;
using dalraRa.ReportingCore;
using dalraRa.ReportingCoreBase;
using dalraRa.ReportingRuntime.res;
using dalraRa.ReportTemplates;
using dalraRa.Shared;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;

namespace dalraRa.ReportingRuntime
{
	/// <summary>
	/// Provides a way to display a template preview.
	/// </summary>
	public class DesktopPreviewService : IPreviewService
	{
		public void CreatePreview(ReportTemplateEx template, IReportOutput output)
		{
			var data = new DesktopReportDataSource();

			using (var calculator = new FusionReportCalculator(template.Meta))
			{
				calculator.Preview(data);
			}

			var templateInfo = new ReportTemplateInfoInMemory(template, data);

			Renderer.CreateReport(templateInfo, output);
		}

		/// <summary>
		/// Calculate the report source for this report meta.
		/// Since this method is used only to create previews for fusion reports, 
		/// the core meta type is always FusionReportMeta.
		/// </summary>
		public ReportDataSource CalculatePreview(FusionReportMeta meta)
		{
			var data = new ReportDataSource();

			using (var calculator = new FusionReportCalculator(meta))
			{
				calculator.Preview(data);
			}

			return data;
		}

		class ReportTemplateInfoInMemory : ReportTemplateInfo
		{
			ReportTemplate template;
			ReportDataSource data;
			public ReportTemplateInfoInMemory(ReportTemplate template, ReportDataSource data)
			{
				this.template = template;
				this.data = data;
			}
			public override ReportDataSource GetData()
			{
				return data;
			}
			public override ReportTemplate GetTemplate()
			{
				return template;
			}
		}
	}

	/// <summary>
	/// Class that can be used to create a fusion report
	/// </summary>
	public class FusionReportBuilder
	{
		public FusionReportBuilder(FusionReportMeta meta)
		{
			this.meta = meta;
			this.CreatedFiles = new List<string>();
		}

        /// <summary>
        /// The shape should be in the maps desired spatial reference
        /// </summary>
	    public IGeometry AnalysisExtent { get; set; }

		public List<string> CreatedFiles { get; private set; }

		public ReportMetadata CreatedMetadata { get; private set; }

		public string[] Formats { get; set; }

		public string OutputFolder { get; set; }

		public ESRI.ArcGIS.esriSystem.ITrackCancel TrackCancel { get; set; }
		
		public void Run()
		{
			var builder = new ReportBuilder();
			ReportInput input = new ReportInput();
			// A source file marks an older html_ext report; those go through the compatibility
			// data source.
			if(MetadataReader.GetSourceFile(meta) != null)
			{
				//after merging the confidential metadata and the fusion v2 infomation into new ReportTemplateMetadata,
				//confidential workers need to pass the ReportTemplateMetadata deserializing from custom_report_html_ext*.xml into
				//this throw away metadata.
				var metadataFile = ReportTemplateMetadata.Deserialize((FileBasedFileContainer)meta.Directory);
				// Handle Older html_ext custom reports (only >= 9.2 are supported)
				Compatibility100.LoadDemographicMapSeries(meta, metadataFile);
				input.Initialize(metadataFile.FolderPath, new CompatibleHtmlExtDataSource(metadataFile));
			}
			else
			{
				//for newer fusion custom reports
				input.Initialize(meta.Directory, null, new DesktopReportDataSource());
			}
			// Sets the data location before the calculator writes results into it.
			input.DataSource.SetLocation(this.OutputFolder);

			builder.Templates.Add(input);

			this.CreatedMetadata = new ReportMetadata();
			this.CreatedMetadata.Report.Title = Path.GetFileName(this.OutputFolder);

			var createdFormats = this.Formats;

			if (createdFormats == null)
			{
				// PDF is the default when no formats are given. An empty array is not replaced, so
				// it produces no outputs.
				createdFormats = new[] {"pdf"};
			}

			foreach (var format in createdFormats)
			{
				var output = FileOutput.Create(this.OutputFolder, format, "Screen");
				builder.Outputs.Add(output);

				var fileName = Path.GetFileName(output.Path);
				// Overwritten on each pass, so the last format's file name is the one kept.
				CreatedMetadata.Report.FileName = fileName;

				this.CreatedMetadata.ExportedReports.Add( new ReportMetadata.ExportedReport() { Format = format, FileName = fileName });
			}

			// The metadata file is written before calculation, so it exists even when the later
			// steps fail.
			CreatedMetadata.Serialize(this.OutputFolder);

			using (var calculator = new FusionReportCalculator(meta))
			{
			    // pass the analysis extent to the final calculator which is going to run.
			    calculator.AnalysisExtent = AnalysisExtent;

				// Calculation takes 0 to 90 of the progress range; the rest is left for rendering.
				calculator.TrackCancel = ProgressorUtilities.StartPhase(this.TrackCancel, 0, 90);

				calculator.Execute(input.DataSource);
				input.DataSource.Save();
			}
			var progressorText = localization.IDS_GENERATE_REPORT;
			Logger.Trace(progressorText, "FusionReports", TraceLevel.Verbose);
			ProgressorUtilities.SetMessage(TrackCancel, progressorText);

			foreach (var item in builder.Templates)
			{
				// Template files are copied next to the saved data before rendering reads them.
				ReportFrameworkUtilities.CopyTemplateFiles(item.Files, item.DataSource.Directory, meta.StaticImages.Select(i => i.Name));
			}

			builder.Run();

			if (builder.Outputs.Count > 0)
			{
				// metadata.xml is reported only when at least one output was requested, even
				// though it is always written above.
				CreatedFiles.Add(Path.Combine(this.OutputFolder, "metadata.xml"));
				foreach (FileOutput output in builder.Outputs)
				{
					CreatedFiles.Add(output.Path);
				}
			}
		}

		FusionReportMeta meta;
	}
}
