// Stand-in for the host GIS framework's XML metadata (stubs/ESRI.ArcGIS, see README): a metadata
// document whose properties are the elements that a path (as "SurveyData/SurveyTableName")
// selects under its root.
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geodatabase
{
	public class XmlPropertySetClass : IPropertySet, IXmlPropertySet2
	{
		private readonly XDocument m_document;

		public XmlPropertySetClass()
			: this(new XDocument(new XElement("metadata")))
		{
		}

		private XmlPropertySetClass(XDocument document)
		{
			m_document = document;
		}

		/// <summary>The metadata document; its root element is "metadata".</summary>
		public XElement Root { get { return m_document.Root; } }

		public int Count { get { return Root.Elements().Count(); } }

		/// <summary>Sets the text of the element of the path, making the elements that are missing.</summary>
		public void SetProperty(string Name, object Value)
		{
			XElement element = Root;
			foreach (string part in Name.Split('/'))
			{
				XElement child = element.Element(part);
				if (child == null)
					element.Add(child = new XElement(part));
				element = child;
			}
			element.Value = Value == null ? "" : Value.ToString();
		}

		/// <summary>The texts of the elements of the path, or null when there is none.</summary>
		public object GetProperty(string Name)
		{
			string[] values = Root.XPathSelectElements(Name).Select(e => e.Value).ToArray();
			return values.Length == 0 ? null : values;
		}

		/// <summary>The values of the attribute on the elements of the path (an empty array when none has it).</summary>
		public void GetAttribute(string Name, string attribute, out object values)
		{
			values = Root.XPathSelectElements(Name).Select(e => (string)e.Attribute(attribute)).Where(v => v != null).ToArray();
		}

		/// <summary>The metadata of the file; empty when the file does not exist.</summary>
		internal static XmlPropertySetClass Load(string path)
		{
			return File.Exists(path) ? new XmlPropertySetClass(XDocument.Load(path)) : new XmlPropertySetClass();
		}

		internal void Save(string path)
		{
			m_document.Save(path);
		}
	}
}
