/*
 * Entry point for printing. For a print type, a workstation (by id or network name) and a data
 * dictionary, it looks up the print information, picks a print action, builds a DataSet through a
 * parsing engine and runs the action. Its four collaborators come through the constructor, which
 * rejects null, or from TworzDomyslnyManagerWydrukow, which supplies the SQL Server set. It also
 * publishes its DAO factory to ManagerRaportow, which subreports use to load templates.
 * InicjalizujWydrukiDlaStanowiska preloads a workstation's graphic templates.
 */
using System;
using System.Collections.Generic;
using Forest.Obiekty;
using Forest.Wydruki.BazaDanych;
using Forest.Wydruki;
using Forest.Wydruki.BazaDanych.SqlServer;
using Forest.ParserRaportow;
using Forest.Urzadzenia.ObiektyUstawien;
using DevExpress.XtraReports.UI;
using System.IO;

namespace Forest.Wydruki
{
  public class ManagerWydrukow
  {
    private readonly IFabrykaDaoWydrukow fabrykaDao;
    private readonly IFabrykaAkcjiDrukowania fabrykaAkcjiDrukowania;
    private readonly IFabrykaDanychWydruku fabrykaDanychWydruku;
    private readonly IFabrykaSilnikowParsujacych fabrykaSilnikowParsujacych;

    public ManagerWydrukow(IFabrykaDaoWydrukow fabrykaDao, IFabrykaAkcjiDrukowania fabrykaAkcjiDrukowania, IFabrykaDanychWydruku fabrykaDanychWydruku, IFabrykaSilnikowParsujacych fabrykaSilnikowParsujacych) {
      if (fabrykaDao == null) {
        throw new ArgumentNullException("fabrykaDao");
      }

      if (fabrykaAkcjiDrukowania == null) {
        throw new ArgumentNullException("fabrykaAkcjiDrukowania");
      }

      if (fabrykaDanychWydruku == null) {
        throw new ArgumentNullException("fabrykaDanychWydruku");
      }

      if (fabrykaSilnikowParsujacych == null) {
        throw new ArgumentNullException("fabrykaSilnikowParsujacych");
      }

      this.fabrykaDao = fabrykaDao;
      this.fabrykaAkcjiDrukowania = fabrykaAkcjiDrukowania;
      this.fabrykaDanychWydruku = fabrykaDanychWydruku;
      this.fabrykaSilnikowParsujacych = fabrykaSilnikowParsujacych;
    }

    public void Drukuj(TypWydruku typWydruku, int idStanowiska, IDictionary<string, object> slownikDanych)
    {
      StanowiskoUstawienia stanowisko = fabrykaDao.StanowiskoDAO.ZwrocStanowiskoPoId(idStanowiska);
      Drukuj(typWydruku, slownikDanych, stanowisko);
    }

    public void Drukuj(TypWydruku typWydruku, string nazwaSieciowaStanowiska, IDictionary<string, object> slownikDanych)
    {
      StanowiskoUstawienia stanowisko = fabrykaDao.StanowiskoDAO.ZwrocStanowiskoPoNazwieSieciowej(nazwaSieciowaStanowiska);
      Drukuj(typWydruku, slownikDanych, stanowisko);
    }

    private void Drukuj(TypWydruku typWydruku, IDictionary<string, object> slownikDanych, StanowiskoUstawienia stanowisko)
    {
      IWydrukInformacje wydruk = fabrykaDao.WydrukDAO.ZwrocWydruk(typWydruku, stanowisko);

      // A "duplikat" entry with a non-empty string cuts printing to one copy. For example, "1"
      // gives one copy, while "" or a missing key keeps the configured count. A non-string value
      // makes the cast throw.
      if (slownikDanych.ContainsKey("duplikat") && !string.IsNullOrEmpty((string)slownikDanych["duplikat"]))
      {
        wydruk.LiczbaKopii = 1;
      }

      // z danych stanowiska odczytujemy informacje o szablonach wydruków
      IAkcjaDrukowania ad = fabrykaAkcjiDrukowania.ZwrocAkcjeDrukowania(wydruk);

      ISilnikParsujacy silnikParsujacy = fabrykaSilnikowParsujacych.ZwrocSilnikParsujacy(slownikDanych);
      // zwraca dane do uzycia z wydrukiem
      System.Data.DataSet ds = fabrykaDanychWydruku.ZwrocDaneWydruku(wydruk.ZrodloDanych, silnikParsujacy);

      
      // This is a static, process-wide setting. It must be assigned before Wykonaj, because
      // subreport controls look up templates through ManagerRaportow while the report initializes.
      global::SOS.Forms.EdytorWydrukow.ManagerRaportow.FabrykaDaoWydrukow = fabrykaDao;

      ad.Wykonaj(ds);
    }

    public void InicjalizujWydrukiDlaStanowiska(int idStanowiska) {
      // Assigned first so that any template loading during preloading can already reach the DAOs.
      global::SOS.Forms.EdytorWydrukow.ManagerRaportow.FabrykaDaoWydrukow = fabrykaDao;
      var wydruki = fabrykaDao.WydrukDAO.ZwrocListeWydrukowStanowiska(idStanowiska);

      // Each item is cast to WydrukInformacje, so an item of another type throws
      // InvalidCastException.
      foreach (WydrukInformacje wydruk in wydruki)
      {

        InicjalizujWydruk(wydruk);
      }
    }

    /// <summary>
    /// inicjalizuje konkretny wydruk (ładuje szablon graficzny)
    /// umożliwia to szybsze drukowanie szablonów graficznych
    /// </summary>
    private void InicjalizujWydruk(WydrukInformacje wydruk) {
      if (wydruk.Szablon.RodzajSzablonu == RodzajSzablonu.Graficzny)
      {
        InicjalizujWydrukGraficzny(wydruk);
      }
    }

    private void InicjalizujWydrukGraficzny(WydrukInformacje wydruk) {
      using (MemoryStream stream = new MemoryStream(wydruk.Szablon.Dane))
      {
        // The loaded report is discarded; only the act of loading it matters here.
        DevExpress.XtraReports.UI.XtraReport.FromStream(stream, true);
      }

    }

    public static ManagerWydrukow TworzDomyslnyManagerWydrukow(string connectionString)
    {
      IFabrykaDaoWydrukow fabrykaDao = new FabrykaDaoWydrukowSqlServer(connectionString);
      IFabrykaAkcjiDrukowania fabrykaAkcjiDrukowania = new FabrykaAkcjiDrukowania();
      IFabrykaDanychWydruku fabrykaDanychWydruku = new FabrykaDanychWydruku();
      IFabrykaSilnikowParsujacych fabrykaSilnikowParsujacych = new FabrykaSilnikowParsujacych();

      return new ManagerWydrukow(fabrykaDao, fabrykaAkcjiDrukowania, fabrykaDanychWydruku, fabrykaSilnikowParsujacych);
    }

    /// <summary>
    /// Creating and discarding an XtraReport forces the DevExpress reports assembly to load ahead
    /// of the first print.
    /// </summary>
    public static void LadujAssemblyWydrukowGraficznych() {
      XtraReport raport = new XtraReport();

    }
  }
}
