/*
 * Reads and writes configuration and scheduling data in SQL Server: text templates, numbering of
 * sales and warehouse documents, default user credentials, wizard and demo flags, a contractor's
 * code and card, fiscalization service options, and synchronization schedules. Most methods open
 * their own connection from m_baza.ConnectionString and fetch the query text and command type by
 * key from m_zapytaniaHandler.F_zwrocZapytanie. They bind parameters, execute, and close the
 * connection in finally. Failures are rethrown through TlumaczWyjatek together with the query key
 * or text. The only state passed between calls is the StaryNumer snapshot that
 * Numeracja_ZwrocListe records and Numeracja_Modyfikuj compares against, and the day-bitmask and
 * time encodings that the schedule insert and read paths must keep in step.
 */
using Forest.Obiekty;
using Forest.Synchronizacja.Wspolne;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using Forest.Common;
using Forest.Common.DB;

namespace SOSDataProvider
{
    public partial class DbAPI
    {
        public int DodajWzorzecTekstowy(WzorzecTekstowy wzorzec)
        {
            SqlConnection polaczenie = null;
            string zapytanie = null;
            try
            {
                // A new connection is opened for each call, so nothing is shared with other
                // methods, and this method does not take part in any caller's transaction.
                polaczenie = new SqlConnection(m_baza.ConnectionString);
                polaczenie.Open();
                zapytanie = "dodajwzorzectekstowy";
                // F_zwrocZapytanie is looked up twice with the same key, once for the SQL text and
                // once for the CommandType that tells ADO.NET how to run it.
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, polaczenie);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                cmd.Parameters.Add("@id", SqlDbType.Int).Direction = ParameterDirection.Output;
                cmd.Parameters.Add("@Nazwa", SqlDbType.NVarChar, 50).Value = wzorzec.Nazwa;
                cmd.Parameters.Add("@Typ", SqlDbType.Int).Value = wzorzec.Typ;
                cmd.Parameters.Add("@Domyslny", SqlDbType.Bit).Value = wzorzec.Domyslny;
                cmd.Parameters.Add("@LiczbaKopii", SqlDbType.Int).Value = wzorzec.LiczbaKopii;
                // AddWithValue infers the SQL type and size from the runtime value of Tresc
                // instead of fixing them as the other parameters do.
                cmd.Parameters.AddWithValue("@Tresc", wzorzec.Tresc);
                cmd.ExecuteNonQuery();
                return (int)cmd.Parameters["@id"].Value;
            }
            catch (Exception Blad)
            {
                // zapytanie is still null if the connection constructor or Open failed, so the
                // wrapped exception then carries no query key.
                throw TlumaczWyjatek("Błąd", Blad, zapytanie);
            }
            finally
            {
                // The null check covers the case where the SqlConnection constructor threw before
                // the variable was assigned.
                if (polaczenie != null)
                {
                    polaczenie.Close();
                }
            }
        }

        /// <summary>
        /// Deletes by key: only wzorzec.Id is sent, and every other property of the object is
        /// ignored.
        /// </summary>
        public void UsunWzorzecTekstowy(WzorzecTekstowy wzorzec)
        {
            SqlConnection polaczenie = null;
            string zapytanie = null;
            try
            {
                polaczenie = new SqlConnection(m_baza.ConnectionString);
                polaczenie.Open();
                zapytanie = "usunwzorzectekstowy";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, polaczenie);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                cmd.Parameters.Add("@Id", SqlDbType.Int).Value = wzorzec.Id;
                cmd.ExecuteNonQuery();
            }
            catch (Exception Blad)
            {
                throw TlumaczWyjatek("Błąd", Blad, zapytanie);
            }
            finally
            {
                if (polaczenie != null)
                {
                    polaczenie.Close();
                }
            }
        }

        #region Numeracja

        /// <summary>
        /// Builds one list from two result sets read in turn on the same connection: sales document
        /// numberings first, then warehouse ones. Each entry gets a StaryNumer snapshot and a
        /// Magazynowy flag, which Numeracja_Modyfikuj later uses to pick the update query and to
        /// decide whether to send a new number.
        /// </summary>
        public List<NumeracjaDokumentu> Numeracja_ZwrocListe()
        {
            string zapytanie = string.Empty;
            SqlConnection polaczenie = null;
            try
            {
                polaczenie = new SqlConnection(m_baza.ConnectionString);
                polaczenie.Open();
                zapytanie = "numeracjedoksprzedazy";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, polaczenie);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                SqlDataReader dr = cmd.ExecuteReader();
                List<NumeracjaDokumentu> lista = new List<NumeracjaDokumentu>();
                while (dr.Read())
                {
                    NumeracjaDokumentu numer = new NumeracjaDokumentu();
                    numer.TypDokumentu = (int)dr["Typ"];
                    // Sales rows of type 1 always get a null current number, even when the column
                    // has one. For example, Typ 1 with NowyNumer 57 gives null, Typ 2 with 57
                    // gives 57, and any DBNull gives null.
                    numer.NumerBiezacy = dr["NowyNumer"] != System.DBNull.Value && numer.TypDokumentu != 1 ? (int?)dr["NowyNumer"] : null;
                    // The snapshot lets Numeracja_Modyfikuj tell whether the user changed
                    // NumerBiezacy after loading.
                    numer.StaryNumer = numer.NumerBiezacy;
                    numer.Rozszerzenie = dr["Rozszerzenie"].ToString();
                    // Columns 4 and 5 are read by zero-based ordinal, so both queries must return
                    // the two bit flags in exactly those positions; a DBNull there makes
                    // GetBoolean throw.
                    numer.LamanePrzezMagazyn = dr.GetBoolean(4);
                    numer.LamanePrzezMiesiac = dr.GetBoolean(5);
                    numer.Magazynowy = false;
                    numer.NazwaTypuDokumentu = dr["Nazwa"].ToString();
                    lista.Add(numer);
                }
                // The first reader must be closed before the second command runs, because a
                // connection without multiple active result sets allows only one open reader.
                dr.Close();
                dr.Dispose();

                // Warehouse rows are read the same way, except that the type 1 rule does not apply
                // to them and Magazynowy is true.
                zapytanie = "numeracjedokmagazynowych";
                cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, polaczenie);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    NumeracjaDokumentu numer = new NumeracjaDokumentu();
                    numer.TypDokumentu = (int)dr["Typ"];
                    numer.Magazynowy = true;
                    numer.NazwaTypuDokumentu = dr["Nazwa"].ToString();
                    numer.NumerBiezacy = dr["NowyNumer"] != System.DBNull.Value ? (int?)dr["NowyNumer"] : null;
                    numer.Rozszerzenie = dr["Rozszerzenie"].ToString();
                    numer.LamanePrzezMagazyn = dr.GetBoolean(4);
                    numer.LamanePrzezMiesiac = dr.GetBoolean(5);
                    numer.StaryNumer = numer.NumerBiezacy;
                    lista.Add(numer);
                }
                dr.Close();
                dr.Dispose();
                return lista;
            }
            catch (Exception Blad)
            {
                throw TlumaczWyjatek("Błąd", Blad, zapytanie);
            }
            finally
            {
                if (polaczenie != null)
                {
                    polaczenie.Close();
                    polaczenie.Dispose();
                }
            }
        }

        /// <summary>
        /// Saves one numbering. Magazynowy selects the warehouse or the sales update query, and the
        /// document type and extension are always sent.
        /// </summary>
        public void Numeracja_Modyfikuj(NumeracjaDokumentu numer)
        {
            string zapytanie = string.Empty;
            SqlConnection polaczenie = null;
            try
            {
                polaczenie = new SqlConnection(m_baza.ConnectionString);
                polaczenie.Open();
                zapytanie = numer.Magazynowy ? "zmiennumeracjedokmagazynowych" : "zmiennumeracjedoksprzedazy";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, polaczenie);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                cmd.Parameters.Add("@typDok", SqlDbType.Int).Value = numer.TypDokumentu;
                cmd.Parameters.Add("@rozszerzenie", SqlDbType.NVarChar, 20).Value = numer.Rozszerzenie;
                // A new number is sent only when NumerBiezacy differs from the loaded StaryNumer;
                // otherwise Value is a C# null, which ADO.NET treats as no value supplied. For
                // example, old 10 and current 10 give null, old 10 and current 12 give 12, and two
                // nulls compare equal and give null.
                cmd.Parameters.Add("@nowyNr", SqlDbType.Int).Value = numer.StaryNumer != numer.NumerBiezacy ? numer.NumerBiezacy : null;
                cmd.ExecuteNonQuery();
            }
            catch (Exception Blad)
            {
                throw TlumaczWyjatek("Błąd", Blad, zapytanie);
            }
            finally
            {
                if (polaczenie != null)
                {
                    polaczenie.Close();
                    polaczenie.Dispose();
                }
            }
        }

        #endregion Numeracja

        /// <summary>
        /// Writes the given user's Login and Haslo through the "zmienuzytkownikadomyslnego" query.
        /// The parameters are declared as nvarchar of 20 and 30 characters.
        /// </summary>
        public void ZapiszDaneSzefa(Forest.Obiekty.Uzytkownik m_szef)
        {
            SqlConnection polaczenie = null;
            string zapytanie = null;
            try
            {
                polaczenie = new SqlConnection(m_baza.ConnectionString);
                polaczenie.Open();
                zapytanie = "zmienuzytkownikadomyslnego";
                SqlCommand insert = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, polaczenie);
                insert.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                insert.Parameters.Add("@login", SqlDbType.NVarChar, 20).Value = m_szef.Login;
                insert.Parameters.Add("@haslo", SqlDbType.NVarChar, 30).Value = m_szef.Haslo;
                insert.ExecuteNonQuery();
            }
            catch (Exception Blad)
            {
                throw TlumaczWyjatek("Błąd", Blad, zapytanie);
            }
            finally
            {
                polaczenie.Close();
            }
        }

        /// <summary>
        /// Returns the single value produced by the "wizard" query cast to bool. A null result or a
        /// non-bit column makes the cast throw, and the exception is then wrapped by
        /// TlumaczWyjatek.
        /// </summary>
        public bool PokazKreator()
        {
            SqlConnection polaczenie = null;
            try
            {
                polaczenie = new SqlConnection(m_baza.ConnectionString);
                polaczenie.Open();
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie("wizard").Tresc, polaczenie);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie("wizard").TypZapytania;
                // ExecuteScalar takes the first column of the first row and ignores anything else
                // the query returns.
                return (bool)cmd.ExecuteScalar();
            }
            catch (Exception Blad)
            {
                throw TlumaczWyjatek("Błąd", Blad, "wizard");
            }
            finally
            {
                polaczenie.Close();
            }
        }

        /// <summary>
        /// Runs the "wizardpokazany" query, which takes no parameters and returns no result; its
        /// effect is defined entirely by the query text that the handler holds.
        /// </summary>
        public void KreatorPokazany()
        {
            SqlConnection polaczenie = null;
            string zapytanie = null;
            try
            {
                polaczenie = new SqlConnection(m_baza.ConnectionString);
                polaczenie.Open();
                zapytanie = "wizardpokazany";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, polaczenie);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                cmd.ExecuteNonQuery();
            }
            catch (Exception Blad)
            {
                throw TlumaczWyjatek("Błąd", Blad, zapytanie);
            }
            finally
            {
                polaczenie.Close();
            }
        }

        /// <summary>
        /// Like PokazKreator, casts the scalar from the "demo" query to bool, so the query must
        /// return a non-null bit in its first cell.
        /// </summary>
        public bool JestDemo()
        {
            SqlConnection polaczenie = null;
            string zapytanie = null;
            try
            {
                polaczenie = new SqlConnection(m_baza.ConnectionString);
                polaczenie.Open();
                zapytanie = "demo";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, polaczenie);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                return (bool)cmd.ExecuteScalar();
            }
            catch (Exception Blad)
            {
                throw TlumaczWyjatek("Błąd", Blad, zapytanie);
            }
            finally
            {
                polaczenie.Close();
            }
        }

        public void UstawKodIKarteKontrahenta(int khId, string numer, string kod)
        {
            string zapytanie = string.Empty;
            SqlConnection polaczenie = null;
            try
            {
                polaczenie = new SqlConnection(m_baza.ConnectionString);
                polaczenie.Open();
                zapytanie = "ustawkodikarte";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, polaczenie);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                cmd.Parameters.Add("@id", SqlDbType.Int).Value = khId;
                cmd.Parameters.Add("@karta", SqlDbType.NVarChar, 20).Value = numer;
                cmd.Parameters.Add("@kod", SqlDbType.NVarChar, 255).Value = kod;
                cmd.ExecuteNonQuery();
            }
            catch (Exception Blad)
            {
                throw TlumaczWyjatek("Błąd", Blad, zapytanie);
            }
            finally
            {
                if (polaczenie != null)
                {
                    polaczenie.Close();
                    polaczenie.Dispose();
                }
            }
        }

        /// <summary>
        /// Reads port and protocol from the parameters row with prm_Id 1 using inline SQL rather
        /// than a handler query. A SqlException yields null. Other failures propagate unwrapped: a
        /// missing row makes the column access after a false Read throw InvalidOperationException,
        /// and a DBNull column makes the casts throw InvalidCastException.
        /// </summary>
        public OpcjePolaczeniaZSerwisemFiskalizacji ZwrocOpcjePolaczeniaZSerwisemFiskalizacji()
        {
            try
            {
                using (SqlConnection polaczenie = new SqlConnection(m_baza.ConnectionString))
                {
                    SqlCommand zapytanie = new SqlCommand("SELECT [prm_PortSerwisuFiskalizacji] port, [prm_ProtokolSerwisuFiskalizacji] protokol FROM fst_Parametry WHERE [prm_Id] = 1", polaczenie);
                    polaczenie.Open();
                    using (SqlDataReader odpowiedz = zapytanie.ExecuteReader())
                    {
                        OpcjePolaczeniaZSerwisemFiskalizacji wynik = new OpcjePolaczeniaZSerwisemFiskalizacji();
                        // The bool returned by Read is not checked, so the code depends on row 1
                        // existing.
                        odpowiedz.Read();
                        wynik.Port = (int)odpowiedz["port"];
                        wynik.Protokol = (string)odpowiedz["protokol"];
                        return wynik;
                    }
                }
            }
            catch (SqlException)
            {
                return null;
            }
        }

        /// <summary>
        /// Updates port and protocol on row prm_Id 1. No try/catch is used here, so SQL errors
        /// reach the caller unwrapped, unlike the read method above, which returns null on a
        /// SqlException. If row 1 does not exist, the UPDATE affects no rows and raises no error.
        /// </summary>
        public void ZapiszOpcjePolaczeniaZSerwisemFiskalizacji(OpcjePolaczeniaZSerwisemFiskalizacji opcje)
        {
            using (SqlConnection polaczenie = new SqlConnection(m_baza.ConnectionString))
            {
                SqlCommand zapytanie = new SqlCommand("UPDATE [fst_Parametry] SET [prm_PortSerwisuFiskalizacji] = @port, [prm_ProtokolSerwisuFiskalizacji] = @protokol WHERE [prm_Id] = 1", polaczenie);
                zapytanie.Parameters.AddWithValue("@port", opcje.Port);
                zapytanie.Parameters.AddWithValue("@protokol", opcje.Protokol);
                polaczenie.Open();
                zapytanie.ExecuteNonQuery();
            }
        }

        #region Synchronizacja

        /// <summary>
        /// Loads every schedule from the "harmonogramy" query and skips rows whose Id is -1. Each
        /// task is built from its flags, an optional cycle, the requesting user and a decrypted
        /// password, and the list is then passed to UzupelnijMagazyny, whose result is returned.
        /// CommandType is not set here, so the query runs as plain text, and zapytanie holds the
        /// SQL text rather than the key.
        /// </summary>
        public List<SyncHarmonogram> Synchronizacja_Zadanie_ZwrocListe()
        {
            string zapytanie = string.Empty;
            SqlConnection polaczenie = null;
            try
            {
                polaczenie = new SqlConnection(m_baza.ConnectionString);
                polaczenie.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("harmonogramy").Tresc;
                SqlCommand cmd = new SqlCommand(zapytanie, polaczenie);
                SqlDataReader dr = cmd.ExecuteReader();
                List<SyncHarmonogram> zadania = new List<SyncHarmonogram>();
                while (dr.Read())
                {
                    SyncHarmonogram zadanie = new SyncHarmonogram();
                    zadanie.Id = (int)dr["Id"];
                    // A row with Id -1 is dropped entirely and never reaches the returned list.
                    if (zadanie.Id != -1)
                    {
                        zadanie.Aktywny = (bool)dr["Aktywne"];
                        zadanie.Cykliczny = (bool)dr["Cykliczny"];
                        if (dr["StatusOstatnio"] == DBNull.Value)
                            zadanie.StatusOstatnio = null;
                        else
                            zadanie.StatusOstatnio = (SyncStatusEnum)dr["StatusOstatnio"];
                        zadanie.Nazwa = (string)dr["Nazwa"];
                        zadanie.OstatnioData = dr["Ostatnio"] != DBNull.Value ? (DateTime?)dr["Ostatnio"] : null;
                        // Cycle columns are read only for cyclic tasks; for a non-cyclic task Cykl
                        // is not assigned here.
                        if (zadanie.Cykliczny)
                        {
                            zadanie.Cykl = new Cykl();
                            // Clearing first ensures the list holds only the days decoded from the
                            // mask, whatever the Cykl constructor put there.
                            zadanie.Cykl.DniTygodnia.Clear();
                            // Days are stored as a bitmask with Monday as 1 up to Sunday as 64,
                            // which differs from the DayOfWeek numbering where Sunday is 0. For
                            // example, 21 (16+4+1) decodes to Monday, Wednesday and Friday,
                            // mirroring the encoding in Synchronizacja_Zadanie_Dodaj.
                            int dniTygodnia = (int)dr["DniTygodnia"];
                            if ((dniTygodnia & 1) == 1)
                                zadanie.Cykl.DniTygodnia.Add(DayOfWeek.Monday);
                            if ((dniTygodnia & 2) == 2)
                                zadanie.Cykl.DniTygodnia.Add(DayOfWeek.Tuesday);
                            if ((dniTygodnia & 4) == 4)
                                zadanie.Cykl.DniTygodnia.Add(DayOfWeek.Wednesday);
                            if ((dniTygodnia & 8) == 8)
                                zadanie.Cykl.DniTygodnia.Add(DayOfWeek.Thursday);
                            if ((dniTygodnia & 0x10) == 0x10)
                                zadanie.Cykl.DniTygodnia.Add(DayOfWeek.Friday);
                            if ((dniTygodnia & 0x20) == 0x20)
                                zadanie.Cykl.DniTygodnia.Add(DayOfWeek.Saturday);
                            if ((dniTygodnia & 0x40) == 0x40)
                                zadanie.Cykl.DniTygodnia.Add(DayOfWeek.Sunday);
                            // The times are stored as DateTime columns, and only the hours,
                            // minutes and seconds are kept. For example, 2000-01-01 01:30:00
                            // becomes 01:30:00, so the date part written by TimeSpan2DateTime has
                            // no effect.
                            DateTime czas = (DateTime)dr["Godzina"];
                            zadanie.Cykl.Godzina = new TimeSpan(czas.Hour, czas.Minute, czas.Second);
                            czas = (DateTime)dr["GodzinaDo"];
                            zadanie.Cykl.GodzinaDo = new TimeSpan(czas.Hour, czas.Minute, czas.Second);
                            czas = (DateTime)dr["Interwal"];
                            zadanie.Cykl.Interwal = new TimeSpan(czas.Hour, czas.Minute, czas.Second);
                            zadanie.Cykl.OstatnioCyklData = dr["OstatnioCykl"] != DBNull.Value ? (DateTime?)dr["OstatnioCykl"] : null;
                            zadanie.Cykl.PoczatekCyklu = (DateTime)dr["DataPoczatek"];
                            zadanie.Cykl.RazDziennie = (bool)dr["RazDziennie"];
                        }
                        // Column names do not match property names one to one. EksportujWZ comes
                        // from StanyMagazynowe, StanyMagazynowe from StanyMagazynoweZewnetrzne,
                        // and InneStanyMagazynowe from StanTowarow, matching the parameters used
                        // on insert.
                        zadanie.Cenniki = (bool)dr["Cenniki"];
                        zadanie.EksportujFaktury = (bool)dr["Faktury"];
                        zadanie.EksportujFakturyDetaliczne = (bool)dr["FakturyDetaliczne"];
                        zadanie.EksportujFakturyUproszczone = (bool)dr["FakturyUproszczone"];
                        zadanie.EksportujZwroty = (bool)dr["EksportZwrotow"];
                        zadanie.EksportujParagony = (bool)dr["Paragony"];
                        zadanie.EksportujWZ = (bool)dr["StanyMagazynowe"];
                        zadanie.Inwentaryzacja = (bool)dr["Inwentaryzacja"];
                        zadanie.Przesort = (bool)dr["Przesort"];
                        zadanie.Kontrahenci = (bool)dr["Kontrahenci"];
                        zadanie.PrzyjeciaTowaru = (bool)dr["Przyjecia"];
                        zadanie.Slowniki = (bool)dr["Slowniki"];
                        zadanie.StanyMagazynowe = (bool)dr["StanyMagazynoweZewnetrzne"];
                        zadanie.Towary = (bool)dr["Towary"];
                        zadanie.Uzytkownicy = (bool)dr["Uzytkownicy"];
                        zadanie.Zwroty = (bool)dr["Zwroty"];
                        zadanie.DanePodmiotu = (bool)dr["DanePodmiotu"];
                        zadanie.EksportujDokumentyKasowe = (bool)dr["DokumentyKasowe"];
                        // The requesting user is rebuilt from joined columns: a missing external
                        // id becomes null, and missing names or login become empty strings.
                        zadanie.Zlecajacy = new Forest.Obiekty.Uzytkownik();
                        zadanie.Zlecajacy.Id = (int)dr["ZlecajacyId"];
                        zadanie.Zlecajacy.IdZewn = dr["ZlecajacyIdZewn"] != DBNull.Value ? (int?)dr["ZlecajacyIdZewn"] : null;
                        zadanie.Zlecajacy.Imie = dr["ZlecajacyImie"] != DBNull.Value ? dr["ZlecajacyImie"].ToString() : String.Empty;
                        zadanie.Zlecajacy.Nazwisko = dr["ZlecajacyNazwisko"] != DBNull.Value ? dr["ZlecajacyNazwisko"].ToString() : String.Empty;
                        zadanie.Zlecajacy.Identyfikator = dr["ZlecajacyLogin"] != DBNull.Value ? dr["ZlecajacyLogin"].ToString() : String.Empty;
                        zadanie.InneStanyMagazynowe = (bool)dr["StanTowarow"];
                        // The password is stored encrypted and is decrypted with
                        // SzyfratorRSA.F_rozkodujCiag. Both DBNull and an empty value stay empty,
                        // so they round-trip with the F_zakodujCiag call on insert.
                        string zlecajacyHaslo = dr["ZlecajacyHaslo"] != DBNull.Value ? dr["ZlecajacyHaslo"].ToString() : String.Empty;
                        if (string.IsNullOrEmpty(zlecajacyHaslo))
                            zadanie.ZlecajacyHaslo = string.Empty;
                        else
                            zadanie.ZlecajacyHaslo = SzyfratorRSA.F_rozkodujCiag(zlecajacyHaslo);
                        zadania.Add(zadanie);
                    }
                }
                // The reader is closed before UzupelnijMagazyny runs, so the connection no longer
                // has an open result set at that point.
                dr.Close();
                return UzupelnijMagazyny(zadania);
            }
            catch (Exception Blad)
            {
                throw TlumaczWyjatek("Błąd", Blad, zapytanie);
            }
            finally
            {
                if (polaczenie != null)
                {
                    polaczenie.Close();
                }
            }
        }

        public int Synchronizacja_Zadanie_Dodaj(SyncHarmonogram zadanie)
        {
            string zapytanie = string.Empty;
            SqlConnection polaczenie = null;
            try
            {
                polaczenie = new SqlConnection(m_baza.ConnectionString);
                polaczenie.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("dodajharmonogram").Tresc;
                SqlCommand cmd = new SqlCommand(zapytanie, polaczenie);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie("dodajharmonogram").TypZapytania;
                cmd.Parameters.Add("@Aktywne", SqlDbType.Bit).Value = zadanie.Aktywny;
                cmd.Parameters.Add("@Cykliczny", SqlDbType.Bit).Value = zadanie.Cykliczny;
                cmd.Parameters.Add("@Nazwa", SqlDbType.NVarChar, 50).Value = zadanie.Nazwa;
                // Non-cyclic tasks send none of the cycle parameters from @RazDziennie to
                // @OstatnioCyklData, so the query must accept calls without them.
                if (zadanie.Cykliczny)
                {
                    cmd.Parameters.Add("@RazDziennie", SqlDbType.Bit).Value = zadanie.Cykl.RazDziennie;
                    // The time values are converted by TimeSpan2DateTime, which keeps only hours,
                    // minutes and seconds; whole days in Interwal are therefore not stored.
                    cmd.Parameters.Add("@Godzina", SqlDbType.DateTime).Value = TimeSpan2DateTime(zadanie.Cykl.Godzina);
                    cmd.Parameters.Add("@GodzinaDo", SqlDbType.DateTime).Value = TimeSpan2DateTime(zadanie.Cykl.GodzinaDo);
                    cmd.Parameters.Add("@Interwal", SqlDbType.DateTime).Value = TimeSpan2DateTime(zadanie.Cykl.Interwal);
                    // Encodes the selected days as the bitmask that the list method decodes. For
                    // example, Monday, Wednesday and Friday give 1+4+16=21. Contains is checked
                    // once per day, so duplicate entries in the list add their bit only once.
                    int dniTygodnia = 0;
                    List<DayOfWeek> tmp = zadanie.Cykl.DniTygodnia;
                    if (tmp.Contains(DayOfWeek.Monday))
                        dniTygodnia = dniTygodnia + 1;
                    if (tmp.Contains(DayOfWeek.Tuesday))
                        dniTygodnia = dniTygodnia + 2;
                    if (tmp.Contains(DayOfWeek.Wednesday))
                        dniTygodnia = dniTygodnia + 4;
                    if (tmp.Contains(DayOfWeek.Thursday))
                        dniTygodnia = dniTygodnia + 8;
                    if (tmp.Contains(DayOfWeek.Friday))
                        dniTygodnia = dniTygodnia + 16;
                    if (tmp.Contains(DayOfWeek.Saturday))
                        dniTygodnia = dniTygodnia + 32;
                    if (tmp.Contains(DayOfWeek.Sunday))
                        dniTygodnia = dniTygodnia + 64;
                    cmd.Parameters.Add("@DniTygodnia", SqlDbType.Int).Value = dniTygodnia;
                    cmd.Parameters.Add("@DataPoczatek", SqlDbType.DateTime).Value = zadanie.Cykl.PoczatekCyklu;
                    cmd.Parameters.Add("@OstatnioCyklData", SqlDbType.DateTime).Value = zadanie.Cykl.OstatnioCyklData;
                }
                // OstatnioData and OstatnioCyklData may be null, in which case Value is a C# null
                // rather than DBNull.Value.
                cmd.Parameters.Add("@OstatnioData", SqlDbType.DateTime).Value = zadanie.OstatnioData;
                cmd.Parameters.Add("@Paragony", SqlDbType.Bit).Value = zadanie.EksportujParagony;
                cmd.Parameters.Add("@Faktury", SqlDbType.Bit).Value = zadanie.EksportujFaktury;
                cmd.Parameters.Add("@FakturyDetaliczne", SqlDbType.Bit).Value = zadanie.EksportujFakturyDetaliczne;
                cmd.Parameters.Add("@FakturyUproszczone", SqlDbType.Bit).Value = zadanie.EksportujFakturyUproszczone;
                cmd.Parameters.Add("@EksportZwrotow", SqlDbType.Bit).Value = zadanie.EksportujZwroty;
                // These two lines cross over: EksportujWZ is sent as @StanyMagazynowe, and
                // StanyMagazynowe below is sent as @StanyMagazynoweZewn. This is the mirror image
                // of the columns read back in the list method.
                cmd.Parameters.Add("@StanyMagazynowe", SqlDbType.Bit).Value = zadanie.EksportujWZ;
                cmd.Parameters.Add("@Kontrahenci", SqlDbType.Bit).Value = zadanie.Kontrahenci;
                cmd.Parameters.Add("@Towary", SqlDbType.Bit).Value = zadanie.Towary;
                cmd.Parameters.Add("@Slowniki", SqlDbType.Bit).Value = zadanie.Slowniki;
                cmd.Parameters.Add("@Cenniki", SqlDbType.Bit).Value = zadanie.Cenniki;
                cmd.Parameters.Add("@Uzytkownicy", SqlDbType.Bit).Value = zadanie.Uzytkownicy;
                cmd.Parameters.Add("@Przyjecia", SqlDbType.Bit).Value = zadanie.PrzyjeciaTowaru;
                // @Waluty is always sent as false, and no property of the task feeds it.
                cmd.Parameters.Add("@Waluty", SqlDbType.Bit).Value = false;
                cmd.Parameters.Add("@Zwroty", SqlDbType.Bit).Value = zadanie.Zwroty;
                cmd.Parameters.Add("@StanyMagazynoweZewn", SqlDbType.Bit).Value = zadanie.StanyMagazynowe;
                cmd.Parameters.Add("@Inwentaryzacja", SqlDbType.Bit).Value = zadanie.Inwentaryzacja;
                cmd.Parameters.Add("@Przesort", SqlDbType.Bit).Value = zadanie.Przesort;
                cmd.Parameters.Add("@DanePodmiotu", SqlDbType.Bit).Value = zadanie.DanePodmiotu;
                cmd.Parameters.Add("@DokumentyKasowe", SqlDbType.Bit).Value = zadanie.EksportujDokumentyKasowe;
                cmd.Parameters.Add("@Zlecajacy", SqlDbType.Int).Value = zadanie.Zlecajacy.Id;
                // A non-empty password is encrypted with SzyfratorRSA.F_zakodujCiag, while null or
                // empty is stored as an empty string. NVarChar is given without a size, so the
                // size is inferred from the value.
                cmd.Parameters.Add("@ZlecajacyHaslo", SqlDbType.NVarChar).Value = String.IsNullOrEmpty(zadanie.ZlecajacyHaslo) ? String.Empty : SzyfratorRSA.F_zakodujCiag(zadanie.ZlecajacyHaslo);
                cmd.Parameters.Add("@StanyTowarow", SqlDbType.Bit).Value = zadanie.InneStanyMagazynowe;
                cmd.Parameters.Add("@id", SqlDbType.Int).Direction = ParameterDirection.Output;
                cmd.ExecuteNonQuery();
                int id = (int)cmd.Parameters["@id"].Value;
                // The linked warehouses are written only after the insert, because they need the
                // id the insert produced.
                WstawSynchronizowaneMagazyny(id, zadanie.KontenerMagazynow);
                return id;
            }
            catch (Exception Blad)
            {
                throw TlumaczWyjatek("Błąd", Blad, zapytanie);
            }
            finally
            {
                if (polaczenie != null)
                {
                    polaczenie.Close();
                }
            }
        }

        /// <summary>
        /// Anchors a time of day on 2000-01-01 so it fits a DateTime column. TimeSpan.Days is
        /// ignored, so 1.02:30:00 becomes 2000-01-01 02:30:00. A negative TimeSpan yields negative
        /// components, which makes the DateTime constructor throw ArgumentOutOfRangeException.
        /// </summary>
        private DateTime TimeSpan2DateTime(TimeSpan ts)
        {
            return new DateTime(2000, 1, 1, ts.Hours, ts.Minutes, ts.Seconds);
        }

        #endregion Synchronizacja
    }
}
