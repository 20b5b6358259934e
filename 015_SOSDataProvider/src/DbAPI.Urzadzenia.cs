/*
 * Reads and writes device settings rows in SQL Server for fiscal printers, displays, scales, RS
 * readers and text printers. Every method follows one pattern: it opens a new SqlConnection from
 * m_baza.ConnectionString and looks up the query text and command type by a fixed key through
 * m_zapytaniaHandler.F_zwrocZapytanie. It then binds parameters from a settings object or maps
 * reader rows into new settings objects, executes, and closes the connection in finally. Add
 * methods return the new row's key from an output @id parameter. Any failure is rethrown through
 * TlumaczWyjatek together with the query key, so callers get one translated exception type per
 * operation.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO.Ports;
using Forest.Common.DB;
using Forest.Obiekty;
using Forest.Urzadzenia.ObiektyUstawien;
using log4net;

namespace SOSDataProvider
{
    public partial class DbAPI
    {
        #region DRUKARKI FISKALNE
        public int DrukarkiFiskalne_Dodaj(DrukarkaFiskalnaUstawienia fp)
        {
            // Declared outside the try so that finally can close it; it stays null if the
            // constructor throws, for example on a malformed connection string.
            SqlConnection sqlCon = null;
            // Stays null until just before the query is looked up, so a failure while opening the
            // connection reaches TlumaczWyjatek with no query name.
            string nazwaZapytania = null;
            try
            {
                // Each call opens its own connection and closes it in finally, so no connection or
                // transaction is shared between the methods here.
                sqlCon = new SqlConnection(m_baza.ConnectionString);
                sqlCon.Open();
                nazwaZapytania = "nowadrukarkafiskalna";
                // F_zwrocZapytanie is called twice with the same key, once for the SQL text and
                // once for the CommandType, so the stored query decides whether this runs as text
                // or as a stored procedure.
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, sqlCon) { CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania };
                cmd.Parameters.Add("@nazwaUrzadzenia", SqlDbType.NVarChar, 50).Value = fp.NazwaUrzadzenia;
                cmd.Parameters.Add("@nazwaKonfiguracjiFiskalnej", SqlDbType.NVarChar).Value = fp.NazwaKonfiguracjiFiskalnej;
                // ToString is called on AdresSerwisu, so a null address throws
                // NullReferenceException here before anything reaches the database; the catch
                // below turns it into the translated error.
                cmd.Parameters.Add("@adresSerwisu", SqlDbType.NVarChar, 80).Value = fp.AdresSerwisu.ToString();
                cmd.Parameters.Add("@domyslna", SqlDbType.Bit).Value = fp.Domyslna;
                cmd.Parameters.Add("@drukujNrSys", SqlDbType.Bit).Value = fp.DrukujNumerSystemowy;
                cmd.Parameters.Add("@dodatkowaLinia1", SqlDbType.VarChar).Value = fp.DodatkowaLinia1;
                cmd.Parameters.Add("@dodatkowaLinia2", SqlDbType.VarChar).Value = fp.DodatkowaLinia2;
                // The line-type enums are sent as their integer values, so the stored numbers
                // follow the enum's underlying values and change if those values are renumbered.
                cmd.Parameters.Add("@typLinii1", SqlDbType.Int).Value = (int)fp.TypLinii1;
                cmd.Parameters.Add("@typLinii2", SqlDbType.Int).Value = (int)fp.TypLinii2;
                cmd.Parameters.Add("@protokol", SqlDbType.VarChar).Value = fp.Protokol;
                cmd.Parameters.Add("@drukujRabaty", SqlDbType.Bit).Value = fp.DrukujRabaty;
                // The recycling-fee rate is sent unchanged on insert, unlike the update path,
                // which filters it down to one character or empty.
                cmd.Parameters.Add("@stawkaOplatyRec", SqlDbType.VarChar).Value = fp.StawkaOplatyRecyklingowej;
                // Output-only parameter: the query must assign it, otherwise its Value stays
                // DBNull and the int cast on the return line throws.
                cmd.Parameters.Add("@id", SqlDbType.Int).Direction = ParameterDirection.Output;
                cmd.ExecuteNonQuery();
                // Read only after ExecuteNonQuery has completed, because output parameter values
                // are filled in when the command finishes.
                return (int)cmd.Parameters["@id"].Value;
            }
            catch (Exception ex)
            {
                // TlumaczWyjatek builds the exception that is thrown; the original exception and
                // the query key are handed to it, and finally still closes the connection before
                // the exception leaves.
                throw TlumaczWyjatek("Błąd przy dodawaniu drukarki fiskalnej", ex, nazwaZapytania);
            }
            finally
            {
                // Close followed by Dispose runs on both the success and the failure path; the
                // null check covers the case where the SqlConnection constructor itself failed.
                if (sqlCon != null)
                {
                    sqlCon.Close();
                    sqlCon.Dispose();
                }
            }
        }

        /// <summary>
        /// Deletes the fiscal printer whose key is p; no row count is checked, so an unknown key
        /// completes without error unless the query raises one.
        /// </summary>
        public void DrukarkiFiskalne_Usun(int p)
        {
            SqlConnection sqlCon = null;
            string nazwaZapytania = null;
            try
            {
                sqlCon = new SqlConnection(m_baza.ConnectionString);
                sqlCon.Open();
                nazwaZapytania = "usundrukarkefiskalna";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, sqlCon) { CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania };
                cmd.Parameters.Add("@id", SqlDbType.Int).Value = p;
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd przy usuwaniu drukarki fiskalnej", ex, nazwaZapytania);
            }
            finally
            {
                if (sqlCon != null)
                {
                    sqlCon.Close();
                    sqlCon.Dispose();
                }
            }
        }

        /// <summary>
        /// Updates the fiscal printer row keyed by fp.Id with all of fp's fields, through the
        /// "poprawdrukarkefiskalna" query.
        /// </summary>
        public void DrukarkiFiskalne_Popraw(DrukarkaFiskalnaUstawienia fp)
        {
            SqlConnection sqlCon = null;
            string nazwaZapytania = null;
            try
            {
                sqlCon = new SqlConnection(m_baza.ConnectionString);
                sqlCon.Open();
                nazwaZapytania = "poprawdrukarkefiskalna";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, sqlCon) { CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania };
                // The key goes first, but SqlClient binds parameters by name, so the order of the
                // Add calls does not need to match the query.
                cmd.Parameters.Add("@id", SqlDbType.Int).Value = fp.Id;
                cmd.Parameters.Add("@nazwaUrzadzenia", SqlDbType.NVarChar, 50).Value = fp.NazwaUrzadzenia;
                cmd.Parameters.Add("@nazwaKonfiguracjiFiskalnej", SqlDbType.NVarChar).Value = fp.NazwaKonfiguracjiFiskalnej;
                cmd.Parameters.Add("@adresSerwisu", SqlDbType.NVarChar, 80).Value = fp.AdresSerwisu.ToString();
                cmd.Parameters.Add("@domyslna", SqlDbType.Bit).Value = fp.Domyslna;
                cmd.Parameters.Add("@drukujNrSys", SqlDbType.Bit).Value = fp.DrukujNumerSystemowy;
                cmd.Parameters.Add("@dodatkowaLinia1", SqlDbType.VarChar).Value = fp.DodatkowaLinia1;
                cmd.Parameters.Add("@dodatkowaLinia2", SqlDbType.VarChar).Value = fp.DodatkowaLinia2;
                cmd.Parameters.Add("@typLinii1", SqlDbType.Int).Value = (int)fp.TypLinii1;
                cmd.Parameters.Add("@typLinii2", SqlDbType.Int).Value = (int)fp.TypLinii2;
                // Here @drukujRabaty is added before @protokol, the reverse of the insert path;
                // this makes no difference because the parameters are matched by name.
                cmd.Parameters.Add("@drukujRabaty", SqlDbType.Bit).Value = fp.DrukujRabaty;
                cmd.Parameters.Add("@protokol", SqlDbType.VarChar).Value = fp.Protokol;
                // Only a single-character rate is stored; null, empty or longer values become an
                // empty string. Example: "A" is sent as "A", while "AB" or null is sent as "".
                cmd.Parameters.Add("@stawkaOplatyRec", SqlDbType.VarChar).Value = String.IsNullOrEmpty(fp.StawkaOplatyRecyklingowej) || fp.StawkaOplatyRecyklingowej.Length > 1 ? String.Empty : fp.StawkaOplatyRecyklingowej;
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd przy poprawianiu drukarki fiskalnych", ex, nazwaZapytania);
            }
            finally
            {
                if (sqlCon != null)
                {
                    sqlCon.Close();
                    sqlCon.Dispose();
                }
            }
        }
        #endregion

        #region WYSWIETLACZ
        /// <summary>
        /// Returns every display row from the "wyswietlaczelista" query as a new list; an empty
        /// result gives an empty list, not null.
        /// </summary>
        public List<WyswietlaczUstawienia> Wyswietlacz_ZwrocListe()
        {
            SqlConnection sqlCon = null;
            string nazwaZapytania = null;
            try
            {
                sqlCon = new SqlConnection(m_baza.ConnectionString);
                sqlCon.Open();
                nazwaZapytania = "wyswietlaczelista";
                // No CommandType is set, so the text is run with the SqlCommand default of
                // CommandType.Text, whatever type the stored query definition carries.
                SqlCommand sqlCom = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, sqlCon);
                // The reader is tied to sqlCon; it must be fully read before the connection closes
                // in finally.
                SqlDataReader sqlReader = sqlCom.ExecuteReader();
                List<WyswietlaczUstawienia> lista = new List<WyswietlaczUstawienia>();
                while (sqlReader.Read())
                {
                    WyswietlaczUstawienia wyswietlacz = new WyswietlaczUstawienia();
                    // Columns are read by position 0 to 4 (id, name, description, port, default
                    // flag), so this mapping depends on the column order of the query text.
                    wyswietlacz.Id = sqlReader.GetInt32(0);
                    // The raw value, which may be DBNull, is passed to the GetString helper of
                    // DbAPI instead of calling GetString on the reader.
                    wyswietlacz.Nazwa = GetString(sqlReader.GetValue(1));
                    wyswietlacz.Opis = GetString(sqlReader.GetValue(2));
                    wyswietlacz.Port = GetString(sqlReader.GetValue(3));
                    // GetBoolean throws on a NULL value, so the default flag column must not be
                    // NULL in any row.
                    wyswietlacz.Domyslny = sqlReader.GetBoolean(4);
                    lista.Add(wyswietlacz);
                }
                // If a row fails to map, this Close is skipped and the reader is released only
                // when finally closes the connection.
                sqlReader.Close();
                sqlReader.Dispose();
                return lista;
            }
            catch (Exception ex)
            {
                // Every display, scale and RS reader method passes the same generic "Błąd"
                // message; only the query key passed with it tells the operations apart.
                throw TlumaczWyjatek("Błąd", ex, nazwaZapytania);
            }
            finally
            {
                if (sqlCon != null)
                {
                    sqlCon.Close();
                    sqlCon.Dispose();
                }
            }


        }

        public int Wyswietlacz_dodaj(WyswietlaczUstawienia wyswietlaczUstawienia)
        {
            SqlConnection sqlCon = null;
            string nazwaZapytania = null;
            try
            {
                sqlCon = new SqlConnection(m_baza.ConnectionString);
                sqlCon.Open();
                nazwaZapytania = "nowywyswietlacz";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, sqlCon) { CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania };
                cmd.Parameters.Add("@nazwa", SqlDbType.NVarChar, 80).Value = wyswietlaczUstawienia.Nazwa;
                cmd.Parameters.Add("@opis", SqlDbType.NVarChar, 255).Value = wyswietlaczUstawienia.Opis;
                cmd.Parameters.Add("@port", SqlDbType.NVarChar, 10).Value = wyswietlaczUstawienia.Port;
                cmd.Parameters.Add("@domyslny", SqlDbType.Bit).Value = wyswietlaczUstawienia.Domyslny;
                // If the query does not set @id, the (int) cast on the return line fails on DBNull
                // and the caller gets the translated exception instead of an id.
                cmd.Parameters.Add("@id", SqlDbType.Int).Direction = ParameterDirection.Output;
                cmd.ExecuteNonQuery();
                return (int)cmd.Parameters["@id"].Value;
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd", ex, nazwaZapytania);
            }
            finally
            {
                if (sqlCon != null)
                {
                    sqlCon.Close();
                    sqlCon.Dispose();
                }
            }
        }

        /// <summary>
        /// Deletes the display with key p through the "usunwyswietlacz" query.
        /// </summary>
        public void Wyswietlacz_Usun(int p)
        {
            SqlConnection sqlCon = null;
            string nazwaZapytania = null;
            try
            {
                sqlCon = new SqlConnection(m_baza.ConnectionString);
                sqlCon.Open();
                nazwaZapytania = "usunwyswietlacz";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, sqlCon) { CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania };
                cmd.Parameters.Add("@id", SqlDbType.Int).Value = p;
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd", ex, nazwaZapytania);
            }
            finally
            {
                if (sqlCon != null)
                {
                    sqlCon.Close();
                    sqlCon.Dispose();
                }
            }
        }

        /// <summary>
        /// Updates the display row keyed by Id with its name, description, port and default flag.
        /// </summary>
        public void Wyswietlacz_popraw(WyswietlaczUstawienia wyswietlaczUstawienia)
        {
            SqlConnection sqlCon = null;
            string nazwaZapytania = null;
            try
            {
                sqlCon = new SqlConnection(m_baza.ConnectionString);
                sqlCon.Open();
                nazwaZapytania = "wyswietlaczpopraw";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, sqlCon) { CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania };
                // The update has no output parameter; whether any row matched Id is not reported
                // back to the caller.
                cmd.Parameters.Add("@id", SqlDbType.Int).Value = wyswietlaczUstawienia.Id;
                cmd.Parameters.Add("@nazwa", SqlDbType.NVarChar, 80).Value = wyswietlaczUstawienia.Nazwa;
                cmd.Parameters.Add("@opis", SqlDbType.NVarChar, 255).Value = wyswietlaczUstawienia.Opis;
                cmd.Parameters.Add("@port", SqlDbType.NVarChar, 10).Value = wyswietlaczUstawienia.Port;
                cmd.Parameters.Add("@domyslny", SqlDbType.Bit).Value = wyswietlaczUstawienia.Domyslny;
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd", ex, nazwaZapytania);
            }
            finally
            {
                if (sqlCon != null)
                {
                    sqlCon.Close();
                    sqlCon.Dispose();
                }
            }
        }
        #endregion

        #region WAGI
        /// <summary>
        /// Returns every scale row from the "wagilista" query, mapping its columns by name, so
        /// column order in the query does not matter here.
        /// </summary>
        public List<WagaUstawienia> Wagi_ZwrocListe()
        {
            SqlConnection sqlCon = null;
            string nazwaZapytania = null;
            try
            {
                sqlCon = new SqlConnection(m_baza.ConnectionString);
                sqlCon.Open();
                nazwaZapytania = "wagilista";
                SqlCommand sqlCom = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, sqlCon);
                SqlDataReader sqlReader = sqlCom.ExecuteReader();
                List<WagaUstawienia> lista = new List<WagaUstawienia>();
                while (sqlReader.Read())
                {
                    WagaUstawienia waga = new WagaUstawienia();
                    // A direct (int) unbox needs a non-NULL int column; a NULL or another numeric
                    // type such as bigint throws InvalidCastException, which the catch wraps.
                    waga.Id = (int)sqlReader["IdWagi"];
                    // ToString on a DBNull value yields an empty string, so a NULL text column
                    // becomes "" instead of null.
                    waga.Nazwa = sqlReader["Nazwa"].ToString();
                    waga.IloscBitowDanych = (int)sqlReader["IloscBitowDanych"];
                    // The stored integer is unboxed straight into StopBits, which works because
                    // that enum's underlying type is int; the column must hold an int that matches
                    // a StopBits member.
                    waga.IloscBitowStopu = (StopBits)sqlReader["IloscBitowStopu"];
                    waga.KoniecDanych = (int)sqlReader["KoniecDanych"];
                    waga.PoczatekDanych = (int)sqlReader["PoczatekDanych"];
                    // Parity is read the same way, so the column must store the numeric Parity
                    // value, which Waga_Dodaj and Waga_Popraw write through an explicit int cast.
                    waga.Parzystosc = (Parity)sqlReader["Parzystosc"];
                    waga.PredkoscTransmisji = (int)sqlReader["PredkoscTransmisji"];
                    waga.Port = sqlReader["Port"].ToString();
                    // The column is named Domyslna while the property is Domyslny; the write
                    // methods use the parameter @domyslna for the same flag.
                    waga.Domyslny = (bool)sqlReader["Domyslna"];
                    waga.Opis = sqlReader["Opis"].ToString();
                    waga.KomendaWazenia = sqlReader["KomendaWazenia"].ToString();
                    // The sequential-sending flag is read only for scales; the RS reader mapping
                    // has no matching column.
                    waga.WysylanieSekwencyjne = (bool)sqlReader["WysylanieSekwencyjne"];
                    lista.Add(waga);
                }
                // Closing the reader before returning frees the connection for the Close in
                // finally; a mapping exception skips this and leaves cleanup to finally.
                sqlReader.Close();
                sqlReader.Dispose();
                return lista;
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd", ex, nazwaZapytania);
            }
            finally
            {
                if (sqlCon != null)
                {
                    sqlCon.Close();
                    sqlCon.Dispose();
                }
            }


        }

        /// <summary>
        /// Deletes the scale with key p through the "usunwage" query.
        /// </summary>
        public void Waga_Usun(int p)
        {
            SqlConnection sqlCon = null;
            string nazwaZapytania = null;
            try
            {
                sqlCon = new SqlConnection(m_baza.ConnectionString);
                sqlCon.Open();
                nazwaZapytania = "usunwage";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, sqlCon) { CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania };
                cmd.Parameters.Add("@id", SqlDbType.Int).Value = p;
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd", ex, nazwaZapytania);
            }
            finally
            {
                if (sqlCon != null)
                {
                    sqlCon.Close();
                    sqlCon.Dispose();
                }
            }
        }

        public int Waga_Dodaj(WagaUstawienia wagaUstawienia)
        {
            SqlConnection sqlCon = null;
            string nazwaZapytania = null;
            try
            {
                sqlCon = new SqlConnection(m_baza.ConnectionString);
                sqlCon.Open();
                nazwaZapytania = "nowawaga";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, sqlCon) { CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania };
                cmd.Parameters.Add("@nazwa", SqlDbType.NVarChar, 50).Value = wagaUstawienia.Nazwa;
                cmd.Parameters.Add("@bityDanych", SqlDbType.Int).Value = wagaUstawienia.IloscBitowDanych;
                // IloscBitowStopu is assigned without an int cast, unlike Parzystosc two lines
                // below; the parameter is still declared as SqlDbType.Int.
                cmd.Parameters.Add("@bityStopu", SqlDbType.Int).Value = wagaUstawienia.IloscBitowStopu;
                cmd.Parameters.Add("@koniecDanych", SqlDbType.Int).Value = wagaUstawienia.KoniecDanych;
                cmd.Parameters.Add("@poczatekDanych", SqlDbType.Int).Value = wagaUstawienia.PoczatekDanych;
                // The Parity value is stored as its integer, which is the form Wagi_ZwrocListe
                // unboxes back into Parity.
                cmd.Parameters.Add("@parzystosc", SqlDbType.Int).Value = (int)wagaUstawienia.Parzystosc;
                cmd.Parameters.Add("@predkoscTransmisji", SqlDbType.Int).Value = wagaUstawienia.PredkoscTransmisji;
                cmd.Parameters.Add("@port", SqlDbType.NVarChar, 10).Value = wagaUstawienia.Port;
                cmd.Parameters.Add("@opis", SqlDbType.NVarChar, 255).Value = wagaUstawienia.Opis;
                cmd.Parameters.Add("@domyslna", SqlDbType.Bit).Value = wagaUstawienia.Domyslny;
                // The weighing command is sent as NVarChar 50, while a scale's name shares that
                // size and its description is sent as 255.
                cmd.Parameters.Add("@komendaWazenia", SqlDbType.NVarChar, 50).Value = wagaUstawienia.KomendaWazenia;
                cmd.Parameters.Add("@wysylanieSekwencyjne", SqlDbType.Bit).Value = wagaUstawienia.WysylanieSekwencyjne;
                cmd.Parameters.Add("@id", SqlDbType.Int).Direction = ParameterDirection.Output;
                cmd.ExecuteNonQuery();
                // The new key is read only after execution completes; a query that leaves @id
                // unset ends in the translated exception.
                return (int)cmd.Parameters["@id"].Value;
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd", ex, nazwaZapytania);
            }
            finally
            {
                if (sqlCon != null)
                {
                    sqlCon.Close();
                    sqlCon.Dispose();
                }
            }
        }

        public void Waga_Popraw(WagaUstawienia wagaUstawienia)
        {
            SqlConnection sqlCon = null;
            string nazwaZapytania = null;
            try
            {
                sqlCon = new SqlConnection(m_baza.ConnectionString);
                sqlCon.Open();
                nazwaZapytania = "wagapopraw";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, sqlCon) { CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania };
                // The key identifies the row to change; all other columns are overwritten with the
                // values currently held in wagaUstawienia.
                cmd.Parameters.Add("@id", SqlDbType.Int).Value = wagaUstawienia.Id;
                cmd.Parameters.Add("@nazwa", SqlDbType.NVarChar, 50).Value = wagaUstawienia.Nazwa;
                cmd.Parameters.Add("@bityDanych", SqlDbType.Int).Value = wagaUstawienia.IloscBitowDanych;
                cmd.Parameters.Add("@bityStopu", SqlDbType.Int).Value = wagaUstawienia.IloscBitowStopu;
                cmd.Parameters.Add("@koniecDanych", SqlDbType.Int).Value = wagaUstawienia.KoniecDanych;
                cmd.Parameters.Add("@poczatekDanych", SqlDbType.Int).Value = wagaUstawienia.PoczatekDanych;
                cmd.Parameters.Add("@parzystosc", SqlDbType.Int).Value = (int)wagaUstawienia.Parzystosc;
                cmd.Parameters.Add("@predkoscTransmisji", SqlDbType.Int).Value = wagaUstawienia.PredkoscTransmisji;
                cmd.Parameters.Add("@port", SqlDbType.NVarChar, 10).Value = wagaUstawienia.Port;
                cmd.Parameters.Add("@opis", SqlDbType.NVarChar, 255).Value = wagaUstawienia.Opis;
                cmd.Parameters.Add("@komendaWazenia", SqlDbType.NVarChar, 50).Value = wagaUstawienia.KomendaWazenia;
                cmd.Parameters.Add("@domyslna", SqlDbType.Bit).Value = wagaUstawienia.Domyslny;
                cmd.Parameters.Add("@wysylanieSekwencyjne", SqlDbType.Bit).Value = wagaUstawienia.WysylanieSekwencyjne;
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd", ex, nazwaZapytania);
            }
            finally
            {
                if (sqlCon != null)
                {
                    sqlCon.Close();
                    sqlCon.Dispose();
                }
            }
        }
        #endregion

        #region CZYTNIRS RS
        /// <summary>
        /// Returns every RS reader row from the "czytnikirslista" query with the same serial-port
        /// column mapping as the scales, minus the weighing command and sequential flag.
        /// </summary>
        public List<CzytnikRSUstawienia> CzytnikRS_ZwrocListe()
        {
            SqlConnection sqlCon = null;
            string nazwaZapytania = null;
            try
            {
                sqlCon = new SqlConnection(m_baza.ConnectionString);
                sqlCon.Open();
                nazwaZapytania = "czytnikirslista";
                SqlCommand sqlCom = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, sqlCon);
                SqlDataReader sqlReader = sqlCom.ExecuteReader();
                List<CzytnikRSUstawienia> lista = new List<CzytnikRSUstawienia>();
                while (sqlReader.Read())
                {
                    CzytnikRSUstawienia czytnikRSUstawienia = new CzytnikRSUstawienia();
                    // The key is read from a column named IdWagi, the same column name that the
                    // scale list reads, so the reader query must return its key under that name.
                    czytnikRSUstawienia.Id = (int)sqlReader["IdWagi"];
                    czytnikRSUstawienia.Nazwa = sqlReader["Nazwa"].ToString();
                    czytnikRSUstawienia.IloscBitowDanych = (int)sqlReader["IloscBitowDanych"];
                    // As with scales, the stop-bits and parity columns are unboxed directly into
                    // the StopBits and Parity enums and must hold int values.
                    czytnikRSUstawienia.IloscBitowStopu = (StopBits)sqlReader["IloscBitowStopu"];
                    czytnikRSUstawienia.KoniecDanych = (int)sqlReader["KoniecDanych"];
                    czytnikRSUstawienia.PoczatekDanych = (int)sqlReader["PoczatekDanych"];
                    czytnikRSUstawienia.Parzystosc = (Parity)sqlReader["Parzystosc"];
                    czytnikRSUstawienia.PredkoscTransmisji = (int)sqlReader["PredkoscTransmisji"];
                    czytnikRSUstawienia.Port = sqlReader["Port"].ToString();
                    czytnikRSUstawienia.Domyslny = (bool)sqlReader["Domyslna"];
                    czytnikRSUstawienia.Opis = sqlReader["Opis"].ToString();
                    // Each row produces a new settings object, so the list holds one entry per row
                    // in the order the query returns them.
                    lista.Add(czytnikRSUstawienia);
                }
                sqlReader.Close();
                sqlReader.Dispose();
                return lista;
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd", ex, nazwaZapytania);
            }
            finally
            {
                if (sqlCon != null)
                {
                    sqlCon.Close();
                    sqlCon.Dispose();
                }
            }


        }

        /// <summary>
        /// Deletes the RS reader with key p through the "usunczytnikrs" query.
        /// </summary>
        public void CzytnikRS_Usun(int p)
        {
            SqlConnection sqlCon = null;
            string nazwaZapytania = null;
            try
            {
                sqlCon = new SqlConnection(m_baza.ConnectionString);
                sqlCon.Open();
                nazwaZapytania = "usunczytnikrs";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, sqlCon) { CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania };
                cmd.Parameters.Add("@id", SqlDbType.Int).Value = p;
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd", ex, nazwaZapytania);
            }
            finally
            {
                if (sqlCon != null)
                {
                    sqlCon.Close();
                    sqlCon.Dispose();
                }
            }
        }

        public int CzytnikRS_Dodaj(CzytnikRSUstawienia czytnikRSUstawienia)
        {
            SqlConnection sqlCon = null;
            string nazwaZapytania = null;
            try
            {
                sqlCon = new SqlConnection(m_baza.ConnectionString);
                sqlCon.Open();
                nazwaZapytania = "nowyczytnikrs";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, sqlCon) { CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania };
                cmd.Parameters.Add("@nazwa", SqlDbType.NVarChar, 50).Value = czytnikRSUstawienia.Nazwa;
                cmd.Parameters.Add("@bityDanych", SqlDbType.Int).Value = czytnikRSUstawienia.IloscBitowDanych;
                cmd.Parameters.Add("@bityStopu", SqlDbType.Int).Value = czytnikRSUstawienia.IloscBitowStopu;
                cmd.Parameters.Add("@koniecDanych", SqlDbType.Int).Value = czytnikRSUstawienia.KoniecDanych;
                cmd.Parameters.Add("@poczatekDanych", SqlDbType.Int).Value = czytnikRSUstawienia.PoczatekDanych;
                cmd.Parameters.Add("@parzystosc", SqlDbType.Int).Value = (int)czytnikRSUstawienia.Parzystosc;
                cmd.Parameters.Add("@predkoscTransmisji", SqlDbType.Int).Value = czytnikRSUstawienia.PredkoscTransmisji;
                cmd.Parameters.Add("@port", SqlDbType.NVarChar, 10).Value = czytnikRSUstawienia.Port;
                cmd.Parameters.Add("@opis", SqlDbType.NVarChar, 255).Value = czytnikRSUstawienia.Opis;
                cmd.Parameters.Add("@domyslna", SqlDbType.Bit).Value = czytnikRSUstawienia.Domyslny;
                cmd.Parameters.Add("@id", SqlDbType.Int).Direction = ParameterDirection.Output;
                cmd.ExecuteNonQuery();
                // The return inside try still runs finally first, so the connection is closed
                // before the key reaches the caller.
                return (int)cmd.Parameters["@id"].Value;
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd", ex, nazwaZapytania);
            }
            finally
            {
                if (sqlCon != null)
                {
                    sqlCon.Close();
                    sqlCon.Dispose();
                }
            }
        }

        /// <summary>
        /// Updates the RS reader row keyed by Id through the "czytnikrspopraw" query.
        /// </summary>
        public void CzytnikRS_Popraw(CzytnikRSUstawienia czytnikRSUstawienia)
        {
            SqlConnection sqlCon = null;
            string nazwaZapytania = null;
            try
            {
                sqlCon = new SqlConnection(m_baza.ConnectionString);
                sqlCon.Open();
                nazwaZapytania = "czytnikrspopraw";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, sqlCon) { CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania };
                // Apart from this input key, the parameter set matches CzytnikRS_Dodaj, so a
                // change to a column there must be made in both methods.
                cmd.Parameters.Add("@id", SqlDbType.Int).Value = czytnikRSUstawienia.Id;
                cmd.Parameters.Add("@nazwa", SqlDbType.NVarChar, 50).Value = czytnikRSUstawienia.Nazwa;
                cmd.Parameters.Add("@bityDanych", SqlDbType.Int).Value = czytnikRSUstawienia.IloscBitowDanych;
                cmd.Parameters.Add("@bityStopu", SqlDbType.Int).Value = czytnikRSUstawienia.IloscBitowStopu;
                cmd.Parameters.Add("@koniecDanych", SqlDbType.Int).Value = czytnikRSUstawienia.KoniecDanych;
                cmd.Parameters.Add("@poczatekDanych", SqlDbType.Int).Value = czytnikRSUstawienia.PoczatekDanych;
                cmd.Parameters.Add("@parzystosc", SqlDbType.Int).Value = (int)czytnikRSUstawienia.Parzystosc;
                cmd.Parameters.Add("@predkoscTransmisji", SqlDbType.Int).Value = czytnikRSUstawienia.PredkoscTransmisji;
                cmd.Parameters.Add("@port", SqlDbType.NVarChar, 10).Value = czytnikRSUstawienia.Port;
                cmd.Parameters.Add("@opis", SqlDbType.NVarChar, 255).Value = czytnikRSUstawienia.Opis;
                cmd.Parameters.Add("@domyslna", SqlDbType.Bit).Value = czytnikRSUstawienia.Domyslny;
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd", ex, nazwaZapytania);
            }
            finally
            {
                if (sqlCon != null)
                {
                    sqlCon.Close();
                    sqlCon.Dispose();
                }
            }
        }
        #endregion

        #region DRUKARKI TEKSTOWE
        /// <summary>
        /// Returns every text printer row, resolving each row's control-code id into a
        /// ZnakiSterujace object loaded once per call.
        /// </summary>
        public List<DrukarkaTekstowaUstawienia> DrukarkiTekstowe_ZwrocListe()
        {
            SqlConnection sqlCon = null;
            string nazwaZapytania = null;
            try
            {
                sqlCon = new SqlConnection(m_baza.ConnectionString);
                sqlCon.Open();
                nazwaZapytania = "drukarkatekstowalista";
                SqlCommand sqlCom = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, sqlCon);
                // The reader is opened before the control codes are loaded, so ZwrocZnakiSterujace
                // runs while this reader is still open on sqlCon.
                SqlDataReader sqlReader = sqlCom.ExecuteReader();
                List<DrukarkaTekstowaUstawienia> lista = new List<DrukarkaTekstowaUstawienia>();
                //znaki sterujace
                List<ZnakiSterujace> listaZnakow = ZwrocZnakiSterujace();
                // An id-keyed dictionary lets each printer row find its control-code set without
                // scanning the list again.
                Dictionary<int, ZnakiSterujace> znakiSterujaceSlownik = new Dictionary<int, ZnakiSterujace>();
                foreach (ZnakiSterujace item in listaZnakow)
                {
                    // Dictionary.Add throws ArgumentException on a repeated Id, so two
                    // control-code sets with the same Id make the whole list call fail.
                    znakiSterujaceSlownik.Add(item.Id, item);
                }

                while (sqlReader.Read())
                {
                    DrukarkaTekstowaUstawienia drukarkaTekstowa = new DrukarkaTekstowaUstawienia();
                    drukarkaTekstowa.Id = (int)sqlReader["Id"];
                    drukarkaTekstowa.Nazwa = sqlReader["Nazwa"].ToString();
                    // The stored integer is unboxed straight into CPIEnum and must therefore be an
                    // int column that holds a valid CPIEnum value.
                    drukarkaTekstowa.CPI = (DrukarkaTekstowaUstawienia.CPIEnum)sqlReader["CPI"];
                    drukarkaTekstowa.Drukarka = sqlReader["Drukarka"].ToString();
                    // The indexer throws KeyNotFoundException when a row refers to a control-code
                    // id that ZwrocZnakiSterujace did not return; that fails the whole call and is
                    // wrapped by TlumaczWyjatek.
                    drukarkaTekstowa.KodySterujace = znakiSterujaceSlownik[(int)sqlReader["ZnakiSterujace"]];
                    drukarkaTekstowa.LiczbaWierszyNaStronie = (int)sqlReader["LiczbaWierszyNaStronie"];
                    drukarkaTekstowa.DrukujNapisOryginalKopia = (bool)sqlReader["DrukujNapisOryginalKopia"];
                    drukarkaTekstowa.NLQ = (bool)sqlReader["NLQ"];
                    // Stored as text and passed through ToString, so a NULL code page becomes an
                    // empty string.
                    drukarkaTekstowa.StronaKodowa = sqlReader["StronaKodowa"].ToString();
                    lista.Add(drukarkaTekstowa);
                }
                sqlReader.Close();
                sqlReader.Dispose();
                // Rows whose lookups all succeed come back in query order; there is no partial
                // result, because any failing row throws before the list is returned.
                return lista;
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd", ex, nazwaZapytania);
            }
            finally
            {
                if (sqlCon != null)
                {
                    sqlCon.Close();
                    sqlCon.Dispose();
                }
            }


        }
        #endregion
    }
}
