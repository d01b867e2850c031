using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace dalraRa.Common
{
	/// <summary>
	/// Encapsulates serializable properties of a scenario action
	/// </summary>
	[XmlInclude(typeof(ScenarioExtent))]
	[XmlInclude(typeof(ScenarioCommand))]
	[XmlInclude(typeof(ScenarioTool))]
	[XmlInclude(typeof(ScenarioWizard))]
	[XmlInclude(typeof(ScenarioShortcutComponent))]
	public abstract class ScenarioAction
	{}

	/// <summary>
	/// Wrapper class to make arbitrary ArcObjects serializable
	/// </summary>
	public class XmlArcObject : IXmlSerializable
	{
		/// <summary>
		/// Unwrap a serializable XmlArcObject wrapper to the object inside
		/// </summary>
		/// <param name="wrapper">Serializable XmlArcObject wrapper</param>
		/// <returns>Object that was wrapped inside</returns>
		public static object Unwrap(XmlArcObject wrapper)
		{
			if (wrapper == null)
				return null;

			IXMLSerializer serializer = new XMLSerializerClass();
			// Rebuilds the ArcObject from its stored XML text; a null wrapper means no element,
			// giving a null object.
			return serializer.LoadFromString(wrapper.Xml, null, null);
		}

		/// <summary>
		/// Wrap an ArcObject in a serializable XmlArcObject 
		/// </summary>
		/// <param name="obj">ArcObject to wrap</param>
		/// <returns>Serializable XmlArcObject wrapper object</returns>
		public static XmlArcObject Wrap(object obj)
		{
			if (obj == null)
				return null;

			IXMLSerializer serializer = new XMLSerializerClass();
			// Serialized on every get, so each read of a wrapping property produces a new string.
			return new XmlArcObject() { Xml = serializer.SaveToString(obj, null, null) };
		}

		/// <summary>
		/// XML representation of wrapped ArcObject
		/// </summary>
		public string Xml { get; set; }

		System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
		{
			return null;
		}

		void IXmlSerializable.ReadXml(XmlReader reader)
		{
			// Keeps only the inner XML, which must hold a single root element for WriteXml to
			// reload it.
			Xml = reader.ReadInnerXml();
		}

		void IXmlSerializable.WriteXml(XmlWriter writer)
		{
			var value = new XmlDocument();
			// No resolver, so external entities and DTDs in the stored XML are not fetched.
			value.XmlResolver = null;
			value.LoadXml(Xml);
			value.WriteTo(writer);
		}
	}

	/// <summary>
	/// Encapsulates serializable properties of an extent
	/// </summary>
	[XmlType("Extent")]
	public class ScenarioExtent : ScenarioAction
	{
		/// <summary>
		/// Value of the extent
		/// </summary>
		[XmlIgnore]
		public IEnvelope Value { get; set; }

		/// <summary>
		/// XML wrapper for the extent value
		/// </summary>
		[XmlElement("Value")]
		public XmlArcObject ValueXml
		{
			get { return XmlArcObject.Wrap(Value); }
			set { Value = (IEnvelope)(XmlArcObject.Unwrap(value)); }
		}
	}

	/// <summary>
	/// Encapsulates serializable properties of a command or tool
	/// </summary>
	public abstract class ScenarioComponent : ScenarioAction
	{
		/// <summary>
		/// Parameters of command or tool
		/// </summary>
		[XmlIgnore]
		public IPropertySet Parameters { get; set; }

		/// <summary>
		/// XML wrapper for parameters of command or tool
		/// </summary>
		[XmlElement("Parameters")]
		public XmlArcObject ParametersXml
		{
			get { return XmlArcObject.Wrap(Parameters); }
			set { Parameters = (IPropertySet)(XmlArcObject.Unwrap(value)); }
		}
	}

	/// <summary>
	/// Encapsulates serializable properties of a command
	/// </summary>
	[XmlType("Command")]
	public class ScenarioCommand : ScenarioComponent
	{
		/// <summary>
		/// Globally unique identifier of the command
		/// </summary>
		[XmlIgnore]
		public System.Guid Guid { get; set; }

		/// <summary>
		/// XML wrapper for globally unique identifier of the command
		/// </summary>
		[XmlAttribute("Guid")]
		public string GuidString
		{
			// Written in braced form, e.g. "{00000000-0000-0000-0000-000000000000}"; the Guid
			// constructor reads it back.
			get { return Guid.ToString("B"); }
			set { Guid = new System.Guid(value); }
		}
	}

	/// <summary>
	/// Encapsulates serializable properties of a tool
	/// </summary>
	[XmlType("Tool")]
	public class ScenarioTool : ScenarioCommand
	{
		/// <summary>
		/// Related button number on the toolbar that hosting the tool
		/// </summary>
		[DefaultValue(0)]
		[XmlAttribute()] 
		public int Button { get; set; }

		/// <summary>
		/// Location of the tool
		/// </summary>
		[XmlIgnore]
		public IPoint Point { get; set; }

		/// <summary>
		/// XML wrapper for the location of the tool
		/// </summary>
		[XmlElement("Point")]
		public XmlArcObject PointXml
		{
			get { return XmlArcObject.Wrap(Point); }
			set { Point = (IPoint)(XmlArcObject.Unwrap(value)); }
		}
	}

	/// <summary>
	/// Encapsulates serializable properties of a wizard
	/// </summary>
	[XmlType("Wizard")]
	public class ScenarioWizard : ScenarioAction
	{
		/// <summary>
		/// Related page index of the wizard if applicable
		/// </summary>
		[XmlAttribute]
		public string TargetPage { get; set; }
	}

	/// <summary>
	/// Encapsulates serializable properties of a shortcut to toolbar/menu action
	/// </summary>
	[XmlType("Shortcut")]
	public class ScenarioShortcutComponent : ScenarioComponent
	{
	    public ScenarioShortcutComponent()
	    {
	        // Must match the DefaultValue of -1 so an omitted SubType attribute reads back as -1
	        // and not 0.
	        SubType = -1;
	    }

	    /// <summary>
		/// Identifier of the shortcut target
		/// </summary>
		[XmlAttribute]
		public string Id { get; set; }

		/// <summary>
		/// Subtype of the shortcut target
		/// </summary>
        [DefaultValue(-1)]
		[XmlAttribute()]
		public int SubType { get; set; }

		/// <summary>
		/// Category of the shortcut target
		/// </summary>
		[XmlAttribute]
		public string Category { get; set; }
	}
}
