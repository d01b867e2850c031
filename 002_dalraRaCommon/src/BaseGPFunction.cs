
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

namespace dalraRa.Common
{
	/// <summary>
	/// Base of the product's geoprocessing tools: the parameters (through m_paramsSupport),
	/// their validation, and the run, in which Execute calls InitFunction, the tool's work
	/// (ExecuteFunction), CompleteExecution and CleanUpFunction.
	/// </summary>
	public abstract class BaseGPFunction : IGPFunction
	{
		protected GPParamsSupport m_paramsSupport = new GPParamsSupport();
		protected IGPUtilities m_ipGPUtilities = new GPUtilitiesClass();
		protected ITrackCancel m_trackCancel;
		/// <summary>The files the run created.</summary>
		protected List<object> m_outputItems = new List<object>();

		/// <summary>True when the tool runs from the product's wizard rather than the geoprocessing framework.</summary>
		public bool InvokedFromWizard { get; set; }

		/// <summary>The name the framework knows the tool by: its class name.</summary>
		public virtual string Name
		{
			get { return GetType().Name; }
		}

		public virtual string DisplayName
		{
			get { return Name; }
		}

		/// <summary>The tool's parameters.</summary>
		public virtual IArray ParameterInfo
		{
			get { return m_paramsSupport.Parameters; }
		}

		/// <summary>Takes the parameters given; their messages are empty until the tool's checks fill them.</summary>
		public virtual IGPMessages Validate(IArray paramvalues, bool updateValues, IGPEnvironmentManager envMgr)
		{
			m_paramsSupport.SetParameters(paramvalues, envMgr);
			return m_paramsSupport.ParamMessages;
		}

		/// <summary>
		/// Runs the tool: InitFunction reads the parameters, ExecuteFunction does the work and
		/// CompleteExecution ends it; CleanUpFunction follows in any case. An error of the run goes
		/// into the messages, with the errors that caused it.
		/// </summary>
		public void Execute(IArray paramvalues, ITrackCancel trackcancel, IGPEnvironmentManager envMgr, IGPMessages message)
		{
			m_paramsSupport.SetParameters(paramvalues, envMgr);
			m_trackCancel = trackcancel;
			m_outputItems.Clear();
			try
			{
				if (InitFunction(message))
				{
					ExecuteFunction(message);
					CompleteExecution();
				}
			}
			catch (Exception ex)
			{
				Logger.Trace(ex.ToString(), "Geoprocessing", TraceLevel.Error);
				for (Exception e = ex; e != null; e = e.InnerException)
					message.AddError(e is BAGPException ? ((BAGPException)e).ErrorCode : 0, e.Message);
			}
			finally
			{
				CleanUpFunction();
			}
		}

		/// <summary>Reads the parameter values before the tool's work; false stops the run.</summary>
		protected virtual bool InitFunction(IGPMessages messages)
		{
			return true;
		}

		/// <summary>The tool's work, with the parameter values that InitFunction read.</summary>
		protected abstract void ExecuteFunction(IGPMessages messages);

		protected virtual void CompleteExecution()
		{
		}

		protected virtual void CleanUpFunction()
		{
			m_trackCancel = null;
		}
	}
}
