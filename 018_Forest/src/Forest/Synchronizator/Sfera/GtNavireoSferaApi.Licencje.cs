/*
 * Connects the synchronizer to the external trade system's COM object sgt for license handling and
 * warehouse locking, plus a few conversion and diagnostic helpers. License calls go through
 * PrzygotujLicencje, which views sgt through the license interface. PobierzLicencjeZNavireo
 * requests licenses, and if the shop is unknown it registers the shop and asks again;
 * ZwrocLiczbeLicencjiNavireo only reads the current count. The lock, release, register and
 * unregister methods share one pattern: a public entry point requires sgt to be set, and a private
 * part acts only when the system version allows locking and the sync definition enables warehouse
 * exclusivity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Forest.Synchronizator.Interfejsy;
using System.Reflection;
using static Forest.Licencje.DostawcaManageraLicencji;
using Forest.Licencje;
using Forest.Synchronizacja.Wspolne;
using ZenleZa;

namespace Forest.Synchronizator.Sfera
{
    public partial class GtNavireoSferaApi : ISferaAPI
    {

        /// <summary>
        /// Maps the local return kind to the matching COM enum value, one to one for the four known
        /// values.
        /// </summary>
        private ZenleZa.RodzajZwrotuDetalEnum KonwertujRodzajZwrotu(Forest.Obiekty.RodzajZwrotuEnum rZwrotu)
        {
            switch (rZwrotu)
            {
                case Forest.Obiekty.RodzajZwrotuEnum.Nieokreslono:
                    return ZenleZa.RodzajZwrotuDetalEnum.gtaRodzajZwrotuNieokreslono;
                case Forest.Obiekty.RodzajZwrotuEnum.Pomylka:
                    return ZenleZa.RodzajZwrotuDetalEnum.gtaRodzajZwrotuPomylka;
                case Forest.Obiekty.RodzajZwrotuEnum.Reklamacja:
                    return ZenleZa.RodzajZwrotuDetalEnum.gtaRodzajZwrotuReklamacja;
                case Forest.Obiekty.RodzajZwrotuEnum.ZeSprzedazy:
                    return ZenleZa.RodzajZwrotuDetalEnum.gtaRodzajZwrotuZeSprzedazy;
                // Any value added to the local enum later falls back to "unspecified" instead of
                // throwing.
                default:
                    return ZenleZa.RodzajZwrotuDetalEnum.gtaRodzajZwrotuNieokreslono;
            }
        }

        /// <summary>
        /// Reads a named attribute through the contractor's COM indexer and returns null when the
        /// attribute is absent, so callers must handle null.
        /// </summary>
        private string PobierzAtrybut(ZenleZa.Kontrahent kh, string nazwa)
        {
            string value = null;
            try
            {
                value = kh[nazwa];
            }
            catch (COMException ex)
            {
                if (ex.ErrorCode != -2147216916) // Nie znaleziono NKPodmiot. (np. dla odbiorców)
                {
                    // Every COM error other than the one above propagates to the caller.
                    throw ex;
                }
            }
            return value;
        }

        /// <summary>
        /// Compares the document's requested quantities with warehouse stock and appends one line
        /// per short product to info; returns true when at least one product is short.
        /// </summary>
        private bool SprawdzIPobierzBrakujaceStanyMagazynowe(Forest.Obiekty.DokumentMagazynowy dokument, int magazynId, ref string info, bool licencjaPLUS)
        {
            bool brakujacyTowar = false;

            Forest.Common.DB.Wynik wynik;
            // Loads the stock of the whole warehouse as product id to quantity pairs; the result
            // status in wynik is not checked here.
            var stany = m_SysZewnDB.F_pobierzStanyMagazynowe(magazynId, out wynik);
            var brakujaceTowary = new List<string>();
            // Only products that appear both in the stock data and on the document are checked, so
            // a product missing from the stock dictionary is never reported as short.
            foreach (var kvp in stany.Where(i => dokument.Pozycje.Select(p => p.TowarId).ToList().Contains(i.Key)))
            {
                List<Forest.Obiekty.DokumentMagazynowyPozycja> towary = dokument.Pozycje.Where(i => i.TowarId == kvp.Key).ToList();
                if (towary.Count() > 0)
                {
                    // A product can appear on several document lines, so its quantities are summed
                    // before the comparison: lines of 3 and 4 against a stock of 6 give 7 > 6, a
                    // shortage of 1.
                    decimal iloscTowarow = towary.Sum(i => i.Ilosc);
                    
                    if (iloscTowarow > kvp.Value)
                    {
                        brakujacyTowar = true;
                        // The message takes the symbol and name from the first matching line, for
                        // example "SYM Name Brakuje: 1".
                        brakujaceTowary.Add(towary.First().TowarSymbol + " " + towary.First().TowarNazwa + " Brakuje: " + (iloscTowarow - kvp.Value).ToString());
                    }
                }
            }

            // The deferred stock-effect note is added only when there are shortages and the PLUS
            // license is active.
            if (brakujaceTowary.Any() & licencjaPLUS)
            {
                info += "Dokument zapisany z odłożonym skutkiem magazynowym." + Environment.NewLine;
            }
            // When nothing is short, this appends an empty string, so info is left unchanged.
            info += string.Join(Environment.NewLine, brakujaceTowary);

            return brakujacyTowar;
        }

        /// <summary>
        /// Gives access to the license interface of sgt; an installed version that lacks it raises
        /// a domain exception with a readable message instead of a raw cast error.
        /// </summary>
        private ISprintLicencje PrzygotujLicencje()
        {
            try
            {
                return (ISprintLicencje)sgt;
            }
            catch (InvalidCastException ex)
            {
                throw new NavireoException("Zainstalowana wersja Navireo nie współpracuje z Modułem Szybkiej Sprzedaży", ex);
            }
        }

        /// <summary>
        /// Asks the trade system to assign liczbaLicencji licenses to this shop database and turns
        /// the result code into license info, or null.
        /// </summary>
        public InformacjeLicencyjneNavireo PobierzLicencjeZNavireo(Guid identyfikatorBazyForesta, int liczbaLicencji)
        {
            int licencje;
            object dataWygasniecia;
            SprintInfoResult wynik = PrzygotujLicencje().SetLicences(identyfikatorBazyForesta, liczbaLicencji, out licencje, out dataWygasniecia);
            log.InfoFormat("Wynik pobierania {0} licencji: {1}", liczbaLicencji, wynik);

            InformacjeLicencyjneNavireo info = null;
            switch (wynik)
            {
                case SprintInfoResult.gtaSprintInfoResultNoneLicence:
                    log.Info("Brak licencji");
                    info = null;
                    break;
                case SprintInfoResult.gtaSprintInfoResultOK:
                    log.Info("Pobrano licencje");
                    // The info is built from the requested count, not from the licencje value the
                    // call returned.
                    info = new InformacjeLicencyjneNavireo(liczbaLicencji);
                    break;
                case SprintInfoResult.gtaSprintInfoResultDemoLicence:
                    log.Info("Licencje demo");
                    // For demo licenses, the expiry date comes back as an object and is cast to
                    // DateTime here.
                    info = new InformacjeLicencyjneNavireo(liczbaLicencji, (DateTime)dataWygasniecia);
                    break;
                case SprintInfoResult.gtaSprintInfoResultNoFoundShop:
                    log.Debug("Nie ma sklepu - dodawanie");
                    // Registers the shop under the fixed name "Forest"; if registration fails,
                    // DodajSklepDoBazy throws, so the retry below only runs after a successful
                    // add.
                    DodajSklepDoBazy("Forest", identyfikatorBazyForesta);
                    // Repeats the whole request now that the shop exists and returns that result.
                    info = PobierzLicencjeZNavireo(identyfikatorBazyForesta, liczbaLicencji);
                    break;
                case SprintInfoResult.gtaSprintInfoResultOtherError:
                    log.Info("Nieznany błąd");
                    throw new NavireoException("Wystąpił nieznany błąd podczas pobierania licencji z Navireo");
            }
            // Any result code not handled above leaves info as null.
            return info;
        }

        /// <summary>
        /// Registers the shop in the trade system's license data; any result other than OK becomes
        /// an exception.
        /// </summary>
        private void DodajSklepDoBazy(string nazwaSklepu, Guid identyfikatorBazyForesta)
        {
            log.Info("Dodawanie sklepu do bazy");
            var wynik = PrzygotujLicencje().AddShop(nazwaSklepu, identyfikatorBazyForesta);
            
            if (wynik != SprintInfoResult.gtaSprintInfoResultOK)
            {
                throw new NavireoException("Błąd podczas dodawania danych sklepu do Navireo");
            }
        }

        /// <summary>
        /// Reads the current license state without changing it. Unlike PobierzLicencjeZNavireo, an
        /// unknown shop returns null here and is not registered.
        /// </summary>
        public InformacjeLicencyjneNavireo ZwrocLiczbeLicencjiNavireo(Guid identyfikatorBazyForesta)
        {
            int licencje;
            object dataWygasniecia;
            SprintInfoResult wynik = PrzygotujLicencje().GetLicences(identyfikatorBazyForesta, out licencje, out dataWygasniecia);
            switch (wynik)
            {
                case SprintInfoResult.gtaSprintInfoResultOK:
                    // Here the count comes from the system's answer, not from a parameter.
                    return new InformacjeLicencyjneNavireo(licencje);
                case SprintInfoResult.gtaSprintInfoResultDemoLicence:
                    return new InformacjeLicencyjneNavireo(licencje, (DateTime)dataWygasniecia);
                case SprintInfoResult.gtaSprintInfoResultNoFoundShop:
                    return null;
                // Reached for "no license" as well as for other errors, so both throw here.
                default:
                    throw new NavireoException("Nieznany błąd podczas odczytu liczby licencji w Navireo");
            }
        }

        /// <summary>
        /// Creates, saves and closes a contractor in the trade system as a live check that writing
        /// through the COM objects works; the record remains after the call.
        /// </summary>
        public void Test()
        {
            // The basic edition creates contractors through the manager object, the other editions
            // through the contractor collection.
            bool Podstawowa = ManagerLicencji.WersjaSprinta == WersjaSprintaEnum.Podstawowa;
            ZenleZa.Kontrahent test = null;
            if (Podstawowa)
            {
                test = kontrahenciMgr.DodajKontrahenta();
            }
            else
            {
                test = kontrahenci.Dodaj(0);
            }
            // The current tick count gives a symbol that differs on each run.
            test.Symbol = DateTime.Now.Ticks.ToString();
            test.Zapisz();

            test.Zamknij();
        }

        /// <summary>
        /// Turns a COM error into a user message, falling back to the exception text for codes it
        /// does not know.
        /// </summary>
        public static string TlumaczCOMException(COMException ex)
        {
            // ErrorCode is a signed int, so it is cast to uint to compare against the hexadecimal
            // HRESULT literals.
            switch ((uint)ex.ErrorCode)
            {
                case 0x80040F64:
                    return "Nie można zapisać dokumentu w systemie handlowym, ze względu na blokadę okresu.";
                case 0x800414E8:    // Próbowano wystawić dokument MM wcześniejszy niż data korekty kosztów
                    return "W systemie handlowym został wystawiony najwyraźniej dokument korekty kosztów, co spowodowało zablokowanie okresu. Nie można dodać dokumentu magazynowego z datą wcześniejszą niż data korekty kosztów.";
                case 0x8004132A:
                    return "Problem z logowaniem do Sfery - przerwano. Nieprawidłowa struktura bazy danych systemu handlowego. Wersja bazy danych musi być zgodna z wersją oprogramowania.";
                case 0x8004132B:
                    return "Problem z logowaniem do Sfery - przerwano. Użytkownik w systemie handlowym nie istnieje lub jest nieaktywny.";
                case 0x80040F60:
                    return "Nie udało się zapisać dokumentu rozchodującego towar, z powodu braku wystarczającej ilości towaru w magazynie. Sprawdź w systemie handlowym, czy na dzień wykonania inwentaryzacji jest wystarczająca ilość towaru, oraz czy nie jest on zarezerwowany.";
                case 0x800414F6:
                    return "W systemie jest ustawiona zła strona kodowa (dla Systemu Handlowego wymagane jest ustawienie strony \"1250 ANSI - Europa Środkowa\")";
                case 0x800414F7:
                    return "W systemie są złe ustawienia regionalne (dla Systemu Handlowego wymagane jest ustawienie języka polskiego)";
                case 0x8004149E:
                    // This message still contains the {0} placeholder for the product; the caller
                    // has to fill it in.
                    return "Pozycja nie została dodana. Towar {0} w systemie handlowym jest ustawiony jako nieaktywny.";
                case 0x80041327:
                    return "Wersja bazy danych systemu handlowego jest nieaktualna. Dokonaj konwersji bazy danych systemu handlowego.";
                case 0x80040F18:
                    return "Wersja bazy danych systemu handlowego jest nowsza niż wersja programu. Synchronizacja nie jest możliwa.";
                case 0x8004166E:    // Wystawienie paragonu wcześnie niż 01-01-2013
                    return "Faktury uproszczone zostały dopuszczone prawnie od 01-01-2013. Przed tą datą dokument nie może być wystawiany.";
                case 0x80040FE8:
                    return "Aktualizacja w systemie handlowym - Nie udało się wczytać kontrahenta z systemu handlowego podczas próby aktualizacji danych.";
                case 0x80040F7E:
                    return "Dokument został już unieważniony.";
                case 0x8004131C:
                    return "Dla tego typu dokumentu żądana zmiana skutku magazynowego jest niedozwolona.";
                case 0x80040E21:
                    return "Nastąpiła próba zapisu niepoprawnych danych w systemie zewnętrznym. Należy poprawić dane w bazie sklepu.";
                case 0x8004145D:
                    return "Użytkownik nie posiada uprawnień do wybranego magazynu.";
                case 0x80041754:    // Magazyn jest blokowany przez Navireo
                    return "Nie można zsynchronizować dokumentu, ponieważ wybrany magazyn w systemie zewnętrznym został zajęty przez inny sklep.";
                // These three codes share one message that adds the original exception text.
                case 0x80004005:
                case 0x80020005:
                case 0x8007007F:
                    return String.Format("Wystąpił nieznany błąd po stronie Sfery - {0}", ex.Message);
                default:
                    return ex.Message;
            }
        }

        #region Blokada magazynu

        /// <summary>
        /// Metoda sprawdza czy wersja systemu umożliwia używanie blokady magazynu.
        /// </summary>
        private bool SprawdzCzyMoznaBlokowacMagazyn()
        {
            // The starting value is overwritten by TryParse; on a parse failure the method returns
            // false.
            Version buduj = new Version(0,0,0);
            // Major and Minor are checked separately: 1.3950 passes, 1.3800 fails, and 2.100 fails
            // too because its Minor is below 3900.
            return Version.TryParse(sgt.WersjaTekst, out buduj)
                   && (buduj.Major >= 1 && buduj.Minor >= 3900);
        }

        /// <summary>
        /// Produces the Guid in upper case inside braces, like "{0A1B2C3D-...}", the form used for
        /// the shop id in the lock and register calls.
        /// </summary>
        private string GuidToString(Guid guid)
        {
            return ("{" + guid.ToString() + "}").ToUpper();
        }

        /// <summary>
        /// Blokuje magazyn w systemie handlowym. Jeżeli nie udało się zablokować 
        /// magazynu, rzuca wyjątek typu Exception z komunikatem odczytanym z systemu handlowego.
        /// </summary>
        /// <param name="magazynPos">Unikalny id magazynu, widniejący w HM w parametrach magazynu.</param>
        public void ZablokujMagazyn(int magazynPos, Guid idSklepu, string nazwaSklepu, string adresSklepu)
        {
            // Unlike the internal method, the public entry point rejects a missing COM object
            // before anything else runs.
            if (sgt == null)
            {
                throw new InvalidOperationException("Nie ustawiono obiektu Subiekt");
            }
            ZablokujMagazynInternal(magazynPos, idSklepu, nazwaSklepu, adresSklepu);
        }
        private void ZablokujMagazynInternal(int magazynPos, Guid idSklepu, string nazwaSklepu, string adresSklepu)
        {

            // When the version is too old or exclusivity is off, the lock is skipped without any
            // error, so callers cannot tell a skip from success.
            if (SprawdzCzyMoznaBlokowacMagazyn() && SyncDefinicja.ZwrocInstancje().WylacznoscMagazynu)
            {
                // Claims the warehouse for this shop, passing its id, name and address so the
                // trade system can show who holds it.
                sgt.SprintPrzejmijMagazyn(magazynPos, GuidToString(idSklepu), nazwaSklepu, adresSklepu);
            }
        }

        /// <summary>
        /// Odblokowuje magazyn po synchronizacji w systemie handlowym. 
        /// </summary>
        /// <param name="magazynPos">Unikalny id magazynu, widniejący w HM w parametrach magazynu.</param>
        public void OdblokujMagazyn(int magazynPos)
        {
            if (sgt == null)
            {
                throw new InvalidOperationException("Nie ustawiono obiektu Subiekt");
            }
            OdblokujMagazynInternal(magazynPos);
        }
        private void OdblokujMagazynInternal(int magazynPos)
        {
            // Same conditions as for locking, so a lock that was skipped is also never released.
            if (SprawdzCzyMoznaBlokowacMagazyn() && SyncDefinicja.ZwrocInstancje().WylacznoscMagazynu)
            {
                sgt.SprintZwolnijMagazyn(magazynPos);
            }
        }

        /// <summary>
        /// Rejestruje sklep w systemie handlowym. Jeżeli nie udało się zarejestrować, 
        /// rzuca wyjątek typu Exception z komunikatem odczytanym z systemu handlowego. 
        /// </summary>
        public void Zarejestruj(Guid idSklepu)
        {
            if (sgt == null)
            {
                throw new InvalidOperationException("Nie ustawiono obiektu Subiekt");
            }
            ZarejestrujInternal(idSklepu);
        }
        private void ZarejestrujInternal(Guid idSklepu)
        {

            // Registration is skipped under the same version and exclusivity conditions as the
            // warehouse lock.
            if (SprawdzCzyMoznaBlokowacMagazyn() && SyncDefinicja.ZwrocInstancje().WylacznoscMagazynu)
            {
                sgt.SprintRejestruj(GuidToString(idSklepu));
            }
        }

        /// <summary>
        /// Wyrejestruj sklep w systemie handlowym.
        /// </summary>
        public void Wyrejestruj()
        {
            if (sgt == null)
            {
                throw new InvalidOperationException("Nie ustawiono obiektu Subiekt");
            }
            WyrejestrujInternal();
        }
        private void WyrejestrujInternal()
        {
            // Unregistering follows the same conditions, so it only runs when registration could
            // have happened.
            if (SprawdzCzyMoznaBlokowacMagazyn() && SyncDefinicja.ZwrocInstancje().WylacznoscMagazynu)
            {
                sgt.SprintWyrejestruj();
            }
        }
        #endregion
    }

}
