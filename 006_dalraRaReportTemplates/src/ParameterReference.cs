/*
 * Represents a reference to a parameter's value, optionally followed by a path of array indexes
 * and sub-properties into that value. Parse builds one from text such as {Fields[0].Alias} against
 * a dictionary of parameters, resolving each step from the previous step's Type. GetValue and
 * SetValue walk the path at run time. ValueChanged forwards changes of the parameter's value
 * property. ICloneableElement.Clone rebinds the same path to a same-named parameter from another
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using dalraRa.ReportingCoreBase;

namespace dalraRa.ReportTemplates
{
    public class ParameterReference : ICloneableElement, IMetaPropertyListener, ICloneable
    {
        private Parameter parameter;
        private ParameterPathElement[] path;
        /// <summary>
        /// Holds subscribers to ValueChanged; the listener on the parameter exists only while this
        /// is non-null.
        /// </summary>
        private EventHandler valueChangedHandler;

        public ParameterReference(Parameter parameter, params ParameterPathElement[] path)
        {
            this.parameter = parameter;
            this.path = path;
        }

        public Parameter Parameter
        {
            get { return parameter; }
            internal set { parameter = value; }
        }

        /// <summary>
        /// The type of what GetValue yields: the last path element's Type, or the parameter's Type
        /// when the path is null or empty.
        /// </summary>
        internal Type ReturnType
        {
            get { return (path == null || path.Length == 0 ? parameter.Type : path[path.Length - 1].Type); }
        }

        /// <summary>
        /// Expects s to carry one enclosing character at each end, such as the braces ToString
        /// writes; Substring drops them without checking which they are. Example:
        /// "{Fields[0].Alias}" becomes "Fields[0].Alias" and splits into "Fields", "0]" and
        /// "Alias". Fields is looked up in parameters, "0]" becomes index 0 into the
        /// FieldParameterValue[] value, and Alias is resolved with FromName against the index
        /// element's Type.
        /// </summary>
        public static ParameterReference Parse(string s, IDictionary<string, Parameter> parameters)
        {
            if (s == null)
            {
                throw new ArgumentNullException("s");
            }

            // separate parameter name and property path
            string[] references = s.Substring(1, s.Length - 2).Split(new[] { '[', '.' }, StringSplitOptions.RemoveEmptyEntries);

            // For example, "{}" or "{.}" leaves no segments.
            if (references.Length == 0)
            {
                throw new FormatException();
            }

            // find parameter
            Parameter parameter = GetParameter(references[0], parameters);

            // get return type of parameter
            Type type = parameter.Type;

            // create path elements
            var pathElements = new ParameterPathElement[references.Length - 1];
            // Each segment is resolved against the type produced by the previous step, starting
            // from the parameter's Type, so a segment that does not fit fails while parsing.
            for (int i = 1; i < references.Length; ++i)
            {
                string str = references[i];
                ParameterPathElement pathElement;
                // Split removed '[', so an index segment arrives as digits followed by ']'.
                if (str[str.Length - 1] == ']') // indexed property
                {
                    // Indexes apply only to array types, and int.Parse below throws
                    // FormatException on a segment that is not a number.
                    if (!type.IsArray)
                    {
                        throw new ArgumentException(String.Format("Type {0} is not an array", type.FullName));
                    }

                    // indexer
                    pathElement = new IndexPathElement(int.Parse(str.Substring(0, str.Length - 1)), type.GetElementType());
                }
                else
                {
                    // get matching property
                    MetaProperty property = MetaProperty.FromName(str, type);
                    // FromName also searches base types, so properties registered on a base of
                    // type are accepted.
                    if (property == null)
                    {
                        throw new InvalidOperationException(
                            String.Format("Property {0} is not registered for type {1}", str, type.FullName));
                    }

                    pathElement = new SubpropertyPathElement(property);
                }

                // save path element
                pathElements[i - 1] = pathElement;

                // get new return type
                type = pathElement.Type;
            }

            return new ParameterReference(parameter, pathElements);
        }

        /// <summary>
        /// Throws InvalidOperationException for an unknown name; both Parse and Clone use this
        /// lookup.
        /// </summary>
        private static Parameter GetParameter(string parameterName, IDictionary<string, Parameter> parameters)
        {
            Parameter parameter;
            if (!parameters.TryGetValue(parameterName, out parameter))
            {
                throw
                    new InvalidOperationException(
                        String.Format(
                            "Cannot reference parameter {0}. Parameter with this name is not defined",
                            parameterName));
            }
            return parameter;
        }

        /// <summary>
        /// Returns false when the parameter has no value, with value left as the parameter's raw
        /// Value. Also returns false when a value before any step is null. A null produced by the
        /// last step still returns true.
        /// </summary>
        internal bool GetValue(out object value)
        {
            value = parameter.Value;
            if (!parameter.HasValue)
                return false;
            if (path != null)
            {
                foreach (ParameterPathElement pathElement in path)
                {
                    if (value == null)
                    {
                        return false;
                    }
                    value = pathElement.Get(value);
                }
            }
            return true;
        }

        /// <summary>
        /// Without a path, this replaces the parameter's Value. Otherwise it walks to the container
        /// of the last step and lets that step's Set write into it. It returns silently when the
        /// parameter's value or any intermediate container is null.
        /// </summary>
        internal void SetValue(object value)
        {
            if (path == null || path.Length == 0)
            {
                parameter.Value = value;
                return;
            }

            object container = parameter.Value;

            if (container == null)
            {
                return;
            }

            int last = path.Length - 1;
            for (int i = 0; i < last; i++)
            {
                container = path[i].Get(container);
                if (container == null)
                {
                    return;
                }
            }
            path[last].Set(container, value);
        }


        public override string ToString()
        {
            if (parameter == null)
            {
                return null;
            }

            var sb = new StringBuilder("{" + parameter.Name);

            if (path != null)
            {
                foreach (ParameterPathElement pathElement in path)
                {
                    sb.Append(pathElement.ToString());
                }
            }

            sb.Append('}');

            return sb.ToString();
        }

        /// <summary>
        /// Equality without a comparer means the same Parameter instance and equal path elements.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as ParameterReference;
            if (other == null) { return false; }

            return Equals(this, other, null);
        }

        /// <summary>
        /// r1 and r2 must be non-null. Different parameter instances still match if
        /// parameterComparer accepts them. A null path equals only a null path, so a null path and
        /// an empty array differ.
        /// </summary>
        public static bool Equals(ParameterReference r1, ParameterReference r2, 
            Func<Parameter, Parameter,bool> parameterComparer)
        {
            if (r1.parameter != r2.parameter )
            {
                if (parameterComparer == null || !parameterComparer(r1.parameter, r2.parameter))
                {
                    return false;
                }
            }

            var p1 = r1.path;
            var p2 = r2.path;

            if (p1 == null && p2 == null)
            {
                return true;
            }

            if (p1 == null || p2 == null)
            {
                return false;
            }

            if (p1.Length != p2.Length)
            {
                return false;
            }

            for (int i = 0; i < p1.Length; i++)
            {
                if (!object.Equals(p1[i], p2[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Combines the parameter's identity hash with the hashes of the path elements, matching
        /// how Equals compares them.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = RuntimeHelpers.GetHashCode(parameter);
            if (path != null)
            {
                hash = hash * 31 + path.Length;
                foreach (ParameterPathElement pathElement in path)
                {
                    hash = hash * 31 + (pathElement == null ? 0 : pathElement.GetHashCode());
                }
            }
            return hash;
        }

        #region ValueChanged event
        /// <summary>
        /// The reference listens on its parameter's value property only while at least one handler
        /// is attached: the first add registers it, and removing the last handler unregisters it.
        /// </summary>
        internal event EventHandler ValueChanged
        {
            add
            {
                if (valueChangedHandler == null)
                {
                    parameter.AddListener(parameter.ValuePropertyImpl, this);
                }

                valueChangedHandler += value;
            }
            remove
            {
                valueChangedHandler -= value;

                if (valueChangedHandler == null)
                {
                    parameter.RemoveListener(parameter.ValuePropertyImpl, this);
                }
            }
        }
        #endregion

        /// <summary>
        /// Fires for any change the parameter reports on its value property, whatever the path, so
        /// handlers are called even when the value at the end of the path is unchanged.
        /// </summary>
        void IMetaPropertyListener.OnPropertyChanged(MetaElement sender, 
            MetaProperty property)
        {
            valueChangedHandler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Rebinds to the parameter of the same name in parameters. That parameter's Type must be
        /// assignable to the current one's, so a string parameter cannot replace a string[]
        /// parameter. The path array is shared with the new reference, not copied.
        /// </summary>
        object ICloneableElement.Clone(IDictionary<string, Parameter> parameters)
        {
            var parameter = GetParameter(this.parameter.Name, parameters);
            if (!this.parameter.Type.IsAssignableFrom(parameter.Type))
            {
                throw new ArgumentException(
                    String.Format("Cannot update parameter reference {0}. " +
                    "Type {1} is not assignable from type {2}.",
                    this.parameter.Name,
                    this.parameter.Type.FullName,
                    parameter.Type.FullName));
            }

            return new ParameterReference(parameter, path);
        }

        /// <summary>
        /// Returns this same instance, not a copy.
        /// </summary>
        object ICloneable.Clone()
        {
            return this;
        }
    }

    /// <summary>
    /// One step of a reference path. Get reads the step from its container, Set writes it, and Type
    /// is what the step yields, which Parse uses to resolve the next segment.
    /// </summary>
    public abstract class ParameterPathElement
    {
        public abstract object Get(object target);
        public abstract void Set(object target, object value);
        public abstract Type Type { get; }
    }
}
