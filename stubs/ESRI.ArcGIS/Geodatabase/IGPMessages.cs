// Stand-in for the host GIS framework's geoprocessing message list interface (stubs/ESRI.ArcGIS, see README).
namespace ESRI.ArcGIS.Geodatabase
{
	/// <summary>The messages of a tool: one per parameter while validating, or the run's messages.</summary>
	public interface IGPMessages
	{
		int Count { get; }
		IGPMessage GetMessage(int Index);
		/// <summary>Puts a message at the index given (a parameter's slot), growing the list as needed.</summary>
		void Replace(int Index, IGPMessage pMessage);
		void Add(IGPMessage pMessage);
		void AddMessage(string Message);
		void AddWarning(string Message);
		void AddError(int errCode, string Message);
		void Clear();
		bool MaxSeverity { get; }
	}
}
