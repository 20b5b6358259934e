/*
 * Data-access methods of DbAPI that each open their own SqlConnection from
 * m_baza.ConnectionString, run one or more statements, and close the connection in a finally
 * block. Most statement texts and command types come from m_zapytaniaHandler by key. The
 * product-count, simplified-invoice-permission and default-document code uses SQL written inline.
 * Most failures are rethrown through TlumaczWyjatek with the query key or SQL text, so the caller
 * can see which statement failed. The default-document methods read and write global, per-user and
 * per-station settings through one shared connection and one DomyslneDokumenty object. They
 * translate between the single enum value held in memory and the pair of document type plus
 * simplified flag stored in the database.
 */
using Forest.Common;
using Forest.Common.DB;
using Forest.Licencje;
using Forest.Obiekty;
using Forest.Urzadzenia.ObiektyUstawien;
using log4net;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Net;
using System.Text;
using System.Xml;

namespace SOSDataProvider
{
    public partial class DbAPI
    {
        #region Ustawienia archiwizacji

        /// <summary>
        /// Overwrites the stored archiving parameters from p in a single non-query. What is updated
        /// depends on the query text stored under "aktualizujparametryarchiwizacji".
        /// </summary>
        public void PoprawParametryArchiwizacji(ParametryArchiwizacji p)
        {
            SqlConnection connection = null;
            // Declared outside the try so the catch can pass it to TlumaczWyjatek; if opening the
            // connection fails, it is still null at that point.
            string zapytanieKey = null;

            try
            {
                connection = new SqlConnection(m_baza.ConnectionString);
                connection.Open();

                zapytanieKey = "aktualizujparametryarchiwizacji";

                var zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(zapytanieKey);
                // The command type comes from a second lookup of the same key, so both the text
                // and its CommandType must be defined under that key.
                SqlCommand command = new SqlCommand(zapytanie.Tresc, connection)
                {
                    CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanieKey).TypZapytania
                };
                command.Parameters.Add("@Automatyczna", SqlDbType.Int).Value = p.ArchiwizacjaAutomatyczna;
                command.Parameters.Add("@LokalizacjaPlikuKopii", SqlDbType.NVarChar).Value = p.LokalizacjaPlikuKopii;
                command.Parameters.Add("@LokalizacjaRobocza", SqlDbType.NVarChar).Value = p.LokalizacjaRobocza;
                // The archive name is the only parameter given an explicit size (255 characters);
                // the other NVarChar parameters are sized from their values.
                command.Parameters.Add("@NazwaArchiwum", SqlDbType.NVarChar, 255).Value = p.NazwaPlikuArchiwum;
                command.Parameters.Add("@Kompresja", SqlDbType.Bit).Value = p.Kompresja;
                command.Parameters.Add("@Nadpisywanie", SqlDbType.Bit).Value = p.Nadpisywanie;
                command.Parameters.Add("@PokazujOkno", SqlDbType.Bit).Value = p.PokazujOkno;
                command.Parameters.Add("@SposobNazwa", SqlDbType.Int).Value = p.SposobNadawaniaNazwy;
                command.Parameters.Add("@DataGodzina", SqlDbType.Bit).Value = p.DodajDateGodzine;
                command.Parameters.Add("@ZabezpieczHaslem", SqlDbType.Bit).Value = p.ZabezpieczenieArchiwumHaslem;
                // A null or empty password is sent as an empty string; any other value is sent
                // only in the form returned by SzyfratorRSA.F_zakodujCiag.
                command.Parameters.Add("@HasloArchiwum", SqlDbType.NVarChar).Value = string.IsNullOrEmpty(p.HasloArchiwum) ? string.Empty : SzyfratorRSA.F_zakodujCiag(p.HasloArchiwum);
                command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd", ex, zapytanieKey);
            }
            finally
            {
                // The null check covers the case where the SqlConnection constructor itself threw,
                // before any connection existed to close.
                if (connection != null)
                {
                    connection.Close();
                }
            }
        }

        #endregion Ustawienia archiwizacji

        #region Zwroty

        public void PoprawZwrot(Dokument dokument)
        {
            SqlConnection connection = null;
            string zapytanieKey = null;

            try
            {
                connection = new SqlConnection(m_baza.ConnectionString);
                connection.Open();

                zapytanieKey = "poprawzwrot";

                SqlCommand command = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanieKey).Tresc, connection);

                // Like the text, the command type is fetched again by key, so a change to the
                // stored query must keep both consistent.
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanieKey).TypZapytania;

                var kosztyXml = new StringBuilder();

                // XmlWriter over a StringBuilder writes UTF-16 text into kosztyXml; the whole XML
                // is built before any parameter is bound.
                XmlWriter writer = XmlWriter.Create(kosztyXml);

                writer.WriteStartDocument();
                writer.WriteStartElement("Koszty");
                foreach (Pozycja p in dokument.Pozycje)
                {
                    // Each item becomes a Pozycja element with id and koszt attributes under a
                    // single Koszty root, so an empty Pozycje list yields an empty Koszty element.
                    writer.WriteStartElement("Pozycja");
                    writer.WriteAttributeString("id", p.Id.ToString());
                    // A missing cost is written as "-1". A present one goes through ToString with
                    // the current culture, so under a Polish culture 12.5 becomes "12,5".
                    writer.WriteAttributeString("koszt", p.Koszt.HasValue ? p.Koszt.ToString() : "-1");
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.Flush();
                // Closing the writer pushes the remaining end tags into kosztyXml; reading the
                // builder before this would give incomplete XML.
                writer.Close();

                // Every comma in the finished XML becomes a dot, turning koszt="12,5" into
                // koszt="12.5". This applies to the whole string, so it depends on no other text
                // in the XML containing a comma.
                kosztyXml.Replace(',', '.');

                command.Parameters.Add("@kosztyXML", SqlDbType.NVarChar).Value = kosztyXml.ToString();
                command.Parameters.Add("@dokumentId", SqlDbType.Int).Value = dokument.Id;
                command.Parameters.Add("@status", SqlDbType.Int).Value = dokument.Sync;

                command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd", ex, zapytanieKey);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                }
            }
        }

        #endregion Zwroty

        #region Informacja o przedatowaniu

        /// <summary>
        /// Metoda zwraca date okreslajaca kiedy wyswietlic ostrzezenie
        /// </summary>
        public DateTime ZwrocDateNastepnegoPowiadomienia(int uzytkownikId)
        {
            SqlConnection connection = null;
            string zapytanieKey = null;

            try
            {
                connection = new SqlConnection(m_baza.ConnectionString);
                connection.Open();

                zapytanieKey = "kiedypokazacostrzezenie";
                SqlCommand command = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanieKey).Tresc, connection)
                {
                    CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanieKey).TypZapytania
                };
                command.Parameters.Add("@id", SqlDbType.Int).Value = 1;

                // ExecuteScalar returns null when the query yields no rows; that case is handled
                // just below.
                object returnValue = command.ExecuteScalar();

                if (returnValue == null)
                {
                    // With no stored row, the method reports today's date.
                    return DateTime.Today;
                }
                else
                {
                    // A returned value is cast straight to DateTime, so the stored query must
                    // return a date in its first column.
                    return (DateTime)returnValue;
                }
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd", ex, zapytanieKey);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Metoda zmienia date okreslajaca kiedy wyswietlic ostrzezenie
        /// </summary>
        public void ZmienDatePowiadomienia(int uzytkownikId, DateTime data, int kreatorWykonany)
        {
            SqlConnection connection = null;
            string zapytanieKey = null;

            try
            {
                connection = new SqlConnection(m_baza.ConnectionString);
                connection.Open();
                zapytanieKey = "zmienterminostrzezenia";

                SqlCommand command = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanieKey).Tresc, connection)
                {
                    CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanieKey).TypZapytania
                };
                command.Parameters.Add("@id", SqlDbType.Int).Value = 1;
                command.Parameters.Add("@data", SqlDbType.DateTime).Value = data;
                command.Parameters.Add("@kreatorWykonany", SqlDbType.Int).Value = kreatorWykonany;

                // Writes the new date and the kreatorWykonany value together in one non-query;
                // nothing is returned or checked afterwards.
                command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd", ex, zapytanieKey);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                }
            }
        }

        public int KrokiKreatoraWykonane()
        {
            SqlConnection connection = null;
            string zapytanieKey = null;

            try
            {
                connection = new SqlConnection(m_baza.ConnectionString);
                connection.Open();

                zapytanieKey = "czykreatorwykonany";
                SqlCommand command = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanieKey).Tresc, connection)
                {
                    CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanieKey).TypZapytania
                };
                command.Parameters.Add("@id", SqlDbType.Int).Value = 1;

                // No row means ExecuteScalar returns null, which is reported as 0; any other value
                // must be an int for the cast to succeed.
                object returnValue = command.ExecuteScalar();

                if (returnValue == null)
                {
                    return 0;
                }
                else
                {
                    return (int)returnValue;
                }
            }
            catch (Exception ex)
            {
                // Unlike the other methods here, a failure is logged and reported as 0 instead of
                // being rethrown, so a caller sees the same result for a database error and for a
                // stored 0.
                log.Error("PobieranieFlagWykonaniaKreatoraVAT", ex);
                return 0;
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                }
            }
        }

        #endregion Informacja o przedatowaniu

        #region Stanowiska kasowe (SprzedazRow)

        /// <summary>
        /// Finds the POS station this machine runs as and returns the first matching station, or
        /// null when none matches. A station matches when its NazwaSieciowa equals the DNS host
        /// name of "localhost", compared case-insensitively, and its type is POS.
        /// </summary>
        public StanowiskoUstawienia Stanowisko_ZwrocBiezace_POS()
        {
            try
            {
                List<StanowiskoUstawienia> listaStanowisk = Stanowiska_ZwrocListe(false);

                // The host name comes from resolving "localhost" through Dns; a resolution failure
                // ends in the catch below like any other error.
                string nazwa = System.Net.Dns.GetHostEntry("localhost").HostName;

                foreach (StanowiskoUstawienia stanowisko in listaStanowisk)
                {
                    if (string.Equals(stanowisko.NazwaSieciowa, nazwa, StringComparison.OrdinalIgnoreCase)
                        && stanowisko.TypStanowiska == StanowiskoUstawienia.TypEnum.POS)
                    {
                        // When the station has a scale, its Waga is swapped for the entry from
                        // Wagi_ZwrocListe with the same Id, so the caller gets that list's object.
                        // If no entry matches, the original object stays.
                        if (stanowisko.Waga != null)
                        {
                            foreach (WagaUstawienia waga in Wagi_ZwrocListe())
                            {
                                if (waga.Id == stanowisko.Waga.Id)
                                {
                                    stanowisko.Waga = waga;
                                    break;
                                }
                            }
                        }
                        return stanowisko;
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                // The message embeds the original exception text; null is passed as the query key
                // because the failure may come from either list call or from name resolution.
                throw TlumaczWyjatek($"Wystąpił błąd przy pobieraniu danych stanowiska POS: {ex.Message}", ex, null);
            }
        }

        #endregion Stanowiska kasowe (SprzedazRow)

        #region Towary

        public bool SaTowary()
        {
            SqlConnection connection = null;
            // Stays null here because the SQL is inline text, so TlumaczWyjatek receives no key.
            string zapytanieKey = null;

            try
            {
                connection = new SqlConnection(m_baza.ConnectionString);
                connection.Open();

                SqlCommand command = new SqlCommand("select count(*) from twr__Towary", connection)
                { CommandType = CommandType.Text };

                // count(*) without GROUP BY always returns one integer row, so the cast meets no
                // null; any count above zero gives true.
                return ((int)command.ExecuteScalar() > 0 ? true : false);
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("SaTowary", ex, zapytanieKey);
            }
            finally
            {
                if (connection != null) connection.Close();
            }
        }

        #endregion

        #region Dokumenty

        /// <summary>
        /// Sprawdza czy podany dokument jest powiązany z grupą dokumentów
        /// </summary>
        /// <param name="idDokumentu">Id dokumentu</param>
        /// <returns><b>true</b> - dokument należy do grupy dokumentów, <b>false</b> - dokument nie należy do grupy dokumentów</returns>
        public bool CzyDokumentGrupowany(int idDokumentu)
        {
            SqlConnection connection = null;
            string zapytanieKey = "czydokumentgrupowany";
            ZapytanieSQL zapytanieSQL = null;

            try
            {
                connection = new SqlConnection(m_baza.ConnectionString);
                connection.Open();

                zapytanieSQL = m_zapytaniaHandler.F_zwrocZapytanie(zapytanieKey);

                SqlCommand command = new SqlCommand(zapytanieSQL.Tresc, connection)
                {
                    CommandType = zapytanieSQL.TypZapytania
                };
                command.Parameters.Add("@idDokumentu", SqlDbType.Int).Value = idDokumentu;

                object returnValue = command.ExecuteScalar();

                // Any non-int result counts as not grouped, including null when no row comes back
                // and DBNull. An int counts as grouped only when it is above zero, for example 2
                // gives true and 0 gives false.
                if (returnValue is int)
                {
                    return (int)returnValue > 0;
                }

                return false;
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("CzyDokumentGrupowany", ex, zapytanieKey);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Sprawdza czy podany dokument jest zwracany
        /// </summary>
        /// <param name="idDokumentu">Id dokumentu</param>
        /// <returns><b>true</b> - dokument jest zwracany, <b>false</b> - dokument nie jest zwracany</returns>
        public bool CzyDokumentZwracany(int idDokumentu)
        {
            SqlConnection connection = null;
            string zapytanieKey = "czydokumentzwracany";
            ZapytanieSQL zapytanieSQL = null;

            try
            {
                connection = new SqlConnection(m_baza.ConnectionString);
                connection.Open();

                zapytanieSQL = m_zapytaniaHandler.F_zwrocZapytanie(zapytanieKey);

                SqlCommand command = new SqlCommand(zapytanieSQL.Tresc, connection)
                {
                    CommandType = zapytanieSQL.TypZapytania
                };
                command.Parameters.Add("@dokumentId", SqlDbType.Int).Value = idDokumentu;

                object returnValue = command.ExecuteScalar();

                // Same rule as in CzyDokumentGrupowany: only a positive int result means the
                // document is being returned; null, DBNull or 0 give false.
                if (returnValue is int)
                {
                    return (int)returnValue > 0;
                }

                return false;
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("CzyDokumentZwracany", ex, zapytanieKey);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                }
            }
        }

        #endregion Dokumenty

        #region Rozdzielczość ekranu

        /// <summary>
        /// Returns null when the query yields no row and 768 when the "minimum" column is NULL.
        /// Otherwise it returns that column's value, for example a stored 720 gives 720.
        /// </summary>
        public int? Rozdzielczosc()
        {
            SqlConnection conn = null;
            SqlDataReader reader = null;
            string zapytanieKey = "PodajRozdzielczosc";
            ZapytanieSQL zapytanieSQL = null;

            try
            {
                int? minimum = null;

                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();

                zapytanieSQL = m_zapytaniaHandler.F_zwrocZapytanie(zapytanieKey);

                SqlCommand cmd = new SqlCommand(zapytanieSQL.Tresc, conn)
                {
                    CommandType = zapytanieSQL.TypZapytania
                };

                reader = cmd.ExecuteReader();

                if (reader.Read())
                {
                    minimum = (reader["minimum"] == DBNull.Value ? (int?)768 : (int)reader["minimum"]);
                }

                // The reader is closed on the success path only; the finally block below handles
                // just the connection.
                reader.Close();
                reader.Dispose();

                return minimum;
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd", ex, zapytanieKey);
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
        /// Runs the "PrzywrocMultidokumenty" statement only when the station's Wysokosc is below
        /// 768. At 768 or more, nothing happens and no connection is opened.
        /// </summary>
        private void PoprawMultidokumenty(StanowiskoUstawienia stanowiskoUstawienia)
        {
            //.Obsługa problemów z informacją o multidokumentach wynikających ze zmiany rozdzielczości
            if (stanowiskoUstawienia.Wysokosc < 768)
            {
                SqlConnection conn = null;
                string zapytanieKey = "PrzywrocMultidokumenty";
                ZapytanieSQL zapytanieSQL = null;

                try
                {
                    conn = new SqlConnection(m_baza.ConnectionString);
                    conn.Open();

                    zapytanieSQL = m_zapytaniaHandler.F_zwrocZapytanie(zapytanieKey);

                    SqlCommand cmd = new SqlCommand(zapytanieSQL.Tresc, conn)
                    {
                        CommandType = zapytanieSQL.TypZapytania
                    };

                    cmd.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    throw TlumaczWyjatek("Błąd", ex, zapytanieKey);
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

        #endregion Rozdzielczość ekranu

        /// <summary>
        /// Gets the required version from numerWersjiBazy through
        /// NumerWersji.PobierzNumerWersjiBazy. Returns true when ZwrocWersjeBazy() is equal to or
        /// newer than it.
        /// </summary>
        private bool SprawdzWersjeBazyDanych(string numerWersjiBazy)
        {
            NumerWersji numerWersji = NumerWersji.PobierzNumerWersjiBazy(numerWersjiBazy);

            // Versions are compared segment by segment as numbers, so "1.10" is ahead of "1.9"
            // and "2.0" is ahead of "1.9.5". Missing segments count as zero.
            return PorownajWersje(ZwrocWersjeBazy(), numerWersji.WersjaBazy) >= 0;
        }

        /// <summary>
        /// Returns a negative value, zero or a positive value as wersjaA is older than, equal to or
        /// newer than wersjaB, stopping at the first differing segment. For example, "3.2.1"
        /// against "3.2" compares 3 with 3, 2 with 2, then 1 with the missing segment read as 0,
        /// and returns 1.
        /// </summary>
        private static int PorownajWersje(string wersjaA, string wersjaB)
        {
            string[] segmentyA = wersjaA.Split('.');
            string[] segmentyB = wersjaB.Split('.');
            for (int i = 0; i < Math.Max(segmentyA.Length, segmentyB.Length); i++)
            {
                // int.Parse throws FormatException for a non-numeric segment such as "2a", and
                // also for the empty segment produced by a trailing dot as in "1.". Both strings
                // must therefore be plain dotted numbers.
                int a = i < segmentyA.Length ? int.Parse(segmentyA[i]) : 0;
                int b = i < segmentyB.Length ? int.Parse(segmentyB[i]) : 0;
                if (a != b)
                {
                    return a.CompareTo(b);
                }
            }
            return 0;
        }

        #region Paragon - SprzedazRow

        public int Paragon_ZwrocIdPowiazanego(int paragonid)
        {
            SqlConnection conn = null;
            string zapytanieKey = "ParagonZworcIdPowiazanego";
            ZapytanieSQL zapytanieSQL = null;

            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();

                zapytanieSQL = m_zapytaniaHandler.F_zwrocZapytanie(zapytanieKey);

                SqlCommand cmd = new SqlCommand(zapytanieSQL.Tresc, conn)
                {
                    CommandType = zapytanieSQL.TypZapytania
                };
                // AddWithValue infers the parameter type from the C# int, so @paragonid is sent as
                // an int without an explicit SqlDbType.
                cmd.Parameters.AddWithValue("@paragonid", paragonid);
                cmd.Parameters.Add("@odp", SqlDbType.Int);
                cmd.Parameters["@odp"].Direction = ParameterDirection.Output;

                cmd.ExecuteNonQuery();
                // The output value is available only after execution. It is cast directly to int,
                // so a NULL output raises an exception that the catch passes to TlumaczWyjatek.
                return (int)cmd.Parameters["@odp"].Value;
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd", ex, zapytanieKey);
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

        #endregion Paragon - SprzedazRow

        #region Faktura uproszczona

        /// <summary>
        /// Metoda pobiera uprawnienia
        /// pobiera liste uprawnien
        /// </summary>
        public Dictionary<int, UprawnienieFSu> PobierzUprawnieniaFakturUproszczonych()
        {
            // The LEFT JOIN keeps every role in upr_Role but joins only rows for permission 92.
            // JestUprawnienie is therefore 1 when the role has that permission and 0 when it does
            // not, and roles come back ordered by rol_Id.
            string sqlQuery = @"SELECT rol_Id IdRoli, rol_Nazwa NazwaRoli, (CASE WHEN RoleUpr.rup_UprawnienieId IS NULL THEN 0 ELSE 1 END) AS JestUprawnienie FROM upr_Role Role LEFT JOIN upr_RoleUprawnienia RoleUpr ON Role.rol_Id = RoleUpr.rup_RolaId AND RoleUpr.rup_UprawnienieId = 92 ORDER BY rol_Id";
            SqlConnection sqlConn = null;
            SqlDataReader sqlReader = null;
            // Keyed by role id; the caller can change the flags and pass the same dictionary to
            // ZapiszUprawnieniaFakturUproszczonych.
            Dictionary<int, UprawnienieFSu> slownikUprawnien = new Dictionary<int, UprawnienieFSu>();
            try
            {
                sqlConn = new SqlConnection(m_baza.ConnectionString);
                sqlConn.Open();
                var sqlCmd = new SqlCommand(sqlQuery, sqlConn)
                { CommandType = CommandType.Text };
                sqlReader = sqlCmd.ExecuteReader();

                while (sqlReader.Read())
                {
                    int idRoli = (int)sqlReader["IdRoli"];
                    string nazwaRoli = sqlReader["NazwaRoli"].ToString();
                    // JestUprawnienie is only ever 0 or 1 from the CASE expression, so 1 maps to
                    // true and 0 to false.
                    bool jestUprawnione = Convert.ToBoolean((int)sqlReader["JestUprawnienie"]);
                    var uprawnienie = new UprawnienieFSu(nazwaRoli, jestUprawnione);
                    // A role id seen a second time is skipped, so the first row for each role
                    // wins.
                    if (!slownikUprawnien.ContainsKey(idRoli))
                    {
                        slownikUprawnien.Add(idRoli, new UprawnienieFSu(nazwaRoli, jestUprawnione));
                    }
                }
                return slownikUprawnien;
            }
            catch (Exception ex)
            {
                // The full SQL text, not a query key, is handed to TlumaczWyjatek here.
                throw TlumaczWyjatek("PobierzUprawnieniaFSU", ex, sqlQuery);
            }
            finally
            {
                if (sqlReader != null)
                {
                    sqlReader.Close();
                    sqlReader.Dispose();
                }
                if (sqlConn != null)
                {
                    sqlConn.Close();
                    sqlConn.Dispose();
                }
            }
        }

        /// <summary>
        /// Wpisuje uprawnienia do bazy
        /// </summary>
        /// <param name="slownikUprawnien">Slownik uprawnien</param>
        public void ZapiszUprawnieniaFakturUproszczonych(Dictionary<int, UprawnienieFSu> slownikUprawnien)
        {
            // Guarded by IF NOT EXISTS, so granting permission 92 to a role that already has it
            // adds no second row. The delete below likewise does nothing when the row is absent.
            string sqlQueryInsert = @"IF NOT EXISTS (SELECT * FROM upr_RoleUprawnienia WHERE rup_RolaId = @idRoli
            AND rup_UprawnienieId = 92)
            INSERT INTO upr_RoleUprawnienia (rup_RolaId, rup_UprawnienieId, rup_Opis, rup_rekModyfikacja,
            rup_rekModyfikacjaKto, rup_rekUtworzenie, rup_rekUtworzenieKto) VALUES (@idRoli, 92, '', NULL, NULL, NULL,
            NULL)";

            string sqlQueryDelete = @"DELETE FROM upr_RoleUprawnienia
            WHERE rup_RolaId = @idRoli
            AND rup_UprawnienieId = 92";

            SqlConnection sqlConn = null;
            SqlCommand sqlCmd = null;

            try
            {
                sqlConn = new SqlConnection(m_baza.ConnectionString);
                sqlConn.Open();
                // One command is reused for every role: @idRoli is bound once, and only
                // CommandText and the parameter value change before each execution.
                sqlCmd = new SqlCommand(string.Empty, sqlConn);
                sqlCmd.CommandType = CommandType.Text;
                sqlCmd.Parameters.AddWithValue("@idRoli", 0);

                // Each role's statement runs and commits on its own, so an error partway through
                // leaves the roles already processed changed.
                foreach (KeyValuePair<int, UprawnienieFSu> kvp in slownikUprawnien)
                {
                    try
                    {
                        // A true CzyJestUprawnienie grants permission 92 through the insert; false
                        // removes it through the delete.
                        sqlCmd.CommandText = kvp.Value.CzyJestUprawnienie ? sqlQueryInsert : sqlQueryDelete;
                        sqlCmd.Parameters["@idRoli"].Value = kvp.Key;
                        sqlCmd.ExecuteNonQuery();
                    }
                    catch (Exception exSql)
                    {
                        throw TlumaczWyjatek("ZapiszUprawnieniaFSU", exSql, string.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (sqlConn != null)
                {
                    sqlConn.Close();
                    sqlConn.Dispose();
                }
            }
        }

        #endregion Faktura uproszczona

        #region Domyślne typy dokumentów

        /// <summary>
        /// Metoda zwraca globalne, stanowiskowe oraz użytkownika ustawienia domyślnego dokumentu
        /// </summary>
        /// <returns>Wszystkie ustawienia</returns>
        public DomyslneDokumenty PobierzTypyDomyslnychDokumentow()
        {
            SqlConnection conn = null;
            // Starts from a fresh DomyslneDokumenty, so any setting the queries do not fill keeps
            // the default of that class.
            DomyslneDokumenty domyslneDokumenty = new DomyslneDokumenty();

            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();

                // All three readers run one after another on this one connection. Each helper
                // closes its reader in its finally because a SqlConnection without multiple active
                // result sets allows only one open reader at a time.
                PobierzDomyslnyGlobalnie(conn, domyslneDokumenty);
                PobierzDomyslnyUzytkownicy(conn, domyslneDokumenty);
                PobierzDomyslnyStanowiska(conn, domyslneDokumenty);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }

            return domyslneDokumenty;
        }

        /// <summary>
        /// Dodaje do przekazanego obiektu dane dotyczące ustawienia domyślnego dokumentu dla wygenerownaych dokumentów globalnie
        /// </summary>
        private void PobierzDomyslnyGlobalnie(SqlConnection conn, DomyslneDokumenty dokumenty)
        {
            // Only the first row of v_ParametrySprzedazy is read; if the view is empty,
            // DokumentGlobalny is left untouched.
            string sqlQuery = @"SELECT [DokumentDomyslny], [DomyslnyUproszczony] FROM v_ParametrySprzedazy";
            SqlCommand cmd = null;
            SqlDataReader rdr = null;

            try
            {
                cmd = new SqlCommand(sqlQuery, conn)
                { CommandType = CommandType.Text };

                rdr = cmd.ExecuteReader();

                if (rdr.Read())
                {
                    // The column is cast directly to the enum, so a NULL here throws and is
                    // reported through TlumaczWyjatek.
                    TypDokumentuPustyEnum domyslnyTyp = (TypDokumentuPustyEnum)rdr["DokumentDomyslny"];
                    bool czyUproszczony = (bool)rdr["DomyslnyUproszczony"];

                    // The database keeps a document type plus a simplified flag, while the object
                    // keeps one value. ParagonZwykly with the flag set becomes FakturaUproszczona,
                    // and any other type keeps its value whatever the flag is.
                    // ZapiszDomyslnyDokumentGlobalnie reverses this mapping.
                    if (domyslnyTyp == TypDokumentuPustyEnum.ParagonZwykly && czyUproszczony == true)
                        domyslnyTyp = TypDokumentuPustyEnum.FakturaUproszczona;

                    dokumenty.DokumentGlobalny = domyslnyTyp;
                }
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("DomyslnyDokumentGlobalny", ex, sqlQuery);
            }
            finally
            {
                if (rdr != null)
                {
                    rdr.Close();
                    rdr.Dispose();
                }
                if (cmd != null)
                {
                    cmd.Dispose();
                }
            }
        }

        /// <summary>
        /// Dodaje do przekazanego obiektu dane dotyczące ustawienia domyślnego dokumentu dla wygenerownaych dokumentów per stanowisko
        /// </summary>
        private void PobierzDomyslnyStanowiska(SqlConnection conn, DomyslneDokumenty dokumenty)
        {
            // Reads only POS stations that are not templates (Wzorzec = 0); each row is added to
            // the object through DodajDokumentStanowiska.
            string sqlQuery = "SELECT [Id], [SieciowaPOS], [NazwaPOS], [DokumentDomyslny] FROM [v_StanowiskaSklep] WHERE [Wzorzec]=0 AND [StanowiskoPOS] = 1";
            SqlCommand cmd = null;
            SqlDataReader rdr = null;

            try
            {
                cmd = new SqlCommand(sqlQuery, conn)
                { CommandType = CommandType.Text };
                rdr = cmd.ExecuteReader();

                while (rdr.Read())
                {
                    int id = (int)rdr["Id"];
                    string sieciowaStanowiska = rdr["SieciowaPOS"].ToString();
                    string nazwaStanowiska = rdr["NazwaPOS"].ToString();

                    // Column index 3 is DokumentDomyslny, and a NULL there becomes Brak. Stations
                    // have no simplified flag, so no FakturaUproszczona mapping is applied.
                    TypDokumentuPustyEnum domyslnyTyp = rdr.IsDBNull(3) ? TypDokumentuPustyEnum.Brak : (TypDokumentuPustyEnum)rdr["DokumentDomyslny"];

                    dokumenty.DodajDokumentStanowiska(id, sieciowaStanowiska, nazwaStanowiska, domyslnyTyp);
                }
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("DomyslnyDokumentStanowiska", ex, sqlQuery);
            }
            finally
            {
                if (rdr != null)
                {
                    rdr.Close();
                    rdr.Dispose();
                }
                if (cmd != null)
                {
                    cmd.Dispose();
                }
            }
        }

        /// <summary>
        /// Dodaje do przekazanego obiektu dane dotyczące ustawienia domyślnego dokumentu dla wygenerownaych dokumentów per użytkownik
        /// </summary>
        private void PobierzDomyslnyUzytkownicy(SqlConnection conn, DomyslneDokumenty dokumenty)
        {
            string sqlQuery = @"SELECT uzt_Id [Id],
                uzt_Identyfikator [Identyfikator],
                uzt_Imie [Imie],
                uzt_Nazwisko [Nazwisko],
                uzt_DokDomyslny [DokDomyslny],
                uzt_DomyslnyDokUproszczony [CzyUproszczony]
                FROM pdm_Uzytkownicy";
            SqlCommand cmd = null;
            SqlDataReader rdr = null;

            try
            {
                cmd = new SqlCommand(sqlQuery, conn)
                { CommandType = CommandType.Text };
                rdr = cmd.ExecuteReader();

                while (rdr.Read())
                {
                    int id = (int)rdr["Id"];
                    string identyfikator = rdr["Identyfikator"].ToString();
                    string imie = rdr["Imie"].ToString();
                    string nazwisko = rdr["Nazwisko"].ToString();

                    // Column index 4 is DokDomyslny, and a NULL there becomes Brak. CzyUproszczony
                    // is cast straight to bool, so that column must not be NULL.
                    TypDokumentuPustyEnum domyslnyTyp = rdr.IsDBNull(4) ? TypDokumentuPustyEnum.Brak : (TypDokumentuPustyEnum)rdr["DokDomyslny"];
                    bool czyUproszczony = (bool)rdr["CzyUproszczony"];
                    // Same pairing rule as for the global setting: a user stored as ParagonZwykly
                    // with the flag set is shown as FakturaUproszczona.
                    if (domyslnyTyp == TypDokumentuPustyEnum.ParagonZwykly && czyUproszczony == true)
                        domyslnyTyp = TypDokumentuPustyEnum.FakturaUproszczona;

                    dokumenty.DodajDokumentUzytkownika(id, identyfikator, imie, nazwisko, domyslnyTyp);
                }
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("DomyslnyDokumentUzytkownicy", ex, sqlQuery);
            }
            finally
            {
                if (rdr != null)
                {
                    rdr.Close();
                    rdr.Dispose();
                }
                if (cmd != null)
                {
                    cmd.Dispose();
                }
            }
        }

        /// <summary>
        /// Zapisuje zmiany w obsłudze typu domyślnego dokumentu, które zostały dokonane na formularzu
        /// </summary>
        /// <param name="dokDomyslne">domyślne dokumenty</param>
        public void ZapiszUstawieniaDomyslnychDokumentow(DomyslneDokumenty dokDomyslne)
        {
            SqlConnection conn = null;

            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();

                // Saves stations, then users, then the global setting, each with its own command
                // on this connection. There is no enclosing transaction, so a failure in a later
                // step leaves the earlier steps already saved.
                ZapiszDomyslneDlaStanowisk(conn, dokDomyslne);
                ZapiszDomyslneDlaUzytkownikow(conn, dokDomyslne);
                ZapiszDomyslnyDokumentGlobalnie(conn, dokDomyslne);
            }
            catch (Exception ex)
            {
                throw ex;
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
        /// Zapisuje zmiany we wszystkich stanowiskach
        /// </summary>
        /// <param name="dokDomyslne">domyślne dokumenty</param>
        private void ZapiszDomyslneDlaStanowisk(SqlConnection conn, DomyslneDokumenty dokDomyslne)
        {
            // Updates one pdm_Stanowiska row per dictionary entry; an id with no matching row
            // updates nothing and raises no error.
            string sqlQuery = @"UPDATE pdm_Stanowiska SET [pos_DokDomyslny] = @domyslnyDokument WHERE [pos_Id] = @idStanowiska";
            SqlCommand cmd = null;

            try
            {
                cmd = new SqlCommand(sqlQuery, conn);
                cmd.Parameters.Add("@idStanowiska", SqlDbType.Int);
                cmd.Parameters.Add("@domyslnyDokument", SqlDbType.Int);

                foreach (var stanowisko in dokDomyslne.DokumentyStanowisk)
                {
                    cmd.Parameters["@idStanowiska"].Value = stanowisko.Key;
                    // The enum is written as its integer value with no translation, so Brak is
                    // stored as the integer of Brak, not as NULL.
                    cmd.Parameters["@domyslnyDokument"].Value = (int)stanowisko.Value.DomyslnyDokument;

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("ZapisDomyslnychDokumentowStanowiska", ex, sqlQuery);
            }
            finally
            {
                if (cmd != null)
                    cmd.Dispose();
            }
        }

        /// <summary>
        /// Zapisuje zmiany dla wszystkich użytkowników
        /// </summary>
        /// <param name="dokDomyslne">Domyślne dokumenty</param>
        private void ZapiszDomyslneDlaUzytkownikow(SqlConnection conn, DomyslneDokumenty dokDomyslne)
        {
            string sqlQuery = @"UPDATE [pdm_Uzytkownicy] SET [uzt_DokDomyslny] = @domyslnyDokument, [uzt_DomyslnyDokUproszczony] = @domyslnyUproszczony WHERE [uzt_Id] = @idUzytkownika";
            SqlCommand cmd = null;

            try
            {
                cmd = new SqlCommand(sqlQuery, conn);
                cmd.Parameters.Add("@idUzytkownika", SqlDbType.Int);
                cmd.Parameters.Add("@domyslnyDokument", SqlDbType.Int);
                cmd.Parameters.Add("@domyslnyUproszczony", SqlDbType.Int);

                foreach (var uzytkownik in dokDomyslne.DokumentyUzytkownikow)
                {
                    cmd.Parameters["@idUzytkownika"].Value = uzytkownik.Key;
                    // Reverses the read mapping: Brak is stored as NULL, FakturaUproszczona as
                    // ParagonZwykly, and any other type as its integer. For example, a user set to
                    // FakturaUproszczona is stored as ParagonZwykly with the flag set, and
                    // PobierzDomyslnyUzytkownicy reads that back as FakturaUproszczona.
                    if (uzytkownik.Value.DomyslnyDokument == TypDokumentuPustyEnum.Brak)
                        cmd.Parameters["@domyslnyDokument"].Value = System.DBNull.Value;
                    else if (uzytkownik.Value.DomyslnyDokument == TypDokumentuPustyEnum.FakturaUproszczona)
                        cmd.Parameters["@domyslnyDokument"].Value = (int)TypDokumentuPustyEnum.ParagonZwykly;
                    else
                        cmd.Parameters["@domyslnyDokument"].Value = (int)uzytkownik.Value.DomyslnyDokument;
                    // The flag is set only for FakturaUproszczona and cleared for every other
                    // choice, including Brak.
                    cmd.Parameters["@domyslnyUproszczony"].Value = (uzytkownik.Value.DomyslnyDokument == TypDokumentuPustyEnum.FakturaUproszczona);

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("ZapisDomyslnychDokumentowUzytkownicy", ex, sqlQuery);
            }
            finally
            {
                if (cmd != null)
                    cmd.Dispose();
            }
        }

        /// <summary>
        /// Zapisuje zmiany dla domyślnego dokumentu globalnego
        /// </summary>
        /// <param name="dokDomyslne">Domyślne dokumenty</param>
        private void ZapiszDomyslnyDokumentGlobalnie(SqlConnection conn, DomyslneDokumenty dokDomyslne)
        {
            // Only the parameter row with prm_Id = 1 is updated; if that row is missing, the
            // statement affects nothing.
            string sqlQuery = @"UPDATE fst_Parametry SET prm_DokDomyslny = @domyslnyDokument, prm_DomyslnyDokUproszczony = @domyslnyUproszczony WHERE prm_Id = 1";
            SqlCommand cmd = null;

            try
            {
                cmd = new SqlCommand(sqlQuery, conn);
                cmd.Parameters.Add("@domyslnyDokument", SqlDbType.Int);
                cmd.Parameters.Add("@domyslnyUproszczony", SqlDbType.Int);

                // FakturaUproszczona is saved as ParagonZwykly with the flag set. Unlike for
                // users, Brak is not saved as NULL but as RachunekVatWewnetrzny, so reading it
                // back gives RachunekVatWewnetrzny rather than Brak. Other values are saved as
                // their integer.
                cmd.Parameters["@domyslnyDokument"].Value = dokDomyslne.DokumentGlobalny == TypDokumentuPustyEnum.FakturaUproszczona ? (int)TypDokumentuPustyEnum.ParagonZwykly :
                                                            dokDomyslne.DokumentGlobalny == TypDokumentuPustyEnum.Brak ? (int)TypDokumentuPustyEnum.RachunekVatWewnetrzny : (int)dokDomyslne.DokumentGlobalny;
                cmd.Parameters["@domyslnyUproszczony"].Value = dokDomyslne.DokumentGlobalny == TypDokumentuPustyEnum.FakturaUproszczona;

                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("ZapisDomyslnychDokumentowGlobalnie", ex, sqlQuery);
            }
            finally
            {
                if (cmd != null)
                    cmd.Dispose();
            }
        }

        #endregion

        #region Wzorce

        /// <summary>
        /// Calls the stored procedure for graphic printouts when graficzne is set, then the one for
        /// text printouts when tekstowe is set. With both false, only a connection is opened and
        /// closed.
        /// </summary>
        public void UstawWzorce2013(bool tekstowe, bool graficzne)
        {
            string sqlStoredProceduresGraficzne = @"[sp_ZmienWydrukiGraficzneNa2013]";
            string sqlStoredProceduresTekstowe = @"[sp_ZmienWydrukiTekstoweNa2013]";
            SqlConnection sqlConn = null;
            SqlCommand sqlCmd = null;

            try
            {
                sqlConn = new SqlConnection(m_baza.ConnectionString);
                sqlConn.Open();
                // One command of type StoredProcedure is reused; only its CommandText changes
                // between the two calls.
                sqlCmd = new SqlCommand(string.Empty, sqlConn);
                sqlCmd.CommandType = CommandType.StoredProcedure;

                // The graphic procedure runs first; if it fails, the exception leaves the method
                // and the text procedure is not called.
                if (graficzne)
                {
                    try
                    {
                        sqlCmd.CommandText = sqlStoredProceduresGraficzne;
                        sqlCmd.ExecuteNonQuery();
                    }
                    catch (Exception exSql)
                    {
                        throw TlumaczWyjatek("ZmianaWzorcowGraficznych2013", exSql, sqlStoredProceduresGraficzne);
                    }
                }

                if (tekstowe)
                {
                    try
                    {
                        sqlCmd.CommandText = sqlStoredProceduresTekstowe;
                        sqlCmd.ExecuteNonQuery();
                    }
                    catch (Exception exSql)
                    {
                        throw TlumaczWyjatek("ZmianaWzorcowTekstowych2013", exSql, sqlStoredProceduresTekstowe);
                    }
                }
            }
            finally
            {
                // There is no outer catch: the inner catches already translate errors, and this
                // block disposes the command before closing the connection.
                if (sqlCmd != null)
                    sqlCmd.Dispose();

                if (sqlConn != null)
                {
                    sqlConn.Close();
                    sqlConn.Dispose();
                }
            }
        }
        #endregion
    }
}
