/*
 * Extends BindingList with bulk adding, property-based searching and sorting for data binding.
 * Sorting copies the items, orders the copy with the nested comparer, writes them back, records
 * the property and direction, then resets bindings; IsSortedCore and the sort getters read those
 * recorded fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace eDeklaracje.Common {
    public class BindingListEx<T> : BindingList<T>, System.Collections.Generic.IEnumerable<T> {

        /// <summary>
        /// Adds items one by one through Add, so each one raises its own change notification.
        /// </summary>
        public void AddRange(IEnumerable<T> collectionToAdd)
        {
            foreach (T toAdd in collectionToAdd)
            {
                base.Add(toAdd);
            }
        }

        protected override bool SupportsSortingCore {
            get { return true; }
        }

        protected override bool IsSortedCore {
            get { return SortPropertyCore != null; }
        }

        protected override ListSortDirection SortDirectionCore {
            get { return sortDir; }
        }

        protected override PropertyDescriptor SortPropertyCore {
            get { return sort; }
        }

        protected override bool SupportsSearchingCore {
            get { return true; }
        }

        /// <summary>
        /// Linear scan returning the first index whose property value equals key, or -1;
        /// object.Equals lets a null key match a null value.
        /// </summary>
        protected override int FindCore(PropertyDescriptor prop, object key) {
            for (int i = 0; i < this.Count; i++) {
                T item = this.Items[i];
                object value = prop.GetValue(item);
                if (object.Equals(value, key)) {
                    return i;
                }
            }
            return -1;
        }

        protected override void ApplySortCore(
            PropertyDescriptor prop, ListSortDirection direction) {
            List<T> items = new List<T>(this.Items);
            items.Sort(new PropertyComparer<T>(prop, direction));
            // Writing through Items skips per-item notifications; the single ResetBindings call
            // afterward tells bound controls to refresh everything.
            this.Items.Clear();
            foreach (T item in items) {
                this.Items.Add(item);
            }
            sort = prop;
            sortDir = direction;
            ResetBindings();
        }

        protected ListSortDirection sortDir =
           ListSortDirection.Ascending;
        protected PropertyDescriptor sort = null;

        class PropertyComparer<V> : System.Collections.Generic.IComparer<V> {
            private PropertyDescriptor propDesc;
            private System.Collections.Comparer comparer;
            private int modifier = 1;

            public PropertyComparer(PropertyDescriptor propertyDesc,
                     ListSortDirection direction) {
                propDesc = propertyDesc;
                comparer = System.Collections.Comparer.Default;
                switch (direction) {
                    case ListSortDirection.Ascending:
                        modifier = 1;
                        break;
                    case ListSortDirection.Descending:
                        modifier = -1;
                        break;
                }
            }

            /// <summary>
            /// Comparer.Default treats null as smaller than any value; a modifier of -1 flips the
            /// sign, so values 3 and 5 give -1 ascending but 1 descending, placing 5 first.
            /// </summary>
            public int Compare(V x, V y) { 
                return modifier * comparer.Compare(
                    propDesc.GetValue(x), propDesc.GetValue(y));
            }
        }
    }
}
