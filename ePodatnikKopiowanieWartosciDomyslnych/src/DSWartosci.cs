/*
 * Defines a DataSet with four typed tables: Deklaracje, PolaZrodlo, PolaCel and Wartosci. Each
 * table class fixes its column names at construction and, through the shared Table<TRow> base,
 * makes the DataTable create rows of its own row class, so the Add...Row methods can cast what
 * Rows.Add returns and the row classes read their cells through typed properties. Rows.Add
 * receives values in column order, so each column list and the matching Add...Row parameter order
 * must stay in step.
 */
using System;
using System.Data;

namespace ePodatnikKopiowanieWartosciDomyslnych
{
    /// <summary>
    /// Typed data set of the main window: the form types to choose from, the fields of the source
    /// and target form types and the field mapping to copy by.
    /// </summary>
    public class DSWartosci : DataSet
    {
        public DSWartosci()
        {
            // Property initializers run before this body, so the four table instances already
            // exist; adding them attaches each table to this DataSet.
            Tables.Add(Deklaracje);
            Tables.Add(PolaZrodlo);
            Tables.Add(PolaCel);
            Tables.Add(Wartosci);
        }

        public DeklaracjeDataTable Deklaracje { get; } = new DeklaracjeDataTable();
        public PolaZrodloDataTable PolaZrodlo { get; } = new PolaZrodloDataTable();
        public PolaCelDataTable PolaCel { get; } = new PolaCelDataTable();
        public WartosciDataTable Wartosci { get; } = new WartosciDataTable();

        /// <summary>
        /// A table whose rows are of the given row type.
        /// </summary>
        public abstract class Table<TRow> : TypedTableBase<TRow> where TRow : DataRow
        {
            /// <summary>
            /// A factory supplied by each subclass, called whenever the DataTable builds a new row.
            /// </summary>
            private readonly Func<DataRowBuilder, TRow> newRow;

            protected Table(string name, Func<DataRowBuilder, TRow> newRow, params string[] columns)
            {
                TableName = name;
                this.newRow = newRow;
                // Columns added by name alone are of type string.
                foreach (string column in columns)
                    Columns.Add(column);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return newRow(builder);
            }

            protected override Type GetRowType()
            {
                // Reports the row class to the DataTable so that it matches the rows made by
                // newRow.
                return typeof(TRow);
            }
        }

        public class DeklaracjeDataTable : Table<DeklaracjeRow>
        {
            /// <summary>
            /// Typ comes from the base constructor and Wersja and Opis follow, giving the order
            /// Typ, Wersja, Opis that AddDeklaracjeRow relies on.
            /// </summary>
            public DeklaracjeDataTable() : base("Deklaracje", b => new DeklaracjeRow(b), "Typ")
            {
                Columns.Add("Wersja", typeof(int));
                Columns.Add("Opis");
            }

            public DeklaracjeRow AddDeklaracjeRow(string Typ, int Wersja, string Opis)
            {
                // Rows.Add builds the row through NewRowFromBuilder, so the cast holds; example:
                // AddDeklaracjeRow(t, 2, o) fills Typ with t, Wersja with 2 and Opis with o.
                return (DeklaracjeRow)Rows.Add(Typ, Wersja, Opis);
            }
        }

        /// <summary>
        /// PolaZrodlo and PolaCel have the same columns and share PoleRow as their row class; only
        /// the table name differs.
        /// </summary>
        public class PolaZrodloDataTable : Table<PoleRow>
        {
            public PolaZrodloDataTable() : base("PolaZrodlo", b => new PoleRow(b), "PoleNumer", "PoleOpis")
            {
            }

            public PoleRow AddPolaZrodloRow(string PoleNumer, string PoleOpis)
            {
                return (PoleRow)Rows.Add(PoleNumer, PoleOpis);
            }
        }

        public class PolaCelDataTable : Table<PoleRow>
        {
            public PolaCelDataTable() : base("PolaCel", b => new PoleRow(b), "PoleNumer", "PoleOpis")
            {
            }

            public PoleRow AddPolaCelRow(string PoleNumer, string PoleOpis)
            {
                return (PoleRow)Rows.Add(PoleNumer, PoleOpis);
            }
        }

        public class WartosciDataTable : Table<WartosciRow>
        {
            public WartosciDataTable() : base("Wartosci", b => new WartosciRow(b), "PoleZrodloNumer", "PoleZrodloOpis", "PoleCelNumer", "PoleCelOpis")
            {
            }

            /// <summary>
            /// Creates a detached row with this table's columns; the row is in the table only after
            /// AddWartosciRow.
            /// </summary>
            public WartosciRow NewWartosciRow()
            {
                return (WartosciRow)NewRow();
            }

            public void AddWartosciRow(WartosciRow row)
            {
                Rows.Add(row);
            }
        }

        public class DeklaracjeRow : DataRow
        {
            /// <summary>
            /// Internal, so rows are made by the tables and not by callers outside the assembly.
            /// </summary>
            internal DeklaracjeRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string Typ
            {
                // The cast throws InvalidCastException when the cell holds DBNull.
                get { return (string)this["Typ"]; }
            }

            public int Wersja
            {
                // Wersja is declared as an int column, so the unboxing cast matches its values.
                get { return (int)this["Wersja"]; }
            }
        }

        /// <summary>
        /// A field of the source or target form type.
        /// </summary>
        public class PoleRow : DataRow
        {
            internal PoleRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string PoleNumer
            {
                get { return (string)this["PoleNumer"]; }
            }

            public string PoleOpis
            {
                get { return (string)this["PoleOpis"]; }
            }
        }

        public class WartosciRow : DataRow
        {
            internal WartosciRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string PoleZrodloNumer
            {
                get { return (string)this["PoleZrodloNumer"]; }
                set { this["PoleZrodloNumer"] = value; }
            }

            public string PoleZrodloOpis
            {
                get { return (string)this["PoleZrodloOpis"]; }
                set { this["PoleZrodloOpis"] = value; }
            }

            public string PoleCelNumer
            {
                get { return (string)this["PoleCelNumer"]; }
                set { this["PoleCelNumer"] = value; }
            }

            public string PoleCelOpis
            {
                get { return (string)this["PoleCelOpis"]; }
                set { this["PoleCelOpis"] = value; }
            }

            /// <summary>
            /// The string getters above throw on DBNull; this checks PoleCelNumer before it is
            /// read.
            /// </summary>
            public bool IsPoleCelNumerNull()
            {
                return IsNull("PoleCelNumer");
            }
        }
    }
}
