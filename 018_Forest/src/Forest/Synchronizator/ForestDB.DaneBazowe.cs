/*
 * Reads the synchronization settings and base reference data (currencies, current exchange rates,
 * cash documents, payment forms, units, VAT rates, goods groups) from SQL Server, and writes back
 * external ids for cash documents. Every method opens its own SqlConnection from
 * settings.ConnectionString, looks up the query text and command type by name through
 * m_zapytaniaHandler, and applies the shared CommandTimeout from UstawieniaDodatkowe. Most readers
 * go to m_translator to be turned into dictionaries, while the settings and cash-document methods
 * map the columns themselves. Each method catches all exceptions, turns them into the out Wynik
 * through F_ustawDaneBledu and returns null or nothing, so callers must check wynik.RodzajBledu.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;

using ZenleZa;
using Forest.Common;
using Forest.Common.DB;
using Forest.Synchronizacja.Wspolne;
using Forest.Obiekty;

namespace Forest.Synchronizator
{
    public partial class ForestDB
    {
        #region Pobieranie Wszystkich danych bazowych/ustawien CDN

        /// <summary>
        /// Fills the caller's SyncDefinicja in place from the single settings row, then, for goods
        /// and contractors set to the Cechy or Grupa mode, runs a second named query to turn the
        /// stored id text into named items. Both lookups reuse the same open connection. The method
        /// returns nothing, and failures are reported only through wynik.
        /// </summary>
        public void F_pobierzUstawieniaSynchro(SyncDefinicja ustSynchro, out Wynik wynik)
        {
            wynik = new Wynik();
            // wynik starts as "no error" and is replaced only in the catch blocks, so an early
            // return or a normal end both report success.
            wynik.RodzajBledu = Wynik.TypBledu.Brak;            string zapytaniestring = null;
            SqlConnection polaczenie = null;
            try
            {
                polaczenie = new SqlConnection(settings.ConnectionString);
                polaczenie.Open();

                // The handler is asked twice for the same named query, once for its text and once
                // for its command type. zapytaniestring is kept outside the try so the
                // SqlException handler can attach the failing query text.
                zapytaniestring = m_zapytaniaHandler.F_zwrocZapytanie("ustawieniasynchronizacji").Tresc;
                SqlCommand zapytanie = new SqlCommand(zapytaniestring, polaczenie) { CommandType = m_zapytaniaHandler.F_zwrocZapytanie("ustawieniasynchronizacji").TypZapytania, CommandTimeout = Forest.Common.UstawieniaDodatkowe.Instancja.CommandTimeout };
                SqlDataReader odczyt = zapytanie.ExecuteReader();

                // With no settings row, ustSynchro is left exactly as the caller passed it and
                // wynik still reports no error.
                if (!odczyt.HasRows)
                    return;
                // Only the first row is read; any further rows are ignored.
                odczyt.Read();

                // Direct casts are used, so a NULL in any of these bit columns makes the cast
                // throw InvalidCastException, which the general catch turns into an error result.
                ustSynchro.Cenniki.CennikiPromocyjne = (Boolean)odczyt["Promocje"];
                ustSynchro.WylacznoscMagazynu = (Boolean)odczyt["WylacznoscMagazynu"];

                // Casting the stored integer to the enum does not check that the value is a
                // defined member, so an unexpected number passes through unchanged.
                ustSynchro.Przyjecia.AutomatyczneZatwierdzanieDokumentow = (SyncDefinicja.UstawieniaPrzyjec.AutomatyczneZatwierdzanie)odczyt["AutomatyczneDokumenty"];

                string nazwacennika = GetString(odczyt["CennikNazwa"]);

                // The main price level exists only when a list name is present; otherwise
                // PoziomGlowny is explicitly cleared so a level from an earlier load does not
                // survive.
                if (nazwacennika == null)
                {
                    ustSynchro.Cenniki.PoziomGlowny = null;
                }
                else
                {
                    ustSynchro.Cenniki.PoziomGlowny = new PoziomCen();
                    ustSynchro.Cenniki.PoziomGlowny.NazwaCennika = nazwacennika;
                    ustSynchro.Cenniki.PoziomGlowny.NazwaGT = GetString(odczyt["Cennik"]);
                    ustSynchro.Cenniki.PoziomGlowny.Waluta = GetString(odczyt["Waluta"]);
                }

                // Goods mode decides below whether Cechy or Grupy gets filled from TowarParam.
                ustSynchro.Towary.Tryb = (SyncDefinicja.UstawieniaTowarow.UstawieniaSyncTowarowEnum)odczyt["TypZestawuTowaru"];
                ustSynchro.Towary.Zestaw = GetString(odczyt["TowarZestaw"]);
                ustSynchro.Towary.Zdjecia = (Boolean)odczyt["TowarZdjecia"];
                // The id text is only kept here; it is used after this reader is closed, as the
                // @idy parameter of the follow-up lookup.
                string tw_cechygrupy = odczyt["TowarParam"].ToString();

                ustSynchro.Kontrahenci.Tryb = (SyncDefinicja.UstawieniaKontrahentow.UstawieniaSyncKontrahentowEnum)odczyt["TypZestawuPodmiotu"];
                ustSynchro.Kontrahenci.Zestaw = GetString(odczyt["PodmiotZestaw"]);
                // Same as TowarParam, held for the contractor lookup further down.
                string ko_cechygrupy = odczyt["PodmiotParam"].ToString();

                ustSynchro.Przyjecia.PZa = (Boolean)odczyt["PrzyjeciaPZa"];
                ustSynchro.Przyjecia.WZa = (Boolean)odczyt["PrzyjeciaWZa"];
                // .Date drops the time part, so a stored 2023-05-10 14:30 becomes midnight of that
                // day for the later date comparison.
                ustSynchro.Przyjecia.PWRWWZaWystawionePo = ((DateTime)odczyt["PWRWWZaWystawionePo"]).Date;
                ustSynchro.Przyjecia.PZv = (Boolean)odczyt["PrzyjeciaPZv"];
                ustSynchro.Przyjecia.PZ = (Boolean)odczyt["PrzyjeciaPZ"];
                ustSynchro.Przyjecia.ImportKorektPrzyjeciaZewnetrznego = (SyncDefinicja.UstawieniaPrzyjec.ImportKorektPZ)odczyt["ImportKPZ"];
                ustSynchro.Przyjecia.PW = (Boolean)odczyt["PrzyjeciaPW"];
                ustSynchro.Przyjecia.RW = (Boolean)odczyt["PrzyjeciaRW"];
                ustSynchro.Przyjecia.MM = (Boolean)odczyt["PrzyjeciaMM"];
                // NULL-able id columns follow one pattern: DBNull becomes null, and a null id
                // clears the target property instead of building an object.
                int? idCeny;
                if (odczyt["PrzyjecieCenaId"] != DBNull.Value)
                    idCeny = (int?)odczyt["PrzyjecieCenaId"];
                else idCeny = null;
                if (idCeny != null)
                {
                    ustSynchro.Przyjecia.CenaPZ = new CenaZakupu();
                    ustSynchro.Przyjecia.CenaPZ.Id = idCeny.Value;
                    ustSynchro.Przyjecia.CenaPZ.Nazwa = GetString(odczyt["PrzyjecieCenaNazwa"]);
                }
                else
                    ustSynchro.Przyjecia.CenaPZ = null;
                // idCeny is reused for the inventory price; each block sets it fresh, so no value
                // leaks from the purchase price.
                if (odczyt["InwentCenaId"] != DBNull.Value)
                    idCeny = (int?)odczyt["InwentCenaId"];
                else idCeny = null;
                if (idCeny != null)
                {
                    ustSynchro.InwentaryzacjaCena = new CenaZakupu();
                    ustSynchro.InwentaryzacjaCena.Id = idCeny.Value;
                    ustSynchro.InwentaryzacjaCena.Nazwa = GetString(odczyt["InwentCenaNazwa"]);
                }
                else
                    ustSynchro.InwentaryzacjaCena = null;

                // A new UstawieniaSprzedazy replaces any existing sales-export settings, so values
                // not set below fall back to that type's defaults.
                ustSynchro.EksportSprzedazy = new SyncDefinicja.UstawieniaSprzedazy();
                ustSynchro.EksportSprzedazy.GrupujParagony = (Boolean)odczyt["GrupujParagony"];
                ustSynchro.EksportSprzedazy.OpcjeGrupowania = (SyncDefinicja.UstawieniaSprzedazy.OpcjeGrupowaniaParagonow)odczyt["GrupowanieOpcje"];
                ustSynchro.EksportSprzedazy.FakturaDetaliczna = (SyncDefinicja.UstawieniaSprzedazy.FakturaDetalicznaEnum)odczyt["FakturyDetaliczne"];
                ustSynchro.EksportSprzedazy.KredytKupieckiTermin = (SyncDefinicja.UstawieniaSprzedazy.KredytKupieckiEnum)odczyt["KredytKupieckiTermin"];
                int? idFormy;
                // The credit term is read from one of two places: in Form mode from a linked
                // payment form, in every other mode as a plain day count.
                if (ustSynchro.EksportSprzedazy.KredytKupieckiTermin == SyncDefinicja.UstawieniaSprzedazy.KredytKupieckiEnum.Form)
                {
                    // In Form mode with a NULL form id, KredytKupieckiForma is not assigned and
                    // keeps whatever the fresh UstawieniaSprzedazy holds.
                    if (odczyt["KredytKupiecki"] != DBNull.Value)
                        idFormy = (int?)odczyt["KredytKupiecki"];
                    else idFormy = null;
                    if (idFormy != null)
                    {
                        ustSynchro.EksportSprzedazy.KredytKupieckiForma = new FormaPlatnosciZewn();
                        ustSynchro.EksportSprzedazy.KredytKupieckiForma.Id = idFormy.Value;
                        // The term of the linked form comes from its own column and must not be
                        // NULL when a form id exists, or the int cast throws.
                        ustSynchro.EksportSprzedazy.KredytKupieckiForma.Termin = (int)odczyt["KredytKupieckiPowiazanaTermin"];
                    }
                }
                else
                    ustSynchro.EksportSprzedazy.KredytKupieckiDni = (int)odczyt["KredytKupieckiDni"];
                // Unlike the price blocks, a NULL card-authorization id leaves
                // CentrumAutoryzacjiKarta unassigned rather than setting it to null.
                if (odczyt["PlatKartaCentrumAutId"] != DBNull.Value)
                    idFormy = (int?)odczyt["PlatKartaCentrumAutId"];
                else idFormy = null;
                if (idFormy != null)
                {
                    ustSynchro.EksportSprzedazy.CentrumAutoryzacjiKarta = new FormaPlatnosciZewn();
                    ustSynchro.EksportSprzedazy.CentrumAutoryzacjiKarta.Id = idFormy.Value;
                }
                // The BON mode is read before its linked authorization center; the center id is
                // read regardless of the mode value.
                ustSynchro.EksportSprzedazy.Bon = (SyncDefinicja.UstawieniaSprzedazy.EksportSprzedazyBONEnum)odczyt["Bon"];
                if (odczyt["PlatBonCentrumAutId"] != DBNull.Value)
                    idFormy = (int?)odczyt["PlatBonCentrumAutId"];
                else idFormy = null;
                if (idFormy != null)
                {
                    ustSynchro.EksportSprzedazy.CentrumRatalneBON = new FormaPlatnosciZewn();
                    ustSynchro.EksportSprzedazy.CentrumRatalneBON.Id = idFormy.Value;
                }
                // CenaPW takes its name with ToString, so a NULL name column gives an empty string
                // rather than an exception.
                if (odczyt["PWCenaId"] != DBNull.Value)
                    idCeny = (int?)odczyt["PWCenaId"];
                else idCeny = null;
                if (idCeny != null)
                {
                    ustSynchro.EksportSprzedazy.CenaPW = new CenaZakupu();
                    ustSynchro.EksportSprzedazy.CenaPW.Id = idCeny.Value;
                    ustSynchro.EksportSprzedazy.CenaPW.Nazwa = odczyt["PWCenaNazwa"].ToString();
                }
                else
                    ustSynchro.EksportSprzedazy.CenaPW = null;
                // The warehouse is built only when MagazynId is present; name and symbol come from
                // the same row.
                int? magId;
                if (odczyt["MagazynId"] != DBNull.Value)
                    magId = (int?)odczyt["MagazynId"];
                else magId = null;
                if (magId != null)
                {
                    ustSynchro.Magazyn = new Magazyn();
                    ustSynchro.Magazyn.Id = magId.Value;
                    ustSynchro.Magazyn.Nazwa = odczyt["MagazynNazwa"].ToString();
                    ustSynchro.Magazyn.Symbol = odczyt["MagazynSymbol"].ToString();
                }
                else
                    ustSynchro.Magazyn = null;
                ustSynchro.UsuwajRaportyCzas = (SyncDefinicja.UsuwajCzasEnum)odczyt["UsuwanieRaportow"];
                ustSynchro.DokumentyKasowe.EksportRozliczenKasowych = (Boolean)odczyt["EksportRozliczen"];
                // As with the PW/RW dates, only the date part is kept for the cash-document start
                // date.
                ustSynchro.DokumentyKasowe.DataPoczatkowaDokumentyKasowe = ((DateTime)odczyt["EksportKPKWWystPo"]).Date;
                // The reader must be closed before another command runs on this connection, since
                // a SqlConnection allows one open reader at a time unless multiple active result
                // sets are enabled.
                odczyt.Close();
                odczyt.Dispose();


                // Only the Cechy and Grupa modes need names resolved; any other goods mode runs no
                // extra query and leaves Cechy and Grupy untouched.
                if (ustSynchro.Towary.Tryb == SyncDefinicja.UstawieniaTowarow.UstawieniaSyncTowarowEnum.Cechy)
                {
                    zapytaniestring = m_zapytaniaHandler.F_zwrocZapytanie("zwrocnazwyzid").Tresc;
                    SqlCommand cmd = new SqlCommand(zapytaniestring, polaczenie) { CommandType = m_zapytaniaHandler.F_zwrocZapytanie("zwrocnazwyzid").TypZapytania, CommandTimeout = Forest.Common.UstawieniaDodatkowe.Instancja.CommandTimeout };
                    // The same named query serves all four lookups; @typobiektu and @typZestawu
                    // select which kind of object and which set the ids in @idy belong to.
                    SqlParameter par = cmd.Parameters.Add("@typobiektu", System.Data.SqlDbType.Int);
                    par.Value = 2;

                    par = cmd.Parameters.Add("@typZestawu", System.Data.SqlDbType.Int);
                    par.Value = (int)SyncDefinicja.UstawieniaTowarow.UstawieniaSyncTowarowEnum.Cechy;

                    // NVarChar without a size lets the provider size the parameter from the
                    // value's length.
                    par = cmd.Parameters.Add("@idy", System.Data.SqlDbType.NVarChar);
                    par.Value = tw_cechygrupy;

                    odczyt = cmd.ExecuteReader();

                    List<CechaTowaru> lista = new List<CechaTowaru>();


                    // Each row becomes one item; a NULL Id or Nazwa makes the cast throw and the
                    // load fails as an error.
                    while (odczyt.Read())
                    {
                        CechaTowaru ct = new CechaTowaru();
                        ct.Id = (int)odczyt["Id"];
                        ct.Nazwa = (string)odczyt["Nazwa"];
                        lista.Add(ct);
                    }
                    odczyt.Close();
                    odczyt.Dispose();
                    // The list replaces Towary.Cechy as a whole, so an empty result leaves an
                    // empty list, not null.
                    ustSynchro.Towary.Cechy = lista;
                }
                else
                {
                    // Same lookup as above with the Grupa set type, producing GrupaTowaru items
                    // into Towary.Grupy.
                    if (ustSynchro.Towary.Tryb == SyncDefinicja.UstawieniaTowarow.UstawieniaSyncTowarowEnum.Grupa)
                    {
                        zapytaniestring = m_zapytaniaHandler.F_zwrocZapytanie("zwrocnazwyzid").Tresc;
                        SqlCommand cmd = new SqlCommand(zapytaniestring, polaczenie) { CommandType = m_zapytaniaHandler.F_zwrocZapytanie("zwrocnazwyzid").TypZapytania, CommandTimeout = Forest.Common.UstawieniaDodatkowe.Instancja.CommandTimeout };
                        cmd.Parameters.Add("@typobiektu", System.Data.SqlDbType.Int).Value = 2;
                        cmd.Parameters.Add("@typZestawu", System.Data.SqlDbType.Int).Value = (int)SyncDefinicja.UstawieniaTowarow.UstawieniaSyncTowarowEnum.Grupa;
                        cmd.Parameters.Add("@idy", System.Data.SqlDbType.NVarChar).Value = tw_cechygrupy;

                        odczyt = cmd.ExecuteReader();

                        List<GrupaTowaru> lista = new List<GrupaTowaru>();


                        while (odczyt.Read())
                        {
                            GrupaTowaru ct = new GrupaTowaru();
                            ct.Id = (int)odczyt["Id"];
                            ct.Nazwa = (string)odczyt["Nazwa"];
                            lista.Add(ct);
                        }
                        odczyt.Close();
                        odczyt.Dispose();
                        ustSynchro.Towary.Grupy = lista;
                    }
                }
                //parametrty kontrahenta/podmiotu
                if (ustSynchro.Kontrahenci.Tryb == SyncDefinicja.UstawieniaKontrahentow.UstawieniaSyncKontrahentowEnum.Cechy)
                {
                    // Contractor lookups repeat the goods logic with a different @typobiektu value
                    // and the PodmiotParam id text.
                    zapytaniestring = m_zapytaniaHandler.F_zwrocZapytanie("zwrocnazwyzid").Tresc;
                    SqlCommand cmd = new SqlCommand(zapytaniestring, polaczenie) { CommandType = m_zapytaniaHandler.F_zwrocZapytanie("zwrocnazwyzid").TypZapytania, CommandTimeout = Forest.Common.UstawieniaDodatkowe.Instancja.CommandTimeout };
                    SqlParameter par = cmd.Parameters.Add("@typobiektu", System.Data.SqlDbType.Int);
                    par.Value = 1;

                    par = cmd.Parameters.Add("@typZestawu", System.Data.SqlDbType.Int);
                    par.Value = (int)SyncDefinicja.UstawieniaKontrahentow.UstawieniaSyncKontrahentowEnum.Cechy;

                    par = cmd.Parameters.Add("@idy", System.Data.SqlDbType.NVarChar);
                    par.Value = ko_cechygrupy;

                    odczyt = cmd.ExecuteReader();

                    List<CechaKontrahenta> lista = new List<CechaKontrahenta>();


                    while (odczyt.Read())
                    {
                        CechaKontrahenta ck = new CechaKontrahenta();
                        ck.Id = (int)odczyt["Id"];
                        ck.Nazwa = (string)odczyt["Nazwa"];
                        lista.Add(ck);
                    }
                    odczyt.Close();
                    odczyt.Dispose();

                    // Kontrahenci.Cechy is replaced by the new list, which may be empty.
                    ustSynchro.Kontrahenci.Cechy = lista;
                }
                else
                {
                    // The Grupa mode fills Kontrahenci.Grupy; any other contractor mode runs no
                    // query.
                    if (ustSynchro.Kontrahenci.Tryb == SyncDefinicja.UstawieniaKontrahentow.UstawieniaSyncKontrahentowEnum.Grupa)
                    {
                        zapytaniestring = m_zapytaniaHandler.F_zwrocZapytanie("zwrocnazwyzid").Tresc;
                        SqlCommand cmd = new SqlCommand(zapytaniestring, polaczenie) { CommandType = m_zapytaniaHandler.F_zwrocZapytanie("zwrocnazwyzid").TypZapytania, CommandTimeout = Forest.Common.UstawieniaDodatkowe.Instancja.CommandTimeout };
                        cmd.Parameters.Add("@typobiektu", System.Data.SqlDbType.Int).Value = 1;
                        cmd.Parameters.Add("@typZestawu", System.Data.SqlDbType.Int).Value = (int)SyncDefinicja.UstawieniaKontrahentow.UstawieniaSyncKontrahentowEnum.Grupa;
                        cmd.Parameters.Add("@idy", System.Data.SqlDbType.NVarChar).Value = ko_cechygrupy;

                        odczyt = cmd.ExecuteReader();

                        List<GrupaKontrahenta> lista = new List<GrupaKontrahenta>();


                        while (odczyt.Read())
                        {
                            GrupaKontrahenta ck = new GrupaKontrahenta();
                            ck.Id = (int)odczyt["Id"];
                            ck.Nazwa = (string)odczyt["Nazwa"];
                            lista.Add(ck);
                        }
                        odczyt.Close();
                        odczyt.Dispose();

                        ustSynchro.Kontrahenci.Grupy = lista;
                    }
                }
                // Returning here still runs the finally block, so the connection is closed on
                // success too.
                return;
            }
            catch (BrakZapytaniaException ex1)
            {
                // A missing named query is reported without any query text, since there is none to
                // show.
                log.Error("brak zapytania ustawieniasynchronizacji");
                wynik = F_ustawDaneBledu(ex1);
                return;
            }
            catch (SqlException ex)
            {
                log.Error("ustawienia synchronizacji ", ex);
                // For SQL errors the text of the last prepared query is attached, which is the
                // lookup query if the failure came from a follow-up step.
                wynik = F_ustawDaneBledu(ex, zapytaniestring);
                return;
            }
            catch (Exception ex)
            {
                log.Error("ustawienia synchronizacji ", ex);
                // Any other exception, such as a failed cast on a NULL column, ends here with a
                // fixed description.
                wynik = F_ustawDaneBledu(ex, "Blad podczas ustawien synchronizacji obiektow specjalnych");
                return;
            }
            finally
            {
                // The null check covers a failure in the SqlConnection constructor, before
                // polaczenie was assigned.
                if (polaczenie != null)
                { polaczenie.Close(); polaczenie.Dispose(); }
            }
        }

        /// <summary>
        /// Returns the currency dictionary built by m_translator from the "waluty" query, or null
        /// with wynik filled on any failure.
        /// </summary>
        public Dictionary<string, Waluta> F_pobierzDaneWalut(out Wynik wynik)        {
            wynik = new Wynik();
            // calezapytanie holds the query name, which is also what the SqlException handler
            // reports.
            wynik.RodzajBledu = Wynik.TypBledu.Brak;            string calezapytanie = "waluty";
            SqlConnection polaczenie = null;
            try
            {
                polaczenie = new SqlConnection(settings.ConnectionString);
                polaczenie.Open();

                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(calezapytanie).Tresc, polaczenie) { CommandType = m_zapytaniaHandler.F_zwrocZapytanie(calezapytanie).TypZapytania, CommandTimeout = Forest.Common.UstawieniaDodatkowe.Instancja.CommandTimeout };

                SqlDataReader odczyt = cmd.ExecuteReader();
                // The return value is computed before the finally block closes the connection, so
                // the translator reads the whole reader while it is still open.
                return m_translator.F_przetlumaczWaluty(odczyt);
            }
            catch (BrakZapytaniaException ex1)
            {
                wynik = F_ustawDaneBledu(ex1);
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, calezapytanie);
                return null;
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, "blad");
                return null;
            }
            finally
            {
                if (polaczenie != null)
                { polaczenie.Close(); polaczenie.Dispose(); }
            }
        }

        /// <summary>
        /// Returns current exchange rates as a dictionary keyed by string, built by m_translator
        /// from the "KursyWalut" query; null on failure.
        /// </summary>
        public Dictionary<string, Waluta> F_pobierzAktualneKursyWalut(out Wynik wynik)        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            string calezapytanie = "KursyWalut";
            SqlConnection polaczenie = null;
            // Command and reader are declared outside the try so the finally block can dispose
            // them as well as the connection.
            SqlCommand zapytanie = null;
            SqlDataReader odczyt = null;
            try
            {
                polaczenie = new SqlConnection(settings.ConnectionString);
                polaczenie.Open();
                zapytanie = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(calezapytanie).Tresc, polaczenie);
                zapytanie.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(calezapytanie).TypZapytania;
                zapytanie.CommandTimeout = Forest.Common.UstawieniaDodatkowe.Instancja.CommandTimeout;
                odczyt = zapytanie.ExecuteReader();
                // The translator consumes the open reader here; only after it returns does finally
                // dispose the command, reader and connection, in that order.
                return m_translator.F_przetlumaczKursy(odczyt);
            }
            catch (BrakZapytaniaException ex1)
            {
                wynik = F_ustawDaneBledu(ex1);
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, calezapytanie);
                return null;
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, "blad");
                return null;
            }
            finally
            {
                if (zapytanie != null)
                    zapytanie.Dispose();
                if (odczyt != null)
                { odczyt.Close(); odczyt.Dispose(); }
                if (polaczenie != null)
                { polaczenie.Close(); polaczenie.Dispose(); }
            }
        }

        /// <summary>
        /// Maps each row of the "DokumentyKasoweDoEksportu" query to a PobranieKasowe keyed by the
        /// row's Id; returns null and fills wynik on failure.
        /// </summary>
        public Dictionary<int, PobranieKasowe> F_pobierzDokumentyKasoweDoEksportu(bool wszystkie, DateTime od, out Wynik wynik)        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;            string calezapytanie = "DokumentyKasoweDoEksportu";
            SqlConnection polaczenie = null;
            SqlDataReader odczyt = null;
            // The dictionary is created up front but is returned only on success; failures return
            // null, not a partial result.
            Dictionary<int, PobranieKasowe> wynikdict = new Dictionary<int, PobranieKasowe>();
            try
            {
                polaczenie = new SqlConnection(settings.ConnectionString);
                polaczenie.Open();

                var cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(calezapytanie).Tresc, polaczenie) { CommandType = m_zapytaniaHandler.F_zwrocZapytanie(calezapytanie).TypZapytania, CommandTimeout = Forest.Common.UstawieniaDodatkowe.Instancja.CommandTimeout };
                // wszystkie and the start date are passed unchanged; how they combine to filter
                // rows is decided by the query.
                cmd.Parameters.Add("@wszystkie", System.Data.SqlDbType.Bit).Value = wszystkie;
                cmd.Parameters.Add("@dataOd", System.Data.SqlDbType.DateTime).Value = od;
                odczyt = cmd.ExecuteReader();

                while (odczyt.Read())
                {
                    PobranieKasowe pk = new PobranieKasowe();
                    // Id, DataWystawienia, Kwota and ZlecajacyId are cast directly, so a NULL in
                    // any of them throws and the whole call returns null.
                    int id = (int)odczyt["Id"];
                    DateTime data = (DateTime)odczyt["DataWystawienia"];
                    decimal kwota = (decimal)odczyt["Kwota"];
                    // Text columns go through ToString, so NULLs there become empty strings
                    // instead of failing.
                    string waluta = odczyt["IdWaluty"].ToString();
                    string uwagi = odczyt["Uwagi"].ToString();
                    int idzlecajacego = (int)odczyt["ZlecajacyId"];

                    // KasaId is optional: a NULL becomes a null IdKasy.
                    int? idkasy;
                    if (odczyt["KasaId"] != DBNull.Value)
                        idkasy = (int?)odczyt["KasaId"];
                    else idkasy = null;

                    pk.DataPobrania = data;
                    pk.FormaPlatnosci = waluta;
                    pk.Kwota = kwota;
                    pk.Uwagi = uwagi;
                    pk.ZlecajacyId = idzlecajacego;
                    pk.IdKasy = idkasy;
                    // Dictionary.Add throws on a repeated Id, which the general catch turns into
                    // an error result and a null return.
                    wynikdict.Add(id, pk);
                }
                return wynikdict;
            }
            catch (BrakZapytaniaException ex1)
            {
                wynik = F_ustawDaneBledu(ex1);
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, calezapytanie);
                return null;
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, "blad");
                return null;
            }
            finally
            {
                if (polaczenie != null)
                { polaczenie.Close(); polaczenie.Dispose(); }
            }
        }

        /// <summary>
        /// Writes the external id idZewn against the cash document idDokumentuKasowego through the
        /// "AktualizacjaIdDokKasowych" query; outcome is reported only through wynik.
        /// </summary>
        public void F_aktualizujIdDokumentuKasowego(int idDokumentuKasowego, int idZewn, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;            string calezapytanie = "AktualizacjaIdDokKasowych";
            SqlConnection polaczenie = null;
            try
            {
                polaczenie = new SqlConnection(settings.ConnectionString);
                polaczenie.Open();

                var cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(calezapytanie).Tresc, polaczenie) { CommandType = m_zapytaniaHandler.F_zwrocZapytanie(calezapytanie).TypZapytania, CommandTimeout = Forest.Common.UstawieniaDodatkowe.Instancja.CommandTimeout };
                cmd.Parameters.Add("@idPobrania", System.Data.SqlDbType.Int).Value = idDokumentuKasowego;
                cmd.Parameters.Add("idZewn", System.Data.SqlDbType.Int).Value = idZewn;
                // The affected row count is not checked, so an id that matches no row still
                // reports success.
                cmd.ExecuteNonQuery();
            }
            catch (BrakZapytaniaException ex1)
            {
                // Each handler returns right away; the finally block still closes the connection.
                wynik = F_ustawDaneBledu(ex1);
                return;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, calezapytanie);
                return;
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, "blad");
                return;
            }
            finally
            {
                if (polaczenie != null)
                { polaczenie.Close(); polaczenie.Dispose(); }
            }
        }

        /// <summary>
        /// Returns payment forms keyed by int, built by m_translator from the "formyPlatnosci"
        /// query; null on failure.
        /// </summary>
        public Dictionary<int, FormaPlatnosciZewn> F_pobierzDaneFormPlatnosci(out Wynik wynik)        {
            wynik = new Wynik();
            // zapytaniestring starts empty, so a failure before the query text is fetched reports
            // an empty text.
            wynik.RodzajBledu = Wynik.TypBledu.Brak;            string zapytaniestring = String.Empty;
            SqlConnection polaczenie = null;
            string param = "formyPlatnosci";
            try
            {
                polaczenie = new SqlConnection(settings.ConnectionString);
                polaczenie.Open();

                zapytaniestring = m_zapytaniaHandler.F_zwrocZapytanie(param).Tresc;
                var cmd = new SqlCommand(zapytaniestring, polaczenie) { CommandType = m_zapytaniaHandler.F_zwrocZapytanie(param).TypZapytania, CommandTimeout = Forest.Common.UstawieniaDodatkowe.Instancja.CommandTimeout };

                SqlDataReader odczyt = cmd.ExecuteReader();
                return m_translator.F_przetlumaczFormyPlatnosci(odczyt);
            }
            catch (BrakZapytaniaException ex1)
            {
                wynik = F_ustawDaneBledu(ex1);
                return null;
            }
            catch (SqlException ex)
            {
                // SQL errors report the query text, while other errors report only the query name
                // held in param.
                wynik = F_ustawDaneBledu(ex, zapytaniestring);
                return null;
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, param);
                return null;
            }
            finally
            {
                if (polaczenie != null)
                { polaczenie.Close(); polaczenie.Dispose(); }
            }
        }

        /// <summary>
        /// Returns units of measure keyed by string, built by m_translator from the
        /// "jednostkimiary" query; null and a filled wynik on failure.
        /// </summary>
        public Dictionary<string, JednostkaMiary> F_pobierzDaneJednostek(out Wynik wynik)        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;            string calezapytanie = "jednostkimiary";
            SqlConnection polaczenie = null;
            try
            {
                polaczenie = new SqlConnection(settings.ConnectionString);
                polaczenie.Open();

                var cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(calezapytanie).Tresc, polaczenie) { CommandType = m_zapytaniaHandler.F_zwrocZapytanie(calezapytanie).TypZapytania, CommandTimeout = Forest.Common.UstawieniaDodatkowe.Instancja.CommandTimeout };

                SqlDataReader odczyt = cmd.ExecuteReader();
                // The translator reads the reader before finally closes the connection, which also
                // ends the reader.
                return m_translator.F_przetlumaczJednMiary(odczyt);
            }
            catch (BrakZapytaniaException ex1)
            {
                wynik = F_ustawDaneBledu(ex1);
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, calezapytanie);
                return null;
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, "blad");
                return null;
            }
            finally
            {
                if (polaczenie != null)
                { polaczenie.Close(); polaczenie.Dispose(); }
            }
        }

        /// <summary>
        /// Returns VAT rates keyed by int, built by m_translator from the "stawkiVat" query; null
        /// and a filled wynik on failure.
        /// </summary>
        public Dictionary<int, StawkaVat> F_pobierzDaneStawekVat(out Wynik wynik)        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;            string calezapytanie = "stawkiVat";
            SqlConnection polaczenie = null;
            try
            {
                polaczenie = new SqlConnection(settings.ConnectionString);
                polaczenie.Open();

                var cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(calezapytanie).Tresc, polaczenie) { CommandType = m_zapytaniaHandler.F_zwrocZapytanie(calezapytanie).TypZapytania, CommandTimeout = Forest.Common.UstawieniaDodatkowe.Instancja.CommandTimeout };

                SqlDataReader odczyt = cmd.ExecuteReader();
                // As in the other reference loads, translation finishes inside the try, so
                // translator exceptions also land in the general catch.
                return m_translator.F_przetlumaczStawkiVat(odczyt);
            }
            catch (BrakZapytaniaException ex1)
            {
                wynik = F_ustawDaneBledu(ex1);
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, calezapytanie);
                return null;
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, "blad");
                return null;
            }
            finally
            {
                if (polaczenie != null)
                { polaczenie.Close(); polaczenie.Dispose(); }
            }
        }

        /// <summary>
        /// Returns all goods groups keyed by int, built by m_translator from the "grupyTw" query,
        /// unlike the settings load, which fetches only the groups named in TowarParam.
        /// </summary>
        public Dictionary<int, GrupaTowaru> F_pobierzDaneGrupTw(out Wynik wynik)        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;            string calezapytanie = "grupyTw";
            SqlConnection polaczenie = null;
            try
            {
                polaczenie = new SqlConnection(settings.ConnectionString);
                polaczenie.Open();

                var cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(calezapytanie).Tresc, polaczenie) { CommandType = m_zapytaniaHandler.F_zwrocZapytanie(calezapytanie).TypZapytania, CommandTimeout = Forest.Common.UstawieniaDodatkowe.Instancja.CommandTimeout };

                SqlDataReader odczyt = cmd.ExecuteReader();
                // A translator failure returns null with the generic "blad" description rather
                // than the query name.
                return m_translator.F_przetlumaczGrupyTw(odczyt);
            }
            catch (BrakZapytaniaException ex1)
            {
                wynik = F_ustawDaneBledu(ex1);
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, calezapytanie);
                return null;
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, "blad");
                return null;
            }
            finally
            {
                if (polaczenie != null)
                { polaczenie.Close(); polaczenie.Dispose(); }
            }
        }

        #endregion
    }
}
