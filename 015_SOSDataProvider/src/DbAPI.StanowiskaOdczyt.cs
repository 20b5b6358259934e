/*
 * Reads and writes point-of-sale configuration in SQL Server: it deletes, inserts and updates text
 * printer rows, lists cash registers, and builds full workstation settings objects with their
 * devices, print templates, document categories and preset quantities. Each method that touches
 * the database opens its own SqlConnection from m_baza.ConnectionString. It fetches the SQL text
 * for a short lowercase key through m_zapytaniaHandler.F_zwrocZapytanie, binds parameters,
 * executes, and closes the connection in finally. Any exception is rethrown as the object returned
 * by TlumaczWyjatek, together with the query key that was active. The workstation loader makes
 * three passes over one connection: the main rows, a quantity query per workstation, then category
 * resolution and license locks.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using Forest.Common.DB;
using Forest.Obiekty;

namespace SOSDataProvider
{
	/// <summary>
	/// Obsluguje dostęp do bazy danych w systemie SOS
	/// </summary>
	public partial class DbAPI
	{
		#region DrukarkaTekstowa

		/// <summary>
		/// Kasuje drukarkę tekstową z bazy
		/// </summary>
		public void DrukarkaTekstowa_Usun(int p)
		{
			// Both variables live outside the try so that finally can close the connection and
			// catch can report the query key; if the constructor or Open fails, kodZapytania is
			// still null when passed to TlumaczWyjatek.
			SqlConnection conn = null;
			string kodZapytania = null;

			try
			{

				conn = new SqlConnection(m_baza.ConnectionString);
				conn.Open();
				// The key picks the stored query; F_zwrocZapytanie is called twice below, once for
				// the SQL text and once for its CommandType.
				kodZapytania = "drukarkatekstowausun";
				SqlCommand skomenda = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(kodZapytania).Tresc, conn)
				{
					CommandType = m_zapytaniaHandler.F_zwrocZapytanie(kodZapytania).TypZapytania
				};

				// The row is chosen only by this id; the affected-row count from ExecuteNonQuery
				// is not read, so an id with no matching row finishes without an exception here.
				skomenda.Parameters.Add("@id", SqlDbType.Int).Value = p;
				skomenda.ExecuteNonQuery();
			}
			catch (Exception e)
			{
				// Every failure, including a failed Open or a bad parameter, leaves the method as
				// the exception built by TlumaczWyjatek, tagged with the query key.
				throw TlumaczWyjatek("Błąd", e, kodZapytania);
			}
			finally
			{
				// conn is null only if the SqlConnection constructor itself threw; otherwise the
				// connection is closed and disposed whether the command succeeded or not.
				if (conn != null)
				{
					conn.Close();
					conn.Dispose();
				}
			}
		}

		/// <summary>
		/// dodaje drukarkę tekstową do bazy i zwraca jej Id
		/// </summary>
		public int DrukarkaTekstowa_Dodaj(Forest.Urzadzenia.ObiektyUstawien.DrukarkaTekstowaUstawienia drukarka)
		{
			// Same open, look up, bind, execute and close sequence as the delete, plus an output
			// parameter that carries the new row's id back.
			SqlConnection conn = null;
			string kodZapytania = null;

			try
			{

				conn = new SqlConnection(m_baza.ConnectionString);
				conn.Open();
				kodZapytania = "nowadrukarkatekstowa";
				SqlCommand skomenda = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(kodZapytania).Tresc, conn)
				{
					CommandType = m_zapytaniaHandler.F_zwrocZapytanie(kodZapytania).TypZapytania
				};

				// Declared sizes of 50 and 255 fix the parameter length, and SqlClient cuts longer
				// strings to that size when it sends them.
				skomenda.Parameters.Add("@Nazwa", SqlDbType.NVarChar, 50).Value = drukarka.Nazwa;
				skomenda.Parameters.Add("@Drukarka", SqlDbType.NVarChar, 255).Value = drukarka.Drukarka;
				skomenda.Parameters.Add("@StronaKodowa", SqlDbType.NVarChar, 255).Value = drukarka.StronaKodowa;
				// Only the Id of KodySterujace is stored; a null KodySterujace raises
				// NullReferenceException here, which the catch wraps like any database error.
				skomenda.Parameters.Add("@ZnakiSterujace", SqlDbType.Int).Value = drukarka.KodySterujace.Id;
				skomenda.Parameters.Add("@LiczbaWierszyNaStronie", SqlDbType.Int).Value = drukarka.LiczbaWierszyNaStronie;
				skomenda.Parameters.Add("@DrukujNapisOryginalKopia", SqlDbType.Bit).Value = drukarka.DrukujNapisOryginalKopia;
				// CPI is converted to int before binding, so the column receives its numeric
				// value.
				skomenda.Parameters.Add("@CPI", SqlDbType.Int).Value = (int)drukarka.CPI;
				skomenda.Parameters.Add("@NLQ", SqlDbType.Int).Value = drukarka.NLQ;
				skomenda.Parameters.Add("@Domyslna", SqlDbType.Bit).Value = drukarka.Domyslna;
				// The query is expected to set @Id to the inserted row's key; the value is read
				// only after ExecuteNonQuery has run.
				skomenda.Parameters.Add("@Id", SqlDbType.Int).Direction = ParameterDirection.Output;

				skomenda.ExecuteNonQuery();
				// The (int) cast throws InvalidCastException if the query leaves @Id as DBNull,
				// and the catch then wraps it with the key "nowadrukarkatekstowa".
				return (int)skomenda.Parameters["@Id"].Value;
			}
			catch (Exception e)
			{
				throw TlumaczWyjatek("Błąd", e, kodZapytania);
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
		/// poprawia parametry drukarki tekstowej
		/// </summary>
		public void DrukarkaTekstowa_Popraw(Forest.Urzadzenia.ObiektyUstawien.DrukarkaTekstowaUstawienia drukarka)
		{
			// Mirrors DrukarkaTekstowa_Dodaj with the same nine value parameters, but names the
			// row to change through drukarka.Id and returns nothing.
			SqlConnection conn = null;
			string kodZapytania = null;
			try
			{
				conn = new SqlConnection(m_baza.ConnectionString);
				conn.Open();
				kodZapytania = "drukarkatekstowapopraw";
				SqlCommand skomenda = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(kodZapytania).Tresc, conn)
				{
					CommandType = m_zapytaniaHandler.F_zwrocZapytanie(kodZapytania).TypZapytania
				};

				// @Id is an input here and selects the row to update; the other parameters use the
				// same types and sizes as the insert.
				skomenda.Parameters.Add("@Id", SqlDbType.Int).Value = drukarka.Id;
				skomenda.Parameters.Add("@Nazwa", SqlDbType.NVarChar, 50).Value = drukarka.Nazwa;
				skomenda.Parameters.Add("@Drukarka", SqlDbType.NVarChar, 255).Value = drukarka.Drukarka;
				skomenda.Parameters.Add("@StronaKodowa", SqlDbType.NVarChar, 255).Value = drukarka.StronaKodowa;
				skomenda.Parameters.Add("@ZnakiSterujace", SqlDbType.Int).Value = drukarka.KodySterujace.Id;
				skomenda.Parameters.Add("@LiczbaWierszyNaStronie", SqlDbType.Int).Value = drukarka.LiczbaWierszyNaStronie;
				skomenda.Parameters.Add("@DrukujNapisOryginalKopia", SqlDbType.Bit).Value = drukarka.DrukujNapisOryginalKopia;
				skomenda.Parameters.Add("@CPI", SqlDbType.Int).Value = (int)drukarka.CPI;
				skomenda.Parameters.Add("@NLQ", SqlDbType.Int).Value = drukarka.NLQ;
				skomenda.Parameters.Add("@Domyslna", SqlDbType.Bit).Value = drukarka.Domyslna;
				skomenda.ExecuteNonQuery();
			}
			catch (Exception e)
			{
				throw TlumaczWyjatek("Błąd", e, kodZapytania);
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

		#endregion

		#region Kasy

		/// <summary>
		/// zwraca listę kas w postaci obiektów Kasa
		/// </summary>
		public List<Kasa> Kasy_ZwrocListe()
		{
			// The reader, command and connection are all declared before the try so finally can
			// release each one, reader first, even when a read fails midway.
			SqlConnection conn = null;
			SqlCommand skomenda = null;
			SqlDataReader dr = null;

			string kodZapytania = null;
			try
			{
				conn = new SqlConnection(m_baza.ConnectionString);
				conn.Open();
				kodZapytania = "listakas";
				skomenda = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(kodZapytania).Tresc, conn);
				skomenda.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(kodZapytania).TypZapytania;
				// The command keeps the CommandType that the stored query defines for "listakas".
				dr = skomenda.ExecuteReader();

				List<Kasa> kasy = new List<Kasa>();
				while (dr.Read())
				{
					Kasa kasa = new Kasa();
					// Id is cast directly, so that column must be a non-null int; the three text
					// columns fall back to string.Empty, so a Kasa never carries null text.
					kasa.IdKasy = (int)dr["Id"];
					kasa.Nazwa = dr["Nazwa"] != DBNull.Value ? dr["Nazwa"].ToString() : string.Empty;
					kasa.Symbol = dr["Symbol"] != DBNull.Value ? dr["Symbol"].ToString() : string.Empty;
					kasa.Opis = dr["Opis"] != DBNull.Value ? dr["Opis"].ToString() : string.Empty;

					kasy.Add(kasa);
				}
				// Returning inside the try still runs finally before the caller gets the list; no
				// rows gives an empty list, not null.
				return kasy;
			}
			catch (Exception e)
			{
				throw TlumaczWyjatek("Błąd", e, kodZapytania);
			}
			finally
			{
				// The reader is closed before the connection it reads from.
				if (dr != null)
				{
					dr.Close();
					dr.Dispose();
				}
				if (skomenda != null)
				{
					skomenda.Dispose();
				}
				if (conn != null)
				{
					conn.Close();
					conn.Dispose();
				}
			}
		}
		#endregion

		#region Stanowiska

		/// <summary>
		/// zwraca listę wolnych stanowisk
		/// </summary>
		public List<Forest.Urzadzenia.ObiektyUstawien.StanowiskoUstawienia> Stanowiska_ZwrocListeWolnych()
		{
			// tylkoWolne true switches to the query without the @wzorzec filter, so the false
			// passed as wzorce has no effect on this path.
			return Stanowiska_ZwrocListe(false, true);
		}

		/// <summary>
		/// zwraca listę stanowisk
		/// </summary>
		public List<Forest.Urzadzenia.ObiektyUstawien.StanowiskoUstawienia> Stanowiska_ZwrocListe(bool wzorce)
		{
			// tylkoWolne false keeps the normal list query, filtered by the given wzorce value.
			return Stanowiska_ZwrocListe(wzorce, false);
		}

		/// <summary>
		/// Zwraca listę stanowisk
		/// </summary>
		/// <param name="wzorce">Określa, czy mają być zwrócone wzorce stanowisk</param>
		/// <param name="tylkoWolne">Określa, czy mają byc wyświetlone tylko wolne stanowiska</param>
		private List<Forest.Urzadzenia.ObiektyUstawien.StanowiskoUstawienia> Stanowiska_ZwrocListe(bool wzorce, bool tylkoWolne)
		{
			// dr is declared outside the try because it is reassigned several times below, and
			// finally has to close whichever reader was opened last.
			SqlConnection conn = null;
			string kodZapytania = null;
			SqlDataReader dr = null;

			try
			{
				conn = new SqlConnection(m_baza.ConnectionString);
				conn.Open();
				// For example, tylkoWolne = true gives "stanowiskalistabezsesji" and no
				// parameters, while tylkoWolne = false gives "stanowiskalista" with @wzorzec =
				// wzorce. CommandType is not set here, so it stays at its default, Text.
				kodZapytania = tylkoWolne ? "stanowiskalistabezsesji" : "stanowiskalista";
				SqlCommand skomenda = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(kodZapytania).Tresc, conn);
				if (!tylkoWolne)
				{
					skomenda.Parameters.Add("@wzorzec", SqlDbType.Bit).Value = wzorce;
				}
				// Prepare runs before ExecuteReader, while only @wzorzec, or no parameter at all,
				// is bound.
				skomenda.Prepare();
				dr = skomenda.ExecuteReader();

				List<Forest.Urzadzenia.ObiektyUstawien.StanowiskoUstawienia> stanowiska = new List<Forest.Urzadzenia.ObiektyUstawien.StanowiskoUstawienia>();

				while (dr.Read())
				{
					Forest.Urzadzenia.ObiektyUstawien.StanowiskoUstawienia stanowisko = new Forest.Urzadzenia.ObiektyUstawien.StanowiskoUstawienia();
					// Id must be a non-null int; the name columns go through ToString, so a NULL
					// there becomes an empty string because DBNull.ToString returns one.
					stanowisko.Id = (int)dr["Id"];
					stanowisko.Nazwa = dr["NazwaPOS"].ToString();
					stanowisko.NazwaSieciowa = dr["SieciowaPOS"].ToString();

					// A NULL column means Brak. Otherwise the boxed value is unboxed straight to
					// the enum, so its CLR type must match the enum's underlying type.
					if (dr["DokumentDomyslny"] == DBNull.Value)
						stanowisko.DokumentDomyslny = TypDokumentuPustyEnum.Brak;
					else
						stanowisko.DokumentDomyslny = (TypDokumentuPustyEnum)dr["DokumentDomyslny"];

					// This and the next block map a nullable bit to three states: NULL to
					// BrakUstawienia, true to Tak and false to Nie.
					if (dr["ZwalnianieStanowiskaPoSesji"] == DBNull.Value)
						stanowisko.ZwalnianiePoSesji = Forest.Urzadzenia.ObiektyUstawien.StanowiskoUstawienia.ZwalnianieEnum.BrakUstawienia;
					else if ((bool)dr["ZwalnianieStanowiskaPoSesji"])
						stanowisko.ZwalnianiePoSesji = Forest.Urzadzenia.ObiektyUstawien.StanowiskoUstawienia.ZwalnianieEnum.Tak;
					else stanowisko.ZwalnianiePoSesji = Forest.Urzadzenia.ObiektyUstawien.StanowiskoUstawienia.ZwalnianieEnum.Nie;

					if (dr["ZwalnianieStanowiskaPoWylogowaniu"] == DBNull.Value)
						stanowisko.ZwalnianiePoWylogowaniu = Forest.Urzadzenia.ObiektyUstawien.StanowiskoUstawienia.ZwalnianieEnum.BrakUstawienia;
					else if ((bool)dr["ZwalnianieStanowiskaPoWylogowaniu"])
						stanowisko.ZwalnianiePoWylogowaniu = Forest.Urzadzenia.ObiektyUstawien.StanowiskoUstawienia.ZwalnianieEnum.Tak;
					else
						stanowisko.ZwalnianiePoWylogowaniu = Forest.Urzadzenia.ObiektyUstawien.StanowiskoUstawienia.ZwalnianieEnum.Nie;


					// Display, scale and RS reader get only Id and name. When the id column is
					// NULL the property is left as the new StanowiskoUstawienia set it.
					if (dr["WyswietlaczId"] != DBNull.Value)
					{
						Forest.Urzadzenia.ObiektyUstawien.WyswietlaczUstawienia wyswietlacz = new Forest.Urzadzenia.ObiektyUstawien.WyswietlaczUstawienia();
						wyswietlacz.Id = (int)dr["WyswietlaczId"];
						wyswietlacz.Nazwa = dr["WyswietlaczNazwa"].ToString();
						stanowisko.Wyswietlacz = wyswietlacz;
					}

					if (dr["WagaId"] != DBNull.Value)
					{
						Forest.Urzadzenia.ObiektyUstawien.WagaUstawienia waga = new Forest.Urzadzenia.ObiektyUstawien.WagaUstawienia();
						waga.Id = (int)dr["WagaId"];
						waga.Nazwa = dr["WagaNazwa"].ToString();
						stanowisko.Waga = waga;
					}

					if (dr["CzytnikRSId"] != DBNull.Value)
					{
						Forest.Urzadzenia.ObiektyUstawien.CzytnikRSUstawienia czytnik = new Forest.Urzadzenia.ObiektyUstawien.CzytnikRSUstawienia();
						czytnik.Id = (int)dr["CzytnikRSId"];
						czytnik.Nazwa = dr["CzytnikRSNazwa"].ToString();
						stanowisko.CzytnikRS = czytnik;
					}

					if (dr["DrukarkaFiskId"] != DBNull.Value)
					{
						Forest.Urzadzenia.ObiektyUstawien.DrukarkaFiskalnaUstawienia dfisk = new Forest.Urzadzenia.ObiektyUstawien.DrukarkaFiskalnaUstawienia();
						// PobieranieDanych stays true only while the properties below are written,
						// and finally clears it even if one of the casts throws.
						dfisk.PobieranieDanych = true;
						try
						{
							dfisk.Id = (int)dr["DrukarkaFiskId"];
							// Unlike the ToString reads, these direct casts to string and bool
							// throw on NULL, so a fiscal printer row with any of these columns
							// NULL makes the whole load fail through the outer catch.
							dfisk.AdresSerwisu = Forest.Urzadzenia.ObiektyUstawien.AdresSerwisuFiskalizacji.Parsuj((string)dr["SerwisDrukarkiFIsk"]);
							dfisk.NazwaUrzadzenia = dr["DrukarkaFiskNazwaUrzadzenia"].ToString();
							dfisk.NazwaKonfiguracjiFiskalnej = (string)dr["DrukarkaFiskNazwa"];
							dfisk.DrukujNumerSystemowy = (bool)dr["WydrukNumeruSystemowego"];

							dfisk.DodatkowaLinia1 = dr["DodatkowaLinia1"].ToString();
							dfisk.DodatkowaLinia2 = dr["DodatkowaLinia2"].ToString();
							// Line types are unboxed as int first and then converted to the enum,
							// so any integer is accepted, including values the enum does not
							// define.
							dfisk.TypLinii1 = (Forest.Urzadzenia.ObiektyUstawien.DrukarkaFiskalnaUstawienia.TypKomunikatuMera)(int)dr["TypLinii1"];
							dfisk.TypLinii2 = (Forest.Urzadzenia.ObiektyUstawien.DrukarkaFiskalnaUstawienia.TypKomunikatuMera)(int)dr["TypLinii2"];
							dfisk.DrukujRabaty = (bool)dr["DrukujRabaty"];
							dfisk.StawkaOplatyRecyklingowej = (string)dr["StawkaOplatyRecyklingowej"];

							// Assigned only after every column above was read; if a read fails,
							// DrukarkaFiskalna is never set.
							stanowisko.DrukarkaFiskalna = dfisk;
						}
						finally
						{
							dfisk.PobieranieDanych = false;
						}
					}

                    int? Id;
                    // as int? turns DBNull, or any non-int value, into null. For example, a NULL
                    // DrukarkaTekstowaId gives HasValue false and leaves no printer; 5 gives a
                    // printer with Id 5 and its name.
                    Id = dr["DrukarkaTekstowaId"] as int?;
                    if (Id.HasValue)
					{
						stanowisko.DrukarkaTekstowa = new Forest.Urzadzenia.ObiektyUstawien.DrukarkaTekstowaUstawienia() { Id = Id.Value };
						stanowisko.DrukarkaTekstowa.Nazwa = dr["DrukarkaTekstowaNazwa"].ToString();
					}
					else
						stanowisko.DrukarkaTekstowa = null;

                    // Each template below follows the same pattern and is built from its id column
                    // and the matching Nazwa column only.
                    Id = dr["WzorzecFaktura"] as int?;
                    if (Id.HasValue)
					{
						stanowisko.WzorzecFaktura = new WzorzecTekstowy() { Id = Id.Value };
						stanowisko.WzorzecFaktura.Nazwa = dr["WzorzecFakturaNazwa"].ToString();
					}
					else
						stanowisko.WzorzecFaktura = null;

                    Id = dr["WzorzecParagon"] as int?;
                    if (Id.HasValue)
					{
						stanowisko.WzorzecParagon = new WzorzecTekstowy() { Id = Id.Value };
						stanowisko.WzorzecParagon.Nazwa = dr["WzorzecParagonNazwa"].ToString();
					}
					else
						stanowisko.WzorzecParagon = null;

                    Id = dr["WzorzecParagonImienny"] as int?;
                    if (Id.HasValue)
					{
						stanowisko.WzorzecParagonImienny = new WzorzecTekstowy() { Id = Id.Value };
						stanowisko.WzorzecParagonImienny.Nazwa = dr["WzorzecParagonImiennyNazwa"].ToString();
					}
					else
						stanowisko.WzorzecParagonImienny = null;

                    Id = dr["WzorzecZwrot"] as int?;
                    if (Id.HasValue)
					{
						stanowisko.WzorzecZwrot = new WzorzecTekstowy() { Id = Id.Value };
						stanowisko.WzorzecZwrot.Nazwa = dr["WzorzecZwrotNazwa"].ToString();
					}
					else
						stanowisko.WzorzecZwrot = null;

                    Id = dr["WzorzecFSD"] as int?;
                    if (Id.HasValue)
					{
						stanowisko.WzorzecFakturaDetaliczna = new WzorzecTekstowy() { Id = Id.Value };
						stanowisko.WzorzecFakturaDetaliczna.Nazwa = dr["WzorzecFSDNazwa"].ToString();
					}
					else
						stanowisko.WzorzecFakturaDetaliczna = null;

                    Id = dr["WzorzecFSU"] as int?;
                    if (Id.HasValue)
					{
						stanowisko.WzorzecFakturaUproszczona = new WzorzecTekstowy() { Id = Id.Value };
						stanowisko.WzorzecFakturaUproszczona.Nazwa = dr["WzorzecFSUNazwa"].ToString();
					}
					else
						stanowisko.WzorzecFakturaUproszczona = null;

					// From here on the flags are cast directly, so each of these columns must be
					// non-null in every row or the load fails.
					stanowisko.EfektyWizualne = (bool)dr["EfektyWizualne"];
					stanowisko.PelenEkran = (bool)dr["PelenEkran"];
					// szerokosc is parsed from its text form, so any column type whose string is
					// an integer works; wysokosc must be exactly an int.
					stanowisko.Szerokosc = int.Parse(dr["szerokosc"].ToString());
					stanowisko.Wysokosc = (int)dr["wysokosc"];
					// true means StanowiskoPos and false means Drukarnia; no third value is
					// possible.
					stanowisko.TypStanowiska = (bool)dr["stanowiskopos"]
						? Forest.Urzadzenia.ObiektyUstawien.StanowiskoUstawienia.TypEnum.StanowiskoPos : Forest.Urzadzenia.ObiektyUstawien.StanowiskoUstawienia.TypEnum.Drukarnia;

					stanowisko.EkranKliencki = (bool)dr["EkranKliencki"];
					stanowisko.JestWzorcem = (bool)dr["Wzorzec"];
					stanowisko.Opis = dr["Opis"].ToString();

					stanowisko.InterfejsDotykowy = (bool)dr["EkranDotykowy"];
					// Only the value 1 counts as true: for example, 0 or 2 both give false.
					stanowisko.RozpocznijPraceZPanelemDotykowym = (int)dr["EkranPodstawowy"] == 1;
					stanowisko.UkryjKursorMyszki = (bool)dr["KursorUkryty"];
					stanowisko.WidocznaZakladkaIlosc = (bool)dr["ZakladkaIloscWidoczna"];
					stanowisko.WidocznaZakladkaKod = (bool)dr["ZakladkaKodWidoczna"];
					stanowisko.WidocznaZakladkaRabat = (bool)dr["ZakladkaRabatWidoczna"];
					stanowisko.OdwroconyKierunekPrzejaniaListy = (bool)dr["OdwroconePrzewijanie"];
					// Parsed from text and cast without a range check, so a number outside the
					// enum is kept as an undefined enum value.
					stanowisko.WracajDoListyDotykowej = (Forest.Urzadzenia.ObiektyUstawien.StanowiskoUstawienia.ZachetaPoPozycjiDotykEnum)int.Parse(dr["WracajDoListyDotykowej"].ToString());
					// Unboxed straight to the enum, so the column's CLR type must match the enum's
					// underlying type.
					stanowisko.WidokDomyslny = (Forest.Urzadzenia.ObiektyUstawien.StanowiskoUstawienia.WidokDomyslnyEnum)(dr["WidokDomyslny"]);

					//domyslna kategoria

                    Id = default(int?);
                    // These placeholders carry only an Id; after all rows are read they are
                    // swapped for full entries from ZwrocKategorieDokumentow, or for
                    // KategoriaDokumentu.Brak.
                    Id = dr["DomyslnaKategoriaFS"] as int?;
                    if (Id.HasValue)
					{
						stanowisko.KategoriaFS = new KategoriaDokumentu() { Id = Id.Value };
					}
					else
						stanowisko.KategoriaFS = null;

                    Id = dr["DomyslnaKategoriaPA"] as int?;
                    if (Id.HasValue)
					{
						stanowisko.KategoriaPA = new KategoriaDokumentu() { Id = Id.Value };
					}
					else
						stanowisko.KategoriaPA = null;

                    Id = dr["DomyslnaKategoriaZW"] as int?;
                    if (Id.HasValue)
					{
						stanowisko.KategoriaZW = new KategoriaDokumentu() { Id = Id.Value };
					}
					else
						stanowisko.KategoriaZW = null;

                    Id = dr["DomyslnaKategoriaFSD"] as int?;
                    if (Id.HasValue)
					{
						stanowisko.KategoriaFSD = new KategoriaDokumentu() { Id = Id.Value };
					}
					else
						stanowisko.KategoriaFSD = null;

                    Id = dr["DomyslnaKategoriaFSU"] as int?;
                    if (Id.HasValue)
					{
						stanowisko.KategoriaFSU = new KategoriaDokumentu() { Id = Id.Value };
					}
					else
						stanowisko.KategoriaFSU = null;

                    Id = dr["DomyslnaKategoriaPZ"] as int?;
                    if (Id.HasValue)
					{
						stanowisko.KategoriaPZ = new KategoriaDokumentu() { Id = Id.Value };
					}
					else
						stanowisko.KategoriaPZ = null;

                    Id = dr["DomyslnaKategoriaWZ"] as int?;
                    if (Id.HasValue)
					{
						stanowisko.KategoriaWZ = new KategoriaDokumentu() { Id = Id.Value };
					}
					else
						stanowisko.KategoriaWZ = null;

                    Id = dr["DomyslnaKategoriaMM"] as int?;
                    if (Id.HasValue)
					{
						stanowisko.KategoriaMM = new KategoriaDokumentu() { Id = Id.Value };
					}
					else
						stanowisko.KategoriaMM = null;

                    Id = dr["DomyslnaKategoriaIW"] as int?;
                    if (Id.HasValue)
					{
						stanowisko.KategoriaIW = new KategoriaDokumentu() { Id = Id.Value };
					}
					else
						stanowisko.KategoriaIW = null;

                    Id = dr["DomyslnaKategoriaIWW"] as int?;
                    if (Id.HasValue)
					{
						stanowisko.KategoriaIWW = new KategoriaDokumentu() { Id = Id.Value };
					}
					else
						stanowisko.KategoriaIWW = null;

                    Id = dr["DomyslnaKategoriaPR"] as int?;
                    if (Id.HasValue)
					{
						stanowisko.KategoriaPR = new KategoriaDokumentu() { Id = Id.Value };
					}
					else
						stanowisko.KategoriaPR = null;

					// IdKasy NULL leaves the workstation without a register; otherwise the Kasa is
					// filled with the same empty-string fallbacks that Kasy_ZwrocListe uses, but
					// from the NazwaKasy, SymbolKasy and OpisKasy columns.
					var temp = dr["IdKasy"];
					if (temp == DBNull.Value)
						stanowisko.KasaStanowiska = null;
					else
					{
						Kasa kasa = new Kasa();
						kasa.IdKasy = (int)temp;
						kasa.Nazwa = dr["NazwaKasy"] != DBNull.Value ? dr["NazwaKasy"].ToString() : string.Empty;
						kasa.Symbol = dr["SymbolKasy"] != DBNull.Value ? dr["SymbolKasy"].ToString() : string.Empty;
						kasa.Opis = dr["OpisKasy"] != DBNull.Value ? dr["OpisKasy"].ToString() : string.Empty;
						stanowisko.KasaStanowiska = kasa;
					}

					#region licencje

					stanowisko.WyswietlajTowaryZerowe = (bool)dr["WyswTowaryZerowe"];
					// The text is parsed to an int and cast to the enum, with no range check.
					stanowisko.PrzenosTekstFiltra = (Forest.Urzadzenia.ObiektyUstawien.StanowiskoUstawienia.PrzenosTekstFiltraEnum)int.Parse(dr["PrzenosTekstFiltra"].ToString());
					temp = dr["FiltrId"];
					// Both null and DBNull mean no default goods filter; otherwise a static goods
					// category is built with the filter's id and name.
					if (temp == null || temp == DBNull.Value)
						stanowisko.DomyslnyFiltrTowarowy = null;
					else
					{
						Kategoria kategoria = new Kategoria(Kategoria.TypKategoriiEnum.StaticznaTowarow);
						kategoria.Id = (int)temp;
						kategoria.Nazwa = dr["FiltrNazwa"] != DBNull.Value ? dr["FiltrNazwa"].ToString() : string.Empty;
						stanowisko.DomyslnyFiltrTowarowy = kategoria;
					}
					#endregion

					stanowiska.Add(stanowisko);

				}
				// The main reader has to be closed before the connection runs another command,
				// because a connection without multiple active result sets allows only one open
				// reader.
				dr.Close();
				dr.Dispose();


				// Runs one extra query per workstation over the same connection, so ten
				// workstations mean ten more round trips; each workstation gets a new quantity
				// list, even when no rows come back.
				foreach (Forest.Urzadzenia.ObiektyUstawien.StanowiskoUstawienia stanowisko in stanowiska)
				{
					stanowisko.PredefiniowaneIlosci = new List<PredefiniowanaIlosc>();
					kodZapytania = "DefiniowaneIlosciPOS";
					skomenda = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(kodZapytania).Tresc, conn);
					// AddWithValue infers the parameter type from stanowisko.Id.
					skomenda.Parameters.AddWithValue("@idStanowiska", stanowisko.Id);

					dr = skomenda.ExecuteReader();
					while (dr.Read())
					{
						// wartosc is unboxed as decimal, so a NULL or non-decimal value stops the
						// whole load.
						stanowisko.PredefiniowaneIlosci.Add(new PredefiniowanaIlosc((decimal)dr["wartosc"]));
					}
					dr.Close();
					dr.Dispose();

				}
				dr.Close();
				dr.Dispose();

				// Indexes every document category by Id; assigning through the indexer means that
				// for a duplicate Id the later entry overwrites the earlier one.
				List<KategoriaDokumentu> nazwyKategorii = ZwrocKategorieDokumentow();
				Dictionary
					<int/*ID kategorii*/, KategoriaDokumentu/*kategoria*/>

					listaNazw = new Dictionary<int, KategoriaDokumentu>();
				foreach (KategoriaDokumentu k in nazwyKategorii)
				{
					listaNazw[k.Id] = k;
				}
				//ustawiam rozwiązanie na wszelki wypadek gdy dane o kategorii są właściwie uszkodzone
				foreach (var stanowisko in stanowiska)
				{
					// Each category slot gets the same rule: null, Id -1, or an Id missing from
					// listaNazw becomes KategoriaDokumentu.Brak, and any other Id is replaced by
					// UtworzKopie of the dictionary entry. For example, Id 7 that is present gives
					// the full entry 7, while Id 9 that is absent gives Brak.
					if (stanowisko.KategoriaFS == null || stanowisko.KategoriaFS.Id == -1 || !listaNazw.ContainsKey(stanowisko.KategoriaFS.Id))
					{
						stanowisko.KategoriaFS = KategoriaDokumentu.Brak;
					}
					else
					{
						stanowisko.KategoriaFS = listaNazw[stanowisko.KategoriaFS.Id].UtworzKopie() as KategoriaDokumentu;
					}
					if (stanowisko.KategoriaPA == null || stanowisko.KategoriaPA.Id == -1 || !listaNazw.ContainsKey(stanowisko.KategoriaPA.Id))
					{
						stanowisko.KategoriaPA = KategoriaDokumentu.Brak;
					}
					else
					{
						stanowisko.KategoriaPA = listaNazw[stanowisko.KategoriaPA.Id].UtworzKopie() as KategoriaDokumentu;
					}
					if (stanowisko.KategoriaZW == null || stanowisko.KategoriaZW.Id == -1 || !listaNazw.ContainsKey(stanowisko.KategoriaZW.Id))
					{
						stanowisko.KategoriaZW = KategoriaDokumentu.Brak;
					}
					else
					{
						stanowisko.KategoriaZW = listaNazw[stanowisko.KategoriaZW.Id].UtworzKopie() as KategoriaDokumentu;
					}
					if (stanowisko.KategoriaPZ == null || stanowisko.KategoriaPZ.Id == -1 || !listaNazw.ContainsKey(stanowisko.KategoriaPZ.Id))
					{
						stanowisko.KategoriaPZ = KategoriaDokumentu.Brak;
					}
					else
					{
						stanowisko.KategoriaPZ = listaNazw[stanowisko.KategoriaPZ.Id].UtworzKopie() as KategoriaDokumentu;
					}
					if (stanowisko.KategoriaWZ == null || stanowisko.KategoriaWZ.Id == -1 || !listaNazw.ContainsKey(stanowisko.KategoriaWZ.Id))
					{
						stanowisko.KategoriaWZ = KategoriaDokumentu.Brak;
					}
					else
					{
						stanowisko.KategoriaWZ = listaNazw[stanowisko.KategoriaWZ.Id].UtworzKopie() as KategoriaDokumentu;
					}
					if (stanowisko.KategoriaMM == null || stanowisko.KategoriaMM.Id == -1 || !listaNazw.ContainsKey(stanowisko.KategoriaMM.Id))
					{
						stanowisko.KategoriaMM = KategoriaDokumentu.Brak;
					}
					else
					{
						stanowisko.KategoriaMM = listaNazw[stanowisko.KategoriaMM.Id].UtworzKopie() as KategoriaDokumentu;
					}
					if (stanowisko.KategoriaIW == null || stanowisko.KategoriaIW.Id == -1 || !listaNazw.ContainsKey(stanowisko.KategoriaIW.Id))
					{
						stanowisko.KategoriaIW = KategoriaDokumentu.Brak;
					}
					else
					{
						stanowisko.KategoriaIW = listaNazw[stanowisko.KategoriaIW.Id].UtworzKopie() as KategoriaDokumentu;
					}
					if (stanowisko.KategoriaIWW == null || stanowisko.KategoriaIWW.Id == -1 || !listaNazw.ContainsKey(stanowisko.KategoriaIWW.Id))
					{
						stanowisko.KategoriaIWW = KategoriaDokumentu.Brak;
					}
					else
					{
						stanowisko.KategoriaIWW = listaNazw[stanowisko.KategoriaIWW.Id].UtworzKopie() as KategoriaDokumentu;
					}
					if (stanowisko.KategoriaPR == null || stanowisko.KategoriaPR.Id == -1 || !listaNazw.ContainsKey(stanowisko.KategoriaPR.Id))
					{
						stanowisko.KategoriaPR = KategoriaDokumentu.Brak;
					}
					else
					{
						stanowisko.KategoriaPR = listaNazw[stanowisko.KategoriaPR.Id].UtworzKopie() as KategoriaDokumentu;
					}

					// FSD and FSU are resolved by the same rule as the slots above, so afterwards
					// no category slot is left null, as long as UtworzKopie returns a
					// KategoriaDokumentu.
					if (stanowisko.KategoriaFSD == null || stanowisko.KategoriaFSD.Id == -1 || !listaNazw.ContainsKey(stanowisko.KategoriaFSD.Id))
					{
						stanowisko.KategoriaFSD = KategoriaDokumentu.Brak;
					}
					else
					{
						stanowisko.KategoriaFSD = listaNazw[stanowisko.KategoriaFSD.Id].UtworzKopie() as KategoriaDokumentu;
					}
					if (stanowisko.KategoriaFSU == null || stanowisko.KategoriaFSU.Id == -1 || !listaNazw.ContainsKey(stanowisko.KategoriaFSU.Id))
					{
						stanowisko.KategoriaFSU = KategoriaDokumentu.Brak;
					}
					else
					{
						stanowisko.KategoriaFSU = listaNazw[stanowisko.KategoriaFSU.Id].UtworzKopie() as KategoriaDokumentu;
					}
				}


				#region licencje

				// After every load, including an empty one, a license lock is registered for the
				// PrzenosTekstFiltra property, tied to version id Id_Wersja_1_09, using this
				// database's connection string.
				Forest.Licencje.AbstrakcyjnyManagerLicencji.UstawBlokadeLicencji(
					this.BazaDanych.ConnectionString,
					typeof(Forest.Urzadzenia.ObiektyUstawien.StanowiskoUstawienia),
					Forest.Licencje.NumerWersji.Id_Wersja_1_09,
					"PrzenosTekstFiltra");

				// The same call for DomyslnyFiltrTowarowy, tied to Id_Wersja_1_10.
				Forest.Licencje.AbstrakcyjnyManagerLicencji.UstawBlokadeLicencji(
					this.BazaDanych.ConnectionString,
					typeof(Forest.Urzadzenia.ObiektyUstawien.StanowiskoUstawienia),
					Forest.Licencje.NumerWersji.Id_Wersja_1_10,
					"DomyslnyFiltrTowarowy");

				#endregion

				// finally still runs after this return and closes the last reader opened and the
				// connection.
				return stanowiska;
			}
			catch (Exception e)
			{
				// kodZapytania holds the key assigned most recently. So when at least one
				// workstation was loaded, errors in the quantity loop, the category lookup or the
				// license calls are reported as "DefiniowaneIlosciPOS"; with no workstations they
				// are reported under the main list key.
				throw TlumaczWyjatek("Błąd", e, kodZapytania);
			}
			finally
			{
				// dr is whichever reader was opened last, which may already be closed.
				if (dr != null)
				{
					dr.Close();
					dr.Dispose();
				}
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
