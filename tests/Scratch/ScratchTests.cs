using System;
using System.IO;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Output;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using Xunit;
using Xunit.Abstractions;

namespace dalraRa.Tests.Scratch
{
	public class ScratchTests
	{
		private readonly ITestOutputHelper o;
		public ScratchTests(ITestOutputHelper o) { this.o = o; }
		[Fact]
		public void Works()
		{
			string dir = Path.Combine(Path.GetTempPath(), "scratch" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			var ws = (IFeatureWorkspace)new ShapefileWorkspaceFactoryClass().OpenFromFile(dir, 0);
			var fields = new FieldsClass();
			fields.AddField(new FieldClass { Name = "NAME", Type = esriFieldType.esriFieldTypeString, Length = 20 });
			fields.AddField(new FieldClass { Name = "POP", Type = esriFieldType.esriFieldTypeInteger });
			fields.AddField(new FieldClass { Name = "VAL", Type = esriFieldType.esriFieldTypeDouble });
			ITable t = ws.CreateTable("tab", fields, null, null, "");
			var ins = t.Insert(true);
			for (int i = 0; i < 5; i++) { var b = t.CreateRowBuffer(); b.set_Value(1, "n" + i); b.set_Value(2, i * 10); b.set_Value(3, i * 1.5); ins.InsertRow(b); }
			ins.Flush();
			o.WriteLine("count " + t.RowCount(null));
			for (int i = 0; i < t.Fields.FieldCount; i++) o.WriteLine(t.Fields.get_Field(i).Name + " " + t.Fields.get_Field(i).Type);
			var c = t.Search(new QueryFilterClass { WhereClause = "\"POP\" > 15 AND NAME <> 'n4'" }, false);
			for (var r = c.NextRow(); r != null; r = c.NextRow()) o.WriteLine(r.OID + " " + r.get_Value(1) + " " + r.get_Value(2) + " " + r.get_Value(3) + " " + r.get_Value(2).GetType());
			o.WriteLine("in " + t.RowCount(new QueryFilterClass { WhereClause = "NAME IN ('n1','n2') OR NAME LIKE 'n4%' OR NAME IS NULL" }));
			var row = t.GetRow(2); row.set_Value(2, 99); row.Store(); t.GetRow(0).Delete();
			o.WriteLine("after " + t.RowCount(null) + " " + t.GetRow(1).get_Value(2));
			var row2 = t.CreateRow(); row2.set_Value(1, "new"); row2.Store(); o.WriteLine("new oid " + row2.OID);

			var ff = new FieldsClass();
			ff.AddField(new FieldClass { Name = "Shape", Type = esriFieldType.esriFieldTypeGeometry, GeometryDef = new GeometryDefClass { GeometryType = esriGeometryType.esriGeometryPolygon } });
			ff.AddField(new FieldClass { Name = "ID", Type = esriFieldType.esriFieldTypeString, Length = 10 });
			var fc = ws.CreateFeatureClass("polys", ff, null, null, esriFeatureType.esriFTSimple, "Shape", "");
			var fins = fc.Insert(true);
			for (int i = 0; i < 3; i++) { var b = fc.CreateFeatureBuffer(); var p = new PolygonClass(); var e = new EnvelopeClass(); e.PutCoords(i, 0, i + 1, 1); p.SetRectangle(e); b.Shape = p; b.set_Value(fc.FindField("ID"), "A" + i); fins.InsertFeature(b); }
			fins.Flush();
			o.WriteLine("fc " + fc.FeatureCount(null) + " " + fc.ShapeType + " ext " + ((IGeoDataset)fc).Extent.XMax);
			var pt = new PointClass(); pt.PutCoords(1.5, 0.5);
			var sf = new SpatialFilterClass { Geometry = pt, SpatialRel = esriSpatialRelEnum.esriSpatialRelWithin };
			var fcur = fc.Search(sf, false);
			for (var f = fcur.NextFeature(); f != null; f = fcur.NextFeature()) o.WriteLine("within " + f.get_Value(2) + " area " + ((IArea)f.Shape).Area);
			var layer = new FeatureLayerClass { FeatureClass = fc };
			layer.SelectionSet.Add(0); layer.SelectionSet.Add(2);
			ICursor sc; layer.SelectionSet.Search(new QueryFilterClass { WhereClause = "ID = 'A2'" }, false, out sc);
			o.WriteLine("sel " + sc.NextRow().OID + " name " + layer.Name);
			var en = ((IWorkspace)ws).get_Datasets(esriDatasetType.esriDTAny);
			for (var d = en.Next(); d != null; d = en.Next()) o.WriteLine("ds " + d.Name + " " + d.GetType().Name);
			var map = new MapClass(); map.AddLayer(layer);
			var ex = new ExportJPEGClass { Resolution = 150, ExportFileName = Path.Combine(dir, "m.jpg") };
			var pb = new EnvelopeClass(); pb.PutCoords(0, 0, 300, 200); ex.PixelBounds = pb;
			int h = ex.StartExporting(); var rect = new tagRECT { right = 300, bottom = 200 };
			map.Output(h, 150, ref rect, map.ScreenDisplay.DisplayTransformation.VisibleBounds, null); ex.FinishExporting(); ex.Cleanup();
			o.WriteLine("jpg " + new FileInfo(Path.Combine(dir, "m.jpg")).Length);
			((IDataset)fc).Copy("polys2", (IWorkspace)ws);
			o.WriteLine("copied " + ws.OpenFeatureClass("polys2").FeatureCount(null) + " " + dir);
		}
	}
}
