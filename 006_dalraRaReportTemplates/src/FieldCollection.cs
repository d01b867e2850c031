/*
 * Holds the fields of one calculator and keeps each field's Collection back-reference in step with
 * membership. Inserting sets it to this collection, removing or clearing resets it to null, and
 * replacing does both. Alias is resolved from the owning property for the owner's runtime type,
 * which is fetched once and cached.
 */
using System;
using System.Collections.Generic;

namespace dalraRa.ReportTemplates
{
    public class FieldCollection : MetaCollection<FieldMeta>
    {
        private Type ownerType;

        public FieldCollection (CalculatorMeta owner, MetaProperty owningProperty)
        {
            Owner = owner;
            OwningProperty = owningProperty;
        }

        public FieldCollection (CalculatorMeta owner, MetaProperty owningProperty, bool categorized) : this (owner,
            owningProperty)
        {
            Categorized = categorized;
        }

        /// <summary>
        /// Only this overload passes a name comparer to the base; the other two use the base
        /// default.
        /// </summary>
        public FieldCollection (CalculatorMeta owner, MetaProperty owningProperty, bool categorized,
            IEqualityComparer<string> nameComparer) : base (nameComparer)
        {
            Owner = owner;
            OwningProperty = owningProperty;
            Categorized = categorized;
        }

        public string Alias
        {
            get { return OwningProperty.GetAlias (OwnerType); }
        }

        public bool Categorized { get; private set; }

        private Type OwnerType
        {
            get
            {
                if (ownerType == null)
                    ownerType = Owner.GetType();
                return ownerType;
            }
        }

        public CalculatorMeta Owner { get; private set; }

        public MetaProperty OwningProperty { get; private set; }

        protected override void ClearItems()
        {
            foreach (FieldMeta field in this)
                field.Collection = null;
            base.ClearItems();
        }

        protected override void InsertItem (int index, FieldMeta item)
        {
            // The back-reference is set after the base insert, so if that insert throws, the item
            // keeps its previous Collection.
            base.InsertItem (index, item);
            item.Collection = this;
        }

        protected override void RemoveItem (int index)
        {
            this[index].Collection = null;
            base.RemoveItem (index);
        }

        protected override void SetItem (int index, FieldMeta item)
        {
            // The outgoing item is detached before it is overwritten.
            this[index].Collection = null;
            base.SetItem (index, item);
            item.Collection = this;
        }
    }
}
