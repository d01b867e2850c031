/*
 * Writes the first table of the report data as an indented XML document, with one element per data
 * row, named after the table, and each field as an attribute. A layout file, when present, selects
 * and orders the fields: "take" entries map a column to a given attribute name, and "takeset"
 * entries match columns by pattern and take their attribute names from the first row. Row 0
 * therefore acts as a header row and is never written as data.
 */
using HTMLext.Converters.XParser;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using dalraRa.ReportingCoreBase;


namespace dalraRa.ReportingCore
{

    class WriterToPrettyXml : RawDataWriter
    {
        private FileSource prettyXml;
        public WriterToPrettyXml(FileSource prettyXml) { this.prettyXml = prettyXml; }

        public override void Write()
        {
            CultureInfo cio = Data.Culture ?? CultureInfo.InvariantCulture;
            ReportDataTable table = Data.Tables.Values.First();
            //
            // I want to pull the column definitions off the prettyXml so the columns appear in a proper order
            //
            List<Tuple<string /*fieldName*/, string /*xmlAttName*/>> layoutXmlFields = null;
            // With no layout file, layoutXmlFields stays null and every column is written under
            // its own name, in table order.
            if (prettyXml != null && prettyXml.Directory.Contains(prettyXml.FileName))
            {
                layoutXmlFields = new List<Tuple<string,string>>();
                // Tracks columns already chosen, so when several entries select the same column
                // only the first one counts.
                HashSet<string> taken = new HashSet<string>();
                XmlDocument doc = new XmlDocument();
                // Clearing the resolver stops the loader from fetching external entities or DTDs
                // that the layout file refers to.
                doc.XmlResolver = null;
                doc.Load(prettyXml.Directory.OpenRead(prettyXml.FileName));
                foreach (XmlElement xel in doc.DocumentElement.ChildNodes.OfType<XmlElement>())
                    switch (xel.Name)
                    {
                        case "take":
                            string name = xel.GetAttribute("name");
                            // Names missing from the table are skipped without error.
                            if (!table.Columns.Contains(name) || taken.Contains(name))
                                continue;
                            layoutXmlFields.Add(Tuple.Create(name, xel.GetAttribute("value")));
                            taken.Add(name);
                            continue;
                        case "takeset":
                            // Each "$" becomes "\d+", so "Val$" matches "Val1" and "Val12". The
                            // match is unanchored, so "XVal3" also matches.
                            string patt = xel.GetAttribute("name").Replace("$", "\\d+");
                            ReportDataRow rdr = table.Rows[0];
                            for (int ci = 0; ci < table.Columns.Count; ++ci)
                            {
                                string fn = table.Columns[ci].Name;
                                if (taken.Contains(fn) || !Regex.IsMatch(fn, patt))
                                    continue;
                                string xa = Convert.ToString(rdr.GetValue(fn), cio);
                                // If the header value cannot serve as an attribute name, the
                                // column name is used.
                                if (UtilitiesX.InvalidAttName(xa))
                                    xa = fn;
                                layoutXmlFields.Add(Tuple.Create(fn, xa));
                                taken.Add(fn);
                            }
                            continue;
                    }                
            }
            XmlWriterSettings xws = new XmlWriterSettings();
            // Disposing the writer also closes the stream from OpenOutput.
            xws.CloseOutput = true;
            xws.Indent = true;
            using (XmlWriter xw = XmlWriter.Create(OpenOutput(), xws))
            {
                xw.WriteStartElement("ReportData");
                string rowName = table.Name;
                foreach (var row in table.Rows.Skip(1))
                {
                    xw.WriteStartElement(rowName);
                    IEnumerable<Tuple<string, string>> fieldsToEmit;
                    if (layoutXmlFields == null)
                        fieldsToEmit = table.Columns.Select(c => Tuple.Create(c.Name, c.Name));
                    else
                        fieldsToEmit = layoutXmlFields;
                    foreach (var cv in fieldsToEmit)
                        xw.WriteAttributeString(cv.Item2, Convert.ToString(row.GetValue(cv.Item1), cio));
                    xw.WriteEndElement();
                }
                xw.WriteEndElement();
            }
        }
    }
}
