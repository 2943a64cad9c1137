using System;
using System.ComponentModel;

namespace Teldavex.Controls
{
    /// <summary>
    /// Grouping by the value of one property of the rows (e.g. a DataTable column or a class
    /// property); a DBNull value counts as null.
    /// </summary>
    public class PropertyGrouper : GroupingInfo
    {
        private readonly PropertyDescriptor property;

        public PropertyGrouper(PropertyDescriptor property)
        {
            if (property == null) throw new ArgumentNullException(nameof(property));
            this.property = property;
        }

        public PropertyDescriptor Property { get { return property; } }

        public override object GetGroupValue(object Row)
        {
            object value = property.GetValue(Row);
            return value is DBNull ? null : value;
        }

        public override bool IsProperty(PropertyDescriptor p)
        {
            return p != null && p.Name == property.Name;
        }

        /// <summary>
        /// The property's name, so IsProperty(string) matches it by name.
        /// </summary>
        public override string ToString()
        {
            return property.Name;
        }
    }
}
