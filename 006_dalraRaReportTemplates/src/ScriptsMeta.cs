/*
 * A calculator whose inherited Fields are script fields, with a separate collection of raw fields
 * mapped from other tables and a query over one table plus joins. The query is written after the
 * base content as a "Query" child element and is read back from the first such child. As a
 * dependent element it reports the tables the query uses and, when a table is renamed, rewrites
 * that name in raw field mappings, script text and the query. Marking a referenced field also
 * marks fields in the calculators that the query, its joins and the raw mappings point to.
 */
using dalraRa.Shared;
using dalraRa.ReportingCoreBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace dalraRa.ReportTemplates
{
  [XmlElement("Scripts")]
  public sealed class ScriptsMeta : CalculatorMeta, IDependentMetaElement
  {
    // Fields from CalculatorMeta is a collection of scripts for calculated fields 
    public static readonly MetaProperty RawFieldsProperty;
    public static readonly MetaProperty QueryProperty;

    static ScriptsMeta()
    {
      Type owner = typeof(ScriptsMeta);

      RawFieldsProperty = MetaProperty.Register("RawFields", owner, typeof(FieldCollection), new MetaProperty.Metadata { Options = MetaPropertyOptions.EditorInvisible, Alias = "Copy Fields" });
      QueryProperty = MetaProperty.Register("Query", owner, typeof(ReportDataQuery), new MetaProperty.Metadata { Options = MetaPropertyOptions.MergeSignificant | MetaPropertyOptions.CustomSerialization });
      CalculatorMeta.FieldsProperty.OverrideMetadata(owner, new MetaProperty.Metadata { Alias = "Calculated Fields" });
    }

    /// <summary>
    /// Both properties are set here, so Query and RawFields are never null on a new instance.
    /// </summary>
    public ScriptsMeta()
    {
      Query = new ReportDataQuery();
      RawFields = new FieldCollection(this, RawFieldsProperty);
    }

    public FieldCollection RawFields
    {
      get { return (FieldCollection)GetValue(RawFieldsProperty); }
      private set { SetValue(RawFieldsProperty, value); }
    }

    public ReportDataQuery Query
    {
      get { return (ReportDataQuery)GetValue(QueryProperty); }
      set { SetValue(QueryProperty, value); }
    }

    protected internal override void ReadXml(XmlElement xml, IDictionary<string, Parameter> parameters)
    {
      base.ReadXml(xml, parameters);
      // First throws if the element has no "Query" child.
      var queryElement = xml.ChildNodes.OfType<XmlElement>().First(e => e.Name == "Query");
      Query = FusionQuery.ReadQuery(queryElement);
    }

    protected override void WriteXmlContent(XmlWriter writer)
    {
      base.WriteXmlContent(writer);
        
      writer.WriteStartElement("Query");
      FusionQuery.WriteQueryAttributes(Query, writer);
      FusionQuery.WriteQueryContent(Query, writer);
      writer.WriteEndElement();
    }

    public override object Clone(IDictionary<string, Parameter> parameters)
    {
      var result = (ScriptsMeta)base.Clone(parameters);
      // The copy is built for the clone's RawFieldsProperty and then assigned to the clone, so
      // the clone does not share the field list.
      var fields = new FieldCollection(result, RawFieldsProperty);
      fields.CopyFrom(RawFields, parameters);
      result.RawFields = fields;
      return result;
    }

    #region IDependentMetaElement

    string[] IDependentMetaElement.References
    {
      get 
      {
        // Index 0 holds the main table and the join tables follow in order, e.g. table T with
        // joins J1 and J2 gives [T, J1, J2]; duplicates are kept.
        var result = new string[this.Query.Joins.Count + 1];
        result[0] = Query.Table;
        for (int i = 0, end = Query.Joins.Count; i < end; i++)
          result[i + 1] = Query.Joins[i].Table;

        return result;
      }
    }

    void IDependentMetaElement.UpdateReference(string oldName, string newName)
    {
      // raw fields
      foreach (var field in RawFields)
      {
        // Only mappings whose table equals oldName exactly are rewritten.
        var reference = FieldReference.Parse(field.MapTo);
        if (reference.Table == oldName)
        {
          reference.Table = newName;
          field.MapTo = reference.ToString();
        }
      }

      // script fields
      foreach (ScriptField field in Fields)
      {
        ScriptLanguage language = Utils.ScriptLanguageFromString(field.ScriptLanguage);
        // Each reference matched by the language's regex is parsed and rewritten only when its
        // table is oldName.
        field.Script = (language == ScriptLanguage.Python ? ScriptHelper.UsedFieldsRegexPython : ScriptHelper.UsedFieldsRegexVB).Replace(field.Script, replaceMatch => 
        {
          var reference = FieldReference.Parse(replaceMatch.Groups["name"].Value);
          if (reference.Table == oldName)
          {
            reference.Table = newName;
            // Python references keep their own syntax around the rewritten reference; others are
            // written back in bracket form. Unmatched references keep their original text.
            var name = replaceMatch.Groups["name"];
            // E.g. a match at index 10 whose name group starts at 12 with length 5 keeps match
            // text [0, 2) and from offset 7 on, with the new reference between them.
            return language == ScriptLanguage.Python
              ? replaceMatch.Value.Substring(0, name.Index - replaceMatch.Index) + reference.ToString() + replaceMatch.Value.Substring(name.Index + name.Length - replaceMatch.Index)
              : "[" + reference.ToString() + "]";
          }
          
          return replaceMatch.Value;
        });
      }

      // query
      Query.UpdateTables(table => !string.Equals(table, oldName, StringComparison.Ordinal) ? table : newName);
    }

    #endregion IDependentMetaElement

    /// <summary>
    /// When the base returns false nothing is marked. Otherwise, with mark set, join key fields are
    /// marked in each joined calculator, join target fields in the main table's calculator, and a
    /// raw field's source field in the calculator of the table it maps to.
    /// </summary>
    public override bool FindReferencedFields(string fieldName, bool mark)
    {
      if (!base.FindReferencedFields(fieldName, mark))
        return false;
      
      if (mark)
      {
        CalculatorMeta scripts = Meta.Calculators[this.Query.Table];
        foreach (var join in Query.Joins)
        {
          foreach (var field in join.Key)
            Meta.Calculators[join.Table].FindReferencedFields(field, true);

          foreach (var field in join.To)
            scripts.FindReferencedFields(field, true);
        }

        FieldMeta rawField;
        if (RawFields.TryGetValue(fieldName, out rawField))
        {
          var reference = FieldReference.Parse(rawField.MapTo);
          Meta.Calculators[reference.Table].FindReferencedFields(reference.Name, true);
        }
      }

      return true;
    }

    public override string TypeDisplayName { get { return dalraRa.ReportTemplates.res.localization.IDS_SCRIPTS_DISPLAYNAME; } }
  }
}
