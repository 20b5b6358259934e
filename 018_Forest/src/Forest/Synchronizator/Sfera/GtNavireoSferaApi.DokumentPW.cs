/*
 * Opens, fills and closes an automatic PW receipt in the Sfera trading system while building a
 * matching Forest DokumentMagazynowy, and also issues Forest warehouse documents. OtworzPW creates
 * the Sfera document in the m_PW field and its Forest copy in m_PW_forest. DodajPozycjeDoPW then
 * adds each line to both. ZamknijPW recalculates and saves the Sfera document, writes the copy to
 * the Forest database and releases the COM object. These calls must come in that order, because
 * DodajPozycjeDoPW uses both fields without checking them. WystawDokMagazynowy issues a document
 * through another overload according to its Wlasny and Zgodny flags, then links the two sides of
 * transfers and internal returns.
 */
using Forest.Common;
using Forest.Common.DB;
using Forest.Obiekty;
using Forest.Synchronizacja.Wspolne;
using Forest.Synchronizator;
using Forest.Synchronizator.Interfejsy;
using ZenleZa;
using InsERT.Moria.API;
using InsERT.Moria.Sfera;
using log4net;
using Unity;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using static Forest.Obiekty.DokumentMagazynowy;
using static Forest.Obiekty.DokumentMagazynowyPozycja;

namespace Forest.Synchronizator.Sfera
{
    /// <summary>
    /// Implementacja interfejsu ISferaAPI do integracji z GtNavireo
    /// </summary>
    public partial class GtNavireoSferaApi : Interfejsy.ISferaAPI
    {
        /// <summary>
        /// Wystawienie dokumentu magazynowego
        /// </summary>
        public void WystawDokMagazynowy(SyncDefinicja definicja, DokumentMagazynowy dokument, string miejsceWystawienia, int magazyn, bool licencjaPLUS, out string info)
        {
            // Each call to the other overload reports into its own string, so both messages can be
            // joined at the end.
            string infoNowy = string.Empty;
            string infoZgody = string.Empty;
            info = string.Empty;

            #region Wystawienie dokumentu

            // A document marked Wlasny is issued with false as the fourth argument.
            if (dokument.Wlasny)
            {
                WystawDokMagazynowy(definicja, dokument, miejsceWystawienia, false, magazyn, licencjaPLUS, out infoNowy);
            }

            if (!dokument.Zgodny)
            {
                // A document that is not Zgodny gets a second call with true. For ZwrotWewnetrzny
                // and PrzesunicieMiedzymagazynowe this happens only under licencjaPLUS; every
                // other type always gets it.
                if ((dokument.Typ != DokumentMagazynowyEnum.ZwrotWewnetrzny &&
                     dokument.Typ != DokumentMagazynowyEnum.PrzesunicieMiedzymagazynowe) ||
                    licencjaPLUS)
                {
                    WystawDokMagazynowy(definicja, dokument, miejsceWystawienia, true, magazyn, licencjaPLUS, out infoZgody);
                }
            }
            #endregion

            #region Powiązanie dokumentów

            // Linking needs both the receipt and issue external ids, and suDokumenty must report
            // both as existing. If either check fails, the sides stay unlinked and no error is
            // raised.
            if (dokument.Typ == DokumentMagazynowyEnum.PrzesunicieMiedzymagazynowe ||
                dokument.Typ == DokumentMagazynowyEnum.ZwrotWewnetrzny)
            {
                if (dokument.IdZewnetrznePrzychod.HasValue)
                {
                    if (suDokumenty.Istnieje(dokument.IdZewnetrznePrzychod.Value))
                    {
                        if (dokument.IdZewnetrzneRozchod.HasValue)
                        {
                            if (suDokumenty.Istnieje(dokument.IdZewnetrzneRozchod.Value))
                            {
                                // Data powiązania
                                DateTime dataPowiazania = dokument.DataZatwierdzenia ?? dokument.DataUtworzenia;

                                // Powiązanie przesunięć
                                m_SysZewnDB.F_powiazZDokumentem(
                                    dokument.IdZewnetrznePrzychod.Value, dokument.IdZewnetrzneRozchod.Value, dokument.NumerRozchod, dataPowiazania);
                                // The link is written in both directions, so each side points to
                                // the other's id and number with the same date.
                                m_SysZewnDB.F_powiazZDokumentem(
                                    dokument.IdZewnetrzneRozchod.Value, dokument.IdZewnetrznePrzychod.Value, dokument.NumerPrzychod, dataPowiazania);
                            }
                        }
                    }
                }
            }
            #endregion
            if (!string.IsNullOrEmpty(infoNowy))
            {
                info += infoNowy;
            }
            if (!string.IsNullOrEmpty(infoZgody))
            {
                // A newline is added only when both messages exist. For example, "A" and "B" give
                // "A\nB", while only "B" gives "B".
                info += (string.IsNullOrEmpty(infoNowy) ? infoZgody : "\n" + infoZgody);
            }
        }

        public string OtworzPW(SyncDefinicja definicja, DateTime dataOtwarcia, ref string info, out NumeracjaDokumentu nrDok)
        {
            var uchwyt = Common.Czasomierz.RozpocznijPomiar("Otwieranie PW");

            // nrDok stays null until a number has been accepted and the document saved.
            nrDok = null;

            int nrBiezacy = 0;
            string nrRozszerzenie = string.Empty;
            string nrPelny = string.Empty;

            try
            {
                #region Wystawienie PW

                SyncDefinicja def = definicja;

                // Dodaj PW
                var u = Common.Czasomierz.RozpocznijPomiar("DodajPW");
                m_PW = suDokumenty.DodajPW();
                u.Zakoncz();

                // Ustaw datę wystawienia
                m_PW.DataWystawienia = dataOtwarcia.Date;

                // Ustaw odpowiedni cennik detaliczny
                if (!m_PW.PoziomCenyId.Equals(def.EksportSprzedazy.CenaPW.Id))
                {
                    m_PW.PoziomCenyId = def.EksportSprzedazy.CenaPW.Id;
                }

                // For the current year, Forest supplies the number, extension and full number. For
                // any other year, the number comes from the external system for that year and the
                // main warehouse, and the full number is built locally.
                if (dataOtwarcia.Year == DateTime.Now.Year)
                {
                    m_forestDB.Synchronizacja_NowyNumerPW(out nrBiezacy, out nrRozszerzenie, out nrPelny);
                }
                else
                {
                    // Ustaw odpowiedni magazyn dla tymczasowego przyjecia
                    Wynik wynik = new Wynik();
                    // A missing main warehouse is passed on as -1.
                    int? magazyn = m_forestDB.F_zwrocIdMagazynuGlownego(def, out wynik);

                    // Pobierz nowy unikalny numer
                    nrBiezacy = m_SysZewnDB.PobierzKolejnyIdDlaPW(dataOtwarcia.Year, magazyn ?? -1);
                    nrRozszerzenie = m_forestDB.Synchronizacja_RozszerzenieDlaPW();
                    nrPelny = string.Format("PW/{0}/{1}", nrRozszerzenie, dataOtwarcia.Year);
                }

                // Wyłącz automatyczne przeliczenia (wydłużały proces zapisu)
                m_PW.AutoPrzeliczanie = false;

                m_PW.NumerRozszerzenie = nrRozszerzenie;

                // Wystawienie dokumentu z doborem numeru (w przypadku konfliktu)
                bool w = false;
                int i = 0;
                // Up to 100 increments are allowed for that specific COM error. For example, if 10
                // and 11 are rejected, the number settles on 12 with i at 2. A further failure at
                // i = 100, or any other error, is rethrown.
                while (!w)
                {
                    try
                    {
                        m_PW.Numer = nrBiezacy;
                        w = true;
                    }
                    catch (COMException ex)
                    {
                        if (ex.ErrorCode == -2147217527 && i < 100)
                        {
                            // This assignment replaces whatever the caller passed in through info
                            // rather than appending to it.
                            info = "Wystąpiły problemy z wystawieniem automatycznego dokumentu PW, numeracja została odpowiednio zmieniona";
                            nrBiezacy++;
                            i++;
                        }
                        else
                        {
                            // Inny błąd
                            throw ex;
                        }
                    }
                }

                // The number stored here is the one actually accepted, which may be higher than
                // the number first obtained, while nrPelny keeps the originally computed value.
                nrDok = new NumeracjaDokumentu();
                nrDok.Magazynowy = true;
                nrDok.Rozszerzenie = nrRozszerzenie;
                nrDok.NumerBiezacy = nrBiezacy;

                Uchwyt p = Common.Czasomierz.RozpocznijPomiar("Zapisz");
                m_PW.Zapisz();
                p.Zakoncz();
                #endregion

                #region Obsługa Forest

                // The Forest copy has no external id yet. ZamknijPW sets it once the saved PW has
                // an identifier.
                m_PW_forest = new DokumentMagazynowy();
                m_PW_forest.DataUtworzenia = dataOtwarcia.Date;
                m_PW_forest.Utworzyl = new Uzytkownik() { Id = -1 };
                m_PW_forest.Uwagi = "Przyjęcie wewnętrzne automatyczne.";
                m_PW_forest.NrPrzychod = nrBiezacy;
                m_PW_forest.NrRozPrzychod = nrRozszerzenie;
                m_PW_forest.NumerPrzychod = nrPelny;
                m_PW_forest.Status = DokumentMagazynowy.SyncStatusEnum.Gotowy;
                m_PW_forest.Typ = DokumentMagazynowyEnum.PrzyjecieWewnetrzne;
                m_PW_forest.Wlasny = false;
                #endregion

                // The caller receives the full number as the Sfera document reports it after
                // saving.
                return (string)m_PW.NumerPelny;
            }
            catch (COMException ex)
            {
                // Closing and releasing m_PW and setting it to null makes a later ZamknijPW call
                // do nothing.
                if (m_PW != null)
                {
                    m_PW.Zamknij();
                    Marshal.ReleaseComObject(m_PW);
                    m_PW = null;
                }
                // An exception thrown here is not caught by the following catch clause, so these
                // messages reach the caller without a second wrapper.
                switch ((uint)ex.ErrorCode)
                {
                    case 0x80040F89: throw new Exception("Nie udało się utworzyć nowego przyjęcia automatycznego. W wybranym magazynie istnieje dokument PW o numerze " + nrPelny);
                    case 0x800414E8: throw new Exception("Nie udało się utworzyć nowego przyjęcia automatycznego. W systemie handlowym został wystawiony najwyraźniej dokument korekty kosztów, co spowodowało zablokowanie okresu. Nie można dodać dokumentu magazynowego z datą wcześniejszą niż data korekty kosztów.");
                    default: throw new Exception(string.Format("Nie udało się utworzyć nowego przyjęcia automatycznego. {0}", TlumaczCOMException(ex)));
                }
            }
            catch (Exception ex)
            {
                if (m_PW != null)
                {
                    m_PW.Zamknij();
                    Marshal.ReleaseComObject(m_PW);
                    m_PW = null;
                }
                throw new Exception("Nie udało się utworzyć nowego przyjęcia automatycznego: " + ex.Message);
            }
            finally
            {
                uchwyt.Zakoncz();
            }
        }

        /// <summary>
        /// Zamknie dokument PW na podstawie otwartego powyżej dokumentu
        /// </summary>
        public void ZamknijPW(SyncDefinicja definicja)
        {
            // Without an open PW the method returns silently.
            if (m_PW != null)
            {
                try
                {
                    // Przelicz is needed because OtworzPW switched automatic recalculation off.
                    m_PW.Przelicz();
                    m_PW.Zapisz();

                    List<DokumentMagazynowy> dokumenty = new List<DokumentMagazynowy>();
                    dokumenty.Add(m_PW_forest);
                    // The identifier is read only after saving, then stored as the receipt-side
                    // external id of the Forest copy.
                    m_PW_forest.IdZewnetrznePrzychod = (int)m_PW.Identyfikator;

                    Wynik wynik;
                    int? magazyn = m_forestDB.F_zwrocIdMagazynuGlownego(definicja, out wynik);
                    // The copy is inserted under the main warehouse, or under -1 when none is
                    // found.
                    m_forestDB.F_wstawDokumentyMagazynowe(dokumenty, magazyn ?? -1, null, null, out wynik);
                }
                catch (COMException ex)
                {
                    log.Error("Błąd przy zamykaniu PW automatycznego", new COMException(TlumaczCOMException(ex), ex.ErrorCode));
                    throw new Exception(string.Format("Nie udało się zamknąć przyjęcia automatycznego. {0}", TlumaczCOMException(ex)));
                }
                catch (Exception ex)
                {
                    log.Error("Błąd przy zamykaniu PW automatycznego", ex);
                    throw new Exception("Nie udało się zamknąć przyjęcia automatycznego: " + ex.Message);
                }
                finally
                {
                    // The cleanup runs on success and on failure alike, so after an error the same
                    // PW cannot be closed again.
                    m_PW.Zamknij();
                    Marshal.ReleaseComObject(m_PW);
                    m_PW = null;
                    m_PW_forest = null;
                }
            }
        }

        public void DodajPozycjeDoPW(object towarId, object ilosc, object jm)
        {
            var uchwyt = Common.Czasomierz.RozpocznijPomiar("Dodawanie pozycji do PW");
            // The count taken before adding lets the code detect when Dodaj creates more than one
            // position.
            int prePositionCount = m_PW.Pozycje.Liczba;
            SuPozycja pozycja = (SuPozycja)m_PW.Pozycje.Dodaj(towarId);

            // Obejście problemu z dodawaniem pustych pozycji
            if (prePositionCount + 1 < m_PW.Pozycje.Liczba)
            {
                pozycja.Usun();
                Marshal.ReleaseComObject(pozycja);
                pozycja = (SuPozycja)m_PW.Pozycje[m_PW.Pozycje.Liczba];
            }
            pozycja.IloscJm = ilosc;
            pozycja.Jm = jm;

            /* Obsługa Forest */
            var pozycja_forest = new DokumentMagazynowyPozycja();
            // This is an unboxing cast, so ilosc must hold a boxed decimal or an
            // InvalidCastException follows.
            pozycja_forest.Ilosc = (decimal)ilosc;
            // The product is looked up in Forest by the text form of the same id used for the
            // Sfera position.
            pozycja_forest.Towar = m_forestDB.ZwrocTowar(towarId.ToString());
            m_PW_forest.Pozycje.Add(pozycja_forest);
            uchwyt.Zakoncz();
        }

    }
}
