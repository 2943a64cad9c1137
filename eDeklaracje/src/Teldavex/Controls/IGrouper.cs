/*
 * Declares grouping of bound data by a column name or property descriptor, with removal and events
 * for changed properties or grouping.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Teldavex.Controls
{
	/// <summary>
	/// Interfejs obiektu odpowiedzialnego za grupowanie danych
	/// </summary>
	public interface IGrouper
	{
		void SetGroupOn(string col);
		void SetGroupOn(PropertyDescriptor col);
		void RemoveGrouping();
		GroupingInfo GroupOn
		{
			get;
			set;
		}

		event EventHandler PropertiesChanged;
		event EventHandler GroupingChanged;

		/// <summary>
		/// In DataGridViewGrouper this lists the properties of the source rows.
		/// </summary>
		IEnumerable<PropertyDescriptor> GetProperties();
	}
}
