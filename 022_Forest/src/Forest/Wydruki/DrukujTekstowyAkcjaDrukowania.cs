/*
 * Print action that FabrykaAkcjiDrukowania returns for text templates. Its Wykonaj throws an
 * Exception on every call, so such a print ends with that exception.
 */
using System;
using Forest.Obiekty;
using System.Data;
using System.IO.Ports;

namespace Forest.Wydruki
{
  public class DrukujTekstowyAkcjaDrukowania : AbstrakcyjnaAkcjaDrukowania
  {
    public DrukujTekstowyAkcjaDrukowania(IWydrukInformacje wydrukInformacje)
      : base(wydrukInformacje)
    {
    }

    public override void Wykonaj(DataSet dane)
    {

      throw new Exception("The method or operation is not implemented.");

    }
  }
}
