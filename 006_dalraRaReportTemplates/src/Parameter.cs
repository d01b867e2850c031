/*
 * Parameters are meta elements with an alias, an optional flag, a visibility and one typed Value
 * property. The non-generic Parameter reaches the value through the abstract ValuePropertyImpl,
 * which Parameter<T> returns as its own ValueProperty. Type, Value and HasValue therefore work
 * without knowing T.
 */
using System;
using dalraRa.ReportingCoreBase;
using dalraRa.Shared;

namespace dalraRa.ReportTemplates
{
    public abstract class Parameter : MetaElement
    {
        #region MetaProperties
        public static readonly MetaProperty AliasProperty;
        public static readonly MetaProperty IsOptionalProperty;
        public static readonly MetaProperty VisibilityProperty;
        #endregion

        #region Static constructor
        static Parameter()
        {
            var thisType = typeof(Parameter);
            // These three are registered on Parameter itself, so every parameter subclass shares
            // them and FromName finds them from any parameter type.
            AliasProperty =
                MetaProperty.Register(
                    "Alias", thisType, 
                    typeof(string),
                    new MetaProperty.Metadata() { CanReferenceParameter = false });

            IsOptionalProperty = 
                MetaProperty.Register(
                    "IsOptional", thisType,
                    typeof (bool),
                    new MetaProperty.Metadata(Boxes.False) { CanReferenceParameter = false });
            VisibilityProperty =
                MetaProperty.Register(
                    "Visibility", thisType,
                    typeof(ParameterVisibility),
                    new MetaProperty.Metadata(ParameterVisibility.Visible) { CanReferenceParameter = false });
        }
        #endregion

        /// <summary>
        /// Falls back to Name when Alias is null or empty; for example, a parameter with Alias ""
        /// prints its Name.
        /// </summary>
        public override string ToString()
        {
            if (String.IsNullOrEmpty(Alias))
            {
                return Name;
            }
            return Alias;
        }

        /// <summary>
        /// Parameter&lt;T&gt; returns its ValueProperty here.
        /// </summary>
        internal abstract MetaProperty ValuePropertyImpl { get; }

        public string Alias
        {
            get { return (string)GetValue(AliasProperty); }
            set { SetValue(AliasProperty, value); }
        }

        public bool HasValue { get { return base.HasValue(ValuePropertyImpl); } }

        public bool IsOptional
        {
            get { return (bool)GetValue(IsOptionalProperty); }
            set { SetValue(IsOptionalProperty, value); }
        }

        /// <summary>
        /// The declared value type, e.g. string[] for StringsParameter. ParameterReference uses it
        /// to resolve paths and to check clones.
        /// </summary>
        public Type Type { get { return ValuePropertyImpl.Type; } }

        public object Value
        {
            get { return GetValue(ValuePropertyImpl); }
            set { SetValue(ValuePropertyImpl, value); }
        }

        public ParameterVisibility Visibility
        {
            get { return (ParameterVisibility)GetValue(VisibilityProperty); }
            set { SetValue(VisibilityProperty, value); }
        }
    }

    public abstract class Parameter<T> : Parameter
    {
        #region MetaProperties
        public static readonly MetaProperty ValueProperty;
        #endregion

        #region Static constructor
        /// <summary>
        /// Runs once per closed type, so Parameter&lt;bool&gt; and Parameter&lt;string&gt; each
        /// register their own Value property. The default(T) default is false for bool and null for
        /// reference types, and CheckValue accepts both.
        /// </summary>
        static Parameter()
        {
            ValueProperty =
                MetaProperty.Register(
                    "Value", typeof(Parameter<T>),
                    typeof(T),
                    new MetaProperty.Metadata(default(T)) {
                        Alias = "Default Value",
                        CanReferenceParameter = false
                    });
        }
        #endregion

        internal override MetaProperty ValuePropertyImpl {  get { return ValueProperty; } }

        /// <summary>
        /// Hides the untyped base Value with a cast of the same stored value.
        /// </summary>
        public new T Value
        {
            get
            {
                return (T)base.Value;
            }
            set
            {
                base.Value = value;
            }
        }

    }

}
