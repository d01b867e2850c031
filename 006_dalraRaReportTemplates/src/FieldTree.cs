/*
 * Exposes the fields of report calculators as one flat, filterable sequence that bound views can
 * watch for changes. In single-table mode it concatenates a fixed list of field collections taken
 * from one calculator. In multiple-table mode it walks the tables of a named query and yields the
 * field groups of each table's calculator. In single-table mode it re-raises the child
 * collections' change events with indices shifted into the flattened sequence. Changing the filter
 * announces a full reset.
 */
using dalraRa.ReportingCoreBase;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;

namespace dalraRa.ReportTemplates
{
    public class FieldTree : IEnumerable<FieldMeta>, IWeakEventListener, INotifyCollectionChanged
    {
        /// <summary>
        /// Multiple-table mode registers no change listeners, so its only notifications come from
        /// Filter changes; First throws if no query has the given name.
        /// </summary>
        public FieldTree(ReportTemplateEx reportTemplate, string queryName)
        {
            mode = Mode.MultipleTables;
            calculators = reportTemplate.Meta.Calculators;
            query = reportTemplate.Queries.First(q => q.Name == queryName);
        }

        /// <summary>
        /// The groups are stored in argument order, which fixes their order in the flattened
        /// sequence; each property value must be a FieldCollection or the cast throws.
        /// </summary>
        public FieldTree(CalculatorMeta calculator, params MetaProperty[] properties)
        {
            mode = Mode.SingleTable;
            this.calculator = calculator;
            this.groups = new FieldCollection[properties.Length];
            for (int i = 0; i < properties.Length; i++)
            {
                this.groups[i] = (FieldCollection)calculator.GetValue(properties[i]);
                CollectionChangedEventManager.AddListener(this.groups[i], this);
            }
        }

        /// <summary>
        /// Returns null for a null field, otherwise the explicit alias, or the table-and-name
        /// reference text when the alias is null or empty.
        /// </summary>
        public static string GetAlias(FieldMeta field)
        {
            if (field == null)
                return null;
            var result = field.Alias;
            if (!string.IsNullOrEmpty(result))
                return result;
            return new FieldReference(field.Table, field.Name).ToString();
        }

        private Mode mode;

        /// <summary>
        /// Assigning the same delegate again raises nothing; a different one raises Reset because
        /// any item may appear or disappear.
        /// </summary>
        public System.Predicate<FieldMeta> Filter
        {
            get { return this.filter; }
            set
            {
                if (this.filter == value)
                    return;
                this.filter = value;
                if (CollectionChanged != null)
                    CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }
        private System.Predicate<FieldMeta> filter;

        private MetaCollection<CalculatorMeta> calculators;
        private ReportDataQuery query;
        private CalculatorMeta calculator;
        private FieldCollection[] groups;

        /// <summary>
        /// The iterator is lazy, so groups, query tables and the filter are read when enumeration
        /// runs, not when it is created.
        /// </summary>
        public IEnumerator<FieldMeta> GetEnumerator()
        {
            switch (this.mode)
            {
                case Mode.SingleTable:
                    foreach (var list in groups)
                    {
                        foreach (var field in list)
                        {
                            if (filter == null || filter(field))
                                yield return field;
                        }
                    }
                    break;
                case Mode.MultipleTables:
                    foreach (var table in query.GetTables())
                    {
                        CalculatorMeta list;
                        if (calculators.TryGetValue(table, out list))
                        {
                            var type = list.GetType();
                            // Groups follow the order their owning properties declare for the
                            // calculator's runtime type, not their stored order.
                            foreach (var group in list.FieldGroups.OrderBy(g => g.OwningProperty.GetOrder(type)))
                            {
                                foreach (var field in group)
                                {
                                    if (filter == null || filter(field))
                                        yield return field;
                                }
                            }
                        }
                    }
                    break;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Returns false only for events not delivered by CollectionChangedEventManager; events are
        /// still reported as handled when nobody is subscribed.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs _e)
        {
            if (managerType != typeof(CollectionChangedEventManager))
                return false;
            if (CollectionChanged == null)
                return true;
            var e = (NotifyCollectionChangedEventArgs)(object)_e;
            // Offset is the total count of groups before the sender, e.g. with groups of 3 and 5
            // items, an add at index 2 of the second becomes index 5.
            int offset = 0;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Move:
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Replace:
                    foreach (var array in groups)
                    {
                        if (array == sender)
                            break;
                        offset += array.Count;
                    }
                    break;
            }
            NotifyCollectionChangedEventArgs e2;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    e2 = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, e.NewItems, e.NewStartingIndex + offset);
                    break;
                case NotifyCollectionChangedAction.Move:
                    e2 = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, e.NewItems, e.NewStartingIndex + offset, e.OldStartingIndex + offset);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    e2 = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, e.OldItems, e.OldStartingIndex + offset);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    e2 = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, e.NewItems, e.OldItems, e.OldStartingIndex + offset);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    e2 = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
                    break;
                // Any other action is reported as handled without raising an event.
                default:
                    return true;
            }
            CollectionChanged(this, e2);
            return true;
        }

        private enum Mode
        {
            SingleTable = 0,
            MultipleTables = 1,
        }
    }
}
