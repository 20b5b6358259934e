/*
 * Reads and writes sales documents, their positions, payments and cash-session settlements in SQL
 * Server through ADO.NET, and saves any IPolaWlasne object as a table row. Most public methods get
 * a connection from F_zwrocSqlConnection, fetch the text of a named query from m_zapytaniaHandler
 * and run it as a stored procedure. Errors come back through an out Wynik that starts as BezBledu
 * and is replaced by F_ustawDaneBledu when a BrakZapytaniaException or SqlException is caught; the
 * list readers then return null. Payment and balance writers serialize their lists into one XML
 * string, with commas changed to dots, before passing it as a single parameter. ZapiszObiekt
 * builds an UPDATE or an INSERT through two helper builders that add to one shared parameter list.
 */
using Forest.Obiekty;
using Forest.WydrukiTekstowe;
using log4net;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using Forest.Ustawienia;
using System.Xml;
using System.Text;
using Obiekty;
using Forest.Common.DB;

namespace Forest.BazaDanych
{
    public partial class DBReader
    {
        #region Proprietes

        SqlConnection m_sqlConnectionWspolny = null;
        SqlConnection m_sqlConnectionDokument = null;

        #endregion
        public void F_rozlacz(bool wlaczyc)
        { 
        }

        /// <summary>
        /// Returns true when F_zwrocSqlConnection(Wspolny, false) completes without throwing and
        /// false on any exception. wynik stays BezBledu in both cases, so callers must read the
        /// return value, not wynik.
        /// </summary>
        public bool F_inicjujBaze(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            try
            {
                string connectionString = Ustawienia.Ustawienia.UstawieniaInstance.ConnectionString;

                SqlConnection conn = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny, false);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }



        private string ZwrocParametryUpdate(global::Obiekty.IPolaWlasne polaWlasne, List<SqlParameter> parametry)
        {



            string returnValues = "";

            SortedDictionary<string, object> pola = polaWlasne.ZwrocPolaWlasne();
            int countValues = pola.Count;
            int identyfikator = 0;


            // Presets the counter to 1 when the identifying column is among the fields, so the
            // counter reaches countValues - 1 exactly at the last written column even though one
            // key is skipped. Example: with keys a, id, b and id identifying, the counter starts
            // at 1. Column a gets a separator (1 != 2) and b does not (2 == 2), giving "a = @p0 ,
            // b = @p1".
            foreach (string key in pola.Keys)
            {
                if (key == polaWlasne.ZwrocNazweKolumnyIdentyfikujacej())
                    identyfikator = 1;
            }


            foreach (string key in pola.Keys)
            {

                if (key != polaWlasne.ZwrocNazweKolumnyIdentyfikujacej())
                {
                 

                    object value = pola[key];
                    string tmpValue;
                    if (value == null)
                        tmpValue = "NULL";
                    else
                    {
                        // Each value is sent as its ToString text, not as its original type.
                        tmpValue = "@p" + parametry.Count;
                        parametry.Add(new SqlParameter(tmpValue, value.ToString()));
                    }
                    returnValues += key + " = " + tmpValue;

                    if (!(identyfikator == countValues - 1))
                        returnValues += " , ";

                    identyfikator++;

                }


            }
            return returnValues;




        }

        private void ZwrocParametryInsert(global::Obiekty.IPolaWlasne polaWlasne, List<SqlParameter> parametry, out string kolumny, out string wartosci)
        {
            SortedDictionary<string, object> pola = polaWlasne.ZwrocPolaWlasne();
            int countValues = pola.Count;
            int count = 0;

            List<string> returnValues = new List<string>();
            List<object> returnKolumny = new List<object>();
            kolumny = "";
            wartosci = "";
            foreach (string key in pola.Keys)
            {
                object value = pola[key];

                // The identifying column takes ZwrocIdentyfikator() instead of its dictionary
                // value, so the inserted row gets the same id that the existence check in
                // ZapiszObiekt looked for.
                if(key == polaWlasne.ZwrocNazweKolumnyIdentyfikujacej())
                {
                    value = polaWlasne.ZwrocIdentyfikator();
                }

                kolumny = kolumny + key;
                string tmpValue;
                if (value == null)
                    tmpValue = "NULL";
                else
                {
                    tmpValue = "@p" + parametry.Count;
                    parametry.Add(new SqlParameter(tmpValue, value.ToString()));
                }
                wartosci = wartosci+ tmpValue;

                // A separator follows every entry except the last; with keys a and b the results
                // are "a , b" and "@p0 , @p1".
                if (!(count == countValues - 1))
                {
                    kolumny = kolumny + " , ";
                    wartosci = wartosci + " , ";
                }
                count++;

            }
            

        }

        /// <summary>
        /// Saves an object as one row: it counts the rows carrying its id in its table, then issues
        /// an UPDATE when any exist and an INSERT otherwise, both with the same shared parameter
        /// list. An object with no fields returns at once with a no-error result. Only SqlException
        /// is turned into wynik; any other exception reaches the caller.
        /// </summary>
        public void ZapiszObiekt(global::Obiekty.IPolaWlasne obiekt, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            try
            {

                if (obiekt.ZwrocPolaWlasne().Count == 0)
                    return;

                string numerTabeli = obiekt.ZwrocNazweTabeliWdrozeniowej();
                string nazwaKolumnID = obiekt.ZwrocNazweKolumnyIdentyfikujacej();
                int numerWiersza = obiekt.ZwrocIdentyfikator();


                SqlConnection sqlConn = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);
                
                // Only the field values below travel as parameters; the table name, the id column
                // and the id number become part of the command text.
                string sql = "select count(*) istnieje from " + numerTabeli + " where " + nazwaKolumnID + " = " + numerWiersza;

                SqlCommand sqlCommand = new SqlCommand(sql, sqlConn);
                // count(*) yields a single int row, so the cast to int holds; a result above zero
                // selects the UPDATE branch.
                int istnieje = (int)sqlCommand.ExecuteScalar();

                List<SqlParameter> parametry = new List<SqlParameter>();

                if (istnieje > 0)
                {
                    // The UPDATE, like the existence check and the INSERT, uses the table name
                    // the object returns.
                    sql = "UPDATE " + numerTabeli + " SET " + ZwrocParametryUpdate(obiekt, parametry) + " WHERE " + nazwaKolumnID + " = " + numerWiersza;
                
                    sqlCommand = new SqlCommand(sql, sqlConn);
                    sqlCommand.Parameters.AddRange(parametry.ToArray());
                    sqlCommand.ExecuteNonQuery();
                }
                else
                {
                    string kolumny, wartosci;
                    ZwrocParametryInsert(obiekt, parametry, out kolumny, out wartosci);

                    sql = "INSERT INTO " + numerTabeli + " ( " + kolumny + " ) VALUES ( " + wartosci + " ) ";
                    
                    sqlCommand = new SqlCommand(sql, sqlConn);
                    sqlCommand.Parameters.AddRange(parametry.ToArray());
                    sqlCommand.ExecuteNonQuery();
                }
                sqlConn.Close();

            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                // Here the operation name, not the SQL text, is handed to F_ustawDaneBledu.
                wynik = F_ustawDaneBledu(ex, "zapiszObiekt");
            }
        }

        /// <summary>
        /// Opens and closes a new connection on the given string and leaves the connections held by
        /// the class alone. Any exception, including one from a malformed string, gives false, and
        /// wynik stays BezBledu.
        /// </summary>
        public bool F_testujPolaczenie(string connectionString, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            try
            {
                string conn = connectionString;

                SqlConnection sqlConnection = new SqlConnection(conn);
                sqlConnection.Open();
                sqlConnection.Close();

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }


        public List<Obiekty.Pracownik> F_test(out Wynik w)
        {
            w = new Wynik();

            return null;
        }


        /// <summary>
        /// Reads the version text stored under the named row of sys.extended_properties.
        /// ExecuteScalar returns null when no row matches, and the cast then yields null. The cast
        /// expects the property to hold character data.
        /// </summary>
        public string F_zwrocWersjeBazy(out Wynik w)
        {
            w = new Wynik();
            w.RodzajBledu = Wynik.TypBledu.BezBledu;
            string komenda = string.Empty;
            try
            {
                SqlConnection conn = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);
                komenda = "SELECT value FROM sys.extended_properties WHERE name = 'wersja insert_SubiektSprint'";
                SqlCommand sqlCmd = new SqlCommand(komenda, conn);
                string wersjeBazy = (string)sqlCmd.ExecuteScalar();

                return wersjeBazy;
            }
            catch (BrakZapytaniaException ex)
            {
                w = F_ustawDaneBledu(ex);
                return null;
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                w = F_ustawDaneBledu(ex, komenda);
                return null;
            }
        }

        /// <summary>
        /// Maps both a null reference and database NULL to an empty string, so optional text
        /// columns never produce null.
        /// </summary>
        private string GetString(object o)
        {
            if (o == null || o == DBNull.Value)
                return string.Empty;
            else
                return o.ToString();
        }

        public List<Obiekty.Pozycja> F_zwrocPozycjeDokumentu(Obiekty.Dokument dok, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;

            string komenda = string.Empty;
            SqlDataReader reader = null;
            try
            {
                SqlConnection conn = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);
                komenda = m_zapytaniaHandler.F_zwrocZapytanie("pozycjedokumentu").Tresc;
                SqlCommand sqlCmd = new SqlCommand(komenda, conn);
                sqlCmd.CommandType = CommandType.StoredProcedure;
                int id = dok.Id;
                sqlCmd.Parameters.Add("@dokumentId", SqlDbType.Int).Value = id;
                sqlCmd.Parameters.Add("@doZwrotu", SqlDbType.Bit).Value = true;
                reader = sqlCmd.ExecuteReader();

                List<Obiekty.Pozycja> pozycje = new List<Pozycja>();
                while (reader.Read())
                {
                    Pozycja p = new Pozycja();
                    // Columns read with direct casts, such as Id and the price and value columns,
                    // must not be NULL. A DBNull there raises InvalidCastException, which no catch
                    // here handles.
                    p.Lp = Convert.ToInt32(reader["Lp"]);
                    p.Id = (int)reader["Id"];
                    p.Towar = new Towar();
                    p.Towar.Typ = (Towar.TypTowaru)reader["TowarTyp"];
                    p.Towar.Id = (int)reader["TowarId"];
                    p.Towar.Typ = (Towar.TypTowaru)reader["TowarTyp"];
                    p.Towar.Nazwa = GetString(reader["TowarNazwa"]);
                    p.Towar.NazwaFiskalna = GetString(reader["TowarNazwaFiskalna"]);
                    p.Towar.JednostkaMiary = new JednostkaMiary(GetString(reader["JednostkaMiary"]), null, 3);
                    p.Towar.JednostkaMiary.PoziomKwantyfikacji = Convert.ToInt32(reader["PoziomKwantyzacji"]);
                    p.Towar.SymbolVat = reader["SymbolVAT"].ToString();
                    // StawkaVAT, and Koszt below, are tested against DBNull and become null
                    // instead of failing the cast.
                    p.Towar.StawkaVat = reader["StawkaVAT"] != DBNull.Value ? (decimal?)reader["StawkaVAT"] : null;
                    p.Towar.VatNazwa = reader["VATNazwa"].ToString();
                    p.Towar.Kod = reader["kodKreskowy"].ToString();

                    p.Ilosc = (decimal)reader["Ilosc"];

                    p.WartoscRabatu = (decimal)reader["WartoscRabat"];

                    p.CenaNettoPR = (decimal)reader["CenaNettoPR"];
                    p.CenaBruttoPR = (decimal)reader["CenaBruttoPR"];
                    p.CenaNetto = (decimal)reader["CenaNetto"];
                    p.CenaBrutto = (decimal)reader["CenaBrutto"];
                    p.RabatBazodanowy = (decimal)reader["WartoscRabat"];

                    // The product's price set mirrors the four position prices just read, so both
                    // objects carry the same figures.
                    p.Towar.Ceny = new Cena();
                    p.Towar.Ceny.CenaNettoPR = p.CenaNettoPR;
                    p.Towar.Ceny.CenaBruttoPR = p.CenaBruttoPR;
                    p.Towar.Ceny.CenaNetto = p.CenaNetto;
                    p.Towar.Ceny.CenaBrutto = p.CenaBrutto;

                    p.WartoscNettoPrzedRabatem = (decimal)reader["WartoscNettoPR"];
                    p.WartoscBruttoPrzedRabatem = (decimal)reader["WartoscBruttoPR"];

                    p.WartoscBrutto = (decimal)reader["WartoscBrutto"];
                    p.WartoscNetto = (decimal)reader["WartoscNetto"];
                    p.WartoscVat = (decimal)reader["WartoscVAT"];

                    // The final RabatBazodanowy is the ProcentRabatu column divided by 100,
                    // replacing the WartoscRabat value set above; a stored 15 becomes 0.15.
                    p.RabatBazodanowy = (decimal)reader["ProcentRabatu"];
                    p.RabatBazodanowy = p.RabatBazodanowy / 100;

                    p.StawkaVatSymbol = reader["SymbolVAT"].ToString();
                    p.Opis = reader["Opis"].ToString();

                    // A non-NULL Koryguje column marks the line as KorektaKwotowa; a NULL one
                    // gives an ordinary Towar line.
                    p.TypPozycji = reader["Koryguje"] == DBNull.Value ? Pozycja.TypPozycjiEnum.Towar : Pozycja.TypPozycjiEnum.KorektaKwotowa;

                    p.Koszt = reader["Koszt"] != DBNull.Value ? (decimal?)reader["Koszt"] : null;

                    pozycje.Add(p);
                }
                return pozycje;
            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
                return null;
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, komenda);
                return null;
            }
            finally
            {
                if(reader != null)
                {
                    reader.Close();
                    reader.Dispose();
                }
            }
        }

        /// <summary>
        /// Collects the receipt ids referenced by ParagonDlaFakturyDetalicznej in v_Dokumenty; the
        /// query already drops NULLs. There is no catch, so SQL errors pass to the callers, which
        /// handle them differently: the public wrapper returns an empty list and
        /// F_ZwrocListeDokumentow returns null.
        /// </summary>
        private List<int> F_ZwrocListeParagonowDlaKtorychBylaFDetaliczna()
        {
            List<int> returnList = new List<int>();

            SqlConnection conn = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);
            string komenda = "SELECT [ParagonDlaFakturyDetalicznej] FROM [v_Dokumenty] WHERE [ParagonDlaFakturyDetalicznej] IS NOT NULL";
            SqlCommand sqlCmd = new SqlCommand(komenda, conn);
            SqlDataReader reader = null;
            try
            {
                reader = sqlCmd.ExecuteReader();

                while (reader.Read())
                {
                    int sl = (int)reader["ParagonDlaFakturyDetalicznej"];

                    returnList.Add(sl);
                }
            }
            finally
            {
                if(reader != null)
                {
                    reader.Close();
                    reader.Dispose();
                }
            }

            return returnList;
        }

        /// <summary>
        /// Wraps the private reader so that a SqlException yields an empty list rather than null,
        /// with wynik holding the error and the query text. Other exception types still reach the
        /// caller.
        /// </summary>
        public List<int> F_zwrocListeParagonowDlaKtorychBylaFDetaliczna(out Wynik wynik)
        {
            try
            {
                wynik = new Wynik();
                wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
                string komenda = string.Empty;

                return F_ZwrocListeParagonowDlaKtorychBylaFDetaliczna();
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, "SELECT [ParagonDlaFakturyDetalicznej] FROM [v_Dokumenty] WHERE [ParagonDlaFakturyDetalicznej] IS NOT NULL");
                return new List<int>();
            }
        }

        /// <summary>
        /// Lists documents through the "dokumentyfiltrowane" stored procedure, passing type, date
        /// range and sync status as filters. Each row becomes a Dokument with its issuer, an
        /// optional counterparty and payment totals. When dlaFakturyDetalicznej is true, receipts
        /// that already have a retail invoice are left out. It returns null with wynik set when the
        /// query name is missing or SQL fails.
        /// </summary>
        public List<Obiekty.Dokument> F_ZwrocListeDokumentow(bool dlaFakturyDetalicznej, Dokument.TypDokumentuEnum? typ, DateTime? dataOd, DateTime? dataDo, Dokument.SyncStatusEnum? statusSync, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string komenda = string.Empty;
            SqlDataReader reader = null;
            try
            {
                List<int> paragonyDoPominiecja = new List<int>();

                // The helper closes its own reader in finally before returning, so this lookup is
                // finished before the main reader opens.
                if (dlaFakturyDetalicznej)
                    paragonyDoPominiecja = F_ZwrocListeParagonowDlaKtorychBylaFDetaliczna();

                SqlConnection conn = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);
                komenda = m_zapytaniaHandler.F_zwrocZapytanie("dokumentyfiltrowane").Tresc;
                SqlCommand sqlCmd = new SqlCommand(komenda, conn);
                sqlCmd.CommandType = CommandType.StoredProcedure;

                sqlCmd.Parameters.Add("@typ", SqlDbType.Int).Value = typ;
                sqlCmd.Parameters.Add("@dataOd", SqlDbType.DateTime).Value = dataOd;
                sqlCmd.Parameters.Add("@dataDo", SqlDbType.DateTime).Value = dataDo;
                sqlCmd.Parameters.Add("@sync", SqlDbType.Int).Value = statusSync == null ? (Dokument.SyncStatusEnum?)null : statusSync;


                reader = sqlCmd.ExecuteReader();

                List<Obiekty.Dokument> dokumenty = new List<Dokument>();
                while (reader.Read())
                {
                    Dokument d = new Dokument((Dokument.TypDokumentuEnum)reader["Typ"]);
                    d.Id = (int)reader["Id"];
                    d.NumerPelny = reader["NumerPelny"].ToString();
                    d.NumerRozszerzenie = reader["NumerRoz"].ToString();
                    // A Nr value that is not an integer, such as empty text, is ignored, and Numer
                    // keeps the value it had after construction.
                    try
                    {
                        d.Numer = int.Parse(reader["Nr"].ToString());
                    }
                    catch(Exception)
                    { }
                    d.Wystawil = new Uzytkownik();
                    d.Wystawil.Id = (int)reader["PracownikId"];
                    d.Wystawil.Imie = GetString(reader["PracownikImie"]);
                    d.Wystawil.Nazwisko = GetString(reader["PracownikNazwisko"]);
                    // Kontrahent is assigned only when PodmiotId is not NULL; otherwise this
                    // method leaves it untouched.
                    if (reader["PodmiotId"] != DBNull.Value)
                    {
                        d.Kontrahent = new Podmiot();
                        d.Kontrahent.Id = (int)reader["PodmiotId"];
                        d.Kontrahent.IdZewn = reader["PodmiotIdZewn"] != DBNull.Value ? (int?)reader["PodmiotIdZewn"] : null;
                        d.Kontrahent.Nazwa = GetString(reader["PodmiotNazwa"]);
                        d.Kontrahent.Akronim = GetString(reader["PodmiotAkronim"]);
                    }
                    d.DataOtwarcia = (DateTime)reader["DataWystawienia"];
                    d.SumaNetto = (decimal)reader["WartoscNetto"];
                    d.SumaBrutto = (decimal)reader["WartoscBrutto"];
                    d.WartoscCalkowita = (decimal)reader["WartoscCalk"];
                    d.Sync = (Dokument.SyncStatusEnum)reader["Zsynchronizowany"];
                    d.InfoSync = reader["SyncInfo"].ToString();
                    d.Waluta = new Waluta(GetString(reader["Waluta"]), null, Decimal.Zero);
                    d.StanFiskalizacji = (Dokument.StanFiskalizacjiDokumentuEnum)reader["Fiskalizacja"];
                    d.StatusUniewaznienia = (StatusUniewaznienia)reader["StatusUniewaznienia"];
                    d.PoziomCenyPoleGT = reader["PoziomCenyPoleGT"].ToString();
                    d.Uwagi = reader["Opis"].ToString();
                    // A missing payment amount counts as zero, so a document paid only in cash
                    // shows zero in the five other totals.
                    d.Gotowka = reader["KwotaGotowka"] == DBNull.Value ? decimal.Zero : (decimal)reader["KwotaGotowka"];
                    d.Karta = reader["KwotaKarta"] == DBNull.Value ? decimal.Zero : (decimal)reader["KwotaKarta"];
                    d.Bon = reader["KwotaBon"] == DBNull.Value ? decimal.Zero : (decimal)reader["KwotaBon"];
                    d.Kredyt = reader["KwotaKredyt"] == DBNull.Value ? decimal.Zero : (decimal)reader["KwotaKredyt"];
                    d.Raty = reader["KwotaRaty"] == DBNull.Value ? decimal.Zero : (decimal)reader["KwotaRaty"];
                    d.Przelew = reader["KwotaPrzelew"] == DBNull.Value ? decimal.Zero : (decimal)reader["KwotaPrzelew"];
                    d.NrIdentNabywcy = reader["NrIdentNabywcy"].ToString();
                    d.TypNrIdentNabywcy = (TypNumeruIdNabywcy)reader["TypNrIdentNabywcy"];

                    // The skip test runs after the row is fully mapped, so skipped rows still need
                    // valid values in every column read above. Example: with paragonyDoPominiecja
                    // holding 12 and 40, the row with Id 40 is read and then dropped.
                    if (dlaFakturyDetalicznej && paragonyDoPominiecja.Contains(d.Id))
                        continue;

                    dokumenty.Add(d);
                }
                return dokumenty;
            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
                return null;
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, komenda);
                return null;
            }
            finally
            {
                if(reader != null)
                {
                    reader.Close();
                    reader.Dispose();
                }
            }
        }

        /// <summary>
        /// Sends a document's payments to the "przyjmijplatnosc" stored procedure as one XML
        /// string. It uses the Dokument connection, where the other methods here use the Wspolny
        /// one.
        /// </summary>
        public void F_zapiszPlatnosci(int dokumentId, List<FormaPlatnosci> formyPlatnosci, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;

            string komenda = string.Empty;
            try
            {
                SqlConnection conn = F_zwrocSqlConnection(TypSqlConnectionEnum.Dokument);
                komenda = m_zapytaniaHandler.F_zwrocZapytanie("przyjmijplatnosc").Tresc;
                SqlCommand sqlCmd = new SqlCommand(komenda, conn);
                sqlCmd.CommandType = CommandType.StoredProcedure;
                sqlCmd.Parameters.Add("@dokument", SqlDbType.Int);
                sqlCmd.Parameters["@dokument"].Value = dokumentId;

                StringBuilder sb = new StringBuilder();
                XmlWriter xml = XmlWriter.Create(sb);
                xml.WriteStartDocument();
                xml.WriteStartElement("Platnosci");
                foreach (FormaPlatnosci fp in formyPlatnosci)
                {
                    // A form with a zero amount produces no element at all.
                    if (fp.Kwota != Decimal.Zero)
                    {
                        decimal kwota = fp.Kwota;
                        // The sign comes from the document currently held in Kontekst, not from
                        // dokumentId. When that document is a ZwrotTowaru, every amount is
                        // negated, so 25.50 is sent as -25.50.
                        if (Kontekst.KontekstInstance.BiezacyDokument.Typ == Dokument.TypDokumentuEnum.ZwrotTowaru)
                        {
                            kwota = -fp.Kwota;
                        }
                        xml.WriteStartElement("elem");
                        xml.WriteAttributeString("forma", fp.Id.ToString());
                        xml.WriteAttributeString("kurs", fp.Waluta.Kurs.ToString());
                        xml.WriteAttributeString("kwota", kwota.ToString());
                        xml.WriteEndElement();
                    }


                }
                xml.WriteEndElement();
                // Flush and Close push the writer's buffered output, including the closing root
                // tag, into the StringBuilder. Reading sb before this point could return an
                // incomplete document.
                xml.Flush();
                xml.Close();
                // Decimal ToString follows the current culture, which may use a comma as the
                // separator; replacing every comma turns 12,50 into 12.50. The XML holds only ids,
                // rates and amounts, so no other text is affected.
                sb.Replace(',', '.');
                sqlCmd.Parameters.Add("@rozliczeniaXML", SqlDbType.NVarChar, 4000);
                sqlCmd.Parameters["@rozliczeniaXML"].Value = sb.ToString();
                sqlCmd.ExecuteNonQuery();

            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, komenda);
            }
        }

        public void F_bilansOtwarciaNominaly(int sesjaId, List<Nominal> nominaly, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;

            string komenda = string.Empty;
            try
            {
                SqlConnection conn = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);
                komenda = m_zapytaniaHandler.F_zwrocZapytanie("bilansotwarcianominaly").Tresc;
                SqlCommand sqlCmd = new SqlCommand(komenda, conn);
                sqlCmd.CommandType = CommandType.StoredProcedure;
                sqlCmd.Parameters.Add("@sesja", SqlDbType.Int);
                sqlCmd.Parameters["@sesja"].Value = sesjaId;

                StringBuilder sb = new StringBuilder();
                XmlWriter xml = XmlWriter.Create(sb);
                xml.WriteStartDocument();
                xml.WriteStartElement("Rozliczenie");
                foreach (Nominal n in nominaly)
                {
                    xml.WriteStartElement("elem");
                    xml.WriteAttributeString("forma", n.FormaPlatnosci.Id.ToString());
                    // Only forms filled by denomination carry the nominal multiplier; for other
                    // forms the procedure receives just the amount and the rate.
                    if (n.FormaPlatnosci.RodzajWypelniania == FormaPlatnosci.RodzajWypelnianiaEnum.Nominal)
                        xml.WriteAttributeString("nominal", n.Mnoznik.ToString());
                    xml.WriteAttributeString("kwota", n.Kwota.ToString());
                    xml.WriteAttributeString("kurs", n.FormaPlatnosci.Waluta.Kurs.ToString());
                    xml.WriteEndElement();
                }
                xml.WriteEndElement();
                xml.Flush();
                xml.Close();
                // The comma-to-dot replacement turns culture-formatted amounts and rates such as
                // 0,5 into 0.5 before the text is sent.
                sb.Replace(',', '.');
                sqlCmd.Parameters.Add("@rozliczeniaXML", SqlDbType.NVarChar, 4000);
                sqlCmd.Parameters["@rozliczeniaXML"].Value = sb.ToString();
                sqlCmd.Parameters.Add("@typ", SqlDbType.Int);
                sqlCmd.Parameters["@typ"].Value = 1; 
                sqlCmd.ExecuteNonQuery();

            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, komenda);
            }
        }

        /// <summary>
        /// Runs the "aktualizujspidpos" procedure for a session on a connection the caller
        /// supplies. Every exception, including a missing query name, is swallowed and nothing is
        /// returned, so callers cannot tell whether the procedure ran.
        /// </summary>
        public void F_aktualizujSpid(SqlConnection sqlConnection, int sesjaId)
        {
            string komenda = string.Empty;
            try
            {
                komenda = m_zapytaniaHandler.F_zwrocZapytanie("aktualizujspidpos").Tresc;
                SqlCommand sqlCmd = new SqlCommand(komenda, sqlConnection);
                sqlCmd.CommandType = CommandType.StoredProcedure;
                sqlCmd.Parameters.Add("@sesja", SqlDbType.Int);
                sqlCmd.Parameters["@sesja"].Value = sesjaId;
                sqlCmd.ExecuteNonQuery();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Records a cash withdrawal for a session through the "pobraniekasowenominaly" procedure.
        /// It sends the ordering user's id, the remarks and an optional till id, with the amounts
        /// as XML under a Pobranie root. zamykajacy must not be null: the NullReferenceException
        /// from reading its Id is not caught here.
        /// </summary>
        public void F_wprowadzRozliczenieKasowe(int sesjaId, List<Nominal> nominaly, Uzytkownik zamykajacy, string uwagi, int? idKasy, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;

            string komenda = string.Empty;
            try
            {
                SqlConnection conn = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);
                komenda = m_zapytaniaHandler.F_zwrocZapytanie("pobraniekasowenominaly").Tresc;
                SqlCommand sqlCmd = new SqlCommand(komenda, conn);
                sqlCmd.CommandType = CommandType.StoredProcedure;
                sqlCmd.Parameters.Add("@sesja", SqlDbType.Int);
                sqlCmd.Parameters["@sesja"].Value = sesjaId;
                sqlCmd.Parameters.Add("@zlecajacy", SqlDbType.Int);
                sqlCmd.Parameters["@zlecajacy"].Value = zamykajacy.Id;
                // No size is given, so the parameter length follows the length of the uwagi text.
                sqlCmd.Parameters.Add("@uwagi", SqlDbType.NVarChar);
                sqlCmd.Parameters["@uwagi"].Value = uwagi;
                // When idKasy is null, the procedure is called without an @idKasy parameter at
                // all.
                if(idKasy != null)
                {
                    sqlCmd.Parameters.Add("@idKasy", SqlDbType.Int);
                    sqlCmd.Parameters["@idKasy"].Value = idKasy;
                }

                StringBuilder sb = new StringBuilder();
                XmlWriter xml = XmlWriter.Create(sb);
                xml.WriteStartDocument();
                xml.WriteStartElement("Pobranie");
                foreach (Nominal n in nominaly)
                {
                    xml.WriteStartElement("elem");
                    xml.WriteAttributeString("forma", n.FormaPlatnosci.Id.ToString());
                    if (n.FormaPlatnosci.RodzajWypelniania == FormaPlatnosci.RodzajWypelnianiaEnum.Nominal)
                        xml.WriteAttributeString("nominal", n.Mnoznik.ToString());
                    xml.WriteAttributeString("kwota", n.Kwota.ToString());
                    xml.WriteAttributeString("kurs", n.FormaPlatnosci.Waluta.Kurs.ToString());
                    xml.WriteEndElement();
                }
                xml.WriteEndElement();
                xml.Flush();
                xml.Close();
                // Same comma-to-dot step as in the balance methods, so a multiplier or amount like
                // 2,5 arrives as 2.5.
                sb.Replace(',', '.');
                sqlCmd.Parameters.Add("@pobraniaXML", SqlDbType.NVarChar, 4000);
                sqlCmd.Parameters["@pobraniaXML"].Value = sb.ToString();
                sqlCmd.ExecuteNonQuery();

            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, komenda);
            }
        }

        public void F_bilansZamknieciaNominaly(int sesjaId, List<Nominal> nominaly, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;

            string komenda = string.Empty;
            try
            {
                SqlConnection conn = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);
                komenda = m_zapytaniaHandler.F_zwrocZapytanie("bilanszamkniecianominaly").Tresc;
                SqlCommand sqlCmd = new SqlCommand(komenda, conn);
                sqlCmd.CommandType = CommandType.StoredProcedure;
                sqlCmd.Parameters.Add("@sesja", SqlDbType.Int);
                sqlCmd.Parameters["@sesja"].Value = sesjaId;

                StringBuilder sb = new StringBuilder();
                XmlWriter xml = XmlWriter.Create(sb);
                xml.WriteStartDocument();
                xml.WriteStartElement("Rozliczenie");
                foreach (Nominal n in nominaly)
                {
                    xml.WriteStartElement("elem");
                    xml.WriteAttributeString("forma", n.FormaPlatnosci.Id.ToString());
                    if (n.FormaPlatnosci.RodzajWypelniania == FormaPlatnosci.RodzajWypelnianiaEnum.Nominal)
                        xml.WriteAttributeString("nominal", n.Mnoznik.ToString());
                    xml.WriteAttributeString("kwota", n.Kwota.ToString());
                    xml.WriteAttributeString("kurs", n.FormaPlatnosci.Waluta.Kurs.ToString());
                    xml.WriteEndElement();
                }
                xml.WriteEndElement();
                xml.Flush();
                xml.Close();
                sb.Replace(',', '.');
                sqlCmd.Parameters.Add("@rozliczeniaXML", SqlDbType.NVarChar, 4000);
                sqlCmd.Parameters["@rozliczeniaXML"].Value = sb.ToString();
                sqlCmd.Parameters.Add("@typ", SqlDbType.Int);
                sqlCmd.Parameters["@typ"].Value = 2;
                sqlCmd.ExecuteNonQuery();

            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, komenda);
            }
        }

        public void F_wprowadzZamykajacegoSesji(int sesjaId, int otwierajacyId, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;

            string komenda = string.Empty;
            try
            {
                SqlConnection conn = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);
                komenda = m_zapytaniaHandler.F_zwrocZapytanie("zamykajacysesji").Tresc;
                SqlCommand sqlCmd = new SqlCommand(komenda, conn);
                sqlCmd.CommandType = CommandType.StoredProcedure;
                sqlCmd.Parameters.Add("@sesja", SqlDbType.Int);
                sqlCmd.Parameters["@sesja"].Value = sesjaId;
                sqlCmd.Parameters.Add("@zamykajacy", SqlDbType.Int);
                sqlCmd.Parameters["@zamykajacy"].Value = otwierajacyId;
                sqlCmd.ExecuteNonQuery();

            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, komenda);
            }
        }

    }
}
