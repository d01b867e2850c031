using System;
using System.Linq;

namespace dalraRa.ReportTemplates
{
  /// <summary>
  /// A path element referencing an entry by index.
  /// </summary>
  public class IndexPathElement : ParameterPathElement
  {
    int index;
    Type elementType;

    /// <summary>
    /// Initializes a new instance of the <see cref="IndexPathElement"/> class.
    /// </summary>
    /// <param name="index">The index.</param>
    /// <param name="elementType">Type of the element.</param>
    public IndexPathElement(int index, Type elementType)
    {
      this.index = index;
      this.elementType = elementType;
    }

    /// <summary>
    /// Implements the operator ==.
    /// </summary>
    /// <param name="left">Left value</param>
    /// <param name="right">Right value</param>
    /// <returns>true if left equals right</returns>
    public static bool operator ==(IndexPathElement left, IndexPathElement right)
    {
      // Reference checks first, so that == is never called again from inside itself. The same
      // instance, or null on both sides, counts as equal.
      if (ReferenceEquals(left, right))
        return true;
      if (ReferenceEquals(left, null))
        return false;
      if (ReferenceEquals(right, null))
        return false;
      // Both the position and the element type must match. Two elements at index 2 with different
      // element types are not equal.
      return left.index == right.index && left.elementType == right.elementType;
    }

    /// <summary>
    /// Implements the operator !=.
    /// </summary>
    /// <param name="left">Left value</param>
    /// <param name="right">Right value</param>
    /// <returns>true if left is not equal to right</returns>
    public static bool operator !=(IndexPathElement left, IndexPathElement right)
    {
      return !(left == right);
    }

    /// <summary>
    /// Gets the Type of the element referenced by the path element.
    /// </summary>
    public override Type Type
    {
      get { return elementType; }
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
      // A null or non-IndexPathElement argument casts to null, so Equals returns false for it.
      return this == obj as IndexPathElement;
    }

    /// <summary>
    /// Gets the element referenced by this path element from the specified target.
    /// </summary>
    /// <param name="target">The target.</param>
    /// <returns>Element referenced by this path element</returns>
    public override object Get(object target)
    {
      // The target must be an object array. Any other type throws InvalidCastException, and an
      // index outside its bounds throws IndexOutOfRangeException.
      return ((object[])target)[index];
    }

    /// <summary>
    /// Returns a hash code for this instance.
    /// </summary>
    /// <returns>
    /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
    /// </returns>
    public override int GetHashCode()
    {
      // Built from the same two fields that == compares, so equal elements always give equal hash
      // codes.
      return index.GetHashCode() ^ elementType.GetHashCode();
    }

    /// <summary>
    /// Assign the specified value to the element referenced by this path in the specified target.
    /// </summary>
    /// <param name="target">The target containing the element to assign to.</param>
    /// <param name="value">The value to assign.</param>
    public override void Set(object target, object value)
    {
      ((object[])target)[index] = value;
    }

    /// <summary>
    /// Returns a <see cref="System.String" /> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String" /> that represents this instance.
    /// </returns>
    public override string ToString()
    {
      // Index 2 renders as "[2]". The element type is left out, so unequal elements can print the
      // same text.
      return "[" + index + "]";
    }
    #endregion
  }
}
