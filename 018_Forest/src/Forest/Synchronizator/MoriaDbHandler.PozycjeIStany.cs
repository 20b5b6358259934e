/*
 * Reads data from the external system for synchronization: contractor ids, goods information,
 * sales corrections, document positions, warehouse stock, product photos, a contractor symbol by
 * NIP, the database version and a few parameters. Most methods open a connection through
 * MoriaKonektor.Instance.PolaczZeSfera(_settings), take a repository or collection from it, and
 * map its entities onto the program's own Dokument, Pozycja, Towar and related objects. Most
 * methods with an out Wynik start it with RodzajBledu set to Brak and, when an exception is
 * caught, replace it with F_ustawDaneBledu and return null. KontrolaNIP(out Wynik) instead queries
 * the database directly through SqlConnection with the configured connection string.
 * F_zwrocStanyTowarow and KontrolaNIP() are thin wrappers over the stock and NIP-check methods.
 */
using Common;
using Forest.Common;
using Forest.Common.DB;
using Forest.Obiekty;
using Forest.Synchronizacja.Wspolne;
using Forest.Synchronizator.Sfera;
using static Forest.Obiekty.ParametrySystemu;
using ZenleZa.Mox.DataAccess;
using ZenleZa.Mox.ObiektyBiznesowe;
using ZenleZa.Mox.Runtime.Unity;
using InsERT.Moria.Asortymenty;
using InsERT.Moria.Dokumenty.Logistyka;
using InsERT.Moria.Klienci;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.Sfera;
using Forest.Licencje;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using Dokument = Forest.Obiekty.Dokument;
using Pozycja = Forest.Obiekty.Pozycja;
using Uzytkownik = Forest.Obiekty.Uzytkownik;
using Waluta = Forest.Obiekty.Waluta;
using JednostkaMiary = Forest.Obiekty.JednostkaMiary;
using Towar = Forest.Obiekty.Towar;

namespace Forest.Synchronizator
{
  /// <summary>
  /// Reprezentuje klasę obsługującą metody rozszerzające dla systemu zewnętrznego
  /// </summary>
  public partial class MoriaDbHandler : SystemZewnetrznyDbHandlerBase
  {
    #region Metody

    /// <summary>
    /// Pobiera listę identyfikatorów aktywnych kontrahentów.
    /// </summary>
    /// <returns></returns>
    public override List<int> F_pobierzIdAktywnychKh()
    {
      // The list starts empty, but the catch returns null, so null signals a failed read while an
      // empty list means no entities were returned.
      List<int> listaKhIdAktywnych = new List<int>();
      log.Error("Rozpoczęto pobieranie identyfikatorów aktywnych kontrahentów.");
      try
      {
        // Projects the Id of each entity returned by Dane.Wszystkie() into a new list; the query
        // runs here, inside the try, so connection or query errors reach the catch.
        listaKhIdAktywnych = new List<int>((IEnumerable<int>) (from pdm in MoriaKonektor.Instance.PolaczZeSfera(this._settings).GetObject<IPodmioty>().Dane.Wszystkie()
                                                                select pdm.Id));
        log.Error("Zakończono pobieranie identyfikatorów aktywnych kontrahentów.");
      }
      catch (Exception ex)
      {
        log.Error("Pobieranie identyfikatorów aktywnych kontrahentów:", ex);
        return null;
      }
      return listaKhIdAktywnych;
    }

    /// <summary>
    /// Przygotowuje i wykonuje zapytanie pobierające identyfikator w systemie zewnętrznym na podstawie identyfikatora w systemie.
    /// </summary>
    /// <param name="listaId">Lista identyfikatorów obiektów w systemie.</param>
    /// <param name="wynik">Zwracany wynik pobierania identryfikatorów obiektów systemu zewnętrznego.</param>
    /// <returns>Słownik identyfikatorów obiektów w systemie i identyfikatorów w systemie zewnętrznym.</returns>
    public override Dictionary<int, TowarInfo> F_pobierzIdTowarowSynchro(List<int> listaId, out Wynik wynik)
    {
      // Delegates to PobierzTowaryInfo with the given ids and a null syncDefinicja; the out wynik
      // is whatever that helper sets.
      return PobierzTowaryInfo(listaId: listaId, syncDefinicja: null, logInfo: "identyfikatorów towarów powiązanych", wynik: out wynik);
    }

    /// <summary>
    /// Pobiera informacje o aktywnych towarach w systemie zewnętrznym.
    /// </summary>
    /// <param name="nazwaZapytaniaSql">Nazwa zapytania (nieużywana).</param>
    /// <param name="syncDefinicja"></param>
    /// <param name="wynik"></param>
    /// <returns></returns>
    public override Dictionary<int, TowarInfo> F_pobierzIdTowarowSynchro(string nazwaZapytaniaSql, SyncDefinicja syncDefinicja, out Wynik wynik)
    {
      // Uses the same helper with listaId set to null and the sync definition passed through;
      // nazwaZapytaniaSql is not forwarded.
      return PobierzTowaryInfo(listaId: null, syncDefinicja: syncDefinicja, logInfo: "identyfikatorów towarów aktywnych", wynik: out wynik);
    }

    /// <summary>
    /// Pobiera informacje o korektach i zwrotach.
    /// </summary>
    /// <param name="magazyn">Identyfikator magazynu, dla którego należy pobrać korekty i zwroty.</param>
    /// <param name="wynik"></param>
    /// <returns>Słownik korekt i zwrotów.</returns>
    public override Dictionary<int, Dokument> F_pobierzKorektyZwroty(int magazyn, out Wynik wynik)
    {
      // Read both in the filter and in the Typ mapping below, so it is fetched once from the same
      // adapter before the loop.
      IKonfiguracje konfiguracje;

      // Set before the try so a successful run reports Brak; only the catch replaces it.
      wynik = new Wynik();
      wynik.RodzajBledu = Wynik.TypBledu.Brak;
      log.Error("Rozpoczęto pobieranie korekt i zwrotów.");
      Dictionary<int, Dokument> konektorKorekty = new Dictionary<int, Dokument>();
      try
      {
        UnityAdapter adapter = MoriaKonektor.Instance.PolaczZeSfera(_settings);
        konfiguracje = adapter.GetObject<IKonfiguracje>();

        // Keeps corrections from the given warehouse whose configuration is one of five defaults:
        // VAT invoice, simplified invoice, receipt, fiscal receipt or named receipt. A correction
        // with any other configuration is skipped.
        foreach (DokumentKDS korekta in adapter.GetObject<IKorektyDokumentowSprzedazy>().Dane.Wszystkie().Where(dok => dok.MagazynId == magazyn && (dok.KonfiguracjaId == konfiguracje.DaneDomyslne.FakturaVAT.Id || dok.KonfiguracjaId == konfiguracje.DaneDomyslne.FakturaUproszczona.Id || dok.KonfiguracjaId == konfiguracje.DaneDomyslne.Paragon.Id || dok.KonfiguracjaId == konfiguracje.DaneDomyslne.ParagonFiskalny.Id || dok.KonfiguracjaId == konfiguracje.DaneDomyslne.ParagonImienny.Id)))
        {
          // Typ is Faktura for the two invoice configurations and Paragon for the three receipt
          // ones. A null number becomes 0, and SumaBrutto and SumaNetto add goods and services
          // values, e.g. 100 + 20 gives 120. Wystawil starts as an empty Uzytkownik.
          Dokument korektaForest = new Dokument()
          {
            IdZewn = korekta.Id,
            Numer = korekta.NumerWewnetrzny.Numer ?? 0,
            NumerPelny = korekta.NumerWewnetrzny.PelnaSygnatura,
            DataOtwarcia = korekta.DataWprowadzenia,
            Typ = korekta.KonfiguracjaId == konfiguracje.DaneDomyslne.FakturaVAT.Id || korekta.KonfiguracjaId == konfiguracje.DaneDomyslne.FakturaUproszczona.Id ? Dokument.TypDokumentuEnum.Faktura : Dokument.TypDokumentuEnum.Paragon,
            SumaBrutto = korekta.WartoscTowarowBrutto + korekta.WartoscUslugBrutto,
            SumaNetto = korekta.WartoscTowarowNetto + korekta.WartoscUslugNetto,
            WartoscOpakowanPrzyjetych = korekta.WartoscOpakowanPrzyjetych,
            WartoscOpakowanWydanych = korekta.WartoscOpakowanWydanych,
            WartoscCalkowita = korekta.Wartosc.BruttoPoRabacie,
            Waluta = new Waluta() { Symbol = korekta.Waluta.Symbol },
            Wystawil = new Uzytkownik()
          };
          // The user Id is set only when both the issuing person and its user exist; otherwise
          // Wystawil keeps its default Id. GuidSzefa maps to 1 and any other Guid to its hash
          // code.
          if (korekta.WystawilaOsoba != null && korekta.WystawilaOsoba.Uzytkownik != null)
          {
            korektaForest.Wystawil.Id = korekta.WystawilaOsoba.Uzytkownik.Id == GuidSzefa ? 1 : korekta.WystawilaOsoba.Uzytkownik.Id.GetHashCode();
          }
          // True only when OperacjePrzeliczaniaPozycji has a value equal to VAT_NETTO; a missing
          // value gives false.
          korektaForest.CennikNettoBrutto = korekta.Konfiguracja.OperacjePrzeliczaniaPozycji.HasValue && korekta.Konfiguracja.OperacjePrzeliczaniaPozycji.Equals(VAT_NETTO);
          
          // The linked document carries only the external Id of the corrected document; no other
          // fields are filled.
          if (korekta.DokumentKorygowany != null)
          {
            korektaForest.Powiazany = new Dokument
            {
              IdZewn = korekta.DokumentKorygowany.Id
            };
          }
          else
            korektaForest.Powiazany = null;
          
          // Dictionary.Add throws on a duplicate key, which would send control to the catch and
          // make the whole method return null.
          konektorKorekty.Add(korektaForest.IdZewn, korektaForest);
        }
        log.Error("Zakończono pobieranie korekt i zwrotów.");
      }
      catch (Exception ex)
      {
        wynik = this.F_ustawDaneBledu(ex, "Pobieranie korekt i zwrotów:");
        return null;
      }
      return konektorKorekty;
    }

    /// <summary>
    /// Pobiera listę pozycji dla dokumentu magazynowego.
    /// </summary>
    /// <param name="dokId"></param>
    /// <param name="wynik"></param>
    /// <returns>Lista pozycji.</returns>
    public override List<DokumentMagazynowyPozycja> F_pobierzPozycjeDokMagazynowych(int dokId, out Wynik wynik)
    {
      // Log messages in this class go through log.Error, including progress messages like this
      // one.
      log.Error(string.Format("Rozpoczęto pobieranie pozycji dokumentu magazynowego o Id: {0}", dokId));

      wynik = new Wynik();
      wynik.RodzajBledu = Wynik.TypBledu.Brak;
      List<DokumentMagazynowyPozycja> listaPozycji = new List<DokumentMagazynowyPozycja>();

      try
      {
        // The repository is taken by the name "NoTracking". FindById may return null, which yields
        // an empty list, a log entry and a wynik still set to Brak.
        var dokument = MoriaKonektor.Instance.PolaczZeSfera(_settings).GetNamedObject<IDokumentMagazynowyRepository>("NoTracking").FindById(dokId);

        if (dokument != null)
        {
          foreach (PozycjaDokumentu zPozycja in dokument.Pozycje)
          {
            // Positions without a current assortment are skipped, so the result can be shorter
            // than dokument.Pozycje.
            if (zPozycja.AsortymentAktualny != null && zPozycja.AsortymentAktualnyId.HasValue)
            {
              DokumentMagazynowyPozycja pozycja = new DokumentMagazynowyPozycja();
              pozycja.Towar = new Towar();
              pozycja.Towar.Id = zPozycja.AsortymentAktualnyId;
              // The recycling-fee flag comes from the assortment kind's DodatkowaOplata.
              pozycja.Towar.Typ = KonwertujRodzajAsortymentu(zPozycja.AsortymentAktualny.Rodzaj);pozycja.Towar.StanowiOplateRecyklingowa = zPozycja.AsortymentAktualny.Rodzaj.DodatkowaOplata;
              // True only when the position is an additional fee and that fee is subject to VAT.
              pozycja.Towar.OplataPodlegajacaVat = zPozycja.AsortymentAktualny.Rodzaj.DodatkowaOplata && zPozycja.AsortymentAktualny.OplataPodlegaVat;
              // The unit is the assortment's base unit, matching the quantities below, which are
              // read in the base unit.
              pozycja.JednostkaMiary = new JednostkaMiary() { Jednostka = zPozycja.AsortymentAktualny.PodstawowaJednostkaMiaryAsortymentu.JednostkaMiary.Symbol, Nazwa = zPozycja.AsortymentAktualny.PodstawowaJednostkaMiaryAsortymentu.JednostkaMiary.Nazwa };

              // For a DokumentKPZ the base-unit difference is negated, e.g. a difference of 3
              // gives -3. The cast assumes each position is a PozycjaKorekty; otherwise the as
              // operator yields null and the exception reaches the catch.
              if (dokument is DokumentKPZ)
              {
                decimal ilosc = (zPozycja as PozycjaKorekty).IloscRoznicaWJednostceBazowej;
                pozycja.Ilosc = -ilosc;
              }
              else
              {
                pozycja.Ilosc = zPozycja.IloscWJednostceBazowej;
              }

              listaPozycji.Add(pozycja);
            }
          }
        }
        else
        {
          log.Error("Nie znaleziono dokumentu o podanym Id.");
        }
        log.Error("Zakończono pobieranie pozycji dokumentu magazynowego.");
      }
      catch (Exception ex)
      {
        wynik = this.F_ustawDaneBledu(ex, "Pobieranie pozycji dokumentu magazynowego:");
        return null;
      }
      return listaPozycji;
    }

    /// <summary>
    /// Pobiera listę pozycji dokumentu.
    /// </summary>
    /// <param name="dokId">Identyfikator dokumentu.</param>
    /// <param name="typDok">Typ dokumentu.</param>
    /// <param name="brutto">Indykator cen brutto.</param>
    /// <param name="wynik"></param>
    /// <returns>Lista pozycji.</returns>
    public override List<Pozycja> F_pobierzPozycjeDokumentu(int dokId, Dokument.TypDokumentuEnum typDok, bool brutto, out Wynik wynik)
    {
      // typDok and brutto are not read by this method; positions are mapped the same way for any
      // value.
      log.Error(string.Format("Rozpoczęto pobieranie pozycji dokumentu Id: {0}", dokId));

      wynik = new Wynik();
      wynik.RodzajBledu = Wynik.TypBledu.Brak;
      List<Pozycja> listaPozycji = new List<Pozycja>();

      try
      {
        // As above, a missing document gives an empty list with wynik still Brak.
        var dokument = MoriaKonektor.Instance.PolaczZeSfera(_settings).GetNamedObject<IDokumentRepository>("NoTracking").FindById(dokId);

        if (dokument != null)
        {
          foreach (PozycjaDokumentu zPozycja in dokument.Pozycje)
          {
            // Correction positions use the base-unit difference as is, without the negation used
            // for DokumentKPZ. WartoscRabatu is after minus before discount, e.g. 90 - 100 = -10,
            // so a discount is negative. StawkaVAT is -1 for a missing or exempt rate, otherwise
            // the rate Id's hash code. KorygujeLp is the corrected position's LP, the position's
            // own LP when a correction links to none, and -1 for ordinary positions.
            Pozycja pozycja = new Pozycja()
            {
              Lp = zPozycja.LP,
              Ilosc = zPozycja is PozycjaKorekty ? (zPozycja as PozycjaKorekty).IloscRoznicaWJednostceBazowej : zPozycja.IloscWJednostceBazowej, 
              CenaNetto = zPozycja.Cena.NettoPoRabacie,
              CenaBrutto = zPozycja.Cena.BruttoPoRabacie,
              CenaNettoPR = zPozycja.Cena.NettoPrzedRabatem,
              CenaBruttoPR = zPozycja.Cena.BruttoPrzedRabatem,
              WartoscNetto = zPozycja.Wartosc.NettoPoRabacie,
              WartoscBrutto = zPozycja.Wartosc.BruttoPoRabacie,
              WartoscNettoPrzedRabatem = zPozycja.Wartosc.NettoPrzedRabatem,
              WartoscBruttoPrzedRabatem = zPozycja.Wartosc.BruttoPrzedRabatem,
              WartoscVat = zPozycja.Wartosc.VatPoRabacie,
              WartoscRabatu = zPozycja.Wartosc.BruttoPoRabacie - zPozycja.Wartosc.BruttoPrzedRabatem,
              StawkaVAT = zPozycja.StawkaVat != null ? zPozycja.StawkaVat.Zwolniona ? -1 : zPozycja.StawkaVat.Id.GetHashCode() : -1,
              KorygujeLp = zPozycja is PozycjaKorekty ? (zPozycja as PozycjaKorekty).PozycjaKorygowana != null ? (zPozycja as PozycjaKorekty).PozycjaKorygowana.LP : zPozycja.LP : -1,
              Opis = zPozycja.Opis
            };
            // Unlike the warehouse version, every position is kept; Towar.Id may be null and Typ
            // comes from the position's own RodzajAsortymentu.
            pozycja.Towar = new Towar();
            pozycja.Towar.Id = zPozycja.AsortymentAktualnyId;
            pozycja.Towar.Typ = KonwertujRodzajAsortymentu(zPozycja.RodzajAsortymentu);
            pozycja.Towar.StanowiOplateRecyklingowa = zPozycja.RodzajAsortymentu.DodatkowaOplata;
            // False whenever the position has no current assortment.
            pozycja.Towar.OplataPodlegajacaVat = zPozycja.AsortymentAktualny != null && zPozycja.AsortymentAktualny.OplataPodlegaVat;

            listaPozycji.Add(pozycja);
          }
        log.Error("Zakończono pobieranie pozycji dokumentu.");
        }
        else
        {
          log.Error("Nie znaleziono dokumentu o podanym Id.");
        }
      }
      catch (Exception ex)
      {
        wynik = this.F_ustawDaneBledu(ex, "Pobieranie pozycji dokumentu:");
        return null;
      }
      return listaPozycji;
    }

    /// <summary>
    /// Pobiera stan towaru ze wskazanego magazynu 
    /// </summary>
    /// <param name="magazyn">Magazyn z którego należy pobrać stany</param>
    /// <param name="wynik"></param>
    /// <returns>Słownik stanów</returns>
    public override Dictionary<int, decimal> F_pobierzStanyMagazynowe(int magazyn, out Wynik wynik)
    {
      log.Error("Rozpoczęto pobieranie stanów magazynowych systemu zewnętrznego.");

      wynik = new Wynik();
      wynik.RodzajBledu = Wynik.TypBledu.Brak;
      Dictionary<int, decimal> faStany = new Dictionary<int, decimal>();

      try
      {
        var asortyment = MoriaKonektor.Instance.PolaczZeSfera(_settings).GetObject<InsERT.Moria.Asortymenty.IAsortymenty>();
        // Holds every assortment keyed by Id; it is used after the stock query to add zero entries
        // for assortments with no stock row in this warehouse.
        Dictionary<int, Asortyment> test = asortyment.Dane.Wszystkie().ToDictionary(aso => aso.Id, aso => aso);

        // For each assortment with a stock row in the warehouse, the first such row gives
        // IloscDostepna keyed by assortment Id. ToDictionary throws on a repeated Id, which the
        // catch turns into a null result.
        faStany = asortyment.Dane.Wszystkie()
                                  .Where(a => a.StanyMagazynowe.Any(stan => stan.Magazyn.Id == magazyn))
                                  .Select(a => a.StanyMagazynowe.FirstOrDefault(stan => stan.Magazyn.Id == magazyn))
                                  .ToDictionary(stan => stan.Asortyment.Id, stan => stan.IloscDostepna);

        // Fills gaps with 0 so the result has an entry for each assortment in test, e.g. A with 5
        // available and B without a row give {A: 5, B: 0}.
        foreach(KeyValuePair<int, Asortyment> asortymentKeyValue in test)
        {
          if(!faStany.ContainsKey(asortymentKeyValue.Key))
          {
            faStany.Add(asortymentKeyValue.Key, 0.0m);
          }
        }

        log.Error("Zakończono pobieranie stanów magazynowych systemu zewnętrznego.");
      }
      catch (Exception ex)
      {
        wynik = this.F_ustawDaneBledu(ex, "Pobieranie stanów magazynowych systemu zewnętrznego:");
        return null;
      }
      return faStany;
    }

    /// <summary>
    /// Pobiera zdjęcie towaru.
    /// </summary>
    /// <param name="id">Identyfikator towaru</param>
    /// <param name="wynik"></param>
    /// <returns>Obiekt zawierający dane zdjęcia.</returns>
    public override object F_pobierzZdjecieTowaru(int id, out Wynik wynik)
    {
      object towarInfo = null;

      wynik = new Wynik();
      wynik.RodzajBledu = Wynik.TypBledu.Brak;

      try
      {
        var asortyment = MoriaKonektor.Instance.PolaczZeSfera(_settings).GetObject<IAsortymenty>();
        // Returns null when no assortment has this Id; the method then logs and returns null with
        // wynik still Brak, the same result as having no main photo.
        var towarMoria = asortyment.Dane.Wszystkie().FirstOrDefault(asort => asort.Id == id);

        if (towarMoria != null)
        {
          // A null at any step, media list or main photo, leaves towarInfo null.
          var fotografie = asortyment.Znajdz(towarMoria).MediaDokumenty();

          if (fotografie != null)
          {
            MediaDokument fotografia = fotografie.PobierzZdjecieGlowne();

            // The raw content data of the main photo is returned as an object; the caller must
            // know its actual type.
            if (fotografia != null)
              towarInfo = fotografia.DokumentZawartosc.Dane;
          }
        }
        else
        {
          log.Error(string.Format("Nie znaleziono towaru o id {0}", id));
        }
      }
      catch (Exception ex)
      {
        string naglowek = string.Format("Pobieranie zdjęcia towaru o Id {0}:", id);
        wynik = this.F_ustawDaneBledu(ex, naglowek);
        return null;
      }
      return towarInfo;
    }

    /// <summary>
    /// Pobiera symbol podmiotu o podanym numerze NIP.
    /// </summary>
    /// <param name="NIP">Numer NIP kontrahenta.</param>
    /// <returns>Symbol podmiotu.</returns>
    public override string F_symbolPodmiotuZNIPem(string NIP)
    {
      // Stays empty when no contractor matches or an error occurs; exceptions are only logged,
      // never rethrown.
      string lastSymbol = string.Empty;

      try
      {
        // Takes the first contractor whose NIP equals the argument exactly; formatting differences
        // such as dashes or spaces produce no match.
        var kontrahent = MoriaKonektor.Instance.PolaczZeSfera(_settings).GetObject<IPodmioty>().Dane.Wszystkie().FirstOrDefault(pdm => pdm.NIP.Equals(NIP));

        if (kontrahent != null)
          lastSymbol = kontrahent.Sygnatura.PelnaSygnatura;
      }
      catch (Exception ex)
      {
        log.Error(string.Format("Wystąpił błąd podczas pobierania symbolu podmiotu o podanynm NIPie {0}.", NIP), ex);
      }

      return lastSymbol;
    }

    /// <summary>
    /// Pobiera informację na temat wersji bazy systemu zewnętrznego.
    /// </summary>
    /// <returns></returns>
    public override int F_wersjaBazyDanych()
    {
      // Stays null when reading the version throws, which leads to the 0 result below.
      Version wersjaBazy = null;
      try
      {
        wersjaBazy = this.WersjaSystemuZewnetrznego();
      }
      catch (Exception ex)
      {
        log.Error("Błąd przy pobieraniu informacji na temat wersji bazy systemu Subiekt nexo.", ex);
      }
      if (wersjaBazy == null || wersjaBazy.Major == 0 && wersjaBazy.Minor == 0 && (wersjaBazy.Build == 0 && wersjaBazy.Revision == 0))
      {
        return 0;
      }

      string wersja = string.Format("{0}{1}{2}{3}", new object[] { wersjaBazy.Major, wersjaBazy.Minor, wersjaBazy.Build, wersjaBazy.Revision });
      int wersjaBD = 0;
      // When the text does not parse, e.g. an undefined part shown as -1 or a number beyond Int32,
      // TryParse leaves 0 and that is returned.
      Int32.TryParse(wersja, out wersjaBD);

      return wersjaBD;
    }

    /// <summary>
    /// Zmienia znacznik magazynów na wskazany przez użytkownika.
    /// </summary>
    /// <param name="listaMagazynow">Lista id magazynów</param>
    /// <param name="wynik"></param>
    public override void F_zmienZnacznikMagazynow(List<int> listaMagazynow, out Wynik wynik)
    {
      wynik = new Wynik();
      wynik.RodzajBledu = Wynik.TypBledu.Brak;
    }

    /// <summary>
    /// Zwraca stany do aktualizacji
    /// </summary>
    /// <param name="magazyn"></param>
    /// <returns></returns>
    public override SortedDictionary<int, decimal> F_zwrocStanyTowarow(int magazyn)
    {
      // The inner wynik is discarded. If the stock read fails it returns null, and the
      // SortedDictionary constructor then throws ArgumentNullException to the caller; on success
      // the entries are ordered by assortment Id.
      Wynik wynik = null;
      return new SortedDictionary<int, decimal>(F_pobierzStanyMagazynowe(magazyn, out wynik));
    }

    /// <summary>
    /// Inicjalizuje klasę.
    /// </summary>
    /// <param name="zapytaniaHandler"></param>
    public override void Inicjalizuj(ZapytaniaHandler zapytaniaHandler)
    {
      base.Inicjalizuj(zapytaniaHandler);
    }

    /// <summary>
    /// Pobiera z systemu zewnętrznego parametr, który określa, czy dodawać kontrahentów do systemu z FSu.
    /// </summary>
    /// <param name="w">Zwraca informację na temat błędu, który wystąpił podczas pobierania informacji.</param>
    /// <returns></returns>
    public override KontrahenciDlaFSu KontrahenciDlaFSUParametr(out Wynik w)
    {
      // No query is made; the method always returns NieUzytywac with wynik set to Brak.
      log.Error("InsERT Nexo nie posiada parametru sterującego dodawaniem kontrahentów z FSu");
      
      w = new Wynik();
      w.RodzajBledu = Wynik.TypBledu.Brak;

      return KontrahenciDlaFSu.NieUzytywac;
    }

    /// <summary>
    /// Sprawdza czy system wymaga obecności kontrahenta ze zgodnym numerem NIP.
    /// </summary>
    /// <returns></returns>
    public override bool KontrolaNIP()
    {
      Wynik wynik = null;
      // True for any check type other than NieKontrolujNIP; because the error path returns
      // NieKontrolujNIP, a failed read gives false.
      return KontrolaNIP(out wynik) != TypKontroliNIP.NieKontrolujNIP;
    }

    /// <summary>
    /// Sprawdza czy system wymaga obecności kontrahenta ze zgodnym numerem NIP.
    /// </summary>
    /// <param name="w"></param>
    /// <returns></returns>
    public override TypKontroliNIP KontrolaNIP(out Wynik w)
    {
      log.Error("Rozpoczęto pobieranie parametru kontroli NIP.");
      TypKontroliNIP parametrKontroliNip = TypKontroliNIP.NieKontrolujNIP;
      w = new Wynik();
      w.RodzajBledu = Wynik.TypBledu.Brak;
      try
      {
        // The parameter is read with plain ADO.NET on the configured connection string; the using
        // blocks dispose the command and connection even when an exception is thrown.
        using (SqlConnection connection = new SqlConnection(this._settings.ConnectionString))
        {
          connection.Open();
          if (connection.State == ConnectionState.Open)
          {
            using (SqlCommand cmd = connection.CreateCommand())
            {
              // ExecuteScalar returns the first column of the first row, so with several rows only
              // the first is used and with none the result is null.
              cmd.CommandText = "SELECT PrzestrzegajUnikalnosciNIPu from ModelDanychContainer.ParametryPodmiotow;";
              // The timeout comes from UstawieniaDodatkowe rather than the ADO.NET default.
              cmd.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

              object result = cmd.ExecuteScalar();

              if (result is Int32 || result is bool)
              {
                // A stored value of 1 (or true) maps to BlokadaDodawaniaKontrahenta. Any other value
                // maps to NieKontrolujNIP. A result that is neither an Int32 nor a bool, including
                // null or DBNull, keeps the default NieKontrolujNIP.
                parametrKontroliNip = Convert.ToInt32(result) == 1 ? TypKontroliNIP.BlokadaDodawaniaKontrahenta : TypKontroliNIP.NieKontrolujNIP;
              }
              else
              {
                log.Error("Nie udało się poprawnie pobrać parametru kontroli NIP.");
              }
            }
          }
        }
        log.Error("Zakończono pobieranie parametru kontroli NIP.");
      }
      catch (Exception ex)
      {
        // The error path returns the same value as the no-check setting; only w tells the two
        // apart.
        w = this.F_ustawDaneBledu(ex, "Pobieranie parametru kontroli NIP:");
        return TypKontroliNIP.NieKontrolujNIP;
      }
      return parametrKontroliNip;
    }

    /// <summary>
    /// Sprawdza, czy dla kontrahenta o podanym identyfikatorze dostępny jest kredyt kupiecki. 
    /// </summary>
    /// <param name="khId"></param>
    /// <returns></returns>
    public override bool KredytKupieckiDostepny(int khId)
    {
      log.Error(string.Format("Pobieranie informacji o dostępności kredytu kupieckiego dla kontrahenta o Id: {0}", khId));
      
      bool kredytKupieckiDostepny = false;
      try
      {
        // Takes the first contractor with the given Id, or null when none exists.
        InsERT.Moria.ModelDanych.Podmiot kh = MoriaKonektor.Instance.PolaczZeSfera(_settings).GetObject<IPodmioty>().Dane.Wszystkie().FirstOrDefault(pdm => pdm.Id == khId);
        
        // Available only when the contractor has a default deferred payment form; a missing
        // contractor or any exception leaves false.
        if (kh != null)
          kredytKupieckiDostepny = kh.DomyslnaFormaOdroczona() != null;
        else
          log.Error("Nie znaleziono kontrahenta o podanym Id.");
      }
      catch (Exception ex)
      {
        log.Error("Nie udało się sprawdzić dostępności kredytu kupieckiego dla kontrahenta.", ex);
      }
      return kredytKupieckiDostepny;
    }

    #endregion Metody
  }
}
