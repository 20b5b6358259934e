/*
 * Saves system settings and reads and writes warehouse documents in SQL Server, using named
 * queries whose text and command type come from m_zapytaniaHandler. Each method opens its own
 * connection from m_baza.ConnectionString and closes it in a finally block. The two write methods
 * run all of their commands in one transaction, which is committed at the end or rolled back on
 * any exception. Every failure is rethrown through TlumaczWyjatek with a message and the name of
 * the query that was running. The two readers map result rows column by column into Forest.Obiekty
 * objects, filling only the fields the query returns.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using Forest.Obiekty;
using Forest.Common.DB;
using System.Linq;

namespace SOSDataProvider
{
    public partial class DbAPI
    {
        #region Ustawienia Sytemu
        /// <summary>
        /// Writes the settings in four steps inside one transaction: the settings row, the main
        /// price list, deleting the predefined quantities, then inserting them again from ust. If
        /// any step throws, the rollback undoes all of them, so a partial save never stays in the
        /// database.
        /// </summary>
        public void ZapiszUstawieniaSystemu(ParametrySystemu ust)
        {
            SqlConnection conn = null;
            SqlTransaction trans = null;
            // Holds the name of the query that is running and is reassigned before each command,
            // so the error passed to TlumaczWyjatek shows which step failed. It stays null if
            // opening the connection fails.
            String zapytanie = null;
            
            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();
                trans = conn.BeginTransaction();
                zapytanie = "zmienparametrysystemu";
                
                // The query text and command type are looked up by name, and the command type
                // decides whether the text is run as a procedure or as plain SQL. The lookup is
                // called once for the text and once for the type.
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, conn);
                cmd.Transaction = trans;
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                // Enum settings are sent as their integer values. The bit-typed parameters below
                // take the boolean settings.
                cmd.Parameters.Add("@typLogowania", SqlDbType.Int).Value = (int)ust.TypLogowania;
                cmd.Parameters.Add("@typDologowania", SqlDbType.Int).Value = (int)ust.TypDologowania;
                cmd.Parameters.Add("@interwaldialogu", SqlDbType.Int).Value = ust.InterwalDialogu;
                cmd.Parameters.Add("@zacheta", SqlDbType.Int).Value = ust.Zacheta;
                cmd.Parameters.Add("@zachetapopozycji", SqlDbType.Int).Value = ust.ZachetaPoPozycji;
                cmd.Parameters.Add("@kontrolastanow", SqlDbType.Int).Value = ust.KontrolaStanowMagazynowych;
                cmd.Parameters.Add("@identyfikacjakodukresk", SqlDbType.Int).Value = ust.IdentyfikacjaKoduKreskowego;
                cmd.Parameters.Add("@dokumentdomyslny", SqlDbType.Int).Value = ust.DomyslnyDokumentKontekstowy;
                cmd.Parameters.Add("@DomyslnyUproszczony", SqlDbType.Bit).Value = ust.DomyslnyDokumentUproszczony;
                cmd.Parameters.Add("@stanwyswietlany",SqlDbType.Bit).Value = ust.AktualizujStanyMagazynowe;
                cmd.Parameters.Add("@ucinaniezer",SqlDbType.Bit).Value = ust.ObcinajNieznaczaceCyfryWIlosci;
                cmd.Parameters.Add("@kodkreskowyucinajwiodace",SqlDbType.Bit).Value = ust.KodKreskowyUcinajWiodace;
                cmd.Parameters.Add("@beeper",SqlDbType.Bit).Value = ust.UzywajBeepera;
                cmd.Parameters.Add("@cennikowwbuforze", SqlDbType.Int).Value = ust.IloscBuforowanychCennikow;
                cmd.Parameters.Add("@pracazmianowa", SqlDbType.Int).Value = ust.TrybPracyZmianowej;
                cmd.Parameters.Add("@zwolnieniestanowiskapowylogowaniu", SqlDbType.Bit).Value = ust.ZamknijAplikacjePoWylogowaniu;
                cmd.Parameters.Add("@zwolnieniestanowiskaposesji", SqlDbType.Bit).Value = ust.ZamknijAplikacjePoSesji;
                cmd.Parameters.Add("@momentszuflada", SqlDbType.Int).Value = ust.SzufladaOtwarcieMoment;
                cmd.Parameters.Add("@momentfiskalizacja", SqlDbType.Int).Value = ust.FiskalizacjaMoment;
                // From here on AddWithValue lets SqlClient infer each database type from the
                // value's runtime type. The enum-valued settings further down are cast to int, so
                // they reach the database as numbers.
                cmd.Parameters.AddWithValue("@sciezkaEdytoraXml",ust.SciezkaEdytoraXml);
                cmd.Parameters.AddWithValue("@zapisOnLine", ust.ZapisOnLineSprzedazy);
                cmd.Parameters.AddWithValue("@drukOnLine", ust.FiskalizacjaOnLineSprzedazy);
                cmd.Parameters.AddWithValue("@towaryPowiazane", ust.TowaryPowiazane);
                cmd.Parameters.AddWithValue("@dowazenia", ust.DoWazenia);
                cmd.Parameters.AddWithValue("@cenaotwarta", ust.CenaOtwarta);
                cmd.Parameters.AddWithValue("@mozliwoscWydrukuFaktury", ust.MozliwoscGraficznegoWydrukuFaktury);
                cmd.Parameters.AddWithValue("@mozliwoscWydrukuParagonu", ust.MozliwoscGraficznegoWydrukuParagonu);
                cmd.Parameters.AddWithValue("@mozliwoscTekstowegoWydrukuFaktury", ust.MozliwoscTekstowegoWydrukuFaktury);
                cmd.Parameters.AddWithValue("@mozliwoscTekstowegoWydrukuParagonu", ust.MozliwoscTekstowegoWydrukuParagonu);
                cmd.Parameters.AddWithValue("@multidokumenty", ust.MultiDokumenty);
                cmd.Parameters.AddWithValue("@obslugaPromocji", ust.ObslugaPromocji);
                cmd.Parameters.AddWithValue("@strategiaRabatowania", ust.StrategiaRabatowania);
                cmd.Parameters.AddWithValue("@stosowaniePromocji", ust.StosowaniePromocji);
                cmd.Parameters.AddWithValue("@prm_TypArchitektury", ust.KontrolerSynchronizacji);
                cmd.Parameters.AddWithValue("@pwautomatyczne", ust.GenerujAutomatyczniePW);
                cmd.Parameters.AddWithValue("@okreszwroty", ust.OkresZwroty);
                cmd.Parameters.AddWithValue("@DomyslnyRabatKwotowy", ust.DomyslnyRabatKwotowy);
                cmd.Parameters.AddWithValue("@DrukujFakturyFiskalnie", ust.DrukujFakturyFiskalnie);
                cmd.Parameters.AddWithValue("@fakturaZOpakowaniami", ust.FiskalizujFakturyZOpakowaniami);
                cmd.Parameters.AddWithValue("@FiskalizujParagony", ust.FiskalizujParagony);
                cmd.Parameters.AddWithValue("@FiskalizujFaktury", ust.FiskalizujFaktury);
                cmd.Parameters.AddWithValue("@DodajWszystkoFakturaDet", ust.DodajPozycjeDoFakturyDetalicznej);
                cmd.Parameters.AddWithValue("@ZezwalajNaZwDlaFSDet", ust.ZezwalajNaZWdlaFakturyDetalicznej);
                cmd.Parameters.AddWithValue("@KontrolaNIP", (int)ust.KontrolaNIP);
                cmd.Parameters.AddWithValue("@FSdOkres", ust.OkresFakturyDetaliczne);
                cmd.Parameters.AddWithValue("@KontrahenciFSu", (int)ust.KontrahenciFSu);
                cmd.Parameters.AddWithValue("@WydrukStornoOffline", ust.WydrukStornoFiskalizacjaOffline);
                cmd.Parameters.AddWithValue("@ZWDoPaNiefiskalnego", (int)ust.ZezwalajNaZWDoPANiefiskalnego);
                cmd.Parameters.AddWithValue("@FSDDoPaNiefiskalnego", (int)ust.ZezwalajNaFSDDoPANiefiskalnego);
                cmd.Parameters.AddWithValue("@ewidZwWymagana", ust.DaneEwidZwrotowWymagane);
                cmd.Parameters.AddWithValue("@idNabFiskPa", ust.FiskalizujIdNabywcyPA);
                cmd.Parameters.AddWithValue("@idNabFiskPai", ust.FiskalizujIdNabywcyPAi);
                cmd.Parameters.AddWithValue("@idNabFiskFs", ust.FiskalizujIdNabywcyFS);
                cmd.Parameters.AddWithValue("@idNabFiskFsu", ust.FiskalizujIdNabywcyFSu);
                cmd.Parameters.AddWithValue("@dodatkoweKodyKreskowy", ust.DodatkoweKodyKreskowe);
                cmd.Parameters.AddWithValue("@obslugaOplatDodatkowych", (int)ust.OplatyDodatkowe);
                cmd.Parameters.AddWithValue("@zgodaNaWysylabnieInformacji", ust.ZgodaNaWysylanieInformacji);
                cmd.ExecuteNonQuery();

                zapytanie = "zmiencennikglowny";
                cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, conn);
                cmd.Transaction = trans;
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                // A missing current price list is written as a database null, not as an Id, so the
                // query receives null in that case.
                cmd.Parameters.Add("@cennik", SqlDbType.Int).Value = ust.BiezacyCennik != null ? (object)ust.BiezacyCennik.Id : DBNull.Value;
                cmd.ExecuteNonQuery();

                zapytanie = "usunPredefiniowaneIlosci";
                cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, conn);
                cmd.Transaction = trans;
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                // A database null is passed as the workstation id. The delete here and the inserts
                // below both work on the quantities stored with a null workstation.
                cmd.Parameters.AddWithValue("@idStanowiska", DBNull.Value);
                cmd.ExecuteNonQuery();

                zapytanie = "dodajPredefiniowanaIlosc";
                cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, conn);
                cmd.Transaction = trans;
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                // One command is built once and run once per quantity, and only @wartosc changes
                // between runs. For example, three quantities give three inserts. A null or empty
                // list gives none, so the delete above leaves no predefined quantities.
                cmd.Parameters.Add("@wartosc", SqlDbType.Decimal);
                cmd.Parameters.AddWithValue("@idStanowiska", DBNull.Value);

                if (ust.PredefiniowaneIlosci != null)
                {
                    foreach (var ilosc in ust.PredefiniowaneIlosci)
                    {
                        cmd.Parameters["@wartosc"].Value = ilosc.Wartosc;
                        cmd.ExecuteNonQuery();
                    }
                }

                // The commit comes only after every step has succeeded. An exception in any
                // earlier command jumps to the catch without committing.
                trans.Commit();
            }
            catch (System.Exception ex)
            {
                // The rollback has its own try so that a failed rollback cannot hide the original
                // exception. trans is null when the failure happened while opening the connection.
                try
                {
                    if (trans != null) trans.Rollback();
                }
                catch { }

                throw TlumaczWyjatek("Błąd przy modyfikacji ustawień systemu", ex, zapytanie);
            }
            finally
            {
                // conn is null only if creating the connection threw. Otherwise it is closed on
                // both the success path and the error path.
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
        }
        #endregion

        #region Dokumenty magazynowe
        /// <summary>
        /// Returns the positions of the warehouse document with the given id, in the order the
        /// query returns them. Each Towar is built only from the joined columns, so fields the
        /// query does not return keep their defaults. An id with no rows gives an empty list.
        /// </summary>
        public List<DokumentMagazynowyPozycja> ZwrocPozycjeDokumentuMagazynowego(int id)
        {
            SqlConnection conn = null;
            String zapytanie = null;
            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();

                zapytanie = "danepozycjidokmag";

                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, conn);
                // No command type is set here, so the default CommandType.Text is used with the
                // text from the query lookup.
                cmd.Parameters.Add("@dokId", SqlDbType.Int).Value = id;       

                // The read runs without a transaction. The reader is closed explicitly on success,
                // and the connection is closed in finally in every case.
                SqlDataReader dataReader = cmd.ExecuteReader();
                List<DokumentMagazynowyPozycja> lista = new List<DokumentMagazynowyPozycja>();
                while (dataReader.Read())
                {
                    DokumentMagazynowyPozycja poz = new DokumentMagazynowyPozycja();
                    poz.Id = (int)dataReader["Id"];
                    // GrupaId becomes null when the column is a database null. JednostkaMiary gets
                    // only its Jednostka text and no other fields.
                    poz.Towar = new Towar()
                    {
                        Id = (int)dataReader["TowarId"],
                        Nazwa = dataReader["NazwaTowaru"].ToString(),
                        Symbol = dataReader["symbolTowaru"].ToString(),
                        GrupaId = dataReader["GrupaId"] != DBNull.Value ? (int?)dataReader["GrupaId"] : null,
                        Grupa = dataReader["Grupa"].ToString(),
                        JednostkaMiary = new JednostkaMiary()
                        {
                            Jednostka = dataReader["JednostkaMiary"].ToString()
                        },
                        Kod = dataReader["Kod"].ToString(),
                        Typ = (Towar.TypTowaru)dataReader["Typ"],
                    };
                    // The expected quantity is cast straight to decimal, so a database null in
                    // IloscSpodziewana throws an exception. The counted quantity becomes null
                    // instead.
                    poz.IloscWgKomputera = (decimal)dataReader["IloscSpodziewana"];
                    poz.IloscWMagazynie = dataReader["IloscFaktyczna"] != DBNull.Value ? (decimal?)dataReader["IloscFaktyczna"] : null;
                    poz.Uwagi = dataReader["Uwagi"].ToString();
                    // Lp is a running number in read order and does not depend on Id. For example,
                    // the third row read gets Lp = 2 + 1 = 3.
                    poz.Lp = lista.Count + 1;
                    lista.Add(poz);
                }

                dataReader.Close();
                dataReader.Dispose();

                return lista;
            }
            catch (System.Exception ex)
            {
                throw TlumaczWyjatek("Błąd przy zwracaniu pozycji dokumentu magazynowego o Id=" + id.ToString(), ex, zapytanie);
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
        /// Reads the warehouse document headers. tylkoNowe only chooses between two named queries,
        /// and both map their rows in the same way.
        /// </summary>
        public List<DokumentMagazynowy> ZwrocListeDokumentowMagazynowych(bool tylkoNowe)
        {
            SqlConnection conn = null;
            String zapytanie = null;
            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();
                
                zapytanie = tylkoNowe ? "danedokmag_nowe" : "danedokmag";

                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, conn);

                SqlDataReader dataReader = cmd.ExecuteReader();
                List<DokumentMagazynowy> lista = new List<DokumentMagazynowy>();
                while (dataReader.Read())
                {
                    DokumentMagazynowy dok = new DokumentMagazynowy();
                    dok.Id = (int)dataReader["Id"];
                    dok.Typ = (DokumentMagazynowyEnum)dataReader["Typ"];
                    dok.IdZewnetrznePrzychod = dataReader["IdZewnetrznePrzychod"] != DBNull.Value ? (int?)dataReader["IdZewnetrznePrzychod"] : null;
                    dok.IdZewnetrzneRozchod = dataReader["IdZewnetrzneRozchod"] != DBNull.Value ? (int?)dataReader["IdZewnetrzneRozchod"] : null;
                    // The header fields are mapped one by one. Nullable columns are checked
                    // against DBNull before casting, while Id, Typ, DataUtworzenia, Status and
                    // Wlasny are cast directly and must not be null.
                    dok.NumerPrzychod = GetString(dataReader["NumerPrzychod"]);
                    dok.NumerRozchod = GetString(dataReader["NumerRozchod"]);
                    dok.DataUtworzenia = (DateTime)dataReader["DataUtworzenia"];
                    dok.DataZatwierdzenia = dataReader["DataZatwierdzenia"] != DBNull.Value ? (DateTime?)dataReader["DataZatwierdzenia"] : null;
                    var u = new Uzytkownik();
                    // Only Imie is filled, with the whole stored creator text.
                    // DodajDokumentMagazynowy writes that column from ImieNazwisko, so Imie holds
                    // the full name.
                    u.Imie = dataReader["Utworzyl"].ToString();                        
                    dok.Utworzyl = u;
                    dok.Status = (DokumentMagazynowy.SyncStatusEnum)dataReader["Status"];
                    // The approver follows three cases. In Edit status it is null. For
                    // Faktura_Pre_OUT and InwentaryzacjaZGt it is a user with only the placeholder
                    // name and no Id. For other types it is a user filled from the Zatwierdzil
                    // columns, or an empty user when ZatwierdzilId is null.
                    if (dok.Status != DokumentMagazynowy.SyncStatusEnum.Edit)
                    {
                        Uzytkownik zat = new Uzytkownik();

                        if (dok.Typ != DokumentMagazynowyEnum.Faktura_Pre_OUT && dok.Typ != DokumentMagazynowyEnum.InwentaryzacjaZGt)
                        {
                            if (dataReader["ZatwierdzilId"] != DBNull.Value)
                            {
                                zat.Id = (int)dataReader["ZatwierdzilId"];
                                zat.Imie = GetString(dataReader["ZatwierdzilImie"]);
                                zat.Nazwisko = GetString(dataReader["ZatwierdzilNazwisko"]);
                            }

                        }
                        else
                            zat.Imie = "(Dokument automatyczny)";

                        dok.Zatwierdzil = zat;
                    }
                    else
                        dok.Zatwierdzil = null;

                    // The cast requires Wlasny to be non-null in every row.
                    dok.Wlasny = (bool)dataReader["Wlasny"];

                    // id is reused below for the source or target warehouse. The shop warehouse
                    // object is created only when its Id is present, and it gets only Id, Symbol
                    // and Nazwa.
                    int? id = dataReader["MagazynSklepId"] != DBNull.Value ? (int?)dataReader["MagazynSklepId"] : null;
                    if (id != null)
                    {
                        dok.MagazynSklep = new Magazyn();
                        dok.MagazynSklep.Id = id.Value;
                        dok.MagazynSklep.Symbol = GetString(dataReader["MagazynSklepSymbol"]); 
                        dok.MagazynSklep.Nazwa = GetString(dataReader["MagazynSklepNazwa"]);
                    }
                    else
                        dok.MagazynSklep = null;

                    // The supplier gets only its Id and an Akronim taken from the DostawcaNazwa
                    // column.
                    int? did = dataReader["DostawcaId"] != DBNull.Value ? (int?)dataReader["DostawcaId"] : null;
                    if (did != null)
                    {
                        dok.Dostawca = new Podmiot();
                        dok.Dostawca.Id = did.Value;
                        dok.Dostawca.Akronim = GetString(dataReader["DostawcaNazwa"]);
                    }
                    else
                        dok.Dostawca = null;

                    // The same id variable is reused, which is possible because the shop warehouse
                    // value has already been used above.
                    id = dataReader["MagazynZrodlowyDocelowyId"] != DBNull.Value ? (int?)dataReader["MagazynZrodlowyDocelowyId"] : null;
                    if (id != null)
                    {
                        dok.MagazynZrodlowyDocelowy = new Magazyn();
                        dok.MagazynZrodlowyDocelowy.Id = id.Value;
                        dok.MagazynZrodlowyDocelowy.Symbol = GetString(dataReader["MagazynZrodlowyDocelowySymbol"]);
                        dok.MagazynZrodlowyDocelowy.Nazwa = GetString(dataReader["MagazynZrodlowyDocelowyNazwa"]);
                    }
                    else
                        dok.MagazynZrodlowyDocelowy = null;
                    
                    dok.Uwagi = GetString(dataReader["Uwagi"]);
                    // SyncInfo is converted with ToString and not with GetString, unlike the other
                    // text columns.
                    dok.InfoSync = dataReader["SyncInfo"].ToString();

                    lista.Add(dok);                            
                }

                dataReader.Close();
                dataReader.Dispose();
                
                return lista;
            }
            catch (System.Exception ex)
            {
                throw TlumaczWyjatek("Błąd przy pobieraniu listy dokumentów magazynowych", ex, zapytanie);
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
        /// Inserts a document header and then its positions in one transaction. It writes the new
        /// Id and the generated numbers back onto dok. If any insert fails, the whole insert is
        /// rolled back and the error is rethrown.
        /// </summary>
        public void DodajDokumentMagazynowy(DokumentMagazynowy dok, Uzytkownik pracownik)
        {
            SqlConnection conn = null;
            SqlTransaction trans = null;
            String zapytanie = null;
            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();
                trans = conn.BeginTransaction();

                zapytanie = "nowydokmag";

                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, conn);
                cmd.Transaction = trans;
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;

                // dok.Kategoria must not be null. An Id of -1 is sent as a database null, any
                // other Id is sent as it is.
                cmd.Parameters.Add("@idKategorii", SqlDbType.Int).Value = dok.Kategoria.Id != -1 ? (object)dok.Kategoria.Id : DBNull.Value;
                cmd.Parameters.Add("@idZewnetrznePrzychod", SqlDbType.Int).Value = (object)dok.IdZewnetrznePrzychod ?? DBNull.Value;
                cmd.Parameters.Add("@idZewnetrzneRozchod", SqlDbType.Int).Value = (object)dok.IdZewnetrzneRozchod ?? DBNull.Value;
                // The two document numbers come back from the query as output strings of up to 64
                // characters.
                cmd.Parameters.Add("@numerPrzychod", SqlDbType.NVarChar, 64).Direction = ParameterDirection.Output;
                cmd.Parameters.Add("@numerRozchod", SqlDbType.NVarChar, 64).Direction = ParameterDirection.Output;
                cmd.Parameters.Add("@nrPrzychod", SqlDbType.Int);
                cmd.Parameters.Add("@nrRozPrzychod", SqlDbType.NVarChar, 3);
                cmd.Parameters.Add("@typ", SqlDbType.Int).Value = (int)dok.Typ;
                cmd.Parameters.Add("@dataUtworzenia", SqlDbType.DateTime).Value = dok.DataUtworzenia;
                cmd.Parameters.Add("@dataZatwierdzenia", SqlDbType.DateTime).Value = (object)dok.DataZatwierdzenia ?? DBNull.Value;
                cmd.Parameters.Add("@status", SqlDbType.Int).Value = (int)dok.Status;
                // dok.Utworzyl must not be null. Its ImieNazwisko text is stored as the creator,
                // and the reader later returns that text in Imie.
                cmd.Parameters.Add("@utworzyl", SqlDbType.NVarChar, 100).Value = dok.Utworzyl.ImieNazwisko;

                // The approver, warehouse and supplier parameters are added only when the related
                // object exists. When it is missing, the command is sent without that parameter at
                // all.
                if (dok.Zatwierdzil != null)
                {
                    cmd.Parameters.Add("@zatwierdzil", SqlDbType.Int).Value = dok.Zatwierdzil.Id;
                }

                if (dok.MagazynZrodlowyDocelowy != null)
                {
                    cmd.Parameters.Add("@magazynZrodlowyDocelowy", SqlDbType.Int).Value =
                        dok.MagazynZrodlowyDocelowy.Id;
                }

                if (dok.MagazynSklep != null)
                {
                    cmd.Parameters.Add("@magazynSklep", SqlDbType.Int).Value = dok.MagazynSklep.Id;
                }

                cmd.Parameters.Add("@wlasny", SqlDbType.Bit).Value = dok.Wlasny;

                if (dok.Dostawca != null)
                {
                    cmd.Parameters.Add("dostawcaId", SqlDbType.Int).Value = dok.Dostawca.Id;
                }

                // Null notes are sent as an empty string, so a database null is never sent for
                // them.
                cmd.Parameters.Add("@uwagi", SqlDbType.NVarChar, 255).Value = dok.Uwagi == null ? string.Empty : dok.Uwagi;               

                // pracownik must not be null. Its Id is passed separately from the creator name
                // above.
                cmd.Parameters.Add("@pracownikId", SqlDbType.Int).Value = pracownik.Id;        
                cmd.Parameters.Add("@id", SqlDbType.Int);
                // For Faktura_Pre_IN and Faktura_IN, a receipt number is requested only if at
                // least one position has a non-null Przychod. Every other type always requests
                // one. An issue number is requested only when dok.Zgodny is false. For example, a
                // Faktura_IN whose positions all have null Przychod gets cnp = false.
                var cnp = dok.Typ == DokumentMagazynowyEnum.Faktura_Pre_IN || dok.Typ == DokumentMagazynowyEnum.Faktura_IN? dok.Pozycje.Any(p => p.Przychod != null) : true;
                var cnr = !dok.Zgodny;
                cmd.Parameters.Add("@czyNrPrzychod", SqlDbType.Bit).Value = cnp;
                cmd.Parameters.Add("@czyNrRozchod", SqlDbType.Bit).Value = cnr;
                // @idKhZGt is always sent as false from here.
                cmd.Parameters.Add("@idKhZGt", SqlDbType.Bit).Value = false;                

                cmd.Parameters["@id"].Direction = ParameterDirection.Output;
                cmd.Parameters.Add("@idDostawcaForest", SqlDbType.Int).Direction = ParameterDirection.Output;

                // The header insert must run before the positions, because the positions need the
                // Id it returns.
                cmd.ExecuteNonQuery();

                // A number is read back only when it was requested. Otherwise dok keeps whatever
                // number it already had.
                if (cnp)
                    dok.NumerPrzychod = cmd.Parameters["@numerPrzychod"].Value.ToString();

                if (cnr)
                    dok.NumerRozchod = cmd.Parameters["@numerRozchod"].Value.ToString();

                // dok.Id and the numbers are set on dok as soon as the header is inserted. They
                // stay set even if a position insert fails later and the transaction is rolled
                // back.
                dok.Id = (int)cmd.Parameters["@id"].Value;

            
                //dodawanie pozycji       
                zapytanie = "dodajpozycjedokmag";

                cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, conn);
                cmd.Transaction = trans;
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;

                // One command is reused for all positions, and the loop only changes the values.
                // The position Id comes back as an output parameter that is not read here.
                cmd.Parameters.Add("@pozycjaId", SqlDbType.Int);
                cmd.Parameters["@pozycjaId"].Direction = ParameterDirection.Output;
                cmd.Parameters.Add("@towarId", SqlDbType.Int);
                cmd.Parameters.Add("@dokumentId", SqlDbType.Int).Value = dok.Id;                                
                cmd.Parameters.Add("@iloscSpodziewana", SqlDbType.Decimal);           
                cmd.Parameters.Add("@iloscFaktyczna", SqlDbType.Decimal);                                             
                cmd.Parameters.Add("@jednostkaMiary", SqlDbType.NVarChar, 10);
                cmd.Parameters.Add("@uwagi", SqlDbType.NVarChar, 255);
                cmd.Parameters.Add("@modyfikujStanyMagazynowe", SqlDbType.Bit);

                foreach (var poz in dok.Pozycje)
                {
                    // Stock levels are changed only when the product is not of type Kurs, is not a
                    // recycling fee, and the document is not in Edit status. For example, every
                    // position of an Edit-status document is sent with false.
                    cmd.Parameters["@modyfikujStanyMagazynowe"].Value = poz.Towar.Typ != Towar.TypTowaru.Kurs && !poz.Towar.StanowiOplateRecyklingowa
                        && dok.Status != DokumentMagazynowy.SyncStatusEnum.Edit;
                    cmd.Parameters["@towarId"].Value = poz.TowarId;     
                    // The position's Ilosc is sent as the expected quantity and IloscFaktyczna as
                    // the counted one.
                    cmd.Parameters["@iloscSpodziewana"].Value = poz.Ilosc;                    
                    cmd.Parameters["@iloscFaktyczna"].Value = poz.IloscFaktyczna;                    
                    // poz.JednostkaMiary and poz.Towar must not be null. The unit text is limited
                    // to 10 characters by the parameter size.
                    cmd.Parameters["@jednostkaMiary"].Value = poz.JednostkaMiary.Jednostka;
                    cmd.Parameters["@uwagi"].Value = poz.Uwagi != null ? poz.Uwagi : string.Empty;
                    cmd.ExecuteNonQuery();
                }

                // The commit happens only after all positions are inserted. An empty Pozycje list
                // commits the header alone.
                trans.Commit();
                
            }
            catch (System.Exception ex)
            {
                // Rollback happens only if the transaction was started, and a failing rollback is
                // swallowed so the original error is the one rethrown.
                if (trans != null)
                {
                    try
                    {
                        trans.Rollback();
                    }
                    catch { }
                }

                // zapytanie tells whether the header step or the position step failed. It is null
                // if the failure came before any query was chosen.
                throw TlumaczWyjatek("Błąd przy dodawaniu dokumentu magazynowego", ex, zapytanie);
            }
            finally
            {
                // The connection is closed and disposed whether the method commits or throws.
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
        }       
        #endregion
    }
}
