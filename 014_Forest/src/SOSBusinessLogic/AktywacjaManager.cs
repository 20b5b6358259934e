/*
 * Handles license registration and activation and reads the subscription state. Online
 * registration turns the form data in BiznesoweDaneRejestracji into a nested DaneRejestracji and
 * sends it to the shared license manager. Online activation sends the license number, the NIP from
 * m_dbapi and the program id. Offline activation parses an activation number and compares its NIP
 * and program id with the data from m_zarzadzanie. The two online methods log any exception and
 * return null, so callers must handle null.
 */
using System;
using SOSDataProvider;
using Forest.Obiekty;
using Forest.Licencje;
using log4net;
using System.Reflection;
using Forest.SOS.BusinessLogic;

namespace SOSBusinessLogic
{
    public class AktywacjaManager
    {
        /// <summary>
        /// The logger is keyed to the declaring type and only records caught exceptions, at Info
        /// level.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Supplies the Sklep record for online activation and for the subscription check.
        /// </summary>
        private DbAPI m_dbapi;
        /// <summary>
        /// Supplies the Sklep record for offline activation and the license data for
        /// ZwrocStanAbonamentu, so the two activation paths read the NIP from different sources.
        /// </summary>
        private SubiektSprintZarzadzanie m_zarzadzanie;
        
        /// <summary>
        /// The references are stored without null checks, so a null argument only fails when a
        /// method uses it.
        /// </summary>
        public AktywacjaManager(DbAPI dbapi, SubiektSprintZarzadzanie zarzadzanie)
        {
            m_dbapi = dbapi;
            m_zarzadzanie = zarzadzanie;
        }
        
        /// <summary>
        /// Returns the server response, or null if building or sending fails. A null
        /// biznesoweDaneRejestracji fails on its first property read and also ends in null.
        /// </summary>
        public OdpowiedzSerweraLicencji RejestrujOnline(string numerLicencji, BiznesoweDaneRejestracji biznesoweDaneRejestracji)
        {
            try
            {
                DaneRejestracji daneRejestracji = ZwrocDaneRejestracji(numerLicencji, biznesoweDaneRejestracji);

                // The same AktywujOnline call takes either DaneRejestracji here or DaneAktywacji
                // in the method below.
                return DostawcaManageraLicencji.ManagerLicencji.AktywujOnline(daneRejestracji);
            }
            catch (Exception ex)
            {
                log.Info("Błąd podczas rejestracji online:", ex);
                return null;
            }
        }

        /// <summary>
        /// Returns null on any exception, including a null Sklep record, because the NIP read then
        /// throws inside the try.
        /// </summary>
        public OdpowiedzSerweraLicencji AktywujOnline(string numerLicencji)
        {
            try
            {
                Sklep daneSklepu = m_dbapi.ZwrocDaneSklepu();
                DaneAktywacji daneAktywacji = new DaneAktywacji() {
                    NumerLicencji = numerLicencji,
                    Nip = daneSklepu.NIP,
                    IdProgramu = (byte)DaneLicencyjneGT.NrForesta
                };

                return DostawcaManageraLicencji.ManagerLicencji.AktywujOnline(daneAktywacji);
            }
            catch (Exception ex)
            {
                log.Info("Błąd podczas aktywacji online:", ex);
                return null;
            }
        }

        /// <summary>
        /// Copies the flat form fields into the nested registration shape: one address, one dealer,
        /// one employee and four consent entries. Nothing is validated, so null strings pass
        /// through unchanged.
        /// </summary>
        private DaneRejestracji ZwrocDaneRejestracji(string numerLicencji, BiznesoweDaneRejestracji biznesoweDaneRejestracji)
        {
            DaneRejestracji daneRejestracji = new DaneRejestracji();

            daneRejestracji.Uzytkownik = new DaneUzytkownika();

            Forest.Licencje.Adres adres = new Forest.Licencje.Adres();
            adres.Ulica = biznesoweDaneRejestracji.Ulica;
            adres.Wojewodztwo = biznesoweDaneRejestracji.Wojewodztwo;
            adres.Miasto = biznesoweDaneRejestracji.Miasto;
            adres.KodPocztowy = biznesoweDaneRejestracji.KodPocztowy;

            adres.Fax = biznesoweDaneRejestracji.Fax;
            adres.Telefon = biznesoweDaneRejestracji.Telefon;

            daneRejestracji.Uzytkownik.Adresy = new Forest.Licencje.Adres[] { adres };

            daneRejestracji.IdProgramu = (byte)DaneLicencyjneGT.NrForesta;
            // The version id comes from NumerWersji.Aktualna and is narrowed to byte the same way
            // as the program id.
            daneRejestracji.IdWersji = (byte)NumerWersji.Aktualna.IdWersji;
            // Always sent as false; the form has no field for it.
            daneRejestracji.Uzytkownik.CzyFirmaRachunkowa = false;
            daneRejestracji.NumerLicencji = numerLicencji;

            daneRejestracji.Dealer = new DaneDealera();
            daneRejestracji.Dealer.Miasto = biznesoweDaneRejestracji.MiastoDealera;
            daneRejestracji.Dealer.Nazwa = biznesoweDaneRejestracji.NazwaDealera;

            daneRejestracji.Uzytkownik.name = biznesoweDaneRejestracji.NazwaFirmy;
            daneRejestracji.Uzytkownik.Email = biznesoweDaneRejestracji.EMail;
            daneRejestracji.Uzytkownik.Nip = biznesoweDaneRejestracji.Nip;


            // Each consent entry pairs a fixed type with the matching boolean from the form.
            UprawnienieUzytkownika uprawnieniePrzetwarzanieDanych = new UprawnienieUzytkownika();
            uprawnieniePrzetwarzanieDanych.type = TypUprawnieniaUzytkownika.PrzetwarzaniaDanychOsobowych;
            uprawnieniePrzetwarzanieDanych.value = biznesoweDaneRejestracji.UprawnieniePrzetwarzanieDanych;

            UprawnienieUzytkownika uprawnienieTelefon = new UprawnienieUzytkownika();
            uprawnienieTelefon.type = TypUprawnieniaUzytkownika.TelefonKontaktowy;
            uprawnienieTelefon.value = biznesoweDaneRejestracji.UprawnienieTelefon;

            UprawnienieUzytkownika uprawnienieEmail = new UprawnienieUzytkownika();
            uprawnienieEmail.type = TypUprawnieniaUzytkownika.AdresEmail;
            uprawnienieEmail.value = biznesoweDaneRejestracji.UprawnienieEmail;

            UprawnienieUzytkownika uprawnienieSms = new UprawnienieUzytkownika();
            uprawnienieSms.type = TypUprawnieniaUzytkownika.ZgodaNaSmsa;
            uprawnienieSms.value = biznesoweDaneRejestracji.UprawnienieSms;

            daneRejestracji.Uzytkownik.Uprawnienia = new UprawnieniaUzytkownika();
            // The grantor uses the same first and last name as the single employee built below.
            daneRejestracji.Uzytkownik.Uprawnienia.grantedBy = new UprawnienieDaneUzytkownika()
            { Name = biznesoweDaneRejestracji.ImiePracownika, Surname = biznesoweDaneRejestracji.NazwiskoPracownika };
            // The array order is data processing, email, phone, SMS, which differs from the field
            // order in the form class.
            daneRejestracji.Uzytkownik.Uprawnienia.permission = new UprawnienieUzytkownika[] {
                uprawnieniePrzetwarzanieDanych
                , uprawnienieEmail 
                , uprawnienieTelefon
                ,uprawnienieSms};

            // Domyslny is true because this is the only employee sent.
            Forest.Licencje.Pracownik pracownik = new Forest.Licencje.Pracownik() 
            {
                Domyslny = true,
                Imie = biznesoweDaneRejestracji.ImiePracownika,
                Nazwisko = biznesoweDaneRejestracji.NazwiskoPracownika,                    
                Typ = TypPracownika.TypOsoba
            };
            daneRejestracji.Uzytkownik.Pracownicy = new Forest.Licencje.Pracownik[]{pracownik};

            return daneRejestracji;
        }
        
        /// <summary>
        /// Returns (success, message for the user). Parsing the activation number and every later
        /// step sit inside one try block, so any exception gives false with a generic
        /// invalid-number message.
        /// </summary>
        public Tuple<bool, string> AktywujOffline(string numerAktywacyjny)
        {
            try
            {
                Licencja licenja = new Licencja(numerAktywacyjny);

                // Dashes are removed, so "123-456-32-18" becomes "1234563218". A null NIP makes
                // Replace throw, and the catch block handles it. The empty check below therefore
                // only catches "" or a value made only of dashes.
                string nip = m_zarzadzanie.ZwrocDaneSklepu().NIP.Replace("-", "");

                if (string.IsNullOrEmpty(nip))
                {
                    return new Tuple<bool, string>(false, "Aktywacja przebiegła niepoprawnie. Nie ustawiono numeru NIP podmiotu. Nie można zweryfikować poprawności numeru aktywacyjnego.");
                }

                // The NIP is compared as text with licenja.Nip.ToString(), so leading zeros are
                // removed: "0123456789" becomes "123456789". An all-zero value such as "000"
                // shrinks to "".
                while (nip.StartsWith("0"))
                {
                    nip = nip.Substring(1, nip.Length - 1);
                }

                // This is an exact string comparison; characters such as spaces are not removed,
                // so "123 456" never matches.
                if (!nip.Equals(licenja.Nip.ToString()))
                {
                    return new Tuple<bool, string>(false, "Aktywacja przebiegła niepoprawnie. Numer NIP podmiotu jest niezgodny z numerem licencji. Skontaktuj się z działem pomocy technicznej firmy InsERT.");
                }

                // The program id is checked only after the NIP matches, so a NIP mismatch message
                // takes precedence.
                bool aktywacjaPoprawna = licenja.IdProgramu == DaneLicencyjneGT.NrForesta;

                return new Tuple<bool, string>(aktywacjaPoprawna, aktywacjaPoprawna ? "Aktywacja przebiegła poprawnie." : "Aktywacja przebiegła niepoprawnie. Najprawdopodobniej numer aktywacyjny jest przeznaczony dla innej aplikacji.");
            }
            catch(Exception ex)
            {
                log.Info("Błąd podczas aktywacji offline:", ex);
                return new Tuple<bool, string>(false, "Wystąpił błąd podczas aktywacji. Wprowadzony numer aktywacyjny nie jest poprawny.");
            }
        }

        /// <summary>
        /// No NIP-bearing DaneLicencyjneGT, or a status other than Abonament or Demo, gives Nocny.
        /// Abonament or Demo with no Sklep record or an empty NIP gives Brak. Otherwise the server
        /// is asked. Nothing is caught, so exceptions propagate.
        /// </summary>
        public StanAbonamentu ZwrocStanAbonamentu()
        {
            Sklep daneSklepu = m_dbapi.ZwrocDaneSklepu();
            // The as cast yields null for any other license-data type, which leads to Nocny.
            DaneLicencyjneGT daneLicencyjneGt = m_zarzadzanie.ZwrocDaneLicencyjne() as DaneLicencyjneGT;

            if (daneLicencyjneGt != null)
            {
                StatusLicencji statusLicencji = daneLicencyjneGt.SprawdzStatusLicencji(); 
                
                if (statusLicencji == StatusLicencji.Abonament || statusLicencji == StatusLicencji.Demo)
                {
                    if (daneSklepu != null && !string.IsNullOrEmpty(daneSklepu.NIP))
                    {
                        // The NIP is passed as stored, without removing dashes or zeros.
                        return DostawcaManageraLicencji.ManagerLicencji.SprawdzStanAbonamentu(daneSklepu.NIP, daneLicencyjneGt.NumerLicencji);
                    }
                    else
                    {
                        return StanAbonamentu.Brak;
                    }
                }
            }

            return StanAbonamentu.Nocny;
        }

        /// <summary>
        /// Dane, które użytkownik podaje do formularza
        /// </summary>
        public class BiznesoweDaneRejestracji
        {
            private string imiePracownika;
            private string nazwiskoPracownika;

            private string nazwaFirmy;
            private string nip;
            private string ulica;
            private string kodPocztowy;
            private string miasto;
            private string wojewodztwo;
            private string telefon;
            private string fax;
            private string email;

            private string nazwaDealera;
            private string miastoDealera;

            /// <summary>
            /// These booleans default to false, so a consent the form never sets is sent as
            /// refused.
            /// </summary>
            bool uprawnieniePrzetwarzanieDanych;
            bool uprawnienieTelefon;
            bool uprawnienieEmail;
            bool uprawnienieSms;

            public string ImiePracownika { get { return imiePracownika; } set { imiePracownika = value; } }
            public string NazwiskoPracownika { get { return nazwiskoPracownika; } set { nazwiskoPracownika = value; } }
            /// <summary>
            /// The getter joins the two parts with one space, so a null part becomes empty: first
            /// name "A" with a null surname gives "A ". It returns an empty string only when both
            /// parts are null.
            /// </summary>
            public string PracownikImieNazwisko 
            { 
                get 
                {
                    if(imiePracownika != null || nazwiskoPracownika != null)
                        return string.Format("{0} {1}", imiePracownika, nazwiskoPracownika);

                    return string.Empty;
                } 
                set
                {
                    UstawImieNazwiskoPracownika(value);
                }
            }

            /// <summary>
            /// The value is split on single spaces, and only the first two parts are used: "A B C"
            /// sets "A" and "B". A double space, as in "A  B", makes the surname empty. Fewer than
            /// two parts throws ArgumentException, and null input throws NullReferenceException.
            /// </summary>
            void UstawImieNazwiskoPracownika(string imieNazwisko)
            {
                string[] imieNazwiskoParts = imieNazwisko.Split(' ');
                if(imieNazwiskoParts.Length < 2)
                    throw new ArgumentException("imieNazwisko");
                
                imiePracownika = imieNazwiskoParts[0];
                nazwiskoPracownika = imieNazwiskoParts[1];
            }

            public string NazwaFirmy { get { return nazwaFirmy; } set { nazwaFirmy = value; } }
            public string Nip { get { return nip; } set { nip = value; } }
            public string Ulica { get { return ulica; } set { ulica = value; } }
            public string KodPocztowy { get { return kodPocztowy; } set { kodPocztowy = value; } }
            public string Miasto { get { return miasto; } set { miasto = value; } }
            public string Wojewodztwo { get { return wojewodztwo; } set { wojewodztwo = value; } }
            public string Telefon { get { return telefon; } set { telefon = value; } }
            public string Fax { get { return fax; } set { fax = value; } }
            public string EMail { get { return email; } set { email = value; } }

            public string NazwaDealera { get { return nazwaDealera; } set { nazwaDealera = value; } }
            public string MiastoDealera { get { return miastoDealera; } set { miastoDealera = value; } }

            public bool UprawnieniePrzetwarzanieDanych { get { return uprawnieniePrzetwarzanieDanych; } set { uprawnieniePrzetwarzanieDanych = value; } }
            public bool UprawnienieTelefon { get { return uprawnienieTelefon; } set { uprawnienieTelefon = value; } }
            public bool UprawnienieEmail { get { return uprawnienieEmail; } set { uprawnienieEmail = value; } }
            public bool UprawnienieSms { get { return uprawnienieSms; } set { uprawnienieSms = value; } }
        }
    }
}
