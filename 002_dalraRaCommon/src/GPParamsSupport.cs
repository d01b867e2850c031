
using System;
using System.Collections;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;

namespace dalraRa.Common
{
	/// <summary>
	/// The parameters of a geoprocessing tool: creating them, reading and writing their values,
	/// and checking them into the messages of the parameters.
	/// </summary>
	public class GPParamsSupport
	{
		public IArray Parameters { get { throw NotYet(); } }
		public IGPMessages ParamMessages { get { throw NotYet(); } }
		public IGPEnvironmentManager EnvManager { get { throw NotYet(); } }

		public void Clear() { throw NotYet(); }
		public void AddParameter(IGPParameter parameter) { throw NotYet(); }
		public void AddParameter(IGPParameter parameter, string dependsOn) { throw NotYet(); }
		public void RearrangeParameters() { throw NotYet(); }
		public IGPParameter Name2Parameter(string name) { throw NotYet(); }
		public int Name2Index(string name) { throw NotYet(); }

		public IGPParameterEdit CreateInputBoolParam(string name, string displayName, bool defaultValue) { throw NotYet(); }
		public IGPParameterEdit CreateInputFieldParamWithoutOID(string name, string displayName, string dependsOn, string defaultValue) { throw NotYet(); }
		public IGPParameterEdit CreateInputMultiValueParam(string name, string displayName, IGPDataType memberType) { throw NotYet(); }
		public IGPParameterEdit CreateInputParam(string name, string displayName, IGPDataType dataType, string defaultValue) { throw NotYet(); }
		public IGPParameterEdit CreateInputStringParam(string name, string displayName, IGPCodedValueDomain domain, string defaultValue) { throw NotYet(); }
		public IGPParameterEdit CreateInputTDLevelsParam(string name, string dependsOn, string displayName) { throw NotYet(); }
		public IGPParameterEdit CreateOutputParam(string name, string displayName, IGPDataType dataType, string defaultValue) { throw NotYet(); }

		public IGPValue UnpackGPValue(string name) { throw NotYet(); }
		public IGPValue UnpackGPValue(string name, out bool ignore) { throw NotYet(); }
		public void PackGPValue(IGPValue value, string name) { throw NotYet(); }
		public string GetGPValueAsText(string name) { throw NotYet(); }
		public string GetStringValue(string name) { throw NotYet(); }
		public void SetStringValue(string name, string value) { throw NotYet(); }
		public bool GetBoolValue(string name) { throw NotYet(); }
		public ArrayList GetMultiValuesList(string name) { throw NotYet(); }
		public IField GetField(string name) { throw NotYet(); }
		public void DecodeFeatureLayer(string name, out IFeatureLayer featureLayer, out IFeatureClass featureClass) { throw NotYet(); }
		public IGroupLayer DecodeTDLayer(string name) { throw NotYet(); }
		public void SetDomain(string name, IGPCodedValueDomain domain) { throw NotYet(); }
		public void EnableParameter(string name, bool enabled) { throw NotYet(); }

		public bool IsParameterBad(string name) { throw NotYet(); }
		public void SetBadParameter(string name, int code, object arg) { throw NotYet(); }
		public void SetGoodParameter(string name) { throw NotYet(); }
		public void TestGeometryType(string name, esriGeometryType[] types, ref bool badParameters) { throw NotYet(); }
		public void TestFieldParameter(string name, ref bool badParameters) { throw NotYet(); }
		public void TestEmptiness(string name, ref bool badParameters) { throw NotYet(); }
		public void TestUseSelectedOnlyParameter(string name, bool updateValues, ref bool badParameters) { throw NotYet(); }
		public void TestRequiredParameter(string name, ref bool badParameters) { throw NotYet(); }
		public bool TestDirectoryParam(string name, string defaultPath, bool mustNotExist) { throw NotYet(); }
		public bool TestStringParam(string name, string defaultValue) { throw NotYet(); }

		private static Exception NotYet()
		{
			return new NotImplementedException("Geoprocessing parameters come with the summary-reports tool.");
		}
	}
}
