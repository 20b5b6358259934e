/*
 * Reads price lists and their prices, turns images into byte arrays, and writes dictionary records
 * (currencies, payment forms, units, VAT rates, product groups and contractor groups) to SQL
 * Server. Every database method follows one pattern. It resets the out Wynik to TypBledu.BRAK,
 * opens its own connection from settings.ConnectionString, and fetches the SQL text and command
 * type by a fixed name through m_zapytaniaHandler. It then runs the command and closes the
 * connection in finally. Exceptions are caught inside each method and turned into a Wynik through
 * F_ustawDaneBledu, with null or nothing returned. Writers loop over their input list reusing one
 * command, and most wrap the whole list in a single transaction.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Forest.Common.DB;
using System.Data;
using System.Drawing;
using Forest.Obiekty;
using Forest.Common;
using log4net;
using System.IO;
using System.Drawing.Imaging;

namespace Forest.Synchronizator
{
  public partial class ForestDB
  {
    /// <summary>
    /// Pobiera informację o głównym cenniku
    /// </summary>
    /// <param name="cennikId">Id cennika głównego</param>
    /// <param name="wynik">Informacja o ewentualnym błędzie</param>
    /// <returns>Obiekt reprezentujący cennik</returns>
    public Cennik F_pobierzCennikGlowny(int cennikId, out Wynik wynik)
    {
      // Starting as BRAK means the success path hands wynik back untouched; only a catch block
      // replaces it with error data.
      wynik = new Wynik();
      wynik.RodzajBledu = Wynik.TypBledu.BRAK;
      // One name selects both the SQL text and its CommandType from m_zapytaniaHandler, and the
      // same name is handed to the error record on SqlException.
      string nazwaZapytania = "cennikNadrzedny";
      // Declared outside try so that finally can still close it after any exception.
      SqlConnection polaczenie = null;
      try
      {
        // Each call opens a fresh connection and releases it in finally; no connection is kept
        // between calls.
        polaczenie = new SqlConnection(settings.ConnectionString);
        polaczenie.Open();

        // The handler is asked twice for the same name, once for Tresc and once for TypZapytania;
        // CommandTimeout comes from the shared static UstawieniaDodatkowe.Instancja, so every
        // query here uses one configured limit.
        SqlCommand zapytanie = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, polaczenie)
        {
          CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania,
          CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout
        };
        zapytanie.Parameters.Clear();
        // Only the first translated row is used, so the query is run for a single id.
        zapytanie.Parameters.AddWithValue("@id", cennikId);
        SqlDataReader dane = zapytanie.ExecuteReader();

        // The translator consumes the open reader here, before finally closes the connection,
        // because a return expression is evaluated before finally runs. Only element 0 is
        // returned; if the translated list is empty the indexer throws and the general catch turns
        // that into a null result with an error in wynik.
        return m_translator.F_przetlumaczCenniki(dane)[0];
      }
      catch (BrakZapytaniaException blad)
      {
        // BrakZapytaniaException is recorded without a query name, while the other catches pass
        // the query name for SqlException and the literal "blad" for anything else.
        wynik = F_ustawDaneBledu(blad);
        return null;
      }
      catch (SqlException blad)
      {
        wynik = F_ustawDaneBledu(blad, nazwaZapytania);
        return null;
      }
      catch (Exception blad)
      {
        // Anything not caught above, including an empty result at index 0, lands here and yields
        // null.
        wynik = F_ustawDaneBledu(blad, "blad");
        return null;
      }
      finally
      {
        // polaczenie stays null if the SqlConnection constructor throws, so the check keeps
        // finally from failing; Close then Dispose runs on both the success and the error paths.
        if (polaczenie != null)
        {
          polaczenie.Close();
          polaczenie.Dispose();
        }
      }
    }

    /// <summary>
    /// Pobiera listę cenników podrzędnych.
    /// </summary>
    /// <param name="cennikRoot">Id głównego nadrzędnego cennika.</param>
    /// <param name="wynik">Flaga wskazująca, że wystąpił błąd.</param>
    /// <returns>Lista cenników.</returns>
    public List<Cennik> F_pobierzCennikiPodrzedne(int cennikRoot, out Wynik wynik)
    {
      wynik = new Wynik();
      wynik.RodzajBledu = Wynik.TypBledu.BRAK;
      string nazwaZapytania = "cennikiPodrzedne";
      SqlConnection polaczenie = null;
      try
      {
        polaczenie = new SqlConnection(settings.ConnectionString);
        polaczenie.Open();

        SqlCommand zapytanie = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, polaczenie)
        {
          CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania,
          CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout
        };
        // @nadrzedny carries the root price list id; unlike F_pobierzCennikGlowny, every
        // translated row is returned, not only the first.
        zapytanie.Parameters.AddWithValue("@nadrzedny", cennikRoot);
        SqlDataReader dane = zapytanie.ExecuteReader();

        return m_translator.F_przetlumaczCenniki(dane);
      }
      catch (BrakZapytaniaException blad)
      {
        wynik = F_ustawDaneBledu(blad);
        // A null list signals failure here, so callers should check wynik.RodzajBledu before
        // iterating.
        return null;
      }
      catch (SqlException blad)
      {
        wynik = F_ustawDaneBledu(blad, nazwaZapytania);
        return null;
      }
      catch (Exception blad)
      {
        wynik = F_ustawDaneBledu(blad, "blad");
        return null;
      }
      finally
      {
        if (polaczenie != null)
        {
          polaczenie.Close();
          polaczenie.Dispose();
        }
      }
    }

    /// <summary>
    /// Pobiera ceny przypisane do danego cennika.
    /// </summary>
    /// <param name="cennikId">Id cennika.</param>
    /// <param name="wynik">Flaga wskazująca, że wystąpił błąd.</param>
    /// <returns>Lista cen.</returns>
    public Dictionary<int, Cena> F_pobierzCenyCennika(int cennikId, out Wynik wynik)
    {
      wynik = new Wynik();
      wynik.RodzajBledu = Wynik.TypBledu.BRAK;
      string nazwaZapytania = "cenyCennika";
      string zapytaniepomoc = null;
      SqlConnection polaczenie = null;
      try
      {
        polaczenie = new SqlConnection(settings.ConnectionString);
        polaczenie.Open();
        SqlCommand zapytanie = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, polaczenie)
        {
          CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania,
          CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout
        };
        zapytanie.Parameters.Clear();
        zapytanie.Parameters.AddWithValue("@cennik", cennikId);
        SqlDataReader dane = zapytanie.ExecuteReader();

        // The translator builds a keyed dictionary instead of a list, again while the connection
        // is still open.
        return m_translator.F_przetlumaczCeny(dane);
      }
      catch (BrakZapytaniaException blad)
      {
        wynik = F_ustawDaneBledu(blad);
        return null;
      }
      catch (SqlException blad)
      {
        wynik = F_ustawDaneBledu(blad, zapytaniepomoc);
        return null;
      }
      catch (Exception blad)
      {
        // Here the general catch passes the query name rather than the literal "blad" used by the
        // two price-list reads.
        wynik = F_ustawDaneBledu(blad, nazwaZapytania);
        return null;
      }
      finally
      {
        if (polaczenie != null)
        {
          polaczenie.Close();
          polaczenie.Dispose();
        }
      }
    }
    /// <summary>
    /// Konwertuje obiekt klasy Image na tablice bajtów.
    /// </summary>
    /// <param name="zdjecie">Obiekt do konwersji.</param>
    /// <param name="format">Format wynikowego obiektu.</param>
    /// <returns>Tablica bajtów reprezentująca obrazek.</returns>
    public static byte[] F_konwertujNaStrumien(Bitmap zdjecie, ImageFormat format)
    {
      // A null image returns null without logging, which is the same value a failed save returns,
      // so the result alone cannot tell the two cases apart.
      if (zdjecie == null)
        return null;
      byte[] result;
      try
      {
        // The image is encoded into memory in the requested format, and ToArray copies the whole
        // stream content regardless of the current position.
        using (MemoryStream ms = new MemoryStream())
        {
          zdjecie.Save(ms, format);
          result = ms.ToArray();
          ms.Close();
        }
      }
      catch (Exception e)
      {
        // Encoding errors are logged through the shared log and turned into null instead of being
        // thrown to the caller.
        log.Error("konwersja na strumien ", e);
        return null;
      }
      return result;
    }

    /// <summary>
    /// Konwertuje obiekt klasy Image na tablice bajtów.
    /// </summary>
    /// <param name="zdjecie">Obiekt do konwersji.</param>
    /// <param name="format">Format wynikowego obiektu.</param>
    /// <returns>Tablica bajtów reprezentująca obrazek.</returns>
    public static byte[] F_konwertujNaStrumien(Image zdjecie, ImageFormat format)
    {
      // Same body as the Bitmap overload; since Bitmap derives from Image, a Bitmap argument binds
      // to the overload above and any other Image binds to this one.
      if (zdjecie == null)
        return null;
      byte[] result;
      try
      {
        using (MemoryStream ms = new MemoryStream())
        {
          zdjecie.Save(ms, format);
          result = ms.ToArray();
          ms.Close();
        }
      }
      catch (Exception e)
      {
        log.Error("konwersja na strumien ", e);
        return null;
      }
      return result;
    }

    #region Pozostałe

    ///<summary>
    /// Funkcja służąca do dodawania walut wraz z możliwością wychwycenia niepowodzenia.   
    ///</summary> 
    public void F_wstawWaluty(List<Waluta> listaWalut, out Wynik wynik)
    {
      wynik = new Wynik();
      wynik.RodzajBledu = Wynik.TypBledu.BRAK;
      SqlConnection polaczenie = null;
      string nazwazapytania = "walutywstaw";
      string zapytanie = null;
      // transakcja stays null until BeginTransaction succeeds, so the catches roll back only when
      // a transaction actually exists.
      SqlTransaction transakcja = null;
      try
      {
        polaczenie = new SqlConnection(settings.ConnectionString);
        polaczenie.Open();
        zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwazapytania).Tresc;
        // All currencies of the list are inserted inside this one transaction, so a failure on any
        // of them undoes those already executed.
        transakcja = polaczenie.BeginTransaction();
        // The command must be given the transaction, because SqlClient refuses to run a command on
        // a connection that has a pending local transaction unless the command is enlisted in it.
        SqlCommand sqlzapytanie = new SqlCommand(zapytanie, polaczenie, transakcja)
        {
          CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwazapytania).TypZapytania,
          CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout
        };
        foreach (Waluta w in listaWalut)
        {
          // Clearing before each row is required; without it AddWithValue would add a second
          // @symbol and the reused command would hold duplicate parameter names.
          sqlzapytanie.Parameters.Clear();
          sqlzapytanie.Parameters.AddWithValue("@symbol", w.Symbol);
          sqlzapytanie.Parameters.AddWithValue("@nazwa", w.Nazwa);
          // Runs once per currency; a SqlException on, say, the third currency rolls back the
          // first two. An empty list executes nothing and still commits.
          sqlzapytanie.ExecuteNonQuery();
        }
        transakcja.Commit();
        return;
      }
      catch (BrakZapytaniaException blad)
      {
        if (transakcja != null)
          transakcja.Rollback();
        wynik = F_ustawDaneBledu(blad);
        return;
      }
      catch (SqlException blad)
      {
        if (transakcja != null)
          transakcja.Rollback();
        // The SQL text goes to the error record; if Open itself threw, the lookup has not run yet
        // and the text is still null.
        wynik = F_ustawDaneBledu(blad, zapytanie);
        return;
      }
      catch (Exception blad)
      {
        if (transakcja != null)
          transakcja.Rollback();
        // Rollback comes before the error is recorded, so no partial list remains in the database
        // whatever the exception type.
        wynik = F_ustawDaneBledu(blad, nazwazapytania);
        return;
      }
      finally
      {
        if (polaczenie != null)
        {
          polaczenie.Close();
          polaczenie.Dispose();
        }
      }
    }

    ///<summary>
    /// Funkcja służąca do dodawania form płatności wraz z możliwością wychwycenia niepowodzenia.   
    ///</summary> 
    public void F_wstawFormyPlatnosci(List<FormaPlatnosciZewn> listaWalut, out Wynik wynik)
    {
      wynik = new Wynik();
      wynik.RodzajBledu = Wynik.TypBledu.BRAK;
      SqlConnection polaczenie = null;
      string nazwazapytania = "formyPlatnosciWstaw";
      string zapytanie = null;
      SqlTransaction transakcja = null;
      try
      {
        polaczenie = new SqlConnection(settings.ConnectionString);
        polaczenie.Open();
        zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwazapytania).Tresc;
        transakcja = polaczenie.BeginTransaction();
        SqlCommand sqlzapytanie = new SqlCommand(zapytanie, polaczenie, transakcja)
        {
          CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwazapytania).TypZapytania,
          CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout
        };
        foreach (FormaPlatnosciZewn w in listaWalut)
        {
          sqlzapytanie.Parameters.Clear();
          sqlzapytanie.Parameters.AddWithValue("@nazwa", w.Nazwa);
          sqlzapytanie.Parameters.AddWithValue("@termin", w.Termin);
          sqlzapytanie.Parameters.AddWithValue("@typ", w.Typ);
          // An institution Id of -1 is sent as SQL NULL; any other id, 0 included, is sent as is.
          // w.Instytucja must itself be non-null, otherwise reading Id throws and the general
          // catch rolls back every form in the list.
          if (w.Instytucja.Id != -1)
            sqlzapytanie.Parameters.AddWithValue("@instytucja", w.Instytucja.Id);
          else
            sqlzapytanie.Parameters.AddWithValue("@instytucja", DBNull.Value);
          sqlzapytanie.Parameters.AddWithValue("@id", w.Id);
          sqlzapytanie.ExecuteNonQuery();
        }
        transakcja.Commit();
        return;
      }
      catch (BrakZapytaniaException blad)
      {
        if (transakcja != null)
          transakcja.Rollback();
        wynik = F_ustawDaneBledu(blad);
        return;
      }
      catch (SqlException blad)
      {
        if (transakcja != null)
          transakcja.Rollback();
        wynik = F_ustawDaneBledu(blad, zapytanie);
        return;
      }
      catch (Exception blad)
      {
        if (transakcja != null)
          transakcja.Rollback();
        wynik = F_ustawDaneBledu(blad, nazwazapytania);
        return;
      }
      finally
      {
        if (polaczenie != null)
        {
          polaczenie.Close();
          polaczenie.Dispose();
        }
      }
    }

    ///<summary>
    /// Funkcja służąca do aktualizacji walut wraz z możliwością wychwycenia niepowodzenia.   
    ///</summary>  
    public void F_aktualizujWaluty(List<Waluta> listaWalut, out Wynik wynik)
    {
      wynik = new Wynik();
      wynik.RodzajBledu = Wynik.TypBledu.BRAK;
      string nazwazapytania = "walutyaktualizuj";
      string zapytanie = null;
      SqlConnection polaczenie = null;
      SqlTransaction transakcja = null;
      try
      {
        polaczenie = new SqlConnection(settings.ConnectionString);
        polaczenie.Open();
        zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwazapytania).Tresc;
        transakcja = polaczenie.BeginTransaction();
        SqlCommand sqlzapytanie = new SqlCommand(zapytanie, polaczenie, transakcja)
        {
          CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwazapytania).TypZapytania,
          CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout
        };

        // Same two parameters as F_wstawWaluty; how a row is matched for update is decided
        // entirely by the walutyaktualizuj query text.
        foreach (Waluta w in listaWalut)
        {
          sqlzapytanie.Parameters.Clear();
          sqlzapytanie.Parameters.AddWithValue("@symbol", w.Symbol);
          sqlzapytanie.Parameters.AddWithValue("@nazwa", w.Nazwa);
          sqlzapytanie.ExecuteNonQuery();
        }
        transakcja.Commit();
        return;
      }
      catch (BrakZapytaniaException blad)
      {
        if (transakcja != null)
          transakcja.Rollback();
        wynik = F_ustawDaneBledu(blad);
        return;
      }
      catch (SqlException blad)
      {
        if (transakcja != null)
          transakcja.Rollback();
        wynik = F_ustawDaneBledu(blad, zapytanie);
        return;
      }
      catch (Exception blad)
      {
        if (transakcja != null)
          transakcja.Rollback();
        wynik = F_ustawDaneBledu(blad, nazwazapytania);
        return;
      }
      finally
      {
        if (polaczenie != null)
        {
          polaczenie.Close();
          polaczenie.Dispose();
        }
      }
    }
    /// <summary>
    /// Funkcja służąca do aktualizacji form płatności wraz z możliwością wychwycenia niepowodzenia.
    /// </summary>
    /// <param name="listaWalut">Lista zdefiniowanych przez kontrahenta form płatności.</param>
    /// <param name="wynik">Parametr ustawiany w przypadku wystąpienia błędu.</param>
    public void F_aktualizujFormyPlatnosci(List<FormaPlatnosciZewn> listaWalut, out Wynik wynik)
    {
      wynik = new Wynik();
      wynik.RodzajBledu = Wynik.TypBledu.BRAK;
      string nazwazapytania = "formyPlatnosciAktualizuj";
      string zapytanie = null;
      SqlConnection polaczenie = null;
      SqlTransaction transakcja = null;
      try
      {
        polaczenie = new SqlConnection(settings.ConnectionString);
        polaczenie.Open();
        zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwazapytania).Tresc;
        transakcja = polaczenie.BeginTransaction();
        SqlCommand sqlzapytanie = new SqlCommand(zapytanie, polaczenie, transakcja)
        {
          CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwazapytania).TypZapytania,
          CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout
        };

        // The parameter mapping matches F_wstawFormyPlatnosci, including the -1 to NULL rule for
        // @instytucja; only the query name differs.
        foreach (FormaPlatnosciZewn w in listaWalut)
        {
          sqlzapytanie.Parameters.Clear();
          sqlzapytanie.Parameters.AddWithValue("@nazwa", w.Nazwa);
          sqlzapytanie.Parameters.AddWithValue("@termin", w.Termin);
          sqlzapytanie.Parameters.AddWithValue("@typ", w.Typ);
          if (w.Instytucja.Id != -1)
            sqlzapytanie.Parameters.AddWithValue("@instytucja", w.Instytucja.Id);
          else
            sqlzapytanie.Parameters.AddWithValue("@instytucja", DBNull.Value);
          sqlzapytanie.Parameters.AddWithValue("@id", w.Id);
          sqlzapytanie.ExecuteNonQuery();
        }
        transakcja.Commit();
        return;
      }
      catch (BrakZapytaniaException blad)
      {
        if (transakcja != null)
          transakcja.Rollback();
        wynik = F_ustawDaneBledu(blad);
        return;
      }
      catch (SqlException blad)
      {
        if (transakcja != null)
          transakcja.Rollback();
        wynik = F_ustawDaneBledu(blad, zapytanie);
        return;
      }
      catch (Exception blad)
      {
        if (transakcja != null)
          transakcja.Rollback();
        wynik = F_ustawDaneBledu(blad, nazwazapytania);
        return;
      }
      finally
      {
        if (polaczenie != null)
        {
          polaczenie.Close();
          polaczenie.Dispose();
        }
      }
    }

    /// <summary>
    /// Funkcja służąca do usunięcia form płatności wraz z możliwością wychwycenia niepowodzenia.
    /// </summary>
    /// <param name="listaForm">Lista form zdefiniowanych w SSS.</param>
    /// <param name="wynik">Parametr ustawiany w przypadku wystąpienia błędu.</param>
    public void F_usunFormyPlatnosci(List<int> listaForm, out Wynik wynik)
    {
      wynik = new Wynik();
      wynik.RodzajBledu = Wynik.TypBledu.BRAK;
      string nazwazapytania = "usunformezewn";
      string zapytanie = null;
      SqlConnection polaczenie = null;
      SqlTransaction transakcja = null;
      try
      {
        polaczenie = new SqlConnection(settings.ConnectionString);
        polaczenie.Open();
        zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwazapytania).Tresc;
        transakcja = polaczenie.BeginTransaction();
        SqlCommand sqlzapytanie = new SqlCommand(zapytanie, polaczenie, transakcja)
        {
          CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwazapytania).TypZapytania,
          CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout
        };

        // One delete execution per id inside a single transaction; a duplicate id simply runs the
        // command again, and any failure rolls back all deletions made so far.
        foreach (int id in listaForm)
        {
          sqlzapytanie.Parameters.Clear();
          sqlzapytanie.Parameters.AddWithValue("@id", id);
          sqlzapytanie.ExecuteNonQuery();
        }
        transakcja.Commit();
        return;
      }
      catch (BrakZapytaniaException blad)
      {
        if (transakcja != null)
          transakcja.Rollback();
        wynik = F_ustawDaneBledu(blad);
        return;
      }
      catch (SqlException blad)
      {
        if (transakcja != null)
          transakcja.Rollback();
        wynik = F_ustawDaneBledu(blad, zapytanie);
        return;
      }
      catch (Exception blad)
      {
        if (transakcja != null)
          transakcja.Rollback();
        wynik = F_ustawDaneBledu(blad, nazwazapytania);
        return;
      }
      finally
      {
        if (polaczenie != null)
        {
          polaczenie.Close();
          polaczenie.Dispose();
        }
      }
    }

    ///<summary>
    /// Funkcja służąca do dodawania jednostek miar wraz z możliwością wychwycenia niepowodzenia.   
    ///</summary> 
    public void F_wstawJednMiary(List<JednostkaMiary> listaJednMiary, out Wynik wynik)
    {
      wynik = new Wynik();
      wynik.RodzajBledu = Wynik.TypBledu.BRAK;
      SqlConnection polaczenie = null;
      string nazwazapytania = "JednostkimiaryWstaw";
      string zapytanie = null;
      // No transaction is opened here, so each row stays written once it executes, and wynik can
      // report an error while earlier units remain inserted.
      try
      {
        polaczenie = new SqlConnection(settings.ConnectionString);
        polaczenie.Open();
        zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwazapytania).Tresc;
        SqlCommand sqlzapytanie = new SqlCommand(zapytanie, polaczenie)
        {
          CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwazapytania).TypZapytania,
          CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout
        };
        foreach (JednostkaMiary j in listaJednMiary)
        {
          sqlzapytanie.Parameters.Clear();
          // @symbol is filled from Jednostka, and @kwantyfikacja below from PoziomKwantyfikacji.
          sqlzapytanie.Parameters.AddWithValue("@symbol", j.Jednostka);
          sqlzapytanie.Parameters.AddWithValue("@nazwa", j.Nazwa);
          sqlzapytanie.Parameters.AddWithValue("@kwantyfikacja", j.PoziomKwantyfikacji);
          // A failure on, say, the third unit leaves the first two in the database, because
          // nothing rolls them back.
          sqlzapytanie.ExecuteNonQuery();
        }
        return;
      }
      catch (BrakZapytaniaException blad)
      {
        wynik = F_ustawDaneBledu(blad);
        return;
      }
      catch (SqlException blad)
      {
        wynik = F_ustawDaneBledu(blad, zapytanie);
        return;
      }
      catch (Exception blad)
      {
        wynik = F_ustawDaneBledu(blad, nazwazapytania);
        return;
      }
      finally
      {
        if (polaczenie != null)
        {
          polaczenie.Close();
          polaczenie.Dispose();
        }
      }
    }

    ///<summary>
    /// Funkcja służąca do dodawania stawek Vat wraz z możliwością wychwycenia niepowodzenia.   
    ///</summary> 
    public void F_wstawStawkiVat(List<StawkaVat> listaStawekVat, out Wynik wynik)
    {
      wynik = new Wynik();
      wynik.RodzajBledu = Wynik.TypBledu.BRAK;
      SqlConnection polaczenie = null;
      string nazwazapytania = "StawkiVatWstaw";
      string zapytanie = null;
      SqlTransaction transakcja = null;
      try
      {
        polaczenie = new SqlConnection(settings.ConnectionString);
        polaczenie.Open();
        zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwazapytania).Tresc;
        transakcja = polaczenie.BeginTransaction();
        SqlCommand sqlzapytanie = new SqlCommand(zapytanie, polaczenie, transakcja)
        {
          CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwazapytania).TypZapytania,
          CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout
        };
        foreach (StawkaVat s in listaStawekVat)
        {
          sqlzapytanie.Parameters.Clear();
          sqlzapytanie.Parameters.AddWithValue("@symbol", s.Symbol);
          sqlzapytanie.Parameters.AddWithValue("@nazwa", s.Nazwa);
          sqlzapytanie.Parameters.AddWithValue("@priorytet", s.Priorytet);
          // A null Procent is sent as SQL NULL; with a value, boxing the nullable passes the
          // underlying number, for example 23, rather than a nullable wrapper.
          if (s.Procent.HasValue)
            sqlzapytanie.Parameters.AddWithValue("@procent", s.Procent);
          else
            sqlzapytanie.Parameters.AddWithValue("@procent", DBNull.Value);
          sqlzapytanie.Parameters.AddWithValue("@id", s.Id);
          sqlzapytanie.ExecuteNonQuery();
        }
        transakcja.Commit();
        return;
      }
      catch (BrakZapytaniaException blad)
      {
        if (transakcja != null)
          transakcja.Rollback();
        wynik = F_ustawDaneBledu(blad);
        return;
      }
      catch (SqlException blad)
      {
        if (transakcja != null)
          transakcja.Rollback();
        wynik = F_ustawDaneBledu(blad, zapytanie);
        return;
      }
      catch (Exception blad)
      {
        if (transakcja != null)
          transakcja.Rollback();
        wynik = F_ustawDaneBledu(blad, nazwazapytania);
        return;
      }
      finally
      {
        if (polaczenie != null)
        {
          polaczenie.Close();
          polaczenie.Dispose();
        }
      }
    }

    ///<summary>
    /// Funkcja służąca do aktualizacji stawek Vat wraz z możliwością wychwycenia niepowodzenia.   
    ///</summary>
    public void F_aktualizujStawkiVat(List<StawkaVat> listaStawekVat, out Wynik wynik)
    {
      wynik = new Wynik();
      wynik.RodzajBledu = Wynik.TypBledu.BRAK;
      SqlConnection polaczenie = null;
      string nazwazapytania = "stawkivataktualizuj";
      string zapytanie = null;
      SqlTransaction transakcja = null;
      try
      {
        polaczenie = new SqlConnection(settings.ConnectionString);
        polaczenie.Open();
        zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwazapytania).Tresc;
        transakcja = polaczenie.BeginTransaction();
        SqlCommand sqlzapytanie = new SqlCommand(zapytanie, polaczenie, transakcja)
        {
          CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwazapytania).TypZapytania,
          CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout
        };

        // Same mapping as F_wstawStawkiVat, including the null rule for @procent, run under the
        // stawkivataktualizuj query.
        foreach (StawkaVat s in listaStawekVat)
        {
          sqlzapytanie.Parameters.Clear();
          sqlzapytanie.Parameters.AddWithValue("@symbol", s.Symbol);
          sqlzapytanie.Parameters.AddWithValue("@nazwa", s.Nazwa);
          sqlzapytanie.Parameters.AddWithValue("@priorytet", s.Priorytet);
          if (s.Procent.HasValue)
            sqlzapytanie.Parameters.AddWithValue("@procent", s.Procent);
          else
            sqlzapytanie.Parameters.AddWithValue("@procent", DBNull.Value);
          sqlzapytanie.Parameters.AddWithValue("@id", s.Id);
          sqlzapytanie.ExecuteNonQuery();
        }
        transakcja.Commit();
        return;
      }
      catch (BrakZapytaniaException blad)
      {
        if (transakcja != null)
          transakcja.Rollback();
        wynik = F_ustawDaneBledu(blad);
        return;
      }
      catch (SqlException blad)
      {
        if (transakcja != null)
          transakcja.Rollback();
        wynik = F_ustawDaneBledu(blad, zapytanie);
        return;
      }
      catch (Exception blad)
      {
        if (transakcja != null)
          transakcja.Rollback();
        wynik = F_ustawDaneBledu(blad, nazwazapytania);
        return;
      }
      finally
      {
        if (polaczenie != null)
        {
          polaczenie.Close();
          polaczenie.Dispose();
        }
      }
    }

    #region Dodawanie Grup towarowych

    ///<summary>
    /// Funkcja służąca do dodawania Grup Towarowych wraz z możliwością wychwycenia niepowodzenia.   
    ///</summary> 
    public void F_wstawGrupyTw(List<GrupaTowaru> listaGrupTw, out Wynik wynik)
    {
      wynik = new Wynik();
      wynik.RodzajBledu = Wynik.TypBledu.BRAK;
      SqlConnection polaczenie = null;
      string zapytanie = null;
      string nazwazapytania = "GrupyTwWstaw";
      // Like F_wstawJednMiary this runs without a transaction, so groups written before a failing
      // one stay inserted.
      try
      {
        polaczenie = new SqlConnection(settings.ConnectionString);
        polaczenie.Open();
        zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwazapytania).Tresc;
        SqlCommand sqlzapytanie = new SqlCommand(zapytanie, polaczenie)
        {
          CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwazapytania).TypZapytania,
          CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout
        };
        foreach (GrupaTowaru g in listaGrupTw)
        {
          sqlzapytanie.Parameters.Clear();
          sqlzapytanie.Parameters.AddWithValue("@id", g.Id);
          sqlzapytanie.Parameters.AddWithValue("@nazwa", g.Nazwa);
          sqlzapytanie.Parameters.AddWithValue("@priorytet", g.Priorytet);
          // @zdjecie is typed explicitly as SqlDbType.Image, so both the NULL and the byte case go
          // out as binary. When non-null, ZdjecieObj must hold a byte[], otherwise the cast throws
          // InvalidCastException and the general catch records it.
          if (g.ZdjecieObj == null)
            sqlzapytanie.Parameters.Add("@zdjecie", SqlDbType.Image).Value = DBNull.Value;
          else
            sqlzapytanie.Parameters.Add("@zdjecie", SqlDbType.Image).Value = (byte[])g.ZdjecieObj;
          sqlzapytanie.ExecuteNonQuery();
        }
        return;
      }
      catch (BrakZapytaniaException blad)
      {
        wynik = F_ustawDaneBledu(blad);
        return;
      }
      catch (SqlException blad)
      {
        wynik = F_ustawDaneBledu(blad, zapytanie);
        return;
      }
      catch (Exception blad)
      {
        wynik = F_ustawDaneBledu(blad, nazwazapytania);
        return;
      }
      finally
      {
        if (polaczenie != null)
        {
          polaczenie.Close();
          polaczenie.Dispose();
        }
      }
    }
    #endregion
    ///<summary>
    /// Funkcja służąca do aktualizacji Grup Towarowych wraz z możliwością wychwycenia niepowodzenia.   
    ///</summary> 
    public void F_aktualizujGrupyTw(List<GrupaTowaru> listaGrupTw, out Wynik wynik)
    {
      wynik = new Wynik();
      wynik.RodzajBledu = Wynik.TypBledu.BRAK;
      SqlConnection polaczenie = null;
      string zapytanie = null;
      string nazwazapytania = "grupytwaktualizuj";
      try
      {
        polaczenie = new SqlConnection(settings.ConnectionString);
        polaczenie.Open();
        zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwazapytania).Tresc;
        SqlCommand sqlzapytanie = new SqlCommand(zapytanie, polaczenie)
        {
          CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwazapytania).TypZapytania,
          CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout
        };
        // Same per-row mapping and image handling as F_wstawGrupyTw, also without a transaction.
        foreach (GrupaTowaru g in listaGrupTw)
        {
          sqlzapytanie.Parameters.Clear();
          sqlzapytanie.Parameters.AddWithValue("@id", g.Id);
          sqlzapytanie.Parameters.AddWithValue("@nazwa", g.Nazwa);
          sqlzapytanie.Parameters.AddWithValue("@priorytet", g.Priorytet);
          if (g.ZdjecieObj == null)
            sqlzapytanie.Parameters.Add("@zdjecie", SqlDbType.Image).Value = DBNull.Value;
          else
            sqlzapytanie.Parameters.Add("@zdjecie", SqlDbType.Image).Value = (byte[])g.ZdjecieObj;
          sqlzapytanie.ExecuteNonQuery();
        }
        return;
      }
      catch (BrakZapytaniaException blad)
      {
        wynik = F_ustawDaneBledu(blad);
        return;
      }
      catch (SqlException blad)
      {
        wynik = F_ustawDaneBledu(blad, zapytanie);
        return;
      }
      catch (Exception blad)
      {
        wynik = F_ustawDaneBledu(blad, nazwazapytania);
        return;
      }
      finally
      {
        if (polaczenie != null)
        {
          polaczenie.Close();
          polaczenie.Dispose();
        }
      }
    }

    ///<summary>
    /// Funkcja służąca do dodawania Grup Kontrahentów wraz z możliwością wychwycenia niepowodzenia.   
    ///</summary>  
    public void F_wstawGrupyKh(List<GrupaKontrahenta> listaGrupKh, out Wynik wynik)
    {
      wynik = new Wynik();
      wynik.RodzajBledu = Wynik.TypBledu.BRAK;
      SqlConnection polaczenie = null;
      // Each group needs two statements, one per query name; the catches below report only the
      // first query's text or name, whichever statement failed.
      string zapytanie1 = string.Empty, zapytanie2 = string.Empty, nazwazapytania1 = "GrupyPdWstaw", nazwazapytania2 = "KontrahentGrupowyWstaw";
      CommandType ct1, ct2;
      SqlTransaction transakcja = null;
      try
      {
        // polacz
        polaczenie = new SqlConnection(settings.ConnectionString);
        polaczenie.Open();

        // Both texts and command types are fetched once before the loop, so a lookup failure stops
        // the method before any group is written.
        zapytanie1 = m_zapytaniaHandler.F_zwrocZapytanie(nazwazapytania1).Tresc;
        zapytanie2 = m_zapytaniaHandler.F_zwrocZapytanie(nazwazapytania2).Tresc;
        ct1 = m_zapytaniaHandler.F_zwrocZapytanie(nazwazapytania1).TypZapytania;
        ct2 = m_zapytaniaHandler.F_zwrocZapytanie(nazwazapytania2).TypZapytania;

        // Unlike the other writers, each group gets its own transaction: groups committed before a
        // failing one stay in the database, and only the failing group's two statements are rolled
        // back together.
        foreach (GrupaKontrahenta g in listaGrupKh)
        {
          try
          {
            transakcja = polaczenie.BeginTransaction();
            // New commands are built per group because each must be bound to that group's new
            // transaction.
            SqlCommand sqlzapytanie1 = new SqlCommand(zapytanie1, polaczenie, transakcja);
            SqlCommand sqlzapytanie2 = new SqlCommand(zapytanie2, polaczenie, transakcja);
            sqlzapytanie1.CommandType = ct1;
            sqlzapytanie2.CommandType = ct2;
            sqlzapytanie1.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
            sqlzapytanie2.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

            #region Wklej Grupe PD
            sqlzapytanie1.Parameters.AddWithValue("@id", g.Id);
            sqlzapytanie1.Parameters.AddWithValue("@nazwa", g.Nazwa);
            #endregion

            #region Wklej grupę PS

            sqlzapytanie2.Parameters.Clear();
            sqlzapytanie2.Parameters.AddWithValue("@nazwa", g.Nazwa);
            // @symbol is capped at 20 characters: a longer name is cut to its first 20 and
            // upper-cased, so "Wholesale partners AB" (21 chars) becomes "WHOLESALE PARTNERS A",
            // while a name of 20 or fewer characters keeps its case.
            if (g.Nazwa.Length > 20)
              sqlzapytanie2.Parameters.AddWithValue("@symbol", g.Nazwa.Substring(0, 20).ToUpper());
            else
              sqlzapytanie2.Parameters.AddWithValue("@symbol", g.Nazwa);
            // @akronim is cut to 50 characters without changing case; a name of exactly 50
            // characters is passed whole.
            if (g.Nazwa.Length > 50)
              sqlzapytanie2.Parameters.AddWithValue("@akronim", g.Nazwa.Substring(0, 50));
            else
              sqlzapytanie2.Parameters.AddWithValue("@akronim", g.Nazwa);
            // The same g.Id goes to both statements, as @id in the first and as @program in the
            // second.
            sqlzapytanie2.Parameters.AddWithValue("@program", g.Id);

            // @id is added as an Int output parameter with no input value, so the query itself
            // supplies it.
            sqlzapytanie2.Parameters.Add("@id", SqlDbType.Int);
            sqlzapytanie2.Parameters["@id"].Direction = ParameterDirection.Output;
            #endregion

            // The first statement runs before the second inside the same transaction, and Commit
            // follows only when both succeeded.
            sqlzapytanie1.ExecuteNonQuery();
            sqlzapytanie2.ExecuteNonQuery();
            transakcja.Commit();
          }
          catch (Exception e)
          {
            if (transakcja != null)
              transakcja.Rollback();
            // Rethrowing ends the loop, so groups after the failing one are never attempted, and
            // the outer catches fill in wynik.
            throw e;
          }
        }
        return;
      }
      catch (BrakZapytaniaException blad)
      {
        wynik = F_ustawDaneBledu(blad);
        return;
      }
      catch (SqlException blad)
      {
        // A SqlException from either statement is reported with the first query's text.
        wynik = F_ustawDaneBledu(blad, zapytanie1);
        return;
      }
      catch (Exception blad)
      {
        wynik = F_ustawDaneBledu(blad, nazwazapytania1);
        return;
      }
      finally
      {
        if (polaczenie != null)
        {
          polaczenie.Close();
          polaczenie.Dispose();
        }
      }
    }
    #endregion
  }
}
