/*
 * Shows a list of identifiable objects in a grid by copying selected property values into a
 * DataTable, and maps the current row back to its object. F_ustawZrodlo stores the collection and
 * builds one table column for each property whose name matches the DataPropertyName of a grid
 * column already defined. It puts each object's id first, in a hidden column, and then binds the
 * table. ZaznaczonyObiekt and F_zwrocObiektOId then search that stored collection by id, so grid
 * columns must exist before the source is set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace MiviNor
{
    /// <summary>
    /// Kontrolka typu forest DataGridView
    /// </summary>
    public class ForestDataGridView : DataGridView
    {
        /// <summary>
        /// Collection passed to F_ustawZrodlo; both lookups scan it linearly and return the first
        /// object whose id matches.
        /// </summary>
        private List<IIdentyfikowalny> m_obiekty;
        /// <summary>
        /// Stops the hidden id column from being added again when F_ustawZrodlo is called more than
        /// once.
        /// </summary>
        private bool m_ukrytaKolumnaDodana;

        /// <summary>
        /// Inicjalizuje nową instancję kontrolki
        /// </summary>
        public ForestDataGridView()
        {
            // Only columns defined on the grid are shown; the table built in F_ustawZrodlo fills
            // them by matching names.
            AutoGenerateColumns = false;
        }

        private void F_dodajUkrytaKolumne()
        {
            var ukryte = new DataGridViewColumn
            {
                Visible = false,
                Name = "ukryteId",
                DataPropertyName = "ukryteId",
                CellTemplate = new DataGridViewTextBoxCell()
            };
            Columns.Add(ukryte);
        }

        /// <summary>
        /// Zwraca obiekt na podstawie id
        /// </summary>
        /// <param name="id"></param>
        public IIdentyfikowalny F_zwrocObiektOId(int? id)
        {
            if (m_obiekty == null)
            {
                return null;
            }
            // Returns the first object whose id equals the given one, or null if none matches.
            foreach (var item in m_obiekty)
            {
                if (id == item.F_zwrocId())
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Zwraca obiekt aktualnie wybrany w kontrolce
        /// </summary>
        public IIdentyfikowalny ZaznaczonyObiekt
        {
            get
            {
                if (CurrentRow == null) return null;
                // The id is read back from the hidden column; a cell that doesn't parse as an int,
                // such as an empty value, yields null.
                if (!int.TryParse(Convert.ToString(CurrentRow.Cells["ukryteId"].Value), out var id)) return null;
                foreach (var item in m_obiekty)
                {
                    if (id == item.F_zwrocId())
                    {
                        return item;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Ustawia zródło danych
        /// </summary>
        /// <param name="kolekcja"></param>
        /// <param name="nazwaKlasy"></param>
        public void F_ustawZrodlo(List<IIdentyfikowalny> kolekcja, string nazwaKlasy)
        {
            m_obiekty = kolekcja;
            // Its public properties decide which grid columns receive data, so the name must
            // resolve through Type.GetType.
            var tp = Type.GetType(nazwaKlasy);
            var kolumny = new List<string>(); //kolumny używane w contrulce
            foreach (DataGridViewColumn kolumna in Columns)
            {
                kolumny.Add(kolumna.DataPropertyName);
            }
            var listaKolumn = new List<string>(); // właściwosci obiektu które sa powiązane z kontrolką
            var props = tp.GetProperties();
            var dataTable = new DataTable();
            // The id column goes first, matching index 0 of each row array built below.
            dataTable.Columns.Add("ukryteId", typeof(int));
            foreach (var pi in props)
            {
                if (kolumny.Contains(pi.Name))
                {
                    listaKolumn.Add(pi.Name);
                    // DataColumn does not take Nullable<T>, so a property of type int? becomes an
                    // int column.
                    dataTable.Columns.Add(pi.Name, Nullable.GetUnderlyingType(pi.PropertyType) ?? pi.PropertyType);
                }
            }
            if (!m_ukrytaKolumnaDodana)
            {
                // Its DataPropertyName binds it to the ukryteId column of each table set here.
                F_dodajUkrytaKolumne();
                m_ukrytaKolumnaDodana = true;
            }
            foreach (var item in kolekcja)
            {
                var wartosci = new object[listaKolumn.Count + 1];
                wartosci[0] = item.F_zwrocId();
                var i = 1;
                foreach (var kol in listaKolumn)
                {
                    // Values are written in listaKolumn order, so position i lines up with table
                    // column i.
                    wartosci[i] = item.GetType().GetProperty(kol).GetValue(item, null);
                    i += 1;
                }
                dataTable.Rows.Add(wartosci);
            }
            DataSource = dataTable;
        }
    }
}
