/*
 * Checks each calculator of a report template against data sources reached through a
 * ReportEditorConnection, and reduces the outcomes to one code. Validate sends every calculator
 * through ValidateCalculator, which uses dynamic dispatch to choose the
 * ValidateCalculatorMetaInternal overload for the calculator's runtime type. Demographic and data
 * collection calculators get real checks, and any other calculator passes. Only non-Success
 * results are kept, and TemplateValidationResult reports the highest code among them. Demographic
 * checks can change the template's BDS reference, either by matching a standard BDS by text or
 * through an InvalidBds handler. Every service call blocks on .Result.
 */
using dalraRa.ReportingCoreBase;
using System.Linq;
using System.Collections.Generic;
using dalraRa.Shared;
using System;
using System.Dynamic;
using System.ComponentModel;

namespace dalraRa.ReportTemplates
{
  /// <summary>
  /// Raised with the BDS that failed validation: a handler may set Cancel to fail the calculator
  /// with "Invalid BDS", or call ChangeBds to put another reference in its place.
  /// </summary>
  public class InvalidBdsEventArgs : CancelEventArgs
  {
    public InvalidBdsEventArgs(IBdsReference bds)
    {
      Bds = bds;
    }

    public IBdsReference Bds { get; private set; }

    /// <summary>
    /// Assigned by the validator before the event is raised; invoking it updates the calculator's
    /// Data and the BDS used for the rest of validation, then raises BdsPathChanged.
    /// </summary>
    public Action<IBdsReference> ChangeBds;
  }

  public class ReportTemplateValidator
  {
    public class TemplateValidationResult
    {
      public readonly IReadOnlyList<CalculatorValidationResult> CalcResults = new CalculatorValidationResult[0];
      public readonly ValidationResultCode ValidatonResult;

      /// <summary>
      /// Validate passes only non-Success results, so an empty list means every calculator passed;
      /// otherwise the maximum wins, e.g. {Warning, Error, Warning} gives Error.
      /// </summary>
      public TemplateValidationResult(IEnumerable<CalculatorValidationResult> calcResults)
      {
        CalcResults = calcResults.ToList();
        if (!CalcResults.Any())
          ValidatonResult = ValidationResultCode.Success;
        else
          ValidatonResult = CalcResults.Max(x => x.Result);
      }
    }
    
    public class CalculatorValidationResult
    {
      /// <summary>
      /// Stays at its default, Success, when only the calculator constructor runs.
      /// </summary>
      public readonly ReportTemplateValidator.ValidationResultCode Result;
      readonly CalculatorMeta Calculator;

      public static CalculatorValidationResult Success(CalculatorMeta calc)
      {
        return new CalculatorValidationResult(calc);
      }

      public static CalculatorValidationResult FailWith(CalculatorMeta calc, string msg)
      {
        return new CalculatorValidationResult(calc, msg);
      }

      public readonly IReadOnlyList<FieldMeta> MissingFields = new FieldMeta[0];
      public readonly IReadOnlyList<ScriptvalidationInfo> ProblemScripts = new ScriptvalidationInfo[0];
      public readonly string ErrorDescription = String.Empty;

      public CalculatorValidationResult(CalculatorMeta calc)
      {
        Calculator = calc;
      }
      public CalculatorValidationResult(CalculatorMeta calc, string error)
          : this(calc)
      {
        Result = ValidationResultCode.Error;
        ErrorDescription = error;
      }

      /// <summary>
      /// Gives Warning if any field or script was flagged and Success otherwise; this constructor
      /// never yields Error.
      /// </summary>
      public CalculatorValidationResult(CalculatorMeta calc, IEnumerable<FieldMeta> missingFields, IEnumerable<ScriptvalidationInfo> problemScripts)
          : this(calc)
      {
        // ToList forces the lazy queries built by the callers, so the field and script checks run
        // here, once.
        MissingFields = missingFields.ToList();
        ProblemScripts = problemScripts.ToList();

        Result = (!MissingFields.Any() && !ProblemScripts.Any()) ? ValidationResultCode.Success : ValidationResultCode.Warning;
      }

      public class ScriptvalidationInfo
      {
        public readonly CalculatedField Script;
        public IList<string> MissingFields;
        public IList<FieldMeta> InvalidFields;

        public ScriptvalidationInfo(CalculatedField script, IEnumerable<string> missingFields, IEnumerable<FieldMeta> invalidFields)
        {
          Script = script;
          MissingFields = missingFields.ToList();
          InvalidFields = invalidFields.ToList();
        }

        public bool HasWarnings()
        {
          return MissingFields.Any() || InvalidFields.Any();
        }
      }
    }

    public enum ValidationResultCode
    {
      /// <summary>
      /// Numeric order is relied on by TemplateValidationResult, which takes the maximum.
      /// </summary>
      Success = 0,
      Warning = 1,
      Error = 2
    }

    /// <summary>
    /// Every calculator is validated, and only the validations whose Result is not Success are
    /// passed on to the template result.
    /// </summary>
    public ReportTemplateValidator.TemplateValidationResult Validate(ReportTemplateEx reportTemplate, ReportEditorConnection connection)
    {
      return new ReportTemplateValidator.TemplateValidationResult
      (
        from
          calc
          in reportTemplate.Meta.Calculators
          .Select(calc => new { calc, validation = ValidateCalculator(calc, connection) })
          // beware False negatives:
          // If validation fails because of external dependencies
          // (i.e. depends on other scripts, datacollections etc.) - is still considered as valid.
          .Where(a => a.validation.Result != ValidationResultCode.Success)
          .Select(a => a.validation)
        select
          calc
      );
    }

    private CalculatorValidationResult ValidateCalculator(CalculatorMeta calc, ReportEditorConnection connection)
    {
        // Casting to dynamic makes overload resolution happen at run time on the actual type: a
        // DemographicMeta reaches the demographics overload, a DataCollectionsMeta the data
        // collections overload, and any other calculator the CalculatorMeta overload, which always
        // succeeds.
        dynamic dynamicCalc = calc;
        return ValidateCalculatorMetaInternal(dynamicCalc, connection);
    }

    private CalculatorValidationResult ValidateCalculatorMetaInternal(CalculatorMeta calc, ReportEditorConnection connection)
    {
        return ReportTemplateValidator.CalculatorValidationResult.Success(calc);
    }

    private CalculatorValidationResult ValidateCalculatorMetaInternal(DemographicMeta demographics, ReportEditorConnection connection)
    {
      var bdsService = connection.GetBdsService();
      IBdsReference bds = demographics.Data;
      
      // With no BDS file, the reference is replaced by the default BDS or, failing that, by the
      // first standard BDS whose Text is equal under string.Compare; if nothing matches, Data is
      // left unchanged.
      if (bds.BdsFile == null)
      {
        // recover if bds is an std bds
        var defaultBds = bdsService.GetDefaultBds().Result;
        if (string.Compare(demographics.Data.Text, defaultBds.Text) == 0)
        {
          demographics.Data = defaultBds;
        }
        else
        {
          var stdBdss = bdsService.GetAllStdBds().Result;
          foreach (var stdBds in stdBdss)
          {
            if (string.Compare(demographics.Data.Text, stdBds.Text) == 0)
            {
              demographics.Data = stdBds;
              break;
            }
          }
        }
      }

      // Re-read because the recovery above may have replaced demographics.Data.
      bds = demographics.Data;

      #region Check for valid BDS
      // With no InvalidBds subscriber, or a handler that does not cancel, validation goes on with
      // the current BDS, which ChangeBds may have replaced.
      if (!bdsService.IsValidBds(bds).Result)
      {
        if (InvalidBds != null)
        {
          var args = new InvalidBdsEventArgs(bds);
          args.ChangeBds = newBdsPath =>
          {
              // The lambda captures the local bds, so the summarization lookup below uses the
              // replacement.
              bds = newBdsPath;
              demographics.Data = newBdsPath;
              if (BdsPathChanged != null)
                  BdsPathChanged(this, EventArgs.Empty);
          };

          InvalidBds(this, args);

          if (args.Cancel)
            return ReportTemplateValidator.CalculatorValidationResult.FailWith(demographics, "Invalid BDS");
        }
      }
      #endregion Check for valid BDS

      var vars = bdsService.GetSummarizations(bds).Result;
      // Field mappings are valid when they name a summarization variable, compared ignoring case.
      HashSet<string> validMapTo = new HashSet<string>(vars.Select(x => x.Name), StringComparer.InvariantCultureIgnoreCase);

      var missingFields = demographics.Fields.Where(x => !validMapTo.Contains(x.MapTo));

      // Calculated fields used by scripts are accepted whatever their MapTo; any other field must
      // map to a known name.
      Func<FieldMeta, bool> isValidFieldMeta = fm => fm is CalculatedField || validMapTo.Contains(fm.MapTo);

      // Cast throws if any calculated field is not a CalculatedField.
      var problemScripts = demographics.CalculatedFields.Cast<CalculatedField>()
        .Select(scriptField => new { scriptField, validationInfo = ValidateCalculatedField(scriptField, demographics.GetField, isValidFieldMeta) })
        .Where(a => a.validationInfo.HasWarnings())
        .Select(a => a.validationInfo);

      return new ReportTemplateValidator.CalculatorValidationResult(demographics, missingFields, problemScripts);
    }

    private CalculatorValidationResult ValidateCalculatorMetaInternal(DataCollectionsMeta dcMeta, ReportEditorConnection connection)
    {
      IDataCollectionsService dataCollectionsService = connection.GetDataCollectionsService();
      // ToDictionary throws if two custom collections share an ID.
      var dcInfos = dataCollectionsService.GetCustomDataCollectionsAsync()
        .Result.ToDictionary(x => x.ID);

      // A portal field's collection ID is the MapTo text before the first '.', e.g. "DC1.Age"
      // gives "DC1"; IDs not among the custom collections are dropped, so the indexer at the next
      // step always finds its key.
      var dcIds = new HashSet<string>(dcMeta.Fields.OfType<PortalFieldMeta>().Select(portalField => portalField.MapTo.Split('.')[0]));
      dcIds.RemoveWhere(x => !dcInfos.ContainsKey(x));

      var dcIdsFlat = dcIds.Select(x => dcInfos[x].ID);

      var dcCustomVars = dataCollectionsService.GetCustomVariablesFlattenedAsync(dcIdsFlat).Result;

      var dcStdAndCustomVars = 
        connection.GetDataCollectionsService().GetStandardVariablesAsync().Result
        .Concat(dcCustomVars);

      // Valid mappings are the full names of all standard variables plus the custom variables of
      // the referenced collections, compared ignoring case.
      var validMapTo = new HashSet<string>(dcStdAndCustomVars.Select(x => x.GetFullName()), StringComparer.InvariantCultureIgnoreCase);

      // Checks every field, not only portal fields, against the combined names.
      var missingFields = dcMeta.Fields.Where(x => !validMapTo.Contains(x.MapTo));
      Func<FieldMeta, bool> isValidFieldMeta = fm => fm is CalculatedField || validMapTo.Contains(fm.MapTo);

      var problemScripts = dcMeta.CalculatedFields.Cast<CalculatedField>()
        .Select(scriptField => new { scriptField, validationInfo = ValidateCalculatedField(scriptField, dcMeta.GetField, isValidFieldMeta) })
        .Where(a => a.validationInfo.HasWarnings())
        .Select(a => a.validationInfo);

      return new ReportTemplateValidator.CalculatorValidationResult(dcMeta, missingFields, problemScripts);
    }

    private static CalculatorValidationResult.ScriptvalidationInfo ValidateCalculatedField(CalculatedField calcField, Func<string, FieldMeta> getField, Func<FieldMeta, bool> isValid)
    {
      // REGION_ID is skipped; each other used name is grouped by whether getField finds it. E.g.
      // names {A, B, REGION_ID}, with A not found and B found but mapped to an unknown name, give
      // missing {A} and invalid {B}. A lookup returns an empty group for an absent key, so both
      // lists may be empty.
      var metaLookup = calcField.UsedFields
          .Where(x => x != "REGION_ID")
          .Select(x => new { Name = x, Field = getField(x) })
          .ToLookup(x => x.Field != null);

      var missingFields = metaLookup[false].Select(x => x.Name);
      var invalidFields = metaLookup[true].Select(x => x.Field).Where(x => !isValid(x));

      return new ReportTemplateValidator.CalculatorValidationResult.ScriptvalidationInfo(calcField, missingFields, invalidFields);
    }
    public event InvalidBdsEventHandler InvalidBds;

    public event BdsPathChangedEventHandler BdsPathChanged;
  }
}
