/*
 * Holds the settings of the sales stations and shows them for editing in a property grid, grouped
 * by category and labelled with display names, descriptions and type converters. Which properties
 * the grid shows depends on TypParametrow. UstawWidocznosc uses reflection to rewrite the
 * Browsable flag on the attribute objects that TypeDescriptor returns for the whole type, so the
 * last call affects every instance. Some setters keep related options consistent: online
 * fiscalization, multi-documents, online saving and fiscal invoice printing switch each other off.
 * They also refresh visibility, because two properties are shown only when other values allow it.
 * UtworzKopie and WczytajKopie make a working copy for a dialog and later load the edited values
 * back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Forest.Obiekty.Narzedzia;
using Forest.Urzadzenia.ObiektyUstawien;
using BoolConverter = Forest.Urzadzenia.ObiektyUstawien.BoolConverter;

namespace Forest.Obiekty
{
    /// <summary>
    /// Settings object edited through a custom converter and copied through the IMemento pair
    /// UtworzKopie and WczytajKopie. Most properties are thin wrappers over private fields. A few
    /// setters have cross-effects: FiskalizacjaOnLineSprzedazy, MultiDokumenty,
    /// ZapisOnLineSprzedazy, DrukujFakturyFiskalnie, ObslugaPromocji, OkresZwroty,
    /// OkresFakturyDetaliczne and DomyslnyDokument. Changing any of these means checking both the
    /// visibility rules and the copy methods.
    /// </summary>
    [TypeConverter(typeof(ParametrySystemuConverter))]
    public class ParametrySystemu : IMemento
    {
        /// <summary>
        /// Returns the master list of property names whose visibility UstawWidocznosc may change. A
        /// property missing from this list keeps the Browsable value declared on it. For example,
        /// PrefiksKlienta stays hidden under every parameter group. A new array is built on each
        /// call, so a caller that changes the result does not affect later calls.
        /// </summary>
        public static string[] GrtPropNames()
        {
            // Only membership matters, because UstawWidocznosc tests the list with Contains. The
            // order of the names has no effect. A name with no matching property is never matched.
            var Res = new List<string>() { "TypLogowania", "TypDologowania", "DomyslnyDokument", "BiezacyCennik", "KontrolaStanowMagazynowych", "AktualizujStanyMagazynowe", "ObcinajNieznaczaceCyfryWIlosci",
                "KodKreskowyUcinajWiodace", "IdentyfikacjaKoduKreskowego", "TrybPracyZmianowej", "Zacheta", "ZachetaPoPozycji", "ZamknijAplikacjePoWylogowaniu", "ZamknijAplikacjePoSesji", "FiskalizacjaOnLineSprzedazy",
                "WydrukStornoFiskalizacjaOffline", "IloscBuforowanychCennikow", "InterwalDialogu", "SzufladaOtwarcieMoment", "SciezkaEdytoraXml", "UzywajBeepera", "ZapisOnLineSprzedazy", "TowaryPowiazane",
                "CenaOtwarta", "DoWazenia", "MozliwoscGraficznegoWydrukuParagonu", "MozliwoscGraficznegoWydrukuFaktury", "MozliwoscTekstowegoWydrukuParagonu", "MozliwoscTekstowegoWydrukuFaktury",
                "MultiDokumenty", "OkresZwroty", "OkresFakturyDetaliczne", "ZezwalajNaZWDoPANiefiskalnego", "ZezwalajNaFSDDoPANiefiskalnego", "DaneEwidZwrotowWymagane", "DomyslnyRabatKwotowy",
                "DrukujFakturyFiskalnie", "FiskalizujFakturyZOpakowaniami", "FiskalizujParagony", "FiskalizujFaktury", "FiskalizujIdNabywcyPA", "FiskalizujIdNabywcyPAi", "FiskalizujIdNabywcyFS", "FiskalizujIdNabywcyFSu", "DodajPozycjeDoFakturyDetalicznej",
                "ZezwalajNaZWdlaFakturyDetalicznej", "KontrolaNIP", "KontrahenciFSu", "DodatkoweKodyKreskowe", "ObslugaPromocji", "StrategiaRabatowania", "StosowaniePromocji", "OplatyDodatkowe", "ZgodaNaWysylanieInformacji"};
            
            // The list is turned into an array so that callers get a fixed-size snapshot.
            return Res.ToArray();
        }

        #region TypParametrow
        /// <summary>
        /// The parameter group currently shown. A new instance created with the parameterless
        /// constructor starts at WSZYSTKIE (0) without running UstawWidocznosc.
        /// </summary>
        TypPrametrowEnum typParametrow;
        /// <summary>
        /// Hidden from the grid itself. RefreshProperties.All makes a property grid query all
        /// properties again after the group changes, so the new Browsable flags take effect.
        /// </summary>
        [Browsable(false), RefreshProperties(RefreshProperties.All)]
        public TypPrametrowEnum TypParametrow
        {
            // Returns the stored group without recomputing visibility.
            get { return typParametrow; }
            // The setter applies visibility first and only then stores the group.
            set {
                // This order is harmless because UstawWidocznosc works from its argument, not from
                // typParametrow. Later refreshes from other setters pass the stored field.
                UstawWidocznosc(value);
                // Stored so that setters such as FiskalizacjaOnLineSprzedazy can reapply the same
                // group after changing a dependent value.
                typParametrow = value;
            }
        }
        #endregion

        /// <summary>
        /// Leaves visibility untouched. The grid shows whatever flags the type's attributes were
        /// last given by any instance.
        /// </summary>
        public ParametrySystemu()
        {
        }

        /// <summary>
        /// Goes through the TypParametrow property so that the visibility for the group is applied
        /// at construction time.
        /// </summary>
        public ParametrySystemu(TypPrametrowEnum typ)
        {
            TypParametrow = typ;
        }

        /// <summary>
        /// Predefiniowane wartości ilości towarów zdefiniowane w wydzieleniu
        /// </summary>
        List<PredefiniowanaIlosc> m_predefiniowaneIlosci;
        /// <summary>
        /// List of predefined quantities. It is null until a caller assigns one, and the getter
        /// returns the stored reference as it is.
        /// </summary>
        [Browsable(false)]
        public List<PredefiniowanaIlosc> PredefiniowaneIlosci
        {
            // Returns the same list object, so a caller that changes it changes the state of this
            // instance.
            get { return m_predefiniowaneIlosci; }
            set {
                m_predefiniowaneIlosci = value;
            }
        }

        /// <summary>
        /// Program nadzorujący synchronizację.
        /// </summary>
        [Browsable(false)]
        public KontrolerSynchronizacjiEnum KontrolerSynchronizacji
        {
            // Reads m_kontroler, which is declared further down with the INI-related fields. Its
            // default is Zarzadzanie (0).
            get { return m_kontroler; }
            set
            {
                // Plain assignment with no validation or visibility refresh.
                m_kontroler = value;
            }
        }

        #region Ustawienie widoczności parametrów
        /// <summary>
        /// First sets visibility for the selected group, then applies the two dependent rules. Each
        /// property in the master list becomes visible exactly when its name is in the group's
        /// list. Properties outside the master list keep their declared Browsable value.
        /// </summary>
        private void UstawWidocznosc(TypPrametrowEnum typPrametrowEnum)
        {
            // Descriptors are taken for the type, not for this instance, so the rewritten
            // attributes are shared by every ParametrySystemu object.
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(this.GetType());
            // The master list, used both as the filter in the loop below and as the visible list
            // for WSZYSTKIE.
            List<string> wszystkie = new List<string>(ParametrySystemu.GrtPropNames());
            // Assigned in every branch of the switch below.
            List<string> widoczne;

            // Picks the names that stay visible for the requested group.
            switch (typPrametrowEnum)
            {
                // Login group: shows only the five cashier login and session options.
                case TypPrametrowEnum.LOGOWANIE:
                    // ZamknijAplikacjePoSesji is declared Browsable(false), but being both on this
                    // list and on the master list makes it visible here.
                    widoczne = new List<string> { "TypLogowania", "TypDologowania", "TrybPracyZmianowej", "ZamknijAplikacjePoSesji", "ZamknijAplikacjePoWylogowaniu" };
                    break;
                // Sales group: document defaults, stock control, returns, retail invoices, NIP
                // control and extra barcodes.
                case TypPrametrowEnum.SPRZEDAZ:
                    // Every name listed here is also on the master list, so each one becomes
                    // visible in this group.
                    widoczne = new List<string> { "DomyslnyDokument", "TowaryPowiazane", "KontrolaStanowMagazynowych", "AktualizujStanyMagazynowe", "ZapisOnLineSprzedazy", "MultiDokumenty",
                        "DodajPozycjeDoFakturyDetalicznej", "ZezwalajNaZWdlaFakturyDetalicznej", "ZezwalajNaZWDoPANiefiskalnego", "ZezwalajNaFSDDoPANiefiskalnego",
                        "DaneEwidZwrotowWymagane", "KontrolaNIP", "DodatkoweKodyKreskowe" };
                    break;
                // Printing and fiscalization group.
                case TypPrametrowEnum.WYDRUKI:
                    // WydrukStornoFiskalizacjaOffline is listed, but the second overload can still
                    // hide it when online fiscalization is on.
                    widoczne = new List<string> { "MozliwoscGraficznegoWydrukuFaktury", "MozliwoscGraficznegoWydrukuParagonu", "MozliwoscTekstowegoWydrukuFaktury",
                        "MozliwoscTekstowegoWydrukuParagonu", "FiskalizacjaOnLineSprzedazy", "WydrukStornoFiskalizacjaOffline", "UzywajBeepera", "DrukujFakturyFiskalnie",
                        "FiskalizacjaIdNabywcy", "FiskalizujFaktury", "FiskalizujParagony", "OplatyDodatkowe" };
                    break;
                // WSZYSTKIE, and any value outside the declared members, shows every property on
                // the master list.
                default:
                    // Reuses the master list itself, so every listed name counts as visible.
                    widoczne = wszystkie;
                    break;
            }

            // Walks all properties of the type, including ones never shown in the grid.
            foreach (PropertyDescriptor pd in properties)
            {
                // Only properties on the master list are touched. Others keep their declared
                // Browsable value.
                if (wszystkie.Contains(pd.Name))
                {
                    // Reads the Browsable attribute object attached to this property's descriptor.
                    BrowsableAttribute ba = (BrowsableAttribute)pd.Attributes[typeof(BrowsableAttribute)];
                    // The private field is written only when an attribute object was found.
                    if (ba != null)
                    {
                        // BrowsableAttribute exposes its value read-only, so the private instance
                        // field named by PolaAtrybutow.Browsable is set through reflection. The
                        // field is set to true when the name is in the group's list, otherwise
                        // false.
                        ba.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, BindingFlags.NonPublic | BindingFlags.Instance)
                                    .SetValue(ba, widoczne.Contains(pd.Name));
                    }
                }
            }

            // Applied after the loop so that the two dependent rules override what the loop set
            // for those two properties.
            UstawWidocznosc(widoczne);
        }
        /// <summary>
        /// Narrows the visibility of two properties by the current values of other settings. A null
        /// list counts as "every group". The other setters call this through the first overload
        /// with the stored group.
        /// </summary>
        private void UstawWidocznosc(List<String> widoczne)
        {
            //d Widoczność dla braku fisk online sprzedaży
            BrowsableAttribute ba = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["WydrukStornoFiskalizacjaOffline"].Attributes[typeof(BrowsableAttribute)];
            // The storno option is shown only with offline fiscalization and only when the group
            // includes it. For example, WYDRUKI with m_fiskalizacjaOnLine true hides it. The
            // string lookup throws if this property is ever renamed.
            ba.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, BindingFlags.NonPublic | BindingFlags.Instance)
                        .SetValue(ba, !m_fiskalizacjaOnLine && (widoczne == null || widoczne.Contains("WydrukStornoFiskalizacjaOffline")));

            //d Widoczność dla wydruku faktur z opakowaniami
            ba = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["FiskalizujFakturyZOpakowaniami"].Attributes[typeof(BrowsableAttribute)];
            // The option for invoices with packaging is shown only while fiscal invoice printing
            // is on. None of the three group lists names it, so only WSZYSTKIE can show it. Under
            // WSZYSTKIE it appears as soon as DrukujFakturyFiskalnie is true.
            ba.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, BindingFlags.NonPublic | BindingFlags.Instance)
                        .SetValue(ba, DrukujFakturyFiskalnie && (widoczne == null || widoczne.Contains("FiskalizujFakturyZOpakowaniami")));
        }
        #endregion
        #region Domyślny dokument
        #region Enumy
        /// <summary>
        /// Parametr określający obowiązek wprowadzania ceny dla towarów z otwartą ceną.
        /// </summary>
        [TypeConverter(typeof(EnumConverter<CenaOtwartaEnum>))]
        public enum CenaOtwartaEnum
        {
            /// <summary>
            /// Tak
            /// </summary>
            [EnumName("Tak")]
            Tak,
            /// <summary>
            /// Nie
            /// </summary>
            [EnumName("Nie")]
            Nie,
            /// <summary>
            /// Gdy cena zerowa
            /// </summary>
            [EnumName("Tylko gdy cena zerowa")]
            TylkoGdyCenaZerowa,
            // Kinds that the code names besides the ones above.
            BrutoZDokumentu = 3,
            /// <summary>
            /// Explicit numbers continue from TylkoGdyCenaZerowa (2). This gives the stored
            /// integers 0 to 6 one member each, so a stored number always maps back to one name.
            /// </summary>
            Domyslna = 4,
            /// <summary>
            /// Value 5, one of the four members that have no EnumName label.
            /// </summary>
            OryginalnaCena = 5,
            /// <summary>
            /// Value 6, the highest value of this enum.
            /// </summary>
            Wezwanie = 6,
        }

        /// <summary>
        /// Parametr określający, czy uwzględniać ilości przypisane do dodatkowych kodów kreskowych.
        /// </summary>
        [TypeConverter(typeof(EnumConverter<DodatkoweKodyKresk>))]
        public enum DodatkoweKodyKresk
        {
            /// <summary>
            /// Nie uwzględniaj kodów
            /// </summary>
            [EnumName("nie uwzględniaj")]
            Nie_uwzgledniaj_kody,
            /// <summary>
            /// Uwzględnij kody
            /// </summary>
            [EnumName("uwzględniaj")]
            Uwzgledniaj_kody,
            // Kinds that the code names besides the ones above.
            Brak = Nie_uwzgledniaj_kody,
            /// <summary>
            /// Brak and LeadingGTIN only add names for 0 and 1. For a shared value, .NET does not
            /// fix which name ToString returns, so text output may show either name.
            /// </summary>
            LeadingGTIN = Uwzgledniaj_kody,
        }

        /// <summary>
        /// Parametr określający, w jaki sposób identyfikować kody kreskowe odczytane ze skanera.
        /// </summary>
        [TypeConverter(typeof(EnumConverter<SposobIdentyfikacjiKoduKreskowegoEnum>))]
        public enum SposobIdentyfikacjiKoduKreskowegoEnum
        {
            /// <summary>
            /// Zawsze stałe
            /// </summary>
            [EnumName("Stały")]
            Staly,
            /// <summary>
            /// Zawsze zmienne
            /// </summary>
            [EnumName("Zmienny")]
            Zmienny,
            /// <summary>
            /// Najpierw stałe, potem zmienne
            /// </summary>
            [EnumName("Stały - zmienny")]
            StalyZmienny,
            /// <summary>
            /// Najpierw zmienne a potem stałe
            /// </summary>
            [EnumName("Zmienny - stały")]
            ZmiennyStaly,
            // Kinds that the code names besides the ones above.
            NajpierwZmienny = ZmiennyStaly,
            /// <summary>
            /// Towar is another name for Staly (0). It adds no new stored value.
            /// </summary>
            Towar = Staly,
            /// <summary>
            /// Towar_NajpierwZmienny is the same number as StalyZmienny (2), so comparing against
            /// either name gives the same result.
            /// </summary>
            Towar_NajpierwZmienny = StalyZmienny,
        }

        /// <summary>
        /// Parametr określający, co robić z fakturami, które zawierają pozycje z opakowaniami.
        /// </summary>
        [TypeConverter(typeof(EnumConverter<FakturaZOpakowaniami>))]
        public enum FakturaZOpakowaniami
        {
            /// <summary>
            /// Zakończ z błędem
            /// </summary>
            [EnumName("Zakończ z błędem")]
            ZakonczZBledem,
            /// <summary>
            /// Zamień na paragon
            /// </summary>
            [EnumName("Zamień na paragon")]
            ZamienNaParagon,
            // Kinds that the code names besides the ones above.
            KieszonkowyParagon = 2,
            /// <summary>
            /// Rozdziel shares 1 with ZamienNaParagon. KieszonkowyParagon (2) and the explicit
            /// values below are the only new numbers.
            /// </summary>
            Rozdziel = ZamienNaParagon,
            /// <summary>
            /// Value 4. No member of this enum holds 3.
            /// </summary>
            UKasier = 4,
            /// <summary>
            /// Value 5, which has no EnumName label.
            /// </summary>
            WDodatkowychLiniach = 5,
            /// <summary>
            /// Value 6, the highest value of this enum.
            /// </summary>
            WRazemZPozycjami = 6,
        }

        /// <summary>
        /// Parametr określający, czy faktury mają być rejestrowane na drukarkach fiskalnych.
        /// </summary>
        [TypeConverter(typeof(EnumConverter<FiskalizacjaFaktur>))]
        public enum FiskalizacjaFaktur
        {
            /// <summary>
            /// Nie drukować faktur na drukarce fiskalnej
            /// </summary>
            [EnumName("Nigdy")]
            Nie,
            /// <summary>
            /// Drukować faktury na drukarce fiskalnej
            /// </summary>
            [EnumName("Zawsze")]
            Tak,
            /// <summary>
            /// Drukować faktury na drukarce fiskalnej dla odbiorców detalicznych bez NIP-u
            /// </summary>
            [EnumName("Tylko dla odbiorców detalicznych")]
            OdbiorcyDetaliczni,
            // The same values under the other names that the code uses.
            TAK = Tak,
            // Kinds that the code names besides the ones above.
            GdyFakturaDetaliczna = OdbiorcyDetaliczni,
            /// <summary>
            /// NaSTMiSTF is one of several names for Tak (1). TAK and ZawszeVAT are the others.
            /// </summary>
            NaSTMiSTF = Tak,
            /// <summary>
            /// Same number as OdbiorcyDetaliczni (2), like GdyFakturaDetaliczna.
            /// </summary>
            TYLKO_DO_DETALICZNEGO = OdbiorcyDetaliczni,
            /// <summary>
            /// Explicit 6 gives a new value that has no EnumName label.
            /// </summary>
            TylkoIndywidualne = 6,
            /// <summary>
            /// Explicit 7, the highest value of this enum.
            /// </summary>
            TylkoSTF = 7,
            /// <summary>
            /// ZAKAZ is another name for Nie (0), the value a zero-initialized field holds.
            /// </summary>
            ZAKAZ = Nie,
            /// <summary>
            /// Another alias for Tak (1), which is also the field default m_fiskalizujFaktury gets
            /// below.
            /// </summary>
            ZawszeVAT = Tak,
        }

        /// <summary>
        /// Parametr określający, w którym momencie ma się odbywać fiskalizacja.
        /// </summary>
        [TypeConverterAttribute(typeof(EnumConverter<FiskalizacjaMomentEnum>))]
        public enum FiskalizacjaMomentEnum
        {
            /// <summary>
            /// Po płatności
            /// </summary>
            [EnumName("po płatności")]
            PoPlatnosci
        }

        /// <summary>
        /// Parametr określający sposób zapisu klientów dopisywanych przy wystawianiu faktur uproszczonych.
        /// </summary>
        public enum KontrahenciDlaFSu
        {
            /// <summary>
            /// The enum itself carries no TypeConverter. The EnumConverter comes from the
            /// KontrahenciFSu property's attribute, which reads these labels.
            /// </summary>
            [EnumName("NIP/PESEL jako symbol i nazwa kontrahenta")]
            NIP_PESEL_jakoSymbol,
            /// <summary>
            /// Value 1. Together with the member above, this is one of the two labelled choices.
            /// </summary>
            [EnumName("Pełne dane")]
            PelneDane,
            // Kinds that the code names besides the ones above.
            TylkoPrzypisani = 2,
            /// <summary>
            /// Explicit 3 follows TylkoPrzypisani (2). Neither has a label.
            /// </summary>
            Wszyscy = 3,
            /// <summary>
            /// Value 4, the highest value of this enum.
            /// </summary>
            NieUzytywac = 4,
        }

        /// <summary>
        /// Parametr określający, czy będzie możliwa sprzedaż towarów, których, wg systemu, nie ma na stanie.
        /// </summary>
        [TypeConverter(typeof(EnumConverter<KontrolaStanowEnum>))]
        public enum KontrolaStanowEnum
        {
            /// <summary>
            /// Nie sprawdzaj stanu
            /// </summary>
            [EnumName("Nie sprawdzaj stanu")]
            NieSprawdzaj,
            /// <summary>
            /// Sprawdzane jest uprawnienie
            /// </summary>
            [EnumName("Zezwalaj, gdy uprawnienie 'sprzedaj poniżej stanu'")]
            SprawdzajUprawnienie,
            /// <summary>
            /// Zablokuj
            /// </summary>
            [EnumName("Zablokuj sprzedaż poniżej stanu")]
            Zablokuj,
            // Kinds that the code names besides the ones above.
            Aktywna = SprawdzajUprawnienie,
            /// <summary>
            /// Blokuj shares 2 with Zablokuj.
            /// </summary>
            Blokuj = Zablokuj,
            /// <summary>
            /// Wylaczona is the same number as NieSprawdzaj (0). Aktywna, above, equals
            /// SprawdzajUprawnienie (1), which is the default in m_kontrolaStanowMagazynowych.
            /// </summary>
            Wylaczona = NieSprawdzaj,
        }

        /// <summary>
        /// Program nadzorujący synchronizację
        /// </summary>
        [TypeConverter(typeof(EnumConverter<KontrolerSynchronizacjiEnum>))]
        public enum KontrolerSynchronizacjiEnum
        {
            /// <summary>
            /// Zarządzanie
            /// </summary>
            [EnumName("Zarządzanie")]
            Zarzadzanie,
            /// <summary>
            /// Menadżer
            /// </summary>
            [EnumName("Menedżer")]
            Menadzer,
            // Kinds that the code names besides the ones above.
            ForestSynchronizacja = 2,
        }

        /// <summary>
        /// Parametr określający, w jaki sposób kasjerzy będą podawali dane do logowania.
        /// </summary>
        [TypeConverter(typeof(EnumConverter<LogowanieTypEnum>))]
        public enum LogowanieTypEnum
        {
            /// <summary>
            /// Trzeba podać kod
            /// </summary>
            [EnumName("podanie kodu karty")]
            Kod,
            /// <summary>
            /// Trzeba podać hasło użytkownika
            /// </summary>
            [EnumName("podanie hasła użytkownika")]
            Uzytkownik,
            /// <summary>
            /// Windows
            /// </summary>
            [EnumName("konto użytkownika Windows")]
            Windows,
            /// <summary>
            /// Trzeba podać kod i PIN karty
            /// </summary>
            [EnumName("podanie kodu i numeru PIN")]
            KodPin
        }

        /// <summary>
        /// Parametr określający sposób uwzględnienia opłat dodatkowych nieopodatkowanych.
        /// </summary>
        public enum ObslugaOplatDodatkowych
        {
            /// <summary>
            /// Nieobsługiwane
            /// </summary>
            [EnumName("Nieobsługiwane")]
            Brak,
            /// <summary>
            /// Wydruk niefiskalny
            /// </summary>
            [EnumName("Wydruk niefiskalny")]
            WydrukNiefiskalny,
            /// <summary>
            /// Techniczne zero
            /// </summary>
            [EnumName("Techniczne zero")]
            TechniczneZero,
            // Kinds that the code names besides the ones above.
            FiskalniePoTowarze = TechniczneZero,
            /// <summary>
            /// Explicit 4 follows TechniczneZero (2). FiskalniePoTowarze and VAT0 only add names
            /// for 2.
            /// </summary>
            KasowanieKosztu = 4,
            /// <summary>
            /// Value 5, which has no label.
            /// </summary>
            PrzekazuWraziePlatnosci = 5,
            /// <summary>
            /// VAT0 is a third name for TechniczneZero (2).
            /// </summary>
            VAT0 = TechniczneZero,
        }

        /// <summary>
        /// Parametr określający sposób obsługi promocji.
        /// </summary>
        [TypeConverter(typeof(EnumConverter<ObslugaPromocjiEnum>))]
        public enum ObslugaPromocjiEnum
        {
            /// <summary>
            /// Uproszczona
            /// </summary>
            [EnumName("Uproszczona")]
            Uproszczona,
            /// <summary>
            /// Definiowalna
            /// </summary>
            [EnumName("Definiowalna")]
            Definiowalna,
            /// <summary>
            /// Wyłączona
            /// </summary>
            [EnumName("Wyłączona")]
            Wylaczona,
            // Kinds that the code names besides the ones above.
            Pelna = Definiowalna,
            /// <summary>
            /// New value 4. Pelna equals Definiowalna (1).
            /// </summary>
            PelnaIStara = 4,
            /// <summary>
            /// Stara is another name for Uproszczona (0). The ObslugaPromocji setter rejects this
            /// value while RodzajSystemuZewn is 4.
            /// </summary>
            Stara = Uproszczona,
            /// <summary>
            /// Explicit 6, which has no label. Value 5 is not assigned.
            /// </summary>
            WgProgramu = 6,
            // The till applies the promotion definitions (the discount strategy) in it; Definiowalna is the mode that imports them.
            WgProgramu2 = Definiowalna,
        }

        /// <summary>
        /// Parametr określający, na podstawie jakiego czasu sprawdzane jest obowiązywanie promocji.
        /// </summary>
        [TypeConverterAttribute(typeof(EnumConverter<StosowaniePromocjiEnum>))]
        public enum StosowaniePromocjiEnum
        {
            /// <summary>
            /// Pobieraj z wstawienia pozycji
            /// </summary>
            [EnumName("na podstawie wstawienia pozycji")]
            PobierajZPozycji,
            /// <summary>
            /// Pobieraj z otwarcia dokumentu
            /// </summary>
            [EnumName("na podstawie otwarcia dokumentu")]
            PobierajZDokumentu
        }

        /// <summary>
        /// Parametr określający sposób łączenia rabatu kontrahenta z rabatem wynikającym z promocji.
        /// </summary>
        [TypeConverterAttribute(typeof(EnumConverter<StrategiaRabatowaniaEnum>))]
        public enum StrategiaRabatowaniaEnum
        {
            /// <summary>
            /// Kumuluj oba rabaty
            /// </summary>
            [EnumName("kumuluj rabat kontrahenta oraz wynikający z promocji")]
            Kumuluj,

            /// <summary>
            /// Stosuj tylko rabat kontrahenta
            /// </summary>
            [EnumName("stosuj tylko rabat przypisany do kontrahenta")]
            StosujKontrahenta,

            /// <summary>
            /// Stosuj tylko rabat wynikający z promocji
            /// </summary>
            [EnumName("stosuj tylko rabat wynikający z promocji")]
            StosujPromocje,

            /// <summary>
            /// Stosuj korzystniejszy
            /// </summary>
            [EnumName("stosuj korzystniejszy")]
            StosujKorzystniejszy,
            // Kinds that the code names besides the ones above.
            PriorytetKlientaZRabatemDwaLata = StosujKontrahenta,
            /// <summary>
            /// PriorytetPromocji equals StosujPromocje (2).
            /// </summary>
            PriorytetPromocji = StosujPromocje,
            /// <summary>
            /// SumujKlientZRabatemDwaLata is the same number as Kumuluj (0), the default of
            /// m_strategiaRabatowania.
            /// </summary>
            SumujKlientZRabatemDwaLata = Kumuluj,
            /// <summary>
            /// Same number as StosujKorzystniejszy (3).
            /// </summary>
            SumujMaxKlientZRabatemDwaLata = StosujKorzystniejszy,
        }

        /// <summary>
        /// Parametr decydujący, w jakim momencie otwierana jest szuflada drukarki fiskalnej.
        /// </summary>
        [TypeConverter(typeof(EnumConverter<SzufladaOtwarcieMomentEnum>))]
        public enum SzufladaOtwarcieMomentEnum
        {
            /// <summary>
            /// Z pozycją płatności
            /// </summary>
            [EnumName("na płatność")]
            NaPlatnosc,
            /// <summary>
            /// Po zakończeniu dokumentu
            /// </summary>
            [EnumName("po płatności")]
            PoPlatnosci,
            // Kinds that the code names besides the ones above.
            Przed = NaPlatnosc,
        }
        /// <summary>
        /// Parametr określający sposób płatności towarów powiązanych.
        /// </summary>
        [TypeConverterAttribute(typeof(EnumConverter<TowaryPowiazaneEnum>))]
        public enum TowaryPowiazaneEnum
        {
            /// <summary>
            /// Nie sprzedawaj asortymentu powiązanego (domyślne)
            /// </summary>
            [EnumName("Nie sprzedawaj powiązanych")]
            Nie_sprzedawaj_powiazanych,
            /// <summary>
            /// Sprzedawaj asortyment powiązany jako opakowanie (opłata za opakowania niestandardowe)
            /// </summary>
            [EnumName("Sprzedawaj z opakowaniem")]
            Sprzedawaj_z_opakowaniem,
            /// <summary>
            /// Sprzedawaj asortyment powiązany jako towar dodatkowy (za zwykły towar - bez wykazywania zwrotów za opakowania)
            /// </summary>
            [EnumName("Sprzedawaj z towarem powiązanym")]
            Sprzedawaj_z_towarem_powiazanym,
            // Kinds that the code names besides the ones above.
            Dodawaj = Sprzedawaj_z_towarem_powiazanym,
            /// <summary>
            /// Ignoruj equals Nie_sprzedawaj_powiazanych (0), the default of m_powiazane.
            /// </summary>
            Ignoruj = Nie_sprzedawaj_powiazanych,
            /// <summary>
            /// Same number as Sprzedawaj_z_opakowaniem (1).
            /// </summary>
            SugerujZSkladnikiemPowiazanym = Sprzedawaj_z_opakowaniem,
            /// <summary>
            /// Dodawaj and this name both equal Sprzedawaj_z_towarem_powiazanym (2).
            /// </summary>
            SugerujZWszystkimiSkladnikami = Sprzedawaj_z_towarem_powiazanym,
        }

        /// <summary>
        /// Parametr określający sposób rozliczania sesji kasjerów.
        /// </summary>
        [TypeConverterAttribute(typeof(EnumConverter<TrybPracyZmianowejEnum>))]
        public enum TrybPracyZmianowejEnum
        {
            /// <summary>
            /// Niewidoczne logowanie i sesja
            /// </summary>
            [EnumName("sesje uproszczone")]
            Niewidoczny,
            /// <summary>
            /// Sesje pełne nadzorowane w Zarządzaniu
            /// </summary>
            [EnumName("sesje pełne nadzorowane w Zarządzaniu")]
            SOS,
            /// <summary>
            /// Sesje pełne w Sprzedaży
            /// </summary>
            [EnumName("sesje pełne w Sprzedaży")]
            Luzny,
            // The same modes under the other names that the code uses.
            OsobnaSessjaDlaKazdegoPracownika = SOS,
            OsobnaSessjaDlaKazdegoPracownikaZLicznikamiKasowymi = Luzny,
            /// <summary>
            /// WszyscyPracownicyNaJednejSesji and Niezdefiniowany are both Niewidoczny (0), the
            /// default for a new object.
            /// </summary>
            WszyscyPracownicyNaJednejSesji = Niewidoczny,
            /// <summary>
            /// A second name for 0, alongside WszyscyPracownicyNaJednejSesji.
            /// </summary>
            Niezdefiniowany = Niewidoczny,
            /// <summary>
            /// Wymuszony is SOS (1), like OsobnaSessjaDlaKazdegoPracownika.
            /// </summary>
            Wymuszony = SOS,
            /// <summary>
            /// Dozwolony is Luzny (2).
            /// </summary>
            Dozwolony = Luzny,
        }
        /// <summary>
        /// Parametr określający sposób kontrolowania poprawności NIP-u klienta wprowadzanego w czasie dopisywania go do kartoteki.
        /// </summary>
        public enum TypKontroliNIP
        {
            /// <summary>
            /// Kontrola wyłączona
            /// </summary>
            [EnumName("Brak")]
            Brak,
            /// <summary>
            /// Pełna kontrola
            /// </summary>
            [EnumName("Pełna kontrola")]
            KontrolaPelna,
            /// <summary>
            /// Kontroluj wszystkie poza pustym
            /// </summary>
            [EnumName("Kontroluj wszystkie poza pustym")]
            KontrolaCzesciowaPozaPustym,
            /// <summary>
            /// Kontroluj wszystkie poza detalicznymi
            /// </summary>
            [EnumName("Kontroluj wszystkie poza detalicznymi")]
            KontrolaCzesciowaPozaDetalicznym,
            /// <summary>
            /// Pełna blokada
            /// </summary>
            [EnumName("Pełna blokada")]
            BlokadaPelna,
            /// <summary>
            /// Blokuj wszystkie poza pustym
            /// </summary>
            [EnumName("Blokuj wszystkie poza pustym")]
            BlokadaCzesciowaPozaPustym,
            /// <summary>
            /// Blokuj wszystkie poza detalicznymi
            /// </summary>
            [EnumName("Blokuj wszystkie poza detalicznymi")]
            BlokadaCzesciowaPozaDetalicznym,
            // Kinds that the code names besides the ones above.
            BlokujNIP = BlokadaPelna,
            BlokujNIPjesliWypełnione = BlokadaCzesciowaPozaPustym,
            /// <summary>
            /// Same number as BlokadaCzesciowaPozaDetalicznym (6).
            /// </summary>
            BlokujNIPprzyFirmie = BlokadaCzesciowaPozaDetalicznym,
            /// <summary>
            /// KontrolujNIP is KontrolaPelna (1).
            /// </summary>
            KontrolujNIP = KontrolaPelna,
            /// <summary>
            /// Same number as KontrolaCzesciowaPozaPustym (2).
            /// </summary>
            KontrolujNIPjesliWypełnione = KontrolaCzesciowaPozaPustym,
            /// <summary>
            /// Same number as KontrolaCzesciowaPozaDetalicznym (3).
            /// </summary>
            KontrolujNIPprzyFirmie = KontrolaCzesciowaPozaDetalicznym,
            /// <summary>
            /// Wyłączona and NieKontrolujNIP both equal Brak (0), the default of m_kontrolaNIP.
            /// </summary>
            Wyłączona = Brak,
            /// <summary>
            /// Another name for 0.
            /// </summary>
            NieKontrolujNIP = Brak,
            /// <summary>
            /// Another name for BlokadaPelna (4), like BlokujNIP.
            /// </summary>
            BlokadaDodawaniaKontrahenta = BlokadaPelna,
        }


        /// <summary>
        /// Grupa parametrów wyświetlanych do edycji.
        /// </summary>
        public enum TypPrametrowEnum
        {
            /// <summary>
            /// Wszytskie parametry na raz
            /// </summary>
            WSZYSTKIE = 0,
            /// <summary>
            /// Parametry dotyczące logowania użytkownika
            /// </summary>
            LOGOWANIE,
            /// <summary>
            /// Parametry dotyczące sprzedaży
            /// </summary>
            SPRZEDAZ,
            /// <summary>
            /// Parametry dotyczące wydruków i fiskalizacji
            /// </summary>
            WYDRUKI
        }


        /// <summary>
        /// Miejsce ustawienia fokusa po wprowadzeniu pozycji do dokumentu.
        /// </summary>
        [TypeConverterAttribute(typeof(EnumConverter<ZachetaNowaPozycjaEnum>))]
        public enum ZachetaNowaPozycjaEnum
        {
            /// <summary>
            /// listy towarów
            /// </summary>
            [EnumName("listy towarów")]
            Lista,
            /// <summary>
            /// ilości
            /// </summary>
            [EnumName("ilości dla pozycji")]
            Ilosc,
            /// <summary>
            /// kodu
            /// </summary>
            [EnumName("kodu towaru")]
            Kod,
            /// <summary>
            /// rabatu
            /// </summary>
            [EnumName("rabatu dla pozycji")]
            Rabat
        }

        /// <summary>
        /// Miejsce ustawienia fokusa po zapisaniu dokumentu.
        /// </summary>
        [TypeConverterAttribute(typeof(EnumConverter<ZachetaNowyDokumentEnum>))]
        public enum ZachetaNowyDokumentEnum
        {
            /// <summary>
            /// dokumentu
            /// </summary>
            [EnumName("wyboru typu dokumentu")]
            Dokument,
            /// <summary>
            /// klienta
            /// </summary>
            [EnumName("wyboru klienta")]
            Klient,
            /// <summary>
            /// listy towarów
            /// </summary>
            [EnumName("listy towarów")]
            Towar,
            /// <summary>
            /// ilości
            /// </summary>
            [EnumName("ilości dla pozycji")]
            Ilosc,
            /// <summary>
            /// kodu towaru
            /// </summary>
            [EnumName("kodu towaru")]
            KodTowaru
        }

        /// <summary>
        /// Parametr określający sposób traktowania zwrotów do dokumentów niezarejestrowanych na drukarce fiskalnej.
        /// </summary>
        [TypeConverter(typeof(EnumConverter<ZwrotyDoParagonowNiefiskalnych>))]
        public enum ZwrotyDoParagonowNiefiskalnych
        {
            /// <summary>
            /// Zezwalaj
            /// </summary>
            [EnumName("Zezwalaj")]
            Zezwolenie,
            /// <summary>
            /// Pytaj
            /// </summary>
            [EnumName("Pytaj przed wystawieniem")]
            Kontrola,
            /// <summary>
            /// Blokuj
            /// </summary>
            [EnumName("Blokuj")]
            Blokada
        }
        #endregion
        /// <summary>
        /// Declared const because attribute arguments must be compile-time constants. It is passed
        /// to the Description of FiskalizujFakturyZOpakowaniami.
        /// </summary>
        public const string Descr_FakturyZOpakowaniami = "Parametr określa, co robić z fakturami, które zawierają pozycje z opakowaniami zwrotnymi. Takie faktury nie mogą być drukowane jako faktury na urządzeniach fiskalnych.";


        /// <summary>
        /// Marks that the default document is the simplified variant while m_domyslnyDokument holds
        /// Faktura. The DomyslnyDokument getter combines the two.
        /// </summary>
        bool m_domyslnyDokumentUproszczony;

        #endregion
        #region IniFile
        bool m_pokazujBilansOtwarciaIZamkniecia;
        /// <summary>
        /// Backs ZapisOnLineSprzedazy, online saving to the database, despite its name. It starts
        /// true.
        /// </summary>
        bool m_fiskalizacjaOnLineSprzedaz = true;
        /// <summary>
        /// Backs FiskalizacjaOnLineSprzedazy. The visibility rule for the storno option reads it
        /// directly. It starts true, so a fresh object has online fiscalization on.
        /// </summary>
        bool m_fiskalizacjaOnLine = true;
        /// <summary>
        /// Focus target after a document is saved. The default is Dokument (0).
        /// </summary>
        ZachetaNowyDokumentEnum m_zacheta;
        /// <summary>
        /// Backs KontrolerSynchronizacji.
        /// </summary>
        KontrolerSynchronizacjiEnum m_kontroler;
        /// <summary>
        /// A fresh object allows selling below stock only with the user permission.
        /// </summary>
        KontrolaStanowEnum m_kontrolaStanowMagazynowych = KontrolaStanowEnum.SprawdzajUprawnienie;
        /// <summary>
        /// Backs ZaokraglanieIlosci. The default is 2.
        /// </summary>
        int m_zaokraglenie = 2;
        /// <summary>
        /// A fresh object tries the variable interpretation of a barcode first, then the fixed one.
        /// </summary>
        SposobIdentyfikacjiKoduKreskowegoEnum m_identyfikacjaKoduKreskowego = SposobIdentyfikacjiKoduKreskowegoEnum.ZmiennyStaly;
        /// <summary>
        /// Leading zeros are cut from barcodes by default.
        /// </summary>
        bool m_kodKreskowyUcinajWiodace = true;
        /// <summary>
        /// Insignificant digits in quantities are cut by default.
        /// </summary>
        bool m_obcinajNieznaczaceCyfryWIlosci = true;
        /// <summary>
        /// Backs IloscBuforowanychCennikow. It starts at one price list, and no setter range check
        /// applies.
        /// </summary>
        int m_iloscBuforowanychCennikow = 1;
        /// <summary>
        /// Backs the hidden ConnectionTimeout. The default is 1.
        /// </summary>
        int m_connectionTimeout = 1;
        /// <summary>
        /// Zero default, so a fresh object uses simplified sessions (Niewidoczny).
        /// </summary>
        TrybPracyZmianowejEnum m_trybPracyZmianowej;
        /// <summary>
        /// Zero default, NaPlatnosc.
        /// </summary>
        SzufladaOtwarcieMomentEnum m_szufladaOtwarcieMoment;
        /// <summary>
        /// Default XML editor path. It is given as a bare file name, not a full path.
        /// </summary>
        String sciezkaEdytoraXml = "notepad.exe";
        /// <summary>
        /// Return window in days. The setter keeps it at 1 or more.
        /// </summary>
        int m_okresZwroty = 30;
        /// <summary>
        /// Retail-invoice source window in days. The setter also keeps it at 1 or more.
        /// </summary>
        int m_okresFakturyDetaliczne = 90;
        /// <summary>
        /// Exposed only through the hidden GenerujAutomatyczniePW. It starts true.
        /// </summary>
        bool m_generujAutomatycznePW = true;
        /// <summary>
        /// All four print-mode switches start enabled.
        /// </summary>
        bool m_mozliwoscGraficznegoWydrukuParagonu = true;
        bool m_mozliwoscGraficznegoWydrukuFaktury = true;
        bool m_mozliwoscTekstowegoWydrukuParagonu = true;
        bool m_mozliwoscTekstowegoWydrukuFaktury = true;
        /// <summary>
        /// Exposed only through the hidden RozpocznijPraceZKlawiaturaDotykowa. It starts true.
        /// </summary>
        bool m_rozpocznijPraceZKlawiaturaDotykowa = true;
        /// <summary>
        /// Whether return-register data is required. The default is false.
        /// </summary>
        bool m_daneEwidZwrotowWymagane;


        #region Prefiksy i sufiksy kodu kreskowego
        /// <summary>
        /// Default prefix and suffix for customer codes. Product codes below have empty ones.
        /// </summary>
        string m_prefiksKlienta = "%";
        string m_sufiksKlienta = "?";
        /// <summary>
        /// Empty by default, unlike the customer prefix.
        /// </summary>
        string m_prefiksTowaru = "";
        /// <summary>
        /// Empty by default, like the product prefix.
        /// </summary>
        string m_sufiksTowaru = "";
        #endregion
        #endregion
        #region Zapis do Bazy Danych
        /// <summary>
        /// Receipts are fiscalized by default.
        /// </summary>
        bool m_fiskalizujParagony = true;
        /// <summary>
        /// Created once per instance. WczytajKopie copies values into this same object instead of
        /// replacing it, so a reference obtained from FiskalizacjaIdNabywcy stays attached.
        /// </summary>
        FiskalizacjaIdNabywcyParametr m_fiskalizujIdNabywcy = new FiskalizacjaIdNabywcyParametr();
        #endregion

        /// <summary>
        /// Sprzedaż towarów powiązanych
        /// </summary>
        private TowaryPowiazaneEnum m_powiazane;
        /// <summary>
        /// Visible in the SPRZEDAZ group and under WSZYSTKIE.
        /// </summary>
        [Category("Prowadzenie sprzedaży"), DefaultValue(null), DisplayName("Sprzedaż towarów powiązanych:"),
            TypeConverter(typeof(EnumConverter<TowaryPowiazaneEnum>)), Browsable(true)]
        [Description("W systemie handlowym można zdefiniować powiązanie asortymentu z innym (np. napój z butelką zwrotną), co powoduje, iż po wprowadzeniu danego asortymentu automatycznie do dokumentu wstawiany jest asortyment powiązany. Ustawienie tego parametru decyduje, czy te powiązania mają obowiązywać i działać także w programie \"Sprzedaż\". Użytkownik może ustawić respektowanie wszystkich powiązań, tylko dla opakowań lub też ignorowanie wszystkich powiązań.")]
        public TowaryPowiazaneEnum TowaryPowiazane
        {
            // Returns the field without any mapping or validation.
            get { return m_powiazane; }
            set { m_powiazane = value; }
        }

        /// <summary>
        /// Cena w asortymencie otwarta
        /// </summary>
        private CenaOtwartaEnum m_cenaOtwarta;
        /// <summary>
        /// On the master list but not in any group list, so only WSZYSTKIE shows it.
        /// </summary>
        [Category("Prowadzenie sprzedaży"), DefaultValue(null), DisplayName("Obowiązek wprowadzania ceny (znacznik \"otwartej ceny\"):"),
            TypeConverter(typeof(EnumConverter<CenaOtwartaEnum>)), Browsable(true)]
        [Description("Gdy parametr ten jest włączony, dla towarów oznaczonych w systemie handlowym znacznikiem „otwarta cena w kasie fiskalnej” zawsze wymagane będzie podanie ceny. Ustawienie takie będzie przydatne szczególnie w przypadkach, gdy asortyment ma często zmieniającą się cenę (np. bukiety kwiatów, których cena zmienia się w zależności od składników). W przypadku ustawienia \"Tylko gdy cena zerowa\" program wyświetli okno wprowadzania ceny wyłącznie dla asortymentu, który ma zaznaczony znacznik otwartej ceny oraz cena sprzedaży jest zerowa.")]

        public CenaOtwartaEnum CenaOtwarta
        {
            // Returns the stored value directly.
            get { return m_cenaOtwarta; }
            set { m_cenaOtwarta = value; }
        }

        /// <summary>
        /// Backs DoWazenia. The default is false.
        /// </summary>
        bool m_doWazenia;
        /// <summary>
        /// Shown only under WSZYSTKIE, because no group list names it.
        /// </summary>
        [Category("Prowadzenie sprzedaży"), DefaultValue(null), DisplayName("Obowiązek ważenia asortymentu (znacznik \"towar przeznaczony do ważenia\"):"),
            TypeConverter(typeof(BoolConverter)), Browsable(true)]
        [Description("Gdy parametr ten jest włączony, dla towarów oznaczonych w systemie handlowym znacznikiem \"towar przeznaczony do ważenia\" zawsze wymagane będzie odczytanie lub ręczne wprowadzeni wagi przy wprowadzaniu pozycji dokumentu. ")]
        public bool DoWazenia
        {
            // Returns the stored flag directly.
            get { return m_doWazenia; }
            set { m_doWazenia = value; }
        }

        /// <summary>
        /// Dodatkowe kody kreskowe
        /// </summary>
        DodatkoweKodyKresk m_dodatkoweKody;
        /// <summary>
        /// Visible in the SPRZEDAZ group and under WSZYSTKIE.
        /// </summary>
        [Category("Prowadzenie sprzedaży"), DefaultValue(null), DisplayName("Powiązania dodatkowych kodów kreskowych z ilościami:"),
            TypeConverter(typeof(EnumConverter<DodatkoweKodyKresk>)), Browsable(true), ReadOnly(false)]
        [Description("Gdy parametr ten jest uwzględniany, pobierane są dodatkowe kody kreskowe wraz z przypisanymi do nich ilościami, zadeklarowanymi w systemie handlowym. W sytuacji, gdy parametr nie jest uwzględniany, ilości przypisane w systemie handlowym dla dodatkowych kodów kreskowych nie są pobierane - wczytanie towaru po dodatkowym kodzie kreskowym nie ustawi ilości (wstawi 1). ")]
        public DodatkoweKodyKresk DodatkoweKodyKreskowe
        {
            // Returns the stored value directly.
            get { return m_dodatkoweKody; }
            set { m_dodatkoweKody = value; }
        }

        #region Zacheta KC 1.1 1

        /// <summary>
        /// Zachęta do wypełnienia nowej pozycji
        /// </summary>
        private ZachetaNowaPozycjaEnum m_zachetaPoPozycji;
        /// <summary>
        /// On the master list but in no group list, so only WSZYSTKIE shows it.
        /// </summary>
        [Category("Prowadzenie sprzedaży"), DefaultValue(null), DisplayName("Ustawianie fokusa po wprowadzeniu pozycji:"), ReadOnly(false),
            TypeConverterAttribute(typeof(EnumConverter<ZachetaNowaPozycjaEnum>)), Browsable(true)]
        [Description("Parametr definiuje, w jakim miejscu ma zostać ustawiony fokus po wprowadzeniu pozycji do dokumentu.")]
        public ZachetaNowaPozycjaEnum ZachetaPoPozycji
        {
            // Returns the stored value directly.
            get { return m_zachetaPoPozycji; }
            set { m_zachetaPoPozycji = value; }
        }

        /// <summary>
        /// Code of the external system. ObslugaPromocji reads it to refuse the simplified mode.
        /// </summary>
        private int m_rodzajSystemuZewn;
        /// <summary>
        /// Hidden and not on the master list, so it never appears in the grid.
        /// </summary>
        [DefaultValue(null), Browsable(false)]
        public int RodzajSystemuZewn
        {
            // Returns the stored code without interpretation.
            get { return m_rodzajSystemuZewn; }
            set { m_rodzajSystemuZewn = value; }
        }

        /// <summary>
        /// Obsługa promocji
        /// </summary>
        private ObslugaPromocjiEnum m_obslugaPromocji;
        /// <summary>
        /// Shown only under WSZYSTKIE. The setter can silently keep the old value.
        /// </summary>
        [Category("Prowadzenie sprzedaży"), DefaultValue(null), DisplayName("Obsługa promocji:"), ReadOnly(false),
            TypeConverter(typeof(EnumConverter<ObslugaPromocjiEnum>)), Browsable(true)]
        [Description("Parametr decyduje o sposobie obsługi promocji definiowanych po stronie systemu handlowego. W przypadku wartości „Uproszczona”, promocje będą przenoszone jako dodatkowy cennik dla wskazanej grupy kontrahentów. Wybranie wartości „Definiowalna” oznacza pełny import definicji promocji z systemu handlowego, z możliwością definiowania, które z nich mają być aktywne w oddziale. Uwaga! Do poprawnego działania drugiego ustawienia, wymagane jest posiadanie systemu handlowego - odpowiednio - w wersji: Subiekta GT - co najmniej 1.41; Navireo - co najmniej 1.24; Subiekta nexo - co najmniej 9.0.0.")]
        public ObslugaPromocjiEnum ObslugaPromocji
        {
            // Returns the last accepted value.
            get { return m_obslugaPromocji; }
            set
            {
                // The simplified mode is refused only when RodzajSystemuZewn is exactly 4. Every
                // other combination is stored.
                if (value == ObslugaPromocjiEnum.Uproszczona && RodzajSystemuZewn == 4)
                {
                    // Shows a message box instead of throwing. For example, with RodzajSystemuZewn
                    // = 4 and the value Definiowalna stored, choosing Uproszczona leaves
                    // Definiowalna in place.
                    MessageBox.Show("Nie można ustawić uproszczonej obsługi promocji, ponieważ systemem zewnętrznym jest Subiekt Nexo.",
                                    "Uwaga", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    // Returning here skips the assignment below, so the previous value stays.
                    return;
                }
                // Reached for every accepted value.
                m_obslugaPromocji = value;
            }
        }

        /// <summary>
        /// Strategia rabatowania
        /// </summary>
        private StrategiaRabatowaniaEnum m_strategiaRabatowania;
        /// <summary>
        /// Only under WSZYSTKIE.
        /// </summary>
        [Category("Prowadzenie sprzedaży"), DefaultValue(null), DisplayName("Strategia rabatowania i promocji:"), ReadOnly(false),
            TypeConverterAttribute(typeof(EnumConverter<StrategiaRabatowaniaEnum>)), Browsable(true)]
        [Description("Parametr decyduje, jak postępować w sytuacji, gdy kontrahent ma przypisany stały rabat oraz na wybrany asortyment obowiązuje promocja. Program - w zależności od ustawienia parametru - może albo wstawić tylko rabat przypisany do kontrahenta, albo określony, albo skumulować oba.")]
        public StrategiaRabatowaniaEnum StrategiaRabatowania
        {
            // Returns the stored strategy.
            get { return m_strategiaRabatowania; }
            set { m_strategiaRabatowania = value; }
        }

        /// <summary>
        /// Zastosowanie promocji zależnych od czasu
        /// </summary>
        private StosowaniePromocjiEnum m_stosowaniePromocji;
        /// <summary>
        /// Only under WSZYSTKIE.
        /// </summary>
        [Category("Prowadzenie sprzedaży"), DefaultValue(null), DisplayName("Zastosowanie promocji zależnych od czasu:"), ReadOnly(false),
            TypeConverterAttribute(typeof(EnumConverter<StosowaniePromocjiEnum>)), Browsable(true)]
        [Description("Parametr decyduje, czy przy sprawdzaniu czy promocja obowiązuje pobierać czas otwarcia dokumentu, czy wstawienia pozycji.")]
        public StosowaniePromocjiEnum StosowaniePromocji
        {
            // Returns the stored value directly.
            get { return m_stosowaniePromocji; }
            set { m_stosowaniePromocji = value; }
        }

        /// <summary>
        /// Declared hidden, but because it is on the master list, UstawWidocznosc shows it for
        /// LOGOWANIE and WSZYSTKIE.
        /// </summary>
        [Category("Logowanie i rozliczanie kasjerów"), DefaultValue(null), DisplayName("Zamknij stanowisko sprzedaży po zakończeniu sesji:"), ReadOnly(false),
            TypeConverterAttribute(typeof(BoolConverter)), Browsable(false)]
        [Description("Parametr definiuje, czy program na stanowisku sprzedaży ma zostać zamknięty po zakończeniu  sesji przez kasjera.")]
        public bool ZamknijAplikacjePoSesji
        {
            // Returns the field declared later among the document fields.
            get { return m_zamknijAplikacjePoSesji; }
            set { m_zamknijAplikacjePoSesji = value; }
        }

        /// <summary>
        /// Hidden and not on the master list. The enum has a single member, PoPlatnosci.
        /// </summary>
        [Category("Parametry techniczne"), DefaultValue(null), DisplayName("[ABC myśli...] ??? Moment fiskalizacji:"), ReadOnly(false),
            TypeConverterAttribute(typeof(EnumConverter<FiskalizacjaMomentEnum>)), Browsable(false)]
        [Description("xxx")]
        public FiskalizacjaMomentEnum FiskalizacjaMoment
        {
            // Returns the stored moment.
            get { return m_fiskalizacjaMoment; }
            set { m_fiskalizacjaMoment = value; }
        }

        /// <summary>
        /// Shown only under WSZYSTKIE, because no group list names it.
        /// </summary>
        [Category("Wydruki i fiskalizacja"), DefaultValue(null), DisplayName("Moment otwarcia szuflady:"), ReadOnly(false),
            TypeConverterAttribute(typeof(EnumConverter<SzufladaOtwarcieMomentEnum>)), Browsable(true)]
        [Description("Parametr decydujący, w jakim momencie po zakończeniu dokumentu i jego fiskalizacji otwierana jest szuflada z pieniędzmi urządzenia fiskalnego.")]
        public SzufladaOtwarcieMomentEnum SzufladaOtwarcieMoment
        {
            // Returns the stored value directly.
            get { return m_szufladaOtwarcieMoment; }
            set { m_szufladaOtwarcieMoment = value; }
        }

        /// <summary>
        /// Visible in the LOGOWANIE group and under WSZYSTKIE.
        /// </summary>
        [Category("Logowanie i rozliczanie kasjerów"), DefaultValue(null), DisplayName("Sesje kasjerów:"), ReadOnly(false),
            TypeConverterAttribute(typeof(EnumConverter<TrybPracyZmianowejEnum>)), Browsable(true)]
        [Description("Parametr definiuje sposób rozliczania sesji kasjerów. Ustawienia wartości na „sesje uproszczone” powoduje, że sesje będą tworzone po każdym zalogowaniu kasjera z zerowym bilansem otwarcia oraz zamykane automatycznie po jego wylogowaniu. Kasjer nie  będzie musiał wprowadzać bilansu otwarcia i zamknięcia. Ustawienie „sesje pełne w Sprzedaży” skutkuje tym, że po zalogowaniu kasjer będzie musiał wprowadzić bilans otwarcia, który zostanie zatwierdzony przez użytkownika z odpowiednimi uprawnieniami. Następnie kasjer ma możliwość ręcznego zamknięcia sesji sprzedaży. Ostatnią możliwością jest ustawienie „sesje pełne nadzorowane w Zarządzaniu”, które spowoduje, iż przed rozpoczęciem pracy na stanowisku sprzedaży wymagane będzie uruchomienie nowej sesji w programie „Zarządzanie”. Także z tego miejsca sesje będą zamykane i rozliczane.")]
        public TrybPracyZmianowejEnum TrybPracyZmianowej
        {
            // Returns the stored mode.
            get { return m_trybPracyZmianowej; }
            set { m_trybPracyZmianowej = value; }
        }

        /// <summary>
        /// Visible in the LOGOWANIE group and under WSZYSTKIE.
        /// </summary>
        [Category("Logowanie i rozliczanie kasjerów"), DefaultValue(null), DisplayName("Zamknij stanowisko sprzedaży po wylogowaniu:"), ReadOnly(false),
            TypeConverterAttribute(typeof(BoolConverter)), Browsable(true)]
        [Description("Parametr definiuje, czy program na stanowisku sprzedaży ma zostać zamknięty po wylogowaniu użytkownika.")]
        public bool ZamknijAplikacjePoWylogowaniu
        {
            // Returns the stored flag.
            get { return m_zamknijAplikacjePoWylogowaniu; }
            set { m_zamknijAplikacjePoWylogowaniu = value; }
        }

        /// <summary>
        /// Hidden, read-only for the grid, and not on the master list.
        /// </summary>
        [DefaultValue(null), DisplayName("Waluta główna systemu:"), ReadOnly(true),
            TypeConverter, Browsable(false)]
        [Description("xxx")]
        public Waluta WalutaGlowna
        {
            // Returns the stored reference. Copies made by UtworzKopie share the same Waluta
            // object.
            get { return m_walutaGlowna; }
            set { m_walutaGlowna = value; }
        }

        /// <summary>
        /// Only under WSZYSTKIE. No range check is applied to the number.
        /// </summary>
        [Category("Techniczne"), DefaultValue(null), DisplayName("Liczba pamiętanych cenników promocyjnych:"), ReadOnly(false),
            TypeConverter, Browsable(true)]
        [Description("Parametr określa, jaką ilość cenników przechowuje w pamięci program \"Sprzedaż\". Ma to wpływ na wydajność pamięciową (im więcej cenników, tym więcej zajmowanej pamięci).")]
        public int IloscBuforowanychCennikow
        {
            // Returns the stored count.
            get { return m_iloscBuforowanychCennikow; }
            set { m_iloscBuforowanychCennikow = value; }
        }

        /// <summary>
        /// Hidden and not on the master list.
        /// </summary>
        [DefaultValue(null), DisplayName("Connection timeout:"), ReadOnly(false),
            TypeConverter, Browsable(false)]
        [Description("xxx")]
        public int ConnectionTimeout
        {
            // Returns the stored value.
            get { return m_connectionTimeout; }
            set { m_connectionTimeout = value; }
        }

        /// <summary>
        /// Shown in WYDRUKI and under WSZYSTKIE.
        /// </summary>
        [Category("Techniczne"), DefaultValue(null), DisplayName("Sygnalizacja dźwiękowa:"), ReadOnly(false),
            TypeConverterAttribute(typeof(BoolConverter)), Browsable(true)]
        [Description("Parametr decydujący, czy w sytuacjach wymagających zwiększonej uwagi użytkownika ma się pojawiać dźwięk z ostrzeżeniem (np. dymki).")]
        public bool UzywajBeepera
        {
            // Returns the stored flag.
            get { return m_uzywajBeepera; }
            set { m_uzywajBeepera = value; }
        }

        /// <summary>
        /// The customer, user and product prefix and suffix properties below are all hidden and off
        /// the master list.
        /// </summary>
        [Browsable(false), ReadOnly(false)]
        public string PrefiksKlienta
        {
            // Returns the stored prefix.
            get { return m_prefiksKlienta; }
            set { m_prefiksKlienta = value; }
        }

        [Browsable(false), ReadOnly(false)]
        public string SufiksKlienta
        {
            // Returns the stored suffix.
            get { return m_sufiksKlienta; }
            set { m_sufiksKlienta = value; }
        }

        [Browsable(false), ReadOnly(false)]
        public string PrefiksUzytkownika
        {
            // Null until assigned, because the field has no initializer.
            get { return m_prefiksUzytkownika; }
            set { m_prefiksUzytkownika = value; }
        }

        [Browsable(false), ReadOnly(false)]
        public string SufiksUzytkownika
        {
            // Null until assigned, like the prefix.
            get { return m_sufiksUzytkownika; }
            set { m_sufiksUzytkownika = value; }
        }

        [Browsable(false), ReadOnly(false)]
        public string PrefiksTowaru
        {
            // Empty string by default.
            get { return m_prefiksTowaru; }
            set { m_prefiksTowaru = value; }
        }

        [Browsable(false), ReadOnly(false)]
        public string SufiksTowaru
        {
            // Empty string by default.
            get { return m_sufiksTowaru; }
            set { m_sufiksTowaru = value; }
        }

        /// <summary>
        /// Only under WSZYSTKIE.
        /// </summary>
        [Category("Prowadzenie sprzedaży"), DefaultValue(null), DisplayName("Obcinanie początkowych zer z kodu kreskowego:"), ReadOnly(false),
            TypeConverterAttribute(typeof(BoolConverter)), Browsable(true)]
        [Description("Parametr decyduje, czy zera występujące na początku kodu kreskowego mają być obcinane.")]
        public bool KodKreskowyUcinajWiodace
        {
            // Returns the stored flag.
            get { return m_kodKreskowyUcinajWiodace; }
            set { m_kodKreskowyUcinajWiodace = value; }
        }

        /// <summary>
        /// Only under WSZYSTKIE.
        /// </summary>
        [Category("Prowadzenie sprzedaży"), DefaultValue(null), DisplayName("Obcinanie nieznaczących cyfr w ilości towaru:"), ReadOnly(false),
            TypeConverterAttribute(typeof(BoolConverter)), Browsable(true)]
        [Description("Parametr decyduje, czy program ma automatycznie obcinać nieznaczące cyfry we wprowadzanej ilości towaru w panelu ilości. Ustawienie dotyczy wszystkich stanowisk sprzedaży.")]
        public bool ObcinajNieznaczaceCyfryWIlosci
        {
            // Returns the stored flag.
            get { return m_obcinajNieznaczaceCyfryWIlosci; }
            set { m_obcinajNieznaczaceCyfryWIlosci = value; }
        }

        /// <summary>
        /// Visible in LOGOWANIE and under WSZYSTKIE.
        /// </summary>
        [Category("Logowanie i rozliczanie kasjerów"), DefaultValue(null), DisplayName("Logowanie i uwierzytelnianie kasjerów:"), ReadOnly(false),
            TypeConverterAttribute(typeof(EnumConverter<LogowanieTypEnum>)), Browsable(true)]
        [Description("Parametr określa sposób, w jaki następuje logowanie i uwierzytelnianie użytkownika do stanowiska sprzedaży.")]
        public LogowanieTypEnum TypLogowania
        {
            // Returns the login method.
            get { return m_typLogowania; }
            set { m_typLogowania = value; }
        }

        /// <summary>
        /// Visible in LOGOWANIE and under WSZYSTKIE.
        /// </summary>
        [Category("Logowanie i rozliczanie kasjerów"), DefaultValue(null), DisplayName("Uwierzytelnianie dla podniesienia uprawnień:"), ReadOnly(false),
            TypeConverterAttribute(typeof(EnumConverter<LogowanieTypEnum>)), Browsable(true)]
        [Description("Parametr określa sposób, w jaki następuje uwierzytelnianie użytkownika do wykonania operacji wymagających wyższych uprawnień.")]
        public LogowanieTypEnum TypDologowania
        {
            // Reads m_typDologwania.
            get { return m_typDologwania; }
            set { m_typDologwania = value; }
        }

        /// <summary>
        /// Visible in SPRZEDAZ and under WSZYSTKIE.
        /// </summary>
        [Category("Prowadzenie sprzedaży"), DefaultValue(null), DisplayName("Automatyczna aktualizacja stanów magazynowych na stanowiskach sprzedaży:"), ReadOnly(false),
            TypeConverterAttribute(typeof(BoolConverter)), Browsable(true)]
        [Description("Określa, czy stan magazynowy towaru wyświetlany na podglądzie jest aktualizowany na bieżąco czy konieczne jest ręczne odświeżenie wyświetlanych danych.")]
        public bool AktualizujStanyMagazynowe
        {
            // Returns the stored flag.
            get { return m_aktualizujStanyMagazynowe; }
            set { m_aktualizujStanyMagazynowe = value; }
        }

        /// <summary>
        /// Hidden and not on the master list.
        /// </summary>
        [DefaultValue(null), DisplayName("Nagłówek dokumentu:"), ReadOnly(false),
            TypeConverter, Browsable(false)]
        [Description("xxx")]
        public string NaglowekDokumentu
        {
            // Returns the stored header text.
            get { return m_naglowekDokumentu; }
            set { m_naglowekDokumentu = value; }
        }

        /// <summary>
        /// Stores the simplified invoice as Faktura plus the flag m_domyslnyDokumentUproszczony,
        /// and rebuilds it on reading.
        /// </summary>
        [Category("Dokumenty sprzedaży"), DefaultValue(null), DisplayName("Domyślny dokument:"), ReadOnly(false),
            TypeConverter, Browsable(true)]
        [Description("Parametr określa domyślny typ dokumentu, jaki program „Sprzedaż” zaproponuje po uruchomieniu.")]
        public Dokument.TypDokumentuEnum DomyslnyDokument
        {
            // Getter combines the stored type and the flag.
            get
            {
                // The flag changes the result only when the stored type is Faktura. With any other
                // stored type, the flag is ignored.
                if (m_domyslnyDokumentUproszczony && m_domyslnyDokument == Dokument.TypDokumentuEnum.Faktura)
                    return Dokument.TypDokumentuEnum.FakturaUproszczona;
                return m_domyslnyDokument;
            }
            // Setter splits FakturaUproszczona into Faktura plus a true flag. For example, setting
            // FakturaUproszczona stores Faktura and true. Reading then returns FakturaUproszczona,
            // while DomyslnyDokumentKontekstowy returns Faktura.
            set
            {
                // Only the simplified invoice takes the split path.
                if (value == Dokument.TypDokumentuEnum.FakturaUproszczona)
                {
                    // The plain invoice type is stored, and the flag records the simplified
                    // variant.
                    m_domyslnyDokument = Dokument.TypDokumentuEnum.Faktura;
                    m_domyslnyDokumentUproszczony = true;
                    // Returning here skips the reset of the flag below.
                    return;
                }
                // Any other value is stored as it is.
                m_domyslnyDokument = value;
                // The flag is cleared so that a later switch to Faktura does not read back as
                // simplified.
                m_domyslnyDokumentUproszczony = false;
            }
        }

        /// <summary>
        /// Sets the flag directly. With a stored type other than Faktura it has no effect on
        /// DomyslnyDokument.
        /// </summary>
        [Browsable(false)]
        public bool DomyslnyDokumentUproszczony
        {
            // Returns the raw flag.
            get { return m_domyslnyDokumentUproszczony; }
            set { m_domyslnyDokumentUproszczony = value; }
        }

        /// <summary>
        /// Read-only view of the stored type. It returns Faktura even when the simplified variant
        /// is selected.
        /// </summary>
        [Browsable(false)]
        public Dokument.TypDokumentuEnum DomyslnyDokumentKontekstowy
        {
            // Returns m_domyslnyDokument without applying the flag.
            get { return m_domyslnyDokument; }
        }

        /// <summary>
        /// Visible only under WSZYSTKIE.
        /// </summary>
        [Category("Prowadzenie sprzedaży"), DefaultValue(null), DisplayName("Sposób identyfikacji kodu kreskowego:"), ReadOnly(false),
            TypeConverterAttribute(typeof(EnumConverter<SposobIdentyfikacjiKoduKreskowegoEnum>)), Browsable(true)]
        [Description("Parametr definiuje sposób, w jaki kody kreskowe będą identyfikowane. Ustawienie sposobu „Stały” powoduje, że kody kreskowe zawsze będą interpretowane jako kody stałe, ustawienie „Zmienny” powoduje, że kody będą zawsze interpretowane jako kody ze zmienną wartością lub ilością, ustawienie „Zmienny-stały” spowoduje, iż najpierw będzie podejmowana próba interpretacji kodu jako zmienny, a następnie jako stały, ustawienie „Stały-zmienny” w odwrotnej kolejności.")]
        public SposobIdentyfikacjiKoduKreskowegoEnum IdentyfikacjaKoduKreskowego
        {
            // Returns the stored mode.
            get { return m_identyfikacjaKoduKreskowego; }
            set { m_identyfikacjaKoduKreskowego = value; }
        }

        /// <summary>
        /// Hidden, and no range check is applied.
        /// </summary>
        [DefaultValue(null), DisplayName("Zaokrąglanie ilości:"), ReadOnly(false),
            TypeConverter, Browsable(false)]
        [Description("xxx")]
        public int ZaokraglanieIlosci
        {
            // Returns m_zaokraglenie.
            get { return m_zaokraglenie; }
            set { m_zaokraglenie = value; }
        }

        /// <summary>
        /// Visible in SPRZEDAZ and under WSZYSTKIE.
        /// </summary>
        [Category("Prowadzenie sprzedaży"), DefaultValue(null), DisplayName("Kontrola stanów magazynowych:"), ReadOnly(false),
            TypeConverterAttribute(typeof(EnumConverter<KontrolaStanowEnum>)), Browsable(true)]
        [Description("Parametr określa, czy będzie możliwa sprzedaż towarów, których, wg systemu, nie ma na stanie. W przypadku zezwolenia sprawdzane jest także uprawnienie użytkownika \"Sprzedaż poniżej stanu\".")]
        public KontrolaStanowEnum KontrolaStanowMagazynowych
        {
            // Returns the stored mode.
            get { return m_kontrolaStanowMagazynowych; }
            set { m_kontrolaStanowMagazynowych = value; }
        }

        /// <summary>
        /// Visible only under WSZYSTKIE.
        /// </summary>
        [Category("Dokumenty sprzedaży"), DefaultValue(null), DisplayName("Zwroty dla paragonów nie starszych niż (dni):"), ReadOnly(false),
            TypeConverter, Browsable(true)]
        [Description("Parametr określa, z ilu dni wstecz pobierane będą paragony źródłowe do wystawienia zwrotów ze sprzedaży detalicznej.")]
        public int OkresZwroty
        {
            // Returns the stored number of days.
            get { return m_okresZwroty; }
            set
            {
                // Zero and negative values throw, and the field keeps its previous value. For
                // example, setting 0 leaves 30 on a fresh object.
                if (value < 1)
                    throw new Exception("Wartość musi być większa od 0");
                // Reached only for 1 or more.
                m_okresZwroty = value;
            }
        }

        /// <summary>
        /// Visible only under WSZYSTKIE.
        /// </summary>
        [Category("Dokumenty sprzedaży"), DefaultValue(null), DisplayName("Faktury detaliczne dla paragonów nie starszych niż (dni):"), ReadOnly(false),
            TypeConverter, Browsable(true)]
        [Description("Parametr określa, z ilu dni wstecz pobierane będą paragony źródłowe do wystawienia faktur detalicznych (faktur wystawianych na podstawie paragonów).")]
        public int OkresFakturyDetaliczne
        {
            // Returns the stored number of days.
            get { return m_okresFakturyDetaliczne; }
            set
            {
                // The same rule as for the return window: values below 1 throw and the old value
                // stays.
                if (value < 1)
                    throw new Exception("Wartosc musi być większa od 0");
                // Reached only for 1 or more.
                m_okresFakturyDetaliczne = value;
            }
        }

        /// <summary>
        /// Visible only under WSZYSTKIE.
        /// </summary>
        [Category("Prowadzenie sprzedaży"), DefaultValue(null), DisplayName("Ustawianie fokusa po zapisie dokumentu:"), ReadOnly(false),
            TypeConverterAttribute(typeof(EnumConverter<ZachetaNowyDokumentEnum>)), Browsable(true)]
        [Description("Parametr definiuje, w jakim miejscu ma zostać ustawiony fokus po zapisaniu dokumentu.")]
        public ZachetaNowyDokumentEnum Zacheta
        {
            // Returns the stored focus target.
            get { return m_zacheta; }
            set { m_zacheta = value; }
        }

        /// <summary>
        /// Visible in WYDRUKI and under WSZYSTKIE. RefreshProperties makes the grid pick up the
        /// visibility changes made by the setter.
        /// </summary>
        [Category("Techniczne"), DefaultValue(null), DisplayName("Fiskalizacja online:"), ReadOnly(false),
            TypeConverterAttribute(typeof(BoolConverter)), RefreshProperties(RefreshProperties.All), Browsable(true)]
        [Description("Parametr decydujący, w jaki sposób dokument będzie rejestrowany na drukarkach fiskalnych. W przypadku fiskalizacji online każdorazowo po wprowadzeniu pozycji dokumentu będzie ona wysyłana do urządzenia. W przeciwnym wypadku dokument będzie wysyłany w całości po zakończeniu jego zapisu.")]
        public bool FiskalizacjaOnLineSprzedazy
        {
            // Returns m_fiskalizacjaOnLine.
            get { return m_fiskalizacjaOnLine; }
            // Turning online fiscalization on clears multi-documents and fiscal invoice printing.
            // Turning it off changes neither.
            set
            {
                // Stored before the refresh, because the storno visibility rule reads this field.
                m_fiskalizacjaOnLine = value;
                // Only a true value has side effects on other settings.
                if (value)
                {
                    // Cleared through the field, not the MultiDokumenty property. Going through
                    // the property would run its setter.
                    m_multiDokumenty = false;
                    // Cleared through the field too, because the DrukujFakturyFiskalnie setter
                    // would write m_fiskalizacjaOnLine again. After this,
                    // FiskalizujFakturyZOpakowaniami is hidden by the refresh.
                    m_drukujFakturyFiskalnie = false;
                }
                // Reapplies the stored group, so that the storno and packaging options follow the
                // new values. For example, switching online on hides the storno option and the
                // option for invoices with packaging.
                UstawWidocznosc(typParametrow);
            }
        }

        /// <summary>
        /// Visible in WYDRUKI and under WSZYSTKIE, but only while online fiscalization is off.
        /// </summary>
        [Category("Wydruki i fiskalizacja"), DefaultValue(null), DisplayName("Drukuj storno:"), ReadOnly(false),
            TypeConverterAttribute(typeof(BoolConverter)), RefreshProperties(RefreshProperties.All), Browsable(true)]
        [Description("Parametr określa, czy na paragonach fiskalizowanych off-line drukowane będą pozycje storna.")]
        public bool WydrukStornoFiskalizacjaOffline
        {
            // Returns the stored flag.
            get { return m_wydrukStornoFiskalizacjaOffline; }
            set { m_wydrukStornoFiskalizacjaOffline = value; }
        }

        /// <summary>
        /// Hidden and not on the master list.
        /// </summary>
        [Browsable(false)]
        public bool GenerujAutomatyczniePW
        {
            // Returns m_generujAutomatycznePW.
            get { return m_generujAutomatycznePW; }
            set { m_generujAutomatycznePW = value; }
        }

        /// <summary>
        /// Visible in SPRZEDAZ and under WSZYSTKIE.
        /// </summary>
        [Category("Prowadzenie sprzedaży"), DefaultValue(null), DisplayName("Multidokumenty:"), ReadOnly(false),
            TypeConverterAttribute(typeof(BoolConverter)), Browsable(true)]
        [Description("Parametr pozwalający wystawiać równocześnie wiele dokumentów na jednym stanowisku sprzedaży. Aby go włączyć, wymagane jest ustawienie zapisu danych oraz fiskalizacji na \"offline\".")]
        public bool MultiDokumenty
        {
            // Returns the stored flag.
            get { return m_multiDokumenty; }
            // Turning multi-documents on switches online fiscalization and online saving off
            // through their properties.
            set
            {
                // Stored first. The setters called below only clear this field when they receive
                // true, so it stays set.
                m_multiDokumenty = value;
                // A false value changes nothing else.
                if (value)
                {
                    // Goes through the property. Its setter gets false, so it clears nothing and
                    // only refreshes visibility, which can show the storno option again.
                    FiskalizacjaOnLineSprzedazy = false;
                    // The ZapisOnLineSprzedazy setter, given false, stores it and does nothing
                    // else.
                    ZapisOnLineSprzedazy = false;
                }
            }
        }

        /// <summary>
        /// Visible in WYDRUKI and under WSZYSTKIE.
        /// </summary>
        [Category("Wydruki i fiskalizacja"), DefaultValue(null), DisplayName("Możliwość graficznego wydruku paragonu:"), ReadOnly(false),
            TypeConverterAttribute(typeof(BoolConverter)), Browsable(true)]
        [Description("Parametr określa, czy w aplikacji \"Sprzedaż\" dostępna będzie możliwość drukowania paragonów na zwykłej drukarce w trybie graficznym.")]
        public bool MozliwoscGraficznegoWydrukuParagonu
        {
            // Returns the stored flag.
            get { return m_mozliwoscGraficznegoWydrukuParagonu; }
            set { m_mozliwoscGraficznegoWydrukuParagonu = value; }
        }

        /// <summary>
        /// Same grouping as the receipt option above.
        /// </summary>
        [Category("Wydruki i fiskalizacja"), DefaultValue(null), DisplayName("Możliwość graficznego wydruku faktury:"), ReadOnly(false),
            TypeConverterAttribute(typeof(BoolConverter)), Browsable(true)]
        [Description("Parametr określa, czy w aplikacji \"Sprzedaż\" dostępna będzie możliwość drukowania faktur na zwykłej drukarce w trybie graficznym.")]
        public bool MozliwoscGraficznegoWydrukuFaktury
        {
            // Returns the stored flag.
            get { return m_mozliwoscGraficznegoWydrukuFaktury; }
            set { m_mozliwoscGraficznegoWydrukuFaktury = value; }
        }

        /// <summary>
        /// Visible in WYDRUKI and under WSZYSTKIE.
        /// </summary>
        [Category("Wydruki i fiskalizacja"), DefaultValue(null), DisplayName("Możliwość tekstowego wydruku paragonu:"), ReadOnly(false),
            TypeConverterAttribute(typeof(BoolConverter)), Browsable(true)]
        [Description("Parametr określa, czy w aplikacji \"Sprzedaż\" dostępna będzie możliwość drukowania paragonów na zwykłej drukarce w trybie tekstowym.")]
        public bool MozliwoscTekstowegoWydrukuParagonu
        {
            // Returns the stored flag.
            get { return m_mozliwoscTekstowegoWydrukuParagonu; }
            set { m_mozliwoscTekstowegoWydrukuParagonu = value; }
        }

        /// <summary>
        /// Visible in WYDRUKI and under WSZYSTKIE.
        /// </summary>
        [Category("Wydruki i fiskalizacja"), DefaultValue(null), DisplayName("Możliwość tekstowego wydruku faktury:"), ReadOnly(false),
            TypeConverterAttribute(typeof(BoolConverter)), Browsable(true)]
        [Description("Parametr określa, czy w aplikacji \"Sprzedaż\" dostępna będzie możliwość drukowania faktur na zwykłej drukarce w trybie tekstowym.")]
        public bool MozliwoscTekstowegoWydrukuFaktury
        {
            // Returns the stored flag.
            get { return m_mozliwoscTekstowegoWydrukuFaktury; }
            set { m_mozliwoscTekstowegoWydrukuFaktury = value; }
        }

        /// <summary>
        /// Visible in SPRZEDAZ and under WSZYSTKIE.
        /// </summary>
        [Category("Techniczne"), DefaultValue(null), DisplayName("Zapis online do bazy danych:"), ReadOnly(false),
            TypeConverterAttribute(typeof(BoolConverter)), RefreshProperties(RefreshProperties.All), Browsable(true)]
        [Description("Parametr decydujący, czy zapis do bazy danych ma się odbywać od razu po wprowadzeniu nowej pozycji (zapis online), czy też po zakończeniu wypisywania dokumentu (zapis offline).")]
        public bool ZapisOnLineSprzedazy
        {
            // Backed by m_fiskalizacjaOnLineSprzedaz, not by m_fiskalizacjaOnLine.
            get { return m_fiskalizacjaOnLineSprzedaz; }
            // Turning online saving on clears multi-documents. Turning it off leaves them alone.
            set
            {
                // Stored before the check below.
                m_fiskalizacjaOnLineSprzedaz = value;
                // The field is cleared directly. No visibility refresh follows, since neither
                // dependent rule reads these values.
                if (value)
                    m_multiDokumenty = false;
            }
        }

        /// <summary>
        /// Hidden and not on the master list.
        /// </summary>
        [Category("Techniczne"), DefaultValue(null), DisplayName("Czas przedłużającej się operacji:"), ReadOnly(false),
            TypeConverter, Browsable(false)]
        [Description("Parametr określa domyślny czas (w milisekundach), po jakim pojawi się monit o przedłużającej się operacji.")]
        public int InterwalDialogu
        {
            // Returns the stored interval.
            get { return m_interwalDialogu; }
            set { m_interwalDialogu = value; }
        }

        /// <summary>
        /// Hidden. It is a nullable identifier kept separately from BiezacyCennik.
        /// </summary>
        [Browsable(false), ReadOnly(false)]
        public int? BiezacyCennikId
        {
            // Null until assigned.
            get { return m_biezacyCennikId; }
            set { m_biezacyCennikId = value; }
        }

        /// <summary>
        /// Shown only under WSZYSTKIE.
        /// </summary>
        [Category("Dokumenty sprzedaży"), DefaultValue(null), DisplayName("Cennik:"), ReadOnly(false),
            TypeConverter, Browsable(true)]
        [Description("Parametr określający, z którego cennika proponowane będą ceny na stanowiskach sprzedaży. Cenniki pobierane są z systemu handlowego – aby odświeżyć listę, należy dokonać synchronizacji cenników z systemu handlowego.")]
        public Cennik BiezacyCennik
        {
            // Returns the stored reference. UtworzKopie copies the reference, not the object.
            get { return m_biezacyCennik; }
            set { m_biezacyCennik = value; }
        }

        /// <summary>
        /// Only under WSZYSTKIE. The Editor attribute is given without arguments.
        /// </summary>
        [Category("Techniczne"), DefaultValue(null), DisplayName("Domyślny edytor dla plików XML:"), ReadOnly(false),
            Editor, Browsable(true)]
        [Description("Ustawienie domyślnego edytora dla plików XML. Wymagane jest wskazanie ścieżki do wybranego programu.")]
        public string SciezkaEdytoraXml
        {
            // Returns the stored path.
            get { return sciezkaEdytoraXml; }
            set { sciezkaEdytoraXml = value; }
        }

        /// <summary>
        /// Hidden and not on the master list.
        /// </summary>
        [Browsable(false)]
        public bool RozpocznijPraceZKlawiaturaDotykowa
        {
            // Returns the stored flag.
            get { return m_rozpocznijPraceZKlawiaturaDotykowa; }
            set { m_rozpocznijPraceZKlawiaturaDotykowa = value; }
        }

        /// <summary>
        /// Visible in WYDRUKI and under WSZYSTKIE. Its value also decides whether the option for
        /// invoices with packaging is shown.
        /// </summary>
        [Category("Wydruki i fiskalizacja"), DefaultValue(null), DisplayName("Drukowanie faktur na drukarkach fiskalnych:"),
            TypeConverterAttribute(typeof(BoolConverter)), RefreshProperties(RefreshProperties.All), Browsable(true)]
        [Description("Parametr określa, czy faktury będą drukowane jako faktury na drukarce fiskalnej. W przypadku ustawienia \"nie\" będą one zamieniane na paragony fiskalne. Drukowanie faktur dostępne jest dla modeli wspierających tę funkcjonalność, przy wyłączonej fiskalizacji online oraz bez obrotu opakowaniami. W przypadku protokołu Elzab wymagany jest niepusty NIP kontrahenta, w innym przypadku wydrukowany zostanie paragon.")]
        public bool DrukujFakturyFiskalnie
        {
            // Returns the stored flag.
            get { return m_drukujFakturyFiskalnie; }
            // Turning fiscal invoice printing on switches online fiscalization off, then refreshes
            // visibility.
            set
            {
                // The field is written directly, not through FiskalizacjaOnLineSprzedazy. Going
                // through that setter with false would have no side effects anyway, and this way
                // multi-documents stay untouched.
                if (value)
                    m_fiskalizacjaOnLine = false;
                // Stored before the refresh, because the packaging rule reads
                // DrukujFakturyFiskalnie.
                m_drukujFakturyFiskalnie = value;
                // For example, with online on under WSZYSTKIE, setting true turns online off. This
                // makes both the storno option and the packaging option visible.
                UstawWidocznosc(typParametrow);
            }
        }

        /// <summary>
        /// Visible only under WSZYSTKIE, and only while DrukujFakturyFiskalnie is true.
        /// </summary>
        [Category("Wydruki i fiskalizacja"), DefaultValue(null), DisplayName("Wydruk faktur z opakowaniami zwrotnymi:"), ReadOnly(false),
            TypeConverterAttribute(typeof(EnumConverter<FakturaZOpakowaniami>)), RefreshProperties(RefreshProperties.All), Browsable(true)]
        [Description(Descr_FakturyZOpakowaniami)]
        public FakturaZOpakowaniami FiskalizujFakturyZOpakowaniami
        {
            // Backed by m_wydrukFakturyZOpakowaniami.
            get { return m_wydrukFakturyZOpakowaniami; }
            set
            {
                // Stored before visibility is reapplied.
                m_wydrukFakturyZOpakowaniami = value;
                // Reapplies the stored group after each change.
                UstawWidocznosc(typParametrow);
            }
        }

        /// <summary>
        /// Visible in WYDRUKI and under WSZYSTKIE.
        /// </summary>
        [Category("Wydruki i fiskalizacja"), DefaultValue(null), DisplayName("Obsługa opłat dodatkowych nieopodatkowanych:"), ReadOnly(false),
            TypeConverterAttribute(typeof(EnumConverter<ObslugaOplatDodatkowych>)), RefreshProperties(RefreshProperties.All), Browsable(true)]
        [Description("Parametr umożliwia wybór metody umieszczania na wydrukach fiskalnych danych o opłatach dodatkowych nieopodatkowanych. Dostępne są trzy sposoby:\r\n1) Nieobsługiwane: opłaty dodatkowe nieopodatkowane nie będą wykazywane na wydrukach fiskalnych. Oznacza to, że wartość do zapłaty przez klienta na wydrukach fiskalnych zostanie o nie pomniejszona. \r\n2) Wydruk niefiskalny: część fiskalna wydruku dokumentu nie będzie zawierać informacji o opłatach dodatkowych nieopopdatkowanych. Dane te, zostaną wydrukowane w części niefiskalnej. \r\n3) Techniczne zero: opłaty nieopodatkowane będą wykazywane w części fiskalnej w specjalnej stawce tzw. technicznego zera. Do poprawnej obsługi wymagane jest zaprogramowanie przez serwisanta w/w stawki w urządzeniu oraz oznaczenie w konfiguracji urządzenia w \"Parametry rejestracji fiskalnej\" litery stawki odpowiadającej technicznemu zeru.")]
        public ObslugaOplatDodatkowych OplatyDodatkowe
        {
            // Returns the stored mode.
            get { return m_obslugaOplatDodatkowych; }
            set { m_obslugaOplatDodatkowych = value; }
        }

        /// <summary>
        /// Only under WSZYSTKIE.
        /// </summary>
        [Category("Prowadzenie sprzedaży"), DefaultValue(null), DisplayName("Domyślny rabat kwotowy:"), ReadOnly(false),
            TypeConverterAttribute(typeof(BoolConverter)), Browsable(true)]
        [Description("Parametr określający, jaki rodzaj rabatu ma być podpowiadany podczas udzielania rabatu końcowego do dokumentu. Program może zaproponować albo rabat procentowy, albo kowotowy.")]
        public bool DomyslnyRabatKwotowy
        {
            // Returns the stored flag.
            get { return m_domyslnyRabatKwotowy; }
            set { m_domyslnyRabatKwotowy = value; }
        }

        /// <summary>
        /// Domyślny dokument
        /// </summary>
        private Dokument.TypDokumentuEnum m_domyslnyDokument;
        /// <summary>
        /// Nagłówek dokumetu na wydrukach własnych
        /// </summary>
        private string m_naglowekDokumentu;
        /// <summary>
        /// Obsługa zamykania okienka sprzedaży po wylogowaniu pracownika zmiennego
        /// </summary>
        private bool m_zamknijAplikacjePoWylogowaniu;
        /// <summary>
        /// Obsługa zamykania okienka sprzedaży po zamknięciu sesji pracownika zmiennego
        /// </summary>
        private bool m_zamknijAplikacjePoSesji;
        /// <summary>
        /// Moment fiskalizacji
        /// </summary>
        private FiskalizacjaMomentEnum m_fiskalizacjaMoment;
        /// <summary>
        /// Aktualizacja stanów magazynowych na stanowiskach sprzedaży
        /// </summary>
        private bool m_aktualizujStanyMagazynowe;
        /// <summary>
        /// Metoda logowania
        /// </summary>
        private LogowanieTypEnum m_typLogowania;
        /// <summary>
        /// Włączenie beepera
        /// </summary>
        private bool m_uzywajBeepera;
        /// <summary>
        /// Waluta główna systemu
        /// </summary>
        private Waluta m_walutaGlowna;
        /// <summary>
        /// Prefiks numeru użytkownika
        /// </summary>
        private string m_prefiksUzytkownika;
        /// <summary>
        /// Sufiks numeru użytkownika
        /// </summary>
        private string m_sufiksUzytkownika;
        /// <summary>
        /// Metoda uwierzytelnienia
        /// </summary>
        private LogowanieTypEnum m_typDologwania;
        /// <summary>
        /// Wydruk storna w paragonie fiskalizowanym off-line
        /// </summary>
        private bool m_wydrukStornoFiskalizacjaOffline;
        /// <summary>
        /// Multidokumenty
        /// </summary>
        private bool m_multiDokumenty;
        /// <summary>
        /// Interwal okna przedłużającej się operacji
        /// </summary>
        private int m_interwalDialogu;
        /// <summary>
        /// Id bieżącego cennika
        /// </summary>
        private int? m_biezacyCennikId;
        /// <summary>
        /// Bieżący cennik do programowania
        /// </summary>
        private Cennik m_biezacyCennik;
        /// <summary>
        /// Czy faktury mają być fiskalizowane jako faktury na urządzeniu fiskalnym
        /// </summary>
        private bool m_drukujFakturyFiskalnie;
        /// <summary>
        /// Co robć z fakturami z opakowaniami, gdy urządzenie fiskalnej ma ustawione drukować faktury
        /// </summary>
        private ParametrySystemu.FakturaZOpakowaniami m_wydrukFakturyZOpakowaniami;
        /// <summary>
        /// Obsługa opłat dodatkowych nieopodatkowanych
        /// </summary>
        private ObslugaOplatDodatkowych m_obslugaOplatDodatkowych;
        /// <summary>
        /// Czy domyślnie proponowany jest rabat kwotowy
        /// </summary>
        private bool m_domyslnyRabatKwotowy;

        /// <summary>
        /// Backs ZezwalajNaZWdlaFakturyDetalicznej. It starts false.
        /// </summary>
        private bool m_zezwalajNaZwrotDoFSd;

        #region Wydruki i fiskalizacja
        /// <summary>
        /// Invoices are fiscalized always by default (Tak).
        /// </summary>
        FiskalizacjaFaktur m_fiskalizujFaktury = FiskalizacjaFaktur.Tak;
        /// <summary>
        /// Zero default, Brak.
        /// </summary>
        TypKontroliNIP m_kontrolaNIP;
        /// <summary>
        /// Zero default, NIP_PESEL_jakoSymbol.
        /// </summary>
        KontrahenciDlaFSu m_kontrahenciFSu;
        #endregion

        /// <summary>
        /// Backs ZezwalajNaZWDoPANiefiskalnego. Zero default, Zezwolenie.
        /// </summary>
        private ZwrotyDoParagonowNiefiskalnych m_zezwalajNaZWDoPaNiefiskalnego;

        /// <summary>
        /// Backs ZezwalajNaFSDDoPANiefiskalnego. Also defaults to Zezwolenie.
        /// </summary>
        private ZwrotyDoParagonowNiefiskalnych m_zezwalajNaFSDDoPaNiefiskalnego;
        
        /// <summary>
        /// By default, all items of the source receipt are added to a retail invoice.
        /// </summary>
        private bool m_dodajPozDoFakturyDetal = true;


        #endregion 

        #region Przekazanie ustawień systemowych
        /// <summary>
        /// Stworzenie kopii dla edycji z wykorzystaniem dialogu
        /// </summary>
        /// <returns>Kopia obiektu</returns>
        public object UtworzKopie()
        {
            // Builds the copy with an object initializer. Most fields are assigned directly, so
            // setter side effects such as clearing multi-documents do not run. Cennik and Waluta
            // references are shared, while the buyer-identifier object is rebuilt. Assigning
            // TypParametrow through the property reapplies visibility on the shared type
            // attributes. Any field not named here takes its initializer value in the copy.
            return new ParametrySystemu()
            {
                m_biezacyCennik = this.m_biezacyCennik,
                m_interwalDialogu = this.m_interwalDialogu,
                m_fiskalizacjaOnLineSprzedaz = this.m_fiskalizacjaOnLineSprzedaz,
                m_fiskalizacjaOnLine = this.m_fiskalizacjaOnLine,
                m_zacheta = this.m_zacheta,
                m_zachetaPoPozycji = this.m_zachetaPoPozycji,
                m_identyfikacjaKoduKreskowego = this.m_identyfikacjaKoduKreskowego,
                m_domyslnyDokument = this.m_domyslnyDokument,
                m_aktualizujStanyMagazynowe = this.m_aktualizujStanyMagazynowe,
                m_typDologwania = this.m_typDologwania,
                m_typLogowania = this.m_typLogowania,
                m_kodKreskowyUcinajWiodace = this.m_kodKreskowyUcinajWiodace,
                m_obcinajNieznaczaceCyfryWIlosci = this.m_obcinajNieznaczaceCyfryWIlosci,
                m_uzywajBeepera = this.m_uzywajBeepera,
                m_iloscBuforowanychCennikow = this.m_iloscBuforowanychCennikow,
                m_walutaGlowna = this.m_walutaGlowna,
                m_trybPracyZmianowej = this.m_trybPracyZmianowej,
                m_zamknijAplikacjePoSesji = this.m_zamknijAplikacjePoSesji,
                m_zamknijAplikacjePoWylogowaniu = this.m_zamknijAplikacjePoWylogowaniu,
                m_szufladaOtwarcieMoment = this.m_szufladaOtwarcieMoment,
                m_fiskalizacjaMoment = this.m_fiskalizacjaMoment,
                sciezkaEdytoraXml = sciezkaEdytoraXml,
                m_doWazenia = this.m_doWazenia,
                m_dodatkoweKody = this.m_dodatkoweKody,
                m_cenaOtwarta = this.m_cenaOtwarta,
                m_generujAutomatycznePW = this.m_generujAutomatycznePW,
                m_daneEwidZwrotowWymagane = this.m_daneEwidZwrotowWymagane,
                m_fiskalizujIdNabywcy = new FiskalizacjaIdNabywcyParametr()
                {
                    FiskalizujIdNabywcyFS = this.m_fiskalizujIdNabywcy.FiskalizujIdNabywcyFS,
                    FiskalizujIdNabywcyPA = this.m_fiskalizujIdNabywcy.FiskalizujIdNabywcyPA,
                    FiskalizujIdNabywcyFSu = this.m_fiskalizujIdNabywcy.FiskalizujIdNabywcyFSu,
                    FiskalizujIdNabywcyPAi = this.m_fiskalizujIdNabywcy.FiskalizujIdNabywcyPAi
                },
                m_drukujFakturyFiskalnie = this.m_drukujFakturyFiskalnie,
                m_wydrukFakturyZOpakowaniami = this.m_wydrukFakturyZOpakowaniami,
                m_domyslnyDokumentUproszczony = this.m_domyslnyDokumentUproszczony,
                m_multiDokumenty = this.m_multiDokumenty,
                m_kontrolaNIP = this.m_kontrolaNIP,
                m_fiskalizujFaktury = this.m_fiskalizujFaktury,
                m_strategiaRabatowania = this.m_strategiaRabatowania,
                m_kontrolaStanowMagazynowych = this.m_kontrolaStanowMagazynowych,
                m_okresZwroty = this.m_okresZwroty,
                m_okresFakturyDetaliczne = this.m_okresFakturyDetaliczne,
                m_fiskalizujParagony = this.m_fiskalizujParagony,
                m_powiazane = this.m_powiazane,
                m_mozliwoscGraficznegoWydrukuParagonu = this.m_mozliwoscGraficznegoWydrukuParagonu,
                m_mozliwoscGraficznegoWydrukuFaktury = this.m_mozliwoscGraficznegoWydrukuFaktury,
                m_mozliwoscTekstowegoWydrukuParagonu = this.m_mozliwoscTekstowegoWydrukuParagonu,
                m_mozliwoscTekstowegoWydrukuFaktury = this.m_mozliwoscTekstowegoWydrukuFaktury,
                m_zezwalajNaZwrotDoFSd = this.m_zezwalajNaZwrotDoFSd,
                m_kontrahenciFSu = this.m_kontrahenciFSu,
                m_zezwalajNaZWDoPaNiefiskalnego = this.m_zezwalajNaZWDoPaNiefiskalnego,
                m_zezwalajNaFSDDoPaNiefiskalnego = this.m_zezwalajNaFSDDoPaNiefiskalnego,
                m_dodajPozDoFakturyDetal = this.m_dodajPozDoFakturyDetal,
                m_domyslnyRabatKwotowy = this.m_domyslnyRabatKwotowy,
                m_stosowaniePromocji = this.m_stosowaniePromocji,
                m_wydrukStornoFiskalizacjaOffline = this.m_wydrukStornoFiskalizacjaOffline,
                TypParametrow = this.typParametrow,
                DodatkoweKodyKreskowe = this.DodatkoweKodyKreskowe,
                ObslugaPromocji = this.ObslugaPromocji,
                // Set after ObslugaPromocji, so copying a stored value does not run the setter's check.
                m_rodzajSystemuZewn = this.m_rodzajSystemuZewn,
                OplatyDodatkowe = this.OplatyDodatkowe
            };
        }

        /// <summary>
        /// Wczytanie wartości z podanego obiektu
        /// </summary>
        /// <param name="kopia">Obiekt którego wartości wczytujemy</param>
        public void WczytajKopie(object kopia)
        {
            // Throws InvalidCastException for an object of another type, and
            // NullReferenceException at the next line for null.
            ParametrySystemu temp = (ParametrySystemu)kopia;
            // Fields are copied directly. Going through the properties would run their
            // cross-effects: MultiDokumenty could force online fiscalization off, and
            // ObslugaPromocji could show a message.
            this.m_biezacyCennik = temp.m_biezacyCennik;
            this.m_interwalDialogu = temp.m_interwalDialogu;
            // Both online flags are loaded before TypParametrow at the end, because the visibility
            // rules read them.
            this.m_fiskalizacjaOnLine = temp.m_fiskalizacjaOnLine;
            this.m_fiskalizacjaOnLineSprzedaz = temp.m_fiskalizacjaOnLineSprzedaz;
            this.m_zacheta = temp.m_zacheta;
            this.m_zachetaPoPozycji = temp.m_zachetaPoPozycji;
            this.m_identyfikacjaKoduKreskowego = temp.m_identyfikacjaKoduKreskowego;
            // Together with m_domyslnyDokumentUproszczony below, this restores the encoded
            // simplified invoice.
            this.m_domyslnyDokument = temp.m_domyslnyDokument;
            this.m_aktualizujStanyMagazynowe = temp.m_aktualizujStanyMagazynowe;
            this.m_typDologwania = temp.m_typDologwania;
            this.m_typLogowania = temp.m_typLogowania;
            this.m_kodKreskowyUcinajWiodace = temp.m_kodKreskowyUcinajWiodace;
            this.m_obcinajNieznaczaceCyfryWIlosci = temp.m_obcinajNieznaczaceCyfryWIlosci;
            this.m_uzywajBeepera = temp.m_uzywajBeepera;
            this.m_iloscBuforowanychCennikow = temp.m_iloscBuforowanychCennikow;
            this.m_walutaGlowna = temp.m_walutaGlowna;
            this.m_trybPracyZmianowej = temp.m_trybPracyZmianowej;
            this.m_zamknijAplikacjePoSesji = temp.m_zamknijAplikacjePoSesji;
            this.m_zamknijAplikacjePoWylogowaniu = temp.m_zamknijAplikacjePoWylogowaniu;
            this.m_szufladaOtwarcieMoment = temp.m_szufladaOtwarcieMoment;
            this.m_fiskalizacjaMoment = temp.m_fiskalizacjaMoment;
            this.sciezkaEdytoraXml = temp.sciezkaEdytoraXml;
            this.m_cenaOtwarta = temp.m_cenaOtwarta;
            this.m_generujAutomatycznePW = temp.m_generujAutomatycznePW;
            this.m_doWazenia = temp.m_doWazenia;
            this.m_dodatkoweKody = temp.m_dodatkoweKody;
            this.m_daneEwidZwrotowWymagane = temp.m_daneEwidZwrotowWymagane;
            // Values are copied into the existing object, so outside references to
            // FiskalizacjaIdNabywcy see the loaded settings.
            this.m_fiskalizujIdNabywcy.FiskalizujIdNabywcyFS = temp.m_fiskalizujIdNabywcy.FiskalizujIdNabywcyFS;
            this.m_fiskalizujIdNabywcy.FiskalizujIdNabywcyFSu = temp.m_fiskalizujIdNabywcy.FiskalizujIdNabywcyFSu;
            this.m_fiskalizujIdNabywcy.FiskalizujIdNabywcyPA = temp.m_fiskalizujIdNabywcy.FiskalizujIdNabywcyPA;
            this.m_fiskalizujIdNabywcy.FiskalizujIdNabywcyPAi = temp.m_fiskalizujIdNabywcy.FiskalizujIdNabywcyPAi;
            // Loaded before the final TypParametrow assignment, because the packaging visibility
            // rule reads it.
            this.m_drukujFakturyFiskalnie = temp.m_drukujFakturyFiskalnie;
            this.m_wydrukFakturyZOpakowaniami = temp.m_wydrukFakturyZOpakowaniami;
            // OplatyDodatkowe is loaded here through its field.
            this.m_obslugaOplatDodatkowych = temp.m_obslugaOplatDodatkowych;
            this.m_domyslnyDokumentUproszczony = temp.m_domyslnyDokumentUproszczony;
            this.m_multiDokumenty = temp.m_multiDokumenty;
            this.m_kontrolaNIP = temp.m_kontrolaNIP;
            this.m_fiskalizujFaktury = temp.m_fiskalizujFaktury;
            this.m_strategiaRabatowania = temp.m_strategiaRabatowania;
            this.m_kontrolaStanowMagazynowych = temp.m_kontrolaStanowMagazynowych;
            // Loaded through the field, so the at-least-1 check of the setter is not applied.
            this.m_okresZwroty = temp.m_okresZwroty;
            // The retail-invoice window is likewise copied without the setter check.
            this.m_okresFakturyDetaliczne = temp.m_okresFakturyDetaliczne;
            this.m_fiskalizujParagony = temp.m_fiskalizujParagony;
            this.m_powiazane = temp.m_powiazane;
            this.m_mozliwoscGraficznegoWydrukuParagonu = temp.m_mozliwoscGraficznegoWydrukuParagonu;
            this.m_mozliwoscGraficznegoWydrukuFaktury = temp.m_mozliwoscGraficznegoWydrukuFaktury;
            this.m_mozliwoscTekstowegoWydrukuParagonu = temp.m_mozliwoscTekstowegoWydrukuParagonu;
            this.m_mozliwoscTekstowegoWydrukuFaktury = temp.m_mozliwoscTekstowegoWydrukuFaktury;
            this.m_zezwalajNaZwrotDoFSd = temp.m_zezwalajNaZwrotDoFSd;
            this.m_kontrahenciFSu = temp.m_kontrahenciFSu;
            this.m_zezwalajNaZWDoPaNiefiskalnego = temp.m_zezwalajNaZWDoPaNiefiskalnego;
            this.m_zezwalajNaFSDDoPaNiefiskalnego = temp.m_zezwalajNaFSDDoPaNiefiskalnego;
            this.m_dodajPozDoFakturyDetal = temp.m_dodajPozDoFakturyDetal;
            this.m_domyslnyRabatKwotowy = temp.m_domyslnyRabatKwotowy;
            this.m_stosowaniePromocji = temp.m_stosowaniePromocji;
            this.m_wydrukStornoFiskalizacjaOffline = temp.m_wydrukStornoFiskalizacjaOffline;
            this.m_dodatkoweKody = temp.DodatkoweKodyKreskowe;
            // The field is written directly, so the check against RodzajSystemuZewn does not run
            // on load.
            this.m_obslugaPromocji = temp.ObslugaPromocji;
            // Done last through the property, so visibility is computed from the values already
            // loaded above.
            this.TypParametrow = temp.TypParametrow;
        }

        /// <summary>
        /// Czy można wystawić zwrot do paragonu, do którego wystawiono fakturę detaliczną.
        /// </summary>
        [Category("Dokumenty sprzedaży"), DefaultValue(null), DisplayName("Wystawianie zwrotu do paragonu z fakturą detaliczną:"), ReadOnly(false),
            TypeConverterAttribute(typeof(BoolConverter)), Browsable(true)]
        [Description("Parametr umożliwia lub blokuje wystawianie zwrotu ze sprzedaży detalicznej do paragonu źródłowego, do którego wystawiona już została faktura detaliczna.")]
        public bool ZezwalajNaZWdlaFakturyDetalicznej
        {
            // Visible in SPRZEDAZ and under WSZYSTKIE.
            get { return m_zezwalajNaZwrotDoFSd; }
            set { m_zezwalajNaZwrotDoFSd = value; }
        }
        /// <summary>
        /// Czy paragony mają być rejestrowane na drukarkach fiskalnych
        /// </summary>
        [Category("Wydruki i fiskalizacja"), DefaultValue(null), DisplayName("Rejestracja fiskalna paragonów:"), ReadOnly(false),
            TypeConverterAttribute(typeof(BoolConverter)), Browsable(true)]
        [Description("Parametr decydujący, czy paragony i paragony imienne mają być rejestrowane na drukarkach fiskalnych.")]
        public bool FiskalizujParagony
        {
            // Visible in WYDRUKI and under WSZYSTKIE.
            get { return m_fiskalizujParagony; }
            set { m_fiskalizujParagony = value; }
        }
        /// <summary>
        /// Czy faktury mają być rejestrowane na drukarkach fiskalnych
        /// </summary>
        [Category("Wydruki i fiskalizacja"), DefaultValue(null), DisplayName("Rejestracja fiskalna faktur:"), ReadOnly(false),
            TypeConverterAttribute(typeof(EnumConverter<FiskalizacjaFaktur>)), Browsable(true)]
        [Description("Parametr decydujący, czy faktury (zwykłe oraz uproszczone) mają być rejestrowane na drukarkach fiskalnych. Zalecanym ustawieniem jest rejestrowanie wyłącznie faktur wystawianych dla odbiorców detalicznych.")]
        public FiskalizacjaFaktur FiskalizujFaktury
        {
            // Also listed for WYDRUKI. The default is Tak.
            get { return m_fiskalizujFaktury; }
            set { m_fiskalizujFaktury = value; }
        }
        /// <summary>
        /// Czy ma być dodawana pozycja do FSD
        /// </summary>
        [Category("Dokumenty sprzedaży"), DefaultValue(null), DisplayName("Pobieranie wszystkich pozycji z paragonu do faktury detalicznej:"), ReadOnly(false),
            TypeConverterAttribute(typeof(BoolConverter)), Browsable(true)]
        [Description("Parametr decydujący, czy na fakturze detalicznej do wskazanego paragonu mają być automatyczne dodawane wszystkie pozycje asortymentowe z dokumentu źródłowego.")]
        public bool DodajPozycjeDoFakturyDetalicznej
        {
            // Visible in SPRZEDAZ and under WSZYSTKIE.
            get { return m_dodajPozDoFakturyDetal; }
            set { m_dodajPozDoFakturyDetal = value; }
        }
        /// <summary>
        /// Kontrola NIP
        /// </summary>
        [Category("Klienci"), DefaultValue(null), DisplayName("Kontrola NIP:"), ReadOnly(false),
            TypeConverterAttribute(typeof(EnumConverter<TypKontroliNIP>)), Browsable(true)]
        [Description("Parametr określający sposób kontrolowania poprawności i unikalności NIP-u klientów w czasie dopisywania ich danych do kartoteki. Synchronizowany z wartością parametru z systemu handlowego.")]
        public TypKontroliNIP KontrolaNIP
        {
            // Visible in SPRZEDAZ and under WSZYSTKIE.
            get { return m_kontrolaNIP; }
            set { m_kontrolaNIP = value; }
        }

        /// <summary>
        /// Sposób zapisu klientów z faktur uproszczonych
        /// </summary>
        [Category("Klienci"), DefaultValue(null), DisplayName("Dane klientów z faktur uproszczonych:"), ReadOnly(false),
            TypeConverterAttribute(typeof(EnumConverter<KontrahenciDlaFSu>)), Browsable(true)]
        [Description("Parametr decyduje, w jaki sposób (czy z danymi pełnymi, czy uproszczonymi) będą zapisywani klienci dopisywani do systemu w czasie wystawiania faktur uproszczonych.")]
        public KontrahenciDlaFSu KontrahenciFSu
        {
            // Only under WSZYSTKIE.
            get { return m_kontrahenciFSu; }
            set { m_kontrahenciFSu = value; }
        }

        /// <summary>
        /// Co robić, gdy wystawiamy zwrot ze sprzedaży detalicznej do paragonu niezarejestrowanego na FP.
        /// </summary>
        [Category("Dokumenty sprzedaży"), DefaultValue(null), DisplayName("Wystawienie zwrotu do paragonu niezafiskalizowanego:"), ReadOnly(false),
            Browsable(true)]
        [Description("Parametr decyduje, czy będzie możliwość wystawiania zwrotu ze sprzedaży detalicznej do paragonu, który nie został zarejestrowany na drukarce fiskalnej.")]
        public ZwrotyDoParagonowNiefiskalnych ZezwalajNaZWDoPANiefiskalnego
        {
            // Visible in SPRZEDAZ. No converter attribute is given on this property.
            get { return m_zezwalajNaZWDoPaNiefiskalnego; }
            set { m_zezwalajNaZWDoPaNiefiskalnego = value; }
        }
        /// <summary>
        /// Co robić, gdy wystawiamy FSD do paragonu niezarejestrowanego na FP.
        /// </summary>
        [Category("Dokumenty sprzedaży"), DefaultValue(null), DisplayName("Wystawienie faktury detalicznej do paragonu niezafiskalizowanego:"), ReadOnly(false),
            Browsable(true)]
        [Description("Parametr decyduje, czy będzie możliwość wystawiania faktury detalicznej do paragonu, który nie został zarejestrowany na drukarce fiskalnej.")]
        public ZwrotyDoParagonowNiefiskalnych ZezwalajNaFSDDoPANiefiskalnego
        {
            // Visible in SPRZEDAZ and under WSZYSTKIE.
            get { return m_zezwalajNaFSDDoPaNiefiskalnego; }
            set { m_zezwalajNaFSDDoPaNiefiskalnego = value; }
        }
        /// <summary>
        /// Czy wymagane są dane do ewidencji zwrotów towaru na zwrotach ze sprzedaży detalicznej.
        /// </summary>
        [Category("Dokumenty sprzedaży"), DefaultValue(null), DisplayName("Wymóg wprowadzania danych do ewidencji zwrotów:"), ReadOnly(false),
            TypeConverterAttribute(typeof(BoolConverter)), Browsable(true)]
        [Description("Parametr określający, czy kasjer przy zapisie zwrotu ze sprzedaży detalicznej będzie musiał wprowadzać dane wymagane do ewidencji zwrotów (m.in. przyczyna zwrotu, imię i nazwisko klienta oraz datę sprzedaży).")]
        public bool DaneEwidZwrotowWymagane
        {
            // Visible in SPRZEDAZ and under WSZYSTKIE.
            get { return m_daneEwidZwrotowWymagane; }
            set { m_daneEwidZwrotowWymagane = value; }
        }

        /// <summary>
        /// Czy drukować identyfikator nabywcy na paragonie
        /// </summary>
        [Category("Wydruki i fiskalizacja"), DefaultValue(null), DisplayName("Wydruk identyfikatora nabywcy z paragonu na drukarce fiskalnej:"), ReadOnly(false),
            TypeConverterAttribute(typeof(BoolConverter)), Browsable(false)]
        [Description("Parametr określający, czy podczas fiskalizacji paragonu na wydruku z drukarki fiskalnej ma być umieszczany identyfikator nabywcy (NIP, PESEL, REGON). Uwaga! Należy sprawdzić, czy używana drukarka fiskalna udostępnia taką funkcjonalność oraz w jaki sposób ten parametr jest drukowany (dla protokołu POSNET identyfikator zawsze drukowany jest jako NIP).")]
        public bool FiskalizujIdNabywcyPA
        {
            get { return m_fiskalizujIdNabywcy.FiskalizujIdNabywcyPA; }
            // Writes into the object that FiskalizacjaIdNabywcy also returns.
            set { m_fiskalizujIdNabywcy.FiskalizujIdNabywcyPA = value; }
        }

        /// <summary>
        /// Czy drukować identyfikator nabywcy na paragonie imiennym
        /// </summary>
        [Category("Wydruki i fiskalizacja"), DefaultValue(null), DisplayName("Wydruk identyfikatora nabywcy z paragonu imiennego na drukarce fiskalnej:"), ReadOnly(false),
            TypeConverterAttribute(typeof(BoolConverter)), Browsable(false)]
        [Description("Parametr określający, czy podczas fiskalizacji paragonu imiennego na wydruku z drukarki fiskalnej ma być umieszczany identyfikator nabywcy (NIP, PESEL, REGON). Uwaga! Należy sprawdzić, czy używana drukarka fiskalna udostępnia taką funkcjonalność oraz w jaki sposób ten parametr jest drukowany (dla protokołu POSNET identyfikator zawsze drukowany jest jako NIP).")]
        public bool FiskalizujIdNabywcyPAi
        {
            // Same delegation for named receipts.
            get { return m_fiskalizujIdNabywcy.FiskalizujIdNabywcyPAi; }
            // Writes into the shared object.
            set { m_fiskalizujIdNabywcy.FiskalizujIdNabywcyPAi = value; }
        }

        /// <summary>
        /// Czy drukować identyfikator nabywcy na fakturze
        /// </summary>
        [Category("Wydruki i fiskalizacja"), DefaultValue(null), DisplayName("Wydruk identyfikatora nabywcy z faktury na drukarce fiskalnej:"), ReadOnly(false),
            TypeConverterAttribute(typeof(BoolConverter)), Browsable(false)]
        [Description("Parametr określający, czy podczas fiskalizacji faktury na wydruku z drukarki fiskalnej ma być umieszczany identyfikator nabywcy (NIP, PESEL, REGON). Uwaga! Należy sprawdzić, czy używana drukarka fiskalna udostępnia taką funkcjonalność oraz w jaki sposób ten parametr jest drukowany (dla protokołu POSNET identyfikator zawsze drukowany jest jako NIP).")]
        public bool FiskalizujIdNabywcyFS
        {
            // Same delegation for invoices.
            get { return m_fiskalizujIdNabywcy.FiskalizujIdNabywcyFS; }
            // Writes into the shared object.
            set { m_fiskalizujIdNabywcy.FiskalizujIdNabywcyFS = value; }
        }

        /// <summary>
        /// Hidden and read-only. It returns the live object, so changes made through it change this
        /// instance.
        /// </summary>
        [Browsable(false)]
        public FiskalizacjaIdNabywcyParametr FiskalizacjaIdNabywcy
        {
            // No copy is made. The caller gets the instance owned by this object.
            get { return m_fiskalizujIdNabywcy; }
        }

        /// <summary>
        /// Czy drukować identyfikator nabywcy na fakturze uproszczonej
        /// </summary>
        [Category("Wydruki i fiskalizacja"), DefaultValue(null), DisplayName("Wydruk identyfikatora nabywcy z faktury uproszczonej na drukarce fiskalnej:"), ReadOnly(false),
            TypeConverterAttribute(typeof(BoolConverter)), Browsable(false)]
        [Description("Parametr określający, czy podczas fiskalizacji faktury uproszczonej na wydruku z drukarki fiskalnej ma być umieszczany identyfikator nabywcy (NIP, PESEL, REGON). Uwaga! Należy sprawdzić, czy używana drukarka fiskalna udostępnia taką funkcjonalność oraz w jaki sposób ten parametr jest drukowany (dla protokołu POSNET identyfikator zawsze drukowany jest jako NIP).")]
        public bool FiskalizujIdNabywcyFSu
        {
            // Same delegation for simplified invoices.
            get { return m_fiskalizujIdNabywcy.FiskalizujIdNabywcyFSu; }
            // Writes into the shared object.
            set { m_fiskalizujIdNabywcy.FiskalizujIdNabywcyFSu = value; }
        }

        /// <summary>
        /// Zgoda na wysyłanie informacji (opcjonalnych).
        /// </summary>
        private bool? m_zgodaNaWysylanieInformacji;
        /// <summary>
        /// Hidden in every group, because it is declared Browsable(false) and UstawWidocznosc only
        /// touches it when the group list names it, which only WSZYSTKIE does.
        /// </summary>
        [Category("Techniczne"), DefaultValue(null), DisplayName("Zgoda na wysyłanie informacji:"), TypeConverter(typeof(BoolConverter)), Browsable(false), ReadOnly(false)]
        [Description("Aby pomóc w udoskonalaniu naszych produktów, należy wyrazić zgodę na korzystanie przez ExampleSoft z danych opcjonalnych na zasadach opisanych w Informacji o przetwarzaniu danych telemetrycznych.")]
        public bool? ZgodaNaWysylanieInformacji
        {
            // Null by default. Null is a state distinct from true and false.
            get { return m_zgodaNaWysylanieInformacji; }
            // Stores the value as given, including null.
            set { m_zgodaNaWysylanieInformacji = value; }
        }


        #endregion
    }
}
