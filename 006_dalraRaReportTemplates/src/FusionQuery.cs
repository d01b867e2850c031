/*
 * Keeps a ReportDataQuery inside a metadata element and converts it to and from the XML shape of a
 * report.xml query. ReadXml fills Query through ReadQuery and copies the query's name to the
 * element. The write overrides add the query attributes after the base attributes, and the sort
 * and join elements after the base content. ReadQuery, WriteQueryAttributes and WriteQueryContent
 * are public and static, so the same format can be read or written for a query that is not wrapped
 * in this element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using dalraRa.ReportingCoreBase;

namespace dalraRa.ReportTemplates
{
    /// <summary>
    /// A data query kept in the metadata. Its XML has the shape of a report.xml query: the
    /// attributes name, table, groupBy and max, then a sort element with field children and a
    /// join element per join.
    /// </summary>
    [XmlElement("Query")]
    public class FusionQuery : MetaElement
    {
        static FusionQuery()
        {
            // The name is the query's own and is written with the query attributes.
            NameProperty.OverrideMetadata(typeof(FusionQuery), new MetaProperty.Metadata { Options = MetaPropertyOptions.CustomSerialization });
        }

        public FusionQuery()
        {
            // Starts with an empty query, so the write and clone paths have a Query to work on
            // before any XML is read.
            Query = new ReportDataQuery();
        }

        public ReportDataQuery Query { get; set; }

        public override object Clone(IDictionary<string, Parameter> parameters)
        {
            var clone = (FusionQuery)base.Clone(parameters);
            // Replaces the Query the base clone carries with Query.Clone(), so the clone does not
            // hold the same ReportDataQuery reference as the original.
            clone.Query = Query.Clone();
            return clone;
        }

        protected internal override void ReadXml(XmlElement xml, IDictionary<string, Parameter> parameters)
        {
            base.ReadXml(xml, parameters);
            Query = ReadQuery(xml);
            // The element's name follows the query's name. Without a name attribute, Query.Name
            // stays as a new ReportDataQuery has it.
            Name = Query.Name;
        }

        protected override void WriteXmlAttributes(XmlWriter writer)
        {
            base.WriteXmlAttributes(writer);
            WriteQueryAttributes(Query, writer);
        }

        protected override void WriteXmlContent(XmlWriter writer)
        {
            base.WriteXmlContent(writer);
            WriteQueryContent(Query, writer);
        }

        /// <summary>
        /// Reads a query from the attributes and children of the element. A missing max gives no
        /// row limit.
        /// </summary>
        public static ReportDataQuery ReadQuery(XmlElement xml)
        {
            var query = new ReportDataQuery();
            if (xml.HasAttribute("name"))
                query.Name = xml.GetAttribute("name");
            if (xml.HasAttribute("table"))
                query.Table = xml.GetAttribute("table");
            // GetAttribute gives an empty string for a missing groupBy, which SplitArray turns
            // into no fields. Empty entries are dropped too, so "a,,b" gives the fields a and b.
            foreach (var field in SplitArray(xml.GetAttribute("groupBy")))
                query.GroupBy.Add(FieldReference.Parse(field));
            if (xml.HasAttribute("max"))
                query.MaxRowCount = XmlConvert.ToInt32(xml.GetAttribute("max"));

            foreach (XmlElement child in xml.ChildNodes.OfType<XmlElement>())
            {
                // Children other than sort and join are skipped.
                switch (child.Name)
                {
                    case "sort":
                        foreach (XmlElement field in child.ChildNodes.OfType<XmlElement>().Where(e => e.Name == "field"))
                        {
                            // Only "descending", in any letter case, gives Descending. Any other
                            // value, or no order attribute, gives Ascending. A SortOrder.None
                            // written by WriteQueryContent as "None" therefore reads back as
                            // Ascending.
                            query.Sortings.Add(new Sorting
                            {
                                Field = FieldReference.Parse(field.GetAttribute("name")),
                                Order = string.Equals(field.GetAttribute("order"), "descending", StringComparison.OrdinalIgnoreCase)
                                    ? SortOrder.Descending : SortOrder.Ascending,
                                DataType = field.HasAttribute("data-type") ? field.GetAttribute("data-type") : null
                            });
                        }
                        break;
                    case "join":
                        // A join without table, key or to attributes reads as an empty table name
                        // and empty lists, because GetAttribute returns an empty string for them.
                        var join = new DataJoin { Table = child.GetAttribute("table") };
                        join.Key.AddRange(SplitArray(child.GetAttribute("key")));
                        join.To.AddRange(SplitArray(child.GetAttribute("to")));
                        query.Joins.Add(join);
                        break;
                }
            }
            return query;
        }

        public static void WriteQueryAttributes(ReportDataQuery query, XmlWriter writer)
        {
            if (query.Name != null)
                writer.WriteAttributeString("name", query.Name);
            if (query.Table != null)
                writer.WriteAttributeString("table", query.Table);
            if (query.GroupBy.Count > 0)
                writer.WriteAttributeString("groupBy", string.Join(",", query.GroupBy.Select(f => f.ToString())));
            // A negative MaxRowCount writes no max attribute, so ReadQuery leaves the limit as a
            // new query has it. A limit of 0 is written as max="0".
            if (query.MaxRowCount >= 0)
                writer.WriteAttributeString("max", XmlConvert.ToString(query.MaxRowCount));
        }

        public static void WriteQueryContent(ReportDataQuery query, XmlWriter writer)
        {
            // The sort element is written only when there is a sorting, so an empty list writes
            // nothing and reads back empty.
            if (query.Sortings.Count > 0)
            {
                writer.WriteStartElement("sort");
                foreach (var sorting in query.Sortings)
                {
                    writer.WriteStartElement("field");
                    writer.WriteAttributeString("name", sorting.Field.ToString());
                    writer.WriteAttributeString("order", sorting.Order.ToString());
                    if (sorting.DataType != null)
                        writer.WriteAttributeString("data-type", sorting.DataType);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }

            foreach (var join in query.Joins)
            {
                writer.WriteStartElement("join");
                writer.WriteAttributeString("table", join.Table);
                // Key and To are written comma-joined, the form SplitArray splits again on read.
                // For example, a key of a and b becomes key="a,b".
                writer.WriteAttributeString("key", string.Join(",", join.Key));
                writer.WriteAttributeString("to", string.Join(",", join.To));
                writer.WriteEndElement();
            }
        }

        private static string[] SplitArray(string value)
        {
            return value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
