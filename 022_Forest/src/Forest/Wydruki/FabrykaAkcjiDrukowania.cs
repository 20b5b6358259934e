/*
 * Picks the print action from the template kind: graphic and text templates each get their own
 * action, and any other kind throws InvalidOperationException.
 */
using System;
using Forest.Obiekty;

namespace Forest.Wydruki
{
  public class FabrykaAkcjiDrukowania : IFabrykaAkcjiDrukowania
  {
    public IAkcjaDrukowania ZwrocAkcjeDrukowania(IWydrukInformacje wydruk)
    {
      switch (wydruk.Szablon.RodzajSzablonu)
      {
        case RodzajSzablonu.Graficzny:
          return new DrukujGraficznyAkcjaDrukowania(wydruk);
        case RodzajSzablonu.Tekstowy:
          return new DrukujTekstowyAkcjaDrukowania(wydruk);
        default:
          throw new InvalidOperationException("Nieznany rodzaj wydruku");
      }
    }
  }
}
