// Stand-in for the product's native dataset manager (stubs/BALibraries, see README).
// A task is a <Task ID="..."> element of a dataset; its settings are <Property Name="...">value</Property>,
// <Complex Name="..."> groups (which hold properties and groups), <Array Name="..."> lists of groups,
// and its sub-tasks further <Task> elements.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using BACommonInterfacesLib;

namespace BADatasetsManagerLib
{
	internal class DSTask : IDSTask, IDSTasks, IDSComplexProperty, IDSComplexProperties, IDSArrayProperty, IDSArrayProperties
	{
		private readonly XElement m_element;

		internal DSTask(XElement element)
		{
			m_element = element;
		}

		public string ID { get { return (string)m_element.Attribute("ID") ?? ""; } }

		public string Name { get { return (string)m_element.Attribute("Name") ?? ""; } }

		public IDSSimpleProperties SimpleProperties
		{
			get
			{
				return new DSSimpleProperties(m_element.Elements("Property").Select(
					p => new KeyValuePair<string, string>((string)p.Attribute("Name"), p.Value)));
			}
		}

		public IDSComplexProperties ComplexProperties { get { return this; } }

		public IDSArrayProperties ArrayProperties { get { return this; } }

		public IDSTasks SubTasks { get { return this; } }

		public IDSTask FindTaskByID(string ID)
		{
			return Find("Task", "ID", ID);
		}

		IDSComplexProperty IDSComplexProperties.GetPropertyByName(string Name)
		{
			return Find("Complex", "Name", Name);
		}

		IDSArrayProperty IDSArrayProperties.GetPropertyByName(string Name)
		{
			return Find("Array", "Name", Name);
		}

		public int Count { get { return Groups.Count; } }

		public IDSComplexProperty GetProperty(int index)
		{
			return new DSTask(Groups[index]);
		}

		IDSComplexProperty IDSArrayProperty.GetPropertyByName(string Name)
		{
			return Find("Complex", "Name", Name);
		}

		private List<XElement> Groups { get { return m_element.Elements("Complex").ToList(); } }

		private DSTask Find(string element, string attribute, string value)
		{
			XElement found = m_element.Elements(element).FirstOrDefault(
				e => string.Equals((string)e.Attribute(attribute), value, StringComparison.OrdinalIgnoreCase));
			return found == null ? null : new DSTask(found);
		}
	}
}
