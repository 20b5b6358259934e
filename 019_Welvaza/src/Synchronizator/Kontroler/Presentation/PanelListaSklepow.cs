/*
 * Shows the stores from KontekstKontrolera.SklepyForest in a read-only grid and turns button
 * clicks, keys and double-clicks into events that carry the selected store. The constructor
 * subscribes to the context's store-settings change so that F_resetuj rebuilds the grid each time
 * those settings change. Each handler reads the bound item of the first selected row and raises
 * its event only if something has subscribed. The panel never acts on a store itself. The Insert
 * and Delete keys arrive through F_NacisnietoKlawisze and reuse the add and remove click handlers.
 */
using System;
using System.Windows.Forms;
using Forest.SOS;
using Forest.Common;
using Synchronizator.Kontroler.Obiekty;

namespace Synchronizator.Kontroler.Presentation
{
  public partial class PanelListaSklepow : Synchronizator.Kontroler.Kontrolki.ForestKontrolerUserControl
  {
    public event DodajSklepDelegat DodajSklep;
    public event UsunSklepDelegat UsunSklep;
    public event ParametrySynchronizacjiSklepuDelegat ParametrySynchronizacjiSklepu;
    public event WynikiSynchronizacjiSklepuDelegat WynikiSynchronizacjiSklepu;
    public event ZadaniaSynchronizacjiSklepuDelegat ZadaniaSynchronizacjiSklepu;
    public event SprawdzPolaczeniaSklepowDelegat SprawdzPolaczeniaSklepow;

    public PanelListaSklepow()
    {
      InitializeComponent();
      // With column generation off, only the four designer columns bound by DataPropertyName
      // appear, not every public property of the store.
      c_grid.AutoGenerateColumns = false;
      KontekstKontrolera.ZmianaUstawienSklepow += KontekstKontrolera_ZmianaUstawienSklepow;
    }

    void KontekstKontrolera_ZmianaUstawienSklepow()
    {
      F_resetuj();
    }

    #region ForestKontrolerUserControl Members

    public override void F_resetuj()
    {
      // Builds a new list on every reset and fills it from the context, so the grid is bound to a
      // separate list rather than the context's collection.
      SortableBindingList<SklepZUstawieniami> sklepy = new SortableBindingList<SklepZUstawieniami>();

      foreach (SklepZUstawieniami sklep in KontekstKontrolera.SklepyForest)
      {
        sklepy.Add(sklep);
      }

      c_grid.ClearSelection();
      c_grid.DataSource = sklepy;
      c_grid.Refresh();
      // Gives the grid keyboard focus, so Return is handled by c_grid_KeyDown without a click
      // first.
      c_grid.Focus();
    }

    #endregion

    #region Eventy

    void c_grid_KeyDown(object sender, KeyEventArgs e)
    {
      // Return on a selected row works like the Zadania button. The refresh afterwards redraws
      // rows the subscriber may have changed.
      if (e.KeyCode == Keys.Return && c_grid.SelectedRows.Count > 0)
      {
        int ind = c_grid.SelectedRows[0].Index;
        SklepZUstawieniami sklep = (SklepZUstawieniami)c_grid.Rows[ind].DataBoundItem;
        if (ZadaniaSynchronizacjiSklepu != null)
          this.ZadaniaSynchronizacjiSklepu(sklep);

        c_grid.Refresh();
      }
    }

    /// <summary>
    /// Returns true when the key was handled and false otherwise, so the caller can pass other keys
    /// on. The ctrl flag is not read.
    /// </summary>
    public override bool F_NacisnietoKlawisze(Keys klawisz, bool ctrl)
    {
      switch (klawisz)
      {
        case Keys.Insert:
          // Null arguments are fine because the click handlers never read sender or e.
          c_dodajSklep_Click(null, null);
          return true;
        case Keys.Delete:
          c_usunSklep_Click(null, null);
          return true;
      }
      return false;
    }
    #endregion

    private void c_dodajSklep_Click(object sender, EventArgs e)
    {
      if (DodajSklep != null)
        DodajSklep();
    }

    private void c_usunSklep_Click(object sender, EventArgs e)
    {
      // With no row selected, no event is raised.
      if (c_grid.SelectedRows.Count == 0) return;

      SklepZUstawieniami sklep = (SklepZUstawieniami)c_grid.SelectedRows[0].DataBoundItem;
      if (UsunSklep != null)
        UsunSklep(sklep);
    }

    private void c_szczegoly_Click(object sender, EventArgs e)
    {
      if (c_grid.SelectedRows.Count == 0) return;

      SklepZUstawieniami sklep = (SklepZUstawieniami)c_grid.SelectedRows[0].DataBoundItem;
      if (ZadaniaSynchronizacjiSklepu != null) 
        ZadaniaSynchronizacjiSklepu(sklep);
    }

    private void c_grid_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
    {
      // A RowIndex of -1 means the column header, so double-clicks there are ignored.
      if (e.RowIndex < 0) return;

      SklepZUstawieniami sklep = (SklepZUstawieniami)c_grid.Rows[e.RowIndex].DataBoundItem;
      if (ZadaniaSynchronizacjiSklepu != null) 
        ZadaniaSynchronizacjiSklepu(sklep);

      c_grid.Refresh();
    }

    private void forestButton2_Click(object sender, EventArgs e)
    {
      if (c_grid.SelectedRows.Count == 0) return;

      SklepZUstawieniami sklep = (SklepZUstawieniami)c_grid.SelectedRows[0].DataBoundItem;
      if (WynikiSynchronizacjiSklepu != null)
        WynikiSynchronizacjiSklepu(sklep);
    }

    private void forestButton1_Click(object sender, EventArgs e)
    {
      if (c_grid.SelectedRows.Count == 0) return;

      SklepZUstawieniami sklep = (SklepZUstawieniami)c_grid.SelectedRows[0].DataBoundItem;
      if (ParametrySynchronizacjiSklepu != null) ParametrySynchronizacjiSklepu(sklep);
    }

    public delegate void DodajSklepDelegat();
    public delegate void UsunSklepDelegat(SklepZUstawieniami sklep);
    public delegate void ParametrySynchronizacjiSklepuDelegat(SklepZUstawieniami sklep);
    public delegate void WynikiSynchronizacjiSklepuDelegat(SklepZUstawieniami sklep);
    public delegate void ZadaniaSynchronizacjiSklepuDelegat(SklepZUstawieniami sklep);
    public delegate void SprawdzPolaczeniaSklepowDelegat();

    /// <summary>
    /// Returns null with no selection. Because MultiSelect is off, at most one row is selected.
    /// </summary>
    public SklepZUstawieniami ZaznaczonySklep
    {
      get
      {
        if (c_grid.SelectedRows.Count == 0) return null;
        return (SklepZUstawieniami)c_grid.SelectedRows[0].DataBoundItem;
      }
    }

    private void c_grid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
    {
    }

    /// <summary>
    /// Raises its event without a store argument, then redraws the grid for any results the
    /// subscriber wrote.
    /// </summary>
    private void forestButton3_Click(object sender, EventArgs e)
    {
      if (SprawdzPolaczeniaSklepow != null) SprawdzPolaczeniaSklepow();
      c_grid.Refresh();
    }

  }

}
