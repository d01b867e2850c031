using System;
using System.Collections;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace dalraRa.Common
{
	/// <summary>
	/// Contains aggregated metadata for project. It can contain MainLayer and several AdditionalLayers
	/// </summary>
	public class MultiLayerMetadata : SessionParameters  
	{
		/// <summary>
		/// Default name for metadata file
		/// </summary>
		public const string DEFAULT_METADATA_FILENAME = "metadata.xml";
		
		/// <summary>
		/// Main layer
		/// </summary>
		[XmlAttribute("MainLayer")]
		public string      m_mainLayer;

		/// <summary>
		/// Additional layers
		/// </summary>
		[XmlElement(typeof(string), ElementName="AdditionalLayer")]
		public ArrayList   m_addLayers = new ArrayList();

		/// <summary>
		/// Name of the main layer in ArcMap
		/// </summary>
		[XmlAttribute("MainLayerName")]
		public string		m_mainLayerName;

		/// <summary>
		/// Additional information about layer with territory divisions
		/// </summary>
		[XmlElement("TDLayerInfo")]
		public TDLayerInfoClass tdLayerInfo = new TDLayerInfoClass();

		/// <summary>
		/// Initializes object with default parameters
		/// </summary>
		public MultiLayerMetadata() 
		{
		}
		
		/// <summary>
		/// Initializes the object with default parameters.
		/// Converts all relative paths to absolute. It's needed to not break paths on serialization
		/// </summary>
		/// <param name="folder">Folder with shapefiles</param>
		/// <param name="MainLayerName">Path to the main layer</param>
		public MultiLayerMetadata(string folder, string MainLayerName)
		{
			// Must be set before SetAbsolutePaths, which only rewrites a bare file name, e.g.
			// "roads.shp" with folder "C:\data" becomes "C:\data\roads.shp".
			m_mainLayer = MainLayerName;
			SetAbsolutePaths(this, folder);
		}
		

        /// <summary>
		/// Main layer. Wraps m_mainLayer
		/// </summary>
		[XmlIgnore]
		public string MainLayer 
		{
			get { return this.m_mainLayer; }
			set { this.m_mainLayer = value; }
		}

		/// <summary>
		/// Name of the main layer in Arcmap. Wraps m_mainLayerName
		/// </summary>
		[XmlIgnore]
		public string MainLayerName
		{
			get { return this.m_mainLayerName; }
			set { this.m_mainLayerName = value; }
		}

		/// <summary>
		/// Number of additional layers. Wraps m_addLayers
		/// </summary>
		[XmlIgnore]
		public int AdditionalLayersCount 
		{
			get 
			{ 
				if (m_addLayers == null)
				{
					return 0;
				}
				return m_addLayers.Count; 
			}
		}

		/// <summary>
		/// Gets path to the additional layer with the index specified. If layer with such index
		/// not found, returns empty string
		/// </summary>
		/// <param name="index">Index of layer</param>
		/// <returns>Path to layer</returns>
		public string get_AdditionalLayer(int index)
		{
			if (m_addLayers == null)
			{
				return "";
			}
			// A negative index is not checked here and makes the ArrayList indexer throw.
			if (index < m_addLayers.Count)
			{
				return (string)m_addLayers[index];
			}
			return "";
		}

        /// <summary>
		/// Adds item to list of additional layers. If layer with the index specified 
		/// is already in the list, updates its path. Else adds new item at the end of the list
		/// </summary>
		/// <param name="index">Index of layer. If any layer in this list has such index,
		/// it will be overwritten
		/// </param>
		public void set_AdditionalLayer(int index, string newPath)
		{
			if (m_addLayers == null)
			{
				m_addLayers = new ArrayList();
			}
			// An index beyond the end appends instead of padding, so index 5 on a two-item list
			// stores the path at index 2.
			if (index < m_addLayers.Count)
			{
				m_addLayers[index] = newPath;
				return;
			}
			m_addLayers.Add(newPath);
		}

		/// <summary>
		/// Adds item to the end of the list of additional layers
		/// </summary>
		/// <param name="newPath">Path to layer</param>
		public void set_AdditionalLayer(string newPath)
		{
			if (m_addLayers == null)
			{
				m_addLayers = new ArrayList();
			}
			m_addLayers.Add(newPath);
		}
		
		/// <summary>
		/// When object is being serialized to XML, it deletes all empty fields to make XML more readable.
		/// This method restores ALL empty fields. It's needed for internal purposes (not IO)
		/// </summary>
		/// <param name="data">Object to skip</param>
		public static void RestoreEmptySections(MultiLayerMetadata data)
		{
			// Undoes DeleteEmptySections, which nulls the list so no AdditionalLayer elements are
			// written.
			if (data.m_addLayers == null)
			{
				data.m_addLayers = new ArrayList();
			}
		}
	
		/// <summary>
		/// Converts all paths from relative to absolute
		/// </summary>
		/// <param name="data">Object to skip</param>
		/// <param name="newPath">New path. Will be added to all paths, if they're relative</param>
		public static void SetAbsolutePaths(MultiLayerMetadata data, string newPath)
		{
			if (data.m_mainLayer != null)
			{
				// Only paths with no directory part are treated as relative; a path like
				// "sub\a.shp" is left unchanged.
				if (Path.GetDirectoryName(data.m_mainLayer) == "")
				{
					data.m_mainLayer = Path.Combine(newPath,data.m_mainLayer);
				}
			}
			
			if (data.m_addLayers == null)
			{
				return;
			}

			for(int i=0; i<data.m_addLayers.Count; i++)
			{
				if (data.m_addLayers[i] == null)
				{
					continue;
				}
				if (Path.GetDirectoryName((string)data.m_addLayers[i]) == "")
				{
					data.m_addLayers[i] = Path.Combine(newPath, (string)data.m_addLayers[i]);
				}
			}
		}

		/// <summary>
		/// Serializes object to file specified
		/// </summary>
		/// <param name="serializer">Serializer used for convertation of object to XML</param>
		/// <param name="oldPath">Relative paths will be counted in accordace with this folder</param>
		/// <param name="newPath">New absolute paths will be counted in accordace with this folder </param>
		public void Serialize(XmlSerializer serializer, string oldPath, string newPath)
		{
			// The time is stored as culture-dependent long date and time text, not as a parsable
			// timestamp.
			LastModificationTime = DateTime.Now.ToLongDateString() + ", " + DateTime.Now.ToLongTimeString();
			if (CreationTime == string.Empty)
			{
				CreationTime = LastModificationTime;
			}

			TDLayerInfoClass savedTDLayerInfo = tdLayerInfo;
			if (tdLayerInfo != null)
			{
				// Dropping an info block with no elements keeps an empty TDLayerInfo element out
				// of the file; it is put back after writing.
				if (tdLayerInfo.tdLayerInfoElements == null || tdLayerInfo.tdLayerInfoElements.Length == 0)
				{
					tdLayerInfo = null;
				}
			}

			TextWriter tw = null;
			try 
			{
				if ((newPath == null) || (newPath == ""))
				{
					throw new ArgumentException("Invalid path to metadata folder, path = " + newPath);
				}

				// Paths are made relative to oldPath before writing and made absolute against
				// newPath afterwards, so the object in memory points at the new folder even if
				// writing fails.
				SetRelativePaths(oldPath);
				DeleteEmptySections();
				try
				{
					// Overwrites any existing metadata.xml in newPath.
					tw = new StreamWriter(Path.Combine(newPath, DEFAULT_METADATA_FILENAME));
					serializer.Serialize(tw, this);
				}
				finally
				{
					// Runs even when serialization throws, so the in-memory list and paths are
					// always put back.
					RestoreEmptySections(this);
					SetAbsolutePaths(this, newPath);
				}
			}
			finally 
			{
				tdLayerInfo = savedTDLayerInfo;
				if (tw != null) 
				{
					tw.Close();
				}
			}
			return;
		}

		/// <summary>
		/// When object is being serialized to XML, it deletes all empty fields to make XML more readable
		/// </summary>
		private void DeleteEmptySections()
		{
			if (m_addLayers != null)
			{
				if (m_addLayers.Count == 0)
				{
					m_addLayers = null;
				}
			}
		}

		/// <summary>
		/// Converts all paths from absolute to relative. This allows folders with metadata
		/// and shapefiles to be moved to other directory
		/// </summary>
		/// <param name="oldPath">Folder used in absolute path will be deleted</param>
		private void SetRelativePaths(string oldPath)
		{
			if (m_mainLayer != null)
			{
				// Exact string comparison: a trailing separator or different case in oldPath
				// leaves the path absolute.
				if (Path.GetDirectoryName(m_mainLayer) == oldPath)
				{
					m_mainLayer = Path.GetFileName(m_mainLayer);
				} 
			}
			
			if (m_addLayers == null)
			{
				return;
			}

			for(int i=0; i<m_addLayers.Count; i++)
			{
				if (m_addLayers[i] == null)
				{
					continue;
				}
				if (Path.GetDirectoryName((string)m_addLayers[i]) == oldPath)
				{
					m_addLayers[i] = Path.GetFileName((string)m_addLayers[i]);										   
				}
			}
		}

		/// <summary>
		/// Class contains all information about the territory divisions layer
		/// </summary>
		public class TDLayerInfoClass
		{
			/// <summary>
			/// XmlElement class is .NET wrapper for MSXML's IXMLDOMElement interface.
			/// XmlAnyElement attribute makes property serializable. For any type of
			/// property that can't be serialized directly and will leave on children 
			/// of XmlSerialization class.
			/// </summary>
			[XmlAnyElement]
			public XmlElement[] tdLayerInfoElements; 

			/// <summary>
			/// Finds specific XmlElement in set of elements in tdLayerInfoElements array.
			/// </summary>
			/// <param name="name">ElementName of one of the elements contained in tdLayerInfoElements array</param>
			/// <returns>XmlElement corresponding to "name" property</returns>
			public XmlElement FindElement(string name)
			{
				XmlElement foundElement = null;

				if (tdLayerInfoElements != null)
				{
					// Returns the first match only; later elements with the same name are ignored.
					foreach (XmlElement elem in tdLayerInfoElements)
						if (elem.Name == name)
						{
							foundElement = elem;
							break;
						}
				}
				return foundElement;
			}	
      
			/// <summary>
			/// Wraps field containing path to data source
			/// </summary>
			[XmlIgnore]
			public string TDLayerDatasource
			{
				get 
				{  
					XmlElement elem = FindElement("TDLayerDatasource");
					if (elem != null)
					{
						return elem.InnerText;
					}
					return "";
				}
			}

			/// <summary>
			/// Wraps field containing name of territory alignment layer
			/// </summary>
			[XmlIgnore]
			public string AlignmentLayerName
			{
				get 
				{   
					XmlElement element = FindElement("AlignmentLayer");
					if (element != null)
					{
						XmlElement elem = element["LayerName"];
						if (elem != null)
						{
							return elem.InnerText;
						}
					}
					return "";
				}
			}
		
			/// <summary>
			/// Number of levels in the territory division levels layer
			/// </summary>
			[XmlIgnore]
			public int TerritoryLevelsCount
			{
				get 
				{
					XmlElement hierarchyElement = FindElement("Hierarchy");
					if (hierarchyElement != null)
					{
						XmlElement elem = hierarchyElement["LevelsCount"];
						if (elem != null)
						{
							// Throws FormatException if LevelsCount is not an integer.
							return int.Parse(elem.InnerText);
						}
					}
					return 0;
				}
			}

			/// <summary>
			/// Method to get name of territory axis level
			/// </summary>
			/// <param name="level">Level of territory division layer</param>
			/// <returns>Name of the specified level</returns>
			public string GetTerritoryLevelName(int level)
			{
				XmlElement hierarchyElement = FindElement("Hierarchy");
				if (hierarchyElement == null)
				{
					return "";
				}


				// Level elements are named by number, e.g. level 2 is looked up as "Level2".
				XmlElement levelElement = hierarchyElement["Level" + level.ToString()];
				if (levelElement == null)
				{
					return "";
				}

				XmlElement el = levelElement["LevelName"];
				if (el == null)
				{
					return "";
				}

				return el.InnerText;
			}
		}
	}
}
