/*
 * Writes workstation records to SQL Server through named queries looked up in m_zapytaniaHandler.
 * It can delete a station, insert a new one, or push shared touch-screen settings to every station
 * of type PO. Each method opens its own SqlConnection and closes it in finally. Before each
 * command it sets nazwaZapytania, so the catch block can pass TlumaczWyjatek the name of the step
 * that failed. Predefined quantities are handled by a pair of queries, usunPredefiniowaneIlosci
 * and dodajPredefiniowanaIlosc, both keyed by @idStanowiska. No transaction spans the commands, so
 * steps that already ran stay applied when a later one throws.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Forest.Common.DB;
using Forest.Obiekty;
using Forest.Common;
using Forest.Urzadzenia.ObiektyUstawien;

#endregion

namespace SOSDataProvider
{
    public partial class DbAPI
    {
        #region Stanowiska

        /// <summary>
        /// Deletes station p with two commands on one connection: first its predefined quantities,
        /// then the station row itself, so no quantity rows keyed by p are left behind.
        /// </summary>
        public void Stanowiska_Usun(int p, bool wzorzec)
        {
            SqlConnection con = null;
            // Stays null until the first query name is assigned, so a failure in the constructor
            // or in Open reaches TlumaczWyjatek with a null query name.
            string nazwaZapytania = null;
            try
            {
                con = new SqlConnection(m_baza.ConnectionString);
                con.Open();
                nazwaZapytania = "usunPredefiniowaneIlosci";
                // F_zwrocZapytanie is looked up twice for the same name, once for the SQL text and
                // once for the command type, and both come from the same entry.
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, con)
                {
                    CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania
                };
                // AddWithValue infers the parameter type from p, while the station delete below
                // types @id explicitly as Int; both carry the same id.
                cmd.Parameters.AddWithValue("@idStanowiska", p);
                cmd.ExecuteNonQuery();

                nazwaZapytania = "usunstanowisko";
                SqlCommand cmd1 = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, con)
                {
                    CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania
                };
                // Two statements on one line: bind @id to p, then run the station delete.
                cmd1.Parameters.Add("@id", SqlDbType.Int).Value = p; cmd1.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // nazwaZapytania holds the name of the step that threw. For example, it is
                // usunstanowisko if the quantity delete succeeded and the station delete failed,
                // and in that case the quantity delete is not undone.
                throw TlumaczWyjatek("Błąd", ex, nazwaZapytania);
            }
            finally
            {
                // con is null only if the SqlConnection constructor threw. Otherwise the
                // connection is closed and disposed whether the deletes succeeded or not.
                if (con != null)
                {
                    con.Close();
                    con.Dispose();
                }
            }
        }

        public int Stanowiska_Dodaj(StanowiskoUstawienia stanowiskoUstawienia)
        {
            SqlConnection con = null;
            string nazwaZapytania = null;
            try
            {
                //wstawStanowisko
                con = new SqlConnection(m_baza.ConnectionString);
                con.Open();
                nazwaZapytania = "wstawstanowisko";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, con);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
                cmd.Parameters.Add("@nazwa", SqlDbType.NVarChar, 255).Value = stanowiskoUstawienia.Nazwa;
                cmd.Parameters.Add("@nazwaSieciowa", SqlDbType.NVarChar, 255).Value = stanowiskoUstawienia.NazwaSieciowa;
                cmd.Parameters.Add("@dokumentDomyslny", SqlDbType.Int).Value = stanowiskoUstawienia.DokumentDomyslny;
                // Three-state setting: Pytaj is stored as null, Nie as false and Tak as true. Any
                // other enum value hits default, and no @zwalnianiePoSesji parameter is added at
                // all.
                switch (stanowiskoUstawienia.ZwalnianiePoSesji)
                {
                    case StanowiskoUstawienia.ZwalnianieEnum.Pytaj:
                        cmd.Parameters.Add("@zwalnianiePoSesji", SqlDbType.Bit).Value = null;
                        break;
                    case StanowiskoUstawienia.ZwalnianieEnum.Nie:
                        cmd.Parameters.Add("@zwalnianiePoSesji", SqlDbType.Bit).Value = (Boolean) false;
                        break;
                    case StanowiskoUstawienia.ZwalnianieEnum.Tak:
                        cmd.Parameters.Add("@zwalnianiePoSesji", SqlDbType.Bit).Value = (Boolean) true;
                        break;
                    default:
                        break;
                }
                // Same three-state mapping as above, for @zwalnianiePoWylog; an unlisted value
                // again adds no parameter.
                switch (stanowiskoUstawienia.ZwalnianiePoWylogowaniu)
                {
                    case StanowiskoUstawienia.ZwalnianieEnum.Pytaj:
                        cmd.Parameters.Add("@zwalnianiePoWylog", SqlDbType.Bit).Value = null;
                        break;
                    case StanowiskoUstawienia.ZwalnianieEnum.Nie:
                        cmd.Parameters.Add("@zwalnianiePoWylog", SqlDbType.Bit).Value = (Boolean) false;
                        break;
                    case StanowiskoUstawienia.ZwalnianieEnum.Tak:
                        cmd.Parameters.Add("@zwalnianiePoWylog", SqlDbType.Bit).Value = (Boolean) true;
                        break;
                    default:
                        break;
                }
                // ?.Id yields a null int? when the device is not set, so the parameter Value
                // becomes null instead of an id.
                cmd.Parameters.Add("@waga", SqlDbType.Int).Value = stanowiskoUstawienia.Waga?.Id;
                cmd.Parameters.Add("@czytnikrs", SqlDbType.Int).Value = stanowiskoUstawienia.CzytnikRS?.Id;
                cmd.Parameters.Add("@wyswietlacz", SqlDbType.Int).Value = stanowiskoUstawienia.Wyswietlacz?.Id;
                cmd.Parameters.Add("@drukarkaFisk", SqlDbType.Int).Value = stanowiskoUstawienia.DrukarkaFiskalna?.Id;
                cmd.Parameters.Add("@drukarkaTekstowa", SqlDbType.Int).Value = stanowiskoUstawienia.DrukarkaTekstowa?.Id;
                cmd.Parameters.Add("@opis", SqlDbType.NVarChar, 255).Value = stanowiskoUstawienia.Opis;
                cmd.Parameters.Add("@wzorzec", SqlDbType.Bit).Value = stanowiskoUstawienia.JestWzorcem;
                // @stanowiskoPOS is true only for TypEnum.PO; every other type writes false.
                if (stanowiskoUstawienia.TypStanowiska == StanowiskoUstawienia.TypEnum.PO)
                {
                    cmd.Parameters.Add("@stanowiskoPOS", SqlDbType.Bit).Value = true; 
                }
                else
                {
                    cmd.Parameters.Add("@stanowiskoPOS", SqlDbType.Bit).Value = false; 
                }
                cmd.Parameters.Add("@efektyWizualne", SqlDbType.Bit).Value = stanowiskoUstawienia.EfektyWizualne;
                cmd.Parameters.Add("@ekranKliencki", SqlDbType.Bit).Value = stanowiskoUstawienia.EkranKliencki;
                // Output parameter: the query fills it with the id of the inserted row, which is
                // read back after ExecuteNonQuery.
                cmd.Parameters.Add("@id", SqlDbType.Int).Direction =
                    System.Data.ParameterDirection.Output;
                cmd.Parameters.Add("@ekranDotykowy", SqlDbType.Bit).Value = stanowiskoUstawienia.InterfejsDotykowy;
                // Comparing with == true turns both false and a null value into 0; only true gives
                // 1.
                cmd.Parameters.Add("@ekranPodstawowy", SqlDbType.Int).Value = stanowiskoUstawienia.RozpocznijPraceZPanelemDotykowym == true ? 1 : 0;
                cmd.Parameters.Add("@kursorUkryty", SqlDbType.Bit).Value = stanowiskoUstawienia.UkryjKursorMyszki;
                cmd.Parameters.Add("@zakladkaIlosc", SqlDbType.Bit).Value = stanowiskoUstawienia.WidocznaZakladkaIlosc;
                cmd.Parameters.Add("@zakladkaKod", SqlDbType.Bit).Value = stanowiskoUstawienia.WidocznaZakladkaKod;
                cmd.Parameters.Add("@zakladkaRabat", SqlDbType.Bit).Value = stanowiskoUstawienia.WidocznaZakladkaRabat;
                cmd.Parameters.Add("@odwroconePrzewijanie", SqlDbType.Bit).Value = stanowiskoUstawienia.OdwroconyKierunekPrzejaniaListy;
                cmd.Parameters.Add("@wracajDoListyDotykowej", SqlDbType.Int).Value = stanowiskoUstawienia.WracajDoListyDotykowej;
                cmd.Parameters.Add("@widokDomyslny", SqlDbType.Int).Value = stanowiskoUstawienia.WidokDomyslny;
                // Same null-to-null mapping as the ?.Id lines above, written as a ternary: a set
                // template contributes its Id, a missing one contributes null.
                cmd.Parameters.Add("@wzorzecFaktura", SqlDbType.Int).Value = stanowiskoUstawienia.WzorzecFaktura != null ? stanowiskoUstawienia.WzorzecFaktura.Id : (int?)null;
                cmd.Parameters.Add("@wzorzecParagon", SqlDbType.Int).Value = stanowiskoUstawienia.WzorzecParagon != null ? stanowiskoUstawienia.WzorzecParagon.Id : (int?)null;
                cmd.Parameters.Add("@wzorzecPai", SqlDbType.Int).Value = stanowiskoUstawienia.WzorzecParagonImienny != null ? stanowiskoUstawienia.WzorzecParagonImienny.Id : (int?)null;
                cmd.Parameters.Add("@wzorzecZwrot", SqlDbType.Int).Value = stanowiskoUstawienia.WzorzecZwrot != null ? stanowiskoUstawienia.WzorzecZwrot.Id : (int?)null;

                cmd.Parameters.Add("@wzorzecFSD", SqlDbType.Int).Value = stanowiskoUstawienia.WzorzecFakturaDetaliczna != null ? stanowiskoUstawienia.WzorzecFakturaDetaliczna.Id : (int?)null;
                cmd.Parameters.Add("@wzorzecFSU", SqlDbType.Int).Value = stanowiskoUstawienia.WzorzecFakturaUproszczona != null ? stanowiskoUstawienia.WzorzecFakturaUproszczona.Id : (int?)null;
                
                cmd.Parameters.Add("@pelenEkran", SqlDbType.Bit).Value = stanowiskoUstawienia.PelenEkran;
                cmd.Parameters.Add("@szerokosc", SqlDbType.Int).Value = stanowiskoUstawienia.Szerokosc;
                cmd.Parameters.Add("@wysokosc", SqlDbType.Int).Value = stanowiskoUstawienia.Wysokosc;
                // @pos is always false here, whatever TypStanowiska is; the PO flag travels in
                // @stanowiskoPOS.
                cmd.Parameters.Add("@pos", SqlDbType.Bit).Value = false;
                cmd.Parameters.Add("@domyslnakategoriaFS", SqlDbType.Int).Value = stanowiskoUstawienia.KategoriaFS != null ? stanowiskoUstawienia.KategoriaFS.Id : (int?)null;
                cmd.Parameters.Add("@domyslnakategoriaPA", SqlDbType.Int).Value = stanowiskoUstawienia.KategoriaPA != null ? stanowiskoUstawienia.KategoriaPA.Id : (int?)null;
                cmd.Parameters.Add("@domyslnakategoriaZW", SqlDbType.Int).Value = stanowiskoUstawienia.KategoriaZW != null ? stanowiskoUstawienia.KategoriaZW.Id : (int?)null;
                cmd.Parameters.Add("@domyslnakategoriaFSD", SqlDbType.Int).Value = stanowiskoUstawienia.KategoriaFSD != null ? stanowiskoUstawienia.KategoriaFSD.Id : (int?)null;
                cmd.Parameters.Add("@domyslnakategoriaPZ", SqlDbType.Int).Value = stanowiskoUstawienia.KategoriaPZ != null ? stanowiskoUstawienia.KategoriaPZ.Id : (int?)null;
                cmd.Parameters.Add("@domyslnakategoriaWZ", SqlDbType.Int).Value = stanowiskoUstawienia.KategoriaWZ != null ? stanowiskoUstawienia.KategoriaWZ.Id : (int?)null;
                cmd.Parameters.Add("@domyslnakategoriaMM", SqlDbType.Int).Value = stanowiskoUstawienia.KategoriaMM != null ? stanowiskoUstawienia.KategoriaMM.Id : (int?)null;
                cmd.Parameters.Add("@domyslnakategoriaIW", SqlDbType.Int).Value = stanowiskoUstawienia.KategoriaIW != null ? stanowiskoUstawienia.KategoriaIW.Id : (int?)null;
                cmd.Parameters.Add("@domyslnakategoriaIWW", SqlDbType.Int).Value = stanowiskoUstawienia.KategoriaIWW != null ? stanowiskoUstawienia.KategoriaIWW.Id : (int?)null;
                cmd.Parameters.Add("@domyslnakategoriaPR", SqlDbType.Int).Value = stanowiskoUstawienia.KategoriaPR != null ? stanowiskoUstawienia.KategoriaPR.Id : (int?)null;
                // Unlike the nullable category ids, @domyslnaKasa is added only when
                // KasaStanowiska is set; with none, the command carries no such parameter.
                if (stanowiskoUstawienia.KasaStanowiska != null)
                    cmd.Parameters.Add("@domyslnaKasa", SqlDbType.Int).Value = stanowiskoUstawienia.KasaStanowiska.IdKasy;
                cmd.Parameters.Add("@wyswTowaryZerowe", SqlDbType.Bit).Value = stanowiskoUstawienia.WyswietlajTowaryZerowe;
                cmd.Parameters.Add("@przenosTekstFiltra", SqlDbType.Int).Value = stanowiskoUstawienia.PrzenosTekstFiltra;
                // Same conditional add as @domyslnaKasa: without a default product filter,
                // @domyslnyFiltrTowarowy is absent from the command.
                if (stanowiskoUstawienia.DomyslnyFiltrTowarowy != null)
                    cmd.Parameters.Add("@domyslnyFiltrTowarowy", SqlDbType.Int).Value = stanowiskoUstawienia.DomyslnyFiltrTowarowy.Id;

                cmd.ExecuteNonQuery();

                // The direct cast to int needs the query to have set @id. If it holds DBNull, the
                // cast throws, and the catch reports wstawstanowisko as the query name.
                int retVal = (int)cmd.Parameters["@id"].Value;

                //dodajPredefiniowanaIlosc
                nazwaZapytania = "dodajPredefiniowanaIlosc";
                // One command is built once and re-executed for each quantity, changing only
                // @wartosc; @idStanowiska stays the new station id throughout.
                cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, con);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
                cmd.Parameters.Add("@wartosc", SqlDbType.Decimal);
                cmd.Parameters.AddWithValue("@idStanowiska", retVal);
                // A null list inserts nothing. Example: quantities 1, 5 and 10 give three
                // executions, each inserting one value under retVal.
                if (stanowiskoUstawienia.PredefiniowaneIlosci != null)
                    foreach (PredefiniowanaIlosc ilosc in stanowiskoUstawienia.PredefiniowaneIlosci)
                    {
                        cmd.Parameters["@wartosc"].Value = ilosc.Wartosc;
                        cmd.ExecuteNonQuery();
                    }
                // Runs after all inserts and before the return. If it throws, the catch reports
                // dodajPredefiniowanaIlosc, and the station and quantities already written remain.
                PoprawMultidokumenty(stanowiskoUstawienia);
                // Returning from inside try still runs finally, so the connection is closed before
                // the caller receives the id.
                return retVal;
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd", ex, nazwaZapytania);
            }
            finally
            {
                // con is null only if the constructor threw; otherwise the connection is released
                // on both success and failure.
                if (con != null)
                {
                    con.Close();
                    con.Dispose();
                }
            }
        }

        /// <summary>
        /// Writes the touch and display settings of stanowiskoUstawienia through
        /// ZmienUstawieniaGlobalneDotyku, which takes no station id. It then replaces the
        /// predefined quantities of every PO station with the list carried by the same object.
        /// </summary>
        public void Stanowiska_ZapiszUstawieniaGlobalne(StanowiskoUstawienia stanowiskoUstawienia)
        {
            SqlConnection con = null;
            string nazwaZapytania = null;
            SqlCommand cmd = null;
            try
            {
                con = new SqlConnection(m_baza.ConnectionString);
                con.Open();

                //UstawieniaGlobalne
                nazwaZapytania = "ZmienUstawieniaGlobalneDotyku";
                // The query entry is fetched once and reused for both text and type, whereas the
                // loop below looks each entry up twice per command.
                ZapytanieSQL zapytanieSql = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania);
                cmd = new SqlCommand(zapytanieSql.Tresc, con);
                cmd.CommandType = zapytanieSql.TypZapytania;
                cmd.Parameters.Add("@efektyWizualne", SqlDbType.Bit).Value = stanowiskoUstawienia.EfektyWizualne;
                cmd.Parameters.Add("@ekranKliencki", SqlDbType.Bit).Value = stanowiskoUstawienia.EkranKliencki;
                cmd.Parameters.Add("@ekranDotykowy", SqlDbType.Bit).Value = stanowiskoUstawienia.InterfejsDotykowy;
                cmd.Parameters.Add("@ekranPodstawowy", SqlDbType.Int).Value = stanowiskoUstawienia.RozpocznijPraceZPanelemDotykowym == true ? 1 : 0;
                cmd.Parameters.Add("@kursorUkryty", SqlDbType.Bit).Value = stanowiskoUstawienia.UkryjKursorMyszki;
                cmd.Parameters.Add("@zakladkaIlosc", SqlDbType.Bit).Value = stanowiskoUstawienia.WidocznaZakladkaIlosc;
                cmd.Parameters.Add("@zakladkaKod", SqlDbType.Bit).Value = stanowiskoUstawienia.WidocznaZakladkaKod;
                cmd.Parameters.Add("@zakladkaRabat", SqlDbType.Bit).Value = stanowiskoUstawienia.WidocznaZakladkaRabat;
                cmd.Parameters.Add("@odwroconePrzewijanie", SqlDbType.Bit).Value = stanowiskoUstawienia.OdwroconyKierunekPrzejaniaListy;
                cmd.Parameters.Add("@wracajDoListyDotykowej", SqlDbType.Int).Value = stanowiskoUstawienia.WracajDoListyDotykowej;
                cmd.Parameters.Add("@widokDomyslny", SqlDbType.Int).Value = stanowiskoUstawienia.WidokDomyslny;

                cmd.Parameters.Add("@pelenEkran", SqlDbType.Bit).Value = stanowiskoUstawienia.PelenEkran;
                cmd.Parameters.Add("@szerokosc", SqlDbType.Int).Value = stanowiskoUstawienia.Szerokosc;
                cmd.Parameters.Add("@wysokosc", SqlDbType.Int).Value = stanowiskoUstawienia.Wysokosc;
                cmd.Parameters.Add("@wyswTowaryZerowe", SqlDbType.Bit).Value = stanowiskoUstawienia.WyswietlajTowaryZerowe;
                cmd.Parameters.Add("@przenosTekstFiltra", SqlDbType.Int).Value = stanowiskoUstawienia.PrzenosTekstFiltra;

                cmd.ExecuteNonQuery();

                // Keeps only stations whose TypStanowiska is TypEnum.PO; stations of other types
                // keep their existing quantities.
                List<StanowiskoUstawienia> st = Stanowiska_ZwrocListe(false).Where((x) => x.TypStanowiska == (StanowiskoUstawienia.TypEnum)StanowiskoUstawienia.TypEnum.PO).ToList();

                // For each station: delete all its quantities, then insert the shared list.
                // Example: PO stations with ids 3 and 7 and a list of two values run delete,
                // insert, insert for 3, then the same three commands for 7.
                foreach (StanowiskoUstawienia stanowisko in st)
                {
                    //usunPredefiniowaneIlosci
                    nazwaZapytania = "usunPredefiniowaneIlosci";
                    cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, con)
                    {
                        CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania
                    };
                    // The id comes from each listed station, not from stanowiskoUstawienia, so
                    // every PO station is cleared in turn.
                    cmd.Parameters.AddWithValue("@idStanowiska", stanowisko.Id);
                    cmd.ExecuteNonQuery();

                    //dodajPredefiniowanaIlosc
                    nazwaZapytania = "dodajPredefiniowanaIlosc";
                    cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, con);
                    cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
                    cmd.Parameters.Add("@wartosc", SqlDbType.Decimal);
                    cmd.Parameters.AddWithValue("@idStanowiska", stanowisko.Id);
                    // With a null list, each PO station ends up with no quantities, because its
                    // delete above has already run.
                    if (stanowiskoUstawienia.PredefiniowaneIlosci != null)
                        foreach (PredefiniowanaIlosc ilosc in stanowiskoUstawienia.PredefiniowaneIlosci)
                        {
                            cmd.Parameters["@wartosc"].Value = ilosc.Wartosc;
                            cmd.ExecuteNonQuery();
                        }
                }
            }
            catch (Exception ex)
            {
                // The query name shows which step failed; stations handled before the failure keep
                // their replaced quantities.
                throw TlumaczWyjatek("Zapis globalnych ustawień dotyku", ex, nazwaZapytania);
            }
            finally
            {
                // Closes and disposes the connection whether the settings write and the quantity
                // loop finished or threw.
                if (con != null)
                {
                    con.Close();
                    con.Dispose();
                }
            }
        }

        #endregion Stanowiska
    }
}
