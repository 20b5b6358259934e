/*
 * Writes product cards into the database through named queries taken from m_zapytaniaHandler. It
 * can insert or update lists of products, hide or unhide them, replace one product's photo, and
 * assign feature lists. Each method opens its own SqlConnection from settings.ConnectionString and
 * builds one SqlCommand, which it reuses for every item after clearing its parameters. In the list
 * methods, an error on one item is logged, marked on that item's report entry and copied into
 * wynik, and the loop goes on. An error before or outside the loop ends the method, with wynik
 * filled by F_ustawDaneBledu. The report's TowaryInfo progress text is updated during the loops
 * and reset to empty in finally, where the connection is also closed.
 */
using Forest.Common;
using Forest.Common.DB;
using Forest.Licencje;
using Forest.Obiekty;
using Forest.Synchronizacja.Wspolne;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Xml;

namespace Forest.Synchronizator
{
    public partial class ForestDB
    {
        /// <summary>
        /// Inserts the given products one at a time and returns the ids of those whose insert
        /// threw. wynik holds the last error seen. aktualnyTowar and liczbaTowarow only feed the
        /// progress text, so a caller working in batches can pass an offset: with aktualnyTowar 100
        /// and liczbaTowarow 250, the first item shows "wstawianie: 101 z 250". listaTowarInfo
        /// chooses the query and decides whether photos or change numbers are sent.
        /// </summary>
        public List<int> F_wstawTowary(SyncDefinicja definicja, List<Towar> listaTowarow, Dictionary<int, TowarInfo> listaTowarInfo, int aktualnyTowar, int liczbaTowarow, SyncRaport raport, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = (Wynik.TypBledu)0;

            SyncDefinicja synDef = definicja;
            SqlConnection conn = null;
            string sql = null;

            #region przypisz zapytanie
            // With no listaTowarInfo, the "towarywstaw1.20" query is used and photo bytes are
            // bound. Otherwise "towarywstaw" is used and only the change number from
            // listaTowarInfo is bound. The two queries therefore receive different parameter sets,
            // as the photo region below shows.
            string nazwaZap = "";
            if (listaTowarInfo == null)
                nazwaZap = "towarywstaw1.20";
            else
                nazwaZap = "towarywstaw";
            #endregion

            #region zmienne raportujace
            int aktualnyTowarInt = aktualnyTowar;
            int liczbaTowarowInt = liczbaTowarow;
            #endregion

            // Collects the ids of products whose own try block failed. An error outside that block
            // returns a new empty list instead, so an empty result alone does not mean every
            // product was written; wynik has to be checked as well. Products skipped by the
            // licence check are never added here.
            List<int> idTowarowZBledami = new List<int>();

            try
            {
                conn = new SqlConnection(settings.ConnectionString);
                conn.Open();
                // Both the query text and the command type come from the same named query. The
                // single command created here is shared by every product in the loop.
                sql = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZap).Tresc;
                SqlCommand cmd = new SqlCommand(sql, conn);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZap).TypZapytania;
                cmd.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                // Żeby najpierw zaktualizować nadrzędne kartoteki
                foreach(var towar in  listaTowarow.OrderBy(twr => twr.OplataRecyklingowa != null).ToList())
                {
                    // The OrderBy above is a stable sort that puts false before true. Products
                    // with no linked fee therefore keep their order and come first: [A linked to
                    // fee F, F, B] becomes [F, B, A]. Fee cards, and products linked to a fee,
                    // need the licence for Id_Wersja_2_03. Without it, the product gets an error
                    // entry, nothing is inserted, wynik is marked as an error with the query text,
                    // and the loop moves to the next product.
                    if(towar.StanowiOplateRecyklingowa || towar.OplataRecyklingowa != null)
                    {
                        if(!DostawcaManageraLicencji.ManagerLicencji.CzyPosiadaUprawnieniaDoWersji(settings.ConnectionString, NumerWersji.Id_Wersja_2_03))
                        {
                            var komunikat = DostawcaManageraLicencji.ManagerLicencji.BrakUprawnienDoWersjiKomunikat(settings.ConnectionString, NumerWersji.Id_Wersja_2_03, "pobierania kartotek typu 'Opłata dodatkowa'", true);
                            // This skip entry is written with a null product id, unlike the
                            // entries made further down.
                            SyncRaport_Towar_NowyWpis(new SyncRaport_Towar_Wpis(raport.Id, null, towar.Symbol, towar.Nazwa, (SyncRaport_Towar_Wpis.TowarSyncEnum)0, (SyncStatusEnum)4, komunikat));
                            wynik.RodzajBledu = (Wynik.TypBledu)2;
                            wynik.Komunikat = "Kartoteki typu opłata nie zostały zapisane. Więcej informacji w szczegółach raportu.";
                            wynik.ZapytanieSQL = sql;
                            continue;
                        }
                    }

                    #region raportowanie
                    // The progress counter advances only after the licence check, so skipped
                    // products do not count towards the "x z y" text. An empty entry is created
                    // first so that the catch block below always has an object to update.
                    SyncRaport_Towar_Wpis towarWpis = new SyncRaport_Towar_Wpis();
                    aktualnyTowarInt += 1;
                    #endregion
                    try
                    {
                        #region raportowanie
                        if (raport != null)
                        {
                            // The entry is registered before the query runs and later updated with
                            // a success or error status. When no report is given, no entries are
                            // written and no progress text is shown.
                            towarWpis = new SyncRaport_Towar_Wpis(raport.Id, towar.Id, towar.Symbol, towar.Nazwa, (SyncRaport_Towar_Wpis.TowarSyncEnum)0, (SyncStatusEnum)2, null);
                            SyncRaport_Towar_NowyWpis(towarWpis);
                            raport.TowaryInfo = ("wstawianie: " + aktualnyTowarInt.ToString() + " z " + liczbaTowarowInt.ToString());
                        }
                        #endregion

                        // The command is shared across iterations, so clearing is needed to drop
                        // the previous product's parameters before this product's values are
                        // added.
                        cmd.Parameters.Clear();

                        cmd.Parameters.AddWithValue("@id", towar.Id);

                        cmd.Parameters.AddWithValue("@symbol", towar.Symbol);
                        cmd.Parameters.AddWithValue("@typ", (int)towar.Typ);
                        cmd.Parameters.AddWithValue("@nazwa", towar.Nazwa);
                        cmd.Parameters.AddWithValue("@nazwaFiskalna", towar.NazwaFiskalna);
                        cmd.Parameters.AddWithValue("@opis", towar.Opis);
                        // JednostkaMiary has to be set on the product; if it is null, the access
                        // throws and only this product fails, through the catch below.
                        cmd.Parameters.AddWithValue("@jednmiary", towar.JednostkaMiary.Jednostka);
                        cmd.Parameters.AddWithValue("@kodkresk", towar.Kod);
                        cmd.Parameters.AddWithValue("@plu", towar.PLU);
                        cmd.Parameters.AddWithValue("@dowazenia", towar.DoWazenia);
                        cmd.Parameters.AddWithValue("@cenaotwarta", towar.CenaOtwarta);
                        cmd.Parameters.AddWithValue("@stanmagsyszewn", towar.StanMagazynowy);
                        cmd.Parameters.AddWithValue("@widoczny", towar.Dostepny);

                        // A missing group id, and below a missing linked packaging id, is sent as
                        // a typed Int parameter holding DBNull, so the query receives SQL NULL.
                        if (towar.GrupaId.HasValue)
                            cmd.Parameters.AddWithValue("@grupaId", towar.GrupaId);
                        else
                            cmd.Parameters.Add("@grupaId", SqlDbType.Int).Value = DBNull.Value;

                        if (towar.OpakowaniePowiazaneId.HasValue)
                            cmd.Parameters.AddWithValue("@powiazany", towar.OpakowaniePowiazaneId);
                        else
                            cmd.Parameters.Add("@powiazany", SqlDbType.Int).Value = DBNull.Value;

                        cmd.Parameters.AddWithValue("@pkwiu", towar.PKWiU);
                        cmd.Parameters.AddWithValue("@kto", raport.Zlecajacy.Id);

                        // A VatId of -1 is sent as NULL; any other value is passed unchanged.
                        if (towar.VatId == -1)
                        {
                            cmd.Parameters.Add("@stawkavat", SqlDbType.Int).Value = DBNull.Value;
                        }
                        else
                        {
                            cmd.Parameters.AddWithValue("@stawkavat", towar.VatId);
                        }
                        cmd.Parameters.Add("@oplata", SqlDbType.Bit).Value = towar.StanowiOplateRecyklingowa;

                        // The linked fee is sent by its Id. Because of the ordering above, a fee
                        // card that is in the same list has already been inserted by the time this
                        // product runs.
                        if (towar.OplataRecyklingowa != null)
                            cmd.Parameters.Add("@powiazanaOplata", SqlDbType.Int).Value = towar.OplataRecyklingowa.Id;
                        else
                            cmd.Parameters.Add("@powiazanaOplata", SqlDbType.Int).Value = DBNull.Value;

                        // Only a product that is itself a fee sends its own VAT flag; every other
                        // product sends true. For example, a fee with OplataPodlegajacaVat false
                        // sends false, while an ordinary product sends true whatever that field
                        // holds.
                        bool podlegaVat = towar.StanowiOplateRecyklingowa ? towar.OplataPodlegajacaVat : true; //jesli nie stanowiony oplata bedzie null
                        cmd.Parameters.Add("@oplataPodlegaVat", SqlDbType.Bit).Value = podlegaVat;

                        #region Zdjęcie
                        if (listaTowarInfo != null)
                        {
                            // The dictionary indexer throws KeyNotFoundException when the product
                            // id has no entry, which fails only this product. A null NrZmiany is
                            // sent as -1.
                            if (listaTowarInfo[(int)towar.Id].NrZmiany != null)
                            {
                                cmd.Parameters.AddWithValue("@nrZmiany", listaTowarInfo[(int)towar.Id].NrZmiany);
                            }
                            else
                            {
                                cmd.Parameters.AddWithValue("@nrZmiany", -1);
                            }
                        }
                        else
                        {
                            // Photo bytes are sent only when the definition enables photos and the
                            // product has one; otherwise both image parameters are NULL.
                            // ZdjecieObj has to hold a byte array, because the cast throws for any
                            // other type.
                            if (towar.ZdjecieObj == null || !synDef.Towary.Zdjecia)
                            {
                                cmd.Parameters.Add("@zdjecie", SqlDbType.Image).Value = DBNull.Value;
                                cmd.Parameters.Add("@miniatura", SqlDbType.Image).Value = DBNull.Value;
                            }
                            else
                            {
                                cmd.Parameters.Add("@zdjecie", SqlDbType.Image).Value = (byte[])towar.ZdjecieObj;
                                // When scaling returns null, the full image is stored as the
                                // thumbnail too, so a stored photo always has a thumbnail value.
                                byte[] miniatura = F_skalujMiniatureByte(towar.ZdjecieObj);
                                cmd.Parameters.Add("@miniatura", SqlDbType.Image).Value = miniatura == null ? (byte[])towar.ZdjecieObj : miniatura;
                            }
                        }
                        #endregion

                        cmd.ExecuteNonQuery();

                        #region Raportowanie
                        if (raport != null)
                        {
                            // The entry created before the query is updated in place with the new
                            // status, so the report shows one entry per product rather than two.
                            towarWpis.Status = (SyncStatusEnum)3;
                            SyncRaport_Towar_PoprawWpis(towarWpis);
                        }
                        #endregion
                    }
                    #region Obsługa wyjątków na poziomie towarów
                    catch (Exception ex)
                    {
                        // Any failure for this product, whether from building parameters or from
                        // the query, lands here. The id is recorded and the loop continues, so one
                        // bad card does not stop the batch. wynik is overwritten on each failure,
                        // and only when a report is present, so after the loop it describes the
                        // last failed product.
                        idTowarowZBledami.Add((int)towar.Id);
                        log.Error("wstawianie towarow - towar " + towar.Symbol, ex);
                        #region Raportowanie
                        if (raport != null)
                        {
                            towarWpis.Status = (SyncStatusEnum)4;
                            towarWpis.Blad = ex.Message;
                            SyncRaport_Towar_PoprawWpis(towarWpis);
                            wynik = F_ustawDaneBledu(ex, "wstawianie towarów");
                        }
                        #endregion
                    }
                    #endregion
                }

                return idTowarowZBledami;
            }
            #region Obsługa wyjątków
            catch (BrakZapytaniaException bzEx)
            {
                // Errors outside the per-product try end the whole call and return an empty list,
                // even if some products were already inserted. These include opening the
                // connection, reading the query and the licence check. SQL errors record the query
                // text and other errors record the query name.
                wynik = F_ustawDaneBledu(bzEx);
                return new List<int>();
            }
            catch (SqlException sqlEx)
            {
                wynik = F_ustawDaneBledu(sqlEx, sql);
                return new List<int>();
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwaZap);
                return new List<int>();
            }
            #endregion
            #region oczyszczenie
            finally
            {
                #region wyczysc raport z info
                // The progress text is reset whatever the outcome. The connection is closed here
                // because it is not wrapped in a using block.
                raport.TowaryInfo = "";
                #endregion
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
            #endregion
        }

        /// <summary>
        /// Replaces one product's photo, thumbnail and external photo id through the
        /// "ZdjecieTwAktualizuj" query, and records one report entry named after the id. A null
        /// zdjecie clears all three columns, including the external id even when zdjecieIdZewn has
        /// a value. Errors are returned in wynik instead of being thrown.
        /// </summary>
        public void F_aktualizujZdjecie(int id, Object zdjecie, int? zdjecieIdZewn, SyncRaport raport, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;

            SqlConnection conn = null;
            string sql = null;

            #region przypisz zapytanie
            string nazwaZap = "ZdjecieTwAktualizuj";
            #endregion

            try
            {
                conn = new SqlConnection(settings.ConnectionString);
                conn.Open();
                sql = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZap).Tresc;
                SqlCommand cmd = new SqlCommand(sql, conn);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZap).TypZapytania;
                cmd.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                #region Raportowanie
                SyncRaport_Towar_Wpis towarWpis = new SyncRaport_Towar_Wpis();
                if (raport != null)
                {
                    // The entry has an empty symbol because only the id is known here.
                    towarWpis = new SyncRaport_Towar_Wpis(raport.Id, id, "", "Zdjęcie towaru o id " + id, SyncRaport_Towar_Wpis.TowarSyncEnum.Poprawiony, SyncStatusEnum.Wykonywane, null);
                    SyncRaport_Towar_NowyWpis(towarWpis);
                }
                #endregion

                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@id", id);
                if (zdjecie == null)
                {
                    cmd.Parameters.Add("@zdjecie", SqlDbType.Image).Value = DBNull.Value;
                    cmd.Parameters.Add("@miniatura", SqlDbType.Image).Value = DBNull.Value;
                    cmd.Parameters.Add("@zdjecieIdZewn", SqlDbType.Int).Value = DBNull.Value;
                }
                else
                {
                    cmd.Parameters.Add("@zdjecie", SqlDbType.Image).Value = (byte[])zdjecie;
                    // The same thumbnail fallback as on insert applies: a null result from
                    // F_skalujMiniatureByte stores the full image in both columns.
                    byte[] miniatura = F_skalujMiniatureByte(zdjecie);
                    cmd.Parameters.Add("@miniatura", SqlDbType.Image).Value = miniatura == null ? (byte[])zdjecie : miniatura;
                    // The external id is sent as NULL when it has no value, even though a photo is
                    // present.
                    cmd.Parameters.Add("@zdjecieIdZewn", SqlDbType.Int).Value = zdjecieIdZewn.HasValue ? (object)zdjecieIdZewn.Value : DBNull.Value;
                }

                cmd.ExecuteNonQuery();

                #region Raportowanie
                if (raport != null)
                {
                    towarWpis.Status = SyncStatusEnum.OK;
                    SyncRaport_Towar_PoprawWpis(towarWpis);
                }
                #endregion


                return;
            }
            #region Obsługa wyjątków
            catch (BrakZapytaniaException bzEx)
            {
                wynik = F_ustawDaneBledu(bzEx);
                return;
            }
            catch (SqlException sqlEx)
            {
                // A SQL error records the query text, other errors record the query name, and the
                // report entry keeps the status it had when the error happened.
                wynik = F_ustawDaneBledu(sqlEx, sql);
                return;
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwaZap);
                return;
            }
            #endregion
            #region oczyszczenie
            finally
            {
                #region wyczysc raport z info
                // The progress text is reset and the connection closed whatever the outcome.
                raport.TowaryInfo = "";
                #endregion
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
            #endregion




        }

        /// <summary>
        /// Updates existing products with the same per-item pattern as F_wstawTowary, but in list
        /// order, with no list of failed ids returned, and with licence-skipped products counted in
        /// the progress text. listaTowarInfo selects between "towaryaktualizuj1.20", which binds
        /// photo bytes, and "towaryaktualizuj", which binds a change number. wynik keeps the last
        /// per-product error when a report is given.
        /// </summary>
        public void F_aktualizujTowary(SyncDefinicja definicja, List<Towar> listaTowarow, Dictionary<int, TowarInfo> listaTowarInfo, int aktualnyTowar, int liczbaTowarow, SyncRaport raport, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = (Wynik.TypBledu)0;

            SyncDefinicja synDef = definicja;
            SqlConnection conn = null;
            string sql = null;

            #region przypisz zapytanie
            string nazwaZap = "";
            if (listaTowarInfo == null)
                nazwaZap = "towaryaktualizuj1.20";
            else
                nazwaZap = "towaryaktualizuj";
            #endregion

            try
            {
                conn = new SqlConnection(settings.ConnectionString);
                conn.Open();
                sql = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZap).Tresc;
                SqlCommand cmd = new SqlCommand(sql, conn);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZap).TypZapytania;
                cmd.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                #region zmienne raportujace
                int aktualnyTowarInt = aktualnyTowar;
                int liczbaTowarowInt = liczbaTowarow;
                #endregion

                foreach (Towar towar in listaTowarow)
                {
                    // The counter is raised before the licence check, so a product skipped for the
                    // licence still advances "x z y", unlike on insert.
                    aktualnyTowarInt += 1;

                    #region Raportowanie
                    SyncRaport_Towar_Wpis towarWpis = new SyncRaport_Towar_Wpis();
                    #endregion

                    try
                    {
                        #region weryfikacja wersji
                        // Here the licence check sits inside the per-product try, so an error
                        // while checking fails only this product rather than the whole call. The
                        // skip entry uses the same sync kind as the normal update entry below.
                        if (towar.StanowiOplateRecyklingowa || towar.OplataRecyklingowa != null)
                        {
                            if (!DostawcaManageraLicencji.ManagerLicencji.CzyPosiadaUprawnieniaDoWersji(settings.ConnectionString, NumerWersji.Id_Wersja_2_03))
                            {
                                var komunikat = DostawcaManageraLicencji.ManagerLicencji.BrakUprawnienDoWersjiKomunikat(settings.ConnectionString, NumerWersji.Id_Wersja_2_03, "pobierania kartotek typu 'Opłata dodatkowa'", true);
                                SyncRaport_Towar_NowyWpis(new SyncRaport_Towar_Wpis(raport.Id, towar.Id, towar.Symbol, towar.Nazwa, (SyncRaport_Towar_Wpis.TowarSyncEnum)1, (SyncStatusEnum)4, komunikat));
                                wynik.RodzajBledu = (Wynik.TypBledu)2;
                                wynik.Komunikat = "Kartoteki typu opłata nie zostały zapisane. Więcej informacji w szczegółach raportu.";
                                wynik.ZapytanieSQL = sql;
                                continue;
                            }
                        }
                        #endregion

                        #region raportowanie
                        if (raport != null)
                        {
                            towarWpis = new SyncRaport_Towar_Wpis(raport.Id, towar.Id, towar.Symbol, towar.Nazwa, (SyncRaport_Towar_Wpis.TowarSyncEnum)1, (SyncStatusEnum)2, null);
                            SyncRaport_Towar_NowyWpis(towarWpis);
                            raport.TowaryInfo = ("aktualizacja: " + aktualnyTowarInt.ToString() + " z " + liczbaTowarowInt.ToString());
                        }
                        #endregion

                        // Clearing drops the previous product's parameters from the shared
                        // command.
                        cmd.Parameters.Clear();

                        cmd.Parameters.AddWithValue("@id", towar.Id);

                        cmd.Parameters.AddWithValue("@symbol", towar.Symbol);
                        // The type value comes from F_zwrocTyp, whereas the insert path casts Typ
                        // to int.
                        cmd.Parameters.AddWithValue("@typ", towar.F_zwrocTyp());
                        cmd.Parameters.AddWithValue("@nazwa", towar.Nazwa);
                        cmd.Parameters.AddWithValue("@nazwaFiskalna", towar.NazwaFiskalna);
                        cmd.Parameters.AddWithValue("@opis", towar.Opis);
                        cmd.Parameters.AddWithValue("@jednmiary", towar.JednostkaMiary.Jednostka);
                        cmd.Parameters.AddWithValue("@kodkresk", towar.Kod);
                        cmd.Parameters.AddWithValue("@stanmagsyszewn", towar.StanMagazynowy);
                        cmd.Parameters.AddWithValue("@widoczny", towar.Dostepny);

                        if (towar.GrupaId.HasValue)
                            cmd.Parameters.AddWithValue("@grupaId", towar.GrupaId);
                        else
                            cmd.Parameters.Add("@grupaId", SqlDbType.Int).Value = DBNull.Value;

                        if (towar.OpakowaniePowiazaneId.HasValue)
                            cmd.Parameters.AddWithValue("@powiazany", towar.OpakowaniePowiazaneId);
                        else
                            cmd.Parameters.Add("@powiazany", SqlDbType.Int).Value = DBNull.Value;


                        // Parameters are matched by name, so adding them in a different order from
                        // the insert has no effect.
                        cmd.Parameters.AddWithValue("@pkwiu", towar.PKWiU);
                        cmd.Parameters.AddWithValue("@plu", towar.PLU);
                        cmd.Parameters.AddWithValue("@dowazenia", towar.DoWazenia);
                        cmd.Parameters.AddWithValue("@cenaotwarta", towar.CenaOtwarta);
                        cmd.Parameters.AddWithValue("@kto", raport.Zlecajacy.Id);
                        if (towar.VatId == -1)
                        {
                            cmd.Parameters.Add("@stawkavat", SqlDbType.Int).Value = DBNull.Value;
                        }
                        else
                        {
                            cmd.Parameters.AddWithValue("@stawkavat", towar.VatId);
                        }

                        cmd.Parameters.Add("@oplata", SqlDbType.Bit).Value = towar.StanowiOplateRecyklingowa;

                        if (towar.OplataRecyklingowa != null)
                            cmd.Parameters.Add("@powiazanaOplata", SqlDbType.Int).Value = towar.OplataRecyklingowa.Id;
                        else
                            cmd.Parameters.Add("@powiazanaOplata", SqlDbType.Int).Value = DBNull.Value;

                        bool podlegaVat = towar.StanowiOplateRecyklingowa ? towar.OplataPodlegajacaVat : true; //jesli nie stanowiony oplata bedzie null
                        cmd.Parameters.Add("@oplataPodlegaVat", SqlDbType.Bit).Value = podlegaVat;

                        #region Zdjęcie
                        // The photo or change-number handling is the same as on insert: a missing
                        // dictionary entry throws and fails only this product, a null NrZmiany
                        // becomes -1, and photos follow the definition flag.
                        if (listaTowarInfo != null)
                        {
                            if (listaTowarInfo[(int)towar.Id].NrZmiany != null)
                            {
                                cmd.Parameters.AddWithValue("@nrZmiany", listaTowarInfo[(int)towar.Id].NrZmiany);
                            }
                            else
                            {
                                cmd.Parameters.AddWithValue("@nrZmiany", -1);
                            }
                        }
                        else
                        {
                            if (towar.ZdjecieObj == null || !synDef.Towary.Zdjecia)
                            {
                                cmd.Parameters.Add("@zdjecie", SqlDbType.Image).Value = DBNull.Value;
                                cmd.Parameters.Add("@miniatura", SqlDbType.Image).Value = DBNull.Value;
                            }
                            else
                            {
                                cmd.Parameters.Add("@zdjecie", SqlDbType.Image).Value = (byte[])towar.ZdjecieObj;
                                byte[] miniatura = F_skalujMiniatureByte(towar.ZdjecieObj);
                                cmd.Parameters.Add("@miniatura", SqlDbType.Image).Value = miniatura == null ? (byte[])towar.ZdjecieObj : miniatura;
                            }
                        }
                        #endregion

                        // Each product runs as its own statement with no transaction, so products
                        // updated before a later failure stay updated.
                        cmd.ExecuteNonQuery();

                        #region Raportowanie
                        if (raport != null)
                        {
                            towarWpis.Status = (SyncStatusEnum)3;
                            SyncRaport_Towar_PoprawWpis(towarWpis);
                        }
                        #endregion
                    }
                    #region Obsługa wyjątków na poziomie towarów
                    catch (Exception ex)
                    {
                        // A failure here is only logged and reported; the product id is not
                        // collected anywhere.
                        log.Error("aktualizacja towarow - towar " + towar.Symbol, ex);
                        #region Raportowanie
                        if (raport != null)
                        {
                            towarWpis.Status = (SyncStatusEnum)4;
                            towarWpis.Blad = ex.Message;
                            SyncRaport_Towar_PoprawWpis(towarWpis);
                            wynik = F_ustawDaneBledu(ex, "aktualizacja towarów");
                        }
                        #endregion

                    }
                    #endregion

                }

                return;
            }
            #region Obsługa wyjątków
            catch (BrakZapytaniaException bzEx)
            {
                wynik = F_ustawDaneBledu(bzEx);
                return;
            }
            catch (SqlException sqlEx)
            {
                // Errors outside the loop end the call early, while products already updated stay
                // updated.
                wynik = F_ustawDaneBledu(sqlEx, sql);
                return;
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwaZap);
                return;
            }
            #endregion
            #region oczyszczenie
            finally
            {
                #region wyczysc raport z info
                // The progress text is reset and the connection closed whatever the outcome.
                raport.TowaryInfo = "";
                #endregion
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
            #endregion




        }

        public void F_zablokujTowary(List<Towar> listaTowarow, SyncRaport raport, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;

            SqlConnection conn = null;
            string sql = null;

            #region przypisz zapytanie
            string nazwaZap = "TowaryZablokuj";
            #endregion


            try
            {
                conn = new SqlConnection(settings.ConnectionString);
                conn.Open();
                sql = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZap).Tresc;
                SqlCommand cmd = new SqlCommand(sql, conn);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZap).TypZapytania;
                cmd.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                #region zmienne raportujace
                int aktualnyTowar = 0;
                int liczbaTowarow = listaTowarow.Count;
                #endregion

                foreach (Towar towar in listaTowarow)
                {
                    aktualnyTowar += 1;
                    #region Raportowanie
                    // The entry is built outside the try so that the catch can mark it as an
                    // error.
                    SyncRaport_Towar_Wpis towarWpis = new SyncRaport_Towar_Wpis(raport.Id, towar.Id, towar.Symbol, towar.Nazwa, SyncRaport_Towar_Wpis.TowarSyncEnum.Zablokowany, SyncStatusEnum.Wykonywane, null);
                    #endregion
                    try
                    {
                        #region raportowanie
                        SyncRaport_Towar_NowyWpis(towarWpis);
                        raport.TowaryInfo = ("blokowanie: " + aktualnyTowar.ToString() + " z " + liczbaTowarow.ToString());
                        #endregion

                        // Clearing keeps only this product's three parameters on the shared
                        // command.
                        cmd.Parameters.Clear();
                        cmd.Parameters.AddWithValue("@id", towar.Id);
                        cmd.Parameters.AddWithValue("@kto", raport.Zlecajacy.Id);
                        cmd.Parameters.AddWithValue("@widoczny", 0);

                        cmd.ExecuteNonQuery();

                        #region Raportowanie
                        towarWpis.Status = SyncStatusEnum.OK;
                        SyncRaport_Towar_PoprawWpis(towarWpis);
                        #endregion
                    }
                    #region Obsługa wyjątków na poziomie towarów
                    catch (Exception ex)
                    {
                        // The failure is logged, the entry marked as an error, and wynik
                        // overwritten; the loop continues with the next product.
                        log.Error("blokowanie towarow - towar " + towar.Symbol, ex);
                        #region Raportowanie
                        towarWpis.Status = SyncStatusEnum.Blad;
                        towarWpis.Blad = ex.Message;
                        SyncRaport_Towar_PoprawWpis(towarWpis);
                        wynik = F_ustawDaneBledu(ex, "blokowanie towarów");
                        #endregion

                    }
                    #endregion

                }


                return;
            }
            #region Obsługa wyjątków
            catch (BrakZapytaniaException bzEx)
            {
                wynik = F_ustawDaneBledu(bzEx);
                return;
            }
            catch (SqlException sqlEx)
            {
                // Errors outside the loop stop processing; products handled before that keep their
                // new state.
                wynik = F_ustawDaneBledu(sqlEx, sql);
                return;
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwaZap);
                return;
            }
            #endregion
            #region oczyszczenie
            finally
            {
                #region wyczysc raport z info
                // The progress text is reset and the connection closed whatever the outcome.
                raport.TowaryInfo = "";
                #endregion
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
            #endregion




        }

        public void F_zablokujTowary(List<int> listaTowarow, bool blokada, SyncRaport raport, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;

            SqlConnection conn = null;
            string sql = null;

            #region przypisz zapytanie
            string nazwaZap = "TowaryZablokuj";
            #endregion


            try
            {
                conn = new SqlConnection(settings.ConnectionString);
                conn.Open();
                sql = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZap).Tresc;
                SqlCommand cmd = new SqlCommand(sql, conn);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZap).TypZapytania;
                cmd.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                #region zmienne raportujace
                int aktualnyTowar = 0;
                int liczbaTowarow = listaTowarow.Count;
                #endregion

                foreach (int towarId in listaTowarow)
                {
                    aktualnyTowar += 1;
                    #region Raportowanie
                    SyncRaport_Towar_Wpis towarWpis = new SyncRaport_Towar_Wpis(raport.Id, towarId, "", "zmiana aktywności towaru o id " + towarId, SyncRaport_Towar_Wpis.TowarSyncEnum.Zablokowany, SyncStatusEnum.Wykonywane, null);
                    #endregion
                    try
                    {
                        #region raportowanie
                        SyncRaport_Towar_NowyWpis(towarWpis);
                        // Progress reads "blokowanie/odblokowanie: k z N" with k counted from 1.
                        raport.TowaryInfo = ("blokowanie/odblokowanie: " + aktualnyTowar.ToString() + " z " + liczbaTowarow.ToString());
                        #endregion

                        cmd.Parameters.Clear();
                        cmd.Parameters.AddWithValue("@id", towarId);
                        if (blokada)
                        {
                            cmd.Parameters.AddWithValue("@widoczny", 0);
                        }
                        else
                        {
                            cmd.Parameters.AddWithValue("@widoczny", 1);
                        }
                        cmd.Parameters.AddWithValue("@kto", raport.Zlecajacy.Id);

                        cmd.ExecuteNonQuery();

                        #region Raportowanie
                        towarWpis.Status = SyncStatusEnum.OK;
                        SyncRaport_Towar_PoprawWpis(towarWpis);
                        #endregion
                    }
                    #region Obsługa wyjątków na poziomie towarów
                    catch (Exception ex)
                    {
                        // The log names the id because no symbol is available for bare ids.
                        log.Error("blokowanie towarow - towar o id " + towarId.ToString(), ex);
                        #region Raportowanie
                        towarWpis.Status = SyncStatusEnum.Blad;
                        towarWpis.Blad = ex.Message;
                        SyncRaport_Towar_PoprawWpis(towarWpis);
                        wynik = F_ustawDaneBledu(ex, "blokowanie towarów");
                        #endregion

                    }
                    #endregion

                }


                return;
            }
            #region Obsługa wyjątków
            catch (BrakZapytaniaException bzEx)
            {
                wynik = F_ustawDaneBledu(bzEx);
                return;
            }
            catch (SqlException sqlEx)
            {
                wynik = F_ustawDaneBledu(sqlEx, sql);
                return;
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwaZap);
                return;
            }
            #endregion
            #region oczyszczenie
            finally
            {
                #region wyczysc raport z info
                // The progress text is reset and the connection closed whatever the outcome.
                raport.TowaryInfo = "";
                #endregion
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
            #endregion




        }

        /// <summary>
        /// Assigns feature lists to products. For each dictionary key (a product id), the list of
        /// feature ids is serialized to XML and sent with the id to "TwCechaWstaw". All calls share
        /// one transaction, so either every product's features are written or, on any error, the
        /// whole set is rolled back. No report is involved.
        /// </summary>
        public void F_przypiszCechyTowarom(Dictionary<int, List<int>> slownikTowarCecha, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            SqlConnection conn = null;
            string sql = null;

            #region przypisz zapytanie
            string nazwaZap = "TwCechaWstaw";
            #endregion
            // Declared outside the try so the catch blocks can roll back. It stays null when the
            // error happens before BeginTransaction, for example while opening the connection,
            // which is why the null checks are needed.
            SqlTransaction trans = null;
            try
            {

                conn = new SqlConnection(settings.ConnectionString);
                conn.Open();
                sql = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZap).Tresc;
                trans = conn.BeginTransaction();
                // The command has to be given the transaction, because SqlClient refuses to
                // execute a command without it on a connection that has a pending local
                // transaction.
                SqlCommand cmd = new SqlCommand(sql, conn, trans);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZap).TypZapytania;
                cmd.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                foreach (var towarIdCechaId in slownikTowarCecha)
                {
                    #region zapytanie cechy towarów

                    cmd.Parameters.Clear();
                    // The XML is built per product. Key 12 with features [3, 7] gives a TowarCecha
                    // root with two elem children carrying cecha="3" and cecha="7". An empty list
                    // gives an empty TowarCecha element.
                    StringBuilder sb = new StringBuilder();
                    XmlWriter writer = XmlWriter.Create(sb);
                    writer.WriteStartDocument();
                    writer.WriteStartElement("TowarCecha");

                    foreach (var cechaId in towarIdCechaId.Value)
                    {
                        writer.WriteStartElement("elem");
                        writer.WriteAttributeString("cecha", cechaId.ToString());
                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();
                    // The writer is flushed and closed before sb is read, so that all buffered
                    // output, including the closing tags, is in the builder.
                    writer.Flush();
                    writer.Close();

                    cmd.Parameters.AddWithValue("@towarId", towarIdCechaId.Key);
                    // The XML is sent as NVarChar with a declared size of 4000.
                    cmd.Parameters.Add("@XML", SqlDbType.NVarChar, 4000);
                    cmd.Parameters["@XML"].Value = sb.ToString();

                    cmd.ExecuteNonQuery();

                    #endregion
                }

                // Commits only after every product succeeded; an empty dictionary commits an empty
                // transaction.
                trans.Commit();

                return;
            }
            #region Obsługa wyjątków
            catch (BrakZapytaniaException bzEx)
            {
                // Any error undoes the feature writes for every product in this call, not only the
                // failing one.
                if (trans != null)
                    trans.Rollback();
                wynik = F_ustawDaneBledu(bzEx);
                return;
            }
            catch (SqlException sqlEx)
            {
                if (trans != null)
                    trans.Rollback();
                wynik = F_ustawDaneBledu(sqlEx, sql);
                return;
            }
            catch (Exception ex)
            {
                if (trans != null)
                    trans.Rollback();
                wynik = F_ustawDaneBledu(ex, nazwaZap);
                return;
            }
            #endregion
            #region oczyszczenie
            finally
            {
                // The connection is closed whatever the outcome; the transaction has been
                // committed or rolled back before this point.
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
            #endregion
        }
    }
}
