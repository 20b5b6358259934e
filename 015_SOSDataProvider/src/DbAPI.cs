/*
 * Creates, upgrades and checks the application's SQL Server database. It also rewrites stored
 * print templates, grants role permissions and saves connection settings for external services.
 * Instance methods work on the DBUstawienia given to the constructor and on named queries taken
 * from m_zapytaniaHandler. The static creation methods take the settings as a parameter and must
 * run in the order ZalozNowaBaze uses: create the database, wait until it accepts connections,
 * then create its objects. Progress text goes out through the static SetupMessage event. Failures
 * are logged and rethrown as DBException, often after dropping or restoring the database.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.Sql;
using Forest.Common;
using System.Data.SqlClient;
using System.Data;
using Forest.Common.DB;
using Forest.Wydruki.BazaDanych;
using Forest.Wydruki.BazaDanych.SqlServer;
using System.Text.RegularExpressions;
using Forest.Common.XML;
using Forest.Obiekty;
using static Forest.Licencje.DostawcaManageraLicencji;
using Forest.Licencje;


namespace SOSDataProvider
{
    public partial class DbAPI
    {
        /// <summary>
        /// Connection settings fixed by the constructor; every instance method builds its
        /// connections from them.
        /// </summary>
        public DBUstawienia BazaDanych
        {
            get { return m_baza; }
        }

        /// <summary>
        /// Static, so one set of subscribers hears progress from every instance and from the static
        /// creation methods; it is raised only through FireSetUpMessage.
        /// </summary>
        public static event DBSetUpMessageDelegate SetupMessage;

        /// <summary>
        /// Print DAO factory bound to the database connection string; it is assigned as the last
        /// step of the constructor.
        /// </summary>
        private IFabrykaDaoWydrukow fabrykaDaoWydrukow;

        /// <summary>
        /// Tworzy obiekt obsługi bazy danych.
        /// </summary>
        /// <param name="baza"> Baztowe ustawienia połączenia</param>
        public DbAPI(DBUstawienia baza)
        {
            // The settings must be stored first, because loading the queries, repairing documents
            // and reading the version all build connections from m_baza.
            m_baza = baza;
            // Queries are loaded before F_naprawDokumenty because that method looks up its query
            // text in m_zapytaniaHandler.
            PobierzZapytaniaSql();
            F_naprawDokumenty();
            // The version is only written to the log, so a failure here is swallowed and does not
            // stop construction; logging at Error level puts the line in the log whatever level is
            // filtered.
            try
            {
                log.Error(String.Format("WERSJA BAZY: {0}", ZwrocWersjeBazy()));
            }
            catch 
            {
                log.Error("WERSJA BAZY: BŁAD PRZY POBIERANIU");
            }
            fabrykaDaoWydrukow = new FabrykaDaoWydrukowSqlServer(m_baza.ConnectionString);
        }
        public void F_naprawDokumenty()
        {
            // Runs the optional "naprawdokumenty" query against the current database. A missing
            // query means there is nothing to repair; any other failure is logged and rethrown,
            // and the finally block closes an opened connection either way.
            string zapytanie = string.Empty;
            SqlConnection conn = null;

            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie("naprawdokumenty").Tresc, conn);
                cmd.ExecuteNonQuery();
                return;
            }
            catch (BrakZapytaniaException)
            {
                // BrakZapytaniaException signals that the query set has no "naprawdokumenty"
                // entry, which is treated as a normal, silent outcome.
                return;
            }
            catch (Exception e)
            {
                log.Error("Naprawianie dokumentów", e);
                throw e;
            }
            finally
            {
                if (conn != null && conn.State != ConnectionState.Closed)
                {
                    conn.Close();
                }
            }
        }
        /// <summary>
        /// Upgrades the database from wersjaBiezaca to wersjaDo. First it copies the database under
        /// a new name. Then it runs every upgrade script block on the same connection. If a block
        /// fails, it drops the live database and restores it from the copy's backup file. After all
        /// scripts succeed it reloads the queries and runs the version-dependent follow-up steps.
        /// </summary>
        public void KonwertujBaze(int wersjaDo, int wersjaBiezaca)
        {
            CreateScripts cs = new CreateScripts(Global.ScriptPath, wersjaDo,wersjaBiezaca, m_baza.database);
            List<Skrypt> skrypty = cs.ZwrocSkryptyUpgradujace();
            
            SqlConnection conn = null;

            // Base name of the safety copy, e.g. database "Sklep" at version 1050 gives
            // "Sklep_kopia_1050".
            string nazwaBazyKopii = string.Format("{0}_kopia_{1}", m_baza.database, wersjaBiezaca);
            try
            {
                //kopia bazy
                DbAPI.FireSetUpMessage("Łączenie z bazą danych...");
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();
                SqlCommand cmd = null;
                cmd = new SqlCommand();
                cmd.Connection = conn;
                int i = 0;
                // Finds a free copy name by probing sys.sysdatabases: first the base name, then
                // "_1", "_2" and so on. If "Sklep_kopia_1050" and "Sklep_kopia_1050_1" both exist,
                // i stops at 2 and the name becomes "Sklep_kopia_1050_2". The final i is reused
                // when the physical file names are built below.
                while(true)
                {
                    cmd.CommandText = "SELECT COUNT(*) FROM sys.sysdatabases where name=@nazwa";
                    cmd.Parameters.Clear();
                    cmd.Parameters.AddWithValue("@nazwa", nazwaBazyKopii + ((i==0)?string.Empty:"_"+i.ToString()));
                    int jestAktualnaKopia = (int)cmd.ExecuteScalar();
                    if (jestAktualnaKopia == 0)
                    {
                        if (i != 0)
                        {
                            nazwaBazyKopii = nazwaBazyKopii + "_" + i.ToString();
                        }
                        break;
                    }
                    i++;
                }
                DbAPI.FireSetUpMessage("Tworzenie kopii bazy: " + nazwaBazyKopii);
                // The database name is bracket-quoted and the file name has its quotes doubled,
                // because both are spliced into the SQL text instead of being passed as
                // parameters. WITH FORMAT overwrites any existing media at that path.
                cmd = new SqlCommand(String.Format("BACKUP DATABASE {0} TO DISK = '{1}.bak' WITH FORMAT", NazwaObiektuSql(m_baza.database), TekstSql(nazwaBazyKopii)), conn);
                cmd.CommandTimeout = UstawieniaDodatkowe.Instancja.LongCommandTimeout;
                cmd.ExecuteNonQuery();
                Dictionary<string, string> filesList = new Dictionary<string, string>();
                // RESTORE FILELISTONLY lists each logical file in the backup with its physical
                // path, so the restore can move every file to a new path instead of colliding with
                // the live database's files.
                cmd = new SqlCommand(String.Format("RESTORE FILELISTONLY FROM DISK = '{0}.bak'", TekstSql(nazwaBazyKopii)), conn);
                cmd.CommandTimeout = UstawieniaDodatkowe.Instancja.LongCommandTimeout;
                SqlDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    filesList.Add(reader["LogicalName"].ToString(), reader["PhysicalName"].ToString());
                }
                reader.Close();
                reader.Dispose();
                StringBuilder backupCmd = new StringBuilder();
                backupCmd.AppendFormat("RESTORE DATABASE {0} FROM DISK = '{1}.bak' WITH", NazwaObiektuSql(nazwaBazyKopii), TekstSql(nazwaBazyKopii));
                foreach(string logicalName in filesList.Keys)
                {
                    // The copy's file name is made by inserting the suffix before the last dot of
                    // the original path, e.g. "D:\Data\Sklep.mdf" with version 1050 and i = 2
                    // becomes "D:\Data\Sklep_kopia_1050_2.mdf". Each MOVE clause ends with a
                    // comma.
                    backupCmd.AppendFormat(" MOVE '{0}' TO '{1}',", TekstSql(logicalName), TekstSql(filesList[logicalName].Insert(filesList[logicalName].LastIndexOf('.'),"_kopia_"+ wersjaBiezaca.ToString() +(i==0?"":"_"+i.ToString()))));
                }
                // Drops the comma left after the last MOVE clause so the RESTORE statement parses.
                backupCmd = backupCmd.Remove(backupCmd.Length - 1, 1);
                cmd = new SqlCommand(backupCmd.ToString(), conn);
                cmd.CommandTimeout =UstawieniaDodatkowe.Instancja.LongCommandTimeout;
                cmd.ExecuteNonQuery();
                DbAPI.FireSetUpMessage("Utworzono kopię");

            }
            catch (Exception e)
            {
                // If the copy cannot be made, no script has run yet, so the method stops with the
                // database unchanged apart from anything the backup steps left behind.
                log.Error("Błąd przy konwersji bazy - nie udało się utworzyć kopii.", e);
                throw new Forest.Common.DBException(e.Message);
            }

            // Scripts and their blocks run in the order CreateScripts returns them, all on the
            // connection opened for the copy. Blocks with empty content are skipped, and a timeout
            // of 0 lets long migrations run without limit.
            foreach (Skrypt s in skrypty)
            {
                DbAPI.FireSetUpMessage(s.Tytul);
                foreach (Blok bl in s.Bloki)
                {
                    if (!String.IsNullOrEmpty(bl.Zawartosc))
                    {
                        try
                        {
                            if (bl.Komentarz != null)
                            {
                                DbAPI.FireSetUpMessage(bl.Komentarz);
                            }
                            SqlCommand cmd = new SqlCommand(bl.Zawartosc, conn);
                            cmd.CommandTimeout = 0;
                            cmd.ExecuteNonQuery();
                            // Blocks that name a modified object get a row in
                            // upd__HistoriaModyfikacjiObiektow. The object name is a parameter,
                            // while both version numbers and the modification type are written
                            // into the SQL text as literals.
                            if (bl.ModyfikacjaObiekt != null && bl.ModyfikacjaObiekt.Length > 0)
                            {
                                SqlCommand cmdlog = new SqlCommand("INSERT INTO upd__HistoriaModyfikacjiObiektow  " +
                                    "([upd_NazwaObiektu],[upd_DataModyfikacji],[upd_Modyfikator], " +
                                    "[upd_WersjaNowejBD],[upd_TypModyfikacji]) " +
                                    "VALUES (@nazwaObiektu,GETDATE(),'" + wersjaBiezaca.ToString() + "'," +
                                    "'" + wersjaDo.ToString() + "'," + bl.ModyfikacjaTyp.ToString() + ");", conn);
                                cmdlog.Parameters.AddWithValue("@nazwaObiektu", bl.ModyfikacjaObiekt);
                                cmdlog.CommandTimeout = 0;
                                cmdlog.ExecuteNonQuery();
                            }
                        }
                        catch (Exception ex)
                        {
                            DbAPI.FireSetUpMessage("Wystąpił błąd: " + ex.Message);
                            DbAPI.FireSetUpMessage("Rozpoczęto przywracanie bazy...");
                            log.Error("Błąd przy przetwarzaniu skryptów", ex);
                            // Restore sequence: reconnect at server level, force the database
                            // offline with ROLLBACK IMMEDIATE to end other sessions, bring it back
                            // online so it can be dropped, drop it, then restore it under its own
                            // name from the copy's .bak file.
                            try
                            {
                                conn.Close();
                                conn.Dispose();
                                conn = new SqlConnection(m_baza.ConnectionStringSerwer);
                                conn.Open();
                                SqlCommand cmd = new SqlCommand("ALTER DATABASE " + NazwaObiektuSql(m_baza.database) + " SET OFFLINE WITH ROLLBACK IMMEDIATE", conn);
                                cmd.CommandTimeout = UstawieniaDodatkowe.Instancja.LongCommandTimeout;
                                cmd.ExecuteNonQuery();
                                cmd = new SqlCommand("ALTER DATABASE " + NazwaObiektuSql(m_baza.database) + " SET ONLINE", conn);
                                cmd.CommandTimeout = UstawieniaDodatkowe.Instancja.LongCommandTimeout;
                                cmd.ExecuteNonQuery();
                                cmd = new SqlCommand("DROP DATABASE " + NazwaObiektuSql(m_baza.database), conn);
                                cmd.CommandTimeout = UstawieniaDodatkowe.Instancja.LongCommandTimeout;
                                cmd.ExecuteNonQuery();
                                cmd = new SqlCommand("RESTORE FILELISTONLY FROM DISK = '" + TekstSql(nazwaBazyKopii) + ".bak'", conn);
                                cmd.CommandTimeout = UstawieniaDodatkowe.Instancja.LongCommandTimeout;
                                cmd.ExecuteNonQuery();
                                cmd = new SqlCommand("RESTORE DATABASE " + NazwaObiektuSql(m_baza.database) + " FROM DISK = '" + TekstSql(nazwaBazyKopii) + ".bak'", conn);
                                cmd.CommandTimeout = UstawieniaDodatkowe.Instancja.LongCommandTimeout;
                                cmd.ExecuteNonQuery();
                                DbAPI.FireSetUpMessage("Baza została pomyślnie przywrócona.");

                                // This throw is the success path of the restore. It is caught by
                                // the DBException handler just below, which reports that the
                                // database was restored. Any other exception means the restore
                                // itself failed.
                                throw new Forest.Common.DBException(ex.Message, null, DBException.TypBleduEnum.Krytyczny);
                            }
                            catch (Forest.Common.DBException ex2)
                            {
                                log.Error("Błąd przy konwersji bazy: ", ex2);
                                throw new Forest.Common.DBException("Wystąpił błąd przy konwersji bazy danych. Baza została pomyślnie przywrócona.\n\nSzczegóły błędu:\n" + ex2.Message);
                            }
                            catch (Exception e)
                            {
                                DbAPI.FireSetUpMessage("Nie udało się przywrócić bazy danych.");
                                log.Error("Błąd przy przywracaniu bazy", e);
                                throw new Forest.Common.DBException("wystąpił błąd przy konwersji bazy danych. Nie udało się przywrócić bazy.\n\nSzczegóły błędu:\n " + e.Message, null, DBException.TypBleduEnum.Krytyczny);
                            }
                            finally
                            {
                                // Runs on every path out of the restore, so the server-level
                                // connection is always released before the error propagates.
                                conn.Close();
                                conn.Dispose();
                            }
                            
                        }
                    }
                }
            }
            
            // The queries are reloaded because the upgraded schema may come with a different query
            // set.
            PobierzZapytaniaSql();
            // Print templates are rewritten only when the upgrade starts exactly from version 100.
            if (wersjaBiezaca == 100)
            {
                AktualizujSzablonyWydrukowZWersji100();
            }
            ManagerLicencji.AktualizujDaneLicencyjneDoBiezacejWersji(m_baza.ConnectionString);
            // The permission grant runs only for upgrades that cross the range, e.g. 1050 to 1070
            // runs it, while 1060 to 1070 or 1050 to 1065 do not.
            if ((wersjaBiezaca < 1060)&&(wersjaDo >= 1070))
            {
                DodajUprawnieniaFSu();
            }
        }

        private void DodajUprawnieniaFSu()
        {
            SqlConnection conn = null;
            String zapytanie = null;
            // idRoli always holds the role currently being processed, so the error message names
            // the role whose update failed.
            int idRoli = 1;
            try
            {
                zapytanie = "zmienuprawnienieroli";
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();
                // Looks up the named query twice, once for the text and once for the command type.
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, conn)
                {
                    CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania,
                    Parameters = {
                        {"@idRoli",SqlDbType.Int}
                    }
                };
                cmd.Parameters.Add("@opis", SqlDbType.NVarChar, 255).Value = string.Empty;
                cmd.Parameters.Add("@wylacz", SqlDbType.Bit).Value = false;
                cmd.Parameters.Add("@zlecajacy", SqlDbType.Int).Value = DBNull.Value;
                const int globalnaRecepturaUprawnienieid = 92;
                cmd.Parameters.Add("idUprawnienia", SqlDbType.Int).Value = globalnaRecepturaUprawnienieid;
                
                cmd.Parameters["@idRoli"].Value = idRoli;
                cmd.ExecuteNonQuery();

                idRoli = 3;
                cmd.Parameters["@idRoli"].Value = idRoli;
                cmd.ExecuteNonQuery();

                idRoli = 4;
                cmd.Parameters["@idRoli"].Value = idRoli;
                cmd.ExecuteNonQuery();

                
                idRoli = 5;
                cmd.Parameters["@idRoli"].Value = idRoli;
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                throw TlumaczWyjatek("Błąd przy poprawianiu roli o Id="+ idRoli.ToString(), e, zapytanie);
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
        }

        /// <summary>
        /// Loads every graphic print template that is not a system template. It decodes each one
        /// from UTF-8, rewrites its subreport references and saves it back through the DAO.
        /// </summary>
        private void AktualizujSzablonyWydrukowZWersji100()
        {
            //pobierz wszystkie DA
            IFabrykaDaoWydrukow fabrykaDAO = new FabrykaDaoWydrukowSqlServer(m_baza.ConnectionString);
            List<SzablonWydruku> listaSzablonow = fabrykaDAO.SzablonWydrukuDAO.ZwrocGraficzneSzablonyWydruku().FindAll(sz => !sz.JestSystemowy);
            foreach (SzablonWydruku sz in listaSzablonow)
            {
                string plik = Encoding.UTF8.GetString(sz.Dane);
                string przetworzonyPlik = AktualizujSzablonWydrukuZWersji100(plik);
                sz.Dane = Encoding.UTF8.GetBytes(przetworzonyPlik);
                fabrykaDAO.SzablonWydrukuDAO.DodajLubZmienSzablonWydruku(sz);
            }
        }

        /// <summary>
        /// Regex replacement callback for AktualizujSzablonWydrukuZWersji100. Group 1 is a variable
        /// name and group 2 is a numeric print id. Ids 1 to 22 map to fixed names; any other id is
        /// looked up in the database. For example, "sub.Id = 5;" becomes "sub.SubReportName =
        /// \"Faktura sprzedaży [G]\";".
        /// </summary>
        private string Ewaluator(Match m)
        {
            //tabela id _ ROP druku
            Dictionary<int, string> tabelaHardcodeWartosci = new Dictionary<int, string>();
            tabelaHardcodeWartosci[1] = "Tabela VAT [G]";
            tabelaHardcodeWartosci[2] = "Tabela form płatności [G]";
            tabelaHardcodeWartosci[3] = "Paragon [G]";
            tabelaHardcodeWartosci[4] = "Paragon imienny [G]";
            tabelaHardcodeWartosci[5] = "Faktura sprzedaży [G]";
            tabelaHardcodeWartosci[6] = "Inwentaryzacja [G]";
            tabelaHardcodeWartosci[7] = "Wpłata - pobranie [G]";
            tabelaHardcodeWartosci[8] = "Podraport dokumentów sprzedaży";
            tabelaHardcodeWartosci[9] = "Podraport otwarcia sprzedaży";
            tabelaHardcodeWartosci[10] = "Podraport pobrań i wpłat";
            tabelaHardcodeWartosci[11] = "Podraport podliczenia sprzedaży";
            tabelaHardcodeWartosci[12] = "Podraport różnic";
            tabelaHardcodeWartosci[13] = "Podraport stanów płatności w kasie";
            tabelaHardcodeWartosci[14] = "Raport zamknięcia sprzedaży [G]";
            tabelaHardcodeWartosci[15] = "Raport otwarcia sprzedaży [G]";
            tabelaHardcodeWartosci[16] = "Raport MM [G]";
            tabelaHardcodeWartosci[17] = "Raport PZ [G]";
            tabelaHardcodeWartosci[18] = "Raport IWW [G]";
            tabelaHardcodeWartosci[19] = "Raport MMw [G]";
            tabelaHardcodeWartosci[20] = "Raport WZ [G]";
            tabelaHardcodeWartosci[21] = "Podraport opakowań zwrotnych [G]";
            tabelaHardcodeWartosci[22] = "Podraport podsumowania opakowań zwrotnych [G]";

            string nazwaZmiennej = m.Groups[1].Value;
            int idWydruku = int.Parse(m.Groups[2].Value);
            string nazwaWydruku = null;

            if (tabelaHardcodeWartosci.ContainsKey(idWydruku))
            {
                nazwaWydruku = tabelaHardcodeWartosci[idWydruku];
            }
            else
            {
                // A new DAO factory is created for each looked-up match.
                IFabrykaDaoWydrukow fabrykaDAO = new FabrykaDaoWydrukowSqlServer(m_baza.ConnectionString);
                SzablonWydruku sz = fabrykaDAO.SzablonWydrukuDAO.ZwrocSzablonWydrukuPoId(idWydruku);
                nazwaWydruku = sz.Nazwa;
            }
            return string.Format("{0}.SubReportName = \"{1}\";", nazwaZmiennej, nazwaWydruku);

        }


        /// <summary>
        /// Zamienia w treści szablonu wydruku identyfikatory podraportów na ich nazwy.
        /// </summary>
        /// <param name="dane">Szablon wydruku</param>
        private string AktualizujSzablonWydrukuZWersji100(string dane)
        {
            // Works in two passes. First it collects every variable declared as
            // EdytorRaportow.CustomSubReportControl. Then, for each variable, it replaces its
            // "name.Id = number;" assignments through Ewaluator. Text for other variables is left
            // untouched.
            string zwracanyPlik = dane;
            //znajdź rodzaj i wszystkie ROPka
            string zmnppatternCustomSubrep = @"EdytorRaportow.CustomSubReportControl ([^;]+);";
            Regex rgx = new Regex(zmnppatternCustomSubrep);
            List<string> listaZmiennych = new List<string>();
            foreach (Match m in rgx.Matches(zwracanyPlik))
            {
                string zmienna = m.Groups[1].Value;
                listaZmiennych.Add(zmienna);
            }
            //znajdź wszystkie zmienne które zmiennych z listy ze zmienną id i je zamień na ich odpowiedniki w nazwaWydruku.
            foreach (string zmienna in listaZmiennych)
            {
                // The variable name is inserted into the pattern as regex text, and only
                // assignments written exactly as "name.Id = digits;" with single spaces are
                // replaced. A name listed twice finds nothing on its second pass, since its Id
                // lines are already gone.
                string zmnppatternId = string.Format(@"({0})\.Id = (\d+);",zmienna);
                Regex rgxid = new Regex(zmnppatternId);
                MatchEvaluator me = new MatchEvaluator(Ewaluator);
                zwracanyPlik = rgxid.Replace(zwracanyPlik, me);
            }
            
            //zapisz wynik
            return zwracanyPlik;
        }

        /// <summary>
        /// Logs the error and returns, without throwing, a critical DBException whose message joins
        /// the description with the inner message and keeps the query name. Callers throw the
        /// returned value themselves.
        /// </summary>
        private DBException TlumaczWyjatek(string opis, Exception ex, string zapytanie)
        {
            log.Error(opis, ex);
            return new DBException(String.Format("{0}: {1}", opis, ex.Message), zapytanie, DBException.TypBleduEnum.Krytyczny, ex);

        }

        /// <summary>
        /// Runs the "wersjabazy" query and returns its scalar result as text. Any failure,
        /// including a missing query, comes back as a critical DBException carrying the query name.
        /// </summary>
        public string ZwrocWersjeBazy()
        {
            SqlConnection conn = null;
            String zapytanie = null;
            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();
                zapytanie = "wersjabazy";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, conn){ CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania };
                return cmd.ExecuteScalar().ToString();
            }
            catch (Exception e)
            {
                throw TlumaczWyjatek("Błąd przy zwracaniu wersji bazy", e, zapytanie);
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
        }
        public void BackUpDataBase()
        {
            string cmd = "BACKUP DATABASE {0} TO DISK = '{1}\\{2}' WITH NAME {3} PASSWORD = '{4}'; ";
            SqlConnection conn = null;
            // Opens a connection with the database connection string and runs the command text as
            // plain text.
            conn = new SqlConnection(this.BazaDanych.ConnectionString);
            conn.Open();

            SqlCommand sqlCmd = new SqlCommand(cmd, conn) { CommandType = CommandType.Text };
            sqlCmd.ExecuteNonQuery();
        }
        /// <summary>
        /// Quotes an identifier for direct insertion into SQL: it wraps the name in brackets and
        /// doubles any closing bracket, e.g. "a]b" becomes "[a]]b]".
        /// </summary>
        private static string NazwaObiektuSql(string nazwa)
        {
            return "[" + nazwa.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Escapes text for a single-quoted SQL literal by doubling quotes, e.g. "O'Neil" becomes
        /// "O''Neil". Callers add the surrounding quotes.
        /// </summary>
        private static string TekstSql(string tekst)
        {
            return tekst.Replace("'", "''");
        }

        /// <summary>
        /// Raises SetupMessage if anything is subscribed; with no subscribers the message is
        /// dropped.
        /// </summary>
        private static void FireSetUpMessage(string message)
        {
            if (SetupMessage != null)
            {
                SetupMessage(message);
            }
        }

        /// <summary>
        /// Connects at server level, because the database does not exist yet. It then checks the
        /// server version and runs the blocks of the creation script. If a block fails, it tries to
        /// drop the database, ignores any error from that drop, and throws a critical DBException.
        /// </summary>
        private static void ZalozPlikBazy(Skrypt skryptTworzacy, DBUstawienia baza)
        {
            SqlConnection conn = null;
            try
            {
                FireSetUpMessage("Łączenie z serwerem SQL...");
                conn = new SqlConnection(baza.ConnectionStringSerwer);
                conn.Open();
            }
            catch (Exception e)
            {
                log.Error("Błąd przy połączeniu z serwerem sql", e);
                conn.Close();
                throw new Forest.Common.DBException("Nie udało się połączyć z serwerem SQL");

            }
            try
            {
                // Takes the major number before the first dot of ProductVersion and returns 1 when
                // it is above 8. For example, "15.0.2000.5" gives 15 and passes, while "8.00.194"
                // gives 8 and fails.
                SqlCommand cmd = new SqlCommand("select  CASE WHEN CONVERT (int,LEFT(CONVERT(nvarchar(20),serverproperty('ProductVersion')), CHARINDEX( '.',CONVERT(nvarchar(20),serverproperty('ProductVersion')) ,0) -1)) > 8 THEN 1 ELSE 0 ENd", conn);
                if ((int)cmd.ExecuteScalar() == 0)
                {
                    throw new Forest.Common.DBException("Nieprawidłowa wersja Microsoft SQL Servera. Wymagana jest wersja 2005 lub nowsza.");
                }
            }
            catch (Exception)
            {
                log.Error("Nieprawidłowa wersja sql serwera");

                throw new Forest.Common.DBException("Nieprawidłowa wersja Microsoft SQL Servera. Wymagana jest wersja 2005 lub nowsza.");
            }


            //Tworzymy obiekty bazy
            try
            {
                foreach (Blok bl in skryptTworzacy.Bloki)
                {
                    if (bl.Komentarz != null)
                    {
                        FireSetUpMessage(skryptTworzacy.Tytul+": "+bl.Komentarz);
                    }
                    // Each block may contain the placeholder "[nazwaBazy]", which is replaced with
                    // the raw database name before execution.
                    string zawartosc = bl.Zawartosc.Replace("[nazwaBazy]", baza.database);
                    SqlCommand cmd = new SqlCommand(zawartosc, conn);
                    cmd.CommandTimeout = 0;
                    cmd.ExecuteNonQuery();
                }
                return;
            }
            catch (Exception e)
            {
                log.Error("Błąd przy przetwarzaniu skryptów");
                try
                {
                    SqlCommand cmd = new SqlCommand("DROP DATABASE " + NazwaObiektuSql(baza.database), conn);
                    cmd.CommandTimeout = 0;
                    cmd.ExecuteNonQuery();
                }
                catch
                {
                }
                throw new Forest.Common.DBException("Błąd przetwarzania bloku. " + e.Message, null, DBException.TypBleduEnum.Krytyczny);
            }
            finally
            {
                conn.Close();
                conn.Dispose();
                conn = null;
            }
        }

        /// <summary>
        /// Connects to the freshly created database and runs every block of every script. It then
        /// sets the demo flag if sample data was requested, sets user passwords and initialises
        /// licence data. A failure at any stage closes the connection, drops the whole database and
        /// throws, so a half-built database is not left behind.
        /// </summary>
        private static void ZalozObiektyBazy(List<Skrypt> skrypty, bool wpiszDanePrzykladowe, DBUstawienia baza)
        {
            SqlConnection conn = null;
            try
            {
                FireSetUpMessage("Łączenie z bazą danych...");
                conn = new SqlConnection(baza.ConnectionString);
                conn.Open();
            }
            catch (Exception e)
            {
                log.Error("Błąd przy zakładaniu obiektów bazy", e);
                conn.Close();
                DropDatabase(baza);
                throw new Forest.Common.DBException(e.Message);
            }
            

            
            foreach (Skrypt s in skrypty)
            {
                FireSetUpMessage(s.Tytul);
                // Unlike KonwertujBaze, blocks here run even when their content is empty.
                foreach (Blok bl in s.Bloki)
                {
                    try
                    {
                        if (bl.Komentarz != null)
                        {
                            FireSetUpMessage(bl.Komentarz);
                        }
                        SqlCommand cmd = new SqlCommand(bl.Zawartosc, conn);
                        cmd.CommandTimeout = 0;
                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception e)
                    {
                        log.Error("Błąd przy przetwarzaniu skryptów", e);                 
                        conn.Close();
                        DropDatabase(baza);
                        throw new Forest.Common.DBException(e.Message, null, DBException.TypBleduEnum.Krytyczny);
                    }
                }
            }
            
            try
            {
                FireSetUpMessage("Pobieranie zapytań SQL");

                if (wpiszDanePrzykladowe)
                {
                    //ustawiamy wersję bazy (bo tak naprawdę to mamy 'demo' bazę)
                    SqlCommand cmd = new SqlCommand("update fst_Parametry set prm_Demo=1", conn);
                    cmd.CommandType = CommandType.Text;
                    cmd.ExecuteNonQuery();
                    
                }

                // Runs the stored procedure sp_UstawHasloUzytkownikom with a hash built by
                // Szyfrator.F_zwrocSkrotMD5.
                SqlCommand setPassword = new SqlCommand("[sp_UstawHasloUzytkownikom]", conn);
                string haslo = Szyfrator.F_zwrocSkrotMD5("");
                setPassword.Parameters.Clear();
                setPassword.Parameters.AddWithValue("@haslo", haslo);
                setPassword.CommandType = CommandType.StoredProcedure;
                setPassword.ExecuteNonQuery();

                FireSetUpMessage("Ustawianie licencji");

                // Licence data is initialised last, after all objects and the demo flag exist.
                DostawcaManageraLicencji.ManagerLicencji.InicjalizujDaneLicencyjne(baza.ConnectionString);
                
            }
            catch (Exception e)
            {
                log.Error("Błąd przy zakładaniu bazy", e);
                conn.Close();
                DropDatabase(baza);
                throw new Forest.Common.DBException(e.Message, null, DBException.TypBleduEnum.Krytyczny);
            }
        }
        /// <summary>
        /// Drops the database at server level and reports success. Errors are only logged, so
        /// callers continue to throw their own exception.
        /// </summary>
        private static void DropDatabase(DBUstawienia baza)
        {
            SqlConnection conn = null;
            try
            {
                // Clearing every connection pool closes idle pooled connections to the database,
                // which would otherwise keep it in use and block DROP DATABASE.
                SqlConnection.ClearAllPools();

                conn =new SqlConnection(baza.ConnectionStringSerwer);
                conn.Open();
                // Deletes the database's backup history from msdb before the drop, passing the
                // name as a parameter.
                string command1 = "EXEC msdb.dbo.sp_delete_database_backuphistory @database_name = @nazwaBazy";
                SqlCommand cmd1 = new SqlCommand(command1, conn);
                cmd1.Parameters.AddWithValue("@nazwaBazy", baza.database);
                cmd1.ExecuteNonQuery();
                string command2 = "DROP DATABASE " + NazwaObiektuSql(baza.database);
                new SqlCommand(command2, conn).ExecuteNonQuery();
                FireSetUpMessage("Usunięto bazę danych.");
            }
            catch (Exception e)
            {
                log.Error("Błąd przy usuwaniu bazy", e);
            }
            finally
            {
                conn.Close();
            }
        }
        public static void ZalozNowaBaze(DBUstawienia baza, bool wpiszDanePrzykladowe)
        {
            CreateScripts csc = new CreateScripts(Global.ScriptPath, int.Parse(NumerWersji.Aktualna.WersjaBazy.Replace(".", "")), 0, baza.database); //fstPath, versJakaStworzyc, versObecna
            Skrypt skryptTworzacy = csc.ZwrocSkryptTworzacyBaze();
            List<Skrypt> skrypty = csc.ZwrocSkryptyTworzaceObiektyBazy(wpiszDanePrzykladowe);

            // The order matters: the database file must exist and accept connections before its
            // objects can be created.
            DbAPI.ZalozPlikBazy(skryptTworzacy, baza);
            DbAPI.SprobujPolaczyc(baza);
            DbAPI.ZalozObiektyBazy(skrypty, wpiszDanePrzykladowe, baza);
        }
        /// <summary>
        /// Retries opening the new database every second with no attempt limit, until it succeeds.
        /// The first pass shows an explanatory message; later passes show the counter "1", "2" and
        /// so on. If the thread is aborted while waiting, it connects at server level and drops the
        /// new database.
        /// </summary>
        private static void SprobujPolaczyc(DBUstawienia baza)
        {
            int numerProby = 0;
            SqlConnection conn = null;
            try
            {
                while (true)
                {
                    try
                    {
                        //sprawdzamy czy mozliwe jest polaczenie z botowaną bazą
                        if (numerProby == 0)
                        {
                            FireSetUpMessage("Trwa próba połaczenia z nową bazą danych. Może to zająć pare sekund.");
                            numerProby = 1;
                        }
                        else
                        {
                            FireSetUpMessage(numerProby.ToString());
                            numerProby++;

                        }
                       // Each attempt's connection is closed in the finally block, even on
                       // success, because this method only checks that the database accepts
                       // connections.
                       conn = new SqlConnection(baza.ConnectionString);
                       conn.Open();
                       return;

                      
                    }    
                    catch (Exception)
                    {
                        System.Threading.Thread.Sleep(1000);
                    }
                    finally
                    {
                        if(conn!=null)
                        {
                            conn.Close();
                            conn.Dispose();
                            conn = null;
                        }
                    }
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                conn = new SqlConnection(baza.ConnectionStringSerwer);
                conn.Open();

                SqlCommand cmd = new SqlCommand("DROP DATABASE " + NazwaObiektuSql(baza.database), conn);

                cmd.CommandTimeout = 0;

                cmd.ExecuteNonQuery();
                FireSetUpMessage("Usunięto bazę.");
                
            }
            
        }
        /// <summary>
        /// Returns true only if a connection to the named database opens. An empty database name
        /// returns false without trying, and any exception also gives false.
        /// </summary>
        public static bool TestujPolaczenie(DBUstawienia parametry, bool krotko)
        {
            SqlConnection conn = null;
            try
            {
                if (parametry.database.Length == 0)
                {
                    return false;
                }
                conn = new SqlConnection(parametry.ConnectionString);
                conn.Open();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                    conn = null;
                }
            }
        }
        /// <summary>
        /// Same check as TestujPolaczenie, but against the server-level connection string, so no
        /// database name is needed.
        /// </summary>
        public static bool TestujPolaczenieSerwer(DBUstawienia parametry)
        {
            SqlConnection conn = null;
            try
            {
                conn = new SqlConnection(parametry.ConnectionStringSerwer);
                conn.Open();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                    conn = null;
                }
            }
        }

        /// <summary>
        /// Saves the communication service settings through the "ustawparametrysynchro" query. A
        /// non-empty password is stored encrypted by SzyfratorRSA, and a null or empty password is
        /// stored as "".
        /// </summary>
        public void ZapiszPatametryPolaczenia_Sync(SyncUstawienia sUst)
        {
            SqlConnection conn = null;
            String zapytanie = null;
            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();
                zapytanie = "ustawparametrysynchro";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, conn) { CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania };
                cmd.Parameters.Add("@IP", SqlDbType.NVarChar, 255).Value = sUst.Adres;
                cmd.Parameters.Add("@port", SqlDbType.Int).Value = sUst.Port;
                cmd.Parameters.Add("@user", SqlDbType.NVarChar, 255).Value = sUst.Uzytkownik;
                cmd.Parameters.Add("@domena", SqlDbType.NVarChar, 255).Value = sUst.Domena;
                cmd.Parameters.Add("@haslo", SqlDbType.NVarChar, 255).Value = String.IsNullOrEmpty(sUst.Haslo) ? "" : SzyfratorRSA.F_zakodujCiag(sUst.Haslo);
                cmd.Parameters.Add("@zaawansowane", SqlDbType.Bit).Value = sUst.Zaawansowane;
                cmd.ExecuteNonQuery();
                return;
            }
            catch (Exception e)
            {
                throw TlumaczWyjatek("Błąd przy zapisie parametrów połaczenia z usługą komunikacji", e, zapytanie);
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
        }
        /// <summary>
        /// Saves the external sales system settings through the "ustawparametrygt" query. Both
        /// passwords are encrypted with SzyfratorRSA when non-empty and stored as "" otherwise. The
        /// system kind is passed as its integer enum value.
        /// </summary>
        public void ZapiszParametryPolaczenia_GT(SystemZewnetrznyUstawienia gtUst)
        {
            SqlConnection conn = null;
            String zapytanie = null;
            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();
                zapytanie = "ustawparametrygt";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, conn) { CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania };
                cmd.Parameters.Add("@serwer", SqlDbType.NVarChar, 255).Value = gtUst.Serwer;
                cmd.Parameters.Add("@podmiot", SqlDbType.NVarChar, 255).Value = gtUst.Baza;
                cmd.Parameters.Add("@uzytkownik", SqlDbType.NVarChar, 255).Value = gtUst.Uzytkownik;
                cmd.Parameters.Add("@haslo", SqlDbType.NVarChar, 255).Value = String.IsNullOrEmpty(gtUst.Haslo) ? "" : SzyfratorRSA.F_zakodujCiag(gtUst.Haslo);
                cmd.Parameters.Add("@autentykSQL", SqlDbType.Bit).Value = gtUst.AutentykacjaWindows;
                cmd.Parameters.Add("@hasloSzefa", SqlDbType.NVarChar).Value = String.IsNullOrEmpty(gtUst.HasloSzefa) ? "" : SzyfratorRSA.F_zakodujCiag(gtUst.HasloSzefa);
                cmd.Parameters.Add("@rodzajSystemu", SqlDbType.Int).Value = (int)gtUst.RodzajSystemuZewnetrznego;
                cmd.ExecuteNonQuery();
                return;
            }
            catch (Exception e)
            {
                throw TlumaczWyjatek("Błąd przy zapisie parametrów połaczenia z systemem handlowym", e, zapytanie);
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
        }
    }
}
