/*
 * Provides a base for parameters tied to a layer parameter by name. The LayerParameter string is
 * exposed to IDependentMetaElement as the element's only reference and is rewritten when that name
 * changes.
 */
namespace dalraRa.ReportTemplates
{
    public abstract class LayerSubParameter<T> : Parameter<T>, IDependentMetaElement, ILayerSubParameter
    {
        #region MetaProperties
        private static readonly MetaProperty LayerParameterProperty;
        #endregion

        #region Static Constructor
        /// <summary>
        /// Each closed type, such as LayerSubParameter&lt;bool&gt; or
        /// LayerSubParameter&lt;FieldParameterValue[]&gt;, runs this once and registers its own
        /// LayerParameter property keyed by that closed owner type.
        /// </summary>
        static LayerSubParameter()
        {
            var type = typeof(LayerSubParameter<T>);
            LayerParameterProperty =
                MetaProperty.Register(
                    "LayerParameter", type, typeof(string),
                    new MetaProperty.Metadata(null, MetaPropertyOptions.MergeSignificant)
                    { CanReferenceParameter = false });
        }
        #endregion

        public string LayerParameter
        {
            get { return (string)GetValue(LayerParameterProperty); }
            set { SetValue(LayerParameterProperty, value); }
        }

        string[] IDependentMetaElement.References
        {
            // Returns a one-element array even when LayerParameter is unset; in that case the
            // single entry is null.
            get { return new string[] { LayerParameter }; }
        }

        void IDependentMetaElement.UpdateReference(string oldName, string newName)
        {
            // Uses ordinal string equality; a name other than oldName is left unchanged.
            if (LayerParameter == oldName)
            {
                LayerParameter = newName;
            }
        }
    }
}
