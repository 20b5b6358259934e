/*
 * Models one sales document at the till, such as a receipt, invoice or return, and derives its
 * printed, fiscal and export values from its positions and payment forms. Positions enter through
 * F_dodajPozycje, which keeps running gross, net, discount and total sums. F_podsumujDokument
 * later rebuilds the per-rate VAT table from the same positions, and DodajPodsumowanieVATDoWydruku
 * and UsunPodsumowanieVATPodWydruku add or remove a totals row in that table. WyliczPlatnosci
 * turns the payment forms into per-kind totals and export amounts, and checks that card and
 * instalment payments point to one external form. Setting Typ, Uwagi or Powiazany raises an event,
 * while the sync status is the one document field that raises the change flag and the one carried
 * by the memento copy.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Threading;
using Forest.Urzadzenia.ObiektyUstawien;
using System.Xml.Serialization;
using Forest.Obiekty.Narzedzia;
using Forest.Fiskalizacja.Wspolne;
using MiviNor;

namespace Forest.Obiekty
{
    /// <summary>
    /// Marked Serializable, so binary serialization walks all instance fields, including the
    /// delegate fields behind the events and the subscribers they hold.
    /// </summary>
    [Serializable]
    public class Dokument : ITypizowany, IIdentyfikowalny, IComparable, IMemento
    {
        private bool m_powiadamiajOZmianieTypuDokumentu = true;
        public bool PowiadamiajOZmianieTypuDokumentu
        {
            get { return m_powiadamiajOZmianieTypuDokumentu; }
            set { m_powiadamiajOZmianieTypuDokumentu = value; }
        }

        //zmienne do obslugi rabatow wdrozenia 11.07.2013
        private bool m_czyOrabatowane = false;
        public bool CzyOrabatowane
        {
            get { return m_czyOrabatowane; }
            set
            {
                m_czyOrabatowane = value;
            }
        }
        private bool m_czyKonczycOdRazu = false;

        public bool CzyKonczycOdRazu
        {
            get { return m_czyKonczycOdRazu; }
            set { m_czyKonczycOdRazu = value; }
        }

        /// <summary>
        /// Raised by the Powiazany setter with the newly linked document, which may be null.
        /// </summary>
        public delegate void PresenterDokumentPowiazanyZmianaDelegat(Dokument dokument);
        public event PresenterDokumentPowiazanyZmianaDelegat ZmianaDokumentPowiazany;
        /// <summary>
        /// Raised by the Typ setter on every assignment, even when the value does not change; the
        /// constructor taking a type writes the field directly and raises nothing.
        /// </summary>
        public event ZmianaTypuDokumentuDelegat ZmianaTypuDokumentu;
        public delegate void ZmianaTypuDokumentuDelegat(Dokument.TypDokumentuEnum typ);
        /// <summary>
        /// Raised by the Uwagi setter with the new note text.
        /// </summary>
        public event ZmianaUwagDokumentuDelegat ZmianaUwagDokumentu;
        public delegate void ZmianaUwagDokumentuDelegat(string uwagi);

        #region Fiskalizacja faktur uproszczonych

        /// <summary>
        /// Chooses between the full and simplified variant of a Faktura: TypSlownie,
        /// TypSlownieMultidokumenty, StworzNumerIdentyfikacyjnyNabywcy and IdNabywcyDrukowany
        /// branch on it, but only when Typ is Faktura.
        /// </summary>
        private bool m_czyUproszczona;
        public bool CzyUproszczona
        {
            get { return m_czyUproszczona; }
            set { m_czyUproszczona = value; }
        }

        //Wdrozenie 3.06.2013 - unieważnienia dokumentów
        private StatusUniewaznienia m_statusUniewaznienia;
        /// <summary>
        /// Read by Waznosc and ZwrocOpisStatusuUniewaznienia; only the Wazny value counts as valid.
        /// </summary>
        public StatusUniewaznienia StatusUniewaznienia
        {
            get { return m_statusUniewaznienia; }
            set { m_statusUniewaznienia = value; }
        }
        #endregion

        #region wdrożenie 19.09.2013 dane o nabywcy

        TypNumeruIdNabywcy m_typNrIdentNabywcy;
        public TypNumeruIdNabywcy TypNrIdentNabywcy
        {
            get { return m_typNrIdentNabywcy; }
            set { m_typNrIdentNabywcy = value; }
        }
        string m_nrIdentNabywcy = string.Empty;

        /// <summary>
        /// While the type is Brak the getter returns an empty string but the field keeps its
        /// number, so switching the type back from Brak brings the old number back.
        /// </summary>
        public string NrIdentNabywcy
        {
            get
            {
                if (m_typNrIdentNabywcy == TypNumeruIdNabywcy.Brak)
                    return "";
                return m_nrIdentNabywcy;
            }
            set { m_nrIdentNabywcy = value; }
        }

        /// <summary>
        /// Label put in front of the buyer number; Brak and any value outside the three named kinds
        /// give an empty string.
        /// </summary>
        public string TypNumeruIdNabywcySlownie
        {
            get
            {
                switch (TypNrIdentNabywcy)
                {
                    case TypNumeruIdNabywcy.Brak:
                        return string.Empty;
                    case TypNumeruIdNabywcy.NIP:
                        return "NIP";
                    case TypNumeruIdNabywcy.PESEL:
                        return "PESEL";
                    case TypNumeruIdNabywcy.REGON:
                        return "REGON";
                    default:
                        return string.Empty;
                }
            }
        }
        /// <summary>
        /// Print label right-padded with spaces to at least 14 characters so the number after it
        /// lines up: NIP gives "NIP nabywcy:" (12 characters) plus two spaces, PESEL and REGON give
        /// exactly 14 with no padding, and Brak gives 14 spaces.
        /// </summary>
        public string TypNumeruIdNabywcyWydruk
        {
            get
            {
                string wynik = TypNrIdentNabywcy == TypNumeruIdNabywcy.Brak ? string.Empty : string.Format("{0} nabywcy:", TypNumeruIdNabywcySlownie);
                if (wynik.Length < 14)
                {
                    wynik += new string(' ', 14 - wynik.Length);
                }

                return wynik;
            }
        }

        /// <summary>
        /// Joins label and number as "NIP: number"; empty when the type is Brak, so a stored number
        /// is not shown then.
        /// </summary>
        public string IdentyfikatorNabywcy
        {
            get
            {
                if (TypNrIdentNabywcy == TypNumeruIdNabywcy.Brak)
                    return string.Empty;
                return string.Format("{0}: {1}", TypNumeruIdNabywcySlownie, NrIdentNabywcy);
            }
        }

        /// <summary>
        /// Text flag "0" or "1" that looks only at the type, so a set type with an empty number
        /// still gives "1".
        /// </summary>
        public string FlagaIdentyfikatoraNabywcy
        {
            get { return TypNrIdentNabywcy == TypNumeruIdNabywcy.Brak ? "0" : "1"; }
        }
        #endregion

        #region wdrożenie 24.09.2013 Raport Sprzedaży FSrw i Zwroty
        //protokol zwrotu
        private RodzajZwrotuEnum m_rodzajZwrotu;
        /// <summary>
        /// The return kind applies only to Zwrot documents: the getter reports Nieokreslony for any
        /// other Typ, and the setter drops the value unless Typ is already Zwrot, so Typ has to be
        /// set before this property.
        /// </summary>
        public RodzajZwrotuEnum RodzajZwrotu
        {
            get
            {
                if (Typ != Dokument.TypDokumentuEnum.Zwrot)
                    return RodzajZwrotuEnum.Nieokreslony;
                return m_rodzajZwrotu;
            }
            set
            {
                if (Typ == Dokument.TypDokumentuEnum.Zwrot)
                    m_rodzajZwrotu = value;
            }
        }
        /// <summary>
        /// Reads the property, not the field, so any document that is not a return gets
        /// "Nieokreślony" here.
        /// </summary>
        public string RodzajZwrotuOpis
        {
            get
            {
                string wynik = string.Empty;
                switch (RodzajZwrotu)
                {
                    case RodzajZwrotuEnum.Nieokreslony:
                        wynik = "Nieokreślony";
                        break;
                    case RodzajZwrotuEnum.OczywistaPomylka:
                        wynik = "Oczywista pomyłka";
                        break;
                    case RodzajZwrotuEnum.Reklamacja:
                        wynik = "Reklamacja";
                        break;
                    case RodzajZwrotuEnum.ZwrotZeSprzedazy:
                        wynik = "Zwrot ze sprzedaży";
                        break;
                    default:
                        break;
                }
                return wynik;
            }
        }

        /// <summary>
        /// The whole return clause as one constant; ProtokolZwrotu builds its text from
        /// ProtokolZwrotuPrefix and PROTOKOL_ZWROTU_SUFFIX instead.
        /// </summary>
        public const string KLAUZULA_ZWROT = "Niniejszy dokument stanowi protokół zwrotu w rozumieniu paragrafu 3 ust. 4 pkt 7 rozporządzenia Ministra Finansów w sprawie kas rejestrujących z 14 marca 2013r. (Dz.U. z 2013r. poz. 363)";

        public const string PROTOKOL_ZWROTU_SUFFIX = "Ministra Finansów w sprawie kas rejestrujących z 14 marca 2013r. (Dz.U. z 2013r. poz. 363).";
        /// <summary>
        /// The suffix is added only after a non-empty prefix, so Nieokreslony yields an empty
        /// string rather than a bare suffix.
        /// </summary>
        public string ProtokolZwrotu
        {
            get
            {
                string wynik = ProtokolZwrotuPrefix;
                if (!string.IsNullOrEmpty(wynik))//gdy pusty string to nie mamy drukować protokołu
                {
                    wynik += PROTOKOL_ZWROTU_SUFFIX;
                }
                return wynik;
            }
        }
        /// <summary>
        /// Reads the field m_rodzajZwrotu, not the RodzajZwrotu property, so the document type is
        /// not checked here. Reklamacja and ZwrotZeSprzedazy share the return-protocol opening,
        /// OczywistaPomylka gets the obvious-error opening, and any other value gives an empty
        /// string. Each opening ends with a space and is completed by PROTOKOL_ZWROTU_SUFFIX.
        /// </summary>
        public string ProtokolZwrotuPrefix
        {
            get
            {
                if (m_rodzajZwrotu == RodzajZwrotuEnum.Reklamacja || m_rodzajZwrotu == RodzajZwrotuEnum.ZwrotZeSprzedazy)
                    return "Niniejszy dokument stanowi protokół zwrotu w rozumieniu paragrafu 3 ust. 4 pkt 7 rozporządzenia ";
                if (m_rodzajZwrotu == RodzajZwrotuEnum.OczywistaPomylka)
                    return "Niniejszy dokument potwierdza wystąpienie oczywistej pomyłki zgodnie z paragrafem 3 ust. 5 rozporządzenia ";
                return string.Empty;
            }
        }

        //eksport zwroty w xml
        DateTime? m_dataSprzedazyZwracanego = DateTime.Now;

        /// <summary>
        /// The backing field starts at the object's creation time, so the fallback to DataOtwarcia
        /// applies only after null has been assigned; either way the getter returns a value.
        /// </summary>
        public DateTime? DataSprzedazyPowiazanego
        {
            get { return m_dataSprzedazyZwracanego.HasValue ? m_dataSprzedazyZwracanego.Value : m_dataOtwarcia; }
            set { m_dataSprzedazyZwracanego = value; }
        }
        string m_imieNazwiskoKlienta = string.Empty;

        /// <summary>
        /// Starts empty; DaneEwidencjiZwrotuWypelnione requires it to be non-empty for a Zwrot
        /// document.
        /// </summary>
        public string ImieNazwiskoKlienta
        {
            get { return m_imieNazwiskoKlienta; }
            set { m_imieNazwiskoKlienta = value; }
        }

        /// <summary>
        /// UniewaznionySOS is described as reversible and UniewaznionySysHandl as final; a value
        /// not listed gives an empty string.
        /// </summary>
        public string ZwrocOpisStatusuUniewaznienia()
        {
            string wynik = string.Empty;
            switch (m_statusUniewaznienia)
            {
                case StatusUniewaznienia.Wazny:
                    wynik = "Dokument zachowuje ważność";
                    break;
                case StatusUniewaznienia.UniewaznionySOS:
                    wynik = "Dokument został unieważniony lokalnie w sklepie - operację można wycofać.";
                    break;
                case StatusUniewaznienia.UniewaznionySysHandl:
                    wynik = "Dokument został unieważniony w systemie handlowym - operacji nie można cofnąć";
                    break;
                default:
                    break;
            }
            return wynik;
        }

        /// <summary>
        /// True only for Wazny; both invalidation states count as not valid.
        /// </summary>
        public bool Waznosc
        {
            get { return m_statusUniewaznienia == StatusUniewaznienia.Wazny; }
        }
        #endregion

        #region wdrożenie przeniesienie blokady dokumentu do serwera z dnia 16.07.2014
        /// <summary>
        /// The explicit numbers fix each state's integer value regardless of member order.
        /// </summary>
        public enum StanOtwarciaDokumentuEnum
        {
            Otwarty = 0,
            Zamkniety = 1,
            Anulowany = 2,
            // Kinds that the code names besides the ones above.
            Fiskalny = 3,
        }

        StanOtwarciaDokumentuEnum m_stanOtwarciaDokumentu;
        public StanOtwarciaDokumentuEnum StanOtwarciaDokumentu
        {
            get { return m_stanOtwarciaDokumentu; }
            set { m_stanOtwarciaDokumentu = value; }
        }
        #endregion

        #region wdrożenia list formy płatności dla dokumentu
        /// <summary>
        /// Payment forms in the order entered. WyliczPlatnosci, SumaWplat, the grouping and
        /// PobierzTekstFormPlatnosciDokumentu all loop over this list, so assigning null through
        /// the setter makes those loops throw.
        /// </summary>
        List<FormaPlatnosci> m_formyPlatnosci = new List<FormaPlatnosci>();

        public List<FormaPlatnosci> FormyPlatnosci
        {
            get { return m_formyPlatnosci; }
            set { m_formyPlatnosci = value; }
        }

        /// <summary>
        /// Recomputed on each read, so every access returns new objects, and changing them does not
        /// touch FormyPlatnosci.
        /// </summary>
        public List<FormaPlatnosci> ZgrupowaneFormyPlatnosci
        {
            get
            {
                return F_ZgrupujFormyPlatnosci();
            }
        }

        /// <summary>
        /// Merges payment forms that share a Nazwa into one new FormaPlatnosci that holds only that
        /// name and the summed Kwota; its other fields stay at their defaults. Example: Gotówka 20,
        /// Karta 30 and Gotówka 5 give Gotówka 25 and Karta 30. Amounts are summed as entered,
        /// without the currency conversion done in WyliczPlatnosci.
        /// </summary>
        List<FormaPlatnosci> F_ZgrupujFormyPlatnosci()
        {
            Dictionary<string, FormaPlatnosci> zgrupowaneFormyPlatnosci = new Dictionary<string, FormaPlatnosci>();
            foreach (FormaPlatnosci fp in m_formyPlatnosci)
            {
                if (!zgrupowaneFormyPlatnosci.ContainsKey(fp.Nazwa))
                {
                    FormaPlatnosci grupowana = new FormaPlatnosci();
                    grupowana.Nazwa = fp.Nazwa;
                    zgrupowaneFormyPlatnosci.Add(fp.Nazwa, grupowana);
                }
                zgrupowaneFormyPlatnosci[fp.Nazwa].Kwota += fp.Kwota;
            }
            return new List<FormaPlatnosci>(zgrupowaneFormyPlatnosci.Values);
        }
        #endregion

        #region Wdrożenie Multikas 3.4.3.0 - obsługa centralnej kasy

        /// <summary>
        /// Kasa, z której pochodzi dokument (dokumenty centralnej kasy mogą być prezentowane w szerszym kontekście, patrz MultikasaRow)
        /// </summary>
        private Kasa m_kasa;
        public Kasa Kasa
        {
            get { return m_kasa; }
            set { m_kasa = value; }
        }

        /// <summary>
        /// Element powiązany
        /// </summary>
        private Dokument m_Powiazany;
        /// <summary>
        /// Stores the link first and then notifies subscribers with the new value, so handlers that
        /// read Powiazany already see it.
        /// </summary>
        public Dokument Powiazany
        {
            get { return m_Powiazany; }
            set
            {
                m_Powiazany = value;
                if (ZmianaDokumentPowiazany != null)
                    ZmianaDokumentPowiazany(value);
            }
        }

        /// <summary>
        /// Informacja o tym, czy dokument został uznany za grupowy. Dokument grupuje inne dokumenty, jeśli przynajmniej jeden dokument od pewnego czasu nie może zostać 
        /// wyświetlony jako pojedynczy dokument (np. główne zasilenie ma wiele podzasileń)
        /// Domyślnie: false
        /// </summary>
        private bool m_Grupowy;
        public bool Grupowy
        {
            get { return m_Grupowy; }
            set { m_Grupowy = value; }
        }


        #endregion

        #region Wdrożenie: 3.4.3.0 - dane o walucie płatności

        private Waluta m_Waluta;
        /// <summary>
        /// WyliczPlatnosci compares each payment's currency symbol with this one, so it must be set
        /// before that call.
        /// </summary>
        public Waluta Waluta
        {
            get { return m_Waluta; }
            set { m_Waluta = value; }
        }
        #endregion

        #region MULTIKAS - 3.4.3.0

        /// <summary>
        /// The sync state as the set-aside (Zdublowany, written by OdlozDokument) and not-synchronised marks are written to the database.
        /// </summary>
        public enum EnumStatusSynchronizacji
        {
            /// <summary>
            /// Each member is defined through a SyncStatusEnum value, so casting between the two
            /// keeps the meaning: NieSynchronizowany is 0 and Zdublowany is 3.
            /// </summary>
            NieSynchronizowany = SyncStatusEnum.do_synchronizacji,
            Zdublowany = SyncStatusEnum.odłożony
        }
        /// <summary>
        /// Values 0 to 4 are the distinct states; the aliases at the end reuse 3 and 0.
        /// </summary>
        public enum SyncStatusEnum
        {
            do_synchronizacji = 0,
            zsynchronizowany = 1,
            błąd = 2,
            odłożony = 3
            , do_zatwierdzenia = 4,
            // The same values under the other names that the code uses.
            Odlozony = odłożony,
            doSynchronizacji = do_synchronizacji,
        }

        private SyncStatusEnum m_sync;

        /// <summary>
        /// Raises the change flag only when the status actually changes, and the flag stays set
        /// until ResetujFlageZmiany. Among this class's fields only this setter raises it, so
        /// BylaZmiana reports the sync status plus the positions' own flags.
        /// </summary>
        public SyncStatusEnum Sync
        {
            get { return m_sync; }
            set
            {
                if (value != m_sync)
                    m_zmieniony = true;
                m_sync = value;
            }
        }

        /// <summary>
        /// Free-text detail that ZwrocOpisStanu appends after the status message when it is not
        /// empty.
        /// </summary>
        private string m_InfoSync;

        public string InfoSync
        {
            get { return m_InfoSync; }
            set { m_InfoSync = value; }
        }

        private Uzytkownik m_Wystawil;

        public Uzytkownik Wystawil
        {
            get { return m_Wystawil; }
            set { m_Wystawil = value; }
        }

        private string m_NumerPelny;
        public string NumerPelny
        {
            get { return m_NumerPelny; }
            set { m_NumerPelny = value; }
        }

        private int m_Numer;

        public int Numer
        {
            get { return m_Numer; }
            set { m_Numer = value; }
        }

        private string m_NumerRozszerzenie;

        public string NumerRozszerzenie
        {
            get { return m_NumerRozszerzenie; }
            set { m_NumerRozszerzenie = value; }
        }

        /// <summary>
        /// Static, so one dictionary is shared by all Dokument instances instead of belonging to
        /// one document; the setter replaces it for all of them.
        /// </summary>
        private static Dictionary<int?, decimal> m_ilosciZakupionychTowarow = new Dictionary<int?, decimal>();

        public static Dictionary<int?, decimal> IlosciZakupionychTowarow
        {
            get { return Dokument.m_ilosciZakupionychTowarow; }
            set { Dokument.m_ilosciZakupionychTowarow = value; }
        }
        #endregion

        /// <summary>
        /// Dodaje numer unikatowy dla dokumentu, od numeru 1 do wartości maksymalnej integera.
        /// </summary>
        private static int GetId()
        {
            // Increments the shared counter atomically and returns it; starting from zero, the
            // first document gets 1, the next 2, and so on.
            Interlocked.Increment(ref m_currentCode);
            return m_currentCode;
        }

        private TypDokumentuEnum m_typDokumentu;

        /// <summary>
        /// RodzajZwrotu, StanFiskalizacji, the type texts and the packaging split in
        /// F_podsumujDokument all read this value.
        /// </summary>
        public TypDokumentuEnum Typ
        {
            get { return m_typDokumentu; }
            set
            {
                m_typDokumentu = value;
                if (ZmianaTypuDokumentu != null)
                    ZmianaTypuDokumentu(m_typDokumentu);
            }
        }

        /// <summary>
        /// A Paragon with no contractor, or with the contractor whose Id is 1, is a plain receipt,
        /// and any other contractor makes it a named one; Faktura splits on CzyUproszczona; types
        /// without their own branch, Zwrot included, fall back to the enum name.
        /// </summary>
        public string TypSlownie
        {
            get
            {
                if (m_typDokumentu == TypDokumentuEnum.Paragon)
                {
                    if (m_kontrahent == null || m_kontrahent.Id == 1)
                        return "Paragon";
                    return "Paragon Imienny";
                }
                if (m_typDokumentu == TypDokumentuEnum.FakturaDetaliczna)
                    return "Faktura VAT Detaliczna";
                if (m_typDokumentu == TypDokumentuEnum.Faktura)
                {
                    if (!m_czyUproszczona)
                        return "Faktura VAT";
                    else
                        return "Faktura VAT uproszczona";
                }
                // For a value that several TypDokumentuEnum members share, Enum.ToString may
                // return any of their names.
                return m_typDokumentu.ToString();
            }
        }

        /// <summary>
        /// Short codes: PA or PI for anonymous or named receipts, FD, FS or FU for full or
        /// simplified invoices, and ZW for returns; the contractor test is the same as in
        /// TypSlownie, and other types fall back to the enum name.
        /// </summary>
        public string TypSlownieMultidokumenty
        {
            get
            {
                if (m_typDokumentu == TypDokumentuEnum.Paragon)
                {
                    if (m_kontrahent == null || m_kontrahent.Id == 1)
                        return "PA";
                    return "PI";
                }
                if (m_typDokumentu == TypDokumentuEnum.FakturaDetaliczna)
                    return "FD";
                if (m_typDokumentu == TypDokumentuEnum.Faktura)
                {
                    if (!m_czyUproszczona)
                        return "FS";
                    else
                        return "FU";
                }
                if (m_typDokumentu == TypDokumentuEnum.Zwrot)
                    return "ZW";
                return m_typDokumentu.ToString();
            }
        }

        private bool m_cennikNettoBrutto;
        public bool CennikNettoBrutto
        {
            get { return m_cennikNettoBrutto; }
            set { m_cennikNettoBrutto = value; }
        }

        private string m_tytul;
        public string Tytul
        {
            get { return m_tytul; }
            set { m_tytul = value; }
        }

        private Podmiot m_kontrahent;
        public Podmiot Kontrahent
        {
            get { return m_kontrahent; }
            set { m_kontrahent = value; }
        }

        private decimal m_sumaBrutto;
        /// <summary>
        /// The getter rounds with decimal.Round, which uses banker's rounding (10.125 gives 10.12),
        /// while F_dodajPozycje rounds each line away from zero; the setter stores the value
        /// unrounded.
        /// </summary>
        public decimal SumaBrutto
        {
            get { return decimal.Round(m_sumaBrutto, 2); }
            set { m_sumaBrutto = value; }
        }
        /// <summary>
        /// uwzględnia wpłaty w walutach
        /// </summary>
        public decimal SumaWplat
        {
            get
            {
                // Adds only positive main-currency amounts, and the result is never less than
                // WartoscCalkowita: payments of 50 and 30 on a total of 100 give 100, while a
                // single payment of 120 gives 120.
                decimal sumaWplat = 0;
                foreach (FormaPlatnosci fp in m_formyPlatnosci)
                {
                    if (fp.KwotaWWalucieGlownej > 0)
                        sumaWplat += fp.KwotaWWalucieGlownej;
                }
                if (sumaWplat < m_wartoscCalkowita)
                    sumaWplat = m_wartoscCalkowita;
                return sumaWplat;
            }
        }
        public decimal GotowkaEksport { get; set; }
        public decimal RatyEksport { get; set; }
        public int? PowiazanaKarta { get; set; }
        public int? PowiazanaRaty { get; set; }
        public int? KredytDni { get; set; }

        /// <summary>
        /// Rebuilds all per-kind totals, the two export amounts and the three link fields from
        /// FormyPlatnosci, so it can be called again after the list changes. rzucWyjatek chooses
        /// between throwing on inconsistent payments and going on without the check;
        /// domyslnieZamienBonNaGotowke decides where vouchers marked TAKIE_JAK_W_PARAMETRACH are
        /// exported. Waluta must be set on the document and on every payment form, since their
        /// symbols are compared.
        /// </summary>
        public void WyliczPlatnosci(bool domyslnieZamienBonNaGotowke, bool rzucWyjatek)
        {
            // Resetting first makes the method repeatable; without it a second call would add
            // every amount twice.
            PowiazanaKarta = null;
            PowiazanaRaty = null;
            KredytDni = null;
            m_gotowkaRazem = 0;
            m_kartaRazem = 0;
            m_bonRazem = 0;
            m_kredytKupieckiRazem = 0;
            m_przelewRazem = 0;
            m_ratyRazem = 0;
            GotowkaEksport = 0;
            RatyEksport = 0;

            foreach (FormaPlatnosci fp in FormyPlatnosci)
            {
                decimal tmpKwota;
                // Amounts already in the document currency pass through unchanged; others are
                // converted at the form's rate and rounded to cents away from zero, e.g. 12.34 at
                // a rate of 4.321 gives 53.32114, stored as 53.32.
                if (fp.Waluta.Symbol.Equals(m_Waluta.Symbol))
                    tmpKwota = fp.Kwota;
                else
                    tmpKwota = Math.Round(fp.Kwota * fp.Waluta.Kurs, 2, MidpointRounding.AwayFromZero);

                switch (fp.Typ)
                {
                    case FormaPlatnosci.FormaPlatnosciTypEnum.Gotówka:
                        m_gotowkaRazem += tmpKwota;
                        GotowkaEksport += tmpKwota;
                        break;

                    // The first card payment fixes PowiazanaKarta to its external form id, or to
                    // -1 when it has none. Each later card is compared with it, and two cards
                    // without an external form count as matching. A mismatch throws only when
                    // rzucWyjatek is set; otherwise the first link is kept and the amount is still
                    // counted.
                    case FormaPlatnosci.FormaPlatnosciTypEnum.Karta:
                        if (PowiazanaKarta != null)
                        {
                            if (PowiazanaKarta != -1 || fp.FormaPlatnosciZewn != null)
                                if (PowiazanaKarta != (fp.FormaPlatnosciZewn == null ? -1 : fp.FormaPlatnosciZewn.Id))
                                    if (rzucWyjatek)
                                        throw new Exception("Dokument ma przypisane formy płatności kartą powiązane z różnymi formami płatności z Systemu Handlowego");
                        }
                        else
                        {
                            if (fp.FormaPlatnosciZewn == null)
                                PowiazanaKarta = -1;
                            else
                                PowiazanaKarta = fp.FormaPlatnosciZewn.Id;
                        }
                        m_kartaRazem += tmpKwota;
                        break;
                    case FormaPlatnosci.FormaPlatnosciTypEnum.Bon:
                        // Only instalment-centre vouchers take part in the PowiazanaRaty link,
                        // using the same first-wins rule as cards; Kredyt payments below use the
                        // same field, so vouchers and credit must point to one external form.
                        if (fp.BonEnum == FormaPlatnosci.EksportSprzedazyBONEnum.CENTRUM_RATALNE)
                        {
                            if (PowiazanaRaty != null)
                            {
                                if (PowiazanaRaty != -1 || fp.FormaPlatnosciZewn != null)
                                    if (PowiazanaRaty != (fp.FormaPlatnosciZewn == null ? -1 : fp.FormaPlatnosciZewn.Id))
                                        if (rzucWyjatek)
                                            throw new Exception("Dokument ma przypisane formy płatności bonem lub kredytem powiązane z różnymi formami płatności z Systemu Handlowego");
                            }
                            else
                            {
                                if (fp.FormaPlatnosciZewn == null)
                                    PowiazanaRaty = -1;
                                else
                                    PowiazanaRaty = fp.FormaPlatnosciZewn.Id;
                            }
                        }
                        // Routes the voucher amount for export: CENTRUM_RATALNE always goes to
                        // instalments, ZAMIEN_NA_GOTOWKE to cash, and TAKIE_JAK_W_PARAMETRACH by
                        // domyslnieZamienBonNaGotowke. An instalment export on a Paragon without a
                        // named contractor throws when rzucWyjatek is set. Any other BonEnum value
                        // is counted only in the voucher total below.
                        switch (fp.BonEnum)
                        {
                            case FormaPlatnosci.EksportSprzedazyBONEnum.CENTRUM_RATALNE:
                                if (Typ == TypDokumentuEnum.Paragon && (Kontrahent == null || Kontrahent.Id == 1) && rzucWyjatek)
                                    throw new Exception("Forma płatności typu Bon nie może być zamieniana na Kredyt dla dokumentów typu Paragon");
                                RatyEksport += tmpKwota;
                                break;
                            case FormaPlatnosci.EksportSprzedazyBONEnum.ZAMIEN_NA_GOTOWKE:
                                GotowkaEksport += tmpKwota;
                                break;
                            case FormaPlatnosci.EksportSprzedazyBONEnum.TAKIE_JAK_W_PARAMETRACH:
                                if (domyslnieZamienBonNaGotowke)
                                    GotowkaEksport += tmpKwota;
                                else
                                {
                                    if (Typ == TypDokumentuEnum.Paragon && (Kontrahent == null || Kontrahent.Id == 1) && rzucWyjatek)
                                        throw new Exception("Forma płatności typu Bon nie może być zamieniana na Kredyt dla dokumentów typu Paragon");
                                    RatyEksport += tmpKwota;
                                }
                                break;
                        }
                        // Every voucher counts toward Bon, whatever its export routing.
                        m_bonRazem += tmpKwota;
                        break;
                    case FormaPlatnosci.FormaPlatnosciTypEnum.KredytKupiecki:

                        // Only the first merchant-credit payment sets KredytDni, from its own
                        // TerminDni or, for FORMA_POWIAZANA, from the Termin of
                        // FormaPlatnosciZewn, which must then be set. A second one throws when
                        // rzucWyjatek is set and otherwise leaves the term as it is, but its
                        // amount is still added.
                        if (KredytDni != null)
                        {
                            if (rzucWyjatek)
                                throw new Exception("Dokument ma przypisaną więcej niż jedną formę płatności typu Kredyt");
                        }
                        else
                        {
                            switch (fp.KredytForma)
                            {
                                case FormaPlatnosci.KredytKupieckiEnum.LICZBA_DNI:
                                    KredytDni = fp.TerminDni;
                                    break;
                                case FormaPlatnosci.KredytKupieckiEnum.FORMA_POWIAZANA:
                                    KredytDni = fp.FormaPlatnosciZewn.Termin;
                                    break;
                            }
                        }

                        m_kredytKupieckiRazem += tmpKwota;
                        break;
                    case FormaPlatnosci.FormaPlatnosciTypEnum.Kredyt:
                        // A credit payment with an external form is checked against an earlier
                        // PowiazanaRaty. In every other case (no earlier link, or no external form
                        // on this payment), PowiazanaRaty is overwritten with this payment's id or
                        // -1. Credit goes both into Raty and into RatyEksport.
                        if (PowiazanaRaty != null && fp.FormaPlatnosciZewn != null)
                        {
                            if (PowiazanaRaty != -1 || fp.FormaPlatnosciZewn != null)
                                if (PowiazanaRaty != fp.FormaPlatnosciZewn.Id)
                                    if (rzucWyjatek)
                                        throw new Exception("Dokument ma przypisane formy płatności bonem lub kredytem powiązane z różnymi formami płatności z Systemu Handlowego");
                        }
                        else
                        {
                            if (fp.FormaPlatnosciZewn == null)
                                PowiazanaRaty = -1;
                            else
                                PowiazanaRaty = fp.FormaPlatnosciZewn.Id;
                        }

                        m_ratyRazem += tmpKwota;
                        RatyEksport += tmpKwota;
                        break;
                    // Transfers are counted only in Przelew and feed neither export amount.
                    case FormaPlatnosci.FormaPlatnosciTypEnum.Przelew:
                        m_przelewRazem += tmpKwota;
                        break;
                    default:
                        break;
                }
            }
            // Each total is rounded to cents away from zero once at the end; converted amounts
            // were already rounded, so this mostly affects same-currency amounts with more
            // decimals.
            m_kartaRazem = Math.Round(m_kartaRazem, 2, MidpointRounding.AwayFromZero);
            m_gotowkaRazem = Math.Round(m_gotowkaRazem, 2, MidpointRounding.AwayFromZero);
            m_bonRazem = Math.Round(m_bonRazem, 2, MidpointRounding.AwayFromZero);
            m_kredytKupieckiRazem = Math.Round(m_kredytKupieckiRazem, 2, MidpointRounding.AwayFromZero);
            m_przelewRazem = Math.Round(m_przelewRazem, 2, MidpointRounding.AwayFromZero);
            m_ratyRazem = Math.Round(m_ratyRazem, 2, MidpointRounding.AwayFromZero);
            GotowkaEksport = Math.Round(GotowkaEksport, 2, MidpointRounding.AwayFromZero);
            RatyEksport = Math.Round(RatyEksport, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Per-kind totals written by WyliczPlatnosci; their setters let other code overwrite them,
        /// and the next WyliczPlatnosci call resets them to zero before summing.
        /// </summary>
        decimal m_gotowkaRazem = 0;
        public decimal Gotowka
        {
            get { return m_gotowkaRazem; }
            set { m_gotowkaRazem = value; }
        }

        decimal m_kartaRazem = 0;
        /// <summary>
        /// Obsłaga wielu form płatności
        /// </summary>
        public decimal Karta
        {
            get { return m_kartaRazem; }
            set { m_kartaRazem = value; }
        }

        decimal m_bonRazem = 0;
        public decimal Bon
        {
            get { return m_bonRazem; }
            set { m_bonRazem = value; }
        }

        decimal m_kredytKupieckiRazem = 0;
        public decimal Kredyt
        {
            get { return m_kredytKupieckiRazem; }
            set { m_kredytKupieckiRazem = value; }
        }

        decimal m_przelewRazem = 0;
        public decimal Przelew
        {
            get { return m_przelewRazem; }
            set { m_przelewRazem = value; }
        }

        decimal m_ratyRazem = 0;
        public decimal Raty
        {
            get { return m_ratyRazem; }
            set { m_ratyRazem = value; }
        }

        private bool m_poziomCeny;
        public bool PoziomCeny
        {
            get { return m_poziomCeny; }
            set { m_poziomCeny = value; }
        }

        /// <summary>
        /// Spells out the raw stored sum, not the rounded SumaBrutto value.
        /// </summary>
        public string SumaBruttoSlownie
        {
            get
            {
                return KonwerterLiczbNaSlowa.KwotaSlownie(m_sumaBrutto);
            }
        }

        private decimal m_sumaNettoPrzedRabatem;
        /// <summary>
        /// Backed by the net-before-discount sum, which F_dodajPozycje builds from rounded values
        /// of non-packaging lines.
        /// </summary>
        public decimal SumaBruttoNettoPrzedRabatem
        {
            get { return m_sumaNettoPrzedRabatem; }
            set { m_sumaNettoPrzedRabatem = value; }
        }
        private decimal m_sumaBruttoPrzedRabatem;
        public decimal SumaBruttoBruttoPrzedRabatem
        {
            get { return m_sumaBruttoPrzedRabatem; }
            set { m_sumaBruttoPrzedRabatem = value; }
        }
        private decimal m_sumaRabatu;
        /// <summary>
        /// Sum of the raw line discounts of all lines, packaging included, as added by
        /// F_dodajPozycje.
        /// </summary>
        public decimal SumaRabatu
        {
            get { return m_sumaRabatu; }
            set { m_sumaRabatu = value; }
        }
        private decimal m_sumaNetto;

        /// <summary>
        /// F_dodajPozycje adds rounded line nets, but F_podsumujDokument resets this value and
        /// replaces it with the sum of per-rate nets recomputed from gross, so it depends on which
        /// of the two ran last.
        /// </summary>
        public decimal SumaNetto
        {
            get { return m_sumaNetto; }
            set { m_sumaNetto = value; }
        }

        private string m_opis;
        /// <summary>
        /// Stores the text and then raises ZmianaUwagDokumentu; F_nazwaDlaMultiDokumentow uses the
        /// start of this text as its label.
        /// </summary>
        public string Uwagi
        {
            get { return m_opis; }
            set
            {
                m_opis = value;
                if (ZmianaUwagDokumentu != null)
                    ZmianaUwagDokumentu(value);
            }
        }
        private string m_poziomCenyPoleGT;

        /// <summary>
        /// Text decoded into a number by PoziomCenyInt.
        /// </summary>
        public string PoziomCenyPoleGT
        {
            get { return m_poziomCenyPoleGT; }
            set { m_poziomCenyPoleGT = value; }
        }
        /// <summary>
        /// This value and the one below are reset and refilled by F_podsumujDokument from packaging
        /// lines.
        /// </summary>
        private decimal m_wartoscOpakowanPrzyjetych;

        public decimal WartoscOpakowanPrzyjetych
        {
            get { return m_wartoscOpakowanPrzyjetych; }
            set { m_wartoscOpakowanPrzyjetych = value; }
        }

        private decimal m_wartoscOpakowanWydanych;

        public decimal WartoscOpakowanWydanych
        {
            get { return m_wartoscOpakowanWydanych; }
            set { m_wartoscOpakowanWydanych = value; }
        }

        private decimal m_wartoscCalkowita;

        /// <summary>
        /// Raw sum of all line gross values, packaging included, built by F_dodajPozycje; SumaWplat
        /// and CzyMozeBycFakturaUproszczona compare against it.
        /// </summary>
        public decimal WartoscCalkowita
        {
            get { return m_wartoscCalkowita; }
            set { m_wartoscCalkowita = value; }
        }

        public string WartoscCalkowitaSlownie
        {
            get
            {
                return KonwerterLiczbNaSlowa.KwotaSlownie(m_wartoscCalkowita);
            }
        }

        /// <summary>
        /// The numeric value behind Typ, for example 2 for Zwrot.
        /// </summary>
        public int F_zwrocTypDokumentu()
        {
            return (int)m_typDokumentu;
        }

        /// <summary>
        /// Members with the same value are aliases of one type: ParagonFiskalny equals Paragon and
        /// DOSW equals Zwrot, so comparisons cannot tell them apart and a switch can have a case
        /// for only one name of a value. The six base values 1 to 6 carry EnumName display
        /// attributes.
        /// </summary>
        public enum TypDokumentuEnum
        {
            [global::Forest.Obiekty.Narzedzia.EnumName("Paragon")]
            Paragon = 1,
            [global::Forest.Obiekty.Narzedzia.EnumName("Zwrot")]
            Zwrot = 2,
            [global::Forest.Obiekty.Narzedzia.EnumName("Faktura")]
            Faktura = 3,
            [global::Forest.Obiekty.Narzedzia.EnumName("Korekta")]
            Korekta = 4,
            [global::Forest.Obiekty.Narzedzia.EnumName("Faktura VAT detaliczna")]
            FakturaDetaliczna = 5,
            [global::Forest.Obiekty.Narzedzia.EnumName("Faktura uproszczona")]
            FakturaUproszczona = 6,
            // The same values under the other names that the code uses.
            Detaliczny = Paragon,
            FD = FakturaDetaliczna,
            FS = Faktura,
            FSD = FakturaDetaliczna,
            FVKorygujaca = Korekta,
            FVKorygujacaVAT = Korekta,
            FVZwykla = Faktura,
            FakturaKorektaVAT = Korekta,
            FakturaSprzedazy = Faktura,
            FakturaSprzedazyDetaliczna = FakturaDetaliczna,
            FakturaSprzedazyUproszczona = FakturaUproszczona,
            FakturaSprzedaży = Faktura,
            FakturaVAT = Faktura,
            KOR = Korekta,
            Korygujaca = Korekta,
            PA = Paragon,
            ParagonFiskalny = Paragon,
            ParagonSprzedazy = Paragon,
            ParagonZwrot = Zwrot,
            ParagonZwrotny = Zwrot,
            VatDetaliczny = FakturaDetaliczna,
            ZW = Zwrot,
            DOSW = Zwrot, // the returns that the sync sends out as ZW
            ZwrotSprzedazy = Zwrot,
            ZwrotTowaru = Zwrot,
            korektaSprzedazy = Korekta,
            ttFaktura = Faktura,
            ttFakturaKorygujaca = Korekta,
            // Kinds that the code names besides the ones above.
            DokumentMagazynowy = 8,
            DowodSprzedazy = 9,
            FakturaWewnetrzna = Zwrot, // the till's return: "faktura wewnetrzna (zwrot)"
            FormularzZwrotuKlienta = 11,
            KFaktura = 12,
            NieokreslonyDokumentHandlowy = 13,
            NotaKredytowaVAT = 14,
            ParagonFiskalnyImienny = 15,
            ParagonImienny = 16,
            ParagonKorygujacy = 17,
            ParagonWRDA = 18,
            PotwierdzenieKarty = 19,
            PozycyjnySwobodny = 20,
            Pragonzn = 21,
            Przyjecie = 22,
            PrzyjecieMagazynowe = 23,
            RachunkoParagon = 24,
            Rezerwacja = 25,
            Sprzedaz = 26,
            SprzedazDetaliczna = FakturaDetaliczna, // the retail invoice, as the nexo sync names it
            SprzedazPowtarzalny = 28,
            ZamowienieSprzedazy = 29,
            ZwrotDostawca = 30,
            ZwrotProforma = 31,
            ZwrotVAT = 32,
        }

        /// <summary>
        /// The values match TypDokumentuEnum for Paragon and Faktura only: FakturaUproszczona is 4
        /// here but 6 there, and 4 there is Korekta, so converting by number maps it to Korekta.
        /// </summary>
        public enum TypDokumentuSprzedazyEnum
        {
            [global::Forest.Obiekty.Narzedzia.EnumName("Paragon")]
            Paragon = 1,
            [global::Forest.Obiekty.Narzedzia.EnumName("Faktura")]
            Faktura = 3,
            [global::Forest.Obiekty.Narzedzia.EnumName("Faktura uproszczona")]
            FakturaUproszczona = 4
        }

        /// <summary>
        /// The setter replaces the list without recomputing any sum; only F_dodajPozycje updates
        /// the running totals as positions are added.
        /// </summary>
        public List<Pozycja> Pozycje
        {
            get { return m_pozycje; }
            set { m_pozycje = value; }
        }
        List<Pozycja> m_pozycje = new List<Pozycja>();

        /// <summary>
        /// Pozycje identyfikowane jako te, ktore sa towarami typu Opakowanie, nie przeliczane w vacie
        /// </summary>
        public List<Pozycja> Opakowania
        {
            get { return F_ZwrocOpakowania(); }
        }

        /// <summary>
        /// Returns a new list on each call, selected by each position's product type; every
        /// position must have a Towar.
        /// </summary>
        private List<Pozycja> F_ZwrocOpakowania()
        {
            return m_pozycje.FindAll(p => p.Towar.Typ == Towar.TypTowaru.Opakowanie);
        }

        /// <summary>
        /// Pozycje bez towartów typu Opakowanie
        /// </summary>
        public List<Pozycja> PozycjeBezOpakowan
        {
            get { return F_ZwrocPozycjeBezOpakowan(); }
        }

        /// <summary>
        /// The complement of Opakowania; together the two lists contain each position exactly once.
        /// </summary>
        private List<Pozycja> F_ZwrocPozycjeBezOpakowan()
        {
            return m_pozycje.FindAll(p => p.Towar.Typ != Towar.TypTowaru.Opakowanie);
        }

        #region wdrozenie 05.07.2012 - informacja o stanie zapisu do bazy danych

        /// <summary>
        /// The five documented states take the implicit values 0 to 4; the later names either reuse
        /// one of them or take 5, 8 or 9.
        /// </summary>
        public enum StanZapisuDokumentuEnum
        {
            /// <summary>
            /// Stan używany przez dokumenty, które są załadowane z pliku (w tym dokumenty otwarte, anulowane, zakończone sprawdzone)
            /// </summary>
            Niezapisywalny,
            /// <summary>
            /// Do zapisania w całości - wszystkie pozycje oraz wszystkie elementy podsumowania
            /// </summary>
            OczekujeDoZapisania,
            /// <summary>
            /// Stan na potrzeby zapisywania dokumentu sekwencyjnego, zapis bieżący - obowiązuje podpięte dane z systemu handlowego
            /// </summary>
            OczekujeDoZapisuPozycji,
            /// <summary>
            /// Stan na potrzeby zapisywania dokumentu sekwencyjnego, zapis podsumowania
            /// </summary>
            OczekujeDoPodsumowania,
            /// <summary>
            /// Dokument gotowy do wydruku do pliku na dysk
            /// </summary>
            Zapisany,
            // Kinds that the code names besides the ones above.
            DaneJuzOtrzymano = 5,
            DanePodsumowaniaNiezapisane = OczekujeDoPodsumowania,
            NaglowekNieZapisany = OczekujeDoZapisania,
            NieDotyczy = 8,
            Niezapisany = 9,
            Nowy = NaglowekNieZapisany,
            PozycjeNieZapisane = OczekujeDoZapisuPozycji,
            ZapisujeZakonczony = DanePodsumowaniaNiezapisane,
        }

        /// <summary>
        /// A new document starts at Niezapisywalny until a caller moves it on.
        /// </summary>
        private StanZapisuDokumentuEnum m_stanZapisu = StanZapisuDokumentuEnum.Niezapisywalny;

        public StanZapisuDokumentuEnum StanZapisu
        {
            get { return m_stanZapisu; }
            set { m_stanZapisu = value; }
        }

        #endregion

        private StanFiskalizacjiDokumentuEnum m_stanFiskalizacji = StanFiskalizacjiDokumentuEnum.NieDotyczy;
        /// <summary>
        /// The getter forces NieDotyczy for retail invoices, returns and corrections (and all their
        /// aliases), whatever is stored; the setter still writes the field, so the stored value
        /// reappears if Typ changes later.
        /// </summary>
        public StanFiskalizacjiDokumentuEnum StanFiskalizacji
        {
            get
            {
                if (m_typDokumentu == TypDokumentuEnum.FakturaDetaliczna || m_typDokumentu == TypDokumentuEnum.Zwrot || m_typDokumentu == TypDokumentuEnum.Korekta)
                    return StanFiskalizacjiDokumentuEnum.NieDotyczy;
                return m_stanFiskalizacji;
            }
            set { m_stanFiskalizacji = value; }
        }

        /// <summary>
        /// The first three members take 0, 1 and 2 implicitly; aliases reuse these, and the other
        /// names take 3 and values from 6 up.
        /// </summary>
        public enum StanFiskalizacjiDokumentuEnum { BladFiskalizacji, Zafiskalizowany, NieDotyczy,
        // Kinds that the code names besides the ones above.
        Bezpowrotnie = 3,
        Brak = NieDotyczy,
        BrakFiskalizacji = BladFiskalizacji,
        FiskalizacjaOczekujaca = 6,
        FiskalizacjaPrzeprowadzona = Zafiskalizowany,
        Fiskalizowany = Zafiskalizowany,
        Fiskalny = 9,
        NieFiskalizowany = 10,
        Niezatwierdzony = 11,
    }

        private int m_id;
        /// <summary>
        /// Used by CompareTo and F_zwrocId; it is separate from GuidDokumentu and IdZewn.
        /// </summary>
        public int Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        private int m_idZewn;
        public int IdZewn
        {
            get { return m_idZewn; }
            set { m_idZewn = value; }
        }

        private DateTime m_dataOtwarcia;
        /// <summary>
        /// Both constructors set it to the creation time; DataWystawieniaComparer, ToString and the
        /// fallback in DataSprzedazyPowiazanego read it.
        /// </summary>
        public DateTime DataOtwarcia
        {
            get { return m_dataOtwarcia; }
            set { m_dataOtwarcia = value; }
        }

        private int m_guidDokumentu;
        /// <summary>
        /// An int from the static counter; it is unique among documents made with the parameterless
        /// constructor and stays 0 for documents made with the type constructor.
        /// </summary>
        public int GuidDokumentu
        {
            get { return m_guidDokumentu; }
            set { m_guidDokumentu = value; }
        }

        private KategoriaDokumentu m_kategoria;
        public KategoriaDokumentu Kategoria
        {
            get { return m_kategoria; }
            set { m_kategoria = value; }
        }

        private string m_duplikatTekst;
        /// <summary>
        /// Only the type constructor sets it, to an empty string; the other constructor leaves it
        /// null.
        /// </summary>
        public string DuplikatTekst
        {
            get { return m_duplikatTekst; }
            set { m_duplikatTekst = value; }
        }

        /// <summary>
        /// Every number handed out by the parameterless constructor; the shown code only adds to
        /// it, and the duplicate check scans the whole list.
        /// </summary>
        private static List<int> m_guids = new List<int>();
        private static int m_currentCode = 0;

        /// <summary>
        /// Takes the next counter value, throws if it is already listed, and then records it; it
        /// also creates the VAT table ordered by StawkaVatComparer and stamps the opening time. Typ
        /// stays at its default of 0, which matches no TypDokumentuEnum member until it is
        /// assigned.
        /// </summary>
        public Dokument()
        {
            int id = GetId();
            foreach (int item in m_guids)
            {
                if (item == id)
                    throw new Exception("Guid już istnieje");
            }
            m_guidDokumentu = id;
            m_guids.Add(id);
            m_wartosciVat = new SortedDictionary<string, WartoscStawkiVat>(new StawkaVatComparer());
            m_dataOtwarcia = DateTime.Now;

        }

        /// <summary>
        /// Sets the type field directly, so ZmianaTypuDokumentu is not raised. It skips the
        /// counter, leaving GuidDokumentu at 0, and its VAT table uses the default string comparer
        /// instead of StawkaVatComparer.
        /// </summary>
        public Dokument(TypDokumentuEnum typ)
        {
            m_typDokumentu = typ;
            m_wartosciVat = new SortedDictionary<string, WartoscStawkiVat>();
            m_dataOtwarcia = DateTime.Now;
            m_duplikatTekst = string.Empty;
        }

        /// <summary>
        /// Per-rate VAT rows keyed by SymbolVat, plus an optional totals row under
        /// StawkaVatComparer.Razem; filled by F_podsumujDokument.
        /// </summary>
        private SortedDictionary<string, WartoscStawkiVat> m_wartosciVat;

        //14.01.2013 - wdrożenie metody, jesli kwota przekracza 450 zł, to nie może być faktura uproszczona
        public static bool CzyMozeBycFakturaUproszczona()
        {
            // Works on the context's current document, not on an instance. Packaging is taken out
            // of the total: issued packaging (quantity 0 or more) is subtracted and the absolute
            // value of returned packaging is added back. Example: goods 400, packaging issued 30
            // and packaging returned -10 give WartoscCalkowita 420, and 420 - 30 + 10 = 400
            // passes; exactly 450 still passes.
            Dokument bd = Kontekst.KontekstInstance.BiezacyDokument;

            decimal sumaOpakowania = bd.Pozycje.Where(poz => poz.Towar.Typ == Towar.TypTowaru.Opakowanie && poz.Ilosc >= 0).Sum(poz => poz.WartoscBrutto);
            decimal sumaOpakowaniaBO = Math.Abs(bd.Pozycje.Where(poz => poz.Towar.Typ == Towar.TypTowaru.Opakowanie && poz.Ilosc < 0).Sum(poz => poz.WartoscBrutto));

            return bd.WartoscCalkowita - sumaOpakowania + sumaOpakowaniaBO <= 450;
        }

        public static bool CzyFakturaUproszczonaPrawnieDopuszczona()
        {
            // True only strictly after the fixed cut-off moment, compared against the local clock.
            DateTime dataOdKiedyUproszczone = new DateTime(2013, 1, 1);
            return DateTime.Now > dataOdKiedyUproszczone;
        }
        
        /// <summary>
        /// Sprawdza czy dokument ma wypełnione wszystkie pola do ewidencji.
        /// </summary>
        public bool DaneEwidencjiZwrotuWypelnione()
        {
            // Only returns need this data: a Zwrot needs a customer name and a defined return
            // kind, and any other type passes.
            if (Typ == TypDokumentuEnum.Zwrot)
            {
                return (!string.IsNullOrEmpty(ImieNazwiskoKlienta) && RodzajZwrotu != RodzajZwrotuEnum.Nieokreslony && DataSprzedazyPowiazanego != null);
            }
            return true;
        }

        public NumerIdentNabywcyFiskalizacja StworzNumerIdentyfikacyjnyNabywcy(FiskalizacjaIdNabywcyParametr parametry)
        {
            NumerIdentNabywcyFiskalizacja wynik = new NumerIdentNabywcyFiskalizacja();
            // For an individual contractor the per-type parameter decides (PAi for receipts, FSu
            // or FS for invoices by CzyUproszczona), and NIP is preferred over PESEL; other types
            // give nothing. Such a contractor does not reach the else branch even when its
            // parameter is off. For a missing or non-individual contractor, only a Paragon with
            // FiskalizujIdNabywcyPA copies the document's own number and type. In every other case
            // the result stays as freshly constructed.
            if (Kontrahent != null && Kontrahent.Indywidualny) // osoba prywatna
            {
                bool fiskalizuj = false;
                switch (this.Typ)
                {
                    case TypDokumentuEnum.Paragon:
                        fiskalizuj = parametry.FiskalizujIdNabywcyPAi;
                        break;
                    case TypDokumentuEnum.Faktura:
                        fiskalizuj = CzyUproszczona ? parametry.FiskalizujIdNabywcyFSu : parametry.FiskalizujIdNabywcyFS;
                        break;
                }
                if (fiskalizuj)
                {
                    if (!string.IsNullOrEmpty(Kontrahent.NIP))
                    {
                        wynik.TypNumeruIdentNabywcy = TypNumeruIdNabywcy.NIP;
                        wynik.NumerIdentNabywcy = Kontrahent.NIP;
                    }
                    else if (!string.IsNullOrEmpty(Kontrahent.PESEL))
                    {
                        wynik.TypNumeruIdentNabywcy = TypNumeruIdNabywcy.PESEL;
                        wynik.NumerIdentNabywcy = Kontrahent.PESEL;
                    }
                }
            }
            else if (Typ == TypDokumentuEnum.Paragon && parametry.FiskalizujIdNabywcyPA)
            {
                wynik.NumerIdentNabywcy = NrIdentNabywcy;
                wynik.TypNumeruIdentNabywcy = TypNrIdentNabywcy;
            }
            return wynik;
        }

        public bool IdNabywcyDrukowany(FiskalizacjaIdNabywcyParametr parametry)
        {
            // Checks in this order: a document number on a Paragon follows FiskalizujIdNabywcyPA;
            // otherwise a contractor with NIP or PESEL follows the per-type parameter; anything
            // else gives false. Unlike StworzNumerIdentyfikacyjnyNabywcy, it does not look at
            // Kontrahent.Indywidualny.
            if ((TypNrIdentNabywcy != TypNumeruIdNabywcy.Brak) && (!string.IsNullOrEmpty(NrIdentNabywcy))
                && Typ == TypDokumentuEnum.Paragon)
            {
                return parametry.FiskalizujIdNabywcyPA;
            }
            if (Kontrahent != null && (!string.IsNullOrEmpty(Kontrahent.NIP) || !string.IsNullOrEmpty(Kontrahent.PESEL)))
            {
                switch (this.Typ)
                {
                    case TypDokumentuEnum.Paragon:
                        return parametry.FiskalizujIdNabywcyPAi;
                    case TypDokumentuEnum.Faktura:
                        if (!CzyUproszczona)
                            return parametry.FiskalizujIdNabywcyFS;
                        return parametry.FiskalizujIdNabywcyFSu;
                }
            }
            return false;
        }

        #region IMemento Members
        /// <summary>
        /// Change flag for the document's own data; BylaZmiana also asks each position.
        /// </summary>
        private bool m_zmieniony;
        /// <summary>
        /// Clears the document's flag and each position's flag, so the current state becomes the
        /// new baseline.
        /// </summary>
        public void ResetujFlageZmiany()
        {
            m_zmieniony = false;
            foreach (Pozycja p in m_pozycje)
                p.ResetujFlageZmiany();
        }

        /// <summary>
        /// True if the document's own flag or any position reports a change; it stops at the first
        /// change found.
        /// </summary>
        public bool BylaZmiana()
        {
            if (m_zmieniony)
                return true;
            foreach (Pozycja p in m_pozycje)
                if (p.BylaZmiana())
                    return true;
            return false;
        }
        #endregion

        #region IIdentyfikowalny Members

        public int F_zwrocId()
        {
            return m_id;
        }

        #endregion

        #region IComparable Members

        public int CompareTo(object obj)
        {
            // obj must be a Dokument, otherwise the cast throws.
            return m_id.CompareTo(((Dokument)obj).Id);
        }

        public class DataWystawieniaComparer : IComparer<Dokument>
        {
            /// <summary>
            /// Orders documents by DataOtwarcia, earliest first; neither argument may be null.
            /// </summary>
            public int Compare(Dokument x, Dokument y)
            {
                return x.DataOtwarcia.CompareTo(y.DataOtwarcia);
            }
        }

        #endregion

        #region IMemento Members

        public object UtworzKopie()
        {
            // The copy carries only the sync status. Building it goes through the parameterless
            // constructor, so each snapshot takes a new number from the shared counter and list.
            return new Dokument() { m_sync = this.m_sync };
        }

        public void WczytajKopie(object kopia)
        {
            // Restores only the sync status, writing the field directly, so the change flag raised
            // by the Sync setter is left as it is.
            Dokument dok = (Dokument)kopia;
            this.m_sync = dok.m_sync;
        }

        #endregion

        public List<WartoscStawkiVat> WartosciStawekVat
        {
            // A new list on each read, but its rows are the same objects as in the table, so
            // changing a row's values changes the document; it includes the totals row while one
            // is present.
            get { return new List<WartoscStawkiVat>(m_wartosciVat.Values); }

        }

        #region fiskalizacja faktur uproszczonych - 21.07.2011
        private string m_nazwaNabywcy = string.Empty;
        /// <summary>
        /// Zwraca lub ustawia nazwę nabywcy dla faktur uproszczonych
        /// </summary>
        public string NazwaNabywcy
        {
            get { return m_nazwaNabywcy; }
            set { m_nazwaNabywcy = value; }
        }
        #endregion

        /// <summary>
        /// One row of the VAT table: gross, net and VAT for one rate symbol, or the document totals
        /// when Podsumowanie is set.
        /// </summary>
        [Serializable]
        public class WartoscStawkiVat
        {
            private decimal m_wartoscBrutto;
            private decimal m_wartoscNetto;
            private decimal m_wartoscVat;
            private bool m_podsumowanie;
            private string symbolVat;
            private decimal? m_stawkaVat;
            private string m_vatNazwa;

            public bool Podsumowanie
            {
                get { return m_podsumowanie; }
                set { m_podsumowanie = value; }
            }

            public decimal WartoscBrutto
            {
                get { return m_wartoscBrutto; }
                set { m_wartoscBrutto = value; }
            }
            public decimal WartoscNetto
            {
                get { return m_wartoscNetto; }
                set { m_wartoscNetto = value; }
            }
            public decimal WartoscVat
            {
                get { return m_wartoscVat; }
                set { m_wartoscVat = value; }
            }
            /// <summary>
            /// A fraction such as 0.23, as used by the 1 + rate division in F_podsumujDokument and
            /// by the percent format; null means exempt.
            /// </summary>
            public decimal? StawkaVat
            {
                get { return m_stawkaVat; }
                set { m_stawkaVat = value; }
            }

            public string SymbolVat
            {
                get { return symbolVat; }
                set { symbolVat = value; }
            }

            /// <summary>
            /// The percent format multiplies by 100, so 0.23 prints as "Stawka VAT 23%" and 0.08 as
            /// "Stawka VAT 8%"; totals rows and null rates get their fixed texts first.
            /// </summary>
            public override string ToString()
            {
                if (m_podsumowanie)
                    return "RAZEM";
                if (!m_stawkaVat.HasValue)
                    return "Zwolniona z podatku VAT";
                return string.Format("Stawka VAT {0:0%}", m_stawkaVat.Value);
            }

            public string VatNazwa
            {
                get { return m_vatNazwa; }
                set { m_vatNazwa = value; }
            }
        }

        public void UsunPodsumowanieVATPodWydruku()
        {
            // Leaves only rate rows in the table; does nothing when there is no totals row.
            if (m_wartosciVat.ContainsKey(StawkaVatComparer.Razem))
                m_wartosciVat.Remove(StawkaVatComparer.Razem);
        }

        public void DodajPodsumowanieVATDoWydruku()
        {
            // Adds at most one totals row, because a second call returns early. Its sums come from
            // all rows present at that moment, so it belongs after F_podsumujDokument, which
            // clears the table and with it any earlier totals row.
            string symbolRazem = StawkaVatComparer.Razem;
            if (m_wartosciVat.ContainsKey(symbolRazem))
                return;
            decimal sumaNetto = 0, sumaBrutto = 0, sumaVat = 0;
            foreach (var item in m_wartosciVat.Keys)
            {
                sumaNetto += m_wartosciVat[item].WartoscNetto;
                sumaBrutto += m_wartosciVat[item].WartoscBrutto;
                sumaVat += m_wartosciVat[item].WartoscVat;
            }
            Dokument.WartoscStawkiVat wsVat = new Dokument.WartoscStawkiVat();
            wsVat.Podsumowanie = true;
            wsVat.VatNazwa = "";
            wsVat.WartoscBrutto = sumaBrutto;
            wsVat.WartoscNetto = sumaNetto;
            wsVat.WartoscVat = sumaVat;
            wsVat.SymbolVat = symbolRazem;
            m_wartosciVat.Add(wsVat.SymbolVat, wsVat);
        }

        public void F_podsumujDokument()
        {
            // Rebuilds the VAT table and packaging values from the positions. Packaging lines with
            // a negative net, or every packaging line on a Zwrot, count as received and the rest
            // as issued, and none of them enter the VAT table. Other lines are grouped by
            // SymbolVat, summing rounded gross and net.
            m_wartosciVat.Clear();
            m_wartoscOpakowanPrzyjetych = 0;
            m_wartoscOpakowanWydanych = 0;
            List<string> symboleVat = new List<string>();
            foreach (Pozycja p in m_pozycje)
            {
                if (p.Towar.Typ == Towar.TypTowaru.Opakowanie)
                {
                    if (p.WartoscNetto < 0 || this.Typ == TypDokumentuEnum.Zwrot)
                        m_wartoscOpakowanPrzyjetych = m_wartoscOpakowanPrzyjetych + p.WartoscNetto;
                    else
                        m_wartoscOpakowanWydanych += p.WartoscNetto;
                }
                else
                {
                    if (!m_wartosciVat.ContainsKey(p.Towar.SymbolVat))
                    {
                        WartoscStawkiVat wVat = new WartoscStawkiVat();
                        wVat.VatNazwa = p.Towar.VatNazwa;
                        wVat.StawkaVat = p.Towar.StawkaVat;
                        wVat.SymbolVat = p.Towar.SymbolVat;
                        m_wartosciVat.Add(wVat.SymbolVat, wVat);
                        symboleVat.Add(wVat.SymbolVat);
                    }
                    WartoscStawkiVat wartoscVat = m_wartosciVat[p.Towar.SymbolVat];
                    wartoscVat.WartoscBrutto += Math.Round(p.WartoscBrutto, 2, MidpointRounding.AwayFromZero);
                    wartoscVat.WartoscNetto += Math.Round(p.WartoscNetto, 2, MidpointRounding.AwayFromZero);
                }
            }
            // SumaNetto is rebuilt here from the group nets, replacing what F_dodajPozycje
            // accumulated; packaging stays out of it.
            m_sumaNetto = 0;
            foreach (var item in symboleVat)
            {
                WartoscStawkiVat wv = m_wartosciVat[item];
                if (wv.StawkaVat.HasValue)
                {
                    // The net of a rated group is recomputed from its gross and overrides the
                    // summed line nets: gross 123.00 at 0.23 gives 100.00 net and 23.00 VAT, and
                    // gross 10.00 at 0.08 gives 9.259…, rounded to 9.26 net and 0.74 VAT.
                    wv.WartoscNetto = Math.Round(wv.WartoscBrutto / (1 + wv.StawkaVat.Value), 2, MidpointRounding.AwayFromZero);
                    wv.WartoscVat = wv.WartoscBrutto - wv.WartoscNetto;
                }
                else
                {
                    // Exempt groups keep net equal to gross and carry no VAT.
                    wv.WartoscNetto = wv.WartoscBrutto;
                    wv.WartoscVat = 0;
                }
                m_sumaNetto += wv.WartoscNetto;
            } //daje wynik ceny jako netto
        }

        public decimal SumaVat
        {
            get
            {
                // Sums WartoscVat over every row, and the totals row counts as a row: with one
                // rate row of 23.00 and the totals row present, the result is 46.00, so it should
                // be read when no totals row is present.
                decimal sumaVAT = 0;
                foreach (string key in m_wartosciVat.Keys)
                {
                    sumaVAT += m_wartosciVat[key].WartoscVat;
                }
                return sumaVAT;
            }
        }

        public int PoziomCenyInt()
        {
            // "cennik1" to "cennik10" map to 1 to 10; any other text, null included, gives 1.
            switch (m_poziomCenyPoleGT)
            {
                case "cennik1":
                    return 1;
                case "cennik2":
                    return 2;
                case "cennik3":
                    return 3;
                case "cennik4":
                    return 4;
                case "cennik5":
                    return 5;
                case "cennik6":
                    return 6;
                case "cennik7":
                    return 7;
                case "cennik8":
                    return 8;
                case "cennik9":
                    return 9;
                case "cennik10":
                    return 10;
                default:
                    return 1;
            }
        }

        public Pozycja F_zwrocPozycje(int nr)
        {
            // nr is a zero-based index into Pozycje; an index outside the list throws
            // ArgumentOutOfRangeException.
            return m_pozycje[nr];
        }

        public void F_odwrocZnakiWDanych()
        {
            // Negates every quantity and amount of positions, payments, sums and VAT rows in
            // place. SumaBrutto is read through its rounding getter, so 10.125 becomes -10.12
            // after one call and 10.12 after two.
            foreach (Pozycja poz in Pozycje)
            {
                poz.Ilosc = -poz.Ilosc;
                poz.WartoscBruttoPrzedRabatem = -poz.WartoscBruttoPrzedRabatem;
                poz.WartoscBrutto = -poz.WartoscBrutto;
                poz.WartoscNettoPrzedRabatem = -poz.WartoscNettoPrzedRabatem;
                poz.WartoscNetto = -poz.WartoscNetto;
                poz.WartoscRabatu = -poz.WartoscRabatu;
                poz.WartoscVat = -poz.WartoscVat;
            }
            foreach (FormaPlatnosci fpl in FormyPlatnosci)
                fpl.Kwota = -fpl.Kwota;

            WartoscCalkowita = -WartoscCalkowita;
            SumaBrutto = -SumaBrutto;
            SumaBruttoBruttoPrzedRabatem = -SumaBruttoBruttoPrzedRabatem;
            SumaBruttoNettoPrzedRabatem = -SumaBruttoNettoPrzedRabatem;
            SumaNetto = -SumaNetto;
            SumaRabatu = -SumaRabatu;
            WartoscOpakowanPrzyjetych = -WartoscOpakowanPrzyjetych;
            WartoscOpakowanWydanych = -WartoscOpakowanWydanych;

            // WartosciStawekVat is a new list holding the stored rows, so the table itself is
            // negated, the totals row included when present.
            foreach (WartoscStawkiVat wsVat in WartosciStawekVat)
            {
                wsVat.WartoscBrutto = -wsVat.WartoscBrutto;
                wsVat.WartoscNetto = -wsVat.WartoscNetto;
                wsVat.WartoscVat = -wsVat.WartoscVat;
            }
        }
        
        /// <summary>
        /// The document type at the moment the first position was added, recorded by
        /// F_dodajPozycje.
        /// </summary>
        private TypDokumentuEnum m_TypDokumentyPrzedPierwszaPozycja;

        public TypDokumentuEnum TypDokumentyPrzedPierwszaPozycja
        {
            get { return m_TypDokumentyPrzedPierwszaPozycja; }
            set { m_TypDokumentyPrzedPierwszaPozycja = value; }
        }

        public void F_dodajPozycje(Pozycja pozycja)
        {
            // Captured only when the list is empty, so it records the type at the first position;
            // if Pozycje is later replaced by an empty list, the next add captures it again.
            if (m_pozycje.Count == 0)
                m_TypDokumentyPrzedPierwszaPozycja = m_typDokumentu;
            m_pozycje.Add(pozycja);
            
            // Only non-packaging lines feed the gross, net and before-discount sums, each rounded
            // to cents away from zero first, while WartoscCalkowita and SumaRabatu take every line
            // unrounded: a line of 12.345 gross adds 12.35 to SumaBrutto but 12.345 to
            // WartoscCalkowita.
            if (pozycja.Towar.Typ != Towar.TypTowaru.Opakowanie)
            {
                m_sumaBrutto += Math.Round(pozycja.WartoscBrutto, 2, MidpointRounding.AwayFromZero);
                m_sumaBruttoPrzedRabatem += Math.Round(pozycja.WartoscBruttoPrzedRabatem, 2, MidpointRounding.AwayFromZero);
                m_sumaNetto += Math.Round(pozycja.WartoscNetto, 2, MidpointRounding.AwayFromZero);
                m_sumaNettoPrzedRabatem += Math.Round(pozycja.WartoscNettoPrzedRabatem, 2, MidpointRounding.AwayFromZero);
            }
            m_wartoscCalkowita += pozycja.WartoscBrutto;
            m_sumaRabatu += pozycja.WartoscRabatu;
        }

        public int F_liczbaPozycji()
        {
            return m_pozycje.Count;
        }

        /// <summary>
        /// Rabaty udzielone przy sumowaniu dokumentu
        /// </summary>
        private decimal m_udzielonyRabatKoncowy = 0.0m;

        public decimal UdzielonyRabatKoncowy
        {
            get { return m_udzielonyRabatKoncowy; }
            set { m_udzielonyRabatKoncowy = value; }
        }

        public static string SkrotTypuDokumentu(TypDokumentuEnum typ)
        {
            // Uses the type alone: unlike TypSlownieMultidokumenty, it gives "FSd" for retail
            // invoices and does not split receipts by contractor or invoices by CzyUproszczona;
            // other types fall back to the enum name.
            switch (typ)
            {
                case TypDokumentuEnum.Faktura:
                    return "FS";
                case TypDokumentuEnum.Paragon:
                    return "PA";
                case TypDokumentuEnum.Zwrot:
                    return "ZW";
                case TypDokumentuEnum.FakturaDetaliczna:
                    return "FSd";
                default:
                    return typ.ToString();
            }
        }

        public string PobierzTekstFormPlatnosciDokumentu()
        {
            // Only forms with a positive amount count. Cash, card and any other kind each set a
            // flag, and the combination picks the text, e.g. cash 50 plus a transfer of 20 gives
            // "Gotówka/Inne". Other kinds alone, or no positive amount at all (an empty list
            // included), give " Inne " with surrounding spaces.
            string zwracana = "Gotówka";
            bool wystepujeGotowka = m_formyPlatnosci.Exists(fpl => fpl.Typ == FormaPlatnosci.FormaPlatnosciTypEnum.Gotówka && fpl.Kwota > 0);
            bool wystepujeKarta = m_formyPlatnosci.Exists(fpl => fpl.Typ == FormaPlatnosci.FormaPlatnosciTypEnum.Karta && fpl.Kwota > 0);
            bool wystepujeInna = m_formyPlatnosci.Exists(fpl => fpl.Typ != FormaPlatnosci.FormaPlatnosciTypEnum.Gotówka && fpl.Typ != FormaPlatnosci.FormaPlatnosciTypEnum.Karta && fpl.Kwota > 0);
            if (wystepujeGotowka && wystepujeKarta && wystepujeInna)
                zwracana = "Gotówka/Karta/Inne";
            else if (wystepujeGotowka && wystepujeKarta && !wystepujeInna)
                zwracana = "Gotówka/Karta";
            else if (wystepujeGotowka && !wystepujeKarta && wystepujeInna)
                zwracana = "Gotówka/Inne";
            else if (wystepujeGotowka && !wystepujeKarta && !wystepujeInna)
                zwracana = "Gotówka";
            else if (!wystepujeGotowka && wystepujeKarta && wystepujeInna)
                zwracana = "Karta/Inne";
            else if (!wystepujeGotowka && wystepujeKarta && !wystepujeInna)
                zwracana = "Karta";
            else
                zwracana = " Inne ";
            return zwracana;
        }

        public string NazwaTypu
        {
            get { return "dokument"; }
        }

        public string ZwrocOpisStanu()
        {
            string wynik;
            // The SyncStatusEnum aliases share values with these cases and get the same texts; a
            // non-empty InfoSync is appended after a blank line.
            switch (m_sync)
            {
                case SyncStatusEnum.błąd:
                    wynik = "Wystąpił błąd podczas zapisu do systemu handlowego";
                    break;
                case SyncStatusEnum.do_synchronizacji:
                    wynik = "Dokument oczekuje na zapisanie do systemu handlowego.";
                    break;
                case SyncStatusEnum.odłożony:
                    wynik = "Dokument został oznaczony jako odłożony.";
                    break;
                case SyncStatusEnum.zsynchronizowany:
                    wynik = "Dokument został poprawnie zapisany do systemu handlowego.";
                    break;
                case SyncStatusEnum.do_zatwierdzenia:
                    wynik = "Dokument oczekuje na zatwierdzenie.";
                    break;
                default:
                    wynik = string.Empty;
                    break;
            }
            if (!string.IsNullOrEmpty(m_InfoSync))
                return string.Format("{0}\n\nInformacja: {1}", wynik, m_InfoSync);
            return wynik;
        }

        public void UstawNaDodatnie()
        {
            // For Zwrot only, makes quantities, payment amounts and WartoscCalkowita positive;
            // position values, other sums and the VAT table keep their signs, and other types are
            // left untouched.
            if (m_typDokumentu == TypDokumentuEnum.Zwrot)
            {
                foreach (var item in Pozycje)
                {
                    item.Ilosc = Math.Abs(item.Ilosc);
                }
                foreach (var item in FormyPlatnosci)
                {
                    item.Kwota = Math.Abs(item.Kwota);
                }
                WartoscCalkowita = Math.Abs(WartoscCalkowita);
            }
        }
        /// <summary>
        /// Shown after the type code by F_nazwaDlaMultiDokumentow when the document has no notes.
        /// </summary>
        public int LicznikMultiDokumentow { get; set; }

        public string F_nazwaDlaMultiDokumentow()
        {
            // Builds a two-line label: the first line is the notes, or, when there are none, the
            // type code and LicznikMultiDokumentow; the second line is the formatted total.
            string wartoscCalkowita = Przeliczenia.F_zwrocSformatowanaKwote(WartoscCalkowita);
            // Notes up to 14 characters are kept whole, and longer ones are cut to 11 characters
            // plus "...", so a 20-character note shows as 14 characters; with no notes, an
            // anonymous receipt with counter 3 shows "PA 3".
            string poczOpisu = string.IsNullOrEmpty(Uwagi) ? null : Uwagi.Length <= 14 ? Uwagi : string.Format("{0}...", Uwagi.Substring(0, 11));
            return poczOpisu == null ? string.Format("{0} {1}{2}{3}", TypSlownieMultidokumenty, LicznikMultiDokumentow, Environment.NewLine, wartoscCalkowita) : string.Format("{0}{1}{2}", poczOpisu, Environment.NewLine, wartoscCalkowita);
        }

        // The till's lists of documents (a receipt to return or to invoice) show a document by its number, date and value.
        public override string ToString()
        {
            // Number, opening date to the minute and formatted total, separated by two spaces; a
            // null NumerPelny shows as empty text, since string.Format does that for null
            // arguments.
            return string.Format("{0}  {1:yyyy-MM-dd HH:mm}  {2}", NumerPelny, DataOtwarcia, Przeliczenia.F_zwrocSformatowanaKwote(WartoscCalkowita));
        }

    }
}
