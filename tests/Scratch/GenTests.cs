using System;
using System.IO;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO.Esri;
using NetTopologySuite.IO.Esri.Shapefiles.Writers;
using Xunit;

namespace dalraRa.Tests.Scratch
{
	public class GenTests
	{
		const string Dir = "/work/wt-issue13/examples/ReportHost/samples/data";
		const string Prj = "GEOGCS[\"GCS_WGS_1984\",DATUM[\"D_WGS_1984\",SPHEROID[\"WGS_1984\",6378137.0,298.257223563]],PRIMEM[\"Greenwich\",0.0],UNIT[\"Degree\",0.0174532925199433]]";
		static readonly GeometryFactory F = new GeometryFactory();
		static Polygon Box(double x0, double y0, double x1, double y1) { return F.CreatePolygon(new[] { new Coordinate(x0, y0), new Coordinate(x0, y1), new Coordinate(x1, y1), new Coordinate(x1, y0), new Coordinate(x0, y0) }); }
		const double X = -117.22, Y = 34.03, D = 0.01;

		[Fact]
		public void Generate()
		{
			var o = new ShapefileWriterOptions(ShapeType.Polygon) { Projection = Prj, Encoding = System.Text.Encoding.UTF8 };
			o.AddCharacterField("ID", 12); o.AddCharacterField("NAME", 24);
			o.AddNumericInt32Field("TOTPOP_CY"); o.AddNumericInt32Field("TOTHH_CY"); o.AddNumericInt32Field("OWNER_CY"); o.AddNumericInt32Field("VACANT_CY"); o.AddNumericInt32Field("MEDHINC_CY");
			using (var w = Shapefile.OpenWrite(Path.Combine(Dir, "usa.shp"), o))
				for (int j = 0; j < 4; j++) for (int i = 0; i < 4; i++)
				{
					int k = j * 4 + i;
					w.Geometry = Box(X + i * D, Y + j * D, X + (i + 1) * D, Y + (j + 1) * D);
					w.Fields["ID"].Value = "0607100" + (k + 1).ToString("00");
					w.Fields["NAME"].Value = "Block Group " + (k + 1);
					int pop = 1000 + 100 * k;
					w.Fields["TOTPOP_CY"].Value = pop; w.Fields["TOTHH_CY"].Value = pop * 2 / 5; w.Fields["OWNER_CY"].Value = pop / 4; w.Fields["VACANT_CY"].Value = 10 + k;
					w.Fields["MEDHINC_CY"].Value = 40000 + 1000 * k;
					w.Write();
				}
			var t = new ShapefileWriterOptions(ShapeType.Polygon) { Projection = Prj, Encoding = System.Text.Encoding.UTF8 };
			t.AddCharacterField("AREA_ID", 8); t.AddCharacterField("STORE_ID", 4); t.AddNumericInt32Field("RING"); t.AddCharacterField("AREA_DESC", 20);
			t.AddCharacterField("STORE_NAME", 20); t.AddNumericDoubleField("LATITUDE"); t.AddNumericDoubleField("LONGITUDE");
			var areas = new[] {
				new object[] { "S1_1", "S1", 1, "0 - 1 mile", "Store One", 0, 0, 2, 2 },
				new object[] { "S1_2", "S1", 2, "0 - 2 miles", "Store One", 0, 0, 3, 3 },
				new object[] { "S2_1", "S2", 1, "0 - 1 mile", "Store Two", 2, 2, 4, 4 },
				new object[] { "S3_1", "S3", 1, "0 - 1 mile", "Store Three", 0, 3, 2, 4 } };
			using (var w = Shapefile.OpenWrite(Path.Combine(Dir, "tradeareas.shp"), t))
				foreach (var a in areas)
				{
					w.Geometry = Box(X + (int)a[5] * D, Y + (int)a[6] * D, X + (int)a[7] * D, Y + (int)a[8] * D);
					w.Fields["AREA_ID"].Value = a[0]; w.Fields["STORE_ID"].Value = a[1]; w.Fields["RING"].Value = a[2]; w.Fields["AREA_DESC"].Value = a[3]; w.Fields["STORE_NAME"].Value = a[4];
					w.Fields["LATITUDE"].Value = Y + ((int)a[6] + (int)a[8]) * D / 2; w.Fields["LONGITUDE"].Value = X + ((int)a[5] + (int)a[7]) * D / 2;
					w.Write();
				}
			var s = new ShapefileWriterOptions(ShapeType.Point) { Projection = Prj, Encoding = System.Text.Encoding.UTF8 };
			s.AddCharacterField("STORE_ID", 4); s.AddCharacterField("NAME", 20);
			using (var w = Shapefile.OpenWrite(Path.Combine(Dir, "stores.shp"), s))
				foreach (var p in new[] { new object[] { "S1", "Store One", 1.0, 1.0 }, new object[] { "S2", "Store Two", 3.0, 3.0 }, new object[] { "S3", "Store Three", 1.0, 3.5 } })
				{
					w.Geometry = F.CreatePoint(new Coordinate(X + (double)p[2] * D, Y + (double)p[3] * D));
					w.Fields["STORE_ID"].Value = p[0]; w.Fields["NAME"].Value = p[1]; w.Write();
				}
			var b = new ShapefileWriterOptions(ShapeType.Point) { Projection = Prj, Encoding = System.Text.Encoding.UTF8 };
			b.AddCharacterField("NAME", 20); b.AddNumericInt32Field("EMPNUM"); b.AddCharacterField("TYPE", 10);
			var biz = new[] {
				new object[] { "Bakery", 12, "Food", 0.5, 0.5 }, new object[] { "Books", 5, "Retail", 1.5, 0.5 }, new object[] { "Cafe", 8, "Food", 0.5, 1.5 },
				new object[] { "Garage", 20, "Service", 2.5, 2.5 }, new object[] { "Grocer", 30, "Food", 3.5, 3.5 }, new object[] { "Florist", 4, "Retail", 2.5, 1.5 },
				new object[] { "Pharmacy", 15, "Retail", 1.2, 3.2 } };
			using (var w = Shapefile.OpenWrite(Path.Combine(Dir, "businesses.shp"), b))
				foreach (var p in biz)
				{
					w.Geometry = F.CreatePoint(new Coordinate(X + (double)p[3] * D, Y + (double)p[4] * D));
					w.Fields["NAME"].Value = p[0]; w.Fields["EMPNUM"].Value = p[1]; w.Fields["TYPE"].Value = p[2]; w.Write();
				}
		}
	}
}
