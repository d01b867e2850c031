using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BDSLib;
using dalraRa.Shared;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.Common
{
	/// <summary>
	/// The BDS data of this computer. The standard BDSs are the .bds files in the data folders of the
	/// current dataset, in folder order and then by file name; the first of them is the default.
	/// Files are read through the BDS library.
	/// </summary>
	public class DesktopBdsService : IBdsService
	{
		public Task<IBdsReference> GetDefaultBds(CancellationToken? cancellationToken = null)
		{
			return Task.FromResult<IBdsReference>(GetStandardBds().FirstOrDefault());
		}

		public Task<IEnumerable<IBdsReference>> GetAllStdBds(CancellationToken? cancellationToken = null)
		{
			return Task.FromResult<IEnumerable<IBdsReference>>(GetStandardBds().ToList());
		}

		public Task<IBdsReference> GetRegionsBds(CancellationToken? cancellationToken = null)
		{
			throw new NotSupportedException("No regions BDS is installed.");
		}

		/// <summary>
		/// True when the reference names a file that the BDS library can read.
		/// </summary>
		public Task<bool> IsValidBds(IBdsReference bds, CancellationToken? cancellationToken = null)
		{
			if (bds == null || string.IsNullOrEmpty(bds.BdsFile) || !File.Exists(bds.BdsFile))
			{
				return Task.FromResult(false);
			}
			try
			{
				Open(bds.BdsFile);
				return Task.FromResult(true);
			}
			catch (Exception e)
			{
				Logger.Trace(bds.BdsFile + ": " + e.Message, null, System.Diagnostics.TraceLevel.Warning);
				return Task.FromResult(false);
			}
		}

		/// <summary>
		/// The variables of the BDS; throws when its file cannot be read.
		/// </summary>
		public Task<IBDSVariables> GetSummarizations(IBdsReference bds, CancellationToken? cancellationToken = null)
		{
			IBDSSummarizations summarizations = Open(bds.BdsFile).Summarizations;
			var variables = new BDSVariableCollection();
			for (int i = 0; i < summarizations.Count; i++)
			{
				IBDSSummarization summarization = summarizations.GetSum(i);
				variables.Add(new BDSVariable
				{
					Name = summarization.Name,
					Alias = summarization.Alias,
					FieldName = summarization.FieldName,
					Category = summarization.Category,
					Type = GetVariableType(summarization.Type)
				});
			}
			return Task.FromResult<IBDSVariables>(variables);
		}

		public Task<IBDSVariables> GetFields(IBdsReference bds, CancellationToken? cancellationToken = null)
		{
			throw new NotSupportedException("The fields of a BDS are not read here.");
		}

		public Task<ScriptLanguage> GetScriptLanguage(IBdsReference bds, CancellationToken? cancellationToken = null)
		{
			return Task.FromResult(ParseScriptLanguage(Open(bds.BdsFile).ScriptLanguage));
		}

		/// <summary>
		/// The script language of the default BDS; VB when there is none.
		/// </summary>
		public Task<ScriptLanguage> GetDefaultScriptLanguage(CancellationToken? cancellationToken = null)
		{
			var bds = GetStandardBds().FirstOrDefault();
			return Task.FromResult(bds == null ? ScriptLanguage.VB : bds.ScriptLanguage);
		}

		public bool CustomBdsDialog(IntPtr hwndOwner, out string fileName)
		{
			throw new NotSupportedException("No dialog is shown here.");
		}

		private static IEnumerable<DesktopBdsReference> GetStandardBds()
		{
			foreach (string folder in DatasetUtilities.GetDemographyDataDirs(BAPropertiesUtilities.GetCurrDatasetID() as string))
			{
				if (!Directory.Exists(folder))
				{
					continue;
				}
				foreach (string file in Directory.GetFiles(folder, "*.bds").OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
				{
					IBDSReader reader = Open(file);
					yield return new DesktopBdsReference
					{
						Text = reader.Name,
						BdsFile = file,
						ScriptLanguage = ParseScriptLanguage(reader.ScriptLanguage)
					};
				}
			}
		}

		private static IBDSReader Open(string path)
		{
			return (IBDSReader)((IBDSReaderProvider2)new BDSReaderProviderClass()).GetBDSReader2(path, true);
		}

		private static ScriptLanguage ParseScriptLanguage(string language)
		{
			ScriptLanguage result;
			return Enum.TryParse(language, true, out result) ? result : ScriptLanguage.VB;
		}

		internal static BDSVariableType GetVariableType(esriFieldType type)
		{
			switch (type)
			{
				case esriFieldType.esriFieldTypeString:
					return BDSVariableType.String;
				case esriFieldType.esriFieldTypeInteger:
				case esriFieldType.esriFieldTypeSmallInteger:
					return BDSVariableType.Int32;
				default:
					return BDSVariableType.Double;
			}
		}
	}
}
