using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using ESRI.ArcGIS.esriSystem;

namespace dalraRa.Common
{
	/// <summary>
	/// Contains data about project - project name, date of creation, date of last modification, name of
	/// program that created project, version of program, project datafile path, its format and grid size
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	[XmlRoot("ProjectMetadata")]
	public class ProjectMetadata : SessionParameters
	{
		/// <summary>
		/// Default name for metadata file
		/// </summary>
		public const string DEFAULT_METADATA_FILENAME = "metadata.xml";
		private string m_folderPath;
		private ProjectInfo        m_projectInfo = new ProjectInfo();
		private string nameProject;

		/// <summary>
		/// Initializes the object with default parameters
		/// </summary>
		public ProjectMetadata()
		{
		}
		
		/// <summary>
		/// Initializes the object with default parameters. Sets default folder for file with metadata
		/// </summary>
		/// <param name="folderPath">Folder with metadata</param>
		public ProjectMetadata(string folderPath)
		{
			m_folderPath = folderPath;
		}

		/// <summary>
		/// Wraps field with metadata about project
		/// </summary>
		[XmlElement("Project")]
		public ProjectInfo Project
		{
			get { return m_projectInfo; }
			set { m_projectInfo = value; }
		}

		/// <summary>
		/// Folder with metadata about project. Wraps m_folderPath
		/// </summary>
		[XmlIgnore]
		public string FolderPath
		{
			get { return m_folderPath; }
			set { m_folderPath = value; }
		}
		
		/// <summary>
		/// Getter and setter for project's name
		/// </summary>
		[XmlIgnore]
		public string NameProject
		{
			get { return nameProject; }
			set 
			{ nameProject = value;
				// Also copied into ProjectInfo because nameProject itself is not serialized.
				m_projectInfo.Name = value;
			}
		}

		/// <summary>
		/// Serializes the object into the default metadata file in the folder specified
		/// </summary>
		/// <param name="serializer">Serializer</param>
		/// <param name="folderPath">Folder path where metadata will be serialized. Must not be empty</param>
		/// <param name="lastModificationTime">Last modification time of the project</param>
		public void Serialize(XmlSerializer serializer, string folderPath, string lastModificationTime)
		{
			if ((folderPath == null) || (folderPath == ""))
			{
				throw new ArgumentException("Invalid path to metadata folder");
			}

			string path = Path.Combine(folderPath, DEFAULT_METADATA_FILENAME);
			SerializeToFile(serializer, path, lastModificationTime);
		}


		/// <summary>
		/// Serializes the object in file with XmlSerializer
		/// </summary>
		/// <param name="serializer">Serializer</param>
		/// <param name="xmlFileName">Path to XML file</param>
		/// <param name="lastModificationTime">Last modification time of project</param>
		public void SerializeToFile(XmlSerializer serializer, string xmlFileName, string lastModificationTime)
		{
			LastModificationTime = lastModificationTime;
			// CreationTime is only filled on the first save while it is still empty.
			if (CreationTime == string.Empty)
			{
				CreationTime = LastModificationTime;
			}
			// The writer is not closed if Serialize throws, leaving the file open until
			// collection.
			TextWriter tw = new StreamWriter(xmlFileName);

			serializer.Serialize(tw, this);
			// Recorded only after a successful write, so FolderPath follows the last file written.
			m_folderPath = Path.GetDirectoryName(xmlFileName);

			tw.Close();
		}

		/// <summary>
		/// Represents project attributes
		/// </summary>
		public class ProjectInfo
		{
			private string projectName;
			private string m_version;
			private string m_buildNumber;
			private string m_dataVintageYear;
			public static string DefaultDatasetName;
			/// <summary>
			/// Reads DefaultDatasetName when each instance is created; changing the static later
			/// does not affect existing objects.
			/// </summary>
			private string m_datasetname = DefaultDatasetName;
			
			/// <summary>
			/// Initializes the object with default parameters
			/// </summary>
			public ProjectInfo()
			{
				string fullVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
				string versionBuild = fullVersion.Substring(0, fullVersion.LastIndexOf("."));
				m_version = versionBuild.Substring(0, versionBuild.LastIndexOf("."));
				m_buildNumber = versionBuild.Substring(versionBuild.LastIndexOf(".") + 1);
				DateTime dtToday = DateTime.Today;
				int yearToday = dtToday.Year;
				// Defaults to the current year; a deserialized value overwrites it.
				m_dataVintageYear = yearToday.ToString();
			}
			
			/// <summary>
			/// Name of project. Wraps projectName
			/// </summary>
			[XmlAttribute("name")]
			public string Name
			{
				get { return projectName; }
				set { projectName = value; }
			}
     
			/// <summary>
			/// Software version. Wraps m_version
			/// </summary>
			[XmlAttribute("version")]
			public string Version
			{
				get { return m_version; }
				set { m_version = value; }
			}

			/// <summary>
			/// Name of dataset. Wraps m_datasetname
			/// </summary>
			[XmlAttribute("datasetname")]
			public string Datasetname
			{
				get { return m_datasetname; }
				set { m_datasetname = value; }
			}
			
			/// <summary>
			/// Build number. Wraps m_buildNumber
			/// </summary>
			[XmlAttribute("buildnumber")]
			public string BuildNumber
			{
				get { return m_buildNumber; }
				set { m_buildNumber = value; }
			}
			
			/// <summary>
			/// Data Vintage Year. Wraps m_dataVintageYear
			/// </summary>
			[XmlAttribute("datavintageyear")]
			public string DataVintageYear
			{
				get { return m_dataVintageYear; }
				set { m_dataVintageYear = value; }
			}
		}
	}
}
