/*
 * Describes a feature-service calculator for report templates as registered meta properties: a
 * URL, a boundaries layer reference and a calculated-fields collection. The base Fields property
 * is relabelled for this type. Every accessor reads and writes through GetValue and SetValue
 * instead of backing fields. The constructor and Clone both call Init, so each instance holds a
 * calculated-fields collection bound to itself.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using dalraRa.Shared;

namespace dalraRa.ReportTemplates
{
  [XmlElement( "FeatureService" )]
  public sealed class FeatureServiceMeta : CalculatorMeta, ICalculatedFields
  {
    #region MetaProperties
    public static readonly MetaProperty CalculatedFieldsProperty;
    public static readonly MetaProperty AddDerivativeVariablesProperty;
    public static readonly MetaProperty URLProperty;
    public static readonly MetaProperty BoundariesProperty;

    static FeatureServiceMeta()
    {
      var typeMeta = typeof( FeatureServiceMeta );
      // EditorInvisible keeps the calculated fields out of the property editor.
      CalculatedFieldsProperty = MetaProperty.Register( "CalculatedFields", typeMeta, typeof( FieldCollection ),
        new MetaProperty.Metadata { Order = 2, Alias = "Calculated Fields", Options = MetaPropertyOptions.EditorInvisible } );
      URLProperty = MetaProperty.Register( "url", typeMeta, typeof( string ),
          new MetaProperty.Metadata { Order = -1, CanReferenceParameter = false } );
      // Only this type's metadata for the inherited Fields property changes, giving it a new
      // alias; the property key stays the same.
      FieldsProperty.OverrideMetadata( typeMeta, new MetaProperty.Metadata { Alias = "Feature Service Variables" } );
      // The default value is null, so Boundaries reads null until a layer reference is assigned.
      BoundariesProperty = MetaProperty.Register( "Boundaries", typeMeta, typeof( ILayerReference ),
          new MetaProperty.Metadata( (object)null ) );
    }

    #endregion
    #region ctor

    public FeatureServiceMeta()
    {
      Init();
    }

    private void Init()
    {
      CalculatedFields = new FieldCollection( this, CalculatedFieldsProperty );
    }

    #endregion
    #region properties

    public string URL
    {
      get { return (string)GetValue( URLProperty ); }
      set { SetValue( URLProperty, value ); }
    }

    /// <summary>
    /// Gets or sets the calculated fields.
    /// </summary>
    /// <value>The calculated fields.</value>
    public FieldCollection CalculatedFields
    {
      get { return (FieldCollection)GetValue( CalculatedFieldsProperty ); }
      private set { SetValue( CalculatedFieldsProperty, value ); }
    }

    public ILayerReference Boundaries
    {
      get { return (ILayerReference)GetValue( BoundariesProperty ); }
      set { SetValue( BoundariesProperty, value ); }
    }

    public override string TypeDisplayName
    {
      get { return "Data Collections Calculator"; }
    }

    #endregion
    #region cloning

    public override object Clone( IDictionary<string, Parameter> parameters )
    {
      var clone = (FeatureServiceMeta)base.Clone( parameters );
      // Init replaces whatever calculated-fields value base.Clone left on the clone with a new
      // collection bound to the clone. CopyFrom then fills it from this instance's collection
      // using the parameter map.
      clone.Init();
      CloneHelper.CopyFrom( clone.CalculatedFields, CalculatedFields, parameters );
      return clone;
    }

    #endregion
    #region methods

    /// <summary>
    /// The supported set comes from CreateFieldCollection rather than from the connection.
    /// </summary>
    protected override FieldCollection GetAllSupportedFields( ReportEditorConnection connection )
    {
      return CreateFieldCollection();
    }

    protected override FieldCollection CreateFieldCollection()
    {
      // Field names in this collection are compared with OrdinalIgnoreCase, so "Pop" and "POP"
      // match.
      return new FieldCollection( this, FieldsProperty, true, StringComparer.OrdinalIgnoreCase ); ;
    }
    #endregion
  }
}
