/*
 * Parses a report XML byte array into a tree of Template.SimpleTag objects. Data.Get reads the
 * bytes with DTDs ignored and no resolver, then picks the Report element. Each constructor walks
 * its element's children and turns each one it recognises into an attribute (putAttribute) or a
 * nested node (addNode). Data and ReportInfo skip children with other names. ReportData turns
 * every child except schema into a TextObjects, whose child elements become attributes.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;

namespace HTMLext.Converters.DataXml {
  public class Data : Template.SimpleTag {
    /// <summary>
    /// These stay null when Report has no such child; with several, the field holds the last one
    /// while each is still added as a node.
    /// </summary>
    public ReportInfo reportInfo;
    public ReportData reportData;

    public Data(XPathNavigator source) : base(source) {
      ReadNode(source);
    }
    private void ReadNode(XPathNavigator source) {
      // Walks a clone, so the navigator given to the base constructor stays where it was.
      source = source.Clone();
      XPathNodeIterator nodeIter = source.SelectChildren(XPathNodeType.Element);
      while ((nodeIter).MoveNext()) {
        XPathNavigator sourceChild = nodeIter.Current;
        string nameChild = sourceChild.LocalName;
        if (nameChild == "ReportInfo") {
          addNode(reportInfo = new ReportInfo(sourceChild));
        } else if (nameChild == "ReportData") {
          addNode(reportData = new ReportData(sourceChild));
        }
      }
    }
    public static Data Get(byte[] report) {
      // DTD declarations are ignored and no resolver is set, so no external entity or file is
      // fetched while parsing.
      XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
      XPathDocument doc = new XPathDocument(XmlReader.Create(new MemoryStream(report), settings));
      return new Data(doc.CreateNavigator().SelectSingleNode("Report"));
    }
  }
  public class ReportData : Template.SimpleTag {
    public ReportData(XPathNavigator source) : base(source) {
      ReadNode(source);
    }
    private void ReadNode(XPathNavigator source) {
      source = source.Clone();
      XPathNodeIterator nodeIter = source.SelectChildren(XPathNodeType.Element);
      while ((nodeIter).MoveNext()) {
        // Children named schema stay plain tags; any other child is flattened by TextObjects into
        // lowercase attribute names.
        if (nodeIter.Current.LocalName == "schema") {
          addNode(new Template.SimpleTag(nodeIter.Current));
        } else {
          addNode(new TextObjects(nodeIter.Current, true));
        }
      }
    }
  }
  public class ReportInfo : Template.SimpleTag {
    private readonly string[] InfoTags = new string[]{
       "ReportOrientation", "ReportType", "ReportTitle", "ReportName", "TemplateName", "DataPath"};
    /// <summary>
    /// Start as empty tags, so these fields are never null when the source lacks TextObjects or
    /// ReportVariables.
    /// </summary>
    public Template.SimpleTag textObjects = new Template.SimpleTag("TextObjects");
    public Template.SimpleTag reportVariables = new Template.SimpleTag("ReportVariable");

    public ReportInfo(XPathNavigator source): base(source) {
      ReadNode(source);
    }
    private void ReadNode(XPathNavigator source) {
      source = source.Clone();
      XPathNodeIterator nodeIter = source.SelectChildren(XPathNodeType.Element);
      while ((nodeIter).MoveNext()) {
        XPathNavigator sourceChild = nodeIter.Current;
        string nameChild = sourceChild.LocalName;
        // The six InfoTags names become attributes holding the element's text rather than child
        // nodes.
        if (Base.UStrings.Contains(InfoTags, nameChild)) {
          putAttribute(nameChild, sourceChild.Value);
        } else if (nameChild == "TextObjects") {
          addNode(textObjects = new TextObjects(sourceChild, true));
        } else if (nameChild == "ReportVariables") {
          addNode(reportVariables = ReadReportVariables(sourceChild));
        }
      }
    }
    /// <summary>
    /// Flattens the children into one ReportVariable tag: &lt;v name='Area' text='North'/&gt; gives
    /// attribute Area=North. A missing name attribute yields an empty string, so that child is
    /// skipped.
    /// </summary>
    private static Template.SimpleTag ReadReportVariables(XPathNavigator source) {
      Template.SimpleTag variable = new Template.SimpleTag("ReportVariable");
      source = source.Clone();
      XPathNodeIterator nodeIter = source.SelectChildren(XPathNodeType.Element);
      while ((nodeIter).MoveNext()) {
        XPathNavigator sourceChild = nodeIter.Current;
        string name = sourceChild.GetAttribute("name", "");
        string text = sourceChild.GetAttribute("text", "");
        if (name.Length != 0) {
          variable.putAttribute(name, text);
        }
      }
      return variable;
    }
  }
  public class TextObjects : Template.SimpleTag {
    public TextObjects(XPathNavigator source, bool lowerCase)
      : base(source) {
      ReadNode(source, lowerCase);
    }
    private void ReadNode(XPathNavigator source, bool lowerCase) {
      source = source.Clone();
      XPathNodeIterator nodeIter = source.SelectChildren(XPathNodeType.Element);
      while ((nodeIter).MoveNext()) {
        XPathNavigator sourceChild = nodeIter.Current;
        string nameChild = sourceChild.LocalName;
        // With lowerCase set, <ReportTitle>Sales</ReportTitle> becomes attribute
        // reporttitle=Sales; the value is the element's whole text content.
        string nameNew = lowerCase ? nameChild.ToLower() : nameChild;
        putAttribute(nameNew, sourceChild.Value);
      }
    }
  }
}
