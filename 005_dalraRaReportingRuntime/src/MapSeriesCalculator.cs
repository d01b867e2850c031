/*
 * Writes one data row per boundary and attaches a map image to each. Execute stores the rows,
 * gathers boundary envelopes by frame id, renders one image per distinct id into a temp directory,
 * and then sets each row's image file. allIds is appended in row order, so row i uses the image
 * for allIds[i]. envelopeById holds one merged envelope per id. In ByBoundary mode every boundary
 * gets its own frame; in ByField mode, boundaries sharing a field value share one envelope and one
 * image.
 */
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using dalraRa.Common;
using dalraRa.ReportTemplates;
using dalraRa.ReportingCoreBase;

namespace dalraRa.ReportingRuntime
{
  class MapSeriesCalculator : TradeAreaReportCalculator
  {
    List<object> allIds = new List<object>();
    Dictionary<object, IEnvelope> envelopeById = new Dictionary<object, IEnvelope>();
    string groupField;

    FrameMode frameMode;
    TempDirectory tempDir;

    public override void Execute(ReportDataSource reportDataSource)
    {
      base.Execute(reportDataSource);

      ReportDataTable table = CreateOutputTable(reportDataSource);
      MapSeriesMeta meta = (MapSeriesMeta)Meta;
      // The first metadata field names the file-typed column that receives the images.
      string imageColumnName = meta.Fields[0].Name;
      table.Columns.AddNew(imageColumnName, DataType.File);
      meta.Boundaries.GetFeatureClass();
      this.groupField = meta.FrameBy;
      this.frameMode = meta.FrameMode;
      var fieldNames = new List<string>(meta.RawFields.Select(f=>f.MapTo));
      // The frame field is requested so that AddFeature can read it from boundary.Attributes.
      if (groupField != null) fieldNames.Add(groupField);

      // Rows and allIds are appended in the same loop, which keeps row i paired with allIds[i].
      foreach (var boundary in EnumerateBoundaries2(true, fieldNames))
      {
        var row = table.NewRow();
        SetRawValues(row, boundary);
        row.Store();
        AddFeature(boundary);
      }

      tempDir = new TempDirectory(false);
      var renderer = new MapImageRenderer();
      renderer.Layer = meta.Boundaries.GetFeatureLayer();
      
      renderer.ExportSize = meta.Size;
      renderer.OutputFolder = tempDir.Path;
      renderer.BaseFileName = "image.jpg";
      // Each distinct id produces one envelope and therefore one rendered image.
      foreach (var pair in envelopeById)
      {
        renderer.AddEnvelope(pair.Key, pair.Value);
      }
      renderer.Run();
      {
        int rowCount = table.Rows.Count;
        for (int i = 0; i < rowCount; ++i)
        {
          var row = table.Rows[i];
          // Rows that share an id receive the same image file.
          var filePath = renderer.GetCreatedImage(allIds[i]);
          row.SetValue(imageColumnName, FileSource.Create(filePath));
        }
      }
    }

    /// <summary>
    /// Chooses the frame id for a boundary. In ByBoundary mode the id is the boundary's position,
    /// so the third boundary gets 2. In ByField mode it is the group field's value, and boundaries
    /// with the same value have their envelopes unioned.
    /// </summary>
    void AddFeature(TradeAreaReportCalculator.IBoundary boundary)
    {
      IEnvelope envelope;
      object id = null;

      switch (frameMode)
      {
        case FrameMode.ByField:
          if (!string.IsNullOrEmpty(groupField))
            boundary.Attributes.TryGetValue(groupField, out id);
          break;
        case FrameMode.ByBoundary:
          id = allIds.Count;
          break;
      }

      // A missing id becomes the empty string, since a Dictionary key cannot be null; all such
      // boundaries share one frame.
      if (id == null)
        id = "";
      allIds.Add(id);

      if (!envelopeById.TryGetValue(id, out envelope))
      {
        envelope = boundary.Shape.Envelope;
        envelopeById.Add(id, envelope);
      }
      else
      {
        envelope.Union(boundary.Shape.Envelope);
      }
    }

    protected override void Dispose(bool disposing)
    {
      // tempDir is set only in Execute, so it is still null if Execute has not created it.
      if (tempDir != null)
        tempDir.Dispose();
      base.Dispose(disposing);
    }
  }
}
