/*
 * Describes a calculator with a workspace type, which defaults to WorkspaceType.FGDB, and a
 * calculated-fields collection. The collection is stored under
 * DemographicMeta.CalculatedFieldsProperty instead of a key registered by this class. Init
 * attaches a new collection both on construction and on Clone.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using dalraRa.Shared;

namespace dalraRa.ReportTemplates
{
  [XmlElement( "Special" )]
  public class SpecialMeta : CalculatorMeta
  {
    #region meta properties

    public static readonly MetaProperty WorkspaceTypeProperty;

    static SpecialMeta()
    {
      var typeMeta = typeof( SpecialMeta );
      // The workspace type cannot reference a parameter and reads FGDB until it is set.
      WorkspaceTypeProperty = MetaProperty.Register( "WorkspaceType", typeMeta, typeof( WorkspaceType ), new MetaProperty.Metadata( WorkspaceType.FGDB ) { CanReferenceParameter = false } );
    }

    #endregion
    #region ctor

    public SpecialMeta()
    {
      Init();
    }

    private void Init()
    {
      CalculatedFields = new FieldCollection( this, DemographicMeta.CalculatedFieldsProperty );
    }

    #endregion //ctor
    #region properties

    public FieldCollection CalculatedFields
    {
      // Both accessors use DemographicMeta's key, so this value lives under the same property as
      // DemographicMeta's calculated fields.
      get { return (FieldCollection)GetValue( DemographicMeta.CalculatedFieldsProperty ); }
      private set { SetValue( DemographicMeta.CalculatedFieldsProperty, value ); }
    }

    public override string TypeDisplayName
    {
      get { return null; }
    }

    public WorkspaceType WorkspaceType
    {
      get { return (WorkspaceType)GetValue( WorkspaceTypeProperty ); }
      set { SetValue( WorkspaceTypeProperty, value ); }
    }
    #endregion
    #region cloning

    public override object Clone( IDictionary<string, Parameter> parameters )
    {
      var clone = (SpecialMeta)base.Clone( parameters );
      // As in the constructor, Init gives the clone its own collection before the original's
      // fields are copied in with the parameter map.
      clone.Init();
      CloneHelper.CopyFrom( clone.CalculatedFields, CalculatedFields, parameters );
      return clone;
    }
    #endregion //clone
  }
}
