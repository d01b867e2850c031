/*
 * Serves as the shared base for report-generating geoprocessing tools. It declares an optional
 * multivalue report-formats parameter, checks each entry against the supported formats and for
 * repeats, and copies the chosen values into ReportFormats when the function initializes. It also
 * gathers online standard templates, cached per default country hierarchy id, and portal shared
 * templates, cached until CleanUpFunction clears them and filtered by hierarchy support. Derived
 * tools can mark a bad data-layer parameter good when every selected template is online, and can
 * turn collected online report errors into either an exception or warnings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geoprocessing;
using dalraRa.Common;
using dalraRa.Reports.ReportTemplates.PortalReports;
using dalraRa.Common.Portal;
using dalraRa.Common.Portal.CommonAuxiliaryClasses;
using System.Threading.Tasks;
using dalraRa.BAOClient;
using dalraRa.Common.GEClient;
using dalraRa.ReportingCore;

namespace dalraRa.ReportingRuntime
{
  /// <summary>
  /// Base geoprocessing function for Generate Reports and Generate Output Report GP functions. 
  /// </summary>
  [ComVisible(false)]
  public abstract class BaseReportsGPFunction : BaseGPFunction
  {
    #region membervariables
    public const string IN_REPORT_FORMATS = "ReportFormats";

    /// <summary>
    /// Keyed by hierarchy id and never emptied by the code here, so unlike _portalTemplates it
    /// outlives CleanUpFunction.
    /// </summary>
    private Dictionary<string, string[]> _cachedOnlineTemplates = new Dictionary<string, string[]>();
    #endregion

    #region BaseGPFunction implementation
    public override IArray ParameterInfo
    {
      get
      {
        try
        {
          // The getter rebuilds the parameter list on every read, so clearing first keeps the list
          // to the single formats parameter.
          m_paramsSupport.Clear();
          IGPParameterEdit param = m_paramsSupport.CreateInputMultiValueParam(IN_REPORT_FORMATS, RMW.GetStr("IDS_REPORT_FORMATS", this), new GPStringTypeClass());
          param.ParameterType = esriGPParameterType.esriGPParameterTypeOptional;
          m_paramsSupport.AddParameter(param);

          return m_paramsSupport.Parameters; //done
        }
        catch (Exception ex)
        {
          MsgUtilities.ShowErrorDlg(ex);
        }
        // Reached only when building the parameters threw, after the error dialog has been shown.
        return null;
      }
    }

    public override IGPMessages Validate(IArray paramvalues, bool updateValues, IGPEnvironmentManager envMgr)
    {
      using (new WaitCursor())
      {
        try
        {
          base.Validate(paramvalues, updateValues, envMgr);

          // The domain is rebuilt and the entries rechecked when the parameter has not yet been
          // validated, or when values are not being updated.
          if (!m_paramsSupport.Name2Parameter(IN_REPORT_FORMATS).HasBeenValidated || !updateValues)
          {
            IGPParameterEdit paramEdit = (IGPParameterEdit)m_paramsSupport.Name2Parameter(IN_REPORT_FORMATS);
            paramEdit.Altered = false;

            IGPCodedValueDomain valueDomain = null;
            // From the wizard no domain is assigned, so only the duplicate check below runs.
            if (!InvokedFromWizard)
            {
              valueDomain = new GPCodedValueDomainClass(); // domain contains the values without abbreviation
              foreach (FormatDescription descr in ReportFormatDescriptions.SupportedFormats)
              {
                valueDomain.AddStringCode(descr.HtmlExtType, descr.DisplayName);
              }
              paramEdit.Domain = (IGPDomain)valueDomain; // assign domain to enable validation
            }

            // iterating thru multivalue multidensity
            ArrayList codeList = new ArrayList();
            IEnumGPValue multiValues = ((IGPMultiValue)m_paramsSupport.UnpackGPValue(IN_REPORT_FORMATS)).Values;
            if (multiValues != null)
            {
              multiValues.Reset();

              IGPValue multiGpVal = null;
              while ((multiGpVal = multiValues.Next()) != null)
              {
                if (!InvokedFromWizard)
                {
                  // validating multidensity field - must be full format, not abbreviated
                  IGPMessage domainMessage = ((IGPDomain)valueDomain).MemberOf(multiGpVal);
                  // An entry fails if MemberOf returns a non-empty message or if no formats are
                  // supported at all, so an empty domain rejects every entry; the break reports
                  // only the first bad one.
                  if ((domainMessage.Type != esriGPMessageType.esriGPMessageTypeEmpty) || (valueDomain.CodeCount == 0))
                  {
                    m_paramsSupport.SetBadParameter(IN_REPORT_FORMATS, 80164, multiGpVal.GetAsText());
                    break;
                  }
                }

                // validating multidensity field - duplicates
                string dataType = multiGpVal.GetAsText();
                // Strings are compared exactly, so for the values PDF, XLSX, PDF the third entry
                // is flagged with 80024 and the scan stops.
                if (codeList.Contains(dataType))
                {
                  m_paramsSupport.SetBadParameter(IN_REPORT_FORMATS, 80024, multiGpVal.GetAsText());
                  break;
                }
                codeList.Add(dataType);
              }
              codeList.Clear();
            }
          }
        }
        catch (Exception ex)
        {
          MsgUtilities.ShowErrorDlg(ex);
        }
      }

      return m_paramsSupport.ParamMessages;
    }
    #endregion

    #region overrides
    protected override bool InitFunction(IGPMessages messages)
    {
      if (!base.InitFunction(messages))
      {
        return false;
      }

      ArrayList reportFormatParam = m_paramsSupport.GetMultiValuesList(IN_REPORT_FORMATS);
      // No selection leaves ReportFormats null rather than an empty array, so consumers must
      // handle null.
      if (reportFormatParam == null || reportFormatParam.Count == 0)
      {
        ReportFormats = null;
      }
      else
      {
        string[] formats = new string[reportFormatParam.Count];
        for (int i = 0; i < formats.Length; i++)
        {
          formats[i] = (string)reportFormatParam[i];
        }
        ReportFormats = formats;
      }

      return true;
    }
    #endregion

    #region protected properties
    /// <summary>
    /// Returns the selected report formats.
    /// </summary>
    protected string[] ReportFormats { get; set; }
    #endregion

    #region methods
    /// <summary>
    /// Returns local copies of online standard report templates.
    /// </summary>
    /// <returns></returns>
    protected string[] GetOnlineReportTemplates()
    {
      // Disabled online reports or a wizard call yields an empty array without any fetch.
      if (ReportFrameworkUtilities.LoadOnlineReports && !InvokedFromWizard)
      {
        try
        {
          var hierarchyId = Geoenrichment.DefaultCountryInfo.id;
          // Only the first call for a hierarchy fetches, and later calls return the same cached
          // array instance.
          if (!_cachedOnlineTemplates.ContainsKey(hierarchyId))
          {
            var onlineTemplates = from template in GeoenrichmentReports.GetReportTemplates()
                                  select OnlineReportsBuilder.GetFullOnlineTemplateName(template);
            _cachedOnlineTemplates.Add(hierarchyId, onlineTemplates.ToArray());
          }
          return _cachedOnlineTemplates[hierarchyId];
        }
        catch
        {
          //do not failt tf if getting online templates not accessed but return the local ones nevertheless
        }
      }
      // Also reached after a failed fetch, and because nothing was cached, the next call tries
      // again.
      return new string[0];
    }

    private IList<UserItem> _portalTemplates;

    private async Task<IEnumerable<string>> GetPortalTemplatesAsync()
    {
      // Filled once per run; a failure caches an empty list, so it is not retried until
      // CleanUpFunction resets the field.
      if (_portalTemplates == null)
      {
        try
        {
          var connection = new PortalTemplatesConnection();
          var templates = await connection.GetSharedReportTemplatesAsync().ConfigureAwait(false);
          // Templates are sorted by owner and title concatenated into a single string.
          _portalTemplates = (from x in templates
                              orderby x.owner + x.title
                              select x).ToList();
        }
        catch
        {
          //do not failt tf if getting portal templates not accessed but return empty so that just local ones used
          _portalTemplates = new List<UserItem>();
        }
      }
      // The hierarchy filter is a lazy query over the cache, so it is re-evaluated against the
      // current default country on every call.
      return from template in _portalTemplates
             where TemplateProperties.IsHierarchySupported(Geoenrichment.DefaultCountryInfo,
                   new GEHierarchy { id = Geoenrichment.GetCountryHierarchy }, template)
             select OnlineReportsBuilder.GetFullOnlineTemplateName(template);
    }

    /// <summary>
    /// Returns local copies of portal report templates.
    /// </summary>
    /// <returns></returns>
    protected string[] GetPortalTemplates()
    {
      if (ReportFrameworkUtilities.LoadOnlineReports && Geoenrichment.SupportSharedTemplates)
      {
        // Blocks on Result; the ConfigureAwait(false) inside the async method lets its
        // continuation run without needing this blocked calling thread.
        return GetPortalTemplatesAsync().Result.ToArray();
      }
      return new string[0];
    }

    /// <summary>
    /// Cleans up objects.
    /// </summary>
    protected override void CleanUpFunction()
    {
      base.CleanUpFunction();

      // Resetting forces the next execution to fetch portal templates again.
      _portalTemplates = null;
    }

    /// <summary>
    /// Changes the parameter named in <paramref name="dataLayerParamName" /> if all the templates
    /// named in <paramref name="templatesParamName" /> are online templates.
    /// </summary>
    /// <param name="dataLayerParamName"></param>
    /// <param name="templatesParamName"></param>
    protected void ValidateDataLayerForOnlineTemplates(string dataLayerParamName, string templatesParamName)
    {
      // Acts only when the data layer is flagged bad while the templates parameter is good.
      if (m_paramsSupport.IsParameterBad(dataLayerParamName) && !m_paramsSupport.IsParameterBad(templatesParamName))
      {
        IEnumGPValue multiValues = ((IGPMultiValue)m_paramsSupport.UnpackGPValue(templatesParamName)).Values;
        multiValues.Reset();
        IGPValue multiGpVal;
        bool bAllOnline = true;
        while ((multiGpVal = multiValues.Next()) != null)
        {
          // A single non-online template stops the scan and leaves the data layer bad; an empty
          // template list keeps bAllOnline true.
          if (!OnlineReportsBuilder.IsOnlineTemplateName(multiGpVal.GetAsText()))
          {
            bAllOnline = false;
            break;
          }
        }
        if (bAllOnline)
        {
          m_paramsSupport.SetGoodParameter(dataLayerParamName);
        }
      }
    }

    protected void ProcessOnlineErrors(IGPMessages messages, List<OnlineReportsBuilder.ReportExecutionInfo> errsList, bool functionFailed)
    {
      // Entries without an error are ignored, and reports that share the same error text are
      // grouped together.
      var errorGroups = from x in errsList where x.Error != null group x by x.Error.Message;
      List<string> errMsgs = new List<string>();
      foreach (var group in errorGroups)
      {
        IEnumerable<string> reports = from x in @group
                                      select string.Format(res.localization.IDS_ERR_ONLINE_REPORT, x.ReportName);
        string templateList = string.Join(Environment.NewLine, reports);
        // For example, reports A and B failing with the same message give a line for A, a line for
        // B, a blank line, then that message once.
        templateList += Environment.NewLine + Environment.NewLine + group.First().Error.Message;
        errMsgs.Add(templateList);
      }
      if (errMsgs.Any())
      {
        var message = string.Join(Environment.NewLine + Environment.NewLine, errMsgs);
        if (functionFailed)
        {
          // On failure every group is merged into one exception message, and no warnings are
          // added.
          throw new BAUserInfoException(message);
        }
        else
        {
          // Otherwise each group becomes its own warning, and a wizard call also shows the merged
          // text in a dialog.
          foreach (var m in errMsgs)
          {
            messages.AddWarning(m);
          }
          if (InvokedFromWizard)
          {
            MsgUtilities.ShowMessage(message, MessageBoxIcon.Information);
          }
        }
      }
    }

    #endregion
  }
}
