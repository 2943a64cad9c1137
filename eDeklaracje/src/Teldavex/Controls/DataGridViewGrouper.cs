using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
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

	/// <summary>
	/// Grupuje wiersze DataGridView według wartości GroupOn. Na czas grupowania siatka dostaje listę,
	/// w której przed wierszami każdej grupy stoi wiersz grupy (IGroupRow): grupy są uporządkowane
	/// rosnąco według wartości (null na początku), a wiersze w grupie zachowują kolejność źródła.
	/// Wiersz grupy jest rysowany przez całą szerokość ("[-] opis (liczba wierszy)"), a kliknięcie go
	/// zwija lub rozwija grupę. Po usunięciu grupowania siatka wraca do swojego źródła danych.
	/// </summary>
	public class DataGridViewGrouper : Component, IGrouper
	{
		private DataGridView grid;
		private GroupingInfo groupOn;
		private object zrodlo;
		private string zrodloMember = "";
		private IList zrodloLista;
		private GroupedList lista;
		private bool podmiana;
		private readonly List<object> zwiniete = new List<object>();

		public DataGridViewGrouper()
		{
		}

		public DataGridViewGrouper(DataGridView grid)
		{
			DataGridView = grid;
		}

		public event EventHandler PropertiesChanged;
		public event EventHandler GroupingChanged;
		/// <summary>
		/// Raised for each group row drawn; the handler may change e.DisplayValue.
		/// </summary>
		public event EventHandler<GroupDisplayEventArgs> DisplayGroup;

		public DataGridView DataGridView
		{
			get { return grid; }
			set
			{
				if (grid == value) return;
				GroupingInfo grupowanie = groupOn;
				RemoveGrouping();
				if (grid != null)
				{
					grid.DataSourceChanged -= Siatka_DataSourceChanged;
					grid.DataMemberChanged -= Siatka_DataSourceChanged;
					grid.CellPainting -= Siatka_CellPainting;
					grid.RowPostPaint -= Siatka_RowPostPaint;
					grid.CellClick -= Siatka_CellClick;
					grid.CellBeginEdit -= Siatka_CellBeginEdit;
				}
				grid = value;
				if (grid != null)
				{
					grid.DataSourceChanged += Siatka_DataSourceChanged;
					grid.DataMemberChanged += Siatka_DataSourceChanged;
					grid.CellPainting += Siatka_CellPainting;
					grid.RowPostPaint += Siatka_RowPostPaint;
					grid.CellClick += Siatka_CellClick;
					grid.CellBeginEdit += Siatka_CellBeginEdit;
					GroupOn = grupowanie;
				}
				PropertiesChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public GroupingInfo GroupOn
		{
			get { return groupOn; }
			set
			{
				if (groupOn == value) return;
				groupOn = value;
				zwiniete.Clear();
				Przegrupuj();
				GroupingChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public bool IsGrouped { get { return groupOn != null; } }

		/// <summary>
		/// Group by the source property with this name, or by the one bound to the grid column of
		/// this name.
		/// </summary>
		public void SetGroupOn(string col)
		{
			PropertyDescriptor p = GetProperties().FirstOrDefault(x => string.Equals(x.Name, col, StringComparison.OrdinalIgnoreCase));
			if (p == null && grid != null && grid.Columns.Contains(col))
				p = GetProperties().FirstOrDefault(x => x.Name == grid.Columns[col].DataPropertyName);
			if (p == null) throw new ArgumentException("Nie ma właściwości do grupowania: " + col, nameof(col));
			SetGroupOn(p);
		}

		public void SetGroupOn(PropertyDescriptor col)
		{
			GroupOn = col == null ? null : new PropertyGrouper(col);
		}

		public void RemoveGrouping()
		{
			GroupOn = null;
		}

		/// <summary>
		/// The properties of the rows of the grid's own data source.
		/// </summary>
		public IEnumerable<PropertyDescriptor> GetProperties()
		{
			object zr = lista != null ? zrodlo : grid?.DataSource;
			string member = lista != null ? zrodloMember : grid?.DataMember;
			IList l = zr == null ? null : ListBindingHelper.GetList(zr, member) as IList;
			return l == null ? new PropertyDescriptor[0] : ListBindingHelper.GetListItemProperties(l).Cast<PropertyDescriptor>();
		}

		/// <summary>
		/// The group row at this grid row index, or null for a data row.
		/// </summary>
		public IGroupRow GetGroupRow(int rowIndex)
		{
			return lista != null && rowIndex >= 0 && rowIndex < lista.Count ? lista[rowIndex] as IGroupRow : null;
		}

		public bool IsGroupRow(int rowIndex)
		{
			return GetGroupRow(rowIndex) != null;
		}

		/// <summary>
		/// The text shown on a group row: its display value and the number of its rows, e.g. "Gdańsk (2)".
		/// </summary>
		public string GetGroupText(IGroupRow row)
		{
			var e = new GroupDisplayEventArgs(row, groupOn);
			groupOn.SetDisplayValues(e);
			DisplayGroup?.Invoke(this, e);
			return e.DisplayValue + " (" + row.Count + ")";
		}

		/// <summary>
		/// Collapses an expanded group, or expands a collapsed one.
		/// </summary>
		public void ToggleGroup(int rowIndex)
		{
			IGroupRow g = GetGroupRow(rowIndex);
			if (g == null) return;
			object klucz = Klucz(g.Value);
			if (!zwiniete.Remove(klucz)) zwiniete.Add(klucz);
			Buduj();
		}

		private static object Klucz(object wartosc)
		{
			return wartosc ?? DBNull.Value;
		}

		private void Przegrupuj()
		{
			if (grid == null) return;
			if (groupOn == null)
			{
				if (lista != null)
				{
					OdlaczZrodlo();
					lista = null;
					UstawZrodloSiatki(zrodlo, zrodloMember);
					zrodlo = null;
				}
				return;
			}
			if (lista == null)
			{
				zrodlo = grid.DataSource;
				zrodloMember = grid.DataMember;
				lista = new GroupedList();
				PodlaczZrodlo();
				Buduj();
				UstawZrodloSiatki(lista, "");
			}
			else
			{
				Buduj();
			}
		}

		private void PodlaczZrodlo()
		{
			zrodloLista = zrodlo == null ? null : ListBindingHelper.GetList(zrodlo, zrodloMember) as IList;
			var bl = zrodloLista as IBindingList;
			if (bl != null) bl.ListChanged += Zrodlo_ListChanged;
		}

		private void OdlaczZrodlo()
		{
			var bl = zrodloLista as IBindingList;
			if (bl != null) bl.ListChanged -= Zrodlo_ListChanged;
			zrodloLista = null;
		}

		private void UstawZrodloSiatki(object dataSource, string dataMember)
		{
			podmiana = true;
			try
			{
				grid.DataMember = "";
				grid.DataSource = dataSource;
				if (!string.IsNullOrEmpty(dataMember)) grid.DataMember = dataMember;
			}
			finally
			{
				podmiana = false;
			}
		}

		/// <summary>
		/// Fills the grouped list from the source: group rows in ascending order of value, each
		/// followed by its rows unless the group is collapsed.
		/// </summary>
		private void Buduj()
		{
			var grupy = new Dictionary<object, GroupRow>();
			if (zrodloLista != null)
			{
				foreach (object wiersz in zrodloLista)
				{
					object wartosc = groupOn.GetGroupValue(wiersz);
					GroupRow g;
					if (!grupy.TryGetValue(Klucz(wartosc), out g)) grupy[Klucz(wartosc)] = g = new GroupRow(wartosc);
					g.Wiersze.Add(wiersz);
				}
			}
			List<GroupRow> posortowane = grupy.Values.ToList();
			posortowane.Sort((a, b) => Porownaj(a.Value, b.Value));
			PropertyDescriptorCollection props = zrodloLista == null ? new PropertyDescriptorCollection(null) : ListBindingHelper.GetListItemProperties(zrodloLista);
			lista.Wlasciwosci = new PropertyDescriptorCollection(props.Cast<PropertyDescriptor>().Select(p => (PropertyDescriptor)new WlasciwoscWiersza(p)).ToArray());
			lista.RaiseListChangedEvents = false;
			lista.Clear();
			foreach (GroupRow g in posortowane)
			{
				g.Index = lista.Count;
				lista.Add(g);
				if (!zwiniete.Contains(Klucz(g.Value)))
				{
					foreach (object wiersz in g.Wiersze) lista.Add(wiersz);
				}
			}
			lista.RaiseListChangedEvents = true;
			lista.ResetBindings();
		}

		private static int Porownaj(object a, object b)
		{
			if (a == null || b == null) return (a == null ? 0 : 1) - (b == null ? 0 : 1);
			if (a.GetType() == b.GetType() && a is IComparable) return ((IComparable)a).CompareTo(b);
			return string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCulture);
		}

		private void Zrodlo_ListChanged(object sender, ListChangedEventArgs e)
		{
			// A change of a value other than the grouped one only redraws that row.
			if (e.ListChangedType == ListChangedType.ItemChanged && e.PropertyDescriptor != null && !groupOn.IsProperty(e.PropertyDescriptor))
			{
				int i = e.NewIndex >= 0 && e.NewIndex < zrodloLista.Count ? lista.IndexOf(zrodloLista[e.NewIndex]) : -1;
				if (i >= 0) lista.ResetItem(i);
				return;
			}
			Buduj();
		}

		private void Siatka_DataSourceChanged(object sender, EventArgs e)
		{
			if (podmiana) return;
			if (lista != null)
			{
				OdlaczZrodlo();
				zrodlo = grid.DataSource;
				zrodloMember = grid.DataMember;
				PodlaczZrodlo();
				Buduj();
				UstawZrodloSiatki(lista, "");
			}
			PropertiesChanged?.Invoke(this, EventArgs.Empty);
		}

		private void Siatka_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
		{
			if (e.RowIndex < 0 || e.ColumnIndex < 0 || !IsGroupRow(e.RowIndex)) return;
			e.Graphics.FillRectangle(SystemBrushes.ControlLight, e.CellBounds);
			e.Handled = true;
		}

		private void Siatka_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
		{
			IGroupRow g = GetGroupRow(e.RowIndex);
			if (g == null) return;
			int lewo = grid.RowHeadersVisible ? grid.RowHeadersWidth : 0;
			var obszar = new Rectangle(e.RowBounds.Left + lewo + 2, e.RowBounds.Top, e.RowBounds.Width - lewo - 2, e.RowBounds.Height);
			string znak = zwiniete.Contains(Klucz(g.Value)) ? "[+] " : "[-] ";
			using (var czcionka = new Font(grid.Font, FontStyle.Bold))
			{
				TextRenderer.DrawText(e.Graphics, znak + GetGroupText(g), czcionka, obszar, SystemColors.ControlText,
					TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
			}
			e.Graphics.DrawLine(SystemPens.ControlDark, obszar.Left, obszar.Bottom - 1, obszar.Right, obszar.Bottom - 1);
		}

		private void Siatka_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			if (!IsGroupRow(e.RowIndex)) return;
			int wiersz = e.RowIndex;
			// Rebuilding the list inside the grid's own click handling is deferred until it ends.
			if (grid.IsHandleCreated) grid.BeginInvoke(new Action(() => ToggleGroup(wiersz)));
			else ToggleGroup(wiersz);
		}

		private void Siatka_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
		{
			if (IsGroupRow(e.RowIndex)) e.Cancel = true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) DataGridView = null;
			base.Dispose(disposing);
		}

		/// <summary>
		/// One group: its value and its rows; Index is its row in the grid.
		/// </summary>
		private class GroupRow : IGroupRow
		{
			public readonly List<object> Wiersze = new List<object>();

			public GroupRow(object value)
			{
				Value = value;
			}

			public int Index { get; set; }
			public object Value { get; }
			public int Count { get { return Wiersze.Count; } }
			public object[] Rows { get { return Wiersze.ToArray(); } }
		}

		/// <summary>
		/// The list the grid shows while grouped: group rows and source rows, with the source's
		/// columns.
		/// </summary>
		private class GroupedList : BindingList<object>, ITypedList
		{
			public PropertyDescriptorCollection Wlasciwosci = new PropertyDescriptorCollection(null);

			public GroupedList()
			{
				AllowNew = false;
				AllowRemove = false;
			}

			public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
			{
				return Wlasciwosci;
			}

			public string GetListName(PropertyDescriptor[] listAccessors)
			{
				return "";
			}
		}

		/// <summary>
		/// A source property as a column of the grouped list: empty on group rows.
		/// </summary>
		private class WlasciwoscWiersza : PropertyDescriptor
		{
			private readonly PropertyDescriptor wlasciwosc;

			public WlasciwoscWiersza(PropertyDescriptor wlasciwosc) : base(wlasciwosc)
			{
				this.wlasciwosc = wlasciwosc;
			}

			public override Type ComponentType { get { return typeof(object); } }
			public override Type PropertyType { get { return wlasciwosc.PropertyType; } }
			public override bool IsReadOnly { get { return wlasciwosc.IsReadOnly; } }
			public override bool CanResetValue(object component) { return false; }
			public override void ResetValue(object component) { }
			public override bool ShouldSerializeValue(object component) { return false; }

			public override object GetValue(object component)
			{
				return component is GroupRow ? null : wlasciwosc.GetValue(component);
			}

			public override void SetValue(object component, object value)
			{
				if (component is GroupRow) return;
				wlasciwosc.SetValue(component, value);
				OnValueChanged(component, EventArgs.Empty);
			}
		}
	}
}
