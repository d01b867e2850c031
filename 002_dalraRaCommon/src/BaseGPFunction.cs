
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

namespace dalraRa.Common
{
	/// <summary>
	/// Base of the product's geoprocessing tools: the parameters (through m_paramsSupport),
	/// their validation, and the run, in which Execute calls InitFunction, the tool's work,
	/// CompleteExecution and CleanUpFunction.
	/// </summary>
	public abstract class BaseGPFunction
	{
		protected GPParamsSupport m_paramsSupport = new GPParamsSupport();
		protected IGPUtilities m_ipGPUtilities = new GPUtilitiesClass();
		protected ITrackCancel m_trackCancel;
		protected List<object> m_outputItems = new List<object>();

		/// <summary>True when the tool runs from the product's wizard rather than the geoprocessing framework.</summary>
		public bool InvokedFromWizard { get; set; }

		/// <summary>The tool's parameters.</summary>
		public virtual IArray ParameterInfo
		{
			get { throw new NotImplementedException("Geoprocessing tools come with the summary-reports tool."); }
		}

		/// <summary>Checks the values of the parameters; the messages have one slot per parameter.</summary>
		public virtual IGPMessages Validate(IArray paramvalues, bool updateValues, IGPEnvironmentManager envMgr)
		{
			throw new NotImplementedException("Geoprocessing tools come with the summary-reports tool.");
		}

		/// <summary>Reads the parameter values before the tool's work; false stops the run.</summary>
		protected virtual bool InitFunction(IGPMessages messages)
		{
			throw new NotImplementedException("Geoprocessing tools come with the summary-reports tool.");
		}

		protected virtual void CompleteExecution()
		{
		}

		protected virtual void CleanUpFunction()
		{
		}
	}
}
