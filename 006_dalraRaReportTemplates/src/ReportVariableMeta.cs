/*
 * Defines a metadata element, written as a Variable XML element, holding one string Value kept in
 * a registered MetaProperty rather than a field.
 */
using dalraRa.Shared;
using dalraRa.ReportingCoreBase;
using System;
using System.Xml;

namespace dalraRa.ReportTemplates
{
  [XmlElement("Variable")]
  public class ReportVariableMeta : MetaElement
  {
    public ReportVariableMeta()
    {}

    private readonly static MetaProperty ValueProperty;

    static ReportVariableMeta()
    {
      Type owner = typeof(ReportVariableMeta);
      // The static constructor registers the property once for the type, before any instance reads
      // or writes Value.
      ValueProperty = MetaProperty.Register("Value", owner, typeof(string), new MetaProperty.Metadata { Options = MetaPropertyOptions.MergeSignificant });
    }

    public string  Value
    {
      get { return (string)GetValue(ValueProperty); }
      set { SetValue(ValueProperty, value); }
    }
  }
}
