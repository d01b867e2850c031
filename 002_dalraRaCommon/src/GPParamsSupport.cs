
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using dalraRa.BACommon;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;

namespace dalraRa.Common
{
	/// <summary>
	/// The parameters of a geoprocessing tool: creating them, reading and writing their values,
	/// and checking them into the messages of the parameters (one message slot per parameter, in
	/// the order of the parameters).
	/// </summary>
	public class GPParamsSupport
	{
		private IArray m_parameters = new ArrayClass();
		private IGPMessages m_messages = new GPMessagesClass();
		// parameter name -> name of the layer parameter whose fields or selection it refers to
		private readonly Dictionary<string, string> m_dependencies = new Dictionary<string, string>();
		private readonly IGPUtilities m_utilities = new GPUtilitiesClass();

		/// <summary>The parameters: the definitions, or the values the framework passed last.</summary>
		public IArray Parameters { get { return m_parameters; } }

		/// <summary>The messages of the parameters, one slot per parameter.</summary>
		public IGPMessages ParamMessages { get { return m_messages; } }

		/// <summary>The environment the framework passed last.</summary>
		public IGPEnvironmentManager EnvManager { get; private set; }

		/// <summary>
		/// Takes the parameters with the values and the environment that the framework passes to
		/// Validate or Execute; every parameter's message is empty again.
		/// </summary>
		public void SetParameters(IArray paramvalues, IGPEnvironmentManager envMgr)
		{
			m_parameters = paramvalues;
			EnvManager = envMgr;
			m_messages = new GPMessagesClass();
			for (int i = 0; i < paramvalues.Count; i++)
				m_messages.Add(new GPMessageClass());
		}

		public void Clear()
		{
			m_parameters = new ArrayClass();
			m_messages = new GPMessagesClass();
			m_dependencies.Clear();
		}

		public void AddParameter(IGPParameter parameter)
		{
			m_parameters.Add(parameter);
			m_messages.Add(new GPMessageClass());
		}

		/// <summary>Adds a parameter that refers to the layer of the parameter dependsOn.</summary>
		public void AddParameter(IGPParameter parameter, string dependsOn)
		{
			m_dependencies[parameter.Name] = dependsOn;
			AddParameter(parameter);
		}

		/// <summary>Orders the parameters by DisplayOrder; parameters of one order keep theirs.</summary>
		public void RearrangeParameters()
		{
			List<IGPParameter> ordered = Enumerate().OrderBy(p => p.DisplayOrder).ToList();
			m_parameters.RemoveAll();
			ordered.ForEach(m_parameters.Add);
		}

		public IGPParameter Name2Parameter(string name)
		{
			return Enumerate().FirstOrDefault(p => p.Name == name);
		}

		/// <summary>The index of the parameter, which is the slot of its message; -1 when there is none.</summary>
		public int Name2Index(string name)
		{
			return Enumerate().ToList().FindIndex(p => p.Name == name);
		}

		public IGPParameterEdit CreateInputBoolParam(string name, string displayName, bool defaultValue)
		{
			IGPParameterEdit param = Create(name, displayName, new GPBooleanTypeClass(), defaultValue ? "true" : "false");
			param.ParameterType = esriGPParameterType.esriGPParameterTypeOptional;
			return param;
		}

		/// <summary>A parameter naming a field of the layer of dependsOn other than its object ID field.</summary>
		public IGPParameterEdit CreateInputFieldParamWithoutOID(string name, string displayName, string dependsOn, string defaultValue)
		{
			m_dependencies[name] = dependsOn;
			return Create(name, displayName, new GPStringTypeClass(), defaultValue);
		}

		public IGPParameterEdit CreateInputMultiValueParam(string name, string displayName, IGPDataType memberType)
		{
			return Create(name, displayName, new GPMultiValueTypeClass { MemberDataType = memberType }, null);
		}

		public IGPParameterEdit CreateInputParam(string name, string displayName, IGPDataType dataType, string defaultValue)
		{
			return Create(name, displayName, dataType, defaultValue);
		}

		public IGPParameterEdit CreateInputStringParam(string name, string displayName, IGPCodedValueDomain domain, string defaultValue)
		{
			IGPParameterEdit param = Create(name, displayName, new GPStringTypeClass(), defaultValue);
			param.Domain = domain;
			return param;
		}

		/// <summary>A parameter naming a level of the territory-design layer of dependsOn; its domain lists the levels.</summary>
		public IGPParameterEdit CreateInputTDLevelsParam(string name, string dependsOn, string displayName)
		{
			m_dependencies[name] = dependsOn;
			return CreateInputStringParam(name, displayName, new GPCodedValueDomainClass(), null);
		}

		public IGPParameterEdit CreateOutputParam(string name, string displayName, IGPDataType dataType, string defaultValue)
		{
			IGPParameterEdit param = Create(name, displayName, dataType, defaultValue);
			param.Direction = esriGPParameterDirection.esriGPParameterDirectionOutput;
			return param;
		}

		public IGPValue UnpackGPValue(string name)
		{
			return Name2Parameter(name).Value;
		}

		/// <summary>The value of the parameter; ignore is set when the tool has no such parameter or it is disabled.</summary>
		public IGPValue UnpackGPValue(string name, out bool ignore)
		{
			IGPParameter param = Name2Parameter(name);
			ignore = param == null || !param.Enabled;
			return param == null ? null : param.Value;
		}

		public void PackGPValue(IGPValue value, string name)
		{
			((IGPParameterEdit)Name2Parameter(name)).Value = value;
		}

		/// <summary>The text of the value; "" for no value.</summary>
		public string GetGPValueAsText(string name)
		{
			IGPParameter param = Name2Parameter(name);
			return param == null || param.Value == null ? "" : param.Value.GetAsText();
		}

		public string GetStringValue(string name)
		{
			return GetGPValueAsText(name);
		}

		public void SetStringValue(string name, string value)
		{
			var param = (IGPParameterEdit)Name2Parameter(name);
			if (param.Value == null)
				param.Value = param.DataType.CreateValue(value);
			else
				param.Value.SetAsText(value);
		}

		public bool GetBoolValue(string name)
		{
			var value = UnpackGPValue(name) as IGPBoolean;
			return value != null && value.Value;
		}

		/// <summary>The texts of the values of a multi-value parameter.</summary>
		public ArrayList GetMultiValuesList(string name)
		{
			var list = new ArrayList();
			var values = UnpackGPValue(name) as IGPMultiValue;
			for (int i = 0; values != null && i < values.Count; i++)
				list.Add(values.get_Value(i).GetAsText());
			return list;
		}

		/// <summary>
		/// The field that the parameter names, from the layer it depends on; a field of that name
		/// alone when the layer lacks it, so that an empty parameter gives the name "".
		/// </summary>
		public IField GetField(string name)
		{
			string fieldName = GetGPValueAsText(name);
			IFeatureClass featureClass = DependencyFeatureClass(name);
			int index = featureClass == null || fieldName == "" ? -1 : featureClass.FindField(fieldName);
			return index >= 0 ? featureClass.Fields.get_Field(index) : new FieldClass { Name = fieldName };
		}

		/// <summary>
		/// The feature layer and feature class of the value; nulls for an empty value or one that is
		/// no feature layer. Throws when the value names a dataset that cannot be opened.
		/// </summary>
		public void DecodeFeatureLayer(string name, out IFeatureLayer featureLayer, out IFeatureClass featureClass)
		{
			featureLayer = DecodeLayer(name) as IFeatureLayer;
			featureClass = featureLayer == null ? null : featureLayer.FeatureClass;
		}

		/// <summary>The group layer of the value (a territory-design layer is one); null for an empty value.</summary>
		public IGroupLayer DecodeTDLayer(string name)
		{
			return DecodeLayer(name) as IGroupLayer;
		}

		public void SetDomain(string name, IGPCodedValueDomain domain)
		{
			((IGPParameterEdit)Name2Parameter(name)).Domain = domain;
		}

		public void EnableParameter(string name, bool enabled)
		{
			((IGPParameterEdit)Name2Parameter(name)).Enabled = enabled;
		}

		public bool IsParameterBad(string name)
		{
			int index = Name2Index(name);
			return index >= 0 && index < m_messages.Count && m_messages.GetMessage(index).IsError();
		}

		/// <summary>Puts the error of the message code, with the argument, into the parameter's slot.</summary>
		public void SetBadParameter(string name, int code, string arg)
		{
			SetError(name, code, MessageManager.GetMessage(code, arg));
		}

		public void SetBadParameter(string name, esriBACommonExceptions error, string arg)
		{
			SetError(name, (int)error, MessageManager.GetMessage(error, arg));
		}

		public void SetGoodParameter(string name)
		{
			m_messages.Replace(Name2Index(name), new GPMessageClass());
		}

		/// <summary>Bad when the value (unless ignored) is empty, not a feature layer, or of none of the geometry types.</summary>
		public void TestGeometryType(string name, esriGeometryType[] types, ref bool badParameters)
		{
			bool ignore;
			IGPValue value = UnpackGPValue(name, out ignore);
			if (ignore)
				return;
			if (value == null || value.IsEmpty())
			{
				SetBad(name, "IDS_GP_VALUE_REQUIRED", ref badParameters);
				return;
			}
			ILayer layer;
			try
			{
				layer = m_utilities.DecodeLayer(value);
			}
			catch (Exception)
			{
				SetBad(name, "IDS_GP_DATASET_NOT_FOUND", ref badParameters, value.GetAsText());
				return;
			}
			var featureLayer = layer as IFeatureLayer;
			if (featureLayer == null || featureLayer.FeatureClass == null)
			{
				SetBadParameter(name, featureLayer == null ? esriBACommonExceptions.IDS_EXCEPTION_LAYER_IS_NOT_FEATURE_LAYER
					: esriBACommonExceptions.IDS_EXCEPTION_LAYER_HAS_NO_FEATURE_CLASS, null);
				badParameters = true;
			}
			else if (!types.Contains(featureLayer.FeatureClass.ShapeType))
			{
				SetBad(name, "IDS_GP_WRONG_GEOMETRY_TYPE", ref badParameters, featureLayer.FeatureClass.ShapeType.ToString(),
					string.Join(", ", types.Select(t => t.ToString()).ToArray()));
			}
		}

		/// <summary>Bad when the layer the parameter depends on has no such field, or only as its object ID.</summary>
		public void TestFieldParameter(string name, ref bool badParameters)
		{
			string fieldName = GetGPValueAsText(name);
			IFeatureClass featureClass = DependencyFeatureClass(name);
			if (featureClass == null)
				return;
			int index = featureClass.FindField(fieldName);
			if (index < 0 || featureClass.Fields.get_Field(index).Type == esriFieldType.esriFieldTypeOID)
				SetBad(name, "IDS_GP_FIELD_NOT_FOUND", ref badParameters, fieldName);
		}

		/// <summary>Bad when the value is empty, whether the parameter is required or not.</summary>
		public void TestEmptiness(string name, ref bool badParameters)
		{
			if (GetGPValueAsText(name) == "")
				SetBad(name, "IDS_GP_VALUE_REQUIRED", ref badParameters);
		}

		/// <summary>Bad when a required parameter has no value.</summary>
		public void TestRequiredParameter(string name, ref bool badParameters)
		{
			IGPParameter param = Name2Parameter(name);
			if (param.ParameterType == esriGPParameterType.esriGPParameterTypeRequired && (param.Value == null || param.Value.IsEmpty()))
				SetBad(name, "IDS_GP_VALUE_REQUIRED", ref badParameters);
		}

		/// <summary>
		/// The use-selected-features parameter is enabled only when the layer it depends on has
		/// selected features; otherwise it is turned off (when values may be updated) and is bad
		/// if it is still on.
		/// </summary>
		public void TestUseSelectedOnlyParameter(string name, bool updateValues, ref bool badParameters)
		{
			IFeatureLayer layer;
			IFeatureClass featureClass;
			try
			{
				DecodeFeatureLayer(m_dependencies[name], out layer, out featureClass);
			}
			catch (Exception)
			{
				layer = null;
			}
			var selection = layer as IFeatureSelection;
			bool hasSelection = selection != null && selection.SelectionSet != null && selection.SelectionSet.Count > 0;
			EnableParameter(name, hasSelection);
			if (hasSelection || !GetBoolValue(name))
				return;
			if (updateValues)
				PackGPValue(new GPBooleanClass { Value = false }, name);
			else
				SetBad(name, "IDS_GP_NO_SELECTION", ref badParameters);
		}

		/// <summary>
		/// Checks a folder parameter: an empty value takes the default folder; it is bad (returns
		/// true) when it stays empty, or when checkExistence is set and the folder does not exist.
		/// </summary>
		public bool TestDirectoryParam(string name, string defaultPath, bool checkExistence)
		{
			bool bad = false;
			if (GetGPValueAsText(name) == "" && !string.IsNullOrEmpty(defaultPath))
				SetStringValue(name, defaultPath);
			string folder = GetGPValueAsText(name);
			if (folder == "")
			{
				SetBadParameter(name, esriBACommonExceptions.IDS_EXCEPTION_EMPTY_OUTPUT_PATH, null);
				bad = true;
			}
			else if (checkExistence && !Directory.Exists(folder))
				SetBad(name, "IDS_GP_FOLDER_NOT_FOUND", ref bad, folder);
			return bad;
		}

		/// <summary>An empty value takes the default; it is bad (returns true) when the parameter's domain lacks it.</summary>
		public bool TestStringParam(string name, string defaultValue)
		{
			if (GetGPValueAsText(name) == "")
				SetStringValue(name, defaultValue);
			IGPParameter param = Name2Parameter(name);
			if (param.Domain == null || param.Domain.MemberOf(param.Value).Type == esriGPMessageType.esriGPMessageTypeEmpty)
				return false;
			SetBadParameter(name, 80164, param.Value.GetAsText());
			return true;
		}

		private IGPParameterEdit Create(string name, string displayName, IGPDataType dataType, string defaultValue)
		{
			return new GPParameterClass
			{
				Name = name,
				DisplayName = displayName,
				DataType = dataType,
				Value = dataType.CreateValue(defaultValue ?? ""),
				Direction = esriGPParameterDirection.esriGPParameterDirectionInput,
				ParameterType = esriGPParameterType.esriGPParameterTypeRequired
			};
		}

		private IEnumerable<IGPParameter> Enumerate()
		{
			for (int i = 0; i < m_parameters.Count; i++)
				yield return (IGPParameter)m_parameters.get_Element(i);
		}

		private ILayer DecodeLayer(string name)
		{
			IGPValue value = UnpackGPValue(name);
			return value == null || value.IsEmpty() ? null : m_utilities.DecodeLayer(value);
		}

		private IFeatureClass DependencyFeatureClass(string name)
		{
			string layerName;
			if (!m_dependencies.TryGetValue(name, out layerName))
				return null;
			try
			{
				IFeatureLayer layer;
				IFeatureClass featureClass;
				DecodeFeatureLayer(layerName, out layer, out featureClass);
				return featureClass;
			}
			catch (Exception)
			{
				return null;
			}
		}

		private void SetError(string name, int code, string text)
		{
			m_messages.Replace(Name2Index(name), new GPMessageClass { Type = esriGPMessageType.esriGPMessageTypeError, ErrorCode = code, Description = text });
		}

		private void SetBad(string name, string key, ref bool badParameters, params string[] args)
		{
			SetError(name, 0, MessageManager.GetMessage(key, args));
			badParameters = true;
		}
	}
}
