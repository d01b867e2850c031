using System.Xml.Serialization;
using ESRI.ArcGIS.esriSystem;

namespace dalraRa.Common
{
	/// <summary>
	/// Base class. Describes session parameters as defined by user. For example, if user opens
	/// feature layer from map document, he can add filter or change files path on drive. Such 
	/// information can be set into SessionParameters or into derived classes.
	/// </summary>
	public class SessionParameters 
	{
		/// <summary>
		/// Empty rather than null so Serialize can detect an unset creation time by comparing with
		/// string.Empty.
		/// </summary>
		private string	m_creationTime		  = "";
		private string	m_lastModificationTime= "";
		private string  m_comments			  = "";
		private string	m_guid				  = "";
		
		/// <summary>
		/// Old way to write parameters
		/// </summary>
		[XmlElement(typeof(SessionParameter), ElementName="Parameter")]
		public ParameterCollection ParameterOld
		{
			// Always returns a fresh view that enumerates nothing, so XmlSerializer never writes
			// old-style Parameter elements but still calls Add on it while reading old files.
			get { return new ParameterCollection(this);}
		}

		/// <summary>
		/// Parameters of session
		/// </summary>
		[XmlElement("Parameters")]
		public XmlArcObject ParametersXml
		{   
			// A null Parameters yields a null wrapper, so no Parameters element is written.
			get { return XmlArcObject.Wrap(Parameters); }
			// Old-style Parameter elements read through ParameterOld go into this same property
			// set, so both formats end up in Parameters.
			set { Parameters = (IPropertySet) (XmlArcObject.Unwrap(value)); }
		}

		/// <summary>
		/// Creation time - time of metadata generation
		/// </summary>
		[XmlElement(typeof(string), ElementName="CreationTime")]
		public string CreationTime
		{
			get { return m_creationTime; }
			set { m_creationTime = value; }
		}

		/// <summary>
		/// Last modification time of this metadata object
		/// </summary>
		[XmlElement(typeof(string), ElementName="LastModificationTime")]
		public string LastModificationTime
		{
			get { return m_lastModificationTime; }
			set { m_lastModificationTime = value; }
		}

		/// <summary>
		/// Comments
		/// </summary>
		[XmlElement(typeof(string), ElementName="Comments")]
		public string Comments
		{
			get { return m_comments; }
			set { m_comments = value; }
		}

		/// <summary>
		/// GUID of this aggregated entity
		/// </summary>
		[XmlElement(typeof(string), ElementName="GUID")]
		public string GUID
		{
			get { return m_guid; }
			set { m_guid = value; }
		}

		/// <summary>
		/// Parameters of session
		/// </summary>
		[XmlIgnore]
		public IPropertySet Parameters { get; set; }

		/// <summary>
		/// Represents session parameters
		/// </summary>
		public class SessionParameter 
		{
			/// <summary>
			/// Name of session parameter
			/// </summary>
			[XmlAttribute("name")]
			public string paramName;

			/// <summary>
			/// Value of session parameter
			/// </summary>
			[XmlElement("value")]
			public object paramValue;
		}

		/// <summary>
		/// Collection of session parameters
		/// </summary>
		public class ParameterCollection : System.Collections.IEnumerable
		{
			private SessionParameters sessionParams;

			public ParameterCollection(SessionParameters sessionParams) 
			{
				this.sessionParams = sessionParams;
			}

			public void Add(object item)
			{
				// XmlSerializer passes SessionParameter items here because of the XmlElement type
				// on ParameterOld; any other type throws InvalidCastException.
				var parameter = (SessionParameter) item;
				IPropertySet publicParameters = sessionParams.Parameters;
				if (publicParameters == null)
				{ 
					// Created lazily so that files with no old-style parameters leave Parameters
					// null.
					publicParameters = new PropertySetClass();
					sessionParams.Parameters = publicParameters;
				}
				// A duplicate name replaces the earlier value in the property set.
				publicParameters.SetProperty(parameter.paramName, parameter.paramValue);
			}

			public System.Collections.IEnumerator GetEnumerator()
			{
				// Empty on purpose: the collection only exists to receive items during
				// deserialization.
				yield break;
			}
		}
	}
}
