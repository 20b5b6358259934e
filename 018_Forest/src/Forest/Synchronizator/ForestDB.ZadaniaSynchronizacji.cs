/*
 * Reads, adds, modifies and deletes synchronization schedules (SyncHarmonogram) in SQL Server, and
 * reads one scalar setting used for automatic PW numbers. Each method opens its own connection,
 * gets its SQL text and command type by name from m_zapytaniaHandler, and reports errors through
 * the Wynik out parameter. BrakZapytaniaException and SqlException become a filled Wynik plus a
 * fallback return value. Failures of the warehouse helpers are logged to both log and Log and then
 * thrown as a plain Exception. Those helpers are called before or after the schedule command, in
 * the order each operation needs. Weekdays travel to and from the database as a bitmask in which
 * Monday is 1, Tuesday 2 and so on up to Sunday 64.
 */
using System.Collections.Generic;
using System.Linq;

using log4net;

using Forest.Obiekty;
using Forest.Common;
using Forest.Synchronizacja.Wspolne;
using System.Drawing.Printing;
using Forest.Common.DB;

using System;
using System.Data;
using System.Data.SqlClient;
using System.Net.Mail;

namespace Forest.Synchronizator
{
    public partial class ForestDB
    {
        #region Synchronizacja_Zadanie

        /// <summary>
        /// Zwraca listę wszystkich zadań synchronizacyjnych
        /// </summary>
        public List<SyncHarmonogram> Synchronizacja_Zadanie_ZwrocListe(out Wynik wynik)
        {
            // The warehouse dictionary is loaded before the connection opens, because its values
            // may be copied into any schedule that has InneStanyMagazynowe set. A failure here is
            // thrown as an exception instead of being returned in wynik.
            Dictionary<int, Magazyn> slownikMagazynow = new Dictionary<int, Magazyn>();
            slownikMagazynow = F_pobierzDaneMagazynow(out wynik);
            if (wynik.RodzajBledu != Wynik.TypBledu.BRAK)
            {
                string logInfo = string.Format("Błąd przy pobieraniu listy zadań: {0}", wynik.PelnyOpis);
                log.Error(logInfo);
                Log.Dopisz(logInfo);
                throw new Exception(logInfo);
            }
            // The wynik that F_pobierzDaneMagazynow set is replaced with a fresh no-error result,
            // so later code starts from a clean state.
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BRAK;

            string zapytanie = string.Empty;

            SqlConnection con = null;
            try
            {
                con = new SqlConnection(settings.ConnectionString);
                con.Open();

                // Any BrakZapytaniaException from this point on goes to the catch below, which
                // returns an empty list.
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("harmonogramy").Tresc;

                // Unlike the other methods, this one takes no command type from the handler, so
                // the command keeps SqlCommand's default CommandType.Text.
                SqlCommand cmd = new SqlCommand(zapytanie, con);
                cmd.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                cmd.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                // The reader is closed explicitly after the loop. If an exception occurs first,
                // closing the connection in finally ends it.
                SqlDataReader r = cmd.ExecuteReader();

                wynik.ZapytanieSQL = zapytanie;
                List<SyncHarmonogram> zadania = new List<SyncHarmonogram>();

                while (r.Read())
                {
                    SyncHarmonogram zadanie = new SyncHarmonogram();

                    // Id is read first because rows whose Id is -1 are skipped entirely and never
                    // reach the returned list.
                    zadanie.Id = (int)r["Id"];
                    if (zadanie.Id != -1)
                    {
                        zadanie.Aktywny = (bool)r["Aktywne"];
                        zadanie.Cykliczny = (bool)r["Cykliczny"];

                        // A NULL status means the schedule has no recorded last status, so the
                        // nullable enum stays null. Otherwise the stored int is unboxed straight
                        // into SyncStatusEnum.
                        if (r["StatusOstatnio"] == DBNull.Value)
                            zadanie.StatusOstatnio = null;
                        else
                            zadanie.StatusOstatnio = (SyncStatusEnum)r["StatusOstatnio"];
                      
                        zadanie.Nazwa = (string)r["Nazwa"];
                        zadanie.OstatnioData = (r["Ostatnio"] != DBNull.Value) ? (DateTime?)r["Ostatnio"] : null;

                        // Cycle data is read only for cyclic schedules. For the others, Cykl is
                        // not assigned here, and the cycle columns are not read.
                        if (zadanie.Cykliczny)
                        {
                            zadanie.Cykl = new Cykl();

                            // The list is cleared so that only the days decoded from the bitmask
                            // remain, whatever the new Cykl already held.
                            zadanie.Cykl.DniTygodnia.Clear();
                            // Each set bit adds one day. For example, 21 (1+4+16) yields Monday,
                            // Wednesday and Friday, and 0 yields an empty list.
                            int dniInt = (int)r["DniTygodnia"]; ;
                            if ((dniInt & 1) == 1)
                            {
                                zadanie.Cykl.DniTygodnia.Add(DayOfWeek.Monday);
                            }
                            if ((dniInt & 2) == 2)
                            {
                                zadanie.Cykl.DniTygodnia.Add(DayOfWeek.Tuesday);
                            }
                            if ((dniInt & 4) == 4)
                            {
                                zadanie.Cykl.DniTygodnia.Add(DayOfWeek.Wednesday);
                            }
                            if ((dniInt & 8) == 8)
                            {
                                zadanie.Cykl.DniTygodnia.Add(DayOfWeek.Thursday);
                            }
                            if ((dniInt & 16) == 16)
                            {
                                zadanie.Cykl.DniTygodnia.Add(DayOfWeek.Friday);
                            }
                            if ((dniInt & 32) == 32)
                            {
                                zadanie.Cykl.DniTygodnia.Add(DayOfWeek.Saturday);
                            }
                            if ((dniInt & 64) == 64)
                            {
                                zadanie.Cykl.DniTygodnia.Add(DayOfWeek.Sunday);
                            }

                            // Start time, end time and interval are stored as DateTime columns,
                            // and only their time of day is kept. A stored 01:30:00 becomes a
                            // TimeSpan of 1 h 30 min, and the date part is dropped.
                            DateTime tempdate = (DateTime)r["Godzina"];
                            zadanie.Cykl.Godzina = new TimeSpan(tempdate.Hour, tempdate.Minute, tempdate.Second);

                            tempdate = (DateTime)r["GodzinaDo"];
                            zadanie.Cykl.GodzinaDo = new TimeSpan(tempdate.Hour, tempdate.Minute, tempdate.Second);
                            
                            tempdate = (DateTime)r["Interwal"];
                            zadanie.Cykl.Interwal = new TimeSpan(tempdate.Hour, tempdate.Minute, tempdate.Second);
                            
                            // OstatnioCykl may be NULL, which becomes a null DateTime.
                            // DataPoczatek and RazDziennie are cast directly, so they must not be
                            // NULL for cyclic rows.
                            zadanie.Cykl.OstatnioCyklData = (r["OstatnioCykl"] != DBNull.Value) ? (DateTime?)r["OstatnioCykl"] : null;
                            zadanie.Cykl.PoczatekCyklu = (DateTime)r["DataPoczatek"];
                            zadanie.Cykl.RazDziennie = (bool)r["RazDziennie"];
                        }
                        zadanie.Cenniki = (bool)r["Cenniki"];
                        zadanie.EksportujFaktury = (bool)r["Faktury"];
                        zadanie.EksportujFakturyDetaliczne = (bool)r["FakturyDetaliczne"];
                        zadanie.EksportujFakturyUproszczone = (bool)r["FakturyUproszczone"];

                        zadanie.EksportujZwroty = (bool)r["EksportZwrotow"];
                        zadanie.EksportujParagony = (bool)r["Paragony"];
                        // The column names do not match the property names. EksportujWZ is read
                        // from StanyMagazynowe, and StanyMagazynowe from
                        // StanyMagazynoweZewnetrzne. The write methods keep the same pairing.
                        zadanie.EksportujWZ = (bool)r["StanyMagazynowe"];
                        zadanie.Inwentaryzacja = (bool)r["Inwentaryzacja"];
                        zadanie.Przesort = (bool)r["Przesort"];
                        zadanie.Kontrahenci = (bool)r["Kontrahenci"];
                        zadanie.PrzyjeciaTowaru = (bool)r["Przyjecia"];
                        zadanie.Slowniki = (bool)r["Slowniki"];
                        zadanie.StanyMagazynowe = (bool)r["StanyMagazynoweZewnetrzne"];
                        zadanie.Towary = (bool)r["Towary"];
                        zadanie.Uzytkownicy = (bool)r["Uzytkownicy"];
                        zadanie.Zwroty = (bool)r["Zwroty"];
                        zadanie.DanePodmiotu = (bool)r["DanePodmiotu"];
                        zadanie.EksportujDokumentyKasowe = (bool)r["DokumentyKasowe"];

                        // The ordering user is rebuilt from columns returned with the schedule.
                        // NULL names and login become empty strings, and a NULL external id
                        // becomes null.
                        zadanie.Zlecajacy = new Uzytkownik();
                        zadanie.Zlecajacy.Id = (int)r["ZlecajacyId"];
                        zadanie.Zlecajacy.IdZewn = (r["ZlecajacyIdZewn"] != DBNull.Value) ? (int?)r["ZlecajacyIdZewn"] : null;
                        zadanie.Zlecajacy.Imie = r["ZlecajacyImie"] != DBNull.Value ? r["ZlecajacyImie"].ToString() : string.Empty;
                        zadanie.Zlecajacy.Nazwisko = r["ZlecajacyNazwisko"] != DBNull.Value ? r["ZlecajacyNazwisko"].ToString() : string.Empty;
                        zadanie.Zlecajacy.Identyfikator = r["ZlecajacyLogin"] != DBNull.Value ? r["ZlecajacyLogin"].ToString() : string.Empty;
                        
                        // When StanTowarow is set, the schedule gets every warehouse from the
                        // dictionary loaded at the start. Otherwise KontenerMagazynow is not
                        // assigned here.
                        zadanie.InneStanyMagazynowe = (bool)r["StanTowarow"];
                        if (zadanie.InneStanyMagazynowe)
                        {
                            zadanie.KontenerMagazynow = slownikMagazynow.Select(m => m.Value).ToList();
                        }

                        // A missing or empty stored password stays empty. Any other value is
                        // passed through SzyfratorRSA.F_rozkodujCiag, which reverses the
                        // F_zakodujCiag used when saving.
                        string haslo = (r["ZlecajacyHaslo"] != DBNull.Value) ? r["ZlecajacyHaslo"].ToString() : string.Empty;
                        if (string.IsNullOrEmpty(haslo))
                            zadanie.ZlecajacyHaslo = string.Empty;
                        else
                            zadanie.ZlecajacyHaslo = SzyfratorRSA.F_rozkodujCiag(haslo);

                        zadania.Add(zadanie);
                    }
                }
                r.Close();
                con.Close();

                // The connection is closed before UzupelnijMagazyny runs. Its return value and its
                // wynik become this method's result. Closing again in finally does nothing to an
                // already closed connection.
                return UzupelnijMagazyny(zadania, out wynik);
            }
            catch (BrakZapytaniaException ex)
            {
                // A failed query lookup returns an empty list rather than null, and wynik carries
                // the error.
                wynik = F_ustawDaneBledu(ex);
                return new List<SyncHarmonogram>();
            }
            catch (SqlException ex)
            {
                // For SQL errors, the query text is also passed so that it ends up in the error
                // data.
                wynik = F_ustawDaneBledu(ex, zapytanie);
                return new List<SyncHarmonogram>();
            }
            finally
            {
                if (con != null)
                    con.Close();
            }
        }

        /// <returns>ID nowego zadania</returns>
        public int Synchronizacja_Zadanie_Dodaj(SyncHarmonogram zadanie, out Wynik wynik)
        {
            // The result starts as no-error and is overwritten only by the warehouse lookup, the
            // warehouse insert or a caught exception.
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BRAK;

            string zapytanie = string.Empty;
            // When the caller supplies no warehouse list, one is fetched with
            // ZwrocListeMagazynow(false, ...) before any schedule is written. A failure there
            // throws, and nothing is inserted.
            if (zadanie.KontenerMagazynow == null)
            {
                zadanie.KontenerMagazynow = ZwrocListeMagazynow(false, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.BRAK)
                {
                    string logInfo = string.Format("Błąd przy zwracaniu synchronizowanych magazynów: {0}", wynik.PelnyOpis);
                    log.Error(logInfo);
                    Log.Dopisz(logInfo);
                    throw new Exception(logInfo);
                }
            }
            SqlConnection con = null;
            try
            {
                con = new SqlConnection(settings.ConnectionString);
                con.Open();
                                
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("dodajharmonogram").Tresc;

                SqlCommand cmd = new SqlCommand(zapytanie, con);
                // The command type comes from the same named query entry, looked up a second time,
                // so that entry decides between text and stored procedure.
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie("dodajharmonogram").TypZapytania;
                cmd.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                cmd.Parameters.Add("@Aktywne", SqlDbType.Bit).Value = zadanie.Aktywny;
                cmd.Parameters.Add("@Cykliczny", SqlDbType.Bit).Value = zadanie.Cykliczny;
                cmd.Parameters.Add("@Nazwa", SqlDbType.NVarChar, 50).Value = zadanie.Nazwa;

                // Cycle parameters are added only for cyclic schedules. For a non-cyclic one, the
                // command receives just the common parameters below.
                if (zadanie.Cykliczny)
                {
                    cmd.Parameters.Add("@RazDziennie", SqlDbType.Bit).Value = zadanie.Cykl.RazDziennie;
                    // TimeSpan2DateTime converts each time of day back into the DateTime form that
                    // the list method reads with Hour, Minute and Second.
                    cmd.Parameters.Add("@Godzina", SqlDbType.DateTime).Value = TimeSpan2DateTime(zadanie.Cykl.Godzina);
                    cmd.Parameters.Add("@GodzinaDo", SqlDbType.DateTime).Value = TimeSpan2DateTime(zadanie.Cykl.GodzinaDo);
                    cmd.Parameters.Add("@Interwal", SqlDbType.DateTime).Value = TimeSpan2DateTime(zadanie.Cykl.Interwal);

                    // The bitmask is built as the inverse of the decoding in the list method.
                    // Monday plus Sunday gives 1+64 = 65, and an empty list gives 0.
                    int dniInt = 0;
                    List<DayOfWeek> dniList = zadanie.Cykl.DniTygodnia;
                    if (dniList.Contains(DayOfWeek.Monday))
                    {
                        dniInt = dniInt + 1;
                    }
                    if (dniList.Contains(DayOfWeek.Tuesday))
                    {
                        dniInt = dniInt + 2;
                    }
                    if (dniList.Contains(DayOfWeek.Wednesday))
                    {
                        dniInt = dniInt + 4;
                    }
                    if (dniList.Contains(DayOfWeek.Thursday))
                    {
                        dniInt = dniInt + 8;
                    }
                    if (dniList.Contains(DayOfWeek.Friday))
                    {
                        dniInt = dniInt + 16;
                    }
                    if (dniList.Contains(DayOfWeek.Saturday))
                    {
                        dniInt = dniInt + 32;
                    }
                    if (dniList.Contains(DayOfWeek.Sunday))
                    {
                        dniInt = dniInt + 64;
                    }
                    cmd.Parameters.Add("@DniTygodnia", SqlDbType.Int).Value = dniInt;

                    cmd.Parameters.Add("@DataPoczatek", SqlDbType.DateTime).Value = zadanie.Cykl.PoczatekCyklu;
                    cmd.Parameters.Add("@OstatnioCyklData", SqlDbType.DateTime).Value = zadanie.Cykl.OstatnioCyklData;
                }
                // OstatnioData is sent for every schedule, cyclic or not.
                cmd.Parameters.Add("@OstatnioData", SqlDbType.DateTime).Value = zadanie.OstatnioData;
                cmd.Parameters.Add("@Paragony", SqlDbType.Bit).Value = zadanie.EksportujParagony;
                cmd.Parameters.Add("@Faktury", SqlDbType.Bit).Value = zadanie.EksportujFaktury;
                cmd.Parameters.Add("@FakturyUproszczone", SqlDbType.Bit).Value = zadanie.EksportujFakturyUproszczone;
                cmd.Parameters.Add("@FakturyDetaliczne", SqlDbType.Bit).Value = zadanie.EksportujFakturyDetaliczne;
                cmd.Parameters.Add("@EksportZwrotow", SqlDbType.Bit).Value = zadanie.EksportujZwroty;
                // This uses the same crossed mapping as the read side. EksportujWZ goes to
                // @StanyMagazynowe, and StanyMagazynowe goes to @StanyMagazynoweZewn.
                cmd.Parameters.Add("@StanyMagazynowe", SqlDbType.Bit).Value = zadanie.EksportujWZ;
                cmd.Parameters.Add("@Kontrahenci", SqlDbType.Bit).Value = zadanie.Kontrahenci;
                cmd.Parameters.Add("@Towary", SqlDbType.Bit).Value = zadanie.Towary;
                cmd.Parameters.Add("@Slowniki", SqlDbType.Bit).Value = zadanie.Slowniki;
                cmd.Parameters.Add("@Cenniki", SqlDbType.Bit).Value = zadanie.Cenniki;
                cmd.Parameters.Add("@Uzytkownicy", SqlDbType.Bit).Value = zadanie.Uzytkownicy;
                cmd.Parameters.Add("@Przyjecia", SqlDbType.Bit).Value = zadanie.PrzyjeciaTowaru;
                // @Waluty is always sent as 0, and no property of the schedule is read for it.
                cmd.Parameters.Add("@Waluty", SqlDbType.Bit).Value = 0;
                cmd.Parameters.Add("@Zwroty", SqlDbType.Bit).Value = zadanie.Zwroty;
                cmd.Parameters.Add("@StanyMagazynoweZewn", SqlDbType.Bit).Value = zadanie.StanyMagazynowe;
                cmd.Parameters.Add("@Inwentaryzacja", SqlDbType.Bit).Value = zadanie.Inwentaryzacja;
                cmd.Parameters.Add("@Przesort", SqlDbType.Bit).Value = zadanie.Przesort;

                cmd.Parameters.Add("@DanePodmiotu", SqlDbType.Bit).Value = zadanie.DanePodmiotu;
                cmd.Parameters.Add("@DokumentyKasowe", SqlDbType.Bit).Value = zadanie.EksportujDokumentyKasowe;

                cmd.Parameters.Add("@Zlecajacy", SqlDbType.Int).Value = zadanie.Zlecajacy.Id;
                // A non-empty password is encrypted before it is stored. Null or empty becomes an
                // empty string, which the list method reads back as an empty password.
                cmd.Parameters.Add("@ZlecajacyHaslo", SqlDbType.NVarChar).Value = (string.IsNullOrEmpty(zadanie.ZlecajacyHaslo)) ? string.Empty : SzyfratorRSA.F_zakodujCiag(zadanie.ZlecajacyHaslo);

                cmd.Parameters.Add("@StanyTowarow", SqlDbType.Bit).Value = zadanie.InneStanyMagazynowe;

                // The command returns the new schedule's id through this output parameter. Its
                // value is read after ExecuteNonQuery.
                cmd.Parameters.Add("@id", SqlDbType.Int).Direction = ParameterDirection.Output;
                cmd.ExecuteNonQuery();

                con.Close();

                // Output parameter values stay on the command after the connection is closed, so
                // the id can be read here.
                int zadanieId = (int)cmd.Parameters["@id"].Value;

                // Warehouse links are written only after the insert, because they need the new
                // schedule id.
                WstawSynchronizowaneMagazyny(zadanieId, zadanie.KontenerMagazynow, out wynik);

                // A warehouse insert failure is thrown as a plain Exception. It is not one of the
                // caught types, so it leaves the method instead of returning -1.
                if (wynik.RodzajBledu != Wynik.TypBledu.BRAK)
                {
                    string logInfo = string.Format("Błąd przy wstawianiu synchronizowanych magazynów: {0}", wynik.PelnyOpis);
                    log.Error(logInfo);
                    Log.Dopisz(logInfo);
                    throw new Exception(logInfo);
                }
                return zadanieId;
            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
                // -1 marks a failed insert. The list method also skips rows with this id.
                return -1;
            }
            catch (SqlException ex)
            {
               
                wynik = F_ustawDaneBledu(ex, zapytanie);
                return -1;
            }
            finally
            {
                if (con != null)
                    con.Close();
            }
        }

        public void Synchronizacja_Zadanie_Modyfikuj(SyncHarmonogram zadanie, out Wynik wynik)
        {
            // The no-error result set here is overwritten at once by WstawPoprawioneMagazyny
            // through the shared out parameter.
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BRAK;

            // Warehouse links are updated before the schedule row. If that update fails, the
            // method throws and the schedule is left unchanged.
            WstawPoprawioneMagazyny(zadanie.Id, zadanie.KontenerMagazynow, out wynik);

            if (wynik.RodzajBledu != Wynik.TypBledu.BRAK)
            {
                string logInfo = string.Format("Błąd przy wstawianiu poprawionych synchronizowanych magazynów: {0}", wynik.PelnyOpis);
                log.Error(logInfo);
                Log.Dopisz(logInfo);
                throw new Exception(logInfo);
            }

            string zapytanie = string.Empty;
            SqlConnection con = null;
            try
            {
                con = new SqlConnection(settings.ConnectionString);
                con.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("poprawharmonogram").Tresc;
                SqlCommand cmd = new SqlCommand(zapytanie, con);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie("poprawharmonogram").TypZapytania;
                cmd.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                // Here @id is an input that identifies the row to update. In the add method it is
                // an output.
                cmd.Parameters.Add("@id", SqlDbType.Int).Value = zadanie.Id;
                cmd.Parameters.Add("@Aktywne", SqlDbType.Bit).Value = zadanie.Aktywny;
                cmd.Parameters.Add("@Cykliczny", SqlDbType.Bit).Value = zadanie.Cykliczny;
                // Unlike the add method, the modify command also receives the last status.
                cmd.Parameters.Add("@StatusOstatnio", SqlDbType.Int).Value = zadanie.StatusOstatnio;
                cmd.Parameters.Add("@Nazwa", SqlDbType.NVarChar, 50).Value = zadanie.Nazwa;                

                // As in the add method, cycle parameters are sent only for cyclic schedules.
                if (zadanie.Cykliczny)
                {
                    cmd.Parameters.Add("@RazDziennie", SqlDbType.Bit).Value = zadanie.Cykl.RazDziennie;
                    cmd.Parameters.Add("@Godzina", SqlDbType.DateTime).Value = TimeSpan2DateTime(zadanie.Cykl.Godzina);
                    cmd.Parameters.Add("@GodzinaDo", SqlDbType.DateTime).Value = TimeSpan2DateTime(zadanie.Cykl.GodzinaDo);
                    cmd.Parameters.Add("@Interwal", SqlDbType.DateTime).Value = TimeSpan2DateTime(zadanie.Cykl.Interwal);

                    // The weekday bitmask uses the same encoding as in the add method, for example
                    // Tuesday plus Thursday gives 2+8 = 10.
                    int dniInt = 0;
                    List<DayOfWeek> dniList = zadanie.Cykl.DniTygodnia;
                    if (dniList.Contains(DayOfWeek.Monday))
                    {
                        dniInt = dniInt + 1;
                    }
                    if (dniList.Contains(DayOfWeek.Tuesday))
                    {
                        dniInt = dniInt + 2;
                    }
                    if (dniList.Contains(DayOfWeek.Wednesday))
                    {
                        dniInt = dniInt + 4;
                    }
                    if (dniList.Contains(DayOfWeek.Thursday))
                    {
                        dniInt = dniInt + 8;
                    }
                    if (dniList.Contains(DayOfWeek.Friday))
                    {
                        dniInt = dniInt + 16;
                    }
                    if (dniList.Contains(DayOfWeek.Saturday))
                    {
                        dniInt = dniInt + 32;
                    }
                    if (dniList.Contains(DayOfWeek.Sunday))
                    {
                        dniInt = dniInt + 64;
                    }
                    cmd.Parameters.Add("@DniTygodnia", SqlDbType.Int).Value = dniInt;

                    cmd.Parameters.Add("@DataPoczatek", SqlDbType.DateTime).Value = zadanie.Cykl.PoczatekCyklu;
                    cmd.Parameters.Add("@OstatnioCyklData", SqlDbType.DateTime).Value = zadanie.Cykl.OstatnioCyklData;
                }

                cmd.Parameters.Add("@Paragony", SqlDbType.Bit).Value = zadanie.EksportujParagony;
                cmd.Parameters.Add("@Faktury", SqlDbType.Bit).Value = zadanie.EksportujFaktury;
                cmd.Parameters.Add("@FakturyDetaliczne", SqlDbType.Bit).Value = zadanie.EksportujFakturyDetaliczne;
                cmd.Parameters.Add("@FakturyUproszczone", SqlDbType.Bit).Value = zadanie.EksportujFakturyUproszczone;
                cmd.Parameters.Add("@EksportZwrotow", SqlDbType.Bit).Value = zadanie.EksportujZwroty;
                cmd.Parameters.Add("@StanyMagazynowe", SqlDbType.Bit).Value = zadanie.EksportujWZ;
                cmd.Parameters.Add("@Kontrahenci", SqlDbType.Bit).Value = zadanie.Kontrahenci;
                cmd.Parameters.Add("@Towary", SqlDbType.Bit).Value = zadanie.Towary;
                cmd.Parameters.Add("@Slowniki", SqlDbType.Bit).Value = zadanie.Slowniki;
                cmd.Parameters.Add("@Cenniki", SqlDbType.Bit).Value = zadanie.Cenniki;
                cmd.Parameters.Add("@Uzytkownicy", SqlDbType.Bit).Value = zadanie.Uzytkownicy;
                cmd.Parameters.Add("@Przyjecia", SqlDbType.Bit).Value = zadanie.PrzyjeciaTowaru;
                cmd.Parameters.Add("@Waluty", SqlDbType.Bit).Value = 0;
                cmd.Parameters.Add("@Zwroty", SqlDbType.Bit).Value = zadanie.Zwroty;
                // This uses the same crossed mapping as the add method. EksportujWZ goes to
                // @StanyMagazynowe, and StanyMagazynowe goes to @StanyMagazynoweZewn.
                cmd.Parameters.Add("@StanyMagazynoweZewn", SqlDbType.Bit).Value = zadanie.StanyMagazynowe;
                cmd.Parameters.Add("@Inwentaryzacja", SqlDbType.Bit).Value = zadanie.Inwentaryzacja;
                cmd.Parameters.Add("@Przesort", SqlDbType.Bit).Value = zadanie.Przesort;

                cmd.Parameters.Add("@DanePodmiotu", SqlDbType.Bit).Value = zadanie.DanePodmiotu;
                cmd.Parameters.Add("@DokumentyKasowe", SqlDbType.Bit).Value = zadanie.EksportujDokumentyKasowe;

                cmd.Parameters.Add("@Zlecajacy", SqlDbType.Int).Value = zadanie.Zlecajacy.Id;
                cmd.Parameters.Add("@OstatnioData", SqlDbType.DateTime).Value = zadanie.OstatnioData;

                // The password follows the same rule as in the add method: encrypted if non-empty,
                // otherwise an empty string.
                cmd.Parameters.Add("@ZlecajacyHaslo", SqlDbType.NVarChar).Value = (string.IsNullOrEmpty(zadanie.ZlecajacyHaslo)) ? string.Empty : SzyfratorRSA.F_zakodujCiag(zadanie.ZlecajacyHaslo);

                cmd.Parameters.Add("@StanyTowarow", SqlDbType.Bit).Value = zadanie.InneStanyMagazynowe;

                cmd.ExecuteNonQuery();

                con.Close();

                // WstawPoprawioneMagazyny runs again after the schedule update. Its wynik becomes
                // the method's result, but an error here is not logged or thrown.
                WstawPoprawioneMagazyny(zadanie.Id, zadanie.KontenerMagazynow, out wynik);
            }
            catch (BrakZapytaniaException ex)
            {
                // Caught errors are reported only through wynik, because the method returns
                // nothing.
                wynik = F_ustawDaneBledu(ex);
            }
            catch (SqlException ex)
            {

                wynik = F_ustawDaneBledu(ex, zapytanie);
            }
            finally
            {
                if (con != null)
                    con.Close();
            }
        }

        public void Synchronizacja_Zadanie_Usun(int zadanieId, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BRAK;

            // Warehouse links are cleared before the schedule row is deleted. If clearing fails,
            // the method throws and the delete command never runs.
            WyczyscSynchroMagazynow(zadanieId, out wynik);

            if (wynik.RodzajBledu != Wynik.TypBledu.BRAK)
            {
                string logInfo = string.Format("Błąd przy czyszczeniu informacji na temat synchronizowanych magazynów: {0}", wynik.PelnyOpis);
                log.Error(logInfo);
                Log.Dopisz(logInfo);
                throw new Exception(logInfo);
            }

            string zapytanie = string.Empty;
            SqlConnection con = null;
            try
            {
                con = new SqlConnection(settings.ConnectionString);
                con.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("usunharmonogram").Tresc;
                SqlCommand cmd = new SqlCommand(zapytanie, con);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie("usunharmonogram").TypZapytania;
                cmd.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                // The schedule is identified only by its id. The caller learns about a failure
                // only through wynik, because the method returns nothing.
                cmd.Parameters.Add("@id", SqlDbType.Int).Value = zadanieId;
                cmd.ExecuteNonQuery();

                con.Close();
            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, zapytanie);
            }
            finally
            {
                if (con != null)
                    con.Close();
            }
        }

        /// <summary>
        /// Returns the single value of the rozpw query as a string. A NULL value gives an empty
        /// string, and no row makes ToString fail on null.
        /// </summary>
        public string Synchronizacja_ZwrocRozszerzeniePW()
        {
            SqlConnection con = null;

            try
            {
                con = new SqlConnection(settings.ConnectionString);
                con.Open();

                string zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("rozpw").Tresc;


                SqlCommand cmd = new SqlCommand(zapytanie, con);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie("rozpw").TypZapytania;
                cmd.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                // ExecuteScalar returns the first column of the first row, and any further rows or
                // columns are ignored.
                return cmd.ExecuteScalar().ToString();
            }
            catch (Exception ex)
            {
                // Every exception, including a failed query lookup, is rethrown as a new Exception
                // carrying only the original message. The original is not attached as an inner
                // exception.
                throw new Exception("Błąd przy pobieraniu rozszerzenia numeru PW automatycznego: " + ex.Message);
            }
            finally
            {
                // The connection is closed here on both the return path and the throw path.
                if (con != null)
                    con.Close();
            }
        }        
        #endregion

    }
}
