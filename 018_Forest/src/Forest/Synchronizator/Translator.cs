/*
 * Turns the rows of SqlDataReader query results into domain objects from Forest.Obiekty, such as
 * currencies, payment forms, stock levels, units, VAT rates, warehouses, price levels, users,
 * products, contractors, document lines, warehouse documents and promotions. Each public method
 * takes a reader, walks it with Read, maps named columns, and sometimes fixed ordinals, onto
 * properties. It returns a dictionary keyed by an id or a lowercased symbol, a list, or a single
 * object. Most of these methods close and dispose the reader before returning. The flag readers,
 * the single-string reader and the promotion methods leave it open. The promotion methods run as a
 * chain: a loader builds the Promocja list, then follow-up methods take that list by ref and
 * attach products, contractors, groups and price-list names read from further readers.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Forest.Common.XML;
using Forest.Obiekty;
using System.Drawing;
using System.IO;

namespace Forest.Synchronizator
{
    /// <summary>
    /// Holds no instance state, so one instance can serve any number of calls. Each method consumes
    /// only the reader it is handed.
    /// </summary>
    public class Translator
    {
        /// <summary>
        /// The logger is named after the declaring type, which is found by reflection when the type
        /// initialises. It is the only state shared by the methods, and the error paths log through
        /// it before rethrowing.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public Translator()
        {
        }

        #region Funkcje prywatne

        /// <summary>
        /// Konwert bajtów na obraz
        /// </summary>
        /// <param name="obiekt"></param>
        /// <returns></returns>
        private Bitmap F_konwertujNaObraz(Object obiekt)
        {
            // Only byte[] input is converted; anything else, DBNull included, gives null. The
            // stream stays open for the Bitmap's lifetime, as GDI+ requires; it is closed only
            // when decoding fails.
            if (obiekt.GetType() == typeof(byte[]))
            {
                // Declared outside the try so the catch can still reach it and close it when the
                // bytes cannot be decoded.
                MemoryStream strumien = null;
                try
                {
                    strumien = new MemoryStream((byte[])obiekt);
                    // Bitmap.FromStream is the inherited Image.FromStream, so its result is cast.
                    // An image that is not a Bitmap, such as a metafile, throws
                    // InvalidCastException, which ends in the catch and returns null.
                    return (Bitmap)Bitmap.FromStream(strumien);
                }
                catch (Exception ex)
                {
                    log.Error("konwertuj na obraz ", ex);
                    if (strumien != null)
                        strumien.Close();
                    return null;
                }
            }
            else
                return null;
        }

        /// <summary>
        /// Unlike F_konwertujNaObraz, which calls GetType on its argument and so throws
        /// NullReferenceException for a null argument, the is test here returns null for a null
        /// argument.
        /// </summary>
        private Image F_konwertujNaObrazImg(Object obiekt)
        {
            if (obiekt is byte[])
            {
                try
                {
                    // The stream wraps the caller's array instead of copying it, so changing that
                    // array later changes the bytes the image may still read.
                    MemoryStream USTREAM = new MemoryStream((byte[])obiekt, true);
                    USTREAM.Seek(0, System.IO.SeekOrigin.Begin);

                    Image returnImage;

                    // The stream stays open, as GDI+ needs it for the image's lifetime. A non-byte[]
                    // input or a decode failure gives null.
                    returnImage = Image.FromStream(USTREAM);

                    return returnImage;
                }
                catch (Exception ex)
                {
                    log.Error("konwertuj na obraz ", ex);
                    return null;
                }
            }
            else
                return null;
        }


        /// <summary>
        /// Tłumaczy dane dotyczące walut
        /// </summary>
        /// <param name="dane">Wynik zapytania SQL</param>
        /// <returns></returns>
        public Dictionary<string, Forest.Obiekty.Waluta> F_przetlumaczWaluty(SqlDataReader dane)
        {
            Dictionary<string, Forest.Obiekty.Waluta> WynikDict = new Dictionary<string, Forest.Obiekty.Waluta>();
            // The loaders below share one pattern: one new object per row, columns mapped inside a
            // try, and the result added to a collection that is returned after the reader is
            // closed.
            while (dane.Read())
            {
                Forest.Obiekty.Waluta Wynik = new Forest.Obiekty.Waluta();
                try
                {
                    Wynik.Symbol = dane["Symbol"].ToString();
                    Wynik.Nazwa = dane["Nazwa"].ToString();
                    // Keys are the lowercased Symbol, so lookups must lowercase too. Two symbols
                    // that differ only in case collide, Add throws ArgumentException, and the
                    // catch turns that into a failed load. ToLower uses the current culture.
                    WynikDict.Add(Wynik.Symbol.ToLower(), Wynik);
                }
                catch (Exception ex)
                {
                    // On any failure the reader is closed and disposed before logging, so the
                    // caller gets the exception with the reader already released.
                    dane.Close();
                    dane.Dispose();
                    log.Error("tlumaczenie walut " + dane["Symbol"].ToString(), ex);
                    throw ex;
                }
            }
            dane.Close();
            dane.Dispose();
            return WynikDict;
        }

        /// <summary>
        /// Tłumaczy dane dotyczące form płatności
        /// </summary>
        /// <param name="dane">Wynik zapytania SQL</param>
        /// <returns></returns>
        public Dictionary<Int32, Forest.Obiekty.FormaPlatnosciZewn> F_przetlumaczFormyPlatnosci(SqlDataReader dane)
        {
            Dictionary<Int32, Forest.Obiekty.FormaPlatnosciZewn> WynikDict = new Dictionary<Int32, Forest.Obiekty.FormaPlatnosciZewn>();
            while (dane.Read())
            {
                Forest.Obiekty.FormaPlatnosciZewn Wynik = new Forest.Obiekty.FormaPlatnosciZewn();
                try
                {
                    // The (Int32) casts unbox the column object, so Id, Termin and Typ must arrive
                    // as SQL int. A bigint, a smallint or a NULL throws InvalidCastException and
                    // fails the whole load.
                    Wynik.Id = (Int32)dane["Id"];
                    Wynik.Nazwa = dane["Nazwa"].ToString();
                    Wynik.Termin = (Int32)dane["Termin"];
                    Int32 typ = (Int32)dane["Typ"];
                    // Only 0, 1 and 3 are mapped. Any other value, 2 included, falls through the
                    // switch and leaves Typ as FormaPlatnosciZewn's constructor set it.
                    switch (typ)
                    {
                        case 0: Wynik.Typ = FormaPlatnosci.FormaPlatnosciTypEnum.PL_PRZELEW; break;
                        case 1: Wynik.Typ = FormaPlatnosci.FormaPlatnosciTypEnum.PL_GOTOWKA; break;
                        case 3: Wynik.Typ = FormaPlatnosci.FormaPlatnosciTypEnum.PL_KARTA; break;
                    }
                    Object instytucja = dane["Instytucja"];
                    // A NULL institution becomes a Podmiot with id -1 instead of null, so
                    // Instytucja can always be dereferenced. Code that reads it must test for -1.
                    if (instytucja != DBNull.Value)
                        Wynik.Instytucja = new Forest.Obiekty.Podmiot((Int32)instytucja, String.Empty);
                    else
                        Wynik.Instytucja = new Forest.Obiekty.Podmiot(-1, String.Empty);
                    // Keyed by Id. A repeated Id makes Add throw ArgumentException, which the
                    // catch treats as fatal.
                    WynikDict.Add(Wynik.Id, Wynik);
                }
                catch (Exception ex)
                {
                    dane.Close();
                    dane.Dispose();
                    log.Error("tlumaczenie form płatności " + dane["Nazwa"].ToString(), ex);
                    throw ex;
                }
            }
            dane.Close();
            dane.Dispose();
            return WynikDict;
        }

        /// <summary>
        /// Tłumaczen dane dotyczące stanów magazynowych
        /// </summary>
        /// <param name="dane">Wynik zapytania SQL</param>
        /// <returns></returns>
        public List<Tuple<Int32, Int32, decimal>> F_przetlumaczStanyMagazynoweZewnGT(SqlDataReader dane)
        {
            List<Tuple<Int32, Int32, decimal>> Wynik = new List<Tuple<Int32, Int32, decimal>>();
            while (dane.Read())
            {
                try
                {
                    // Each tuple is (st_TowId, st_MagId, st_Stan) in reader order, with duplicates
                    // kept. The unboxing casts need exactly int, int and decimal, and a NULL stock
                    // value throws InvalidCastException.
                    Tuple<Int32, Int32, decimal> stMag = new Tuple<Int32, Int32, decimal>((Int32)dane["st_TowId"],(Int32)dane["st_MagId"],(decimal)dane["st_Stan"]);
                    Wynik.Add(stMag);
                }
                catch (Exception ex)
                {
                    dane.Close();
                    dane.Dispose();
                    log.Error("tlumaczenie tabeli stanów : ", ex);
                    throw ex;
                }
            }
            dane.Close();
            dane.Dispose();
            return Wynik;
        }

        /// <summary>
        /// Tłumaczen dane dotyczące stanów magazynowych
        /// </summary>
        /// <param name="dane">Wynik zapytania SQL</param>
        /// <returns></returns>
        public List<Tuple<Int32, Int32, decimal>> F_przetlumaczStanyMagazynoweZewn(SqlDataReader dane)
        {
            List<Tuple<Int32, Int32, decimal>> Wynik = new List<Tuple<Int32, Int32, decimal>>();
            while (dane.Read())
            {
                try
                {
                    // The tuple has the same shape as in F_przetlumaczStanyMagazynoweZewnGT,
                    // filled from twr_Id, mag_Id and twr_StanMagazynowyZewn, so callers can handle
                    // both results the same way.
                    Tuple<Int32, Int32, decimal> stMag = new Tuple<Int32, Int32, decimal>((Int32)dane["twr_Id"], (Int32)dane["mag_Id"], (decimal)dane["twr_StanMagazynowyZewn"]);
                    Wynik.Add(stMag);
                }
                catch (Exception ex)
                {
                    dane.Close();
                    dane.Dispose();
                    log.Error("tlumaczenie tabeli stanów : ", ex);
                    throw ex;
                }
            }
            dane.Close();
            dane.Dispose();
            return Wynik;
        }

        /// <summary>
        /// Tłumaczen dane dotyczące kursów walut
        /// </summary>
        /// <param name="dane">Wynik zapytania SQL</param>
        /// <returns></returns>
        public Dictionary<string, Forest.Obiekty.Waluta> F_przetlumaczKursy(SqlDataReader dane)
        {
            Dictionary<string, Forest.Obiekty.Waluta> WynikDict = new Dictionary<string, Forest.Obiekty.Waluta>();
            while (dane.Read())
            {
                Forest.Obiekty.Waluta Wynik = new Forest.Obiekty.Waluta();
                Wynik.Symbol = dane["Symbol"].ToString();
                // Kurs and Data are printed with ToString and parsed back with decimal.Parse and
                // DateTime.Parse. Both use the current culture, so the round trip holds while that
                // culture does not change. A NULL prints as an empty string and throws
                // FormatException.
                Wynik.Kurs = decimal.Parse(dane["Kurs"].ToString());
                Wynik.DataKursu = DateTime.Parse(dane["Data"].ToString());
                // Keys keep the case of Symbol, unlike F_przetlumaczWaluty, so lookups in this
                // dictionary are case-sensitive. This method has no catch, so a parse error or a
                // repeated symbol propagates straight to the caller.
                WynikDict.Add(Wynik.Symbol, Wynik);
            }
            dane.Close();
            dane.Dispose();
            return WynikDict;
        }

        /// <summary>
        /// Tłumaczy dane dotyczące jednostek miary
        /// </summary>
        /// <param name="dane">Wynik zapytania SQL</param>
        /// <returns></returns>
        public Dictionary<string, JednostkaMiary> F_przetlumaczJednMiary(SqlDataReader dane)
        {
            Dictionary<string, JednostkaMiary> WynikDict = new Dictionary<string, JednostkaMiary>();
            while (dane.Read())
            {
                JednostkaMiary Wynik = new JednostkaMiary();
                try
                {
                    Wynik.Jednostka = dane["Symbol"].ToString();
                    Wynik.Nazwa = dane["Nazwa"].ToString();
                    // Kwantyfikacja is parsed from its text form. A NULL gives an empty string,
                    // int.Parse throws FormatException, and the load fails.
                    Wynik.PoziomKwantyfikacji = int.Parse(dane["Kwantyfikacja"].ToString());
                    // Keyed by the lowercased unit symbol, as in F_przetlumaczWaluty, so "KG" and
                    // "kg" collide.
                    WynikDict.Add(Wynik.Jednostka.ToLower(), Wynik);
                }
                catch (Exception ex)
                {
                    dane.Close();
                    dane.Dispose();
                    log.Error("tlumaczenie jednostek " + dane["Symbol"].ToString(), ex);
                    throw ex;
                }
            }
            dane.Close();
            dane.Dispose();
            return WynikDict;
        }

        /// <summary>
        /// Tłumaczy dane dotyczące stawek VAT
        /// </summary>
        /// <param name="dane">Wynik zapytania SQL</param>
        /// <returns></returns>
        public Dictionary<int, StawkaVat> F_przetlumaczStawkiVat(SqlDataReader dane)
        {
            Dictionary<int, StawkaVat> WynikDict = new Dictionary<int, StawkaVat>();
            while (dane.Read())
            {
                StawkaVat Wynik = new StawkaVat();
                try
                {
                    Wynik.Id = int.Parse(dane["Id"].ToString());
                    Wynik.Nazwa = dane["Nazwa"].ToString();
                    // Id 5 gets a null Procent whatever the column holds. Every other id needs a
                    // parseable Procent or the load fails. Example: Id 5 with Procent 0 still
                    // yields null, and Id 1 with 23 yields 23.
                    Wynik.Procent = (Wynik.Id != 5) ? decimal.Parse(dane["Procent"].ToString()) : new decimal?();
                    Wynik.Symbol = dane["Symbol"].ToString();
                    // Priorytet must be present and numeric. NULL text cannot be parsed by
                    // int.Parse.
                    Wynik.Priorytet = int.Parse(dane["Priorytet"].ToString());
                    WynikDict.Add(Wynik.Id, Wynik);
                }
                catch (Exception ex)
                {
                    dane.Close();
                    dane.Dispose();
                    log.Error("tlumaczenie stawek vat " + dane["Nazwa"].ToString(), ex);
                    throw ex;
                }
            }
            dane.Close();
            dane.Dispose();
            return WynikDict;
        }

        /// <summary>
        /// Tłumaczy dane dotyczące grup towarów
        /// </summary>
        /// <param name="dane">Wynik zapytania SQL</param>
        /// <returns></returns>
        public Dictionary<int, GrupaTowaru> F_przetlumaczGrupyTw(SqlDataReader dane)
        {
            Dictionary<int, GrupaTowaru> WynikDict = new Dictionary<int, GrupaTowaru>();
            while (dane.Read())
            {
                GrupaTowaru Wynik = new GrupaTowaru();
                try
                {
                    Wynik.Id = int.Parse(dane["Id"].ToString());
                    Wynik.Nazwa = dane["Nazwa"].ToString();
                    // The picture is kept as the raw byte[] object and is not decoded here. A NULL
                    // column is DBNull, not byte[], so it becomes null.
                    if (dane["Zdjecie"].GetType() == typeof(byte[]))
                        Wynik.ZdjecieObj = dane["Zdjecie"];
                    else
                        Wynik.ZdjecieObj = null;
                    Wynik.Priorytet = int.Parse(dane["Priorytet"].ToString());
                    // Keyed by Id. The catch treats a duplicate, like any other error, as fatal.
                    WynikDict.Add(Wynik.Id, Wynik);
                }
                catch (Exception ex)
                {
                    dane.Close();
                    dane.Dispose();
                    log.Error("tlumaczenie grup tw " + dane["Nazwa"].ToString(), ex);
                    throw ex;
                }
            }
            dane.Close();
            dane.Dispose();
            return WynikDict;
        }

        /// <summary>
        /// Tłumaczy dane dotyczące grup kontrahentów
        /// </summary>
        /// <param name="dane">Wynik zapytania SQL</param>
        /// <returns></returns>
        public Dictionary<int, GrupaKontrahenta> F_przetlumaczGrupyKh(SqlDataReader dane)
        {
            Dictionary<int, GrupaKontrahenta> WynikDict = new Dictionary<int, GrupaKontrahenta>();
            while (dane.Read())
            {
                GrupaKontrahenta Wynik = new GrupaKontrahenta();
                try
                {
                    Wynik.Id = int.Parse(dane["Id"].ToString());
                    Wynik.Nazwa = dane["Nazwa"].ToString();
                    // The same id-keyed pattern as the other lookup loaders: Id must parse as an
                    // integer, and a repeated Id makes Add throw, which fails the whole load.
                    WynikDict.Add(Wynik.Id, Wynik);
                }
                catch (Exception ex)
                {
                    dane.Close();
                    dane.Dispose();
                    log.Error("tlumaczenie grup kh " + dane["Nazwa"].ToString(), ex);
                    throw ex;
                }
            }
            dane.Close();
            dane.Dispose();
            return WynikDict;
        }

        /// <summary>
        /// Tłumaczy dane dotyczące cech towarów
        /// </summary>
        /// <param name="dane">Wynik zapytania SQL</param>
        /// <returns></returns>
        public Dictionary<int, CechaTowaru> F_przetlumaczCechyTw(SqlDataReader dane)
        {
            Dictionary<int, CechaTowaru> WynikDict = new Dictionary<int, CechaTowaru>();
            while (dane.Read())
            {
                CechaTowaru Wynik = new CechaTowaru();
                try
                {
                    Wynik.Id = int.Parse(dane["Id"].ToString());
                    Wynik.Nazwa = dane["Nazwa"].ToString();
                    // Only Id and Nazwa are mapped. A non-numeric or NULL Id makes int.Parse throw
                    // FormatException.
                    WynikDict.Add(Wynik.Id, Wynik);
                }
                catch (Exception ex)
                {
                    dane.Close();
                    dane.Dispose();
                    log.Error("tlumaczenie cech tw " + dane["Nazwa"].ToString(), ex);
                    throw ex;
                }
            }
            dane.Close();
            dane.Dispose();
            return WynikDict;
        }

        /// <summary>
        /// Tłumaczy dane dotyczące cech kontrahentow
        /// </summary>
        /// <param name="dane">Wynik zapytania SQL</param>
        /// <returns></returns>
        public Dictionary<int, CechaKontrahenta> F_przetlumaczCechyKh(SqlDataReader dane)
        {
            Dictionary<int, CechaKontrahenta> WynikDict = new Dictionary<int, CechaKontrahenta>();
            while (dane.Read())
            {
                CechaKontrahenta Wynik = new CechaKontrahenta();
                try
                {
                    Wynik.Id = int.Parse(dane["Id"].ToString());
                    Wynik.Nazwa = dane["Nazwa"].ToString();
                    // The same shape as F_przetlumaczCechyTw, for contractor features. A duplicate
                    // Id fails the load instead of being skipped.
                    WynikDict.Add(Wynik.Id, Wynik);
                }
                catch (Exception ex)
                {
                    dane.Close();
                    dane.Dispose();
                    log.Error("tlumaczenie cech kh " + dane["Nazwa"].ToString(), ex);
                    throw ex;
                }
            }
            dane.Close();
            dane.Dispose();
            return WynikDict;
        }

        /// <summary>
        /// Tłumaczy dane dotyczące kategorii dokumentów
        /// </summary>
        /// <param name="dane">Wynik zapytania SQL</param>
        /// <returns></returns>
        public Dictionary<int, KategoriaDokumentu> F_przetlumaczKategorie(SqlDataReader dane)
        {
            Dictionary<int, KategoriaDokumentu> WynikDict = new Dictionary<int, KategoriaDokumentu>();
            while (dane.Read())
            {
                KategoriaDokumentu Wynik = new KategoriaDokumentu();
                try
                {
                    Wynik.Id = int.Parse(dane["Id"].ToString());
                    Wynik.Nazwa = dane["Nazwa"].ToString();
                    // Keyed by the numeric Id. Any failure closes the reader and is rethrown after
                    // logging.
                    WynikDict.Add(Wynik.Id, Wynik);
                }
                catch (Exception ex)
                {
                    dane.Close();
                    dane.Dispose();
                    log.Error("tlumaczenie kategorii " + dane["Nazwa"].ToString(), ex);
                    throw ex;
                }
            }
            dane.Close();
            dane.Dispose();
            return WynikDict;
        }

        /// <summary>
        /// Tłumaczy dane dotyczące magazynów
        /// </summary>
        /// <param name="dane">Wynik zapytania SQL</param>
        /// <returns></returns>
        public Dictionary<int, Magazyn> F_przetlumaczMagazyny(SqlDataReader dane)
        {
            Dictionary<int, Magazyn> WynikDict = new Dictionary<int, Magazyn>();
            while (dane.Read())
            {
                Magazyn Wynik = new Magazyn();
                try
                {
                    Wynik.Id = int.Parse(dane["Id"].ToString());
                    Wynik.Nazwa = dane["Nazwa"].ToString();
                    Wynik.Symbol = dane["Symbol"].ToString();
                    Wynik.Opis = dane["Opis"].ToString();
                    // bool.Parse accepts the "True"/"False" text that a bit value prints as. NULL
                    // prints as an empty string and throws FormatException, so czyPOS and
                    // czyGlowny must be non-NULL.
                    Wynik.CzyPosowy = bool.Parse(dane["czyPOS"].ToString());
                    Wynik.Glowny = bool.Parse(dane["czyGlowny"].ToString());
                    Wynik.Adres = new Adres();
                    // Every NULL address column is mapped to an empty string, so the Adres text
                    // fields built here are never null.
                    Wynik.Adres.Ulica = (dane["Ulica"] == DBNull.Value) ? String.Empty : dane["Ulica"].ToString();
                    Wynik.Adres.NrDomu = (dane["NrDomu"] == DBNull.Value) ? String.Empty : dane["NrDomu"].ToString();
                    Wynik.Adres.NrLokalu = (dane["NrLokalu"] == DBNull.Value) ? String.Empty : dane["NrLokalu"].ToString();
                    Wynik.Adres.Kod = (dane["Kod"] == DBNull.Value) ? String.Empty : dane["Kod"].ToString();
                    Wynik.Adres.Miejscowosc = (dane["Miejscowosc"] == DBNull.Value) ? String.Empty : dane["Miejscowosc"].ToString();
                    // adrId stays null when the column is NULL. Otherwise the cast unboxes, so the
                    // column must be int.
                    Wynik.AdresId = (dane["adrId"] != DBNull.Value) ? (int?)dane["adrId"] : null;
                    WynikDict.Add(Wynik.Id, Wynik);
                }
                catch (Exception ex)
                {
                    dane.Close();
                    dane.Dispose();
                    log.Error("tlumaczenie magazynow " + dane["Nazwa"].ToString(), ex);
                    throw ex;
                }
            }
            dane.Close();
            dane.Dispose();
            return WynikDict;
        }

        /// <summary>
        /// Tłumaczy dane dotyczące poziomów cen z GT
        /// </summary>
        /// <param name="dane">Wynik zapytania SQL</param>
        /// <returns></returns>
        public Dictionary<string, PoziomCen> F_przetlumaczPoziomyCenzGT(SqlDataReader dane)
        {
            Dictionary<string, PoziomCen> Wynik = new Dictionary<string, PoziomCen>();
            PoziomCen pc = new PoziomCen();
            // Only the first row is used. It carries ten name columns, Cennik1 to Cennik10, with
            // matching Waluta1 to Waluta10, and the row is spread into ten PoziomCen entries. The
            // result of Read is not checked, so with no rows the first column access throws
            // InvalidOperationException.
            dane.Read();
            pc.NazwaCennika = dane["Cennik1"].ToString();
            // A level with an empty name gets an empty currency without its Waluta column being
            // read. Example: Cennik3 = "" gives Waluta "" even if Waluta3 holds "EUR".
            if (pc.NazwaCennika.Length == 0)
                pc.Waluta = "";
            else
                pc.Waluta = dane["Waluta1"].ToString();
            pc.NazwaGT = "Cennik1";
            // The key is the lowercased form of NazwaGT, the same form that
            // F_przetlumaczPoziomyCen builds, so results from both methods can be matched key for
            // key.
            Wynik.Add("cennik1", pc);
            pc = new PoziomCen();
            pc.NazwaCennika = dane["Cennik2"].ToString();
            if (pc.NazwaCennika.Length == 0)
                pc.Waluta = "";
            else
                pc.Waluta = dane["Waluta2"].ToString();
            pc.NazwaGT = "Cennik2";
            Wynik.Add("cennik2", pc);
            pc = new PoziomCen();
            pc.NazwaCennika = dane["Cennik3"].ToString();
            if (pc.NazwaCennika.Length == 0)
                pc.Waluta = "";
            else
                pc.Waluta = dane["Waluta3"].ToString();
            pc.NazwaGT = "Cennik3";
            Wynik.Add("cennik3", pc);
            pc = new PoziomCen();
            pc.NazwaCennika = dane["Cennik4"].ToString();
            if (pc.NazwaCennika.Length == 0)
                pc.Waluta = "";
            else
                pc.Waluta = dane["Waluta4"].ToString();
            pc.NazwaGT = "Cennik4";
            Wynik.Add("cennik4", pc);
            pc = new PoziomCen();
            pc.NazwaCennika = dane["Cennik5"].ToString();
            if (pc.NazwaCennika.Length == 0)
                pc.Waluta = "";
            else
                pc.Waluta = dane["Waluta5"].ToString();
            pc.NazwaGT = "Cennik5";
            Wynik.Add("cennik5", pc);
            pc = new PoziomCen();
            pc.NazwaCennika = dane["Cennik6"].ToString();
            if (pc.NazwaCennika.Length == 0)
                pc.Waluta = "";
            else
                pc.Waluta = dane["Waluta6"].ToString();
            pc.NazwaGT = "Cennik6";
            Wynik.Add("cennik6", pc);
            pc = new PoziomCen();
            pc.NazwaCennika = dane["Cennik7"].ToString();
            if (pc.NazwaCennika.Length == 0)
                pc.Waluta = "";
            else
                pc.Waluta = dane["Waluta7"].ToString();
            pc.NazwaGT = "Cennik7";
            Wynik.Add("cennik7", pc);
            pc = new PoziomCen();
            pc.NazwaCennika = dane["Cennik8"].ToString();
            if (pc.NazwaCennika.Length == 0)
                pc.Waluta = "";
            else
                pc.Waluta = dane["Waluta8"].ToString();
            pc.NazwaGT = "Cennik8";
            Wynik.Add("cennik8", pc);
            pc = new PoziomCen();
            pc.NazwaCennika = dane["Cennik9"].ToString();
            if (pc.NazwaCennika.Length == 0)
                pc.Waluta = "";
            else
                pc.Waluta = dane["Waluta9"].ToString();
            pc.NazwaGT = "Cennik9";
            Wynik.Add("cennik9", pc);
            pc = new PoziomCen();
            pc.NazwaCennika = dane["Cennik10"].ToString();
            if (pc.NazwaCennika.Length == 0)
                pc.Waluta = "";
            else
                pc.Waluta = dane["Waluta10"].ToString();
            pc.NazwaGT = "Cennik10";
            Wynik.Add("cennik10", pc);
            // The reader is closed only after all ten entries are built. An exception from a
            // missing column propagates without the close.
            dane.Close();
            dane.Dispose();
            return Wynik;
        }

        /// <summary>
        /// Tłumaczy dane dotyczące poziomów cen
        /// </summary>
        /// <param name="dane">Wynik zapytania SQL</param>
        /// <returns></returns>
        public Dictionary<string, PoziomCen> F_przetlumaczPoziomyCen(SqlDataReader dane)
        {
            Dictionary<string, PoziomCen> Wynik = new Dictionary<string, PoziomCen>();
            while (dane.Read())
            {
                PoziomCen cen = new PoziomCen();
                try
                {
                    cen.NazwaGT = dane["PoleGT"].ToString();
                    cen.NazwaCennika = dane["Nazwa"].ToString();
                    cen.Waluta = dane["Waluta"].ToString();
                    // The key is PoleGT lowercased. Example: "Cennik2" becomes "cennik2", matching
                    // the literal keys of F_przetlumaczPoziomyCenzGT.
                    Wynik.Add(cen.NazwaGT.ToLower(), cen);
                }
                catch (Exception ex)
                {
                    dane.Close();
                    dane.Dispose();
                    log.Error("tlumaczenie poziomow cen " + dane["Nazwa"].ToString(), ex);
                    throw ex;
                }
            }
            dane.Close();
            dane.Dispose();
            return Wynik;
        }

        /// <summary>
        /// Tłumaczy dane dotyczące użytkowników
        /// </summary>
        /// <param name="dane">Wynik zapytania SQL</param>
        /// <param name="typ">identyfikuje logowanie do FST (0) lub serwera (1) </param>
        /// <returns></returns>
        public Dictionary<int, Uzytkownik> F_przetlumaczUzytkownikow(SqlDataReader dane, int typ)
        {
            Dictionary<int, Uzytkownik> Wynik = new Dictionary<int, Uzytkownik>();
            while (dane.Read())
            {
                Uzytkownik uzyt = new Uzytkownik();
                try
                {
                    uzyt.Id = int.Parse(dane["Id"].ToString());
                    uzyt.Identyfikator = dane["Identyfikator"].ToString();
                    uzyt.Nazwisko = dane["Nazwisko"].ToString();
                    uzyt.Imie = dane["Imie"].ToString();
                    // status must print as "True" or "False". NULL fails bool.Parse and, through
                    // the catch, the whole load.
                    uzyt.Status = bool.Parse(dane["status"].ToString());
                    uzyt.Login = dane["Login"].ToString();
                    // HasloZewnetrzne always keeps the raw Haslo column, whatever typ is. Only
                    // Haslo is chosen by typ below.
                    uzyt.HasloZewnetrzne = dane["Haslo"].ToString();
                    
                    // A typ of 0 takes HasloFST as stored. Any other typ, not only 1, takes the
                    // Haslo column, passes it through Sfera.Tools.decryptRC4, and stores the
                    // result of Szyfrator.F_zwrocSkrotMD5 on that output.
                    if (typ == 0)
                    {
                        uzyt.Haslo = dane["HasloFST"].ToString();
                    }
                    else
                    {
                        string haslo = dane["Haslo"].ToString();
                        haslo = Sfera.Tools.decryptRC4(haslo);
                        haslo = Szyfrator.F_zwrocSkrotMD5(haslo);
                        uzyt.Haslo = haslo;
                    }

                    // When IdKasy is NULL, DomyslnaKasa is left as the constructor set it.
                    // Otherwise a Kasa carrying only IdKasy is attached, and the unboxing cast
                    // needs an int column.
                    Object kasaID = dane["IdKasy"];
                    if (kasaID != DBNull.Value)
                    {
                        uzyt.DomyslnaKasa = new Kasa();
                        uzyt.DomyslnaKasa.IdKasy = (Int32)kasaID;
                    }

                    Wynik.Add(uzyt.Id, uzyt);
                }
                catch (Exception ex)
                {
                    // The identifier is read in its own try, before the reader is closed, so a
                    // failed read cannot hide the original exception. The log then gets an empty
                    // name instead.
                    String ident = "";
                    try
                    {
                        ident = dane["Identyfikator"].ToString();
                    }
                    catch (Exception)
                    {
                        ident = "";
                    }
                    dane.Close();
                    dane.Dispose();
                    log.Error("tlumaczenie uzytkownikow " + ident, ex);
                    throw ex;
                }
            }
            dane.Close();
            dane.Dispose();
            return Wynik;
        }

        /// <summary>
        /// Tłumaczy dane dotyczące cech towarów
        /// </summary>
        /// <param name="dane">Wynik zapytania SQL</param>
        /// <returns></returns>
        public Dictionary<int, List<int>> F_przetlumaczTowarCecha(SqlDataReader dane)
        {
            List<int> lista;
            Int32? cechaId;
            Int32 towarId;
            Dictionary<Int32, List<Int32>> Wynik = new Dictionary<Int32, List<Int32>>();
            while (dane.Read())
            {
                // Rows are grouped by towarId. A row with a NULL cechaId still creates the
                // product's entry with an empty list, so every product in the result appears even
                // without features. Example: rows (7, NULL), (8, 3), (8, 5) give {7: [], 8: [3,
                // 5]}.
                towarId = int.Parse(dane["towarId"].ToString());
                var cechaIdObj = dane["cechaId"];
                if (cechaIdObj != null && cechaIdObj != DBNull.Value)
                    cechaId = int.Parse(dane["cechaId"].ToString());
                else
                    cechaId = null;
                // A repeated pair of product and feature is added again, because the lists are not
                // de-duplicated.
                if (Wynik.ContainsKey(towarId))
                {
                    if (cechaId.HasValue)
                        Wynik[towarId].Add(cechaId.Value);
                }
                else
                {
                    lista = new List<int>();
                    if (cechaId.HasValue)
                        lista.Add(cechaId.Value);
                    Wynik.Add(towarId, lista);
                }
            }
            dane.Close();
            dane.Dispose();
            return Wynik;
        }

        /// <summary>
        /// Tłumaczy dane dotyczące stanów magazynow
        /// </summary>
        /// <param name="dane">Wynik zapytania SQL</param>
        /// <returns></returns>
        public Dictionary<int, decimal> F_przetlumaczStanyMagazynowe(SqlDataReader dane)
        {
            Dictionary<int, decimal> Wynik = new Dictionary<int, decimal>();
            while (dane.Read())
            {
                Int32 towar;
                decimal stan;
                Object towarObj = dane["towar"];
                // Rows with a NULL towar are skipped silently. A NULL stan for a real product
                // throws an Exception carrying that product's Symbol. A repeated towar makes Add
                // throw ArgumentException, and this method has no catch.
                if (towarObj != null && towarObj != DBNull.Value)
                {
                    towar = int.Parse(towarObj.ToString());
                    Object stanObj = dane["stan"];
                    if (stanObj != null && stanObj != DBNull.Value)
                    {
                        stan = decimal.Parse(stanObj.ToString());
                    }
                    else
                    {
                        String towSym = dane["Symbol"].ToString();
                        throw new Exception(String.Format("Błąd pobierania stanu magazynowego dla towaru o symbolu: {0}. Błąd w bazie danych systemu zewnętrznego.", towSym));
                    }
                    Wynik.Add(towar, stan);
                }
            }
            dane.Close();
            dane.Dispose();
            return Wynik;
        }

        /// <summary>
        /// Tłumaczy dane dotyczące adresu
        /// </summary>
        /// <param name="dane">Wynik zapytania SQL</param>
        /// <returns></returns>
        public Adres F_przetlumaczAdres(SqlDataReader dane)
        {
            Adres Wynik = new Adres();
            // Only the first row is read. With no row the result is set to null here, and the
            // final test returns null.
            if (dane.Read())
            {
                Wynik.Telefon = dane["telefon"].ToString();
                Wynik.Faks = dane["faks"].ToString();
                Wynik.Ulica = dane["ulica"].ToString();
                Wynik.NrDomu = dane["nrDomu"].ToString();
                Wynik.NrLokalu = dane["nrLokalu"].ToString();
                Wynik.Poczta = dane["poczta"].ToString();
                Wynik.Powiat = dane["powiat"].ToString();
                // Wojewodztwo gets only an id and an empty name. The cast unboxes, so the column
                // must be int when not NULL.
                int? id = (dane["Wojewodztwo"] != DBNull.Value) ? (int?)dane["Wojewodztwo"] : null;
                if (id.HasValue)
                    Wynik.Wojewodztwo = new Wojewodztwo(id.Value, string.Empty);
                Wynik.Kod = dane["kod"].ToString();
                Wynik.Gmina = dane["gmina"].ToString();
                Wynik.Miejscowosc = dane["miejscowosc"].ToString();
                Wynik.Skrytka = dane["skrytka"].ToString();
            }
            else
                Wynik = null;
            dane.Close();
            dane.Dispose();
            // The reader is already closed, so this test looks only at the built object. An
            // address whose Id is null and whose Ulica, Miejscowosc and NrDomu are all empty
            // counts as no address, so callers get null both for no row and for a blank row.
            // Example: with Id left null, a row with only telefon filled returns null.
            if (Wynik == null || (Wynik.Id == null && Wynik.Ulica.Length <= 0 && Wynik.Miejscowosc.Length <= 0 && Wynik.NrDomu.Length <= 0))
                return null;
            return Wynik;
        }

        /// <summary>
        /// Tłumaczy dane dotyczące podmiotu głównego
        /// </summary>
        /// <param name="dane">Wynik zapytania SQL</param>
        /// <returns></returns>
        public Podmiot F_przetlumaczPodmiotGlowny(SqlDataReader dane)
        {
            Podmiot Wynik = new Podmiot();
            // A database without its shop has no company row yet: null, as for an empty address.
            if (!dane.Read())
            {
                dane.Close();
                return null;
            }
            Wynik.Akronim = dane["akronim"].ToString();
            Int32 id;
            // When the column is NULL its text is empty, TryParse fails, and IdZewn becomes null.
            // The same happens for a non-integer value.
            Wynik.IdZewn = Int32.TryParse(dane["IdZewn"].ToString(), out id) ? (int?)id : null;
            Wynik.REGON = dane["regon"].ToString();
            Wynik.NrRachBank = dane["Rachbankowy"].ToString();
            Wynik.WWW = dane["www"].ToString();
            Wynik.Email = dane["email"].ToString();
            Wynik.Nazwa = dane["nazwa"].ToString();
            Wynik.NIP = dane["Nip"].ToString();
            Wynik.Symbol = dane["symbol"].ToString();
            Wynik.Bank = dane["bank"].ToString();
            // PESEL is always empty and Aktywny always true here. Neither comes from the query.
            Wynik.PESEL = String.Empty;
            Wynik.Aktywny = true;
            dane.Close();
            dane.Dispose();
            return Wynik;
        }

        /// <summary>
        /// Tłumaczy dane dotyczące towarów
        /// </summary>
        /// <param name="dane">Wynik zapytania SQL</param>
        /// <returns></returns>
        public Dictionary<int, Forest.Obiekty.Towar> F_przetlumaczTowary120(SqlDataReader dane)
        {
            Dictionary<int, Forest.Obiekty.Towar> WynikDict = new Dictionary<int, Forest.Obiekty.Towar>();
            while (dane.Read())
            {
                Forest.Obiekty.Towar Wynik = new Forest.Obiekty.Towar();
                try
                {
                    Wynik.Id = int.Parse(dane["ID"].ToString());
                    // Typ is handed as the raw column object to Towar's own
                    // F_przypiszWartoscDoPola, so the conversion rules for this field live in
                    // Towar.
                    Wynik.F_przypiszWartoscDoPola(Towar.Pola.typ.ToString(), dane["Typ"]);
                    Wynik.Symbol = dane["Symbol"].ToString();
                    int powiazanaGr;
                    // grupaId and powiazany go through TryParse on their text, so NULL or
                    // non-numeric values become null instead of failing. powiazanaGr is reused for
                    // both.
                    if (int.TryParse(dane["grupaId"].ToString(), out powiazanaGr))
                        Wynik.GrupaId = powiazanaGr;
                    else
                        Wynik.GrupaId = null;
                    if (int.TryParse(dane["powiazany"].ToString(), out powiazanaGr))
                        Wynik.OpakowaniePowiazaneId = powiazanaGr;
                    else
                        Wynik.OpakowaniePowiazaneId = null;
                    Wynik.Nazwa = dane["nazwa"].ToString();
                    Wynik.NazwaFiskalna = dane["nazwafiskalna"].ToString();
                    Wynik.Opis = dane["Opis"].ToString();
                    Wynik.Kod = dane["Kodkresk"].ToString();
                    // Keeping the picture bytes is the only difference between this method and
                    // F_przetlumaczTowary. A NULL picture is DBNull and becomes null.
                    if (dane["Zdjecie"].GetType() == typeof(byte[]))
                        Wynik.ZdjecieObj = dane["Zdjecie"];
                    else
                        Wynik.ZdjecieObj = null;
                    Wynik.Dostepny = bool.Parse(dane["Dostepnosc"].ToString());
                    Int32 powiazanaVAT = -1;
                    // A NULL or non-numeric vatId becomes -1, the same value F_przetlumaczPozycje
                    // uses for a missing VAT id.
                    if (Int32.TryParse(dane["vatId"].ToString(), out powiazanaVAT))
                        Wynik.VatId = powiazanaVAT;
                    else
                        Wynik.VatId = -1;
                    Wynik.JednostkaMiary.Jednostka = dane["jednostka"].ToString();
                    Wynik.PKWiU = dane["pkwiu"].ToString();
                    Wynik.PLU = dane["plu"].ToString();
                    // These three flags are unboxed directly, so they must be non-NULL bit
                    // columns. A NULL throws InvalidCastException, which the general catch treats
                    // as fatal.
                    Wynik.CenaOtwarta = (bool)dane["cenaotwarta"];
                    Wynik.DoWazenia = (bool)dane["dowazenia"];
                    Wynik.StanowiOplateRecyklingowa = (bool)dane["OplataDodatkowa"];
                    // OplataPodlegajacaVat mirrors the recycling-fee flag, so for products loaded
                    // here the two always match.
                    Wynik.OplataPodlegajacaVat = Wynik.StanowiOplateRecyklingowa;
                    Int32 oplataRec = -1;
                    // When PowiazanaOplataDodatkowa is numeric, the linked fee becomes a new Towar
                    // with only Id set. Its other data must be resolved elsewhere.
                    if (Int32.TryParse(dane["PowiazanaOplataDodatkowa"].ToString(), out oplataRec)) 
                        Wynik.OplataRecyklingowa = new Forest.Obiekty.Towar() { Id = oplataRec };                    
                    WynikDict.Add(Wynik.Id.Value, Wynik);
                }
                catch (System.ArgumentException)
                {
                    // A duplicate ID makes Dictionary.Add throw ArgumentException, so the row is
                    // dropped with a warning and the loop goes on, and the first row with a given
                    // ID wins. Any other ArgumentException raised while the row is mapped is
                    // treated the same way.
                    log.Warn("przetlumacz towary - blad klucza " + Wynik.Symbol);
                }
                catch (Exception ex)
                {
                    dane.Close();
                    dane.Dispose();
                    log.Error("tlumaczenie towarow " + dane["Symbol"].ToString(), ex);
                    throw ex;
                }
            }
            dane.Close();
            dane.Dispose();
            return WynikDict;
        }

        /// <summary>
        /// Tłumaczy dane dotyczące towarów
        /// </summary>
        /// <param name="dane">Wynik zapytania SQL</param>
        /// <returns></returns>
        public Dictionary<int, Forest.Obiekty.Towar> F_przetlumaczTowary(SqlDataReader dane)
        {
            Dictionary<int, Forest.Obiekty.Towar> WynikDict = new Dictionary<int, Forest.Obiekty.Towar>();
            while (dane.Read())
            {
                Forest.Obiekty.Towar Wynik = new Forest.Obiekty.Towar();
                try
                {
                    Wynik.Id = int.Parse(dane["ID"].ToString());
                    Wynik.F_przypiszWartoscDoPola(Towar.Pola.typ.ToString(), dane["Typ"]);
                    Wynik.Symbol = dane["Symbol"].ToString();
                    int powiazanaGr;
                    if (int.TryParse(dane["grupaId"].ToString(), out powiazanaGr))
                        Wynik.GrupaId = powiazanaGr;
                    else
                        Wynik.GrupaId = null;
                    if (int.TryParse(dane["powiazany"].ToString(), out powiazanaGr))
                        Wynik.OpakowaniePowiazaneId = powiazanaGr;
                    else
                        Wynik.OpakowaniePowiazaneId = null;
                    Wynik.Nazwa = dane["nazwa"].ToString();
                    Wynik.NazwaFiskalna = dane["nazwafiskalna"].ToString();
                    Wynik.Opis = dane["Opis"].ToString();
                    Wynik.Kod = dane["Kodkresk"].ToString();
                    // The Zdjecie column is never read here and ZdjecieObj is always null.
                    // Otherwise every mapping matches F_przetlumaczTowary120.
                    Wynik.ZdjecieObj = null;
                    Wynik.Dostepny = bool.Parse(dane["Dostepnosc"].ToString());
                    Int32 powiazanaVAT = -1;
                    if (Int32.TryParse(dane["vatId"].ToString(), out powiazanaVAT))
                        Wynik.VatId = powiazanaVAT;
                    else
                        Wynik.VatId = -1;
                    Wynik.JednostkaMiary.Jednostka = dane["jednostka"].ToString();
                    Wynik.PKWiU = dane["pkwiu"].ToString();
                    Wynik.PLU = dane["plu"].ToString();
                    Wynik.CenaOtwarta = (bool)dane["cenaotwarta"];
                    Wynik.DoWazenia = (bool)dane["dowazenia"];
                    Wynik.StanowiOplateRecyklingowa = (bool)dane["OplataDodatkowa"];
                    Wynik.OplataPodlegajacaVat = Wynik.StanowiOplateRecyklingowa;
                    Int32 oplataRec = -1;
                    if (Int32.TryParse(dane["PowiazanaOplataDodatkowa"].ToString(), out oplataRec))
                        Wynik.OplataRecyklingowa = new Forest.Obiekty.Towar() { Id = oplataRec };
                    WynikDict.Add(Wynik.Id.Value, Wynik);
                }
                catch (System.ArgumentException)
                {
                    // As in F_przetlumaczTowary120, only ArgumentException, such as a duplicate
                    // key, skips the row. Every other exception closes the reader and fails the
                    // load.
                    log.Warn("przetlumacz towary - blad klucza " + Wynik.Symbol);
                }
                catch (Exception ex)
                {
                    dane.Close();
                    dane.Dispose();
                    log.Error("tlumaczenie towarow " + dane["Symbol"].ToString(), ex);
                    throw ex;
                }
            }
            dane.Close();
            dane.Dispose();
            return WynikDict;
        }

        /// <summary>
        /// Tłumaczy dane dotyczące towarów info
        /// </summary>
        /// <param name="dane">Wynik zapytania SQL</param>
        /// <returns></returns>
        public Dictionary<int, Forest.Obiekty.TowarInfo> F_przetlumaczTowaryInfo(SqlDataReader dane)
        {
            Dictionary<int, Forest.Obiekty.TowarInfo> WynikDict = new Dictionary<int, Forest.Obiekty.TowarInfo>();
            while (dane.Read())
            {
                Forest.Obiekty.TowarInfo Wynik = new Forest.Obiekty.TowarInfo();
                try
                {
                    Wynik.Id = Int32.Parse(dane["TowarId"].ToString());
                    Wynik.NrZmiany = Int32.Parse(dane["ZmianaNR"].ToString());
                    int zdjecieId = 0;
                    // ZdjecieIdZewn and powiazany become null when NULL or non-numeric. Only
                    // TowarId, ZmianaNR and Dostepnosc are mandatory.
                    if(int.TryParse(dane["ZdjecieIdZewn"].ToString(), out zdjecieId))  
                        Wynik.ZdjecieIdZewn = zdjecieId;
                    else
                        Wynik.ZdjecieIdZewn = null;

                    int powiazanyTw;
                    if (int.TryParse(dane["powiazany"].ToString(), out powiazanyTw))
                        Wynik.TowarPowiazany = powiazanyTw;
                    else
                        Wynik.TowarPowiazany = null;

                    Wynik.Aktywny = Boolean.Parse(dane["Dostepnosc"].ToString());
                    // The modification date is read by ordinal, not by name, so it must be the
                    // sixth column (index 5). A query with fewer than six columns, or a NULL
                    // there, gives DateTime.MinValue. GetDateTime throws if that column is not a
                    // date type.
                    Wynik.DataModyfikacji = dane.FieldCount >= 6 && !dane.IsDBNull(5) ? dane.GetDateTime(5) : DateTime.MinValue;
                    WynikDict.Add(Wynik.Id, Wynik);
                }
                catch (System.ArgumentException)
                {
                    // A repeated TowarId is logged and skipped, so the first row wins.
                    log.Warn("przetlumacz towary info - blad klucza " + Wynik.Id);
                }
                catch (Exception ex)
                {
                    dane.Close();
                    dane.Dispose();
                    log.Error("tlumaczenie towarow info" , ex);
                    throw ex;
                }
            }
            dane.Close();
            dane.Dispose();
            return WynikDict;
        }

        /// <summary>
        /// Tłumaczy dane dotyczące kodów kreskowych towarów
        /// </summary>
        /// <param name="dane">Wynik zapytania SQL</param>
        /// <returns></returns>
        public List<Tuple<String, Int32, decimal>> F_przetlumaczKodyTw(SqlDataReader dane, int wersja)
        {
            List<Tuple<String, Int32, decimal>> Wynik = new List<Tuple<String, Int32, decimal>>();
            while (dane.Read())
            {
                // The result is a list, so one product can carry many barcodes and the same code
                // can repeat.
                String symbol = dane["Kod"].ToString();
                Int32 towarId = Int32.Parse(dane["TowarId"].ToString());
                decimal ilosc = 1;
                // Ilosc is read only when wersja is above 137, so queries for older versions need
                // not return that column. At 137 or below, and for a NULL Ilosc, each code counts
                // as quantity 1. Example: wersja 138 with Ilosc 6 gives (code, towar, 6), and
                // wersja 137 gives 1.
                if (wersja > 137)
                    ilosc = dane["Ilosc"] == DBNull.Value ? 1 : (decimal)dane["Ilosc"];
                Wynik.Add(new Tuple<String, Int32, decimal>(symbol, towarId, ilosc));
            }
            dane.Close();
            dane.Dispose();
            return Wynik;
        }

        /// <summary>
        /// Tłumaczy dane dotyczące cenników
        /// </summary>
        /// <param name="dane">Wynik zapytania SQL</param>
        /// <returns></returns>
        public List<Forest.Obiekty.Cennik> F_przetlumaczCenniki(SqlDataReader dane)
        {
            List<Forest.Obiekty.Cennik> WynikList = new List<Forest.Obiekty.Cennik>();
            while (dane.Read())
            {
                Forest.Obiekty.Cennik Wynik = new Forest.Obiekty.Cennik();
                try
                {
                    // GrupaPd, Id and RabatProcentowy must all parse. The result is a list, so
                    // rows with the same Id are all kept.
                    Wynik.GrupaPd = int.Parse(dane["GrupaPd"].ToString());
                    Wynik.Id = int.Parse(dane["Id"].ToString());
                    Wynik.Opis = dane["Nazwa"].ToString();
                    Wynik.Waluta = dane["Waluta"].ToString();
                    Wynik.RabatPromocji = decimal.Parse(dane["RabatProcentowy"].ToString());
                    WynikList.Add(Wynik);
                }
                catch (Exception ex)
                {
                    dane.Close();
                    dane.Dispose();
                    log.Error("tlumaczenie cennikow " + dane["Nazwa"].ToString(), ex);
                    throw ex;
                }
            }
            dane.Close();
            dane.Dispose();
            return WynikList;
        }

        /// <summary>
        /// Returns false as soon as any row has DodatkoweKodyKreskowe equal to 0, and true when
        /// every row is non-zero or there are no rows. The reader is not closed, and after an early
        /// return the remaining rows stay unread. The cast needs an int column.
        /// </summary>
        public bool F_przetlumaczParametrDodKodKresk(SqlDataReader dane)
        {
            while (dane.Read())
            {
                if ((Int32)dane["DodatkoweKodyKreskowe"] == 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Same rule as F_przetlumaczParametrDodKodKresk, applied to AutomatyczneDokumenty: no rows
        /// gives true and a single zero gives false.
        /// </summary>
        public bool F_przetlumaczAutomatyczneDokumenty(SqlDataReader dane)
        {
            while (dane.Read())
            {
                if ((Int32)dane["AutomatyczneDokumenty"] == 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Tłumaczy dane dotyczące ceny powiązanej ze szczegółami promocji
        /// </summary>
        /// <param name="dane">Wynik zapytania SQL</param>
        /// <returns></returns>
        public Dictionary<int, Cena> F_przetlumaczCeny(SqlDataReader dane)
        {
            Dictionary<int, Cena> WynikDict = new Dictionary<int, Cena>();
            while (dane.Read())
            {
                Cena Wynik = new Cena();
                Object towObj = dane["towarId"];
                // Rows without towarId are skipped. For the rest, brutto, netto and rabat must all
                // be present. The first NULL among them throws an Exception naming the product
                // Symbol, and this method has no catch.
                if (towObj != null && towObj != DBNull.Value)
                {
                    Wynik.TowarId = int.Parse(dane["towarId"].ToString());
                    String towSymbol = dane["Symbol"].ToString();

                    Object brutto = dane["brutto"];
                    if (brutto != null && brutto != DBNull.Value)
                        Wynik.CenaBruttoPR = decimal.Parse(brutto.ToString());
                    else
                    {
                        throw new Exception(String.Format("Błąd pobierania ceny brutto dla towaru o symbolu: {0}. Błąd w bazie danych systemu zewnętrznego.", towSymbol));
                    }
                    Object netto = dane["netto"];
                    if (netto != null && netto != DBNull.Value)
                        Wynik.CenaNettoPR = decimal.Parse(netto.ToString());
                    else
                    {
                        throw new Exception(String.Format("Błąd pobierania ceny netto dla towaru o symbolu: {0}. Błąd w bazie danych systemu zewnętrznego.", towSymbol));
                    }
                    Object rabat = dane["rabat"];
                    if (rabat != null && rabat != DBNull.Value)
                        Wynik.Rabat = decimal.Parse(rabat.ToString());
                    else
                    {
                        throw new Exception(String.Format("Błąd pobierania rabatu dla towaru o symbolu: {0}. Błąd w bazie danych systemu zewnętrznego.", towSymbol));
                    }

                    // TowarId was just set from the row, so GetValueOrDefault returns that id. A
                    // second row for the same product makes Add throw ArgumentException.
                    WynikDict.Add(Wynik.TowarId.GetValueOrDefault(), Wynik);
                }
            }
            dane.Close();
            dane.Dispose();
            return WynikDict;
        }

        /// <summary>
        /// Tłumaczy dane dotyczące promocji (poprzednia wersja)
        /// </summary>
        /// <param name="dane">Wynik zapytania SQL</param>
        /// <returns></returns>
        public List<Forest.Obiekty.Cennik> F_przetlumaczPromocje(SqlDataReader dane)
        {
            List<Forest.Obiekty.Cennik> WynikList = new List<Forest.Obiekty.Cennik>();
            while (dane.Read())
            {
                Forest.Obiekty.Cennik Wynik = new Forest.Obiekty.Cennik();
                try
                {
                    Wynik.RabatPromocji = decimal.Parse(dane["RabatProcentowy"].ToString());
                    Wynik.Opis = (dane["nazwa"].ToString());
                    Wynik.GrupaPd = int.Parse(dane["GrupaKh"].ToString());
                    // The combined test below reduces to: DataOd present, or CzyListaTw set, or
                    // GrupaTw present. Example: DataOd NULL, CzyListaTw false and GrupaTw 4 give
                    // CzyZbytDuzoDanych true. When all three are empty, the default stays.
                    int dataOd = dane["DataOd"] == DBNull.Value ? 0 : 1;
                    bool czyListaTw = (bool)dane["CzyListaTw"];
                    bool czyGrupaTw = (dane["GrupaTw"] == DBNull.Value ? 0 : 1) != 0;
                    if ((dataOd != 0 || czyListaTw) || (!czyListaTw && czyGrupaTw))
                        Wynik.CzyZbytDuzoDanych = true;
                    WynikList.Add(Wynik);
                }
                catch (Exception ex)
                {
                    // This catch logs and rethrows without closing the reader. Only the normal
                    // path below closes it.
                    log.Error("tlumaczenie promocji " + dane["Nazwa"].ToString(), ex);
                    throw ex;
                }
            }
            dane.Close();
            dane.Dispose();
            return WynikList;
        }

        /// <summary>
        /// Tłumaczy dane dotyczące kontrahentów
        /// </summary>
        /// <param name="dane">Wynik zapytania SQL</param>
        /// <returns></returns>
        public Dictionary<Int32, Forest.Obiekty.Podmiot> F_przetlumaczPodmioty(SqlDataReader dane, KluczEnum kluczWyniku)
        {
            Dictionary<Int32, Forest.Obiekty.Podmiot> WynikDict = new Dictionary<Int32, Forest.Obiekty.Podmiot>();
            Forest.Obiekty.Podmiot kontr = new Forest.Obiekty.Podmiot();
            // Two levels of handling. The inner catch skips a row on ArgumentException and treats
            // anything else as fatal after closing the reader. The outer catch also covers errors
            // from Read itself, closes the reader and rethrows.
            try
            {
                while (dane.Read())
                {
                    try
                    {
                        kontr = new Forest.Obiekty.Podmiot();
                        Forest.Obiekty.Adres adres = new Adres();
                        kontr.Id = int.Parse(dane["id"].ToString());
                        kontr.Akronim = dane["akronim"].ToString();
                        kontr.Bank = dane["bank"].ToString();
                        kontr.Detaliczny = bool.Parse(dane["detaliczny"].ToString());
                        kontr.Aktywny = bool.Parse(dane["dostepnosc"].ToString());
                        kontr.Email = dane["email"].ToString();
                        kontr.Nazwa = dane["nazwa"].ToString();
                        // "\r\n" is replaced before "\n", so a Windows line break becomes one
                        // space, not two, and a lone "\r" stays. Example: "Firma\r\nSp" becomes
                        // "Firma Sp".
                        kontr.Nazwa = kontr.Nazwa.Replace("\r\n", " ");
                        kontr.Nazwa = kontr.Nazwa.Replace("\n", " ");
                        kontr.NIP = dane["nip"].ToString();
                        kontr.NrRachBank = dane["nrRachunku"].ToString();
                        kontr.Opis = dane["opis"].ToString();
                        kontr.PESEL = dane["pesel"].ToString();
                        kontr.REGON = dane["regon"].ToString();
                        kontr.Symbol = dane["symbol"].ToString();
                        kontr.NrDowoduOs = dane["nrDowodu"].ToString();
                        kontr.OrganWydajacy = dane["organ"].ToString();
                        kontr.PracownikPodstawowy = dane["pracownik"].ToString();
                        // A NULL Rabat gives null. Otherwise the cast unboxes, so the column must
                        // be decimal.
                        kontr.Rabat = (dane["Rabat"] != DBNull.Value) ? (decimal?)dane["Rabat"] : null;

                        // An empty or NULL dataWyd gives null. Non-empty text must parse as a date
                        // in the current culture.
                        if (dane["dataWyd"].ToString().Length > 0)
                            kontr.DataWydania = DateTime.Parse(dane["dataWyd"].ToString());
                        else
                            kontr.DataWydania = null;

                        // Grupa is set to a fresh, empty GrupaKontrahenta. The Grupa column feeds
                        // Program instead, which is 0 when NULL or non-numeric.
                        kontr.Grupa = new GrupaKontrahenta();

                        int programLojalnosciowy;
                        if (int.TryParse(dane["Grupa"].ToString(), out programLojalnosciowy))
                            kontr.Program = programLojalnosciowy;
                        else
                            kontr.Program = 0;

                        // A missing column makes the indexer throw, and an unparseable value makes
                        // bool.Parse throw. Either way the contractor defaults to individual.
                        try
                        {
                            kontr.Indywidualny = bool.Parse(dane["Indywidualny"].ToString());
                        }
                        catch (Exception)
                        {
                            kontr.Indywidualny = true;
                        }

                        // CentrumKarty and CentrumRaty have no fallback, so a NULL or a missing
                        // column fails the whole load through the general catch.
                        kontr.CentrumKarta = bool.Parse(dane["CentrumKarty"].ToString());
                        kontr.CentrumRaty = bool.Parse(dane["CentrumRaty"].ToString());
                        kontr.WWW = dane["www"].ToString();

                        if (dane["Zdjecie"].GetType() == typeof(byte[]))
                            kontr.ZdjecieObj = dane["Zdjecie"];
                        else
                            kontr.ZdjecieObj = null;

                        // The parse variable is reused here. IdZewn is null when IdSysZewn is NULL
                        // or non-numeric, which matters for the key chosen at the end.
                        if (int.TryParse(dane["IdSysZewn"].ToString(), out programLojalnosciowy))
                            kontr.IdZewn = programLojalnosciowy;
                        else
                            kontr.IdZewn = null;

                        adres.Faks = dane["faks"].ToString();
                        adres.Telefon = dane["telefon"].ToString();
                        adres.Gmina = dane["gmina"].ToString();
                        adres.Id = null;
                        adres.Kod = dane["kod"].ToString();
                        adres.Miejscowosc = dane["miejscowosc"].ToString();
                        adres.NrDomu = dane["nrDomu"].ToString();
                        adres.NrLokalu = dane["nrlokalu"].ToString();
                        adres.Poczta = dane["poczta"].ToString();
                        adres.Powiat = dane["powiat"].ToString();
                        adres.Skrytka = dane["skrytka"].ToString();
                        adres.Ulica = dane["ulica"].ToString();
                        adres.Telefon = dane["Telefon"].ToString();

                        // Values above 16 become 0, values up to 16 are kept, and a NULL or
                        // non-numeric value becomes null. Example: 22 gives 0 and 7 gives 7.
                        if (int.TryParse(dane["wojewodztwo"].ToString(), out programLojalnosciowy))
                        {
                            if (programLojalnosciowy > 16)
                                adres.Wojewodztwo.Id = 0;
                            else
                                adres.Wojewodztwo.Id = programLojalnosciowy;
                        }
                        else 
                            adres.Wojewodztwo.Id = null;
                        kontr.Adres = adres;
                        // KredytKupiecki is optional. A missing column or a NULL value leaves the
                        // Podmiot default.
                        try
                        {
                            kontr.KredytKupiecki = (bool)dane["KredytKupiecki"];
                        }
                        catch
                        {
                            //pozostaw domyslne
                        }

                        // When CzyUproszczony cannot be read, it is inferred instead. A contractor
                        // with no city, house number, street or postal code but with a PESEL or
                        // NIP is marked simplified, and any other contractor keeps the default.
                        // Example: PESEL set and all four address fields empty give true.
                        try
                        {
                            kontr.CzyUproszczony = (bool)dane["CzyUproszczony"];
                        }
                        catch
                        {
                            if(String.IsNullOrEmpty(kontr.Adres.Miejscowosc) && String.IsNullOrEmpty(kontr.Adres.NrDomu) && String.IsNullOrEmpty(kontr.Adres.Ulica) && String.IsNullOrEmpty(kontr.Adres.Kod) && 
                                (!String.IsNullOrEmpty(kontr.PESEL) || !String.IsNullOrEmpty(kontr.NIP))) 
                            {
                                kontr.CzyUproszczony = true;
                            }
                        }

                        try
                        {
                            // A missing KodKarty column gives an empty string. A NULL value also
                            // prints as empty.
                            kontr.KodKarty = dane["KodKarty"].ToString();
                        }
                        catch
                        {
                            kontr.KodKarty = String.Empty;
                        }

                        // KluczEnum.IdFst keys the result by Id. Any other value keys by IdZewn,
                        // and contractors without IdZewn are left out of the result.
                        if (kluczWyniku == KluczEnum.IdFst)
                        {
                            WynikDict.Add(kontr.Id, kontr);
                        }
                        else
                        {
                            if (kontr.IdZewn.HasValue)
                                WynikDict.Add(kontr.IdZewn.Value, kontr);
                        }
                    }
                    catch (System.ArgumentException)
                    {
                        log.Warn("tlumaczenie podmiotow - blad klucza " + kontr.Symbol);
                    }
                    catch (Exception ex)
                    {
                        dane.Close();
                        dane.Dispose();
                        log.Error("tlumaczenie podmiotow " + dane["Symbol"].ToString(), ex);
                        throw ex;
                    }
                }
            }
            catch (Exception exx)
            {
                dane.Close();
                dane.Dispose();
                throw exx;
            }
            dane.Close();
            dane.Dispose();
            return WynikDict;
        }

        /// <summary>
        /// Tłumaczy dane dotyczące cech kontrahentow
        /// </summary>
        /// <param name="dane">Wynik zapytania SQL</param>
        /// <returns></returns>
        public Dictionary<int, List<int>> F_przetlumaczPodmiotCecha(SqlDataReader dane)
        {
            List<int> lista;
            int cechaId, podmiotId;
            Dictionary<int, List<int>> Wynik = new Dictionary<int, List<int>>();
            while (dane.Read())
            {
                // Grouped by podmiotId with duplicates kept. Unlike F_przetlumaczTowarCecha,
                // cechaId must be present: a NULL prints as empty text, int.Parse throws, and this
                // method has no catch.
                cechaId = int.Parse(dane["cechaId"].ToString());
                podmiotId = int.Parse(dane["podmiotId"].ToString());
                if (Wynik.ContainsKey(podmiotId))
                {
                    Wynik[podmiotId].Add(cechaId);
                }
                else
                {
                    lista = new List<int>();
                    lista.Add(cechaId);
                    Wynik.Add(podmiotId, lista);
                }
            }
            dane.Close();
            dane.Dispose();
            return Wynik;
        }

        /// <summary>
        /// Tłumaczy dane dotyczące pozycji dokumentów sprzedaży
        /// </summary>
        /// <param name="dane">Wynik zapytania SQL</param>
        /// <returns></returns>
        public List<Pozycja> F_przetlumaczPozycje(SqlDataReader dane, Forest.Obiekty.Dokument.TypDokumentuEnum typDok, bool brutto)
        {
            List<Pozycja> Wynik = new List<Pozycja>();
            while (dane.Read())
            {
                Pozycja poz;
                try
                {
                    // typTowaru drives two things. It is mapped to Typ, where 16 falls into the
                    // default branch and becomes towar, and it separately sets the recycling-fee
                    // flag when it equals 16.
                    int typTowaru = int.Parse(dane["Typ"].ToString());
                    poz = new Pozycja();
                    poz.Lp = int.Parse(dane["Lp"].ToString());
                    poz.Towar = new Forest.Obiekty.Towar();
                    poz.Towar.Id = int.Parse(dane["Towar"].ToString());

                    poz.Towar.Typ = F_przetlumaczTypTowaruGT(typTowaru);
                    poz.Towar.StanowiOplateRecyklingowa = typTowaru == 16;
                    poz.Towar.OplataPodlegajacaVat = poz.Towar.StanowiOplateRecyklingowa;

                    //korekta -> ujemne ilości
                    decimal ilosc = decimal.Parse(dane["Ilosc"].ToString());
                    // The sign is flipped before anything below uses ilosc, so for a correction
                    // the before-discount values and the unit-rescaled quantity also come out
                    // negative.
                    if (typDok == Dokument.TypDokumentuEnum.korektaSprzedazy)
                        ilosc = -ilosc;

                    // vat is used below as a fraction in 1 + vat. For example, 0.23 gives the
                    // divisor 1.23.
                    decimal vat = decimal.Parse(dane["ProcentVAt"].ToString());
                    poz.CenaNetto = decimal.Parse(dane["CenaNetto"].ToString());
                    poz.CenaBrutto = decimal.Parse(dane["CenaBrutto"].ToString());
                    // The promotional prices start equal to the document prices read from the row.
                    poz.CenaBruttoPR = poz.CenaBrutto;
                    poz.CenaNettoPR = poz.CenaNetto;

                    poz.WartoscNetto = decimal.Parse(dane["WartNetto"].ToString());
                    poz.WartoscBrutto = decimal.Parse(dane["WartBrutto"].ToString());
                    poz.WartoscVat = decimal.Parse(dane["WartVat"].ToString());
                    // A NULL vatID becomes -1, the same marker the product loaders use.
                    poz.StawkaVAT = (dane["vatID"] == DBNull.Value) ? -1 : int.Parse(dane["vatID"].ToString());

                    // KorygujeLp must be present and numeric. A NULL fails int.Parse and, through
                    // the catch, the whole list.
                    poz.KorygujeLp = int.Parse(dane["KorygujeLp"].ToString());
                    poz.Opis = dane["Opis"].ToString();

                    // poz.Ilosc has not been set yet in this iteration, so the product uses the
                    // quantity read above.
                    poz.WartoscBruttoPrzedRabatem = Decimal.Round(poz.CenaBrutto * ilosc, 2, MidpointRounding.AwayFromZero);
                    // The net value before discount is derived from gross, not read. Example:
                    // CenaBrutto 12.30, ilosc 3 and vat 0.23 give gross 36.90 and net 36.90 / 1.23
                    // = 30.00, each rounded to two places, away from zero at the midpoint.
                    poz.WartoscNettoPrzedRabatem = Decimal.Round(poz.WartoscBruttoPrzedRabatem / (1 + vat), 2,MidpointRounding.AwayFromZero);

                    // WartoscRabatu is the document value minus the value before discount, so a
                    // discount comes out negative. brutto chooses the gross pair or the net pair.
                    // Example: WartBrutto 33.21 against 36.90 gives -3.69.
                    if (brutto)
                        poz.WartoscRabatu = poz.WartoscBrutto - poz.WartoscBruttoPrzedRabatem;
                    else
                        poz.WartoscRabatu = poz.WartoscNetto - poz.WartoscNettoPrzedRabatem;

                    String jednostkaSprz = dane["JednostkaSprz"].ToString();
                    String jednostkaWyb = dane["JednostkaWyb"].ToString();

                    // When the sale unit differs from the chosen unit, the quantity is rescaled by
                    // the ratio of their factors, and a missing factor counts as 1. Example: ilosc
                    // 2, przelicznikJednWyb 6 and przelicznikJednSprz 1 give 12.000, kept to three
                    // places. A zero przelicznikJednSprz throws DivideByZeroException, which the
                    // catch rethrows.
                    if (jednostkaSprz != jednostkaWyb)
                    { 
                        decimal przelSprz, przelWyb;

                        if (!decimal.TryParse(dane["przelicznikJednSprz"].ToString(), out przelSprz))
                            przelSprz = 1.0m;
                        if (!decimal.TryParse(dane["przelicznikJednWyb"].ToString(), out przelWyb))
                            przelWyb = 1.0m;

                        poz.Ilosc = Decimal.Round(ilosc * przelWyb / przelSprz, 3, MidpointRounding.AwayFromZero);
                    }
                    else
                    { 
                        poz.Ilosc = ilosc;
                    }
                }
                catch (Exception ex)
                {
                    dane.Close();
                    dane.Dispose();
                    log.Error("tlumaczenie pozycji lp" + dane["Lp"].ToString(), ex);
                    throw ex;
                }
                // The line is added only after the whole try has succeeded, so a failing row never
                // leaves a half-built Pozycja in the list.
                Wynik.Add(poz);
            }
            dane.Close();
            dane.Dispose();
            return Wynik;
        }

        /// <summary>
        /// Tłumaczy dane dotyczące dokumentów korygujących
        /// </summary>
        /// <param name="dane">Wynik zapytania SQL</param>
        /// <returns></returns>
        public Dictionary<int, Forest.Obiekty.Dokument> F_przetlumaczDokumentyKorygujace(SqlDataReader dane)
        {
            Dictionary<int, Forest.Obiekty.Dokument> dokDict = new Dictionary<int, Forest.Obiekty.Dokument>();
            while (dane.Read())
            {
                Forest.Obiekty.Dokument Wynik = new Forest.Obiekty.Dokument();
                try
                {
                    Wynik.IdZewn = int.Parse(dane["Id"].ToString());
                    Wynik.Numer = int.Parse(dane["numer"].ToString());
                    Wynik.NumerPelny = dane["numerpelny"].ToString();
                    Wynik.DataOtwarcia = DateTime.Parse(dane["Data"].ToString());
                    // The raw integer is cast to TypDokumentuEnum. A value with no named member is
                    // kept as that number and is not rejected.
                    Wynik.Typ = (Dokument.TypDokumentuEnum)int.Parse(dane["Typ"].ToString());
                    
                    Wynik.SumaBrutto = decimal.Parse(dane["WartBrutto"].ToString());
                    Wynik.SumaNetto = decimal.Parse(dane["WartNetto"].ToString());
                    Wynik.WartoscOpakowanPrzyjetych = decimal.Parse(dane["OpakowaniaPrzyj"].ToString());
                    Wynik.WartoscOpakowanWydanych = decimal.Parse(dane["OpakowaniaWyd"].ToString());
                    Wynik.WartoscCalkowita = decimal.Parse(dane["WartCalk"].ToString());
                    Wynik.Waluta = new Forest.Obiekty.Waluta();
                    Wynik.Waluta.Symbol = dane["waluta"].ToString();
                    Wynik.Wystawil = new Forest.Obiekty.Uzytkownik();
                    int tempInt;
                    // A NULL or non-numeric issuer gives a Uzytkownik with Id -1, so Wystawil is
                    // never null here.
                    if (dane["Wystawil"] != DBNull.Value && int.TryParse(dane["Wystawil"].ToString(), out tempInt))
                        Wynik.Wystawil.Id = tempInt;
                    else
                        Wynik.Wystawil.Id = -1;
                    Wynik.CennikNettoBrutto = bool.Parse(dane["CennikNB"].ToString());

                    // When koryguje is numeric, Powiazany is a Dokument carrying only IdZewn.
                    // Otherwise Powiazany is null.
                    if (int.TryParse(dane["koryguje"].ToString(), out tempInt))
                    {
                        Wynik.Powiazany = new Forest.Obiekty.Dokument();
                        Wynik.Powiazany.IdZewn = tempInt;
                    }
                    else
                    {
                        Wynik.Powiazany = null;
                    }

                    // Keyed by IdZewn. A repeated id fails the load through the catch.
                    dokDict.Add(Wynik.IdZewn, Wynik);
                }
                catch (Exception ex)
                {
                    dane.Close();
                    dane.Dispose();
                    log.Error("tlumaczenie dok korygujacych " + dane["numerpelny"].ToString(), ex);
                    throw ex;
                }
            }
            dane.Close();
            dane.Dispose();
            return dokDict;
        }

        /// <summary>
        /// Tłumaczy dane dotyczące typow towarow
        /// </summary>
        /// <param name="typGT">typ towaru wg mag</param>
        /// <returns></returns>
        private Towar.TypTowaru F_przetlumaczTypTowaruGT(int typGT)
        {
            // Only codes 1, 2, 4 and 8 are mapped. Every other code, 0 and 16 included, becomes
            // towar.
            switch (typGT)
            {
                case 1: return Towar.TypTowaru.towar;
                case 2: return Towar.TypTowaru.towarZlozony;
                case 4: return Towar.TypTowaru.usluga;
                case 8: return Towar.TypTowaru.uslugaDodatkowa;
                default: return Towar.TypTowaru.towar;
            }
        }

        /// <summary>
        /// Tłumaczy dane dotyczące pozycji dok magazynowych
        /// </summary>
        /// <param name="dane">Wynik zapytania SQL</param>
        /// <returns></returns>
        public List<DokumentMagazynowyPozycja> F_przetlumaczPozycjeMagazynowe(SqlDataReader dane)
        {
            List<DokumentMagazynowyPozycja> Wynik = new List<DokumentMagazynowyPozycja>();
            while (dane.Read())
            {
                DokumentMagazynowyPozycja poz = new DokumentMagazynowyPozycja();
                poz.Towar = new Forest.Obiekty.Towar();
                poz.Towar.Id = int.Parse(dane["Towar"].ToString());
                // The NULL check on Typ is made by ordinal 4 while its value is read by name, so
                // the query must put Typ at index 4. A NULL counts as code 1. The recycling flag
                // is read from index 7 as a bit, and a NULL there means false.
                poz.Towar.Typ = F_przetlumaczTypTowaruGT(dane.IsDBNull(4) ? 1 : (int)dane["Typ"]);
                poz.Towar.StanowiOplateRecyklingowa = !dane.IsDBNull(7) && dane.GetBoolean(7);
                poz.Towar.OplataPodlegajacaVat = poz.Towar.StanowiOplateRecyklingowa;
                poz.JednostkaMiary = new Forest.Obiekty.JednostkaMiary();
                // The unit name is taken from JednostkaSprz, the sale unit, even when the quantity
                // below is rescaled.
                poz.JednostkaMiary.Nazwa = dane["JednostkaSprz"].ToString();
                decimal ilosc = decimal.Parse(dane["IloscSpodziewana"].ToString());
               
                String jednostkaSprz = dane["JednostkaSprz"].ToString();
                String jednostkaWyb = dane["JednostkaWyb"].ToString();

                // The same unit rescaling as in F_przetlumaczPozycje, applied to IloscSpodziewana,
                // with no sign change for corrections and no catch around the row.
                if (jednostkaSprz != jednostkaWyb)
                { 
                    decimal przelSprz, przelWyb;

                        if (!decimal.TryParse(dane["przelicznikJednSprz"].ToString(), out przelSprz))
                            przelSprz = 1.0m;
                        if (!decimal.TryParse(dane["przelicznikJednWyb"].ToString(), out przelWyb))
                            przelWyb = 1.0m;

                        poz.Ilosc = Decimal.Round(ilosc * przelWyb / przelSprz, 3, MidpointRounding.AwayFromZero);
                }
                else
                { 
                    poz.Ilosc = ilosc;
                }
                Wynik.Add(poz);
            }
            dane.Close();
            dane.Dispose();
            return Wynik;
        }

        /// <summary>
        /// Tłumaczy dane dotyczące dokumentów magazynowych
        /// </summary>
        /// <param name="dane">Wynik zapytania SQL</param>
        /// <returns></returns>
        public Dictionary<int, DokumentMagazynowy> F_przetlumaczDokumentyMagazynowe(SqlDataReader dane, DateTime dataOd)
        {
            Dictionary<int, DokumentMagazynowy> Wynik = new Dictionary<int, DokumentMagazynowy>();
            // doc is declared outside the loop so the catch can log the number of the document
            // being built when a row fails.
            DokumentMagazynowy doc = new DokumentMagazynowy();
            try
            {
                while (dane.Read())
                {
                    doc = new DokumentMagazynowy();

                    int wstawianePrzesunieciemTyp = int.Parse(dane["Typ"].ToString());
                    int wstawianiePrzesunieciemPodTyp = int.Parse(dane["PodTyp"].ToString());

                    // Type codes map as follows: 12 gives zaleznyPW, 13 zaleznyRW, 9
                    // przesuniecieMM and 35 rw. For 10 and 11 the PodTyp also counts: 10/1 gives
                    // pwo, 10/2 wz and 11/1 pz. Anything else, such as 11/2 or 10/3, is inny.
                    if (wstawianePrzesunieciemTyp == 12)
                    {
                        doc.Typ = DokumentMagazynowyEnum.zaleznyPW;
                    }
                    else if (wstawianePrzesunieciemTyp == 13)
                    {
                        doc.Typ = DokumentMagazynowyEnum.zaleznyRW;
                    }
                    else if (wstawianePrzesunieciemTyp == 9)
                    {
                        doc.Typ = DokumentMagazynowyEnum.przesuniecieMM;
                    }
                    else if (wstawianePrzesunieciemTyp == 10 && wstawianiePrzesunieciemPodTyp == 1)
                    {
                        doc.Typ = DokumentMagazynowyEnum.pwo;
                    }
                    else if (wstawianePrzesunieciemTyp == 10 && wstawianiePrzesunieciemPodTyp == 2)
                    {
                        doc.Typ = DokumentMagazynowyEnum.wz;
                    }
                    else if (wstawianePrzesunieciemTyp == 11 && wstawianiePrzesunieciemPodTyp == 1)
                    {
                        doc.Typ = DokumentMagazynowyEnum.pz;
                    }
                    else if (wstawianePrzesunieciemTyp == 35)
                    {
                        doc.Typ = DokumentMagazynowyEnum.rw;
                    }
                    else
                    {
                        doc.Typ = DokumentMagazynowyEnum.inny;
                    }

                    doc.DataUtworzenia = DateTime.Parse(dane["DataUtworzenia"].ToString());

                    // Documents of these four types created before dataOd are skipped entirely,
                    // comparing date parts only. Example: with dataOd at 10:00 on some day, a pz
                    // created at 08:00 that same day is kept. Every other type is kept whatever
                    // its date.
                    if (doc.Typ == DokumentMagazynowyEnum.zaleznyPW || doc.Typ == DokumentMagazynowyEnum.zaleznyRW || doc.Typ == DokumentMagazynowyEnum.pz || doc.Typ == DokumentMagazynowyEnum.pwo)
                    {
                        if (doc.DataUtworzenia.Date < dataOd.Date)
                            continue;
                    }

                    // For a shift document Zrodlo is a warehouse id. ZwrotMM equal to 1 turns the
                    // document into zwrotMM, which happens after the date filter, so returns are
                    // never filtered by date.
                    if (doc.Typ == DokumentMagazynowyEnum.przesuniecieMM)
                    {
                        doc.MagazynZrodlowyDocelowy = new Magazyn();
                        doc.MagazynZrodlowyDocelowy.Id = (int)dane["Zrodlo"];

                        if ((int)dane["ZwrotMM"] == 1)
                            doc.Typ = DokumentMagazynowyEnum.zwrotMM;
                    }
                    else
                    {
                        doc.Dostawca = new Podmiot();
                        // For any other type, Zrodlo is the supplier id. A NULL or non-int value
                        // fails the unboxing cast and gives -1.
                        try
                        {
                            doc.Dostawca.Id = (int)dane["Zrodlo"];
                        }
                        catch
                        {
                            doc.Dostawca.Id = -1;
                        }
                    }

                    // Only rw fills the outgoing id and number fields. Every other type, wz and
                    // shifts included, fills the incoming ones. The dictionary key at the end
                    // follows the same split.
                    if (doc.Typ == DokumentMagazynowyEnum.rw)
                    {
                        doc.IdZewnetrzneRozchod = int.Parse(dane["Id"].ToString());
                        doc.NumerRozchod = dane["nrPelny"].ToString();
                        doc.NrRozchod = int.Parse(dane["numer"].ToString());
                    }
                    else
                    {
                        doc.IdZewnetrznePrzychod = int.Parse(dane["Id"].ToString());
                        doc.NumerPrzychod = dane["nrPelny"].ToString();
                        doc.NrPrzychod = int.Parse(dane["numer"].ToString());
                    }
                    doc.Uwagi = dane["Uwagi"].ToString();
                    doc.Utworzyl = new Uzytkownik();
                    // The issuer arrives as text and is stored in Imie. No user id is resolved
                    // here.
                    doc.Utworzyl.Imie = dane["Wystawil"].ToString();


                    // A NULL category becomes KategoriaDokumentu.Brak instead of null.
                    if (dane["KategoriaId"] == DBNull.Value)
                    {
                        doc.Kategoria = KategoriaDokumentu.Brak;
                    }
                    else
                    {
                        doc.Kategoria = new KategoriaDokumentu((int)dane["KategoriaId"], null);
                    }

                    if (dane["DoDokId"] != DBNull.Value)
                    {
                        doc.DoDokId = (int?)dane["DoDokId"];
                    }


                    //dokument z FST maja Wlasny = false i pakiet dokumentu jest przetwarzany
                    doc.Wlasny = false;

                    // These six types start as wysylany and every other type starts as roboczy.
                    // Example: Typ 10 with PodTyp 2 maps to wz, which is roboczy and is keyed by
                    // IdZewnetrznePrzychod.
                    if (doc.Typ == DokumentMagazynowyEnum.pwo ||
                        doc.Typ == DokumentMagazynowyEnum.pz ||
                        doc.Typ == DokumentMagazynowyEnum.otwarcieRezerwacji ||
                        doc.Typ == DokumentMagazynowyEnum.zwrotMM ||
                        doc.Typ == DokumentMagazynowyEnum.zaleznyPW ||
                        doc.Typ == DokumentMagazynowyEnum.zaleznyRW)
                    {
                        doc.Status = DokumentMagazynowy.SyncStatusEnum.wysylany;
                    }
                    else
                    {
                        doc.Status = DokumentMagazynowy.SyncStatusEnum.roboczy;
                    }

                    // The key comes from the field set above. A repeated id throws
                    // ArgumentException, which the catch closes the reader for and rethrows.
                    if(doc.Typ == DokumentMagazynowyEnum.rw)
                        Wynik.Add(doc.IdZewnetrzneRozchod.Value, doc);
                    else
                        Wynik.Add(doc.IdZewnetrznePrzychod.Value, doc);
                }
            }
            catch (Exception ex)
            {
                dane.Close();
                dane.Dispose();
                log.Error("tlumaczenie dokumentow magazynowych " + doc.NumerPrzychod);
                throw ex;
            }
            dane.Close();
            dane.Dispose();
            return Wynik;
        }

        /// <summary>
        /// Tłumaczy dane dotyczące identyfikatorow elementow
        /// </summary>
        /// <param name="dane">Wynik zapytania SQL</param>
        /// <returns></returns>
        public List<int> F_przetlumaczId(SqlDataReader dane)
        {
            List<int> Wynik = new List<int>();
            while (dane.Read())
            {
                // NULL ids are skipped. Any other value is unboxed, so the column must be int.
                if (dane["Id"] != DBNull.Value)
                    Wynik.Add((int)dane["Id"]);
            }
            dane.Close();
            dane.Dispose();
            return Wynik;
        }

        /// <summary>
        /// Tłumaczy pojedynczy napis
        /// </summary>
        /// <param name="dane">Wynik zapytania SQL</param>
        /// <returns></returns>
        public string F_przetlumaczString(SqlDataReader dane)
        {
            // Only the first row matters. The result of Read is not checked, so an empty result
            // makes the indexer throw InvalidOperationException. The reader is left open.
            dane.Read();
            return dane["napis"].ToString();
        }

        /// <summary>
        /// Scans the reader's schema table for an exact, case-sensitive name match. The schema is
        /// fetched anew on each call, so calling this once per row, as the promotion code does,
        /// repeats that work.
        /// </summary>
        public static bool MaKolumne(SqlDataReader Reader, string ColumnName)
        {
            foreach (System.Data.DataRow Row in Reader.GetSchemaTable().Rows)
            {
                if (Row["ColumnName"].ToString() == ColumnName)
                    return true;
            } //Still here? Column not found. 
            return false;
        }

        public List<Promocja> F_przetlumaczNowePromocjeSysZewn(SqlDataReader dane)
        {
            var wynik = new List<Promocja>();

            while (dane.Read())
            {
                var pr = new Promocja();
                pr.Id = (Int32)dane["pc_Id"];
                // A NULL name becomes an empty string and a NULL discount becomes 0. pc_Id and
                // pc_Nieaktywna must be present and exactly int and bit.
                pr.Nazwa = (dane["pc_Nazwa"] == DBNull.Value) ? "" : (string)dane["pc_Nazwa"];
                pr.Rabat = (dane["pc_Rabat"] == DBNull.Value) ? 0 : (decimal)dane["pc_Rabat"];
                pr.DataOd = dane["pc_Od"] != DBNull.Value ? Convert.ToDateTime(dane["pc_Od"]) : (DateTime?)null;
                pr.DataDo = dane["pc_Do"] != DBNull.Value ? Convert.ToDateTime(dane["pc_Do"]) : (DateTime?)null;
                pr.Nieaktywna = (Boolean)dane["pc_Nieaktywna"];
                // Each row contributes at most one price-level id to ListaIdCennikow, which
                // F_przetlumaczNazwyCennikow later turns into names.
                if (dane["pc_CenyPoziom"] != DBNull.Value)
                    pr.ListaIdCennikow.Add((Int32)dane["pc_CenyPoziom"]);

                // The recurrence columns are read only when the query has pc_OgraniczonaCzasowo,
                // so readers without the newer columns still load their basic promotion data.
                if (MaKolumne(dane, "pc_OgraniczonaCzasowo"))
                {
                    pr.OgraniczonaCzasowo = (Boolean)dane["pc_OgraniczonaCzasowo"];
                    // When the promotion is not time-limited, DataOd and DataDo are cleared even
                    // if the columns held dates.
                    if (!pr.OgraniczonaCzasowo)
                    {
                        pr.DataOd = null;
                        pr.DataDo = null;
                    }
                    pr.Interwal = (Int32)dane["pc_Interwal"];
                    pr.CalyDzien = (Boolean)dane["pc_CalyDzien"];
                    pr.Robocze = (Boolean)dane["pc_Robocze"];
                    pr.PoczatekZCyklu = dane["pc_PoczatekZCyklu"] != DBNull.Value ? Convert.ToDateTime(dane["pc_PoczatekZCyklu"]) : (DateTime?)null;
                    pr.CoIle = (Int32)dane["pc_CoIle"];
                    // The 7-bit mask is rotated left by one: bit 6 moves to bit 0, and bits 0 to 5
                    // move up one place. Example: 65 (bits 6 and 0) gives w = 1 and (130 & 127) =
                    // 2, so the result is 3. The test (dzTyg >> 6) == 1 holds only when no bit
                    // above 6 is set.
                    var dzTyg = (Int32)dane["pc_DniTygodnia"];
                    var w = (dzTyg >> 6) == 1 ? 1 : 0;
                    dzTyg = (dzTyg << 1) & 127;
                    pr.DniTygodnia = dzTyg | w;

                    // A day number of 0 stays 0, and any other n becomes the single bit 1 << (n -
                    // 1). Example: 3 gives 4 and 1 gives 1.
                    pr.DzienMiesiaca = ((Int32)dane["pc_DzienMiesiaca"] == 0) ? 0 : 1 << ((Int32)dane["pc_DzienMiesiaca"] - 1);
                    pr.DefinicjaZlozona = (Boolean)dane["pc_DefinicjaZlozona"];
                    pr.DzienPorzadek = (Int32)dane["pc_DzienPorzadek"];
                    pr.DzienRodzaj = (Int32)dane["pc_DzienRodzaj"];
                    // Only Interwal 4 keeps a month, as the bit 1 << pc_Miesiac, with no minus
                    // one, unlike the day: 2 gives 4. Every other interval stores -1.
                    pr.Miesiac = (pr.Interwal == 4) ? 1 << ((Int32)dane["pc_Miesiac"]) : -1;
                    pr.RodzajPowtorzen = (Int32)dane["pc_RodzajPowtorzen"];
                    pr.IlePowtorzen = (Int32)dane["pc_IlePowtorzen"];
                    pr.KoniecPowtorzen = dane["pc_KoniecPowtorzen"] != DBNull.Value ? Convert.ToDateTime(dane["pc_KoniecPowtorzen"]) : (DateTime?)null;
                }

                // A contractor group on the row is attached directly. Without one, pc_WyborKh
                // decides the flag: false means any contractor group qualifies.
                if (dane["pc_KhGrId"] != DBNull.Value)
                    pr.DodajDoGrupKontrahentow((Int32)dane["pc_KhGrId"]);
                else pr.CzyDowolnaGrKh = !(bool)dane["pc_WyborKh"];

                // The same rule for product groups, with pc_WyborTw setting CzyDowolnaGrTw.
                if (dane["pc_TwGrId"] != DBNull.Value)
                    pr.DodajDoGrupTowarow((Int32)dane["pc_TwGrId"]);
                else pr.CzyDowolnaGrTw = !(bool)dane["pc_WyborTw"];

                wynik.Add(pr);
            }

            // The reader is not closed here.
            return wynik;         
        }

        /// <summary>
        /// Reads the same Promocja fields from plain column names, with no column-presence check,
        /// so every listed column must exist. DniTygodnia, DzienMiesiaca and Miesiac are copied
        /// unchanged, without the bit changes of F_przetlumaczNowePromocjeSysZewn. Products,
        /// contractors and their groups are attached by the follow-up methods, and the reader is
        /// left open.
        /// </summary>
        public List<Promocja> F_przetlumaczNowePromocjeForest(SqlDataReader dane)
        {
            var wynik = new List<Promocja>();

            while (dane.Read())
            {
                var pr = new Promocja();
                pr.Id = (Int32)dane["Id"];
                pr.Nazwa = (dane["Nazwa"] == DBNull.Value) ? "" : (string)dane["Nazwa"];
                pr.Rabat = (dane["Rabat"] == DBNull.Value) ? 0 : (decimal)dane["Rabat"];
                pr.DataOd = dane["Od"] != DBNull.Value ? Convert.ToDateTime(dane["Od"]) : (DateTime?)null;
                pr.DataDo = dane["Do"] != DBNull.Value ? Convert.ToDateTime(dane["Do"]) : (DateTime?)null;
                pr.Nieaktywna = (Boolean)dane["Nieaktywna"];
                pr.CennikId = dane["CennikId"] != DBNull.Value ? (Int32?)dane["CennikId"] : null;
                pr.CennikNazwa = (dane["CennikNazwa"] == DBNull.Value) ? "" : (string)dane["CennikNazwa"];
                pr.OgraniczonaCzasowo = (Boolean)dane["OgraniczonaCzasowo"];
                pr.Interwal = (Int32)dane["Interwal"];
                pr.CalyDzien = (Boolean)dane["CalyDzien"];
                pr.Robocze = (Boolean)dane["Robocze"];
                pr.PoczatekZCyklu = dane["PoczatekZCyklu"] != DBNull.Value ? Convert.ToDateTime(dane["PoczatekZCyklu"]) : (DateTime?)null;
                pr.CoIle = (Int32)dane["CoIle"];
                pr.DniTygodnia = (Int32)dane["DniTygodnia"];
                pr.DzienMiesiaca = (Int32)dane["DzienMiesiaca"];
                pr.DefinicjaZlozona = (Boolean)dane["DefinicjaZlozona"];
                pr.DzienPorzadek = (Int32)dane["DzienPorzadek"];
                pr.DzienRodzaj = (Int32)dane["DzienRodzaj"];
                pr.Miesiac = (Int32)dane["Miesiac"];
                pr.RodzajPowtorzen = (Int32)dane["RodzajPowtorzen"];
                pr.IlePowtorzen = (Int32)dane["IlePowtorzen"];
                pr.KoniecPowtorzen = dane["KoniecPowtorzen"] != DBNull.Value ? Convert.ToDateTime(dane["KoniecPowtorzen"]) : (DateTime?)null;
                pr.CzyDowolnaGrKh = (Boolean)dane["CzyDowolnaGrKh"];
                pr.CzyDowolnaGrTw = (Boolean)dane["CzyDowolnaGrTw"];

                wynik.Add(pr);
            }

            return wynik;
        }

        /// <summary>
        /// Each row may attach a product, a contractor or both to the promotion named by
        /// IdPromocja. Rows whose promotion is not in the list are ignored. Find is a linear
        /// search, so each row scans the list.
        /// </summary>
        public void F_przetlumaczTowaryiKontrahentowNowychPromocji(ref List<Promocja> nowePromocje, SqlDataReader dane)
        {
            while (dane.Read())
            {
                Promocja pr;
                if (dane["IdTowar"] != DBNull.Value)
                {
                    pr = nowePromocje.Find(p => p.Id == (Int32)dane["IdPromocja"]);
                    if (pr != null)
                    {
                        pr.DodajDoTowarow((Int32)dane["IdTowar"]);
                    }
                } 
                if(dane["IdKontrahent"] != DBNull.Value)
                {
                    pr = nowePromocje.Find(p => p.Id == (Int32)dane["IdPromocja"]);
                    if (pr != null)
                    {
                        pr.DodajDoKontrahentow((Int32)dane["IdKontrahent"]);
                    }
                }
            }
            }

        /// <summary>
        /// CzyGrupa decides whether IdTowar is a product group or a single product. Unlike
        /// F_przetlumaczTowaryiKontrahentowNowychPromocji, the result of Find is used directly, so
        /// an IdPromocja missing from the list throws NullReferenceException.
        /// </summary>
        public void F_przetlumaczTowaryiGrTwNowychPromocji(ref List<Promocja> nowePromocje, SqlDataReader dane)
    {
        while (dane.Read())
        {
            if ((bool)dane["CzyGrupa"])
            {
                        nowePromocje.Find(p => p.Id == (Int32)dane["IdPromocja"]).DodajDoGrupTowarow((Int32)dane["IdTowar"]);
                    }
            else
            {
                        nowePromocje.Find(p => p.Id == (Int32)dane["IdPromocja"]).DodajDoTowarow((Int32)dane["IdTowar"]);
                    }
                }
            }

        /// <summary>
        /// The same rule for contractors: CzyGrupa decides between a contractor group and a single
        /// contractor, and an unknown IdPromocja throws NullReferenceException.
        /// </summary>
        public void F_przetlumaczKontrahentowiGrKhNowychPromocji(ref List<Promocja> nowePromocje, SqlDataReader dane)
    {
        while (dane.Read())
        {
            if ((bool)dane["CzyGrupa"])
            {
                        nowePromocje.Find(p => p.Id == (Int32)dane["IdPromocja"]).DodajDoGrupKontrahentow((Int32)dane["IdKontrahent"]);
                    }
            else
            {
                        nowePromocje.Find(p => p.Id == (Int32)dane["IdPromocja"]).DodajDoKontrahentow((Int32)dane["IdKontrahent"]);
                    }
                }
            }

        /// <summary>
        /// Reads one row whose columns are named twp_NazwaCeny followed by a price-level id. Each
        /// matching name plus ", " is appended to every promotion that lists that id, and ids
        /// without a column are skipped. Example: ListaIdCennikow [2, 5] with names "Detal" and
        /// "Hurt" appends "Detal, Hurt, ". The result of Read is not checked and the reader is left
        /// open.
        /// </summary>
        internal void F_przetlumaczNazwyCennikow(ref List<Promocja> nowePromocje, SqlDataReader dane)
    {
        dane.Read();

        foreach (Promocja pr in nowePromocje)
        {
            foreach (Int32 cId in pr.ListaIdCennikow)
            {
                if(MaKolumne(dane, "twp_NazwaCeny"+cId))
                    pr.CennikNazwa = pr.CennikNazwa + (string)dane["twp_NazwaCeny"+cId] + ", ";
            }
        }

        }

        #endregion
    }


}
