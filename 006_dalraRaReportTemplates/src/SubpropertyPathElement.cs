using System;
using System.Linq;

namespace dalraRa.ReportTemplates
{
  /// <summary>
  /// A path element referencing a <see cref="MetaElement"/> subproperty.
  /// </summary>
  public class SubpropertyPathElement : ParameterPathElement
  {
    MetaProperty property;

    /// <summary>
    /// Initializes a new instance of the <see cref="SubpropertyPathElement"/> class.
    /// </summary>
    /// <param name="property">The property.</param>
    public SubpropertyPathElement(MetaProperty property)
    {
      this.property = property;
    }

    /// <summary>
    /// Implements the operator ==.
    /// </summary>
    /// <param name="left">Left value</param>
    /// <param name="right">Right value</param>
    /// <returns>true if left equals right</returns>
    public static bool operator ==(SubpropertyPathElement left, SubpropertyPathElement right)
    {
      // Reference checks first, so that == is never called again from inside itself. Null on both
      // sides counts as equal.
      if (ReferenceEquals(left, right))
        return true;
      if (ReferenceEquals(left, null))
        return false;
      if (ReferenceEquals(right, null))
        return false;
      // Equality depends on the property instance, not its name. Two distinct MetaProperty objects
      // with the same name are not equal.
      return ReferenceEquals(left.property, right.property);
    }

    /// <summary>
    /// Implements the operator !=.
    /// </summary>
    /// <param name="left">Left value</param>
    /// <param name="right">Right value</param>
    /// <returns>true if left does not equal right</returns>
    public static bool operator !=(SubpropertyPathElement left, SubpropertyPathElement right)
    {
      return !(left == right);
    }

    /// <summary>
    /// Gets the Type of the element referenced by the path element.
    /// </summary>
    public override Type Type
    {
      get { return property.Type; }
    }

    #region ParameterPathElement Members

    /// <summary>
    /// Determines whether the specified <see cref="System.Object" /> is equal to this instance.
    /// </summary>
    /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
    /// <returns>
    ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
    /// </returns>
    public override bool Equals(object obj)
    {
      // A null or non-SubpropertyPathElement argument casts to null, so Equals returns false for
      // it.
      return this == obj as SubpropertyPathElement;
    }

    /// <summary>
    /// Gets the element referenced by this path element from the specified target.
    /// </summary>
    /// <param name="target">The target.</param>
    /// <returns>Element referenced by this path element</returns>
    public override object Get(object target)
    {
      // The target must be a MetaElement, or the cast throws InvalidCastException.
      return ((MetaElement)target).GetValue(property);
    }

    /// <summary>
    /// Returns a hash code for this instance.
    /// </summary>
    /// <returns>
    /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
    /// </returns>
    public override int GetHashCode()
    {
      // Equal elements share one property instance, so they always give the same hash code, as ==
      // requires.
      return property.GetHashCode();
    }

    /// <summary>
    /// Assign the specified value to the element referenced by this path in the specified target.
    /// </summary>
    /// <param name="target">The target containing the element to assign to.</param>
    /// <param name="value">The value to assign.</param>
    public override void Set(object target, object value)
    {
      ((MetaElement)target).SetValue(property, value);
    }

    /// <summary>
    /// Returns a <see cref="System.String" /> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String" /> that represents this instance.
    /// </returns>
    public override string ToString()
    {
      // A property named Width renders as ".Width". Only the name is shown, so unequal elements
      // can print the same text.
      return "." + property.Name;
    }
    #endregion
  }
}
