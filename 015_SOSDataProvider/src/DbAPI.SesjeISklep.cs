/*
 * Database access for sessions, the Sklep record, license data and WzorzecTekstowy templates.
 * Every method that runs a query opens its own SqlConnection from m_baza.ConnectionString and
 * closes it in finally. SQL text and command type are not written here: each step looks them up by
 * name through m_zapytaniaHandler.F_zwrocZapytanie. That name is also kept in zapytanie, so
 * TlumaczWyjatek can report which step failed. OtworzSesje and ZakonczSesje run their steps in one
 * transaction and, when given a balance list, send it as an XML string to a further query.
 * ZwrocDaneSklepu also asks the license manager for the license status and, through reflection,
 * rewrites the ReadOnlyAttribute on the NIP property.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using Forest.Common.DB;
using Forest.Licencje;
using System.IO;
using System.Xml.Serialization;
using System.Reflection;
using Forest.Obiekty;
using System.Xml;
using Forest.Wydruki.BazaDanych;
using Forest.Urzadzenia;
using Forest.Urzadzenia.ObiektyUstawien;
using System.Data.SqlTypes;
using Forest.Wydruki;
using System.ComponentModel;

namespace SOSDataProvider
{
    public partial class DbAPI
    {
        /// <summary>
        /// Opens a session and returns the id the database assigns to it. Three steps run in order
        /// on one transaction: create the session, record who opened it, then optionally store the
        /// opening balance. The transaction is committed only after all of them succeed, so a
        /// failure at any step leaves no partial session behind.
        /// </summary>
        public int OtworzSesje(Uzytkownik uzytkownik, StanowiskoUstawienia stanowiskoUstawienia, List<FormaPlatnosci> bilansOtwarcia, int otwierajacyId)
        {
            // Declared outside the try so that catch and finally can roll back and close whatever
            // was created before a failure.
            SqlConnection sqlConn = null;
            SqlTransaction trans = null;
            // Holds the name of the query in progress. It is set before each command is built, so
            // after a failure it names the step that threw.
            string zapytanie = null;
            int idSesji;      
            
            try
            {                
                sqlConn = new SqlConnection(m_baza.ConnectionString);
                sqlConn.Open(); 
                trans = sqlConn.BeginTransaction();
                zapytanie = "otworzsesje";
                // The named query is looked up twice, once for its text and once for its command
                // type.
                SqlCommand sc = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, sqlConn);
                sc.Transaction = trans;
                sc.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania; 
                sc.Parameters.Add("@login", SqlDbType.NVarChar, 20).Value = uzytkownik.Login;
                // With no StanowiskoUstawienia, the @stanowisko value is left null instead of
                // holding a workstation id.
                sc.Parameters.Add("@stanowisko", SqlDbType.Int).Value = (stanowiskoUstawienia == null) ? (int?)null : stanowiskoUstawienia.Id;
                // Output parameter: the query writes the new session id into it, and that id is
                // read back after execution.
                sc.Parameters.Add("@sesja", SqlDbType.Int).Direction = ParameterDirection.Output;
                sc.Parameters.Add("@czas", SqlDbType.DateTime).Value = DateTime.Now;
                sc.ExecuteNonQuery();
                // The value is unboxed straight to int, so the query must set @sesja. A DBNull
                // here makes the cast throw and the whole transaction roll back.
                idSesji = (int)sc.Parameters["@sesja"].Value;

                // The second step links the new session to otwierajacyId on the same transaction.
                // It needs idSesji from the first step, which fixes the order of the two steps.
                zapytanie = "otwierajacysesji"; 
                sc = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, sqlConn);
                sc.Transaction = trans;
                sc.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                sc.Parameters.Add("@otwierajacy", SqlDbType.Int).Value = otwierajacyId;
                sc.Parameters.Add("@sesja", SqlDbType.Int).Value = idSesji;
                sc.ExecuteNonQuery();
                
                // A null list writes no balance at all. An empty list still sends a document whose
                // Rozliczenie element has no children.
                if( bilansOtwarcia != null ) 
                {
                    zapytanie = "bilansotwarcianominaly";
                    sc = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, sqlConn);
                    sc.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                    sc.Transaction = trans;
                    sc.Parameters.Add("@sesja", SqlDbType.Int);
                    sc.Parameters["@sesja"].Value = idSesji;
                    // The balance is built as one XML string in a StringBuilder and passed as a
                    // single parameter, not as one command per amount.
                    StringBuilder strRozliczenia = new StringBuilder();
                    XmlWriter writer = XmlWriter.Create(strRozliczenia);

             
                    writer.WriteStartDocument();
                    writer.WriteStartElement("Rozliczenie");
                    
                    foreach (var elem in bilansOtwarcia)
                    {
                        // Payment forms whose Kwota is zero or negative produce no element.
                        if (elem.Kwota > 0)
                        {
                            bool zapisano = false;
                            // One elem is written per denomination whose Ilosc is set and
                            // positive; entries with a null or zero count are skipped. For
                            // example, Rozbicie entries 50 x 2 and 20 x 0 yield one elem with
                            // nominal 50 and that entry's kwota.
                            foreach (var nominal in elem.Rozbicie)
                            {
                                if (nominal.Ilosc.HasValue && nominal.Ilosc > 0)
                                {
                                    writer.WriteStartElement("elem");
                                    writer.WriteAttributeString("forma", elem.Id.ToString());
                                    writer.WriteAttributeString("nominal", nominal.Nominal.ToString());
                                    writer.WriteAttributeString("kwota", nominal.Kwota.ToString());
                                    writer.WriteAttributeString("kurs", elem.Waluta.Kurs.ToString());
                                    writer.WriteEndElement();
                                    zapisano = true;
                                }
                            }
                            // When no denomination qualified, the form is still recorded as a
                            // single elem. It carries the form's total Kwota and has no nominal
                            // attribute, so a positive amount without a breakdown is still stored.
                            if (!zapisano)
                            {
                                writer.WriteStartElement("elem");
                                writer.WriteAttributeString("forma", elem.Id.ToString());
                                writer.WriteAttributeString("kwota", elem.Kwota.ToString());
                                writer.WriteAttributeString("kurs", elem.Waluta.Kurs.ToString());
                                writer.WriteEndElement();
                            }

                        }
                    }
             
                    // Closing the root, then flushing and closing the writer, completes the
                    // document in strRozliczenia before it is read.
                    writer.WriteEndElement();
                    writer.Flush();
                    writer.Close();

             
                    // Number ToString follows the current culture, which may use a decimal comma;
                    // replacing it makes, for example, kwota="12,50" become kwota="12.50". The
                    // swap runs over the whole XML text, not only over the numbers.
                    strRozliczenia.Replace(',', '.');

                    // The XML is sent with no length cap, so a long breakdown is sent whole.
                    sc.Parameters.Add("@rozliczeniaXML", SqlDbType.NVarChar, -1);
                    // NVarChar with size -1 is the unbounded nvarchar(max) form, so a long
                    // breakdown is not truncated.
                    sc.Parameters["@rozliczeniaXML"].Value = strRozliczenia.ToString();
                    sc.Parameters.Add("@typ", SqlDbType.Int);
                    // @typ tells the query which balance this is, here
                    // RozliczeniaType.OtwarciaSesji.
                    sc.Parameters["@typ"].Value = (int)RozliczeniaType.OtwarciaSesji;
                    sc.ExecuteNonQuery();
                }
                // The commit happens only after all steps have run, and the id is returned only
                // after the commit.
                trans.Commit();
                return idSesji;
            }
            catch (Exception e)
            {
                // Errors from the rollback itself are swallowed, so the exception rethrown is the
                // original one, translated together with the name of the failing query.
                if (trans != null)
                {
                    try
                    {
                        trans.Rollback();
                    }
                    catch { }
                }
                throw TlumaczWyjatek("Błąd", e, zapytanie);
            }
            finally
            {
                // Runs on success and on failure alike, so the connection opened in the try is
                // always closed and disposed.
                if (sqlConn != null)
                {
                    sqlConn.Close();
                    sqlConn.Dispose();
                }
            }
        }

        /// <summary>
        /// Runs the naprawsesje query once with the user's Id and the current time, outside any
        /// transaction. Unlike OtworzSesje, which sends Login, this method identifies the user by
        /// Id.
        /// </summary>
        public void NaprawSesje(Uzytkownik uzytkownik)
        {
            SqlConnection sqlConn = null;
            string zapytanie = null;

            try
            {
                sqlConn = new SqlConnection(m_baza.ConnectionString);
                sqlConn.Open();
                zapytanie = "naprawsesje";
                SqlCommand sc = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, sqlConn);
                sc.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                sc.Parameters.Add("@pracownik", SqlDbType.Int).Value = uzytkownik.Id;
                sc.Parameters.Add("@czas", SqlDbType.DateTime).Value = DateTime.Now;
                sc.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                throw TlumaczWyjatek("Błąd", e, zapytanie);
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

        public void ZamknijSesjeUzytkownika(Uzytkownik uzytkownik, int idZalogowanegoUzytkownika)
        {
            SqlConnection sqlConn = null;
            string zapytanie = null;

            try
            {
                sqlConn = new SqlConnection(m_baza.ConnectionString);
                sqlConn.Open();
                zapytanie = "zakonczsesjeuzytkownika";
                SqlCommand sc = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, sqlConn);
                sc.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                sc.Parameters.Add("@uzytkownik", SqlDbType.Int).Value = uzytkownik.Id;
                sc.Parameters.Add("@zamykajacy", SqlDbType.Int).Value = idZalogowanegoUzytkownika;
                sc.Parameters.Add("@czas", SqlDbType.DateTime).Value = DateTime.Now;
                sc.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                throw TlumaczWyjatek("Błąd", e, zapytanie);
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

        /// <summary>
        /// Closes session sesjaId in one transaction. It first marks the session closed with the
        /// closer's id and the current time, then, when a list is given, stores the closing
        /// balance. Both steps commit together or are rolled back together.
        /// </summary>
        public void ZakonczSesje(int sesjaId, int zamykajacyId, List<FormaPlatnosci> bilansZamkniecia)
        {
            SqlConnection sqlConn = null;
            SqlTransaction trans = null;
            string zapytanie = null;

            try
            {
                sqlConn = new SqlConnection(m_baza.ConnectionString);
                sqlConn.Open();
                trans = sqlConn.BeginTransaction();
                zapytanie = "zakonczsesje";
                SqlCommand sc = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, sqlConn);
                sc.Transaction = trans;
                sc.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                sc.Parameters.Add("@sesja", SqlDbType.Int).Value = sesjaId;
                sc.Parameters.Add("@zamykajacy", SqlDbType.Int).Value = zamykajacyId;
                sc.Parameters.Add("@czas", SqlDbType.DateTime).Value = DateTime.Now;
                sc.ExecuteNonQuery();

                // A null list skips the closing balance, and only the closing step is committed.
                if (bilansZamkniecia != null)
                {
                    zapytanie = "bilanszamkniecianominaly";
                    sc = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, sqlConn);
                    sc.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                    sc.Transaction = trans;
                    sc.Parameters.Add("@sesja", SqlDbType.Int);
                    sc.Parameters["@sesja"].Value = sesjaId;
                    // The XML is built by the same rules as in OtworzSesje: forms with a positive
                    // Kwota only, one elem per denomination with a positive Ilosc, and a
                    // total-only elem when none qualifies.
                    StringBuilder strRozliczenia = new StringBuilder();
                    XmlWriter writer = XmlWriter.Create(strRozliczenia);
                    
                    
                    writer.WriteStartDocument();
                    writer.WriteStartElement("Rozliczenie");
                    
                    foreach (var elem in bilansZamkniecia)
                    {
                        if (elem.Kwota > 0)
                        {
                            bool zapisano = false;
                            foreach (var nominal in elem.Rozbicie)
                            {
                                if (nominal.Ilosc.HasValue && nominal.Ilosc > 0)
                                {
                                    writer.WriteStartElement("elem");
                                    writer.WriteAttributeString("forma", elem.Id.ToString());
                                    writer.WriteAttributeString("nominal", nominal.Nominal.ToString());
                                    writer.WriteAttributeString("kwota", nominal.Kwota.ToString());
                                    writer.WriteAttributeString("kurs", elem.Waluta.Kurs.ToString());
                                    writer.WriteEndElement();
                                    zapisano = true;
                                }
                            }
                            if (!zapisano)
                            {
                                writer.WriteStartElement("elem");
                                writer.WriteAttributeString("forma", elem.Id.ToString());
                                writer.WriteAttributeString("kwota", elem.Kwota.ToString());
                                writer.WriteAttributeString("kurs", elem.Waluta.Kurs.ToString());
                                writer.WriteEndElement();
                            }

                        }
                    }
               
                    writer.WriteEndElement();
                    writer.Flush();
                    writer.Close();


                    // Same culture fix as at session opening: every comma in the XML text becomes
                    // a dot, so a decimal comma such as 7,25 is sent as 7.25.
                    strRozliczenia.Replace(',', '.');

                    // The XML is sent with no length cap, so a long breakdown is sent whole.
                    sc.Parameters.Add("@rozliczeniaXML", SqlDbType.NVarChar, -1);
                    sc.Parameters["@rozliczeniaXML"].Value = strRozliczenia.ToString();
                    sc.Parameters.Add("@typ", SqlDbType.Int);
                    // The same query shape carries the closing balance;
                    // RozliczeniaType.ZamkniecieSesji is what marks it as a closing balance.
                    sc.Parameters["@typ"].Value = (int)RozliczeniaType.ZamkniecieSesji;
                    sc.ExecuteNonQuery();
                }
                trans.Commit();
            }
            catch (Exception e)
            {
                // Here the null check sits inside the guarded block, but the effect matches
                // OtworzSesje: rollback errors are ignored and the original exception is
                // translated.
                try
                {
                    if (trans != null)
                    {
                        trans.Rollback();
                    }
                }
                catch { }
                throw TlumaczWyjatek("Błąd", e, zapytanie);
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

        



        /// <summary>
        /// Delegates to the license manager with this database's connection string; no connection
        /// is opened here.
        /// </summary>
        public IDaneLicencyjne ZwrocDaneLicencyjne()
        {

            IDaneLicencyjne ret = DostawcaManageraLicencji.ManagerLicencji.OdczytajLicencjeZBazyDanych(m_baza.ConnectionString);
            return ret;
        }

        /// <summary>
        /// Delegates the write of dane to the license manager, again passing only the connection
        /// string.
        /// </summary>
        public void ZapiszDaneLicencyjne(IDaneLicencyjne dane)
        {
            DostawcaManageraLicencji.ManagerLicencji.ZmienLicencjeWBazieDanych(dane, m_baza.ConnectionString);
        }
        
        public IFabrykaDaoWydrukow FabrykaDaoWydrukow
        {
            // Each read goes through ZwrocFabrykeDaoWydrukow, so the factory is created on the
            // first read.
            get { return ZwrocFabrykeDaoWydrukow(); }
        }

        /// <summary>
        /// Creates the SQL Server printout factory on the first call and caches it in
        /// fabrykaDaoWydrukow; later calls return that same instance.
        /// </summary>
        private IFabrykaDaoWydrukow ZwrocFabrykeDaoWydrukow()
        {
            if (fabrykaDaoWydrukow == null)
            {
                fabrykaDaoWydrukow = new Forest.Wydruki.BazaDanych.SqlServer.FabrykaDaoWydrukowSqlServer(m_baza.ConnectionString);
            }
            return fabrykaDaoWydrukow;
        }

        /// <summary>
        /// Builds one Sklep from the first row of zwrocdanesklepu. That row carries the entity
        /// columns (the …Podmiotu names) and the Sklep columns (the …Sklepu names). Unless the
        /// licence manager reports the Kasa version, the method then sets the NIP ReadOnlyAttribute
        /// from the license status.
        /// </summary>
        public Sklep ZwrocDaneSklepu()
        {
            SqlConnection sqlConn = null;            
            string zapytanie = null;

            try
            {
                sqlConn = new SqlConnection(m_baza.ConnectionString);
                sqlConn.Open();
                zapytanie = "zwrocdanesklepu";
                SqlCommand sc = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, sqlConn);
                sc.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;

                SqlDataReader reader = sc.ExecuteReader();
                // Only the first row is read, and the result of Read is not tested. With an empty
                // result the column reads throw, and the error passes through TlumaczWyjatek.
                reader.Read();

                Sklep ret = new Sklep();
                // The id columns are cast straight to int and must not be null. The text columns
                // use ToString, which turns DBNull into an empty string, while address columns go
                // through GetString.
                ret.IdPodmiotu = (int)reader["PodmiotId"];
                ret.NazwaPodmiotu = reader["NazwaPodmiotu"].ToString();
                ret.NIP = reader["NIPPodmiotu"].ToString();
                ret.OpisPodmiotu = reader["OpisPodmiotu"].ToString();
                ret.NumerRachunku = reader["RachunekPOdmiotu"].ToString();
                ret.Bank = reader["BankPodmiotu"].ToString();
                ret.EmailPodmiot = reader["EmailPodmiotu"].ToString();
                ret.Regon = reader["RegonPodmiotu"].ToString();
                // The entity address object is created here before its fields are filled.
                ret.AdresPodmiotu = new Forest.Obiekty.Adres();
                ret.AdresPodmiotu.Telefon = GetString(reader["TelefonPodmiotu"]);
                ret.AdresPodmiotu.Faks = GetString(reader["FaksPodmiotu"]);
                // A nullable id column: DBNull becomes null, and any other value is unboxed as
                // int.
                ret.AdresPodmiotu.Id = (reader["AdresIdPodmiotu"] != DBNull.Value) ? (int?)reader["AdresIdPodmiotu"] : null;
                ret.AdresPodmiotu.Gmina = GetString(reader["GminaPodmiotu"]);
                ret.AdresPodmiotu.Ulica = GetString(reader["UlicaPodmiotu"]);
                ret.AdresPodmiotu.NrDomu = GetString(reader["DomPodmiotu"]);
                ret.AdresPodmiotu.NrLokalu = GetString(reader["LokalPodmiotu"]);
                ret.AdresPodmiotu.Kod = GetString(reader["KodPoczPodmiotu"]);
                ret.AdresPodmiotu.Miejscowosc = GetString(reader["MiejscePodmiotu"]);
                ret.AdresPodmiotu.Poczta = GetString(reader["PocztaPodmiotu"]);
                ret.AdresPodmiotu.Skrytka = GetString(reader["SkrytkaPodmiotu"]);
                ret.AdresPodmiotu.Powiat = GetString(reader["PowiatPodmiotu"]);
                // A Wojewodztwo object is built only when its id is present. The name is read
                // either way but is unused when the id is null.
                int? wojewodztwoIdPodmiotu = (reader["WojewodztwoIdPodmiotu"] != DBNull.Value) ? (int?)reader["WojewodztwoIdPodmiotu"] : null;
                string wojewodztwoNazwa = reader["WojewodztwoNazwaPodmiotu"].ToString();
                if (wojewodztwoIdPodmiotu != null)
                {
                    ret.AdresPodmiotu.Wojewodztwo = new Wojewodztwo(wojewodztwoIdPodmiotu.Value, wojewodztwoNazwa);
                }
                else
                {
                    ret.AdresPodmiotu.Wojewodztwo = null;
                }


                // The Sklep part reads the same kinds of columns, with the …Sklepu suffix, into
                // AdresSklepu.
                ret.IdSklepu = (int)reader["SklepId"];
                ret.NazwaSklepu = reader["NazwaSklepu"].ToString();
                ret.OpisSklepu = reader["OpisSklepu"].ToString();
                ret.AdresSklepu.Id = (reader["AdresIdSklepu"] != DBNull.Value) ? (int?)reader["AdresIdSklepu"] : null;
                ret.AdresSklepu.Telefon = GetString(reader["Telefonsklepu"]);
                ret.AdresSklepu.Faks = GetString(reader["FaksSklepu"]);
                ret.AdresSklepu.Gmina = GetString(reader["GminaSklepu"]);
                ret.AdresSklepu.Ulica = GetString(reader["UlicaSklepu"]);
                ret.AdresSklepu.NrDomu = GetString(reader["DomSklepu"]);
                ret.AdresSklepu.NrLokalu = GetString(reader["LokalSklepu"]);
                ret.AdresSklepu.Kod = GetString(reader["KodPoczSklepu"]);
                ret.AdresSklepu.Miejscowosc = GetString(reader["MiejsceSklepu"]);
                ret.AdresSklepu.Poczta = GetString(reader["PocztaSklepu"]);
                ret.AdresSklepu.Skrytka = GetString(reader["SkrytkaSklepu"]);
                ret.AdresSklepu.Powiat = GetString(reader["PowiatSklepu"]);
                int? wojewodztwoIdSklepu = (reader["WojewodztwoIdSklepu"] != DBNull.Value) ? (int?)reader["WojewodztwoIdSklepu"] : null;
                wojewodztwoNazwa = reader["WojewodztwoNazwaSklepu"].ToString();
                if (wojewodztwoIdSklepu != null)
                {
                    ret.AdresSklepu.Wojewodztwo = new Wojewodztwo(wojewodztwoIdSklepu.Value, wojewodztwoNazwa);
                }
                else
                {
                    ret.AdresSklepu.Wojewodztwo = null;
                }
                // The reader is closed before the license check, while the connection stays open
                // until finally.
                reader.Close();
                reader.Dispose();

                IManagerLicencji manager = DostawcaManageraLicencji.ManagerLicencji;
                // In the Kasa version the attribute is left as it is.
                if (manager.WersjaSprinta != WersjaSprintaEnum.Kasa)
                {
                    var status = manager.OdczytajLicencjeZBazyDanych(m_baza.ConnectionString).SprawdzStatusLicencji();
                    // isReadOnly is false only for TrwajaceDemo or TrwaPrawidlowaLicencja; every
                    // other status makes it true.
                    bool isReadOnly = status != StatusLicencji.TrwajaceDemo && status != StatusLicencji.TrwaPrawidlowaLicencja;

                    // The attribute is taken from type metadata through TypeDescriptor, not from
                    // ret itself. Reflection then writes !isReadOnly into the private field named
                    // by PolaAtrybutow.IsReadOnly. For example, status TrwajaceDemo gives
                    // isReadOnly false, so the field is set to true.
                    ReadOnlyAttribute atrybut = (ReadOnlyAttribute)TypeDescriptor.GetProperties(ret.GetType())["NIP"].Attributes[typeof(ReadOnlyAttribute)];
                    atrybut.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.IsReadOnly, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(atrybut, !isReadOnly);
                }
                
                return ret;
            }
            catch (Exception e)
            {
                throw TlumaczWyjatek("Błąd", e, zapytanie);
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

        /// <summary>
        /// Saves the data with up to four commands on one reused SqlCommand: edytujpodmiot,
        /// edytujadres for AdresPodmiotu, edytujsklep, and, when zmienAdresSklepu is set,
        /// edytujadres for AdresSklepu. There is no transaction, so each command commits on its
        /// own. A failure at a later step leaves the earlier updates saved, and zapytanie names the
        /// step that failed.
        /// </summary>
        public void ZapiszDaneSklepu(Sklep s, bool zmienAdresSklepu)
        {
            SqlConnection sqlConn = null;
            string zapytanie = null;

            try
            {
                sqlConn = new SqlConnection(m_baza.ConnectionString);
                sqlConn.Open();
                zapytanie = "edytujpodmiot";

                SqlCommand sc = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, sqlConn);
                sc.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                sc.Parameters.Add("@id", SqlDbType.Int).Value = s.IdPodmiotu;
                sc.Parameters.Add("@nazwa", SqlDbType.NVarChar, 255).Value = s.NazwaPodmiotu;
                // These three values are fixed no matter what s holds: empty akronim and symbol,
                // and @detaliczny true.
                sc.Parameters.Add("@akronim", SqlDbType.NVarChar, 50).Value = string.Empty;
                sc.Parameters.Add("@symbol", SqlDbType.NVarChar, 20).Value = string.Empty;
                sc.Parameters.Add("@NIP", SqlDbType.NVarChar, 20).Value = s.NIP;
                sc.Parameters.Add("@rachBank", SqlDbType.NVarChar, 54).Value = s.NumerRachunku;
                sc.Parameters.Add("@bank", SqlDbType.NVarChar, 255).Value = s.Bank;
                sc.Parameters.Add("@opis", SqlDbType.NVarChar, 255).Value = s.OpisPodmiotu;
                sc.Parameters.Add("@email", SqlDbType.NVarChar, 30).Value = s.EmailPodmiot;
                sc.Parameters.Add("@detaliczny", SqlDbType.Bit).Value = true;
                sc.Parameters.Add("@REGON", SqlDbType.NVarChar, 20).Value = s.Regon;
                sc.ExecuteNonQuery();

                zapytanie = "edytujadres";
                // The command object is reused: its text and type are replaced and its parameters
                // cleared. Without Clear, the previous step's parameters would still be attached
                // and sent.
                sc.CommandText = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc;

                sc.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                sc.Parameters.Clear();
                sc.Parameters.Add("@id", SqlDbType.Int);
                sc.Parameters.Add("@telefon", SqlDbType.NVarChar, 256);
                sc.Parameters.Add("@faks", SqlDbType.NVarChar, 256);
                sc.Parameters.Add("@ulica", SqlDbType.NVarChar, 60);
                sc.Parameters.Add("@nrDomu", SqlDbType.NVarChar, 10);
                sc.Parameters.Add("@nrLokalu", SqlDbType.NVarChar, 10);
                sc.Parameters.Add("@kod", SqlDbType.NVarChar, 8);
                sc.Parameters.Add("@miejscowosc", SqlDbType.NVarChar, 40);
                sc.Parameters.Add("@poczta", SqlDbType.NVarChar, 40);
                sc.Parameters.Add("@gmina", SqlDbType.NVarChar, 40);
                sc.Parameters.Add("@skrytka", SqlDbType.NVarChar, 10);
                sc.Parameters.Add("@powiat", SqlDbType.NVarChar, 40);
                // Receives the province Id, or null when the address has no Wojewodztwo.
                sc.Parameters.Add("@wojewodztwo", SqlDbType.NVarChar, 255).Value = (s.AdresPodmiotu.Wojewodztwo == null) ? null : s.AdresPodmiotu.Wojewodztwo.Id;

                // The entity address Id is passed as a nullable value, without .Value.
                sc.Parameters["@id"].Value = s.AdresPodmiotu.Id;
                sc.Parameters["@telefon"].Value = s.AdresPodmiotu.Telefon;
                sc.Parameters["@faks"].Value = s.AdresPodmiotu.Faks;
                sc.Parameters["@ulica"].Value = s.AdresPodmiotu.Ulica;
                sc.Parameters["@nrDomu"].Value = s.AdresPodmiotu.NrDomu;
                sc.Parameters["@nrLokalu"].Value = s.AdresPodmiotu.NrLokalu;
                sc.Parameters["@kod"].Value = s.AdresPodmiotu.Kod;
                sc.Parameters["@miejscowosc"].Value = s.AdresPodmiotu.Miejscowosc;
                sc.Parameters["@poczta"].Value = s.AdresPodmiotu.Poczta;
                sc.Parameters["@gmina"].Value = s.AdresPodmiotu.Gmina;
                sc.Parameters["@skrytka"].Value = s.AdresPodmiotu.Skrytka;
                sc.Parameters["@powiat"].Value = s.AdresPodmiotu.Powiat;
                


                sc.ExecuteNonQuery();

                // The Sklep row itself is updated only after both entity writes.
                zapytanie = "edytujsklep";
                sc.CommandText = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc; ;
                sc.Parameters.Clear();
                sc.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                sc.Parameters.Add("@id", SqlDbType.Int).Value = s.IdSklepu;
                sc.Parameters.Add("@nazwa", SqlDbType.NVarChar, 255).Value = s.NazwaSklepu;
                sc.Parameters.Add("@opis", SqlDbType.NVarChar, 255).Value = s.OpisSklepu;
                sc.ExecuteNonQuery();
                // The Sklep address is written only on request; otherwise it is left untouched in
                // the database.
                if (zmienAdresSklepu)
                {
                    zapytanie = "edytujadres";
                    sc.CommandText = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc; ;
                    sc.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                    sc.Parameters.Clear();
                    sc.Parameters.Add("@id", SqlDbType.Int);
                    sc.Parameters.Add("@telefon", SqlDbType.NVarChar, 256);
                    sc.Parameters.Add("@faks", SqlDbType.NVarChar, 256);
                    sc.Parameters.Add("@ulica", SqlDbType.NVarChar, 60);
                    sc.Parameters.Add("@nrDomu", SqlDbType.NVarChar, 10);
                    sc.Parameters.Add("@nrLokalu", SqlDbType.NVarChar, 10);
                    sc.Parameters.Add("@kod", SqlDbType.NVarChar, 8);
                    sc.Parameters.Add("@miejscowosc", SqlDbType.NVarChar, 40);
                    sc.Parameters.Add("@poczta", SqlDbType.NVarChar, 40);
                    sc.Parameters.Add("@gmina", SqlDbType.NVarChar, 40);
                    sc.Parameters.Add("@skrytka", SqlDbType.NVarChar, 10);
                    sc.Parameters.Add("@powiat", SqlDbType.NVarChar, 40);
                    sc.Parameters.Add("@wojewodztwo", SqlDbType.NVarChar, 255).Value = (s.AdresSklepu.Wojewodztwo == null) ? null : s.AdresSklepu.Wojewodztwo.Id;
                    // .Value requires AdresSklepu.Id to be set. A null Id throws
                    // InvalidOperationException, reported with edytujadres after the entity and
                    // Sklep updates have already been saved.
                    sc.Parameters["@id"].Value = s.AdresSklepu.Id.Value;
                    sc.Parameters["@telefon"].Value = s.AdresSklepu.Telefon;
                    sc.Parameters["@faks"].Value = s.AdresSklepu.Faks;
                    sc.Parameters["@ulica"].Value = s.AdresSklepu.Ulica;
                    sc.Parameters["@nrDomu"].Value = s.AdresSklepu.NrDomu;
                    sc.Parameters["@nrLokalu"].Value = s.AdresSklepu.NrLokalu;
                    sc.Parameters["@kod"].Value = s.AdresSklepu.Kod;
                    sc.Parameters["@miejscowosc"].Value = s.AdresSklepu.Miejscowosc;
                    sc.Parameters["@poczta"].Value = s.AdresSklepu.Poczta;
                    sc.Parameters["@gmina"].Value = s.AdresSklepu.Gmina;
                    sc.Parameters["@skrytka"].Value = s.AdresSklepu.Skrytka;
                    sc.Parameters["@powiat"].Value = s.AdresSklepu.Powiat;



                    sc.ExecuteNonQuery();
                }


            }
            catch (Exception e)
            {
                throw TlumaczWyjatek("Błąd", e, zapytanie);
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

        /// <summary>
        /// Reads every row of wzorcetekstowe into a list in the order the query returns them; an
        /// empty result gives an empty list.
        /// </summary>
        public List<WzorzecTekstowy> ZwrocListeWzorcowTekstowych()
        {
            SqlConnection sqlConn = null;
            string zapytanie = null;

            try
            {
                sqlConn = new SqlConnection(m_baza.ConnectionString);
                sqlConn.Open();
                zapytanie = "wzorcetekstowe";
                SqlCommand sc = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, sqlConn); 
                sc.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                SqlDataReader reader = sc.ExecuteReader();
                List<WzorzecTekstowy> ret = new List<WzorzecTekstowy>();
                while (reader.Read())
                {
                    WzorzecTekstowy wzorzec = new WzorzecTekstowy();
                    wzorzec.Id = (int)reader["Id"];
                    wzorzec.Nazwa = reader["Nazwa"].ToString();
                    // The Typ column is cast straight to the enum, so it must hold an int. The
                    // bool and int casts that follow likewise require non-null columns.
                    wzorzec.Typ = (TypWzorcaTekstowegoEnum)reader["Typ"];
                    wzorzec.Tresc = reader["tresc"].ToString();
                    wzorzec.Systemowy = (bool)reader["Systemowy"];
                    wzorzec.Domyslny = (bool)reader["Domyslny"];
                    wzorzec.LiczbaKopii = (int)reader["LiczbaKopii"];
                    ret.Add(wzorzec);

                }
                reader.Close();
                reader.Dispose();

                
                

                // The list is returned after the reader is closed; the finally block then closes
                // the connection.
                return ret;
            }
            catch (Exception e)
            {
                throw TlumaczWyjatek("Błąd", e, zapytanie);
            }
            finally
            {
                if (sqlConn != null)
                {
                    sqlConn.Close();
                }
            }
        }

        /// <summary>
        /// Updates the template identified by d.Id with its name, type, default flag, copy count
        /// and text. Systemowy is not sent.
        /// </summary>
        public void PoprawWzorzecTekstowy(WzorzecTekstowy d)
        {
            SqlConnection sqlConn = null;
            string zapytanie = null;
            try
            {
                sqlConn = new SqlConnection(m_baza.ConnectionString);
                sqlConn.Open();

                zapytanie = "poprawwzorzectekstowy";
                SqlCommand sc = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, sqlConn);
                sc.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                sc.Parameters.Add("@id", SqlDbType.Int).Value = d.Id;
                sc.Parameters.Add("@Nazwa", SqlDbType.NVarChar, 50).Value = d.Nazwa;
                // The enum value goes into an Int parameter.
                sc.Parameters.Add("@Typ", SqlDbType.Int).Value = d.Typ;
                sc.Parameters.Add("@Domyslny", SqlDbType.Bit).Value = d.Domyslny;
                sc.Parameters.Add("@LiczbaKopii", SqlDbType.Int).Value = d.LiczbaKopii;
                // AddWithValue infers the parameter type from the string value, unlike the other
                // parameters, which have explicit types and sizes.
                sc.Parameters.AddWithValue("@Tresc", d.Tresc);
                

                sc.ExecuteNonQuery();


            }
            catch (Exception e)
            {
                throw TlumaczWyjatek("Błąd", e, zapytanie);
            }
            finally
            {
                if (sqlConn != null)
                {
                    sqlConn.Close();
                }
            }   
        }

    }
}
