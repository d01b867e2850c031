/*
 * Checks the survey, segment and segmentation-base logic of the runtime against the sample
 * dataset, and the analysis and study metadata files that the segmentation utilities write. Both
 * fixtures are built once for the class. SampleDataset points the dataset catalogue at the samples
 * and makes SAMPLE current, so MRISurveyData, the bases provider and CurrentDataset all read the
 * sample's Segmentation task with its filtered cluster 4. RuntimeFolder's folder is shared by
 * every test of the class, so each test writes under names of its own, such as profile.xml,
 * analysis, study and taken.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using BAInterfaces;
using dalraRa.Common;
using dalraRa.ReportingRuntime;
using ESRI.ArcGIS.esriSystem;
using Xunit;

namespace dalraRa.Tests.Runtime
{
	/// <summary>
	/// Survey and segmentation data of the sample dataset: its Segmentation task (clusters 1-4, the
	/// filter leaving out 4, the bases Adults and Households) and the survey table
	/// data/survey.gdb/leisure.dbf (group "Leisure": golf, skiing, boat).
	/// </summary>
	[Collection(RuntimeFolder.Collection)]
	public class SegmentationTests : IClassFixture<SampleDataset>, IClassFixture<RuntimeFolder>
	{
		/// <summary>
		/// The class fixture's folder; the tests build file and folder paths in it through Path.
		/// </summary>
		private readonly RuntimeFolder m_folder;

		public SegmentationTests(RuntimeFolder folder)
		{
			m_folder = folder;
		}

		/// <summary>
		/// The description is "Segment " plus the cluster ID, so two segments of one cluster share
		/// a description, which is what addition and IndexOf match on.
		/// </summary>
		private static TapSegment Segment(string cluster, long target, long baseCount)
		{
			return new TapSegment("Segment " + cluster, target, baseCount) { ClusterID = cluster };
		}

		[Fact]
		public void SurveyGroupsAreReadFromTheTablesOfTheDatasetsDataFolders()
		{
			// Built with no arguments, it reads the group tables of the dataset that the fixture
			// made current.
			var survey = new MRISurveyData();

			Assert.Equal(new[] { "Leisure" }, survey.Groups);
			IMRIGroup group = survey.GetGroup("Leisure");
			Assert.Equal(3, group.Length);
			IMRICharacteristic golf = group[0];
			Assert.Equal("Played golf in the last 12 months", golf.Description);
			Assert.Equal("Adults", golf.Base);
			Assert.Equal("101", golf.ProdCode.Code);
			// The clusters of the segmentation task, less the filtered cluster 4.
			Assert.Equal(3, golf.Length);
			Assert.Equal(80, golf.GetValue("2"));
			Assert.Equal(50, golf.GetIndex("3"));
			// Cluster 4 is left out by the filter, so asking for it throws rather than returning
			// zero.
			Assert.Throws<ArgumentException>(() => golf.GetValue("4"));
			Assert.Equal("Owns a boat", group[2].Description);
			// An unknown group name gives null instead of throwing.
			Assert.Null(survey.GetGroup("Sports"));
		}

		[Fact]
		public void SurveyIndexesAreSummedOverTheTargetSharesOfAProfile()
		{
			// Targets 60, 30 and 10 over bases of 100 each; Calculate(100, 300) turns them into
			// target shares of 60, 30 and 10 %.
			var profile = new TapSegmentCollection { Segment("1", 60, 100), Segment("2", 30, 100), Segment("3", 10, 100) };
			foreach (TapSegment segment in profile)
				segment.Calculate(100, 300);

			// Golf, traced: 150 × 0.6 + 100 × 0.3 + 50 × 0.1 = 125. The values are rounded to 9
			// places so that floating-point error in the weighted sums does not break the
			// comparison.
			double[] indexes = MRIAlgorithms.CalculateIndices(profile, new MRISurveyData().GetGroup("Leisure"));

			// golf 150, 100, 50; skiing 60, 120, 180; boat 125, 100, 75 weighted by 60, 30, 10 %.
			Assert.Equal(new[] { 125.0, 90.0, 112.5 }, indexes.Select(i => Math.Round(i, 9)));
		}

		[Fact]
		public void SegmentPercentsIndexesAndVolumesFollowTheirTotals()
		{
			// Target 60, base 200, target volume 300.
			var segment = new TapSegment("Golfers", 60, 200, 300.0);
			// Totals are 100 targets, a base of 1000 and a volume of 400. Traced: penetration
			// 60/200 = 30 %, target share 60/100 = 60 %, base share 200/1000 = 20 %, index 60/20 ×
			// 100 = 300, average volume 300/60 = 5, volume index 5/(400/100) × 100 = 125.
			segment.Calculate(100, 1000, 400.0);
			Assert.Equal(new[] { 30.0, 60.0, 20.0, 300.0, 5.0, 125.0 }, new[] { segment.Penetration, segment.TargetPercent,
				segment.BasePercent, segment.Index, segment.TargetAvgVol, segment.VolumeIndex }.Select(v => Math.Round(v, 9)));

			// Without a volume each target counts once: the volume index is 100.
			TapSegment counted = Segment("1", 25, 50);
			// A total base of zero gives a base percent and index of 0, not an infinite value or
			// NaN.
			counted.Calculate(100, 0);
			Assert.Equal(new[] { 50.0, 25.0, 0.0, 0.0, 1.0, 100.0 }, new[] { counted.Penetration, counted.TargetPercent,
				counted.BasePercent, counted.Index, counted.TargetAvgVol, counted.VolumeIndex });

			// Segments of one description add up and are found by it; others do not add.
			TapSegment sum = Segment("1", 25, 50) + new TapSegment("Segment 1", 5, 10, 15.0);
			// The volume-less left side adds its 25 targets as volume, so 25 + 15 = 40;
			// penetration is 30/60 = 50 %.
			Assert.Equal(new[] { 30.0, 60.0, 40.0, 50.0 }, new[] { sum.TargetNumber, sum.BaseNumber, sum.TargetVolume, sum.Penetration });
			// The right operand has no ClusterID set, and the sum keeps the left one's.
			Assert.Equal("1", sum.ClusterID);
			var profile = new TapSegmentCollection { Segment("2", 1, 1), sum };
			// A blank segment with a matching description is found at the position of the sum.
			Assert.Equal(1, profile.IndexOf(new TapSegment("Segment 1", 0, 0)));
			// Segments with different descriptions cannot be added.
			Assert.Throws<InvalidOperationException>(() => sum + Segment("2", 1, 1));
		}

		[Fact]
		public void BasesNameTheFieldsOfTheClustersThatTheFilterKeeps()
		{
			Assert.Equal(new[] { "Adults", "Households" }, SegmentationBasesFieldsProvider.Bases);
			// Only the clusters that the filter keeps are listed; 4 is missing.
			Assert.Equal(new[] { "1", "2", "3" }, SegmentationBasesFieldsProvider.Clasters);
			SegmentationBasesFieldsProvider households = SegmentationBasesFieldsProvider.GetSegmentationBasesFieldsProviderByBaseName("Households");
			Assert.Equal("HH02", households.GetFieldNameByID("2"));
			Assert.Null(households.GetFieldNameByID("4"));
			Assert.Equal("TOTHH", households.TotalFieldName);
			// A base that the Segmentation task does not define throws.
			Assert.Throws<ArgumentException>(() => new SegmentationTask(DatasetUtilities.CurrentDataset.Tasks.FindTaskByID("Segmentation")).GetFieldName("Teens", "1"));
			// Survey metadata nodes: one-digit IDs are padded to two.
			Assert.Equal(new[] { "Count07Field", "Index07Field", "NatlCount07Field", "Count12Field" },
				new[] { SegmentationBasesFieldsProvider.GetMRIMetaValueNodeName("7"), SegmentationBasesFieldsProvider.GetMRIMetaIndexNodeName("7"),
					SegmentationBasesFieldsProvider.GetMRIMetaBaseValueNodeName("7"), SegmentationBasesFieldsProvider.GetMRIMetaValueNodeName("12") });
		}

		[Fact]
		public void ChartDataKeepsTheClustersOfTheBaseProfileThatTheFilterKeeps()
		{
			// Each cluster's VolumeInfo is its ID followed by "0", so the kept elements can be
			// told apart by their attributes.
			Func<string, string> profile = ids => string.Concat(ids.Split(',').Select(id => "<Cluster ID=\"" + id + "\" VolumeInfo=\"" + id + "0\" />"));
			string chart = "<SegChartData><PreviewData><Profiles><Profile>" + profile("1,2,3,4") + "</Profile><Profile>" + profile("3,2")
				+ "</Profile></Profiles><BaseProfile>" + profile("1,3,4") + "</BaseProfile></PreviewData></SegChartData>";

			XElement normalized = XElement.Parse(SSUtilities.NormalizeDataForChart(chart)).Element("PreviewData");

			// Only clusters that are in the base profile and pass the filter are kept. "1,2,3,4"
			// loses 2, which is not in the base, and 4, which is filtered, giving "1,3"; "3,2"
			// gives "3"; the base "1,3,4" itself gives "1,3".
			Assert.Equal(new[] { "1,3", "3" }, normalized.Element("Profiles").Elements("Profile").Select(p => string.Join(",", p.Elements("Cluster").Select(c => (string)c.Attribute("ID")))));
			Assert.Equal(new[] { "1", "3" }, normalized.Element("BaseProfile").Elements("Cluster").Select(c => (string)c.Attribute("ID")));
			// The kept cluster 3 keeps its VolumeInfo of 30, so elements are filtered and not
			// rebuilt.
			Assert.Equal("30", (string)normalized.Element("BaseProfile").Elements("Cluster").Last().Attribute("VolumeInfo"));
		}

		[Fact]
		public void ProfileVolumesAreSummedAndAMissingProfileGivesMinusOne()
		{
			string file = m_folder.Path("profile.xml");
			File.WriteAllText(file, "<Profile><Cluster ID=\"1\" VolumeInfo=\"120.5\" /><Cluster ID=\"2\" VolumeInfo=\"80\" /></Profile>");
			double sum;

			// 120.5 + 80 = 200.5.
			SSUtilities.GetProfileVolumeInfoSum(file, out sum);
			Assert.Equal(200.5, sum);
			// A missing file reports -1 through the out value instead of throwing.
			SSUtilities.GetProfileVolumeInfoSum(m_folder.Path("none.xml"), out sum);
			Assert.Equal(-1, sum);
		}

		/// <summary>
		/// Builds a report folder with a titled ReportMetadata that holds one table, profile.dbf.
		/// Serialize writes it as metadata.xml, which is why the rename test moves that file to
		/// ReportMetadata.xml.
		/// </summary>
		private string ReportFolder(string name, string title)
		{
			string folder = m_folder.Path(name);
			Directory.CreateDirectory(folder);
			var report = new ReportMetadata { FolderPath = folder };
			report.Report.Title = title;
			IReportTableInfo table = report.Tables.CreateItem();
			table.Name = "profile";
			table.FileName = "profile.dbf";
			report.Tables.Add(table);
			report.Serialize(folder);
			return folder;
		}

		[Fact]
		public void AnalysisMetadataKeepsTheWizardsSettingsBesideTheReportsMetadata()
		{
			string folder = ReportFolder("analysis", "Leisure profile");
			IPropertySet settings = new PropertySetClass();
			settings.SetProperty("Base", "Adults");

			// After the call, the report's own metadata is in ReportMetadata.xml and metadata.xml
			// holds the SegAnalysisMetadata with the wizard's property set, as the reads below
			// check.
			SegAnalysisMetadata created = SSUtilities.CreateSegAnalysisMetadata(folder, settings);

			Assert.Equal("Leisure profile", created.ReportMetadata.Report.Title);
			Assert.Equal("Leisure profile", ReportMetadata.DeserializeFromFile(Path.Combine(folder, "ReportMetadata.xml")).Report.Title);
			SegAnalysisMetadata read;
			using (var reader = new StreamReader(Path.Combine(folder, "metadata.xml")))
				read = (SegAnalysisMetadata)new XmlSerializer(typeof(SegAnalysisMetadata)).Deserialize(reader);
			Assert.Equal(SegAnalysisMetadata.SegAnalysisTypeEnum.SAMetadata_Segmentation, read.AnalysisType);
			Assert.Equal("Adults", read.Parameters.GetProperty("Base"));
			Assert.NotEqual("", read.CreationTime);
		}

		[Fact]
		public void RenamedStudyMovesItsFolderAndPointsItsReportsAtIt()
		{
			string study = m_folder.Path("study");
			Directory.CreateDirectory(study);
			// The analysis folder has its report metadata in ReportMetadata.xml, the layout that
			// CreateSegAnalysisMetadata leaves behind.
			ReportFolder("study/analysis", "Leisure profile");
			File.Move(Path.Combine(study, "analysis", "metadata.xml"), Path.Combine(study, "analysis", "ReportMetadata.xml"));
			var metadata = new SegStudyMetadata { GenerateContents = true };
			metadata.SubReports.Add(new SubReport { Title = "Leisure profile", FolderName = "analysis" });
			metadata.Serialize(study);

			// Arguments: the study metadata, the new folder name, the new comments and a
			// sub-report to add.
			Assert.True(SSUtilities.RenameItem(metadata, "leisure study", "Golf and boats", new SubReport { Title = "Contents" }));

			// The renamed folder sits beside the old one, under the new name.
			string renamed = m_folder.Path("leisure study");
			Assert.False(Directory.Exists(study));
			Assert.Equal(renamed, metadata.FolderPath);
			// The sub-report's tables are reread from the analysis folder's ReportMetadata and
			// given as full paths under the new folder.
			Assert.Equal(new[] { Path.Combine(renamed, "analysis", "profile.dbf") }, metadata.SubReports[0].Tables);
			XElement written = XElement.Load(Path.Combine(renamed, "metadata.xml"));
			Assert.Equal("Golf and boats", (string)written.Element("Comments"));
			// The added Contents sub-report goes after the existing one.
			Assert.Equal(new[] { "Leisure profile", "Contents" }, written.Element("SubReports").Elements("SubReport").Select(s => (string)s.Attribute("Title")));
			// An empty name is refused with false and nothing is moved.
			Assert.False(SSUtilities.RenameItem(metadata, "", null));
			// A move that fails leaves the study its metadata.
			Directory.CreateDirectory(m_folder.Path("taken"));
			Assert.Throws<BAException>(() => SSUtilities.RenameItem(metadata, "taken", null));
			// The metadata is still found in the folder that the earlier rename produced.
			Assert.True(File.Exists(Path.Combine(renamed, "metadata.xml")));
		}
	}
}
