/*
 * Reads and writes synchronization schedule tasks and the global synchronization settings for
 * DbAPI, using named queries looked up through m_zapytaniaHandler. Saving a task updates its
 * schedule row and then rewrites its per-warehouse sync flags: the stored flags are cleared, and
 * one row is written per warehouse. Deleting a task runs the flag clearing before and after the
 * schedule delete. UzupelnijMagazyny overlays the stored flags on each loaded task's warehouse
 * list, and Synchronizacja_Parametry builds a SyncDefinicja from one settings row plus optional
 * name lookups. Every method that queries opens its own SqlConnection, closes it in finally, and
 * rethrows failures through TlumaczWyjatek with the query text or name.
 */
using Forest.Common;
using Forest.Common.DB;
using Forest.Obiekty;
using static Forest.Obiekty.Podmiot;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace SOSDataProvider
{
    public partial class DbAPI
    {
        #region Wspólnie

        #region Główny kod


        /// <summary>
        /// Writes an edited schedule task back in two steps. First it runs poprawharmonogram with
        /// the task's flags, schedule and requester. Then it rewrites the task's warehouse
        /// selection through WstawPoprawioneMagazyny, which opens its own connections, so the
        /// schedule row is already saved when that step starts.
        /// </summary>
        public void Synchronizacja_Zadanie_Modyfikuj(Forest.Synchronizacja.Wspolne.SyncHarmonogram zadanie)
        {
            // Zapytanie holds the query text so the catch block can hand it to TlumaczWyjatek; it
            // is still empty if the failure happens before the lookup.
            string Zapytanie = string.Empty;
            SqlConnection cn = null;
            try
            {
                cn = new SqlConnection(m_baza.ConnectionString);
                cn.Open();
                // F_zwrocZapytanie maps a query name to its text (Tresc) and its command type
                // (TypZapytania); the same name is looked up again on the next lines for the type.
                Zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("poprawharmonogram").Tresc;

                SqlCommand cmd = new SqlCommand(Zapytanie, cn);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie("poprawharmonogram").TypZapytania;
                cmd.Parameters.Add("@id", SqlDbType.Int).Value = zadanie.Id;
                cmd.Parameters.Add("@Aktywne", SqlDbType.Bit).Value = zadanie.Aktywny;
                cmd.Parameters.Add("@Cykliczny", SqlDbType.Bit).Value = zadanie.Cykliczny;
                cmd.Parameters.Add("@StatusOstatnio", SqlDbType.Int).Value = zadanie.StatusOstatnio;
                cmd.Parameters.Add("@Nazwa", SqlDbType.NVarChar, 50).Value = zadanie.Nazwa;
                // Schedule parameters are added only for cyclic tasks; a non-cyclic task sends
                // none of @RazDziennie through @OstatnioCyklData.
                if (zadanie.Cykliczny == true)
                {
                    cmd.Parameters.Add("@RazDziennie", SqlDbType.Bit).Value = zadanie.Cykl.RazDziennie;
                    // The TimeSpan values go through TimeSpan2DateTime because these parameters
                    // are typed DateTime.
                    cmd.Parameters.Add("@Godzina", SqlDbType.DateTime).Value = TimeSpan2DateTime(zadanie.Cykl.Godzina);
                    cmd.Parameters.Add("@GodzinaDo", SqlDbType.DateTime).Value = TimeSpan2DateTime(zadanie.Cykl.GodzinaDo);
                    cmd.Parameters.Add("@Interwal", SqlDbType.DateTime).Value = TimeSpan2DateTime(zadanie.Cykl.Interwal);
                    // Packs the chosen weekdays into a bit mask, from Monday = 1 up to Sunday =
                    // 64. For example, Monday, Wednesday and Friday give 1 + 4 + 16 = 21, and an
                    // empty list gives 0. Each day is tested with Contains, so a repeated day
                    // still counts once.
                    int Dni = 0;
                    var DniTygodnia = zadanie.Cykl.DniTygodnia;
                    if (DniTygodnia.Contains(DayOfWeek.Monday)) Dni += 1;
                    if (DniTygodnia.Contains(DayOfWeek.Tuesday)) Dni += 2;
                    if (DniTygodnia.Contains(DayOfWeek.Wednesday)) Dni += 4;
                    if (DniTygodnia.Contains(DayOfWeek.Thursday)) Dni += 8;
                    if (DniTygodnia.Contains(DayOfWeek.Friday)) Dni += 16;
                    if (DniTygodnia.Contains(DayOfWeek.Saturday)) Dni += 32;
                    if (DniTygodnia.Contains(DayOfWeek.Sunday)) Dni += 64;
                    cmd.Parameters.Add("@DniTygodnia", SqlDbType.Int).Value = Dni;
                    cmd.Parameters.Add("@DataPoczatek", SqlDbType.DateTime).Value = zadanie.Cykl.PoczatekCyklu;
                    cmd.Parameters.Add("@OstatnioCyklData", SqlDbType.DateTime).Value = zadanie.Cykl.OstatnioCyklData;
                }
                cmd.Parameters.Add("@OstatnioData", SqlDbType.DateTime).Value = zadanie.OstatnioData;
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
                // @Waluty is always sent as 0, whatever the task holds.
                cmd.Parameters.Add("@Waluty", SqlDbType.Bit).Value = 0;
                cmd.Parameters.Add("@Zwroty", SqlDbType.Bit).Value = zadanie.Zwroty;
                cmd.Parameters.Add("@StanyMagazynoweZewn", SqlDbType.Bit).Value = zadanie.StanyMagazynowe;
                cmd.Parameters.Add("@Inwentaryzacja", SqlDbType.Bit).Value = zadanie.Inwentaryzacja;
                cmd.Parameters.Add("@Przesort", SqlDbType.Bit).Value = zadanie.Przesort;
                cmd.Parameters.Add("@DanePodmiotu", SqlDbType.Bit).Value = zadanie.DanePodmiotu;
                cmd.Parameters.Add("@DokumentyKasowe", SqlDbType.Bit).Value = zadanie.EksportujDokumentyKasowe;
                // zadanie.Zlecajacy must be set, because its Id is read without a null check.
                cmd.Parameters.Add("@Zlecajacy", SqlDbType.Int).Value = zadanie.Zlecajacy.Id;
                // A null or empty password is stored as an empty string; any other value is stored
                // only after passing through SzyfratorRSA.F_zakodujCiag.
                cmd.Parameters.Add("@ZlecajacyHaslo", SqlDbType.NVarChar).Value = String.IsNullOrEmpty(zadanie.ZlecajacyHaslo) ? string.Empty : Forest.Common.SzyfratorRSA.F_zakodujCiag(zadanie.ZlecajacyHaslo);
                cmd.Parameters.Add("@StanyTowarow", SqlDbType.Bit).Value = zadanie.InneStanyMagazynowe;

                cmd.ExecuteNonQuery();

                // Rewrites the stored per-warehouse flags from KontenerMagazynow only after the
                // row update has succeeded; an exception from the update skips this step.
                WstawPoprawioneMagazyny(zadanie.Id, zadanie.KontenerMagazynow);
            }
            catch (Exception ex)
            {
                // An exception already translated by the warehouse helpers is caught here too and
                // passed through TlumaczWyjatek again, this time with this method's query text.
                throw TlumaczWyjatek("Błąd", ex, Zapytanie);
            }
            finally
            {
                // Runs on both success and failure, so the connection is released either way.
                if (cn != null) cn.Close();
            }
        }

        /// <summary>
        /// Deletes a schedule task by its id. It runs UsunSynchroMagazynow for the task, then
        /// usunharmonogram, then UsunSynchroMagazynow once more, each on its own connection.
        /// </summary>
        public void Synchronizacja_Zadanie_Usun(int zadanieId)
        {
            // This first clearing runs outside the try block. If it fails, the exception arrives
            // already translated by WyczyscSynchroMagazynow, and the schedule delete never runs.
            WyczyscSynchroMagazynow(zadanieId);

            string Zapytanie = string.Empty;
            SqlConnection cn = null;
            try
            {
                cn = new SqlConnection(m_baza.ConnectionString);
                cn.Open();
                Zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("usunharmonogram").Tresc;
                SqlCommand cmd = new SqlCommand(Zapytanie, cn) { CommandType = m_zapytaniaHandler.F_zwrocZapytanie("usunharmonogram").TypZapytania };
                cmd.Parameters.Add("@id", SqlDbType.Int).Value = zadanieId;
                cmd.ExecuteNonQuery();
                // The connection is closed before the second clearing, which opens a connection of
                // its own; the Close in finally then meets an already closed SqlConnection, which
                // does nothing.
                cn.Close();

                // Runs the flag clearing again after the schedule row has been deleted; a failure
                // here is caught below and translated a second time.
                WyczyscSynchroMagazynow(zadanieId);
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd", ex, Zapytanie);
            }
            finally
            {
                if (cn != null) cn.Close();
            }
        }

        /// <summary>
        /// Returns the input tasks with KontenerMagazynow filled in, each warehouse's Synchro taken
        /// from the stored WybierzSynchroMagazynow rows. Each task gets one connection and one
        /// query. An exception for any task stops the loop, so nothing is returned. The task
        /// objects themselves are modified and kept in input order.
        /// </summary>
        private List<Forest.Synchronizacja.Wspolne.SyncHarmonogram> UzupelnijMagazyny(List<Forest.Synchronizacja.Wspolne.SyncHarmonogram> zadania)
        {
            var listaZadan = new List<Forest.Synchronizacja.Wspolne.SyncHarmonogram>();
            foreach (var zadanie in zadania)
            {
                // Starts from the warehouse list returned by ZwrocListeMagazynow(false); the
                // stored flags are laid over it below.
                zadanie.KontenerMagazynow = ZwrocListeMagazynow(false);

                string Zapytanie = string.Empty;
                SqlConnection cn = null;
                try
                {
                    List<Tuple<int, bool>> wybraneMagazyny = new List<Tuple<int, bool>>();
                    cn = new SqlConnection(m_baza.ConnectionString);
                    cn.Open();

                    // Here Zapytanie holds the query name rather than its text, so on failure
                    // TlumaczWyjatek receives the name.
                    Zapytanie = "WybierzSynchroMagazynow";
                    var cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(Zapytanie).Tresc, cn) { CommandType = m_zapytaniaHandler.F_zwrocZapytanie(Zapytanie).TypZapytania };
                    cmd.Parameters.AddWithValue("@idSynchro", SqlDbType.Int).Value = zadanie.Id;
                    var reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        // Each row pairs a warehouse id (syn_Magazyn) with its stored flag
                        // (syn_CzySynchro); the direct casts throw if either column is NULL.
                        var magazyn = new Tuple<int, bool>((int)reader["syn_Magazyn"], (bool)reader["syn_CzySynchro"]);
                        wybraneMagazyny.Add(magazyn);
                    }
                    // The reader is closed before the finally block closes the connection.
                    reader.Close();
                    reader.Dispose();

                    if (wybraneMagazyny != null)
                    {
                        var nowyKontenerMagazynow = new List<Magazyn>();
                        // Sets each warehouse's flag from the stored row with the same id, keeping
                        // the list order. For example, with warehouses 1, 2 and 3 and stored rows
                        // (2, true) and (3, false), warehouse 2 gets true, warehouse 3 gets false,
                        // and warehouse 1 keeps the Synchro it came with. If two rows share an id,
                        // the first one wins because of the break.
                        foreach (var magazyn in zadanie.KontenerMagazynow)
                        {
                            foreach (var wybMag in wybraneMagazyny)
                            {
                                if (magazyn.Id == wybMag.Item1)
                                {
                                    magazyn.Synchro = wybMag.Item2;
                                    break;
                                }
                            }
                            nowyKontenerMagazynow.Add(magazyn);
                        }
                        zadanie.KontenerMagazynow = nowyKontenerMagazynow;
                    }
                    else
                    {
                        var magazyny = ZwrocListeMagazynow(false);
                        foreach (var magazyn in magazyny)
                        {
                            magazyn.Synchro = false;
                        }
                        WstawSynchronizowaneMagazyny(zadanie.Id, magazyny);
                    }
                    // A task joins the result only after its warehouse list has been filled.
                    listaZadan.Add(zadanie);
                }
                catch (Exception ex)
                {
                    throw TlumaczWyjatek("Błąd", ex, Zapytanie);
                }
                finally
                {
                    if (cn != null) cn.Close();
                }
            }
            return listaZadan;
        }

        /// <summary>
        /// Writes one UstawMagazyny call per warehouse for task idSynchro, passing that warehouse's
        /// Synchro flag, all on one connection. An empty list opens the connection and runs
        /// nothing. A failure partway through leaves the earlier rows already written.
        /// </summary>
        private void WstawSynchronizowaneMagazyny(int idSynchro, List<Magazyn> magazyny)
        {
            string Zapytanie = string.Empty;
            SqlConnection cn = null;
            try
            {
                cn = new SqlConnection(m_baza.ConnectionString);
                cn.Open();

                foreach (var magazyn in magazyny)
                {
                    // Zapytanie is set to the query name inside the loop so the catch block can
                    // report which query failed.
                    Zapytanie = "UstawMagazyny";
                    var cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(Zapytanie).Tresc, cn) { CommandType = m_zapytaniaHandler.F_zwrocZapytanie(Zapytanie).TypZapytania };
                    cmd.Parameters.AddWithValue("@Synchro", SqlDbType.Bit).Value = magazyn.Synchro;
                    cmd.Parameters.AddWithValue("@idMag", SqlDbType.Int).Value = magazyn.Id;
                    cmd.Parameters.AddWithValue("@idSyn", SqlDbType.Int).Value = idSynchro;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd", ex, Zapytanie);
            }
            finally
            {
                if (cn != null) cn.Close();
            }
        }

        /// <summary>
        /// The order matters here: the clearing query for the task runs first, and then one row per
        /// warehouse in magazyny is written. Each of the two calls uses its own connection.
        /// </summary>
        private void WstawPoprawioneMagazyny(int idSynchro, List<Magazyn> magazyny)
        {
            WyczyscSynchroMagazynow(idSynchro);
            WstawSynchronizowaneMagazyny(idSynchro, magazyny);
        }

        /// <summary>
        /// Runs UsunSynchroMagazynow with the task id on its own connection. It is used before
        /// rewriting the flags and on both sides of a task delete.
        /// </summary>
        private void WyczyscSynchroMagazynow(int zadanieId)
        {
            string Zapytanie = string.Empty;
            SqlConnection cn = null;
            try
            {
                cn = new SqlConnection(m_baza.ConnectionString);
                cn.Open();
                Zapytanie = "UsunSynchroMagazynow";
                var cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(Zapytanie).Tresc, cn) { CommandType = m_zapytaniaHandler.F_zwrocZapytanie(Zapytanie).TypZapytania };
                cmd.Parameters.AddWithValue("@idSyn", SqlDbType.Int).Value = zadanieId;
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd", ex, Zapytanie);
            }
            finally
            {
                if (cn != null) cn.Close();
            }
        }

        /// <summary>
        /// Builds the global SyncDefinicja from the single row returned by
        /// ustawieniasynchronizacji. Then, depending on the product and contractor modes, it loads
        /// the names of the selected features or groups through zwrocnazwyzid on the same
        /// connection.
        /// </summary>
        public Forest.Synchronizacja.Wspolne.SyncDefinicja Synchronizacja_Parametry()
        {
            SqlConnection cn = null;
            string Zapytanie = null;
            try
            {
                cn = new SqlConnection(m_baza.ConnectionString);
                cn.Open();
                Zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("ustawieniasynchronizacji").Tresc;
                SqlCommand cmd = new SqlCommand(Zapytanie, cn);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie("ustawieniasynchronizacji").TypZapytania;
                SqlDataReader r = cmd.ExecuteReader();
                // The result of Read is not checked. If there is no row, the first column access
                // throws, and the error is reported through TlumaczWyjatek.
                r.Read();

                Forest.Synchronizacja.Wspolne.SyncDefinicja definicja = new Forest.Synchronizacja.Wspolne.SyncDefinicja();
                // Non-nullable columns are read with direct casts, which throw on NULL, and enum
                // settings are cast straight from the stored column value.
                definicja.WylacznoscMagazynu = (bool)r["WylacznoscMagazynu"];
                definicja.Przyjecia.AutomatyczneZatwierdzanieDokumentow = (Forest.Synchronizacja.Wspolne.SyncDefinicja.UstawieniaPrzyjec.AutomatyczneZatwierdzanie)r["AutomatyczneDokumenty"];

                definicja.Cenniki.CennikiPromocyjne = (bool)r["Promocje"];
                var cennik = GetString(r["CennikNazwa"]);
                // The main price level is built only when GetString gives a non-null price-list
                // name; otherwise PoziomGlowny is set to null.
                if (cennik == null) definicja.Cenniki.PoziomGlowny = null;
                else
                {
                    definicja.Cenniki.PoziomGlowny = new PoziomCen();
                    definicja.Cenniki.PoziomGlowny.NazwaCennika = cennik;
                    definicja.Cenniki.PoziomGlowny.NazwaGT = GetString(r["Cennik"]);
                    definicja.Cenniki.PoziomGlowny.Waluta = GetString(r["Waluta"]);
                }

                definicja.Towary.Tryb = (Forest.Synchronizacja.Wspolne.SyncDefinicja.UstawieniaTowarow.UstawieniaSyncTowarowEnum)r["TypZestawuTowaru"];
                definicja.Towary.Zestaw = GetString(r["TowarZestaw"]);
                definicja.Towary.Zdjecia = (bool)r["TowarZdjecia"];
                // The raw id lists for products and contractors are kept as strings so they can
                // feed @idy in the follow-up queries after this reader is closed.
                var towarParam = r["TowarParam"].ToString();

                definicja.Kontrahenci.Tryb = (Forest.Synchronizacja.Wspolne.SyncDefinicja.UstawieniaKontrahentow.UstawieniaSyncKontrahentowEnum)r["TypZestawuPodmiotu"];
                definicja.Kontrahenci.Zestaw = GetString(r["PodmiotZestaw"]);
                var podmiotParam = r["PodmiotParam"].ToString();

                definicja.Przyjecia.PZa = (bool)r["PrzyjeciaPZa"];
                definicja.Przyjecia.WZa = (bool)r["PrzyjeciaWZa"];
                // .Date drops the time part and keeps only the day.
                definicja.Przyjecia.PWRWWZaWystawionePo = ((DateTime)r["PWRWWZaWystawionePo"]).Date;
                definicja.Przyjecia.PZv = (bool)r["PrzyjeciaPZv"];
                definicja.Przyjecia.PZ = (bool)r["PrzyjeciaPZ"];
                definicja.Przyjecia.ImportKorektPrzyjeciaZewnetrznego = (Forest.Synchronizacja.Wspolne.SyncDefinicja.UstawieniaPrzyjec.ImportKorektPZ)r["ImportKPZ"];
                definicja.Przyjecia.PW = (bool)r["PrzyjeciaPW"];
                definicja.Przyjecia.RW = (bool)r["PrzyjeciaRW"];
                definicja.Przyjecia.MM = (bool)r["PrzyjeciaMM"];

                // Nullable id pattern: DBNull becomes null and the matching object is set to null;
                // otherwise a new object is built with that id and its name.
                var cenaId = r["PrzyjecieCenaId"] != DBNull.Value ? (int?)r["PrzyjecieCenaId"] : null;
                if (cenaId != null)
                {
                    definicja.Przyjecia.CenaPZ = new CenaZakupu();
                    definicja.Przyjecia.CenaPZ.Id = cenaId.Value;
                    definicja.Przyjecia.CenaPZ.Nazwa = GetString(r["PrzyjecieCenaNazwa"]);
                }
                else definicja.Przyjecia.CenaPZ = null;

                cenaId = r["InwentCenaId"] != DBNull.Value ? (int?)r["InwentCenaId"] : null;
                if (cenaId != null)
                {
                    definicja.InwentaryzacjaCena = new CenaZakupu();
                    definicja.InwentaryzacjaCena.Id = cenaId.Value;
                    definicja.InwentaryzacjaCena.Nazwa = GetString(r["InwentCenaNazwa"]);
                }
                else definicja.InwentaryzacjaCena = null;

                definicja.EksportSprzedazy = new Forest.Synchronizacja.Wspolne.SyncDefinicja.UstawieniaSprzedazy();
                definicja.EksportSprzedazy.GrupujParagony = (bool)r["GrupujParagony"];
                definicja.EksportSprzedazy.OpcjeGrupowania = (Forest.Synchronizacja.Wspolne.SyncDefinicja.UstawieniaSprzedazy.OpcjeGrupowaniaParagonow)r["GrupowanieOpcje"];
                definicja.EksportSprzedazy.FakturaDetaliczna = (Forest.Synchronizacja.Wspolne.SyncDefinicja.UstawieniaSprzedazy.FakturaDetalicznaEnum)r["FakturyDetaliczne"];
                definicja.EksportSprzedazy.KredytKupieckiTermin = (Forest.Synchronizacja.Wspolne.SyncDefinicja.UstawieniaSprzedazy.KredytKupieckiEnum)r["KredytKupieckiTermin"];
                int? platFormaId = null;
                // For the Inny term, the payment-form id is read and KredytKupieckiDni is left
                // alone; for any other term, only the day count is read. With Inny and a NULL id,
                // KredytKupieckiForma is not assigned here.
                if (definicja.EksportSprzedazy.KredytKupieckiTermin == Forest.Synchronizacja.Wspolne.SyncDefinicja.UstawieniaSprzedazy.KredytKupieckiEnum.Inny)
                {
                    var Id = r["KredytKupiecki"] != DBNull.Value ? (int?)r["KredytKupiecki"] : null;
                    platFormaId = Id;
                    if (platFormaId != null)
                    {
                        definicja.EksportSprzedazy.KredytKupieckiForma = new FormaPlatnosciZewn();
                        definicja.EksportSprzedazy.KredytKupieckiForma.Id = platFormaId.Value;
                    }
                }
                else
                {
                    definicja.EksportSprzedazy.KredytKupieckiDni = (int)r["KredytKupieckiDni"];
                }
                // Unlike the price fields, the card and BON centers are assigned only when an id
                // is present. A NULL leaves whatever the new UstawieniaSprzedazy object already
                // held.
                platFormaId = r["PlatKartaCentrumAutId"] != DBNull.Value ? (int?)r["PlatKartaCentrumAutId"] : null;
                if (platFormaId != null)
                {
                    definicja.EksportSprzedazy.CentrumAutoryzacjiKarta = new FormaPlatnosciZewn();
                    definicja.EksportSprzedazy.CentrumAutoryzacjiKarta.Id = platFormaId.Value;
                }

                definicja.EksportSprzedazy.Bon = (Forest.Synchronizacja.Wspolne.SyncDefinicja.UstawieniaSprzedazy.EksportSprzedazyBONEnum)r["Bon"];
                platFormaId = r["PlatBonCentrumAutId"] != DBNull.Value ? (int?)r["PlatBonCentrumAutId"] : null;
                if (platFormaId != null)
                {
                    definicja.EksportSprzedazy.CentrumRatalneBON = new FormaPlatnosciZewn();
                    definicja.EksportSprzedazy.CentrumRatalneBON.Id = platFormaId.Value;
                }

                cenaId = r["PWCenaId"] != DBNull.Value ? (int?)r["PWCenaId"] : null;
                if (cenaId != null)
                {
                    definicja.EksportSprzedazy.CenaPW = new CenaZakupu();
                    definicja.EksportSprzedazy.CenaPW.Id = cenaId.Value;
                    // The name is read with ToString, so a NULL name becomes an empty string
                    // rather than throwing.
                    definicja.EksportSprzedazy.CenaPW.Nazwa = r["PWCenaNazwa"].ToString();
                }
                else definicja.EksportSprzedazy.CenaPW = null;

                var magId = r["MagazynId"] != DBNull.Value ? (int?)r["MagazynId"] : null;
                if (magId != null)
                {
                    definicja.Magazyn = new Magazyn();
                    definicja.Magazyn.Id = magId.Value;
                    definicja.Magazyn.Nazwa = r["MagazynNazwa"].ToString();
                    definicja.Magazyn.Symbol = r["MagazynSymbol"].ToString();
                }
                else definicja.Magazyn = null;
                // UstawStaryMagazyn receives the warehouse that was just read, which may be null.
                definicja.UstawStaryMagazyn(definicja.Magazyn);

                definicja.UsuwajRaportyCzas = (Forest.Synchronizacja.Wspolne.SyncDefinicja.UsuwajCzasEnum)r["UsuwanieRaportow"];
                definicja.DokumentyKasowe.EksportRozliczenKasowych = (bool)r["EksportRozliczen"];
                definicja.DokumentyKasowe.DataPoczatkowaDokumentyKasowe = ((DateTime)r["EksportKPKWWystPo"]).Date;

                // The reader must be closed before this connection runs the follow-up queries,
                // because a SqlConnection allows only one open reader unless MARS is enabled.
                r.Close();
                r.Dispose();

                //Wyciągnięcie zestawów cech i grup
                if (definicja.Towary.Tryb == Forest.Synchronizacja.Wspolne.SyncDefinicja.UstawieniaTowarow.UstawieniaSyncTowarowEnum.Cechy)
                {
                    // In the Cechy product mode, zwrocnazwyzid resolves the id list in towarParam
                    // to feature ids and names. The Grupy branch does the same for groups, and any
                    // other mode leaves both lists untouched.
                    Zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("zwrocnazwyzid").Tresc;
                    SqlCommand cmd2 = new SqlCommand(Zapytanie, cn);
                    cmd2.CommandType = m_zapytaniaHandler.F_zwrocZapytanie("zwrocnazwyzid").TypZapytania;
                    cmd2.Parameters.Add("@typobiektu", SqlDbType.Int).Value = (int)DlaObiektu.Towar;
                    cmd2.Parameters.Add("@typZestawu", SqlDbType.Int).Value = (int)TypZestawuProwizji.CechyTowaru;
                    cmd2.Parameters.Add("@idy", SqlDbType.NVarChar).Value = towarParam;
                    r = cmd2.ExecuteReader();
                    var cechy = new List<CechaTowaru>();
                    while (r.Read())
                    {
                        var cecha = new CechaTowaru();
                        cecha.Id = (int)r["Id"];
                        // Nazwa is cast directly, so a NULL name throws and the whole call fails.
                        cecha.Nazwa = (string)r["Nazwa"];
                        cechy.Add(cecha);
                    }
                    r.Close();
                    r.Dispose();
                    definicja.Towary.Cechy = cechy;
                }
                else if (definicja.Towary.Tryb == Forest.Synchronizacja.Wspolne.SyncDefinicja.UstawieniaTowarow.UstawieniaSyncTowarowEnum.Grupy)
                {
                    Zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("zwrocnazwyzid").Tresc;
                    SqlCommand cmd2 = new SqlCommand(Zapytanie, cn);
                    cmd2.CommandType = m_zapytaniaHandler.F_zwrocZapytanie("zwrocnazwyzid").TypZapytania;
                    cmd2.Parameters.Add("@typobiektu", SqlDbType.Int).Value = (int)DlaObiektu.Towar;
                    cmd2.Parameters.Add("@typZestawu", SqlDbType.Int).Value = (int)TypZestawuProwizji.GrupaTowarowa;
                    cmd2.Parameters.Add("@idy", SqlDbType.NVarChar).Value = towarParam;
                    r = cmd2.ExecuteReader();
                    var grupy = new List<GrupaTowaru>();
                    while (r.Read())
                    {
                        var grupa = new GrupaTowaru();
                        grupa.Id = (int)r["Id"];
                        grupa.Nazwa = (string)r["Nazwa"];
                        grupy.Add(grupa);
                    }
                    r.Close();
                    r.Dispose();
                    definicja.Towary.Grupy = grupy;
                }

                // Runs the same lookup for contractors, using podmiotParam and
                // DlaObiektu.Kontrahent. It is independent of the product block, so both lookups
                // can run in one call.
                if (definicja.Kontrahenci.Tryb == Forest.Synchronizacja.Wspolne.SyncDefinicja.UstawieniaKontrahentow.UstawieniaSyncKontrahentowEnum.Cechy)
                {
                    Zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("zwrocnazwyzid").Tresc;
                    SqlCommand cmd2 = new SqlCommand(Zapytanie, cn);
                    cmd2.CommandType = m_zapytaniaHandler.F_zwrocZapytanie("zwrocnazwyzid").TypZapytania;
                    cmd2.Parameters.Add("@typobiektu", SqlDbType.Int).Value = (int)DlaObiektu.Kontrahent;
                    cmd2.Parameters.Add("@typZestawu", SqlDbType.Int).Value = (int)TypZestawuProwizji.CechyTowaru;
                    cmd2.Parameters.Add("@idy", SqlDbType.NVarChar).Value = podmiotParam;
                    r = cmd2.ExecuteReader();
                    var cechy = new List<CechaKontrahenta>();
                    while (r.Read())
                    {
                        var cecha = new CechaKontrahenta();
                        cecha.Id = (int)r["Id"];
                        cecha.Nazwa = (string)r["Nazwa"];
                        cechy.Add(cecha);
                    }
                    r.Close();
                    r.Dispose();
                    definicja.Kontrahenci.Cechy = cechy;
                }
                else if (definicja.Kontrahenci.Tryb == Forest.Synchronizacja.Wspolne.SyncDefinicja.UstawieniaKontrahentow.UstawieniaSyncKontrahentowEnum.Grupy)
                {
                    Zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("zwrocnazwyzid").Tresc;
                    SqlCommand cmd2 = new SqlCommand(Zapytanie, cn);
                    cmd2.CommandType = m_zapytaniaHandler.F_zwrocZapytanie("zwrocnazwyzid").TypZapytania;
                    cmd2.Parameters.Add("@typobiektu", SqlDbType.Int).Value = (int)DlaObiektu.Kontrahent;
                    cmd2.Parameters.Add("@typZestawu", SqlDbType.Int).Value = (int)TypZestawuProwizji.GrupaTowarowa;
                    cmd2.Parameters.Add("@idy", SqlDbType.NVarChar).Value = podmiotParam;
                    r = cmd2.ExecuteReader();
                    var grupy = new List<GrupaKontrahenta>();
                    while (r.Read())
                    {
                        var grupa = new GrupaKontrahenta();
                        grupa.Id = (int)r["Id"];
                        grupa.Nazwa = (string)r["Nazwa"];
                        grupy.Add(grupa);
                    }
                    r.Close();
                    r.Dispose();
                    definicja.Kontrahenci.Grupy = grupy;
                }
                // The return happens inside try, so the finally block still closes and disposes
                // the connection.
                return definicja;
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd", ex, Zapytanie);
            }
            finally
            {
                // Unlike the other methods here, this one also disposes the connection after
                // closing it.
                if (cn != null)
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }
        #endregion


        #endregion
    }

}
