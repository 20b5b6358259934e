/*
 * Reads the shop, its text print templates and the workstation settings from SQL Server, registers
 * a new workstation, and runs small stored procedures that answer yes/no questions or log and
 * repair data. Every method follows the same pattern: it resets the out Wynik to BezBledu, takes a
 * connection from F_zwrocSqlConnection with the Wspolny type, fetches the SQL text by key from
 * m_zapytaniaHandler and builds a SqlCommand on it. A BrakZapytaniaException or SqlException is
 * turned into Wynik by F_ustawDaneBledu, and the value-returning methods then return null or
 * false, so callers must check Wynik as well as the return value. Readers are closed in finally
 * blocks, while the connection is left as received.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Forest.Obiekty;
using Forest.Common.DB;

namespace Forest.BazaDanych
{
    public partial class DBReader
    {
        /// <summary>
        /// Metoda Zwraca obiekt Sklep
        /// </summary>
        /// <param name="wynik"></param>
        /// <returns></returns>
        public Sklep F_zwrocDaneSklepu(out Wynik wynik)
        {
            ///startu - procedura
            wynik = new Wynik();
            // Wynik is replaced only in the catch blocks, so a returned Sklep always comes with
            // BezBledu.
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string zapytanieSQL = string.Empty;
            // Declared outside try so the finally block can close the reader on every path; it
            // stays null if the failure happens before ExecuteReader.
            SqlDataReader czytacz = null;
            try
            {
                SqlConnection polaczenie = F_zwrocSqlConnection(DBReader.TypSqlConnectionEnum.Wspolny);
                // zapytanieSQL is assigned before execution so that a SqlException can be reported
                // together with the query text; when F_zwrocZapytanie itself throws
                // BrakZapytaniaException, the overload without query text is used.
                zapytanieSQL = m_zapytaniaHandler.F_zwrocZapytanie("zwrocdanesklepu").Tresc;
                SqlCommand komenda = new SqlCommand(zapytanieSQL, polaczenie);
                czytacz = komenda.ExecuteReader();

                // Only the first row is read; any further rows are ignored.
                czytacz.Read();

                //tworzymy obiek sklep

                Sklep sklep = new Sklep();
                // The entity id is parsed from its string form, so a NULL PodmiotId gives a
                // FormatException, which is not one of the caught types and reaches the caller.
                sklep.IdPodmiotu = int.Parse(czytacz["PodmiotId"].ToString());
                // Text columns go through ToString, and DBNull.ToString returns an empty string,
                // so a NULL text column becomes "" rather than null.
                sklep.NazwaPodmiotu = czytacz["NazwaPodmiotu"].ToString();
                sklep.OpisPodmiotu = czytacz["OpisPodmiotu"].ToString();
                sklep.NIP = czytacz["NIPPodmiotu"].ToString();
                sklep.NumerRachunku = czytacz["RachunekPOdmiotu"].ToString();
                sklep.Bank = czytacz["BankPodmiotu"].ToString();
                sklep.EmailPodmiot = czytacz["EmailPodmiotu"].ToString();
                sklep.Regon = czytacz["RegonPodmiotu"].ToString();

                sklep.AdresPodmiotu = new Adres();
                sklep.AdresPodmiotu.Telefon = czytacz["TelefonPodmiotu"].ToString();
                sklep.AdresPodmiotu.Faks = czytacz["FaksPodmiotu"].ToString();
                // The nullable id unboxes the column directly, which requires an int column; NULL
                // becomes a null id instead of throwing.
                sklep.AdresPodmiotu.Id = czytacz["AdresIdPodmiotu"] != DBNull.Value ? (int?)czytacz["AdresIdPodmiotu"] : null;
                sklep.AdresPodmiotu.Gmina = czytacz["GminaPodmiotu"].ToString();
                sklep.AdresPodmiotu.Ulica = czytacz["UlicaPodmiotu"].ToString();
                sklep.AdresPodmiotu.NrDomu = czytacz["DomPodmiotu"].ToString();
                sklep.AdresPodmiotu.NrLokalu = czytacz["LokalPodmiotu"].ToString();
                sklep.AdresPodmiotu.Kod = czytacz["KodPoczPodmiotu"].ToString();
                sklep.AdresPodmiotu.Miejscowosc = czytacz["MiejscePodmiotu"].ToString();
                sklep.AdresPodmiotu.Poczta = czytacz["PocztaPodmiotu"].ToString();
                sklep.AdresPodmiotu.Skrytka = czytacz["SkrytkaPodmiotu"].ToString();
                sklep.AdresPodmiotu.Powiat = czytacz["PowiatPodmiotu"].ToString();

                // A Wojewodztwo object is built only when its id is present; the name column is
                // read regardless and is dropped when the id is NULL, leaving Wojewodztwo null.
                int? idWojewodztwaPodmiotu = (czytacz["WojewodztwoIdPodmiotu"] != DBNull.Value ? (int?)czytacz["WojewodztwoIdPodmiotu"] : null);
                string nazwaWojewodztwaPodmiotu = czytacz["WojewodztwoNazwaPodmiotu"].ToString();
                if (idWojewodztwaPodmiotu != null)
                    sklep.AdresPodmiotu.Wojewodztwo = new Forest.Obiekty.Wojewodztwo(idWojewodztwaPodmiotu.Value, nazwaWojewodztwaPodmiotu);
                else
                    sklep.AdresPodmiotu.Wojewodztwo = null;

                // Unlike PodmiotId, SklepId is cast directly, so it must be a non-NULL int column
                // or an InvalidCastException reaches the caller.
                sklep.IdSklepu = (int)czytacz["SklepId"];
                sklep.NazwaSklepu = czytacz["NazwaSklepu"].ToString();
                sklep.OpisSklepu = czytacz["OpisSklepu"].ToString();
                // Magazyn is assigned only when MagazynId is present; its name and symbol are read
                // only in that case.
                int? idMagazynu = czytacz["MagazynId"] != DBNull.Value ? (int?)czytacz["MagazynId"] : null;
                if (idMagazynu != null)
                {
                    sklep.Magazyn = new Magazyn();
                    sklep.Magazyn.Id = idMagazynu.Value;
                    sklep.Magazyn.Nazwa = czytacz["MagazynNazwa"].ToString();
                    sklep.Magazyn.Symbol = czytacz["MagazynSymbol"].ToString();
                }


                // The shop address is filled field by field on the Adres already held in
                // AdresSklepu, using the same NULL rules as the entity address above.
                sklep.AdresSklepu.Id = czytacz["AdresIdSklepu"] != DBNull.Value ? (int?)czytacz["AdresIdSklepu"] : null;
                sklep.AdresSklepu.Telefon = czytacz["Telefonsklepu"].ToString();
                sklep.AdresSklepu.Faks = czytacz["FaksSklepu"].ToString();
                sklep.AdresSklepu.Gmina = czytacz["GminaSklepu"].ToString();
                sklep.AdresSklepu.Ulica = czytacz["UlicaSklepu"].ToString();
                sklep.AdresSklepu.NrDomu = czytacz["DomSklepu"].ToString();
                sklep.AdresSklepu.NrLokalu = czytacz["LokalSklepu"].ToString();
                sklep.AdresSklepu.Kod = czytacz["KodPoczSklepu"].ToString();
                sklep.AdresSklepu.Miejscowosc = czytacz["MiejsceSklepu"].ToString();
                sklep.AdresSklepu.Poczta = czytacz["PocztaSklepu"].ToString();
                sklep.AdresSklepu.Skrytka = czytacz["SkrytkaSklepu"].ToString();
                sklep.AdresSklepu.Powiat = czytacz["PowiatSklepu"].ToString();

                int? idWojewodztwaSklepu = (czytacz["WojewodztwoIdSklepu"] != DBNull.Value ? (int?)czytacz["WojewodztwoIdSklepu"] : null);
                string nazwaWojewodztwaSklepu = czytacz["WojewodztwoNazwaSklepu"].ToString();
                if (idWojewodztwaSklepu != null)
                    sklep.AdresSklepu.Wojewodztwo = new Forest.Obiekty.Wojewodztwo(idWojewodztwaSklepu.Value, nazwaWojewodztwaSklepu);
                else
                    sklep.AdresSklepu.Wojewodztwo = null;


                return sklep;
            }
            catch (BrakZapytaniaException ex)
            {
                // Null together with an error Wynik lets callers tell a failed read from a shop by
                // Wynik.RodzajBledu.
                wynik = F_ustawDaneBledu(ex);
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, zapytanieSQL);
                return null;
            }
            finally
            {
                // The reader is closed after success and after a caught exception alike; the
                // connection itself is not closed here.
                if (czytacz !=null)
                {
                    czytacz.Close();
                    czytacz.Dispose();
                }
            }
        }

        /// <summary>
        /// Metoda zwraca listę wzorców tekstowych, których identyfikatory
        /// są podane w parametrach metody.
        /// </summary>
        /// <param name="wynik"></param>
        /// <returns></returns>
        public List<WzorzecTekstowy> F_ZwrocListeWzorcowTekstowych(int idWzorcaParagon, int idWzorcaFaktura, int idWzorcaPai, int idWzorcaZwrot, int idWzorcaFsd, int idWzorcaFsu, out Wynik wynik)
        {
            ///startu - procedura
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string zapytanieSQL = string.Empty;
            SqlDataReader czytacz = null;
            try
            {
                SqlConnection polaczenie = F_zwrocSqlConnection(DBReader.TypSqlConnectionEnum.Wspolny);
                // The wzorcetekstowe query takes no parameters and returns all templates; the
                // choice of templates is made in memory below.
                zapytanieSQL = m_zapytaniaHandler.F_zwrocZapytanie("wzorcetekstowe").Tresc;
                SqlCommand komenda = new SqlCommand(zapytanieSQL, polaczenie);
                czytacz = komenda.ExecuteReader();

                List<WzorzecTekstowy> wzorce = new List<WzorzecTekstowy>();

                // A row is kept when its Id equals any of the six ids given. For example, with ids
                // 1, 2, 1, 5, 9, 9 and rows 1 to 6, rows 1, 2 and 5 are returned once each, in
                // reader order; an id with no matching row simply adds nothing.
                while (czytacz.Read())
                {
                    WzorzecTekstowy wzorzec = new WzorzecTekstowy();
                    // Id is read for every row because it decides whether the rest of the row is
                    // mapped; the other columns are read only for kept rows.
                    wzorzec.Id = (int)czytacz["Id"];

                    if ((wzorzec.Id == idWzorcaParagon) || (wzorzec.Id == idWzorcaFaktura) ||
                        (wzorzec.Id == idWzorcaPai) || (wzorzec.Id == idWzorcaZwrot) ||
                        (wzorzec.Id == idWzorcaFsd) || (wzorzec.Id == idWzorcaFsu))
                    {
                        wzorzec.Nazwa = czytacz["Nazwa"].ToString();
                        // Typ is unboxed straight into the enum, which works only when the
                        // column's type matches the enum's underlying type.
                        wzorzec.Typ = (TypWzorcaTekstowegoEnum)czytacz["Typ"];
                        wzorzec.Tresc = czytacz["tresc"].ToString();
                        wzorzec.Systemowy = (bool)czytacz["Systemowy"];
                        wzorzec.Domyslny = (bool)czytacz["Domyslny"];
                        wzorzec.LiczbaKopii = (int)czytacz["LiczbaKopii"];

                        wzorce.Add(wzorzec);
                    }
                }

                // An empty list means no template matched; null is returned only after a caught
                // error.
                return wzorce;
            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, zapytanieSQL);
                return null;
            }
            finally
            {
                if (czytacz != null)
                {
                    czytacz.Close();
                    czytacz.Dispose();
                }
            }
        }

        /// <summary>
        /// Metoda zwraca obiekt stanowiska
        /// </summary>
        /// <param name="nazwaKomputera"></param>
        /// <param name="wynik"></param>
        /// <returns></returns>
        public Stanowisko F_zwrocDaneStanowiska(string nazwaKomputera, out Wynik wynik)
        {
            ///startu - procedura
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string zapytanieSQL = string.Empty;
            SqlDataReader czytacz = null;
            try
            {
                SqlConnection polaczenie = F_zwrocSqlConnection(DBReader.TypSqlConnectionEnum.Wspolny);
                zapytanieSQL = m_zapytaniaHandler.F_zwrocZapytanie("zwrocdanestanowiska").Tresc;
                SqlCommand komenda = new SqlCommand(zapytanieSQL, polaczenie);

                // The workstation is looked up by the network name passed as @nazwaSieciowa.
                komenda.Parameters.AddWithValue("@nazwaSieciowa", nazwaKomputera);
                czytacz = komenda.ExecuteReader();
                // No matching row returns null while Wynik stays BezBledu, so a caller can tell an
                // unknown workstation (null, no error) from a failed read (null, error set). The
                // reader is set to null so finally does not close it a second time.
                if (!czytacz.HasRows)
                {
                    czytacz.Close();
                    czytacz.Dispose();
                    czytacz = null;
                    return null;
                }
                czytacz.Read();

                //tworzymy obiekt stanowisko
                Stanowisko stanowisko = new Stanowisko();
                stanowisko.NazwaStanowiska = czytacz["nazwapos"].ToString();
                stanowisko.NazwaSieciowaStanowiska = czytacz["sieciowapos"].ToString();
                // Numeric and boolean columns are parsed from their string form; bool.Parse
                // accepts the "True"/"False" text that ToString gives for a boxed bool, while a
                // NULL column yields an empty string and a FormatException that is not caught
                // here.
                stanowisko.StanowiskoId = int.Parse(czytacz["id"].ToString());
                stanowisko.UkryjKursorMyszki = bool.Parse(czytacz["kursorukryty"].ToString());
                stanowisko.WidocznaZakladkaIlosc = bool.Parse(czytacz["zakladkailoscwidoczna"].ToString());
                stanowisko.WidocznaZakladkaKod = bool.Parse(czytacz["zakladkakodwidoczna"].ToString());
                stanowisko.WidocznaZakladkaRabat = bool.Parse(czytacz["zakladkarabatwidoczna"].ToString());
                // ekranpodstawowy is treated as a flag: 0 gives PreferujInterfejsDotykowy false,
                // and any other value, such as 1 or 2, gives true.
                int poddomyslnystanowisko = int.Parse(czytacz["ekranpodstawowy"].ToString());
                if (poddomyslnystanowisko == 0) stanowisko.PreferujInterfejsDotykowy = false;
                else stanowisko.PreferujInterfejsDotykowy = true;
                stanowisko.InterfejsDotykowy = bool.Parse(czytacz["ekrandotykowy"].ToString());
                stanowisko.OdwroconyKierunekPrzejaniaListy = false;
                stanowisko.OdwroconyKierunekPrzejaniaListy = bool.Parse(czytacz["odwroconeprzewijanie"].ToString());
                // The integers are cast to the enums without checking that they are defined, so an
                // unknown number is kept as an enum value with no name.
                stanowisko.ZachetaPoPozycjiDotykowo = (Stanowisko.ZachetaPoPozycjiDotykEnum)int.Parse(czytacz["wracajdolistydotykowej"].ToString());
                stanowisko.WidokDomyslny = (Stanowisko.WidokDomyslnyEnum)int.Parse(czytacz["widokdomyslny"].ToString());

                // value is reused for each optional column: a NULL leaves the nullable property as
                // it was, while a number is parsed and wrapped, for example 12 becomes
                // DrukarkaTekstowaId = 12.
                object value = czytacz["drukarkaTekstowaid"];
                if (value != DBNull.Value)
                    stanowisko.DrukarkaTekstowaId = new int?(int.Parse(value.ToString()));

                value = czytacz["WzorzecParagon"];
                if (value != DBNull.Value)
                    stanowisko.WzorzecWydrukuTekstowegoParagon = new int?(int.Parse(value.ToString()));

                value = czytacz["WzorzecFaktura"];
                if (value != DBNull.Value)
                    stanowisko.WzorzecWydrukuTekstowegoFaktura = new int?(int.Parse(value.ToString()));

                value = czytacz["WzorzecParagonImienny"];
                if (value != DBNull.Value)
                    stanowisko.WzorzecWydrukuTekstowegoParagonImienny = new int?(int.Parse(value.ToString()));

                value = czytacz["WzorzecZwrot"];
                if (value != DBNull.Value)
                    stanowisko.WzorzecWydrukuTekstowegoZwrot = new int?(int.Parse(value.ToString()));
                
                value = czytacz["WzorzecFSD"];
                if (value != DBNull.Value)
                    stanowisko.WzorzecWydrukuTekstowegoFSD = new int?(int.Parse(value.ToString()));

                value = czytacz["WzorzecFSU"];
                if (value != DBNull.Value)
                    stanowisko.WzorzecWydrukuTekstowegoFSU = new int?(int.Parse(value.ToString()));

                value = DBNull.Value;
                stanowisko.EfektyWizualne = false;

                // These screen settings have no NULL handling; a NULL in any of them raises
                // FormatException.
                stanowisko.PelenEkran = bool.Parse(czytacz["pelenEkran"].ToString());
                stanowisko.Szerokosc = int.Parse(czytacz["szerokosc"].ToString());
                stanowisko.Wysokosc = int.Parse(czytacz["wysokosc"].ToString());
                stanowisko.EkranKliencki = bool.Parse(czytacz["ekrankliencki"].ToString());


                // The default categories follow the same optional pattern as the template ids
                // above.
                value = czytacz["DomyslnaKategoriaFS"];
                if (value != DBNull.Value)
                    stanowisko.KategoriaFS = new int?(int.Parse(value.ToString()));

                value = czytacz["DomyslnaKategoriaPA"];
                if (value != DBNull.Value)
                    stanowisko.KategoriaPA = new int?(int.Parse(value.ToString()));

                value = czytacz["DomyslnaKategoriaZW"];
                if (value != DBNull.Value)
                    stanowisko.KategoriaZW = new int?(int.Parse(value.ToString()));

                value = czytacz["DomyslnaKategoriaFSD"];
                if (value != DBNull.Value)
                    stanowisko.KategoriaFSD = new int?(int.Parse(value.ToString()));

                value = czytacz["DomyslnaKategoriaFSU"];
                if (value != DBNull.Value)
                    stanowisko.KategoriaFSU = new int?(int.Parse(value.ToString()));

                // dokumentdomyslny packs two settings: the value 4 is stored as document type 3
                // with DomyslnyDokUproszczony true, while any other value keeps its number and
                // sets the flag false. For example, 4 gives (3, true) and 2 gives (2, false).
                value = czytacz["dokumentdomyslny"];
                if (value != DBNull.Value)
                {
                    int r_int = int.Parse(czytacz["dokumentdomyslny"].ToString());
                    bool r_bool = false;

                    if (r_int == 4)
                    {
                        r_int = 3;
                        r_bool = true;
                    }
                    
                    stanowisko.DomyslnyDokument = new Dokument.TypDokumentuEnum?((Dokument.TypDokumentuEnum)r_int);
                    stanowisko.DomyslnyDokUproszczony = r_bool;

                    // GetType on the boxed nullable returns the enum type itself, so IsDefined
                    // checks the number against the enum's members; a number with no member resets
                    // DomyslnyDokument to null but leaves DomyslnyDokUproszczony as already set.
                    if (!Enum.IsDefined(stanowisko.DomyslnyDokument.GetType(), stanowisko.DomyslnyDokument))
                        stanowisko.DomyslnyDokument = null;
                }
                else
                    stanowisko.DomyslnyDokument = null;

                // For these two settings NULL is kept as null rather than false, so three states
                // reach the caller.
                value = czytacz["zwalnianiestanowiskapowylogowaniu"];

                if (value == DBNull.Value)
                    stanowisko.ZamknijAplikacjePoWylogowaniu = null;
                else
                    stanowisko.ZamknijAplikacjePoWylogowaniu = new bool?(bool.Parse(value.ToString()));

                value = czytacz["zwalnianiestanowiskaposesji"];

                if (value == DBNull.Value)
                    stanowisko.ZamknijAplikacjePoSesji = null;
                else
                    stanowisko.ZamknijAplikacjePoSesji = new bool?(bool.Parse(value.ToString()));


                value = czytacz["IdKasy"];

                // A Kasa is attached only when IdKasy is present; its text columns fall back to
                // empty strings, and IdKasy must be an int column for the direct cast.
                if (value == DBNull.Value)
                    stanowisko.KasaStanowiska = null;
                else
                {
                    Kasa kasa = new Kasa();
                    kasa.IdKasy = (int)value;
                    kasa.Nazwa = (czytacz["NazwaKasy"] != DBNull.Value) ? czytacz["NazwaKasy"].ToString() : string.Empty;
                    kasa.Symbol = (czytacz["SymbolKasy"] != DBNull.Value) ? czytacz["SymbolKasy"].ToString() : string.Empty;
                    kasa.Opis = (czytacz["OpisKasy"] != DBNull.Value) ? czytacz["OpisKasy"].ToString() : string.Empty;
                    stanowisko.KasaStanowiska = kasa;
                }

                // WyswTowaryZerowe is unboxed directly and must be a non-NULL bit column.
                stanowisko.WyswietlajTowaryZerowe = (bool)czytacz["WyswTowaryZerowe"];
                stanowisko.PrzenosTekstFiltra = (Urzadzenia.ObiektyUstawien.StanowiskoUstawienia.PrzenosTekstFiltraEnum)int.Parse(czytacz["PrzenosTekstFiltra"].ToString());
                value = czytacz["FiltrId"];
                // FiltrId is checked for both null and DBNull before the unboxing cast.
                if (value == null || value == DBNull.Value)
                    stanowisko.DomyslnyFiltrTowarowy = null;
                else
                    stanowisko.DomyslnyFiltrTowarowy = (int)value;

                // The first reader is closed before the second command runs on the same
                // connection, because a SqlConnection without MARS allows only one open reader;
                // setting it to null keeps finally from closing it again if the next step fails
                // before a new reader exists.
                czytacz.Close();
                czytacz.Dispose();
                czytacz = null;

                // The list is created before the query, so a workstation with no predefined
                // quantities gets an empty list rather than null.
                stanowisko.PredefiniowaneIlosci = new List<PredefiniowanaIlosc>();


                // From here on zapytanieSQL holds the key rather than the SQL text, so a
                // SqlException in this step is reported with the key.
                zapytanieSQL = "DefiniowaneIlosciPOS";
                komenda = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanieSQL).Tresc, polaczenie);
                komenda.Parameters.AddWithValue("@idStanowiska", stanowisko.StanowiskoId);
                czytacz = komenda.ExecuteReader();
                // wartosc is unboxed to decimal, so the column must be decimal typed; each row
                // adds one PredefiniowanaIlosc in reader order.
                while (czytacz.Read())
                    stanowisko.PredefiniowaneIlosci.Add(new PredefiniowanaIlosc((decimal)czytacz["wartosc"]));

                // The finally block closes this second reader.
                return stanowisko;
            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, zapytanieSQL);
                return null;
            }
            finally
            {
                if (czytacz != null)
                {
                    czytacz.Close();
                    czytacz.Dispose();
                }
            }
        }

        /// <summary>
        /// Metoda służy do zakładania nowego stanowiska w WISNiE+, przydatne na stanowisku POS
        /// </summary>
        /// <param name="nazwaStanowiska"></param>
        /// <param name="nazwaKomputera"></param>
        /// <param name="wynik"></param>
        public void F_zalozNoweStanowisko(string nazwaStanowiska, string nazwaKomputera, out Wynik wynik)
        {
            ///startu - procedura
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string zapytanieSQL = string.Empty;
            try
            {
                // Inserts the workstation through a stored procedure whose name comes from the
                // query store; the @stanowiskoPOS flag is always passed as true.
                SqlConnection polaczenie = F_zwrocSqlConnection(DBReader.TypSqlConnectionEnum.Wspolny);
                zapytanieSQL = m_zapytaniaHandler.F_zwrocZapytanie("wstawstanowisko").Tresc;
                SqlCommand komenda = new SqlCommand(zapytanieSQL, polaczenie);
                komenda.CommandType = System.Data.CommandType.StoredProcedure;
                komenda.Parameters.AddWithValue("@nazwa", nazwaStanowiska);
                komenda.Parameters.AddWithValue("@nazwaSieciowa", nazwaKomputera);
                komenda.Parameters.AddWithValue("@stanowiskoPOS", true);
                // @id is registered as an Int output parameter. The method returns void, so a
                // caller that needs the new id reads the workstation again, for example with
                // F_zwrocDaneStanowiska and the same network name.
                komenda.Parameters.Add("@id", SqlDbType.Int);
                komenda.Parameters["@id"].Direction = System.Data.ParameterDirection.Output;
                // Only BrakZapytaniaException and SqlException are caught; any other exception
                // reaches the caller.
                komenda.ExecuteNonQuery();
            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, zapytanieSQL);
            }
        }

        /// <summary>
        /// Metoda korzysta z procedury do sprawdzania, czy cenniki w bazie danych
        /// są zmodyfikowane.
        /// </summary>
        /// <param name="biezacyGlownyCennikId"></param>
        /// <param name="dataOstatniegoPobrania"></param>
        /// <param name="wynik"></param>
        /// <returns></returns>
        public bool F_czyCennikiAktualne(int biezacyGlownyCennikId, DateTime dataOstatniegoPobrania, out Wynik wynik)
        {
            ///startu - procedura
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string zapytanieSQL = string.Empty;
            try
            {
                // Asks a stored procedure whether the price lists are current for the given main
                // price list id and the last download time; the answer arrives in the @odp output
                // parameter.
                SqlConnection polaczenie = F_zwrocSqlConnection(DBReader.TypSqlConnectionEnum.Wspolny);
                zapytanieSQL = m_zapytaniaHandler.F_zwrocZapytanie("czyaktualnycennik").Tresc;
                SqlCommand komenda = new SqlCommand(zapytanieSQL, polaczenie);
                komenda.CommandType = System.Data.CommandType.StoredProcedure;
                komenda.Parameters.AddWithValue("@glowny", biezacyGlownyCennikId);
                komenda.Parameters.AddWithValue("@dataPobrania", dataOstatniegoPobrania);
                komenda.Parameters.Add("@odp", SqlDbType.Int);
                komenda.Parameters["@odp"].Direction = System.Data.ParameterDirection.Output;
                komenda.ExecuteNonQuery();
                // Only 1 means current: 1 returns true, while 0 or any other integer returns
                // false. This is the same value returned on error, so Wynik must be checked to
                // tell "not current" from "failed".
                int aktualne = (int)komenda.Parameters["@odp"].Value;
                if (aktualne == 1) return true;
                else return false;

            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
                return false;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, zapytanieSQL);
                return false;
            }
            catch (Exception ex)
            {
                // Any other exception, such as the InvalidCastException from a NULL @odp, is
                // recorded by hand as BladSQL with the message and query text, not through
                // F_ustawDaneBledu.
                wynik.Komunikat = ex.Message;
                wynik.RodzajBledu = Wynik.TypBledu.BladSQL;
                wynik.ZapytanieSQL = zapytanieSQL;
                return false;
            }
        }

        /// <summary>
        /// Metoda wykorzystuje procedurę składowaną do sprawdzenia,
        /// czy formy płatności mają zmieniony kurs, względem daty podanej w
        /// parametrze
        /// </summary>
        /// <param name="dataOstatniegoPobrania"></param>
        /// <param name="wynik"></param>
        /// <returns></returns>
        public bool F_czyFormyPlatnosciAktualne(DateTime dataOstatniegoPobrania, out Wynik wynik)
        {
            ///startu - procedura
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string zapytanieSQL = string.Empty;
            try
            {
                // Uses the same output-parameter protocol as the price list check, but passes only
                // the reference date as @data.
                SqlConnection polaczenie = F_zwrocSqlConnection(DBReader.TypSqlConnectionEnum.Wspolny);
                zapytanieSQL = m_zapytaniaHandler.F_zwrocZapytanie("czyaktualnekursy").Tresc;
                SqlCommand komenda = new SqlCommand(zapytanieSQL, polaczenie);
                komenda.CommandType = System.Data.CommandType.StoredProcedure;
                komenda.Parameters.AddWithValue("@data", dataOstatniegoPobrania);
                komenda.Parameters.Add("@odp", SqlDbType.Int);
                komenda.Parameters["@odp"].Direction = System.Data.ParameterDirection.Output;
                komenda.ExecuteNonQuery();
                // A NULL @odp throws here. The general catch below reports that as BladSQL.
                int aktualne = (int)komenda.Parameters["@odp"].Value;
                // 1 gives true, and any other value gives false.
                if (aktualne == 1) return true;
                else return false;

            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
                return false;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, zapytanieSQL);
                return false;
            }
            catch (Exception ex)
            {
                wynik.Komunikat = ex.Message;
                wynik.RodzajBledu = Wynik.TypBledu.BladSQL;
                wynik.ZapytanieSQL = zapytanieSQL;
                return false;
            }
        }

        public bool F_czyParagonPowiazanyZFDetaliczna(int paragonid, out Wynik wynik)
        {
            ///startu - procedura
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string zapytanieSQL = string.Empty;
            try
            {
                SqlConnection polaczenie = F_zwrocSqlConnection(DBReader.TypSqlConnectionEnum.Wspolny);
                zapytanieSQL = m_zapytaniaHandler.F_zwrocZapytanie("CzyParagonPowiazanyZFDetaliczna").Tresc;
                SqlCommand komenda = new SqlCommand(zapytanieSQL, polaczenie);
                komenda.CommandType = System.Data.CommandType.StoredProcedure;
                komenda.Parameters.AddWithValue("@paragonId", paragonid);
                komenda.Parameters.Add("@odp", SqlDbType.Int);
                komenda.Parameters["@odp"].Direction = System.Data.ParameterDirection.Output;
                komenda.ExecuteNonQuery();
                int aktualne = (int)komenda.Parameters["@odp"].Value;
                if (aktualne == 1) return true;
                else return false;

            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
                return false;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, zapytanieSQL);
                return false;
            }
            catch (Exception ex)
            {
                wynik.Komunikat = ex.Message;
                wynik.RodzajBledu = Wynik.TypBledu.BladSQL;
                wynik.ZapytanieSQL = zapytanieSQL;
                return false;
            }
        }

        /// <summary>
        /// Metoda służy do zalogowania informacji o otwarciu szuflady
        /// dla wskazanej sesji. Jest to podyktowane potrzebą sprawdzania operacji otwarcia szuflady
        /// w innym module programu
        /// </summary>
        /// <param name="sesjaId"></param>
        /// <param name="wynik"></param>
        public void F_zalogujOtwarcieSzuflady(int sesjaId, out Wynik wynik)
        {
            ///startu - procedura
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string zapytanieSQL = string.Empty;
            try
            {
                // Calls the otwarcieszuflady procedure with the session id; nothing is returned,
                // so success shows only as Wynik staying BezBledu.
                SqlConnection polaczenie = F_zwrocSqlConnection(DBReader.TypSqlConnectionEnum.Wspolny);
                zapytanieSQL = m_zapytaniaHandler.F_zwrocZapytanie("otwarcieszuflady").Tresc;
                SqlCommand komenda = new SqlCommand(zapytanieSQL, polaczenie);
                komenda.CommandType = System.Data.CommandType.StoredProcedure;
                komenda.Parameters.AddWithValue("@sesja", sesjaId);
                komenda.ExecuteNonQuery();
            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, zapytanieSQL);
            }
        }

        /// <summary>
        /// Metoda uruchamia zapytanie naprawiające dokumenty w bazie danych.
        /// </summary>
        /// <param name="wynik"></param>
        public void F_naprawDokumenty(out Wynik wynik)
        {
            ///startu - procedura
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string zapytanieSQL = string.Empty;
            try
            {
                // Runs the naprawdokumenty text as a plain command, since CommandType stays Text,
                // with no parameters; the row count from ExecuteNonQuery is discarded.
                SqlConnection polaczenie = F_zwrocSqlConnection(DBReader.TypSqlConnectionEnum.Wspolny);
                zapytanieSQL = m_zapytaniaHandler.F_zwrocZapytanie("naprawdokumenty").Tresc;
                SqlCommand komenda = new SqlCommand(zapytanieSQL, polaczenie);
                komenda.ExecuteNonQuery();
            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, zapytanieSQL);
            }
        }
    }
}
