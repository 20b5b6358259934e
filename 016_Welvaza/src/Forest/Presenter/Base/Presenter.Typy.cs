/*
 * Declares the nested types shared across the partial Presenter class: callback delegate
 * signatures, enums for options and modes, and a Timer subclass tagged with an operation. The
 * timer subclass pairs one MetodyLogikiEnum member with a timer instance, so code holding the
 * timer can tell which logic operation it stands for. The remaining enums give fixed numeric
 * values to message kinds, character categories, NIP checking levels and prefixed-data modes. Only
 * the nested timer class carries any behaviour.
 */
using Forest.Obiekty;
using System.Windows.Forms;

namespace Forest.Presenter.Base
{
    /// <summary>
    /// Bazowa klasa dla wszystkich kolejnych presenterów.
    /// </summary>
    public partial class Presenter : MiviNor.ForestDialog, IPresenterInterface, IMessageFilter
    {
        /// <summary>
        /// A public callback signature that passes a single int, named procent, to its handler and
        /// returns nothing.
        /// </summary>
        public delegate void TrwaUruchamianieDelegat(int procent);

        /// <summary>
        /// Klasa zdefiniowana w celu dodania informacji o logice presentera, która ma zostać wykonana.
        /// </summary>
        public class ZegarMonitowaniaPobierania : Timer
        {
            /// <summary>
            /// Set only in the constructor and exposed without a setter, so each timer keeps the
            /// same operation for its whole lifetime.
            /// </summary>
            private MetodyLogikiEnum m_funkcjaLogiki;

            /// <summary>
            /// Only stores the chosen operation; the inherited timer settings such as interval and
            /// enabled state keep their defaults until the caller sets them.
            /// </summary>
            public ZegarMonitowaniaPobierania(MetodyLogikiEnum metoda)
            {
                this.m_funkcjaLogiki = metoda;
            }

            /// <summary>
            /// Read-only access to the stored operation, for code that receives this timer and must
            /// decide which logic to run.
            /// </summary>
            public MetodyLogikiEnum FunkcjaLogiki
            {
                get { return this.m_funkcjaLogiki; }
            }
        }

        /// <summary>
        /// Reprezentuje funkcje, które będą dostępne dla dodatkowego tworzonego wątku, aby pobrać wymagane dane z bazy danych.
        /// </summary>
        public enum MetodyLogikiEnum
        {
            /// <summary>
            /// No member has an explicit value, so they are numbered from 0 in declaration order;
            /// inserting or reordering members shifts the numbers of every later member wherever
            /// they are stored or compared as integers.
            /// </summary>
            pobierzTowaryZBiezacymiCenami,
            ponowWydrukFiskalny,
            test,
            inna,
            zwrocFiltrowaneDane,
            zwrocUstawieniaGT,
            inicjujPolaczenie,
            testujPolaczenie,
            pobierzTowaryZCenamiZProgramu,
            pobierzTowary,
            inicjalizujWydruki,
            zwrocPlatnosciDokumentu, 
            pobierzTowaryZCenamiGlownymi,
            grupyTowarow,
            ilosci,
            pobierzDaneSklepu,
            zwrocPozycjeDokumentu,
            zwrocWzorceWydrukow,
            listaParagonow,
            listaParagonowDlaFakturyDetalicznej,
            paragonyDlaKtorychBylaDetaliczna,
            naprawDokumenty,
            pobierzDaneStanowiska,
            zwrocLoginDlaLogowaniaWindows,
            zwrocLoginDlaLogowaniaKarty,
            zwrocLoginDlaLogowaniaTradycyjnego,
            naprawSesje,
            zwrocListeUzytkownikow,
            zdjecieTowaru,
            wprowadzKontrahenta,
            zmienKontrahenta,
            zwrocLoginDlaLogowaniaKartyPin,
            czyJestUprawnienie,
            wykonajWydruk,
            zwrocTowaryZKategorii,
            zwrocTowaryZFiltru,
            wylogujZSesji,
            zakonczSesje,
            zakonczSesjeUzytkownika,
            rozlacz,
            zwrocBilansSprzedazy,
            zalogujSieDoSesji,
            wprowadzOtwierajacegoSesji,
            wprowadzZamykajacegoSesji,
            zwrocStanSesji,
            dokonajOtwarciaSesji,
            zwrocKlienta,
            zwrocKlientow,
            anulujOtwarcieSesji,
            zwrocBilansKoncowy,
            pobierzZapytaniaSQL,
            pobierzWszystkieUprawnienia,
            pobierzParametrySystemu,
            pobierzFormyPlatnosci,
            zwrocUprawnienia,
            anulujBiezacyDokument,
            zwrocUstawieniaCzytnikaRS,
            zapiszObiekt,
            zwrocUstawieniaWagi,
            zwrocUstawieniaDrukarkiFiskalnej,
            zwrocUstawieniaWyswietlacza,
            zwrocUstawieniaDrukarkiTekstowej,
            dzialyIKategorie,
            zwrocUstawieniaDrukarki,
            bilansOtwarciaNominaly,
            bilansZamknieciaNominaly,
            pobranieKasowe,
            zwrocTrybyWyszukiwaniaTowarow,
            zwrocTrybyWyszukiwaniaKlientow,
            zwrocFiltryTowarowe,
            zapiszPlatnosci,
            zwrocGrupyKontrahentow,
            zwrocDaneWojewodztw,
            zwrocDanePromocji,
            zalogujOtwarcieSzuflady,
            czyCennikiAktualne,
            czyFormyPlatnosciAktualne,
            ustawDokumentNaZafiskalizowany,
            ustawDokumentNaZakonczony,
            zwrocNumerBazy,
            zwrocSzczegolySesji,
            zwrocCzescioweSzczegolySesji,
            fiskalizujDokument,
            otworzSzuflade,
            raportdobowy,
            naprawPoBledzie,
            anulujOdzyskiwanie,
            restartUslugiFiskalizacji,
            przewidywanyStanKasy,
            inneStanyMagazynowe,
            dodatkoweKodyKreskowe,
            magazyny,
            poprawKontrahenta,
            fiskalizujPoprzedniDokument,
            czyParagonPowiazanyZFDetaliczna
        }

        /// <summary>
        /// Private parameterless callback signature, usable only inside the Presenter class.
        /// </summary>
        private delegate void ZmianaDanychNaPaneluSprzedazyDelegat();

        /// <summary>
        /// Private callback signature that receives one string, named kod.
        /// </summary>
        private delegate void d_zakupZCzytnika(string kod);

        /// <summary>
        /// The parameter is a nullable decimal, so a handler must cope with null as well as a
        /// numeric value.
        /// </summary>
        private delegate void d_zwazonoTowar(decimal? waga);

        /// <summary>
        /// Rodzaj dialogu, które mogą być utworzone przez presentery.
        /// </summary>
        public enum TypBleduEnum
        {
            /// <summary>
            /// Zero is the default for this enum, so an uninitialised TypBleduEnum field reads as
            /// Informacja.
            /// </summary>
            Informacja = 0,
            Blad = 1
        }

        /// <summary>
        /// Explicit values 0 to 3; an unassigned value of this type defaults to Litera.
        /// </summary>
        private enum TypZnakuEnum
        {
            Litera = 0,
            Cyfra = 1,
            Specjalny = 2,
            Ruchowy = 3
        }

        /// <summary>
        /// Three levels with explicit values; the default, 0, is NieSprawdzaj.
        /// </summary>
        private enum SprawdzanieNIP
        {
            NieSprawdzaj = 0,
            Kontroluj = 1,
            Blokuj = 2
        }
        /// <summary>
        /// Plain modes pair with their PoSufiksie variants for Pracownik, Towar and Klient; an
        /// unassigned value defaults to Brak (0).
        /// </summary>
        private enum TrybDanychPrefiksowanychEnum
        {
            Brak = 0,
            Pracownik = 1,
            PracownikPoSufiksie = 2,
            Towar = 3,
            TowarPoSufiksie = 4,
            Klient = 5,
            KlientPoSufiksie = 6,
        }
    }
}
