using System;
using System.ComponentModel;

namespace Teldavex.Controls
{
    public abstract class GroupingInfo
    {
        /// <summary>
        /// Return the unformatted value of a grouping field for a row
        /// </summary>
        /// <param name="Row">The row object</param>
        /// <returns>The unformatted value</returns>
       public abstract object GetGroupValue(Object Row);

       /// <summary>
       /// TRUE if the given property is the property described
       /// </summary>
       /// <param name="p">The property to test</param>
       /// <returns>TRUE if this object grouped by the property passed in.</returns>
        /// <remarks>This is protected against a derived class not overriding this function.</remarks>
       public virtual bool IsProperty(PropertyDescriptor p)
        {
            // Default never matches any property.
            return false;
        }

       /// <summary>
       /// Lets a PropertyDescriptor be passed wherever a GroupingInfo is expected, wrapping it in a
       /// PropertyGrouper.
       /// </summary>
       public static implicit operator GroupingInfo(PropertyDescriptor p)
       {
           return new PropertyGrouper(p);
       }

        /// <summary>
        /// True if this object describes the property with the given name
        /// </summary>
        /// <param name="Name">The name of the property to test</param>
        /// <returns>TRUE if this object grouped by the property passed in.</returns>
       public virtual bool IsProperty(string Name)
        {
            // Matches against ToString(), so a derived class must override ToString for name
            // matching to work; otherwise the type name is compared.
            return Name == this.ToString();
        }

       /// <summary>
       /// Set the DisplayValues in the GroupHeaderEventArgs object
       /// </summary>
       /// <param name="e">The GroupHeaderEventArgs to populate</param>
        public virtual void SetDisplayValues(GroupDisplayEventArgs e)
        {
            object o = e.Value;
            // A null group value shows as "<Null>" instead of throwing.
            e.DisplayValue = (o == null) ? "<Null>" : o.ToString();
        }
    }
}
