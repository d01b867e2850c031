// Stand-in for the host GIS framework's XML serializer (stubs/ESRI.ArcGIS, see README). It writes
// property sets, envelopes and points, and the plain values a property set holds, as XML elements:
//   <PropertySet><Property Name="a" Type="System.Int32">5</Property>...</PropertySet>
//   <Envelope XMin="0" YMin="0" XMax="1" YMax="1" />   <Point X="1" Y="2" />
using System;
using System.Globalization;
using System.Xml.Linq;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.esriSystem
{
	public class XMLSerializerClass : IXMLSerializer
	{
		public string SaveToString(object obj, object environment, object flags)
		{
			// The markup uses this stub's own element names, not the namespaced schema the
			// framework's serializer writes, so neither one can read text written by the other.
			return ToElement(obj).ToString(SaveOptions.DisableFormatting);
		}

		public object LoadFromString(string xml, object environment, object flags)
		{
			return FromElement(XElement.Parse(xml));
		}

		private static XElement ToElement(object obj)
		{
			switch (obj)
			{
				case PropertySetClass set:
					var element = new XElement("PropertySet");
					foreach (var property in set.Properties)
					{
						var item = new XElement("Property", new XAttribute("Name", property.Key));
						if (property.Value is IEnvelope || property.Value is IPoint || property.Value is IPropertySet)
							item.Add(ToElement(property.Value));
						else if (property.Value != null)
						{
							item.Add(new XAttribute("Type", property.Value.GetType().FullName));
							item.Add(Convert.ToString(property.Value, CultureInfo.InvariantCulture));
						}
						element.Add(item);
					}
					return element;
				case IEnvelope envelope:
					return new XElement("Envelope", Coordinate("XMin", envelope.XMin), Coordinate("YMin", envelope.YMin),
						Coordinate("XMax", envelope.XMax), Coordinate("YMax", envelope.YMax));
				case IPoint point:
					return new XElement("Point", Coordinate("X", point.X), Coordinate("Y", point.Y));
				default:
					// Any other object throws here, unlike the framework's serializer, which
					// writes any object that supports its XML serialization.
					throw new ArgumentException("Objects of type " + (obj == null ? "null" : obj.GetType().FullName) + " cannot be serialized.");
			}
		}

		private static object FromElement(XElement element)
		{
			switch (element.Name.LocalName)
			{
				case "PropertySet":
					var set = new PropertySetClass();
					foreach (var item in element.Elements("Property"))
					{
						object value = null;
						var child = item.Element("PropertySet") ?? item.Element("Envelope") ?? item.Element("Point");
						string type = (string)item.Attribute("Type");
						if (child != null)
							value = FromElement(child);
						else if (type != null)
							value = Convert.ChangeType(item.Value, Type.GetType(type, true), CultureInfo.InvariantCulture);
						set.SetProperty((string)item.Attribute("Name"), value);
					}
					return set;
				case "Envelope":
					var envelope = new EnvelopeClass();
					envelope.PutCoords(Read(element, "XMin"), Read(element, "YMin"), Read(element, "XMax"), Read(element, "YMax"));
					return envelope;
				case "Point":
					var point = new PointClass();
					point.PutCoords(Read(element, "X"), Read(element, "Y"));
					return point;
				default:
					throw new ArgumentException("Unknown element " + element.Name + ".");
			}
		}

		private static XAttribute Coordinate(string name, double value)
		{
			return new XAttribute(name, value.ToString("R", CultureInfo.InvariantCulture));
		}

		private static double Read(XElement element, string name)
		{
			return double.Parse((string)element.Attribute(name), CultureInfo.InvariantCulture);
		}
	}
}
