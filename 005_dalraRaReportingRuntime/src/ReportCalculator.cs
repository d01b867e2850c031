using System;
using System.Collections.Generic;
using System.Linq;
using BAInterfaces;
using dalraRa.Common;
using dalraRa.ReportingCoreBase;
using dalraRa.ReportingRuntime.res;
using dalraRa.ReportTemplates;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Output;
using ESRI.ArcGIS.esriSystem;
using dalraRa.Shared;

namespace dalraRa.ReportingRuntime
{
    /// <summary>
    /// Encapsulates the report calculator logic for the Desktop runtime.
    /// </summary>
    /// <remarks>
    /// The purpose of the report calculator is to append additional information to
    /// <see cref="DesktopReportDataSource"/>. Depending on the actual type of the calculator
    /// a new table will be created in the data source, and fields added to that table.
    /// </remarks>
	public abstract class ReportCalculator : IDisposable
	{
        /// <summary>
        /// Indicates whether the instance has been disposed.
        /// </summary>
		protected bool Disposed;
		private FusionReportCalculator fusionCalculator;

		/// <summary>
		/// Gets or sets the track cancel.
		/// </summary>
		/// <value>The track cancel.</value>
		public ITrackCancel TrackCancel
		{
			get;
			set;
		}

		/// <summary>
		/// Gets the analysis extent.
		/// </summary>
		/// <value>The analysis extent.</value>
		public IGeometry AnalysisExtent
		{
			get
			{
				// Valid only after Initialize; until then fusionCalculator is null.
				return this.fusionCalculator.AnalysisExtent;
			}
		}

		/// <summary>
		/// Gets the meta information about the calculator.
		/// </summary>
		/// <value>The meta.</value>
        public CalculatorMeta Meta
		{
			get;
			private set;
		}

        /// <summary>
        /// Initializes the calculator with the fusion calculator and its meta information.
        /// </summary>
        internal void Initialize(FusionReportCalculator fusionCalculator, CalculatorMeta calculatorMeta)
        {
            // Arguments are checked before the disposed check, and neither field is assigned if
            // any check throws.
            if (fusionCalculator == null)
                throw new ArgumentNullException("fusionCalculator");
            if (calculatorMeta == null)
                throw new ArgumentNullException("calculatorMeta");
            CheckDisposed();
            this.fusionCalculator = fusionCalculator;
            this.Meta = calculatorMeta;
        }

        /// <summary>
        /// Performs the calculation.
        /// </summary>
        /// <param name="reportDataSource">The report data source to add calculated data to.</param>
        public virtual void Execute(ReportDataSource reportDataSource)
		{
			this.CheckDisposed();
            // The first mandatory property without a value aborts with a user-facing message
            // naming the calculator type, its name and the property alias. Overrides that call
            // this base get the check before their own work.
            foreach (MetaProperty mandatoryXMLPropertyName in this.Meta.MandatoryProperties)
            {
                if (((MetaElement)this.Meta).GetValue(mandatoryXMLPropertyName) == null)
                {
                    throw new BAUserInfoException(string.Format(localization.IDS_MANDAROTY_FUSION_PROPS_ERROR, this.Meta.TypeDisplayName, ((MetaElement)this.Meta).Name, mandatoryXMLPropertyName.GetAlias(((object)this.Meta).GetType())));
                }
            }
		}

        protected static void AddColumnsFromLayer(ReportDataTable dataTable, IEnumerable<FieldMeta> fields, ILayerReference layer)
        {
            IFeatureClass features = layer.GetFeatureClass();
            foreach(FieldMeta field in fields)
            {
                // A field with no MapTo, or one the layer lacks, adds no column. The null is
                // turned into "" so FindField always gets a string.
                Int32 fieldIndex = features.FindField(field.MapTo ?? "");
                if (fieldIndex >= 0)
                {
                    DataType type;
                    if (!field.Type.HasValue)
                    {
                        // An untyped field borrows the type declared by other entries with the
                        // same MapTo, but only when they agree. Example: two typed "POP" entries,
                        // both Numeric, give Numeric. Numeric plus String gives the layer field's
                        // type.
                        IEnumerable<DataType?> types = fields.Where(f => f.MapTo == field.MapTo).Select(f => f.Type).Where(t => t.HasValue);
                        if (types.Distinct().Count() == 1)
                        {
                            type = types.First().Value;
                        }
                        else
                        {
                            IField esriField = features.Fields.get_Field(fieldIndex);
                            type = ReportFrameworkUtilities.GetDataType(esriField.Type);
                        }
                    }
                    else
                    {
                        type = field.Type.Value;
                    }
                    dataTable.Columns.AddNew(field.Name, type);
                }
            }
        }
        
        protected void CheckDisposed()
        {
            if (Disposed)
            {
                throw new ObjectDisposedException(this.GetType().Name);
            }
        }

        /// <summary>
        /// The finalizer passes false, so it never clears managed references.
        /// </summary>
        ~ReportCalculator()
        {
            this.Dispose(false);
        }
		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting managed and unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			// The finalizer would do nothing further after an explicit Dispose.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Disposes the specified instance.
		/// </summary>
		/// <param name="disposing">if set to <c>true</c> the disposing was explicit.</param>
		protected virtual void Dispose(bool disposing)
		{
			if (!this.Disposed)
			{
				if (disposing)
				{
                    // Clear the reference to the fusion calculator so that the objects it holds can be released
					this.fusionCalculator = null;
				}
			}
		}

        protected ReportCalculator()
        {
        }
	}
}
