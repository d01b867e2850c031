/*
 * Renders a set of map extents to JPEG files, one per registered id. Callers add envelopes with
 * AddEnvelope, set Layer, ExportSize, OutputFolder and BaseFileName, call Run, then read each
 * written path back through GetCreatedImage. Run chooses the map to draw: the open document's
 * focus map when a document exists, otherwise a default or new map with Layer temporarily added.
 * It then sets up one shared JPEG exporter and pixel rectangle and calls RenderMapImage for each
 * envelope. A finally block restores the global UpdateSpatialReference property and removes the
 * temporary layer, even when rendering throws.
 */
using System.Collections.Generic;
using BAInterfaces;
using dalraRa.Common;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Output;

namespace dalraRa.ReportingRuntime
{
    public class MapImageRenderer
    {

        /// <summary>
        /// Extents to render, keyed by the caller's id; Dictionary.Add throws if the same id is
        /// registered twice.
        /// </summary>
        private Dictionary<object, IEnvelope> envelopes = new Dictionary<object, IEnvelope>();
        /// <summary>
        /// Filled by Run with the file path written for each id; GetCreatedImage throws
        /// KeyNotFoundException for an id that was never rendered.
        /// </summary>
        private Dictionary<object, string> createdImages = new Dictionary<object, string>();

        /// <summary>
        /// Pixel rectangle computed once in Run and shared by every RenderMapImage call, which also
        /// passes it by ref to Output.
        /// </summary>
        private tagRECT exportRECT;
        private IExport exporter;

        private IActiveView activeView;
        /// <summary>
        /// View that actually draws each image; it can be a page layout rather than the focus map's
        /// own view.
        /// </summary>
        private IActiveView activeViewForImages;

        public void AddEnvelope(object id, IEnvelope envelope)
        {
            envelopes.Add(id, envelope);
        }

        public string BaseFileName { get; set; }
        public ILayer Layer { get; set; }
        public System.Drawing.Size ExportSize{ get; set; }
        public string OutputFolder { get; set; }


        public string GetCreatedImage(object id)
        {
            return createdImages[id];
        }


        public void Run()
        {
            IMap focusMap = null;
            activeViewForImages = null;
            activeView = null;

            ILayer tempLayer = Layer;
            bool tempLayerAdded = false;
            object activeMXD = Utilities.GetMxDocumentObject();
            if (activeMXD != null)
            {
                activeViewForImages = Utilities.GetDocumentActiveView(activeMXD);
                focusMap = Utilities.GetDocumentFocusMap(activeMXD);
                activeView = focusMap as IActiveView;
                Utilities.SetDocumentActiveView(activeMXD, activeView);
            }
            else
            {
                focusMap = Utilities.GetMapFromDefaultMXD();
                if (focusMap == null)
                {
                    focusMap = new MapClass();
                }
                // Layer is added only when there is no open document, and it is deleted again in
                // the finally block.
                focusMap.AddLayer(tempLayer);
                tempLayerAdded = true;

                activeView = activeViewForImages = focusMap as IActiveView;

            }


            exporter = new ExportJPEGClass();

            IBA9PropertySet ps = BAPropertiesUtilities.GetBAGlobalProperties();
            object oldUpdateSRValue = ps.GetProperty("UpdateSpatialReference");
            // The property is switched off only when the application handle is nonzero; its
            // previous value is captured above and restored in finally.
            if (Utilities.GetApplicationHWHD() != 0)
            {
                ps.SetProperty("UpdateSpatialReference", false.ToString());

            }
            try
            {
                exporter.Resolution = 150;
                // With the resolution fixed at 150, this ratio is 150 / 96 = 1.5625.
                double spr = exporter.Resolution / 96;

                exportRECT.top = 0;
                exportRECT.left = 0;
                // Example: an ExportSize width of 1440 gives 1440 * 150 / 1440 * 1.5625 = 234.375,
                // truncated to 234 pixels.
                exportRECT.right = (int)(((double)this.ExportSize.Width) * exporter.Resolution / 1440.0 * spr);
                exportRECT.bottom = (int)(((double)this.ExportSize.Height) * exporter.Resolution / 1440.0 * spr);

                IEnvelope temp = new EnvelopeClass();
                temp.PutCoords(exportRECT.left, exportRECT.top, exportRECT.right, exportRECT.bottom);
                exporter.PixelBounds = temp;


                IEnvelope orginVisibleBounds = (activeView.ScreenDisplay.DisplayTransformation.VisibleBounds as IClone).Clone() as IEnvelope;

                IActiveView activeviewForProjectingBounds = focusMap as IActiveView;
                // Copy of the focus map's visible bounds, assigned back after the loop because
                // RenderMapImage may change that view's extent.
                IEnvelope orginalVisibleBounds2 = (activeviewForProjectingBounds.ScreenDisplay.DisplayTransformation.VisibleBounds as IClone).Clone() as IEnvelope;

                foreach (KeyValuePair<object, IEnvelope> kvp in envelopes)
                {
                    // The indexer overwrites existing entries, so a repeated Run replaces earlier
                    // paths.
                    createdImages[kvp.Key] = RenderMapImage(focusMap, kvp.Value);
                }

                activeviewForProjectingBounds.ScreenDisplay.DisplayTransformation.VisibleBounds = orginalVisibleBounds2;

            }
            finally
            {
                ps.SetProperty("UpdateSpatialReference", oldUpdateSRValue);
                if (tempLayerAdded)
                {
                    focusMap.DeleteLayer(tempLayer);
                }
            }

        }

        private string RenderMapImage(IMap focusMap, IEnvelope envelopeToRender)
        {
            bool isPageLayoutView = false;
            if (activeViewForImages as IPageLayout != null)
            {
                isPageLayoutView = true;
            }

            IActiveView fmActiveView = focusMap as IActiveView; // original non clone value

            if (envelopeToRender != null)
            {
                // Project and Expand change the registered envelope itself, so the stored extent
                // is altered by each render.
                envelopeToRender.Project(focusMap.SpatialReference);

                // As a ratio, the width and height are scaled about the center, so an extent 1000
                // units wide becomes 1100.
                envelopeToRender.Expand(1.1, 1.1, true);

                // Reprojection into a local coordinate system happens only when there is no
                // application handle and the update setting is on.
                if (0 == Utilities.GetApplicationHWHD()
                    && Utilities.IsBA9UpdateSR())
                {
                    IEnvelope newEnvelope = envelopeToRender;

                    esriUnits FMunit = fmActiveView.FocusMap.DistanceUnits;
                    int zero;
                    bool xDIR;
                    bool yDIR;
                    // Make a CS that is specific to the area of the extent
                    ISpatialReference newCS = SRUtilities.CreateEquidistantConicCS(
                                                  envelopeToRender, out zero, out xDIR, out yDIR);

                    if (newCS != null)
                    {
                        // The work is done on a clone so that a failed projection can fall back to
                        // a fresh copy of the unprojected extent.
                        newEnvelope = (IEnvelope)((IClone)envelopeToRender).Clone();
                        // Project the extent into the newly created specific coordinate system
                        try
                        {
                            newEnvelope.Project(newCS);
                        }
                        catch
                        {
                            // undo a bad project
                            newEnvelope = (IEnvelope)((IClone)envelopeToRender).Clone();
                        }
                        if (newEnvelope != null)
                        {
                            // This spatial reference is created specifically for the location.
                            fmActiveView.FocusMap.SpatialReference = newCS;
                            // Assigns back the distance units read before the spatial reference
                            // change.
                            fmActiveView.FocusMap.DistanceUnits = FMunit;
                            // change the view extent.
                            fmActiveView.Extent = newEnvelope;
                        }
                    }
                }
                else if (isPageLayoutView)
                {
                    // For a page layout, Output is given a null envelope, so the extent has to be
                    // set on the focus map's view instead.
                    fmActiveView.Extent = envelopeToRender;
                }
            }

            // Pixel bounds are reset for every image because the one exporter is reused across
            // calls.
            IEnvelope newExportEnvelope = new EnvelopeClass();
            newExportEnvelope.PutCoords(exportRECT.left, exportRECT.top, exportRECT.right, exportRECT.bottom);
            exporter.PixelBounds = newExportEnvelope;


            // A free file name is taken for each image, so successive envelopes do not overwrite
            // each other.
            string tempBaseFileName = dalraRa.Common.IOUtilities.GetFreeFilename(OutputFolder, BaseFileName);


            // Sets the resample ratio to 1 for the export; the returned table holds the previous
            // values, which are restored after cleanup.
            System.Collections.Hashtable keeps = ReportFrameworkUtilities.SetResampleRatio(activeView, 1);

            exporter.ExportFileName = tempBaseFileName;
            // StartExporting returns the device context that Output draws into.
            int hDC = exporter.StartExporting();
            IEnvelope envToRender = isPageLayoutView ? null : envelopeToRender;

            activeViewForImages.Output(hDC, (int)exporter.Resolution, ref exportRECT, envToRender, null);
            exporter.FinishExporting();

            // Cleanup runs after FinishExporting so the exporter can be reused for the next
            // envelope.
            exporter.Cleanup();
            ReportFrameworkUtilities.SetResampleRatio(keeps);

            return tempBaseFileName;
        }

    }
}
