/*
 * Holds the shared state of a sales session in one object, reached through the lazily created
 * KontekstInstance. That state covers the current document, customer and employee, the values of
 * the line being entered, lists and settings loaded elsewhere, and UI flags. Most setters only
 * store a value. The line-item, customer, document, employee and state setters also raise events
 * so views can react; the numeric and text line-item setters fire only when the value really
 * changes. Events of the current document are re-subscribed on each assignment and passed on as
 * Kontekst events. Modifier-key flags, the presenter and the balloon-tip events are static and
 * shared by every instance.
 */
using System;
using Forest.Ustawienia;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing;
using CommonGenius.Collections;
using System.Media;

namespace Forest.Obiekty
{
  public class Kontekst
  {
    public delegate void ZmianaStanuDzialaniaDelegat(StanDzialaniaEnum stanDzialania);
    /// <summary>
    /// Raised by the StanDzialania setter on every assignment, including one that repeats the
    /// current value.
    /// </summary>
    public event ZmianaStanuDzialaniaDelegat KontekstZmianaStanuDzialania;
    private bool m_czyWyswietlacDialog = true;
    private Size m_rozmiarOkna;
    private StanDzialaniaEnum m_stanDzialania;
    /// <summary>
    /// Being nullable, an unset count stays distinct from a count of zero days.
    /// </summary>
    private int? m_przekroczonaIloscDniBezAktywacji;
    /// <summary>
    /// These modifier flags are static, so every instance and every static caller sees the same
    /// values; they change only through the static properties below.
    /// </summary>
    private static bool m_wcisnietyControl = false;
    private static bool m_wcisnietyPrawyAlt = false;
    private static bool m_wcisnietyAlt = false;
    private static bool m_wcisnietyShift = false;
    /// <summary>
    /// The previous and current state are stored independently: neither setter copies one into the
    /// other, and neither is tied to StanDzialania or its event.
    /// </summary>
    private StanDzialaniaEnum m_poprzedniStanAplikacji;
    private StanDzialaniaEnum m_biezacyStanAplikacji; 

    /// <summary>
    /// A constant false, separate from TrybDebug, which starts as true and can be set.
    /// </summary>
    public static bool DebugMode
    {
      get { return false; }
    }
      
    public bool CzyWyswietlacDialog
    {
      set { m_czyWyswietlacDialog = value; }
      get { return this.m_czyWyswietlacDialog; }
    }

    public Size RozmiarOkna
    {
      get { return m_rozmiarOkna; }
      set { m_rozmiarOkna = value; }
    }

    public StanDzialaniaEnum StanDzialania
    {
      get { return m_stanDzialania; }
      set
      {
        // The value is stored before the event fires, so a handler that reads StanDzialania sees
        // the new state.
        m_stanDzialania = value;
        if (KontekstZmianaStanuDzialania != null)
          KontekstZmianaStanuDzialania.Invoke(m_stanDzialania);
      }
    }    

    public int? PrzekroczonaIloscDniBezAktywacji
    {
      get { return m_przekroczonaIloscDniBezAktywacji; }
      set { m_przekroczonaIloscDniBezAktywacji = value; }
    }

    /// <summary>
    /// Static, so a single full-screen flag is shared by all instances.
    /// </summary>
    private static bool m_pelnyEkran = false;
    public static bool PelnyEkran
    {
      get { return m_pelnyEkran; }
      set { m_pelnyEkran = value; }
    }

    private static bool m_debugMode = true;
    public static bool TrybDebug
    {
      get { return m_debugMode; }
      set { m_debugMode = value; }
    }

    public static bool WcisnietyControl
    {
      get { return m_wcisnietyControl; }
      set { m_wcisnietyControl = value; }
    }

    public static bool WcisnietyPrawyAlt
    {
      get { return m_wcisnietyPrawyAlt; }
      set { m_wcisnietyPrawyAlt = value; }
    }

    public static bool WcisnietyAlt
    {
      get { return m_wcisnietyAlt; }
      set { m_wcisnietyAlt = value; }
    }

    public static bool WcisnietyShift
    {
      get { return m_wcisnietyShift; }
      set { m_wcisnietyShift = value; }
    }

    /// <summary>
    /// Starts with a fresh instance, so StanFiskalizacji is non-null until something assigns null.
    /// </summary>
    private StanFiskalizacjiKlasa m_stanFiskalizacji = new StanFiskalizacjiKlasa();
    public StanFiskalizacjiKlasa StanFiskalizacji
    {
      set 
      {
        // Either value may be null, so both are checked before logging.
        System.Console.WriteLine("Ustawianie stanu z: " + (m_stanFiskalizacji != null ? m_stanFiskalizacji.StanFiskalizacji.ToString() : string.Empty) + " na: " + (value != null ? value.StanFiskalizacji.ToString() : string.Empty));
        m_stanFiskalizacji = value; 
      }
      get { return m_stanFiskalizacji; }
    }

    public static string SeparatorDziesietny
    {
      get
      {
        // Read from the current culture on each access, so it follows culture changes; for example
        // pl-PL gives "," and en-US gives ".".
        return CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
      }
    }

    public StanDzialaniaEnum PoprzedniStanAplikacji
    {
      get { return m_poprzedniStanAplikacji; }
      set { this.m_poprzedniStanAplikacji = value; }
    }

    public StanDzialaniaEnum BiezacyStanAplikacji
    {
      get { return m_biezacyStanAplikacji; }
      set { m_biezacyStanAplikacji = value; }
    }
    

    Waluta m_walutaGlowna;
    public Waluta WalutaGlowna
    {
      set { this.m_walutaGlowna = value; }
      get { return this.m_walutaGlowna; }
    }

    FormaPlatnosci m_domyslnaFormaReszty;
    public FormaPlatnosci DomyslnaFormaReszty
    {
      set { this.m_domyslnaFormaReszty = value; }
      get { return this.m_domyslnaFormaReszty; }
    }

    List<PredefiniowanaIlosc> m_predefiniowaneIlosci;
    public List<PredefiniowanaIlosc> PredefiniowaneIlosci
    {
      set { this.m_predefiniowaneIlosci = value; }
      get { return this.m_predefiniowaneIlosci; }
    }

    String m_wersjaBazyDanych;
    public String WersjaBazyDanych
    {
      set { this.m_wersjaBazyDanych = value; }
      get { return this.m_wersjaBazyDanych; }
    }
    TOrderedDictionary<Int32, Int32> aa;


    /// <summary>
    /// Created empty at construction, unlike the lists here, which stay null until assigned.
    /// </summary>
    TOrderedDictionary<Int32, StanSprzedazyDokumentu> m_dokumenty = new TOrderedDictionary<int,StanSprzedazyDokumentu>();
    public TOrderedDictionary<Int32, StanSprzedazyDokumentu> Dokumenty
    {
      set { this.m_dokumenty = value; }
      get { return this.m_dokumenty; }
    }

    Pozycja m_biezacaPozycjaDoZwrotu;
    public Pozycja BiezacaPozycjaDoZwrotuLubFSd
    {
      set { this.m_biezacaPozycjaDoZwrotu = value; }
      get { return this.m_biezacaPozycjaDoZwrotu; }
    }

    private Dokument m_biezacyDokument;
    /// <summary>
    /// Handlers are attached to each document assigned here and detached from the previous one,
    /// so only the current document's events are forwarded, and each only once.
    /// </summary>
    public Dokument BiezacyDokument
    {
      set {
        // Removal builds new delegate instances, which works because delegates compare equal when
        // they have the same target and method.
        if (m_biezacyDokument != null)
        {
          m_biezacyDokument.ZmianaDokumentPowiazany -= new Dokument.PresenterDokumentPowiazanyZmianaDelegat(m_biezacyDokument_ZmianaDokumentPowiazany);
          m_biezacyDokument.ZmianaTypuDokumentu -= new Dokument.ZmianaTypuDokumentuDelegat(m_biezacyDokument_ZmianaTypuDokumentu);
          m_biezacyDokument.ZmianaUwagDokumentu -= new Dokument.ZmianaUwagDokumentuDelegat(m_biezacyDokument_ZmianaUwagDokumentu);
        }
        m_biezacyDokument = value;
        // Assigning null only detaches, so afterwards no document forwards events to this context.
        if (m_biezacyDokument != null)
        {
          m_biezacyDokument.ZmianaDokumentPowiazany += new Dokument.PresenterDokumentPowiazanyZmianaDelegat(m_biezacyDokument_ZmianaDokumentPowiazany);
          m_biezacyDokument.ZmianaTypuDokumentu += new Dokument.ZmianaTypuDokumentuDelegat(m_biezacyDokument_ZmianaTypuDokumentu);
          m_biezacyDokument.ZmianaUwagDokumentu += new Dokument.ZmianaUwagDokumentuDelegat(m_biezacyDokument_ZmianaUwagDokumentu);
        }
      }
      get { return this.m_biezacyDokument; }
    }

    private Dokument m_ostatnioZapisanyDokument;
    public Dokument OstatnioZapisanyDokument
    {
      set { this.m_ostatnioZapisanyDokument = value; }
      get { return this.m_ostatnioZapisanyDokument; }
    }
    
    public delegate void KontekstZmianaUwagDokumentuDelegat(string uwagi);
    public event KontekstZmianaUwagDokumentuDelegat KontekstZmianaUwagDokumentu;
    /// <summary>
    /// Passes the remarks on unchanged; with no subscriber nothing happens.
    /// </summary>
    private void m_biezacyDokument_ZmianaUwagDokumentu(string uwagi)
    {
      if (KontekstZmianaUwagDokumentu != null)
        KontekstZmianaUwagDokumentu(uwagi);
    }

    private Dokument m_dokumentZwracany;
    public Dokument DokumentZwracany
    {
      set { this.m_dokumentZwracany = value; }
      get { return this.m_dokumentZwracany; }
    }

    /// <summary>
    /// Delegat dla zdarzenia zmiany typu dokumentu
    /// </summary>
    /// <param name="poprzedniTyp">Poprzedni typ dokumentu</param>
    /// <param name="typ">Aktualny typ dokumentu</param>
    public delegate void ZmianaTypuDokumentuDelegat(Dokument.TypDokumentuEnum poprzedniTyp, Dokument.TypDokumentuEnum typ);
    /// <summary>
    /// Starts as Paragon, so a first Paragon notification from a document raises nothing unless the
    /// simplified flag changed as well.
    /// </summary>
    Dokument.TypDokumentuEnum m_typDokumentu = Dokument.TypDokumentuEnum.Paragon;
    public event ZmianaTypuDokumentuDelegat KontekstZmianaTypuDokumentu;

    /// <summary>
    /// Delegat dla zdarzenia zmiany powiązanego dokumentu
    /// </summary>
    /// <param name="dokument">Obiekt dokumentów powiązanych</param>
    public delegate void ZmianaPowiazanegoDokumentuDelegat(Dokument dokument);
    public event ZmianaPowiazanegoDokumentuDelegat KontekstZmianaPowiazanegoDokumentu;
    /// <summary>
    /// Forwards the linked-document change as is, and only for the document currently subscribed.
    /// </summary>
    void m_biezacyDokument_ZmianaDokumentPowiazany(Dokument dokument)
    {
      if (KontekstZmianaPowiazanegoDokumentu != null)
        KontekstZmianaPowiazanegoDokumentu(dokument);
    }

    /// <summary>
    /// Last seen CzyUproszczona of the current document, compared on each type notification; it
    /// starts false.
    /// </summary>
    private bool m_dokumentUproszczony;
    void m_biezacyDokument_ZmianaTypuDokumentu(Dokument.TypDokumentuEnum typ)
    {
      // Example: stored Paragon with flag false, document reports Faktura, so the event gets
      // (Paragon, Faktura); stored Faktura, the document reports Faktura again but CzyUproszczona
      // became true, so the event still fires, with (Faktura, Faktura).
      Dokument.TypDokumentuEnum poprzedniTyp = m_typDokumentu;
      m_typDokumentu = typ;
      bool tempBool = m_dokumentUproszczony;
      // Reads this instance's current document, which is the only one subscribed to this handler.
      m_dokumentUproszczony = m_biezacyDokument != null ? m_biezacyDokument.CzyUproszczona : tempBool;
      if (m_typDokumentu != poprzedniTyp || m_dokumentUproszczony != tempBool)
      {
        if (KontekstZmianaTypuDokumentu != null)
          KontekstZmianaTypuDokumentu(poprzedniTyp, typ);

      }
    }

    public static void F_wyswietlMenuKontekstowe()
    {
      // The call goes straight to the static IPresenter, which must be assigned before this runs.
      IPresenter.F_wyswietlMenuKontekstowe();
    }

    private static Kontekst m_kontekst;
    /// <summary>
    /// Created on first read and reused after that; the public constructor still allows separate
    /// instances, which have their own instance state but share all static members.
    /// </summary>
    public static Kontekst KontekstInstance
    {
      get
      {
        if (m_kontekst == null)
          m_kontekst = new Kontekst();

        return m_kontekst;
      }
    }

    private List<Uprawnienie> m_listaUprawnienSystemowych;
    private Podmiot m_biezacyPodmiot = null;
    
    /// <summary>
    /// Delegat dla zdarzenia zmiany klienta w Sprzedazy
    /// </summary>
    /// <param name="klient">Klient w Sprzedazy</param>
    public delegate void KontekstZmianaKlientaDelegat(Podmiot klient);
    public event KontekstZmianaKlientaDelegat KontekstZmianaKlienta;

    List<GrupaTowaru> m_grupyTowarow;
    List<GrupaKontrahenta> m_grupyKontrahentow;
    List<Promocja> m_promocje;
    List<Wojewodztwo> m_wojewodztwa;

    /// <summary>
    /// Quantity starts at 1, so setting 1 on a fresh context raises no quantity event.
    /// </summary>
    decimal m_biezacaIlosc = 1;
    /// <summary>
    /// Delegat dla zdarzenia zmiany ilości towaru w pozycji
    /// </summary>
    /// <param name="ilosc">Ilość towaru</param>
    public delegate void KontekstZmianaIlosciDelegat(decimal ilosc);
    public event KontekstZmianaIlosciDelegat KontekstZmianaIlosci;

    decimal? m_biezacaCena;
    /// <summary>
    /// Delegat dla zdarzenia zmiany ceny towaru w pozycji
    /// </summary>
    /// <param name="cena">Cena towaru</param>
    public delegate void KontekstZmianaCenyDelegat(Decimal? cena);
    public event KontekstZmianaCenyDelegat KontekstZmianaCeny;

    decimal? m_biezacyRabat;
    /// <summary>
    /// Delegat dla zdarzenia zmiany rabatu w pozycji
    /// </summary>
    /// <param name="rabat">Rabat pozycji</param>
    public delegate void KontekstZmianaRabatuDelegat(Decimal? rabat);
    public event KontekstZmianaRabatuDelegat KontekstZmianaRabatu;

    /// <summary>
    /// These two flags are only stored; nothing in this class reads them.
    /// </summary>
    bool m_czyZmianaWszystkichRabatow = false;
    bool m_czyUsuwanieWszystkichRabatow = false;

    /// <summary>
    /// Unlike BiezacyRabat, its setter raises no event.
    /// </summary>
    private decimal? m_biezacyRabatReczny;

    decimal? m_biezacyDokumentRabat;
    /// <summary>
    /// Delegat dla zdarzenia zmiany rabatu dokumentu
    /// </summary>
    /// <param name="rabat">Rabat dokumentu</param>
    public delegate void KontekstZmianaRabatuDokumentuDelegat(Decimal? rabat);
    public event KontekstZmianaRabatuDokumentuDelegat KontekstZmianaRabatuDokumentu;

    Towar m_biezacyTowar;
    /// <summary>
    /// Delegat dla zdarzenia zmiany towaru w pozycji
    /// </summary>
    /// <param name="towar">Towar zmieniony w pozycji</param>
    public delegate void KontekstZmianaTowaruDelegat(Towar towar);
    public event KontekstZmianaTowaruDelegat KontekstZmianaTowaru;

    string m_biezacyOpisPozycji;
    /// <summary>
    /// Delegat dla zdarzenia zmiany opisu pozycji
    /// </summary>
    /// <param name="opis">Nowy opis pozycji</param>
    public delegate void KontekstZmianaOpisuDelegat(string opis);
    public event KontekstZmianaOpisuDelegat KontekstZmianaOpisu;

    Uzytkownik m_aktualnyPracownik;
    /// <summary>
    /// Delegat dla zdarzenia zmiany pracownika w Sprzedazy
    /// </summary>
    /// <param name="pracownik">Pracownik w Sprzedazy</param>
    public delegate void ZmianaPracownikaDelegat(Uzytkownik pracownik);
    public event ZmianaPracownikaDelegat KontekstZmianaPracownika;

    private bool m_przenoszenieNaEdycjeKh = true;

    /// <summary>
    /// Defaults to Brak, the first member with value 0.
    /// </summary>
    private Kontekst.StanPobieraniaDanych m_trwaPobieranieDanych;

    /// <summary>
    /// PobieranieBezZdarzen is the only state without a second name.
    /// </summary>
    public enum StanPobieraniaDanych
    {
      Brak,
      PobieranieZeZdarzeniem,
      PobieranieBezZdarzen,
      // The same states under the other names that the code uses.
      NieTrwa = Brak,
      Trwa = PobieranieZeZdarzeniem
    }

    public Kontekst()
    {
      // The machine name is captured once here; a later rename is seen only if NazwaKomputera is
      // set again.
      m_nazwaKomputera = Environment.MachineName;
    }
     
    public List<Podmiot> ListaPodmiotow { get;set;}

    public List<Uprawnienie> ListaUprawnienSystemowych
    {
      get { return m_listaUprawnienSystemowych; }
      set { m_listaUprawnienSystemowych = value; }
    }
    
    public Podmiot BiezacyKlient
    {
      set { 
        // The old customer is kept in temp so the event can fire after the new one is stored.
        Podmiot temp = m_biezacyPodmiot; 
        m_biezacyPodmiot = value;
        // Two nulls return silently. A switch between null and non-null always notifies. Otherwise
        // Podmiot.Equals decides, so an equal but distinct object raises nothing. The Equals call
        // is reached only when both are non-null, because the earlier clauses settle every null
        // case.
        if(temp == null && m_biezacyPodmiot==null) return;
            if (temp == null && m_biezacyPodmiot != null || temp != null && m_biezacyPodmiot == null || !temp.Equals(m_biezacyPodmiot))
          this.ZmianaKlienta(m_biezacyPodmiot);
      }
      get { return m_biezacyPodmiot; }
    }

    public bool PrzenoszenieNaEdycjeKh
    {
      set { m_przenoszenieNaEdycjeKh = value; }
      get { return m_przenoszenieNaEdycjeKh; }
    }
    
    /// <summary>
    /// Public, so callers can broadcast a customer without changing the stored one.
    /// </summary>
    public void ZmianaKlienta(Podmiot zmienionyPodmiot)
    {
      if (KontekstZmianaKlienta != null)
        KontekstZmianaKlienta.Invoke(zmienionyPodmiot);
    }

    public List<GrupaTowaru> GrupyTowarow
    { 
      set { this.m_grupyTowarow = value; }
      get { return this.m_grupyTowarow; }
    }

    public List<GrupaKontrahenta> GrupyKontrahentow
    {
      set { this.m_grupyKontrahentow = value; }
      get { return this.m_grupyKontrahentow; }
    }

    public List<Promocja> Promocje
    {
      set { this.m_promocje = value; }
      get { return this.m_promocje; }
    }

    public List<Wojewodztwo> Wojewodztwa
    {
      set { this.m_wojewodztwa = value; }
      get { return this.m_wojewodztwa; }
    }

    public decimal BiezacaIlosc
    {
      set 
      {
        decimal temp = m_biezacaIlosc;
        this.m_biezacaIlosc = value;
        // Fires only on a real change, after storing: 1 to 2.5 raises with 2.5, while 2.5 to 2.50
        // raises nothing, because decimal equality ignores trailing zeros.
        if (temp != m_biezacaIlosc && KontekstZmianaIlosci != null)
          KontekstZmianaIlosci(this.m_biezacaIlosc);
      }
      get { return this.m_biezacaIlosc; }
    }

    public decimal? BiezacaCena
    {
      set
      {
        decimal? temp = m_biezacaCena;
        this.m_biezacaCena = value;
        // Nullable comparison: null to null raises nothing, null to 10 raises with 10, and 10 to
        // null raises with null.
        if (temp != m_biezacaCena && KontekstZmianaCeny != null)
          KontekstZmianaCeny(value);
      }
      get { return this.m_biezacaCena; }
    }

    public decimal? BiezacyRabat
    {
      set
      {
        decimal? temp = m_biezacyRabat;
        this.m_biezacyRabat = value;
        // Same rule as the price: an event only when the nullable value differs.
        if (temp != m_biezacyRabat && KontekstZmianaRabatu != null)
          KontekstZmianaRabatu(value);
      }
      get { return this.m_biezacyRabat; }
    }

    /// <summary>
    /// Stores the discount without notifying. Because the stored value changes, a later
    /// BiezacyRabat assignment of that same value also raises nothing.
    /// </summary>
    public void zmienBiezacyRabatBezEventow(decimal? rabat)
    {
      this.m_biezacyRabat = rabat;
    }

    public bool CzyZmianaWszystkichRabatow
    {
      set { this.m_czyZmianaWszystkichRabatow = value; }
      get { return this.m_czyZmianaWszystkichRabatow; }
    }

    public bool CzyUsuwanieWszystkichRabatow
    {
      set { this.m_czyUsuwanieWszystkichRabatow = value; }
      get { return this.m_czyUsuwanieWszystkichRabatow; }
    }

    public decimal? BiezacyRabatReczny
    {
      set
      {
        this.m_biezacyRabatReczny = value;
      }
      get { return this.m_biezacyRabatReczny; }
    }

    public decimal? BiezacyDokumentRabat
    {
      set
      {
        decimal? temp = m_biezacyDokumentRabat;
        this.m_biezacyDokumentRabat = value;
        // Document-level discount follows the same changed-only rule as the line discount.
        if (temp != m_biezacyDokumentRabat && KontekstZmianaRabatuDokumentu != null)
          KontekstZmianaRabatuDokumentu(value);
      }
      get { return this.m_biezacyDokumentRabat; }
    }

    public Towar BiezacyTowar
    {
      set { 
        // Fires on every assignment, even for the same product or null, unlike the compared
        // setters.
        this.m_biezacyTowar = value;
        if (KontekstZmianaTowaru != null)
          KontekstZmianaTowaru(value);
      }
      get { return this.m_biezacyTowar; }
    }

    public string BiezacyOpisPozycji
    {
      set 
      {
        string temp = m_biezacyOpisPozycji;
        this.m_biezacyOpisPozycji = value;
        // String != compares contents, so an equal string built elsewhere raises nothing, while
        // null to an empty string does raise.
        if (temp != m_biezacyOpisPozycji && KontekstZmianaOpisu != null)
          KontekstZmianaOpisu(value); 
      }
      get { return this.m_biezacyOpisPozycji; }
    }
    
    public Uzytkownik BiezacyPracownik
    {
      set { 
        // Stores first, then copies the employee's default document into the global settings, and
        // notifies afterwards.
        m_aktualnyPracownik = value;
        if (m_aktualnyPracownik != null)
        {
          if (m_aktualnyPracownik.DokumentDomyslny != null)
          {
            // FakturaUproszczona maps to Faktura; the simplified variant is carried only by
            // DomyslnyUproszczony. Any other value leaves DomyslnyDokument as it was.
            if (m_aktualnyPracownik.DokumentDomyslny.Value == Obiekty.Dokument.TypDokumentuSprzedazyEnum.Paragon)
              Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.DomyslnyDokument = Obiekty.Dokument.TypDokumentuEnum.Paragon;
            else if (m_aktualnyPracownik.DokumentDomyslny.Value == Obiekty.Dokument.TypDokumentuSprzedazyEnum.Faktura)
              Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.DomyslnyDokument = Obiekty.Dokument.TypDokumentuEnum.Faktura;
            else if (m_aktualnyPracownik.DokumentDomyslny.Value == Obiekty.Dokument.TypDokumentuSprzedazyEnum.FakturaUproszczona)
              Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.DomyslnyDokument = Obiekty.Dokument.TypDokumentuEnum.Faktura;

            // Copied whenever DokumentDomyslny is set, whichever branch above matched.
            Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.DomyslnyDokumentUproszczony = m_aktualnyPracownik.DomyslnyUproszczony;
          }
        }
        // Fires on every assignment, including null or the same employee.
        if (KontekstZmianaPracownika != null)
          KontekstZmianaPracownika(m_aktualnyPracownik); 
      }
      get { return this.m_aktualnyPracownik; }
    }

    /// <summary>
    /// Sets the employee without touching the settings and without raising
    /// KontekstZmianaPracownika.
    /// </summary>
    public void UstawBiezacegoPracownika(Uzytkownik uzytk)
    {
      m_aktualnyPracownik = uzytk;
    }

    public Kontekst.StanPobieraniaDanych TrwaPobieranieDanych
    {
      get { return m_trwaPobieranieDanych; }
      set { m_trwaPobieranieDanych = value; }
    }

    private string m_nazwaKomputera;
    public string NazwaKomputera
    {
      get { return this.m_nazwaKomputera; }
      set { this.m_nazwaKomputera = value; }
    }
    
    List<KonfiguracjaZestawu> m_zestawyPlatnosci;
    List<FormaPlatnosci> m_formyPlatnosci;

    string m_nazwaFirmy = "Firma Przykladowa S.A.";
    public string NazwaFirmy
    {
      get { return this.m_nazwaFirmy; }
      set { this.m_nazwaFirmy = value; }
    }
    #region ID
    /// <summary>
    /// Identyfikator sesji.
    /// </summary>
    int m_sesjaId = -1;
    public int SesjaId
    {
      get { return this.m_sesjaId; }
      set { m_sesjaId = value; }
    }

    public List<KonfiguracjaZestawu> ZestawyPlatnosci
    {
      get { return this.m_zestawyPlatnosci; }
      set { this.m_zestawyPlatnosci = value; }
    }

    public List<FormaPlatnosci> FormyPlatnosci
    {
      get { return this.m_formyPlatnosci; }
      set { m_formyPlatnosci = value; }
    }

    Stanowisko m_stanowisko;
    public Stanowisko Stanowisko { get { return m_stanowisko; } set { m_stanowisko = value; } }

    public Kasa DomyslnaKasa
    {
      get
      {
        // The station's cash register wins, then the employee's default, and otherwise null.
        if (m_stanowisko != null && m_stanowisko.KasaStanowiska != null)
          return m_stanowisko.KasaStanowiska;

        if (m_aktualnyPracownik != null && m_aktualnyPracownik.DomyslnaKasa != null)
          return m_aktualnyPracownik.DomyslnaKasa;

        return null;
      }
    }

    List<Dzial> m_dzialyIKategorie;
    public List<Dzial> DzialyIKategorieTowarow
    {
      get { return m_dzialyIKategorie; }
      set { m_dzialyIKategorie = value; }
    }

    Pozycja m_pozycjaPodpowiadanaPrzyStornie;
    public Pozycja PozycjaPodpowiadanaPrzyStornie
    {
      get { return this.m_pozycjaPodpowiadanaPrzyStornie; }
      set { this.m_pozycjaPodpowiadanaPrzyStornie = value; }
    }

    UstawieniaGT m_ustawieniaGT;
    public UstawieniaGT UstawieniaGT
    {
      get
      {
        return this.m_ustawieniaGT;
      }
      set
      {
        this.m_ustawieniaGT = value;

      }
    }

    Sklep m_sklep;
    public Sklep Sklep
    {
      get { return this.m_sklep; }
      set { this.m_sklep = value; }
    }

    #region Dialogi Modalne
    /// <summary>
    /// Balloon tips go through static events, so whichever UI subscribed shows or closes them; with
    /// no subscriber these calls do nothing.
    /// </summary>
    public class Dymek
    {
      public delegate void ZamknijDymekDelegat();
      public delegate void PokazDymekDelegat(Control kontekst, String komunikat, String opis, Boolean beep, Point? korekta);

      public static event ZamknijDymekDelegat ZamknijDymek;
      public static event PokazDymekDelegat PokazDymek;
      /// <summary>
      /// Always passes an empty description; korekta defaults to null.
      /// </summary>
      public static void F_pokazDymek(Control kontekst, String komunikat, Boolean beep, Point? korekta = null)
      {
        if (PokazDymek != null)
          PokazDymek(kontekst, komunikat, string.Empty, beep, korekta);
      }
      public static void F_wylaczDymek()
      {
        if (ZamknijDymek != null)
          ZamknijDymek();
      }
    }

    #endregion Dialogi Modalne

    public static void F_beep()
    {
      // The settings instance is read on each call, so toggling UzywajBeepera takes effect at
      // once.
      if (Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.UzywajBeepera)
        SystemSounds.Beep.Play();
    }

    static IPresenterInterface i_presenter = null;
    /// <summary>
    /// Static and shared; F_wyswietlMenuKontekstowe depends on it being set.
    /// </summary>
    public static IPresenterInterface IPresenter
    {
        get { return i_presenter; }
        set { i_presenter = value; }
    }

    System.DateTime? m_timestampZwroty;
    public System.DateTime? TimestampZwroty
    {
      get { return this.m_timestampZwroty; }
      set { this.m_timestampZwroty = value; }
    }

    System.DateTime? m_timestampFakturyDetaliczne;
    public System.DateTime? TimestampFakturyDetaliczne
    {
      get { return this.m_timestampFakturyDetaliczne; }
      set { this.m_timestampFakturyDetaliczne = value; }
    }
    #endregion
  }
}
