/*
 * Base for print actions: it keeps the print information given at construction so that subclasses
 * can print a DataSet with it.
 */
using System.Data;
using Forest.Obiekty;

namespace Forest.Wydruki
{
  public abstract class AbstrakcyjnaAkcjaDrukowania : IAkcjaDrukowania
  {
    protected readonly IWydrukInformacje wydrukInformacje;

    public AbstrakcyjnaAkcjaDrukowania(IWydrukInformacje wydrukInformacje) {
      this.wydrukInformacje = wydrukInformacje;
    }

    public abstract void Wykonaj(DataSet dane);
  }
}
