/*
 * Saves a sync definition and sync reports to SQL Server, and loads, merges and stores which
 * warehouses each sync task covers. Each method opens its own SqlConnection from
 * settings.ConnectionString, looks up the SQL text (and usually the command type) by name through
 * m_zapytaniaHandler, binds parameters and closes the connection in finally. Most methods catch
 * BrakZapytaniaException and SqlException and report them through an out Wynik built by
 * F_ustawDaneBledu; Synchronizacja_Definicja_Modyfikuj lets them reach the caller. For warehouses,
 * UzupelnijMagazyny gets the list from ZwrocListeMagazynow, which uses ZwrocMagazynForesta to drop
 * the main warehouse, and applies the stored flags to it. WstawPoprawioneMagazyny runs
 * WyczyscSynchroMagazynow and then writes one row per warehouse.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Forest.Common;
using Forest.Common.DB;
using Forest.Obiekty;
using Forest.Synchronizacja.Wspolne;
using log4net;

namespace Forest.Synchronizator
{
    public partial class ForestDB
    {
        /// <summary>
        /// Writes every setting of the definition as parameters of one named query and returns
        /// nothing. It has no catch block, so a failed query lookup, SQL error or null sub-object
        /// in definicja reaches the caller; the connection is still closed in finally.
        /// </summary>
        public void Synchronizacja_Definicja_Modyfikuj(SyncDefinicja definicja)
        {
            string zapyt = string.Empty;
            SqlConnection con = null;
            try
            {
                con = new SqlConnection( settings.ConnectionString );
                con.Open();

                // The query is looked up twice by the same name, once for its text and once for
                // its command type, so both lookups must succeed.
                SqlCommand cmd = new SqlCommand( m_zapytaniaHandler.F_zwrocZapytanie( "ustawsychroobiektowspecjalnych" ).Tresc, con );
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie( "ustawsychroobiektowspecjalnych" ).TypZapytania;
                cmd.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                // Enum settings are sent as their underlying int values, so the query sees the
                // numeric codes, not names.
                cmd.Parameters.Add( "@typZestawuPodmiotu", SqlDbType.Int ).Value = (int)definicja.Kontrahenci.Tryb;
                cmd.Parameters.Add( "@paramZapytaniaPodmiotu", SqlDbType.NVarChar ).Value = definicja.Kontrahenci.Parametr;
                cmd.Parameters.Add( "@typZestawuTowaru", SqlDbType.Int ).Value = (int)definicja.Towary.Tryb;
                cmd.Parameters.Add( "@paramZapytaniaTowaru", SqlDbType.NVarChar ).Value = definicja.Towary.Parametr;
                cmd.Parameters.Add( "@synchronizujZdjecia", SqlDbType.Bit ).Value = definicja.Towary.Zdjecia;

                // When no main price level is chosen the parameter is sent as SQL NULL rather than
                // throwing; otherwise its NazwaGT is sent, with the parameter size set to 100.
                cmd.Parameters.Add( "@nazwaZapytaniaCennika", SqlDbType.NVarChar, 100 ).Value = definicja.Cenniki.PoziomGlowny != null ? (object)definicja.Cenniki.PoziomGlowny.NazwaGT : DBNull.Value;
                cmd.Parameters.Add("@promocje", SqlDbType.Bit).Value = definicja.Cenniki.CennikiPromocyjne;
                
                cmd.Parameters.Add( "@przyjeciaPZa", SqlDbType.Bit ).Value = definicja.Przyjecia.PZa;
                cmd.Parameters.Add( "@przyjeciaWZa", SqlDbType.Bit ).Value = definicja.Przyjecia.WZa;
                // Date drops the time part, so a value at 14:30 is sent as midnight of the same
                // day; the same happens for the cash document start date below.
                cmd.Parameters.Add( "@PWRWWZaWystawionePo", SqlDbType.DateTime ).Value = definicja.Przyjecia.PWRWWZaWystawionePo.Date;
                cmd.Parameters.Add( "@przyjeciaPZv", SqlDbType.Bit ).Value = definicja.Przyjecia.PZv;
                cmd.Parameters.Add( "@przyjeciaPZ", SqlDbType.Bit ).Value = definicja.Przyjecia.PZ;
                cmd.Parameters.Add( "@importKPZ", SqlDbType.Int ).Value = (int)definicja.Przyjecia.ImportKorektPrzyjeciaZewnetrznego;
                cmd.Parameters.Add( "@przyjeciaPW", SqlDbType.Bit ).Value = definicja.Przyjecia.PW;
                cmd.Parameters.Add( "@przyjeciaRW", SqlDbType.Bit ).Value = definicja.Przyjecia.RW;
                cmd.Parameters.Add("przyjeciaMM", SqlDbType.Bit).Value = definicja.Przyjecia.MM;
                // Optional referenced objects are sent by Id, or as SQL NULL when unset; the same
                // pattern is used for the other optional objects in this method.
                cmd.Parameters.Add( "@przyjeciaCena", SqlDbType.Int ).Value = definicja.Przyjecia.CenaPZ == null ? (object)DBNull.Value : definicja.Przyjecia.CenaPZ.Id;
                cmd.Parameters.Add( "@inwentaryzacjaCena", SqlDbType.Int ).Value = definicja.InwentaryzacjaCena == null ? (object)DBNull.Value : definicja.InwentaryzacjaCena.Id;

                cmd.Parameters.Add( "@paragonyGrupuj", SqlDbType.Int ).Value = definicja.EksportSprzedazy.GrupujParagony;
                cmd.Parameters.Add( "@grupowanieOpcje", SqlDbType.Int ).Value = (int)definicja.EksportSprzedazy.OpcjeGrupowania;
                cmd.Parameters.Add( "@fakturyDetaliczne", SqlDbType.Int ).Value = definicja.EksportSprzedazy.FakturaDetaliczna;
                cmd.Parameters.Add( "@platnikKartaCentrumAut", SqlDbType.Int ).Value = definicja.EksportSprzedazy.CentrumAutoryzacjiKarta != null ? definicja.EksportSprzedazy.CentrumAutoryzacjiKarta.Id : (object)DBNull.Value;
                cmd.Parameters.Add( "@platnikBon", SqlDbType.Int ).Value = (int)definicja.EksportSprzedazy.Bon;
                cmd.Parameters.Add( "@platBonCentrumAut", SqlDbType.Int ).Value = definicja.EksportSprzedazy.CentrumRatalneBON != null ? definicja.EksportSprzedazy.CentrumRatalneBON.Id : (object)DBNull.Value;
                // This parameter is always 0 and does not depend on definicja.
                cmd.Parameters.Add( "@sprzedazStanyMag", SqlDbType.Int ).Value = 0;
                cmd.Parameters.Add("@PwCena", SqlDbType.Int).Value = definicja.EksportSprzedazy.CenaPW == null ? (object)DBNull.Value : definicja.EksportSprzedazy.CenaPW.Id;
                cmd.Parameters.Add( "@magazyn", SqlDbType.Int ).Value = definicja.Magazyn == null ? (object)DBNull.Value : definicja.Magazyn.Id;
                cmd.Parameters.Add( "@usuwanieRaportow", SqlDbType.Int ).Value = definicja.UsuwajRaportyCzas;
                cmd.Parameters.Add( "@kredytKupiecki", SqlDbType.Int ).Value = definicja.EksportSprzedazy.KredytKupieckiForma != null ? definicja.EksportSprzedazy.KredytKupieckiForma.Id : (object)DBNull.Value;
                cmd.Parameters.Add( "@kredytKupieckiTermin", SqlDbType.Int ).Value = definicja.EksportSprzedazy.KredytKupieckiTermin;
                cmd.Parameters.Add( "@kredytKupieckiDni", SqlDbType.Int ).Value = definicja.EksportSprzedazy.KredytKupieckiDni;
                cmd.Parameters.Add( "@eksportRozliczen", SqlDbType.Bit ).Value = definicja.DokumentyKasowe.EksportRozliczenKasowych;
                cmd.Parameters.Add( "@eksportKPKWWystPo", SqlDbType.DateTime ).Value = definicja.DokumentyKasowe.DataPoczatkowaDokumentyKasowe.Date;
                cmd.Parameters.Add( "@wylacznoscMagazynu", SqlDbType.Bit ).Value = definicja.WylacznoscMagazynu;
                cmd.Parameters.Add("@automatyczneDokumenty", SqlDbType.Bit).Value = definicja.Przyjecia.AutomatyczneZatwierdzanieDokumentow;

                // The row count returned by ExecuteNonQuery is not used; success is only the
                // absence of an exception.
                cmd.ExecuteNonQuery();
            }
            finally
            {
                // con is null only when the SqlConnection constructor threw; otherwise the
                // connection is closed even when Open or the query failed.
                if (con != null)
                    con.Close();
            }
        }

        public int Synchronizacja_Raport_Dodaj( SyncRaport raport, out Wynik wynik )
        {
            // Calls that share dodajRaportLock run one at a time, so two reports are never
            // inserted at the same moment through this method.
            lock ( dodajRaportLock )
            {
                wynik = new Wynik();
                wynik.RodzajBledu = Wynik.TypBledu.BRAK_BLEDU;
                string zaPyt = string.Empty;
                SqlConnection con = null;
                try
                {
                    con = new SqlConnection( settings.ConnectionString );
                    con.Open();
                    // The query name is stored before the lookup so the SqlException handler can
                    // pass it to F_ustawDaneBledu.
                    zaPyt = "dodajraport";
                    SqlCommand cmd = new SqlCommand( m_zapytaniaHandler.F_zwrocZapytanie( zaPyt ).Tresc, con );
                    cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie( zaPyt ).TypZapytania;
                    cmd.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                    cmd.Parameters.Add( "@Data", SqlDbType.DateTime ).Value = raport.DataSynchronizacji;
                    cmd.Parameters.Add( "@ZadanieId", SqlDbType.Int ).Value = raport.ZadanieSynchronizacjiId;
                    cmd.Parameters.Add( "@ZadanieNazwa", SqlDbType.NVarChar, 50 ).Value = raport.ZadanieSynchronizacjiNazwa;
                    cmd.Parameters.Add( "@Status", SqlDbType.Int ).Value = (int)raport.Status;
                    cmd.Parameters.Add( "@Info", SqlDbType.NVarChar, 255 ).Value = raport.Info;

                    cmd.Parameters.Add( "@KhStatus", SqlDbType.Int ).Value = (int)raport.Kontrahenci;
                    cmd.Parameters.Add( "@KhInfo", SqlDbType.NVarChar, 255 ).Value = raport.KontrahenciInfo;
                    cmd.Parameters.Add( "@TwStatus", SqlDbType.Int ).Value = (int)raport.Towary;
                    cmd.Parameters.Add( "@TwInfo", SqlDbType.NVarChar, 255 ).Value = raport.TowaryInfo;
                    cmd.Parameters.Add("@CennikiStatus", SqlDbType.Int).Value = (int)raport.Cenniki;
                    cmd.Parameters.Add("@CennikiInfo", SqlDbType.NVarChar, 255).Value = raport.CennikiInfo;
                    cmd.Parameters.Add("@SlownikiStatus", SqlDbType.Int).Value = (int)raport.Slowniki;
                    cmd.Parameters.Add("@SlownikiInfo", SqlDbType.NVarChar, 255).Value = raport.SlownikiInfo;
                    cmd.Parameters.Add("@UzytkownicyStatus", SqlDbType.Int).Value = (int)raport.Uzytkownicy;
                    cmd.Parameters.Add("@UzytkownicyInfo", SqlDbType.NVarChar, 255).Value = raport.UzytkownicyInfo;
                    // The exchange rate status is always sent as 0, while its info text still
                    // comes from the report.
                    cmd.Parameters.Add("@KursyWalutStatus", SqlDbType.Int).Value = 0;
                    cmd.Parameters.Add("@KursyWalutInfo", SqlDbType.NVarChar, 255).Value = raport.KursyWalutInfo;
                    cmd.Parameters.Add( "@PrzyjeciaStatus", SqlDbType.Int ).Value = (int)raport.PrzyjecieTowaru;
                    cmd.Parameters.Add( "@PrzyjeciaInfo", SqlDbType.NVarChar, 255 ).Value = raport.PrzyjecieTowaruInfo;
                    cmd.Parameters.Add( "@FakturyStatus", SqlDbType.Int ).Value = (int)raport.EksportFaktur;
                    cmd.Parameters.Add( "@FakturyInfo", SqlDbType.NVarChar, 255 ).Value = raport.EksportFakturInfo;
                    cmd.Parameters.Add( "@FakturyDetStatus", SqlDbType.Int ).Value = (int)raport.EksportFakturDetalicznych;
                    cmd.Parameters.Add( "@FakturyDetInfo", SqlDbType.NVarChar, 255 ).Value = raport.EksportFakturDetalicznychInfo;
                    cmd.Parameters.Add( "@FakturyUprStatus", SqlDbType.Int ).Value = (int)raport.EksportFakturUproszczonych;
                    cmd.Parameters.Add( "@FakturyUprInfo", SqlDbType.NVarChar, 255 ).Value = raport.EksportFakturUproszczonychInfo;
                    cmd.Parameters.Add( "@ParagonyStatus", SqlDbType.Int ).Value = (int)raport.EksportParagonow;
                    cmd.Parameters.Add( "@ParagonyInfo", SqlDbType.NVarChar, 255 ).Value = raport.EksportParagonowInfo;
                    cmd.Parameters.Add( "@StanyMagStatus", SqlDbType.Int ).Value = (int)raport.StanyMagWZ;
                    cmd.Parameters.Add( "@StanyMagInfo", SqlDbType.NVarChar, 255 ).Value = raport.StanyMagWZInfo;
                    cmd.Parameters.Add( "@ZwrotyStatus", SqlDbType.Int ).Value = (int)raport.Zwroty;
                    cmd.Parameters.Add( "@ZwrotyInfo", SqlDbType.NVarChar, 255 ).Value = raport.ZwrotyInfo;
                    cmd.Parameters.Add( "@EksportZwrotowInfo", SqlDbType.NVarChar, 255 ).Value = raport.EksportZwrotowInfo;
                    cmd.Parameters.Add( "@EksportZwrotowStatus", SqlDbType.Int ).Value = (int)raport.EksportZwrotow;
                    cmd.Parameters.Add( "@ZewnStanyMagStatus", SqlDbType.Int ).Value = (int)raport.ZewnStanyMag;
                    cmd.Parameters.Add( "@ZewnStanyMagInfo", SqlDbType.NVarChar, 255 ).Value = raport.ZewnStanyMagInfo;
                    cmd.Parameters.Add( "@InwentaryzacjaStatus", SqlDbType.Int ).Value = (int)raport.Inwentaryzacja;
                    cmd.Parameters.Add( "@InwentaryzacjaInfo", SqlDbType.NVarChar, 255 ).Value = raport.InwentaryzacjaInfo;
                    cmd.Parameters.Add( "@DanePodmiotu", SqlDbType.Int ).Value = (int)raport.DanePodmiotu;
                    cmd.Parameters.Add( "@DanePodmiotuInfo", SqlDbType.NVarChar, 255 ).Value = raport.DanePodmiotuInfo;
                    // raport.Zlecajacy must not be null; a NullReferenceException here is not
                    // caught.
                    cmd.Parameters.Add( "@Zlecajacy", SqlDbType.Int ).Value = raport.Zlecajacy.Id;
                    cmd.Parameters.Add( "@PrzesortStatus", SqlDbType.Int ).Value = (int)raport.Przesort;
                    cmd.Parameters.Add( "@PrzesortInfo", SqlDbType.NVarChar, 255 ).Value = raport.PrzesortInfo;
                    cmd.Parameters.Add( "@DokumentyKasowe", SqlDbType.Int ).Value = raport.DokumentyKasowe;
                    cmd.Parameters.Add( "@DokumentyKasoweInfo", SqlDbType.NVarChar, 255 ).Value = raport.DokumentyKasoweInfo;
                    cmd.Parameters.Add( "@InneStanyMagInfo", SqlDbType.NVarChar, 255 ).Value = raport.InneStanyMagInfo;
                    cmd.Parameters.Add( "@InneStanyMagStatus", SqlDbType.Int ).Value = raport.InneStanyMag;
                    // The query must assign @id; after execution its value is read back as the new
                    // report's Id.
                    cmd.Parameters.Add( "@id", SqlDbType.Int ).Direction = ParameterDirection.Output;

                    cmd.ExecuteNonQuery();
                    // The output parameter keeps its value after the connection is closed. The
                    // Close in finally then runs again on a closed connection, which does nothing.
                    con.Close();
                    // If the query leaves @id as NULL, the cast throws InvalidCastException, which
                    // is not caught here.
                    return (int)cmd.Parameters["@id"].Value;

                }
                catch ( BrakZapytaniaException brakZa )
                {
                    // -1 marks failure, so callers must test the return value or
                    // wynik.RodzajBledu.
                    wynik = F_ustawDaneBledu( brakZa );
                    return -1;
                }
                catch ( SqlException sqlE )
                {
                    wynik = F_ustawDaneBledu( sqlE, zaPyt );
                    return -1;
                }
                finally
                {
                    if ( con != null )
                        con.Close();
                }
            }
        }

        #region Obsługa magazynów celem odpowiedniej synchronizacji (dodawanie z listy do wysłania)

        /// <summary>
        /// For each task, loads the warehouse list without the main warehouse, reads the task's
        /// stored (warehouse Id, sync flag) rows and copies each stored flag onto the matching
        /// warehouse. It returns only the tasks handled without a caught exception. The input task
        /// objects are changed in place, because KontenerMagazynow is replaced before the query
        /// runs, even for tasks that later fail.
        /// </summary>
        private List<SyncHarmonogram> UzupelnijMagazyny( List<SyncHarmonogram> zadania, out Wynik wynik )
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BRAK_BLEDU;

            List<SyncHarmonogram> listaZadan = new List<SyncHarmonogram>();

            foreach ( var zadanie in zadania )
            {
                // Each task gets a fresh list of new Magazyn objects, so flags set for one task
                // never affect another. wynik is overwritten on every iteration, so after the loop
                // it describes only the last task.
                zadanie.KontenerMagazynow = ZwrocListeMagazynow( false, out wynik );

                string zapyt = string.Empty;
                SqlConnection con = null;
                try
                {
                    List<Tuple<int, bool>> listaMagIDBool = new List<Tuple<int, bool>>();

                    con = new SqlConnection( settings.ConnectionString );
                    con.Open();
                    zapyt = "WybierzSynchroMagazynow";
                    SqlCommand cmd = new SqlCommand( m_zapytaniaHandler.F_zwrocZapytanie( zapyt ).Tresc, con );
                    cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie( zapyt ).TypZapytania;
                    // The stored rows are selected by the task's Id.
                    cmd.Parameters.AddWithValue( "@idSynchro", SqlDbType.Int ).Value = zadanie.Id;
                    SqlDataReader dr = cmd.ExecuteReader();
                    // Each row gives a warehouse Id (syn_Magazyn) and whether it is synchronised
                    // (syn_CzySynchro). A NULL in either column makes the cast throw, which is not
                    // caught here.
                    while ( dr.Read() )
                    {
                        Tuple<int, bool> magIDBool = new Tuple<int, bool>( (int)dr["syn_Magazyn"], (bool)dr["syn_CzySynchro"] );
                        listaMagIDBool.Add( magIDBool );
                    }
                    dr.Close();
                    dr.Dispose();

                    if ( listaMagIDBool != null )
                    {
                        List<Magazyn> listaMag = new List<Magazyn>();
                        // Each warehouse is matched against every stored row, and the first row
                        // with the same Id wins. For example, with warehouses 1, 2 and 3 and
                        // stored rows (1, true) and (3, false), warehouse 1 gets true, 3 gets
                        // false, and 2 keeps the Synchro value it already had.
                        foreach ( var dane in zadanie.KontenerMagazynow )
                        {
                            foreach ( var zapisanyMagazyn in listaMagIDBool )
                            {
                                if ( dane.Id == zapisanyMagazyn.Item1 )
                                {
                                    dane.Synchro = zapisanyMagazyn.Item2;
                                    break;
                                }
                            }
                            // Warehouses with no stored row are still kept, so the list always has
                            // every warehouse that ZwrocListeMagazynow returned.
                            listaMag.Add( dane );
                        }
                        zadanie.KontenerMagazynow = listaMag;
                    }
                    else
                    {
                        List<Magazyn> listaMag = new List<Magazyn>();
                        WstawSynchronizowaneMagazyny( zadanie.Id, listaMag, out wynik );
                        if ( wynik.RodzajBledu != Wynik.TypBledu.BRAK_BLEDU )
                        {
                            String opisBleduWstawienia = string.Format( "Błąd przy wstawianiu synchronizowanych magazynów: {0}", wynik.PelnyOpis );
                            log.Error( opisBleduWstawienia );
                            Log.Dopisz( opisBleduWstawienia );
                            throw new Exception( opisBleduWstawienia );
                        }
                    }
                    // This line is reached only when nothing above threw, so a task that hits a
                    // caught SQL or lookup error is left out of the result.
                    listaZadan.Add( zadanie );

                }
                catch ( BrakZapytaniaException brakZa )
                {
                    wynik = F_ustawDaneBledu( brakZa );
                }
                catch ( SqlException sqlE )
                {
                    wynik = F_ustawDaneBledu( sqlE, zapyt );
                }
                finally
                {
                    if ( con != null )
                    {
                        con.Close();
                    }
                }

            }

            // An empty input list gives an empty result, with wynik still set to BRAK_BLEDU.
            return listaZadan;
        }

        /// <summary>
        /// Writes one row per warehouse for the task through the named query, using one connection
        /// for the whole list. An empty list runs no command. A failure stops the loop and is
        /// reported in wynik, and rows written before it stay in place.
        /// </summary>
        private void WstawSynchronizowaneMagazyny( int idSynchro, List<Magazyn> kontenerMagazynow, out Wynik wynik )
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BRAK_BLEDU;
            string zapyt = string.Empty;
            SqlConnection con = null;

            try
            {
                con = new SqlConnection( settings.ConnectionString );
                con.Open();
                foreach ( var magazyn in kontenerMagazynow )
                {
                    // The query is looked up again for every warehouse, so a lookup failure stops
                    // the loop at the first warehouse.
                    zapyt = "UstawMagazyny";
                    SqlCommand cmd = new SqlCommand( m_zapytaniaHandler.F_zwrocZapytanie( zapyt ).Tresc, con );
                    cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie( zapyt ).TypZapytania;
                    cmd.Parameters.AddWithValue( "@Synchro", SqlDbType.Bit ).Value = magazyn.Synchro;
                    cmd.Parameters.AddWithValue( "@idMag", SqlDbType.Int ).Value = magazyn.Id;
                    cmd.Parameters.AddWithValue( "@idSyn", SqlDbType.Int ).Value = idSynchro;
                    cmd.ExecuteNonQuery();
                }

            }
            catch ( BrakZapytaniaException brakZa )
            {
                wynik = F_ustawDaneBledu( brakZa );
            }
            catch ( SqlException sqlE )
            {
                wynik = F_ustawDaneBledu( sqlE, zapyt );

            }
            finally
            {
                if ( con != null )
                    con.Close();
            }
        }

        /// <summary>
        /// Replaces the task's stored warehouse flags. It first runs the clearing query, then
        /// writes one row per warehouse in the same way as WstawSynchronizowaneMagazyny.
        /// </summary>
        private void WstawPoprawioneMagazyny( int idSynchro, List<Magazyn> magazyny, out Wynik wynik )
        {
            // If the clearing step reports an error, the error is written to both logs and thrown
            // as an Exception. The insert loop therefore never runs after a failed clear.
            WyczyscSynchroMagazynow( idSynchro, out wynik );
            if ( wynik.RodzajBledu != Wynik.TypBledu.BRAK_BLEDU )
            {
                string cos = string.Format( "Błąd przy czyszczeniu informacji na temat synchronizowanych magazynów: {0}", wynik.PelnyOpis );
                log.Error( cos );
                Log.Dopisz( cos );
                throw new Exception( cos );
            }

            string zapyt = string.Empty;
            SqlConnection con = null;
            // The clear and each insert are separate commands with no shared transaction, so an
            // error partway through the loop leaves only the warehouses written before it.
            try
            {
                con = new SqlConnection( settings.ConnectionString );
                con.Open();
                foreach ( var magazyn in magazyny )
                {
                    zapyt = "UstawMagazyny";
                    SqlCommand cmd = new SqlCommand( m_zapytaniaHandler.F_zwrocZapytanie( zapyt ).Tresc, con );
                    cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie( zapyt ).TypZapytania;
                    cmd.Parameters.AddWithValue( "@Synchro", SqlDbType.Bit ).Value = magazyn.Synchro;
                    cmd.Parameters.AddWithValue( "@idMag", SqlDbType.Int ).Value = magazyn.Id;
                    cmd.Parameters.AddWithValue( "@idSyn", SqlDbType.Int ).Value = idSynchro;
                    cmd.ExecuteNonQuery();
                }

            }
            catch ( BrakZapytaniaException brakZa )
            {
                wynik = F_ustawDaneBledu( brakZa );
            }
            catch ( SqlException sqlE )
            {
                wynik = F_ustawDaneBledu( sqlE, zapyt );

            }
            finally
            {
                if ( con != null )
                    con.Close();
            }
        }

        /// <summary>
        /// Runs the single named query for the task Id and reports a failed lookup or an
        /// SqlException through wynik instead of throwing.
        /// </summary>
        private void WyczyscSynchroMagazynow( int zadanieId, out Wynik wynik )
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BRAK_BLEDU;
            string zapyt = string.Empty;
            SqlConnection con = null;
            try
            {
                con = new SqlConnection( settings.ConnectionString );
                con.Open();
                zapyt = "UsunSynchroMagazynow";
                SqlCommand cmd = new SqlCommand( m_zapytaniaHandler.F_zwrocZapytanie( zapyt ).Tresc, con );
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie( zapyt ).TypZapytania;
                cmd.Parameters.AddWithValue( "@idSyn", SqlDbType.Int ).Value = zadanieId;
                cmd.ExecuteNonQuery();

            }
            catch ( BrakZapytaniaException brakZa )
            {
                wynik = F_ustawDaneBledu( brakZa );
            }
            catch ( SqlException sqlE )
            {
                wynik = F_ustawDaneBledu( sqlE, zapyt );

            }
            finally
            {
                if ( con != null )
                    con.Close();
            }

        }

        /// <summary>
        /// Reads every warehouse row with its address. When zMagazynemForesta is false, the
        /// warehouse returned by ZwrocMagazynForesta is left out, matched by Id. For example, if
        /// that warehouse has Id 5 and the rows have Ids 1, 5 and 7, the result holds 1 and 7.
        /// </summary>
        private List<Magazyn> ZwrocListeMagazynow( bool zMagazynemForesta, out Wynik wynik )
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BRAK_BLEDU;

            Magazyn magazyn = null;
            // If the main warehouse lookup fails or finds no row, magazyn stays null and nothing
            // is excluded. The lookup's error then stays in wynik unless this method's own query
            // fails.
            if ( !zMagazynemForesta )
            {
                magazyn = ZwrocMagazynForesta( out wynik );
            }


            SqlConnection con = null;
            string zapyt = null;
            List<Magazyn> listaMagazynow = new List<Magazyn>();
            try
            {
                con = new SqlConnection( settings.ConnectionString );
                con.Open();
                zapyt = "danemagazynow";
                // CommandType and CommandTimeout are not set here, so the command runs as text
                // with the SqlCommand default timeout.
                SqlCommand cmd = new SqlCommand( m_zapytaniaHandler.F_zwrocZapytanie( zapyt ).Tresc, con );
                SqlDataReader dr = cmd.ExecuteReader();
                while ( dr.Read() )
                {
                    Magazyn mag = new Magazyn();
                    mag.Id = (int)dr["Id"];
                    // DBNull.ToString returns an empty string, so NULL text columns become empty
                    // strings here as well.
                    mag.Symbol = dr["Symbol"].ToString();
                    mag.Nazwa = dr["Nazwa"].ToString();
                    mag.Opis = dr["Opis"].ToString();
                    mag.Glowny = (bool)dr["Glowny"];
                    // A NULL in the Id, Glowny or Data column makes the cast throw
                    // InvalidCastException, which is not caught.
                    mag.SynchroData = (DateTime)dr["Data"];
                    Adres adres = new Adres();
                    adres.Ulica = dr["Ulica"] == DBNull.Value ? string.Empty : dr["Ulica"].ToString();
                    adres.NrDomu = dr["NrDomu"] == DBNull.Value ? string.Empty : dr["NrDomu"].ToString();
                    adres.NrLokalu = dr["NrLokalu"] == DBNull.Value ? string.Empty : dr["NrLokalu"].ToString();
                    adres.Miejscowosc = dr["Miejscowosc"] == DBNull.Value ? string.Empty : dr["Miejscowosc"].ToString();
                    adres.Kod = dr["Kod"] == DBNull.Value ? string.Empty : dr["Kod"].ToString();
                    mag.Adres = adres;

                    // Warehouses are excluded by Id only.
                    if ( magazyn == null || magazyn.Id != mag.Id )
                    {
                        listaMagazynow.Add( mag );
                    }
                }
                dr.Close();
                dr.Dispose();

            }
            catch ( BrakZapytaniaException brakZa )
            {
                wynik = F_ustawDaneBledu( brakZa );
            }
            catch ( SqlException sqlE )
            {
                wynik = F_ustawDaneBledu( sqlE, zapyt );

            }
            finally
            {
                // The connection is closed and disposed even when the reader failed; a reader left
                // open by an exception is closed together with its connection.
                if ( con != null )
                {
                    con.Close();
                    con.Dispose();
                }
            }
            return listaMagazynow;
        }

        /// <summary>
        /// Reads the first row of the named query as the main warehouse, without address or sync
        /// date. It returns null when the query gives no rows or when a failed lookup or
        /// SqlException is caught; in that case the error is in wynik.
        /// </summary>
        private Magazyn ZwrocMagazynForesta( out Wynik wynik )
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BRAK_BLEDU;

            SqlConnection con = null;
            string zapyt = null;
            Magazyn mag = null;
            try
            {
                con = new SqlConnection( settings.ConnectionString );
                con.Open();
                zapyt = "MagazynGlowny";
                SqlCommand cmd = new SqlCommand( m_zapytaniaHandler.F_zwrocZapytanie( zapyt ).Tresc, con );
                SqlDataReader dr = cmd.ExecuteReader();
                // Only the first row is used; any further rows are ignored.
                if ( dr.Read() )
                {
                    mag = new Magazyn();
                    mag.Id = (int)dr["Id"];
                    mag.Symbol = dr["Symbol"].ToString();
                    mag.Nazwa = dr["Nazwa"].ToString();
                    mag.Opis = dr["Opis"].ToString();
                    mag.Glowny = (bool)dr["Glowny"];
                }

                dr.Close();
                dr.Dispose();
            }
            catch ( BrakZapytaniaException brakZa )
            {
                wynik = F_ustawDaneBledu( brakZa );
            }
            catch ( SqlException sqlE )
            {
                wynik = F_ustawDaneBledu( sqlE, zapyt );
            }
            finally
            {
                if ( con != null )
                {
                    con.Close();
                    con.Dispose();
                }
            }
            // Callers must handle null. ZwrocListeMagazynow treats it as meaning that no warehouse
            // is excluded.
            return mag;
        }
        #endregion Obsługa magazynów celem odpowiedniej synchronizacji  (dodawanie z listy do wysłania)
    }
}
