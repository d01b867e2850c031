/*
 * Gives elements value equality: two are equal only when they have the same runtime type and
 * MetaElement.Equals accepts them.
 */
using System;

namespace dalraRa.ReportTemplates
{
  public abstract class ValueElement : MetaElement
  {
    public override bool Equals(object obj)
    {
      if (obj == null)
        return false;

      if (GetType() != obj.GetType())
        return false;

      return MetaElement.Equals(this, obj as ValueElement, null);
    }
    
    public override int GetHashCode()
    {
      return base.GetHashCode();
    }
  }
}
