using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Design;

namespace Teldavex.Controls
{
	/// <summary>
	/// Maps a data row to the value it is grouped by; rows that give equal values end up in the
	/// same group.
	/// </summary>
	public delegate object GroupingDelegate(object Row);

	/// <summary>
	/// Implemented by a control that exposes its grouper so that other code can reach it through
	/// the control.
	/// </summary>
	public interface IDataGridViewGrouperOwner
	{
		DataGridViewGrouper Grouper {get;}
	}


	/// <summary>
	/// Interfejs reprezentujący jeden wiersz w grupie
	/// </summary>
	public interface IGroupRow
	{
		/// <summary>
		/// Indeks wiersza danych grupy
		/// </summary>
		int Index {get;}
		/// <summary>
		/// Wartość grupy
		/// </summary>
		object Value { get; }
		/// <summary>
		/// Liczba elementów w grupie
		/// </summary>
		int Count {get;}
		/// <summary>
		/// Wiersze danych należące do grupy
		/// </summary>
		object[] Rows {get;}
	}
}
