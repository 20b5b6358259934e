/*
 * Reads and writes POS workstation settings and payment sets, plus price levels, through named
 * queries whose text and command type come from m_zapytaniaHandler. Each public method opens its
 * own SqlConnection from m_baza.ConnectionString and closes and disposes it in finally. As each
 * step starts, nazwaZapytania is set to the query's name, so any exception is passed to
 * TlumaczWyjatek with the last query started, and the result of that call is thrown. Payment sets
 * are stored as a set row plus one link row per payment form, and reading them back resolves form
 * ids through a dictionary built from ZwrocListeFormPlatnosci.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Forest.Common.DB;
using Forest.Obiekty;
using Forest.Urzadzenia.ObiektyUstawien;

namespace SOSDataProvider
{
    public partial class DbAPI
    {
        /// <summary>
        /// Saves a workstation in three stages on one connection: the main row via
        /// poprawstanowisko, then its predefined quantities are deleted and re-added, then
        /// PoprawMultidokumenty runs. Each statement runs on its own with no transaction. If a
        /// later stage throws, the earlier ones stay applied.
        /// </summary>
        public void Stanowiska_Popraw(StanowiskoUstawienia stanowiskoUstawienia)
        {
            SqlConnection sqlConnection = null;
            // Holds the name of the query being run, so the catch block can report which one
            // failed. It stays null if the connection cannot be opened.
            string nazwaZapytania = null;
            try
            {
                sqlConnection = new SqlConnection(m_baza.ConnectionString);
                sqlConnection.Open();

                nazwaZapytania = "poprawstanowisko";
                SqlCommand sqlCommand = new SqlCommand(
                    m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, sqlConnection);
                // Text and command type are looked up separately under the same name, so the entry
                // alone decides whether Tresc is run as text or as a procedure.
                sqlCommand.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
                sqlCommand.Parameters.Add("@posid", SqlDbType.Int).Value = stanowiskoUstawienia.Id;
                sqlCommand.Parameters.Add("@nazwa", SqlDbType.NVarChar, 255).Value = stanowiskoUstawienia.Nazwa;
                sqlCommand.Parameters.Add("@nazwaSieciowa", SqlDbType.NVarChar, 255).Value = stanowiskoUstawienia.NazwaSieciowa;
                sqlCommand.Parameters.Add("@dokDomyslny", SqlDbType.Int).Value = stanowiskoUstawienia.DokumentDomyslny;
                // The device links use ?., so a station with no scale, reader, display or printer
                // gives a null Id instead of a NullReferenceException.
                sqlCommand.Parameters.Add("@waga", SqlDbType.Int).Value = stanowiskoUstawienia.Waga?.Id;
                sqlCommand.Parameters.Add("@czytnikrs", SqlDbType.Int).Value = stanowiskoUstawienia.CzytnikRS?.Id;
                sqlCommand.Parameters.Add("@wyswietlacz", SqlDbType.Int).Value = stanowiskoUstawienia.Wyswietlacz?.Id;
                sqlCommand.Parameters.Add("@drukarkaFisk", SqlDbType.Int).Value = stanowiskoUstawienia.DrukarkaFiskalna?.Id;
                sqlCommand.Parameters.Add("@drukarkaTekstowa", SqlDbType.Int).Value = stanowiskoUstawienia.DrukarkaTekstowa?.Id;
                sqlCommand.Parameters.Add("@opis", SqlDbType.NVarChar, 255).Value = stanowiskoUstawienia.Opis;
                sqlCommand.Parameters.Add("@efektyWizualne", SqlDbType.Bit).Value = stanowiskoUstawienia.EfektyWizualne;
                sqlCommand.Parameters.Add("@ekranKliencki", SqlDbType.Bit).Value = stanowiskoUstawienia.EkranKliencki;
                // Only StanowiskoPos maps to true. Every other TypEnum value is stored as false.
                if (stanowiskoUstawienia.TypStanowiska == StanowiskoUstawienia.TypEnum.StanowiskoPos)
                {
                    sqlCommand.Parameters.Add("@stanowiskopos", SqlDbType.Bit).Value = true;
                }
                else
                {
                    sqlCommand.Parameters.Add("@stanowiskopos", SqlDbType.Bit).Value = false;
                }
                sqlCommand.Parameters.Add("@ekranDotykowy", SqlDbType.Bit).Value = stanowiskoUstawienia.InterfejsDotykowy;
                // This flag goes out as an Int rather than a Bit: true becomes 1 and false becomes
                // 0.
                sqlCommand.Parameters.Add("@ekranPodstawowy", SqlDbType.Int).Value = (stanowiskoUstawienia.RozpocznijPraceZPanelemDotykowym ? 1 : 0);
                sqlCommand.Parameters.Add("@kursorUkryty", SqlDbType.Bit).Value = stanowiskoUstawienia.UkryjKursorMyszki;
                sqlCommand.Parameters.Add("@zakladkaIlosc", SqlDbType.Bit).Value = stanowiskoUstawienia.WidocznaZakladkaIlosc;
                sqlCommand.Parameters.Add("@zakladkaKod", SqlDbType.Bit).Value = stanowiskoUstawienia.WidocznaZakladkaKod;
                sqlCommand.Parameters.Add("@zakladkaRabat", SqlDbType.Bit).Value = stanowiskoUstawienia.WidocznaZakladkaRabat;
                sqlCommand.Parameters.Add("@odwroconePrzewijanie", SqlDbType.Bit).Value = stanowiskoUstawienia.OdwroconyKierunekPrzejaniaListy;
                sqlCommand.Parameters.Add("@wracajDoListyDotykowej", SqlDbType.Int).Value = stanowiskoUstawienia.WracajDoListyDotykowej;
                sqlCommand.Parameters.Add("@widokDomyslny", SqlDbType.Int).Value = stanowiskoUstawienia.WidokDomyslny;
                // Each document template is sent as its Id, or as a null int? when no template is
                // set. Without the check, .Id on a missing template would throw.
                sqlCommand.Parameters.Add("@wzorzecFaktura", SqlDbType.Int).Value = (stanowiskoUstawienia.WzorzecFaktura != null ? stanowiskoUstawienia.WzorzecFaktura.Id : (int?)null);
                sqlCommand.Parameters.Add("@wzorzecParagon", SqlDbType.Int).Value = (stanowiskoUstawienia.WzorzecParagon != null ? stanowiskoUstawienia.WzorzecParagon.Id : (int?)null);
                sqlCommand.Parameters.Add("@wzorzecPai", SqlDbType.Int).Value = (stanowiskoUstawienia.WzorzecParagonImienny != null ? stanowiskoUstawienia.WzorzecParagonImienny.Id : (int?)null);
                sqlCommand.Parameters.Add("@wzorzecZwrot", SqlDbType.Int).Value = (stanowiskoUstawienia.WzorzecZwrot != null ? stanowiskoUstawienia.WzorzecZwrot.Id : (int?)null);
                sqlCommand.Parameters.Add("@wzorzecFSD", SqlDbType.Int).Value = (stanowiskoUstawienia.WzorzecFakturaDetaliczna != null ? stanowiskoUstawienia.WzorzecFakturaDetaliczna.Id : (int?)null);
                sqlCommand.Parameters.Add("@wzorzecFSU", SqlDbType.Int).Value = (stanowiskoUstawienia.WzorzecFakturaUproszczona != null ? stanowiskoUstawienia.WzorzecFakturaUproszczona.Id : (int?)null);
                sqlCommand.Parameters.Add("@pelenEkran", SqlDbType.Bit).Value = stanowiskoUstawienia.PelenEkran;
                sqlCommand.Parameters.Add("@szerokosc", SqlDbType.Int).Value = stanowiskoUstawienia.Szerokosc;
                sqlCommand.Parameters.Add("@wysokosc", SqlDbType.Int).Value = stanowiskoUstawienia.Wysokosc;

                // KategoriaDokumentu.Brak is treated like null. For example, KategoriaFS == Brak
                // gives a null value rather than Brak.Id, so "no category" is never saved as a
                // real category id. The same rule holds for every category below.
                sqlCommand.Parameters.Add("@domyslnakategoriaFS", SqlDbType.Int).Value = stanowiskoUstawienia.KategoriaFS != null && stanowiskoUstawienia.KategoriaFS != KategoriaDokumentu.Brak ? stanowiskoUstawienia.KategoriaFS.Id : (int?)null;
                sqlCommand.Parameters.Add("@domyslnakategoriaPA", SqlDbType.Int).Value = stanowiskoUstawienia.KategoriaPA != null && stanowiskoUstawienia.KategoriaPA != KategoriaDokumentu.Brak ? stanowiskoUstawienia.KategoriaPA.Id : (int?)null;
                sqlCommand.Parameters.Add("@domyslnakategoriaZW", SqlDbType.Int).Value = stanowiskoUstawienia.KategoriaZW != null && stanowiskoUstawienia.KategoriaZW != KategoriaDokumentu.Brak ? stanowiskoUstawienia.KategoriaZW.Id : (int?)null;
                sqlCommand.Parameters.Add("@domyslnakategoriaFSD", SqlDbType.Int).Value = stanowiskoUstawienia.KategoriaFSD != null && stanowiskoUstawienia.KategoriaFSD != KategoriaDokumentu.Brak ? stanowiskoUstawienia.KategoriaFSD.Id : (int?)null;
                sqlCommand.Parameters.Add("domyslnakategoriaFSU", SqlDbType.Int).Value = stanowiskoUstawienia.KategoriaFSU != null && stanowiskoUstawienia.KategoriaFSU != KategoriaDokumentu.Brak ? stanowiskoUstawienia.KategoriaFSU.Id : (int?)null;
                sqlCommand.Parameters.Add("@domyslnakategoriaPZ", SqlDbType.Int).Value = stanowiskoUstawienia.KategoriaPZ != null && stanowiskoUstawienia.KategoriaPZ != KategoriaDokumentu.Brak ? stanowiskoUstawienia.KategoriaPZ.Id : (int?)null;
                sqlCommand.Parameters.Add("@domyslnakategoriaWZ", SqlDbType.Int).Value = stanowiskoUstawienia.KategoriaWZ != null && stanowiskoUstawienia.KategoriaWZ != KategoriaDokumentu.Brak ? stanowiskoUstawienia.KategoriaWZ.Id : (int?)null;
                sqlCommand.Parameters.Add("@domyslnakategoriaMM", SqlDbType.Int).Value = stanowiskoUstawienia.KategoriaMM != null && stanowiskoUstawienia.KategoriaMM != KategoriaDokumentu.Brak ? stanowiskoUstawienia.KategoriaMM.Id : (int?)null;
                sqlCommand.Parameters.Add("@domyslnakategoriaIW", SqlDbType.Int).Value = stanowiskoUstawienia.KategoriaIW != null && stanowiskoUstawienia.KategoriaIW != KategoriaDokumentu.Brak ? stanowiskoUstawienia.KategoriaIW.Id : (int?)null;
                sqlCommand.Parameters.Add("@domyslnakategoriaIWW", SqlDbType.Int).Value = stanowiskoUstawienia.KategoriaIWW != null && stanowiskoUstawienia.KategoriaIWW != KategoriaDokumentu.Brak ? stanowiskoUstawienia.KategoriaIWW.Id : (int?)null;
                sqlCommand.Parameters.Add("@domyslnakategoriaPR", SqlDbType.Int).Value = stanowiskoUstawienia.KategoriaPR != null && stanowiskoUstawienia.KategoriaPR != KategoriaDokumentu.Brak ? stanowiskoUstawienia.KategoriaPR.Id : (int?)null;

                // With no till assigned, @domyslnaKasa is not added at all, so the command carries
                // no such parameter.
                if (stanowiskoUstawienia.KasaStanowiska != null)
                {
                    sqlCommand.Parameters.Add("@domyslnaKasa", SqlDbType.Int).Value = stanowiskoUstawienia.KasaStanowiska.IdKasy;
                }

                sqlCommand.Parameters.Add("@wyswTowaryZerowe", SqlDbType.Bit).Value = stanowiskoUstawienia.WyswietlajTowaryZerowe;
                sqlCommand.Parameters.Add("@przenosTekstFiltra", SqlDbType.Int).Value = stanowiskoUstawienia.PrzenosTekstFiltra;

                // As with the till, @domyslnyFiltrTowarowy is present only when a default product
                // filter is set.
                if (stanowiskoUstawienia.DomyslnyFiltrTowarowy != null)
                {
                    sqlCommand.Parameters.Add("@domyslnyFiltrTowarowy", SqlDbType.Int).Value = stanowiskoUstawienia.DomyslnyFiltrTowarowy.Id;
                }

                // The main row must be written before the quantities are replaced. The next two
                // commands key only on stanowiskoUstawienia.Id.
                sqlCommand.ExecuteNonQuery();

                // Deletes every predefined quantity of the station first. The inserts below then
                // leave exactly the current list, and repeated saves do not pile up duplicates.
                nazwaZapytania = "usunPredefiniowaneIlosci";
                sqlCommand = new SqlCommand(
                     m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, sqlConnection);
                sqlCommand.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
                sqlCommand.Parameters.AddWithValue("@idStanowiska", stanowiskoUstawienia.Id);
                sqlCommand.ExecuteNonQuery();

                // A single command is reused for all inserts. Its @idStanowiska is fixed, and only
                // @wartosc changes per item.
                nazwaZapytania = "dodajPredefiniowanaIlosc";
                sqlCommand = new SqlCommand(
                     m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, sqlConnection);
                sqlCommand.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
                // @wartosc is added with a type but no value; the loop fills it in before each
                // execution.
                sqlCommand.Parameters.Add("@wartosc", SqlDbType.Decimal);
                sqlCommand.Parameters.AddWithValue("@idStanowiska", stanowiskoUstawienia.Id);

                // A null PredefiniowaneIlosci skips the inserts, so after the delete the station
                // ends with no predefined quantities, the same as an empty list.
                if (stanowiskoUstawienia.PredefiniowaneIlosci != null)
                {
                    foreach (PredefiniowanaIlosc predefiniowanaIlosc in stanowiskoUstawienia.PredefiniowaneIlosci)
                    {
                        // One ExecuteNonQuery per quantity. For a list [1, 5, 10], three inserts
                        // run with @wartosc 1, 5 and 10 in list order.
                        sqlCommand.Parameters[ "@wartosc"].Value = predefiniowanaIlosc.Wartosc;
                        sqlCommand.ExecuteNonQuery();
                    }
                }

                // PoprawMultidokumenty receives only the settings object, not sqlConnection, so it
                // does not share this method's open connection.
                PoprawMultidokumenty(stanowiskoUstawienia);
            }
            catch(Exception exc)
            {
                // Wraps every failure, including ones thrown from PoprawMultidokumenty, while
                // nazwaZapytania still names the last query started here.
                throw TlumaczWyjatek("Błąd", exc, nazwaZapytania);
            }
            finally
            {
                // The null check covers a failure in the SqlConnection constructor, where there is
                // nothing to close.
                if (sqlConnection != null)
                {
                    sqlConnection.Close();
                    sqlConnection.Dispose();
                }
            }
        }

        /// <summary>
        /// Builds the full list of payment sets. One query reads the set rows, then one query per
        /// set reads its linked payment forms. Every form id, in either query, is resolved through
        /// slownikPlatnosci, so each set refers to the FormaPlatnosci objects from a single
        /// ZwrocListeFormPlatnosci call.
        /// </summary>
        public List<KonfiguracjaZestawu> ZwrocListeZestawowPlatnosci()
        {
            SqlConnection sqlConnection = null;
            string nazwaZapytania = null;
            try
            {
                // Runs before this method's connection is opened, and nazwaZapytania is still
                // null. A failure here reaches TlumaczWyjatek with no query name.
                List<FormaPlatnosci> lfp = ZwrocListeFormPlatnosci();
                Dictionary<int, FormaPlatnosci> slownikPlatnosci = new Dictionary<int, FormaPlatnosci>();
                foreach(FormaPlatnosci fp in lfp)
                {
                    // Dictionary.Add throws ArgumentException on a repeated Id, so two payment
                    // forms with the same Id make the whole call fail.
                    slownikPlatnosci.Add(fp.Id, fp);
                }

                sqlConnection = new SqlConnection(m_baza.ConnectionString);
                sqlConnection.Open();

                nazwaZapytania = "zestawyplatnosciwszystkie";
                SqlCommand sqlCommand = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, sqlConnection);
                // All set rows are read into lkz before any link query runs. The reader must be
                // closed first, because the same connection is reused for the per-set commands.
                SqlDataReader reader = sqlCommand.ExecuteReader();

                List<KonfiguracjaZestawu> lkz = new List<KonfiguracjaZestawu>();

                while (reader.Read())
                {
                    KonfiguracjaZestawu kz = new KonfiguracjaZestawu();
                    kz.Id = (int)reader["Id"];
                    kz.Nazwa = GetString(reader["Nazwa"]);
                    kz.Skrot = GetString(reader["Skrot"]);
                    // A DBNull column gives no default form. Any other id must be present in
                    // slownikPlatnosci, or the indexer throws KeyNotFoundException and the whole
                    // list is lost.
                    kz.DomyslnaReszta = reader["Reszta"] == DBNull.Value ? null : slownikPlatnosci[(int)reader["Reszta"]];
                    kz.AutoDopelniana = reader["Dopelniana"] == DBNull.Value ? null : slownikPlatnosci[(int)reader["Dopelniana"]];
                    kz.WypelnianaNaPoczatku = reader["Wypelniana"] == DBNull.Value ? null : slownikPlatnosci[(int)reader["Wypelniana"]];
                    // The stored int is cast straight to the enum without a range check, so an
                    // unknown number becomes an unnamed enum value rather than an error.
                    kz.WalutaWydawanejReszty = (KonfiguracjaZestawu.WalutaWydawanejResztyEnum)(int)reader["WalutaReszty"];
                    kz.Widoczny = (bool)reader["Widoczny"];
                    kz.Priorytet = (int)reader["Priorytet"];
                    lkz.Add(kz);
                }
                // Closing here frees the connection for the next ExecuteReader. Without it, the
                // second command would fail while this reader is still open.
                reader.Close();
                reader.Dispose();

                nazwaZapytania = "formyplatnoscidlazestawu";
                sqlCommand = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, sqlConnection);
                sqlCommand.Parameters.Add("@idZestawu", SqlDbType.Int);
                // With N sets, N+1 queries run in total. The one @idZestawu parameter is reused
                // with a new value each time.
                foreach (KonfiguracjaZestawu kz in lkz)
                {
                    sqlCommand.Parameters["@idZestawu"].Value = kz.Id;
                    // Each set gets a fresh list. A set with no link rows ends with an empty
                    // FormyPlatnosci, not null.
                    reader = sqlCommand.ExecuteReader();
                    kz.FormyPlatnosci = new List<FormaPlatnosci>();
                    while (reader.Read())
                    {
                        kz.FormyPlatnosci.Add(slownikPlatnosci[(int)reader["FormaPlatnosci"]]);
                    }

                    // Sorting before UstawFormyPlatnosci means that call always sees the forms in
                    // KomparatorPoPriorytecie order, not in the order the query returned them.
                    kz.FormyPlatnosci.Sort(new KomparatorPoPriorytecie());
                    kz.UstawFormyPlatnosci();

                    // Each per-set reader is closed before the next set's ExecuteReader on the
                    // same connection.
                    reader.Close();
                    reader.Dispose();
                }

                return lkz;
            }
            catch (Exception exc)
            {
                throw TlumaczWyjatek("Błąd", exc, nazwaZapytania);
            }
            finally
            {
                if (sqlConnection != null)
                {
                    sqlConnection.Close();
                    sqlConnection.Dispose();
                }
            }
        }

        /// <summary>
        /// Deletes the set whose id is p. It returns true on success and throws the translated
        /// exception otherwise, so the caller never receives false.
        /// </summary>
        public bool UsunZestawPlatnosci(int p)
        {
            SqlConnection sqlConnection = null;
            string nazwaZapytania = null;
            try
            {
                sqlConnection = new SqlConnection(m_baza.ConnectionString);
                sqlConnection.Open();

                nazwaZapytania = "usunzestaw";
                SqlCommand c = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, sqlConnection);
                c.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
                // The set id is sent under the name @symbol as an Int.
                c.Parameters.Add("@symbol", SqlDbType.Int).Value = p;
                c.ExecuteNonQuery();

                return true;
            }
            catch (Exception exc)
            {
                throw TlumaczWyjatek("Błąd", exc, nazwaZapytania);
            }
            finally
            {
                if (sqlConnection != null)
                {
                    sqlConnection.Close();
                    sqlConnection.Dispose();
                }
            }
        }

        /// <summary>
        /// Updates a set's row and then links each payment form in fp.FormyPlatnosci to fp.Id.
        /// </summary>
        public void PoprawZestawPlatnosci(KonfiguracjaZestawu fp)
        {
            SqlConnection sqlConnection = null;
            string nazwaZapytania = null;
            try
            {
                sqlConnection = new SqlConnection(m_baza.ConnectionString);
                sqlConnection.Open();

                nazwaZapytania = "zmiendanezestawu";
                SqlCommand c = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, sqlConnection);
                c.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
                c.Parameters.Add("@id", SqlDbType.Int).Value = fp.Id;
                c.Parameters.Add("@nazwa", SqlDbType.NVarChar, 50).Value = fp.Nazwa;
                c.Parameters.Add("@skrot", SqlDbType.NVarChar, 20).Value = fp.Skrot;
                // A missing default change, fill-up or pre-filled form gives a null Id through ?.
                // rather than an exception.
                c.Parameters.Add("@domyslnaReszta", SqlDbType.Int).Value = fp.DomyslnaReszta?.Id;
                c.Parameters.Add("@domyslnaDopelniana", SqlDbType.Int).Value = fp.AutoDopelniana?.Id;
                c.Parameters.Add("@domyslnaWypelniana", SqlDbType.Int).Value = fp.WypelnianaNaPoczatku?.Id;
                // The change currency is written as the enum's underlying int, which is the same
                // number ZwrocListeZestawowPlatnosci casts back.
                c.Parameters.Add("@typWalutyReszty", SqlDbType.Int).Value = (int)fp.WalutaWydawanejReszty;
                c.Parameters.Add("@priorytet", SqlDbType.Int).Value = fp.Priorytet;
                c.Parameters.Add("@widoczny", SqlDbType.Bit).Value = fp.Widoczny;
                c.ExecuteNonQuery();

                // zmiendanezestawu has removed the set's links; the list's methods are linked
                // again, so a null or empty list leaves the set with none.
                if (fp.FormyPlatnosci != null && fp.FormyPlatnosci.Count > 0)
                {
                    nazwaZapytania = "dodajplatnoscdozestawu";
                    c = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, sqlConnection);
                    c.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
                    // @zestawId stays fixed and @formaPlId is set per form, so a list of three
                    // forms gives three link inserts.
                    c.Parameters.Add("@zestawId", SqlDbType.Int).Value = fp.Id;
                    c.Parameters.Add("@formaPlId", SqlDbType.Int);
                    foreach (FormaPlatnosci p in fp.FormyPlatnosci)
                    {
                        c.Parameters["@formaPlId"].Value = p.Id;
                        c.ExecuteNonQuery();
                    }
                }

                return;
            }
            catch (Exception exc)
            {
                throw TlumaczWyjatek("Błąd", exc, nazwaZapytania);
            }
            finally
            {
                if (sqlConnection != null)
                {
                    sqlConnection.Close();
                    sqlConnection.Dispose();
                }
            }
        }

        /// <summary>
        /// Inserts a new set and returns the id the database gave it. The payment form links are
        /// written under that id, not under fp.Id, which this method neither reads nor updates.
        /// </summary>
        public int DodajZestawPlatnosci(KonfiguracjaZestawu fp)
        {
            SqlConnection sqlConnection = null;
            string nazwaZapytania = null;
            try
            {
                sqlConnection = new SqlConnection(m_baza.ConnectionString);
                sqlConnection.Open();

                nazwaZapytania = "dodajzestaw";
                SqlCommand c = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, sqlConnection);
                c.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
                c.Parameters.Add("@nazwa", SqlDbType.NVarChar, 50).Value = fp.Nazwa;
                c.Parameters.Add("@skrot", SqlDbType.NVarChar, 20).Value = fp.Skrot;
                c.Parameters.Add("@priorytet", SqlDbType.Int).Value = fp.Priorytet;
                c.Parameters.Add("@domyslnaReszta", SqlDbType.Int).Value = fp.DomyslnaReszta?.Id;
                c.Parameters.Add("@domyslnaDopelniana", SqlDbType.Int).Value = fp.AutoDopelniana?.Id;
                c.Parameters.Add("@domyslnaWypelniana", SqlDbType.Int).Value = fp.WypelnianaNaPoczatku?.Id;
                c.Parameters.Add("@typWalutyReszty", SqlDbType.Int).Value = (int)fp.WalutaWydawanejReszty;
                c.Parameters.Add("@widoczny", SqlDbType.Bit).Value = fp.Widoczny;
                // @id is an output parameter that dodajzestaw is expected to fill with the new
                // row's id.
                c.Parameters.Add("@id", SqlDbType.Int).Direction = ParameterDirection.Output;
                c.ExecuteNonQuery();
                // It is read only after ExecuteNonQuery. The (int) cast throws if the query leaves
                // it as DBNull, and that failure is reported under dodajzestaw.
                int id = (int)c.Parameters["@id"].Value;

                if (fp.FormyPlatnosci != null && fp.FormyPlatnosci.Count > 0)
                {
                    nazwaZapytania = "dodajplatnoscdozestawu";
                    c = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, sqlConnection);
                    c.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
                    // The links use the fresh id from the insert, so they point to the new row
                    // even when fp.Id still holds an old or default value.
                    c.Parameters.Add("@zestawId", SqlDbType.Int).Value = id;
                    c.Parameters.Add("@formaPlId", SqlDbType.Int);
                    foreach (FormaPlatnosci p in fp.FormyPlatnosci)
                    {
                        c.Parameters["@formaPlId"].Value = p.Id;
                        c.ExecuteNonQuery();
                    }
                }

                // The new id is returned only after all links are written. A failure on a link
                // throws instead, with the set row already inserted.
                return id;
            }
            catch (Exception exc)
            {
                throw TlumaczWyjatek("Błąd", exc, nazwaZapytania);
            }
            finally
            {
                if (sqlConnection != null)
                {
                    sqlConnection.Close();
                    sqlConnection.Dispose();
                }
            }
        }

        /// <summary>
        /// Lists the price levels, one PoziomCen per row of the poziomycen query, in the order the
        /// rows come back.
        /// </summary>
        public List<PoziomCen> ZwrocPoziomyCen()
        {
            SqlConnection sqlConnection = null;
            string nazwaZapytania = null;
            try
            {
                sqlConnection = new SqlConnection(m_baza.ConnectionString);
                sqlConnection.Open();
                nazwaZapytania = "poziomycen";
                SqlCommand s = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, sqlConnection);
                SqlDataReader sqlDataReader = s.ExecuteReader();
                List<PoziomCen> poziomyCen = new List<PoziomCen>();
                while (sqlDataReader.Read())
                {
                    // The two names go through GetString, while Waluta on the next line uses plain
                    // ToString.
                    PoziomCen poziomCen = new PoziomCen(GetString(sqlDataReader["NazwaGT"]), GetString(sqlDataReader["NazwaCennika"]));
                    poziomCen.Waluta = sqlDataReader["Waluta"].ToString();
                    poziomyCen.Add(poziomCen);
                }
                sqlDataReader.Close();
                sqlDataReader.Dispose();
                return poziomyCen;
            }
            catch (Exception exc)
            {
                throw TlumaczWyjatek("Błąd", exc, nazwaZapytania);
            }
            finally
            {
                if (sqlConnection != null)
                {
                    sqlConnection.Close();
                    sqlConnection.Dispose();
                }
            }
        }
    }

}
