/*
 * Reads synchronization reports and their per-area entries from SQL Server and maps each row onto
 * report objects. Every method opens its own SqlConnection from m_baza.ConnectionString, fetches
 * the SQL for a fixed query name from m_zapytaniaHandler, binds parameters, reads rows into a
 * result, and closes the connection in finally. Two methods return report headers (a filtered
 * list, or one report by id). The others take a report id and return that report's entries for one
 * area. Calls share only the connection string and query handler, so they can run in any order,
 * and every failure is rethrown through TlumaczWyjatek with the query name.
 */
using Forest.Common;
using Forest.Common.DB;
using Forest.Obiekty;
using Forest.Synchronizacja.Wspolne;
using static Forest.Synchronizacja.Wspolne.Magazyny;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace SOSDataProvider
{
	public partial class DbAPI
	{
		#region Synchronizacja

		/// <summary>
		/// Pobiera listę raportów
		/// </summary>
		/// <param name="ileWierszy">Liczba ostatnich wierszy, parametr null - pobiera wszystkie</param>
		public List<SyncRaport> Synchronizacja_Raport_ZwrocListe(SyncStatusEnum? status, int? harmId,
			DateTime? dataOd, DateTime? dataDo, int? ileWierszy)
		{
			// Declared before the try so that finally can close the connection and catch can
			// report which query was in use.
			SqlConnection con = null;
			string zapytanieNazwa = null;
			try
			{
				con = new SqlConnection(m_baza.ConnectionString);
				con.Open();

				// The name is set only after Open succeeds, so a failure while connecting reaches
				// TlumaczWyjatek with a null query name.
				zapytanieNazwa = "raportyfiltrowane";

				// The query definition is looked up by name, and its CommandType is applied too,
				// so the definition can be either plain SQL or a stored procedure.
				SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanieNazwa).Tresc, con);
				cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanieNazwa).TypZapytania;
				// The filters are passed through as nullable values, and the query itself applies
				// them; a null ileWierszy returns all rows.
				cmd.Parameters.AddWithValue("@status", status);
				cmd.Parameters.AddWithValue("@harm", harmId);
				cmd.Parameters.AddWithValue("@dataOd", dataOd);
				cmd.Parameters.AddWithValue("@dataDo", dataDo);
				cmd.Parameters.AddWithValue("@ile", ileWierszy);

				SqlDataReader dr = cmd.ExecuteReader();

				List<SyncRaport> wynik = new List<SyncRaport>();
				// One SyncRaport is built per row, in the order the query returns them.
				while (dr.Read())
				{
					SyncRaport raport = new SyncRaport();
					// These direct casts unbox the column value. A NULL in any of these status,
					// date or id columns throws InvalidCastException, which the catch below wraps.
					// Text columns go through GetString instead.
					raport.Cenniki = (SyncStatusEnum)dr["CennikiStatus"];
					raport.CennikiInfo = GetString(dr["CennikiInfo"]);
					raport.DataSynchronizacji = (DateTime)dr["Data"];
					raport.EksportFaktur = (SyncStatusEnum)dr["FakturyStatus"];
					raport.EksportFakturInfo = GetString(dr["FakturyInfo"]);
					raport.EksportParagonow = (SyncStatusEnum)dr["ParagonyStatus"];
					raport.EksportParagonowInfo = GetString(dr["ParagonyInfo"]);
					raport.Id = (int)dr["Id"];
					raport.Info = GetString(dr["Info"]);
					raport.Inwentaryzacja = (SyncStatusEnum)dr["InwentaryzacjaStatus"];
					raport.InwentaryzacjaInfo = GetString(dr["InwentaryzacjaInfo"]);
					raport.Przesort = (SyncStatusEnum)dr["PrzesortStatus"];
					raport.PrzesortInfo = GetString(dr["PrzesortInfo"]);
					raport.Kontrahenci = (SyncStatusEnum)dr["KhStatus"];
					raport.KontrahenciInfo = GetString(dr["KhInfo"]);
					// Exchange rates get only an info text on the header; their rows are read by
					// Synchronizacja_KursyWalut_Zwroc.
					raport.KursyWalutInfo = GetString(dr["KursyWalutInfo"]);
					raport.PrzyjecieTowaru = (SyncStatusEnum)dr["PrzyjeciaStatus"];
					raport.PrzyjecieTowaruInfo = GetString(dr["PrzyjeciaInfo"]);
					raport.Slowniki = (SyncStatusEnum)dr["SlownikiStatus"];
					raport.SlownikiInfo = GetString(dr["SlownikiInfo"]);
					raport.StanyMagWZ = (SyncStatusEnum)dr["StanyMagStatus"];
					raport.StanyMagWZInfo = GetString(dr["StanyMagInfo"]);
					raport.Status = (SyncStatusEnum)dr["Status"];
					raport.Towary = (SyncStatusEnum)dr["TwStatus"];
					raport.TowaryInfo = GetString(dr["TwInfo"]);
					raport.Uzytkownicy = (SyncStatusEnum)dr["UzytkownicyStatus"];
					raport.UzytkownicyInfo = GetString(dr["UzytkownicyInfo"]);
					raport.ZadanieSynchronizacjiId = (int)dr["ZadanieId"];
					raport.ZadanieSynchronizacjiNazwa = GetString(dr["ZadanieNazwa"]);
					raport.ZewnStanyMag = (SyncStatusEnum)dr["ZewnStanyMagstatus"];
					raport.ZewnStanyMagInfo = GetString(dr["ZewnStanyMagInfo"]);
					// This column and DokumentyKasowe tolerate NULL. For example, a report whose
					// InneStanyMagazynowe is NULL gets enum value 0 instead of a cast error.
					raport.InneStanyMag = dr["InneStanyMagazynowe"] == DBNull.Value ? 0 : (SyncStatusEnum)dr["InneStanyMagazynowe"];
					raport.InneStanyMagInfo = GetString(dr["InneStanyMagazynoweInfo"]);
					raport.Zwroty = (SyncStatusEnum)dr["ZwrotyStatus"];
					raport.EksportZwrotow = (SyncStatusEnum)dr["EksportZwrotowStatus"];
					raport.ZwrotyInfo = GetString(dr["ZwrotyInfo"]);
					raport.EksportZwrotowInfo = GetString(dr["EksportZwrotowInfo"]);
					raport.DanePodmiotu = (SyncStatusEnum)dr["DanePodmiotu"];
					raport.DanePodmiotuInfo = GetString(dr["DanePodmiotuInfo"]);
					raport.EksportFakturDetalicznych = (SyncStatusEnum)dr["FakturyDet"];
					raport.EksportFakturDetalicznychInfo = GetString(dr["FakturyDetInfo"]);
					raport.EksportFakturUproszczonych = (SyncStatusEnum)dr["FakturyUpr"];
					raport.EksportFakturUproszczonychInfo = GetString(dr["FakturyUprInfo"]);
					raport.DokumentyKasowe = dr["DokumentyKasowe"] == DBNull.Value ? 0 : (SyncStatusEnum)dr["DokumentyKasowe"];
					raport.DokumentyKasoweInfo = GetString(dr["DokumentyKasoweInfo"]);
					wynik.Add(raport);
				}
				// The reader is closed before returning; the connection is closed in finally, on
				// success and on failure alike.
				dr.Close();
				dr.Dispose();
				return wynik;
			}
			catch (Exception e)
			{
				// The translated exception is thrown in place of the original, carrying the query
				// name ("raportyfiltrowane" here, or null if connecting failed).
				throw TlumaczWyjatek("Błąd", e, zapytanieNazwa);
			}
			finally
			{
				// con stays null only when the SqlConnection constructor itself threw.
				if (con != null)
				{
					con.Close();
					con.Dispose();
				}
			}
		}

		/// <summary>
		/// Pobiera szczegóły raportu
		/// </summary>
		/// <param name="id">Id raportu</param>
		public SyncRaport Synchronizacja_Raport_Zwroc(int id)
		{
			SqlConnection con = null;
			string zapytanieNazwa = null;
			try
			{
				con = new SqlConnection(m_baza.ConnectionString);
				con.Open();

				// Same pattern as the list method, but this one reads a single report by id.
				zapytanieNazwa = "raport";

				// No CommandType is set here, so SqlCommand's default of Text applies, and the
				// "raport" definition is executed as plain SQL.
				SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanieNazwa).Tresc, con);
				// The parameter type is given explicitly as Int rather than inferred from the
				// value.
				cmd.Parameters.Add("@id", SqlDbType.Int).Value = id;

				SqlDataReader dr = cmd.ExecuteReader();
				// Only the first row is mapped; any further rows the query returns are ignored.
				dr.Read();

				// Maps the same columns as the list method, plus DataZakonczenia, which becomes
				// null when the column holds DBNull.
				SyncRaport raport = new SyncRaport()
				{
					Cenniki = (SyncStatusEnum)dr["CennikiStatus"],
					CennikiInfo = GetString(dr["CennikiInfo"]),
					DataSynchronizacji = (DateTime)dr["Data"],
					DataZakonczenia = dr["DataZakonczenia"] != DBNull.Value ? (DateTime?)dr["DataZakonczenia"] : null,
					EksportFaktur = (SyncStatusEnum)dr["FakturyStatus"],
					EksportFakturInfo = GetString(dr["FakturyInfo"]),
					EksportParagonow = (SyncStatusEnum)dr["ParagonyStatus"],
					EksportParagonowInfo = GetString(dr["ParagonyInfo"]),
					Id = (int)dr["Id"],
					Info = GetString(dr["Info"]),
					Inwentaryzacja = (SyncStatusEnum)dr["InwentaryzacjaStatus"],
					InwentaryzacjaInfo = GetString(dr["InwentaryzacjaInfo"]),
					Przesort = (SyncStatusEnum)dr["PrzesortStatus"],
					PrzesortInfo = GetString(dr["PrzesortInfo"]),
					Kontrahenci = (SyncStatusEnum)dr["KhStatus"],
					KontrahenciInfo = GetString(dr["KhInfo"]),
					KursyWalutInfo = GetString(dr["KursyWalutInfo"]),
					PrzyjecieTowaru = (SyncStatusEnum)dr["PrzyjeciaStatus"],
					PrzyjecieTowaruInfo = GetString(dr["PrzyjeciaInfo"]),
					Slowniki = (SyncStatusEnum)dr["SlownikiStatus"],
					SlownikiInfo = GetString(dr["SlownikiInfo"]),
					StanyMagWZ = (SyncStatusEnum)dr["StanyMagStatus"],
					StanyMagWZInfo = GetString(dr["StanyMagInfo"]),
					Status = (SyncStatusEnum)dr["Status"],
					Towary = (SyncStatusEnum)dr["TwStatus"],
					TowaryInfo = GetString(dr["TwInfo"]),
					Uzytkownicy = (SyncStatusEnum)dr["UzytkownicyStatus"],
					UzytkownicyInfo = GetString(dr["UzytkownicyInfo"]),
					ZadanieSynchronizacjiId = (int)dr["ZadanieId"],
					ZadanieSynchronizacjiNazwa = GetString(dr["ZadanieNazwa"]),
					ZewnStanyMag = (SyncStatusEnum)dr["ZewnStanyMagstatus"],
					ZewnStanyMagInfo = GetString(dr["ZewnStanyMagInfo"]),
					Zwroty = (SyncStatusEnum)dr["ZwrotyStatus"],
					EksportZwrotow = (SyncStatusEnum)dr["EksportZwrotowStatus"],
					ZwrotyInfo = GetString(dr["ZwrotyInfo"]),
					EksportZwrotowInfo = GetString(dr["EksportZwrotowInfo"]),
					DanePodmiotu = (SyncStatusEnum)dr["DanePodmiotu"],
					DanePodmiotuInfo = GetString(dr["DanePodmiotuInfo"]),
					EksportFakturDetalicznych = (SyncStatusEnum)dr["FakturyDet"],
					EksportFakturDetalicznychInfo = GetString(dr["FakturyDetInfo"]),
					EksportFakturUproszczonych = (SyncStatusEnum)dr["FakturyUpr"],
					EksportFakturUproszczonychInfo = GetString(dr["FakturyUprInfo"]),
					DokumentyKasowe = dr["DokumentyKasowe"] == DBNull.Value ? 0 : (SyncStatusEnum)dr["DokumentyKasowe"],
					DokumentyKasoweInfo = GetString(dr["DokumentyKasoweInfo"]),
					InneStanyMag = dr["InneStanyMagazynowe"] == DBNull.Value ? 0 : (SyncStatusEnum)dr["InneStanyMagazynowe"],
					InneStanyMagInfo = GetString(dr["InneStanyMagazynoweInfo"])
				};
				dr.Close();
				dr.Dispose();
				return raport;
			}
			catch (Exception e)
			{
				throw TlumaczWyjatek("Błąd", e, zapytanieNazwa);
			}
			finally
			{
				if (con != null)
				{
					con.Close();
					con.Dispose();
				}
			}
		}

		/// <summary>
		/// Returns the contractor entries recorded for report raportId, one object per row of
		/// "raportwpisykh".
		/// </summary>
		public List<SyncRaport_Kontrahent_Wpis> Synchronizacja_Raport_Kh_Zwroc(int raportId)
		{
			SqlConnection con = null;
			string zapytanieNazwa = null;
			try
			{
				con = new SqlConnection(m_baza.ConnectionString);
				con.Open();

				zapytanieNazwa = "raportwpisykh";

				SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanieNazwa).Tresc, con);
				cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanieNazwa).TypZapytania;
				cmd.Parameters.Add("@syncId", SqlDbType.Int).Value = raportId;

				SqlDataReader dr = cmd.ExecuteReader();

				List<SyncRaport_Kontrahent_Wpis> wynik = new List<SyncRaport_Kontrahent_Wpis>();
				while (dr.Read())
				{
					SyncRaport_Kontrahent_Wpis wpis = new SyncRaport_Kontrahent_Wpis();
					wpis.Blad = GetString(dr["Info"]);
					wpis.Id = (int)dr["Id"];
					wpis.PodmiotAkronim = GetString(dr["AkronimKh"]);
					wpis.PodmiotNazwa = GetString(dr["NazwaKh"]);
					wpis.PodmiotSymbol = GetString(dr["SymbolKh"]);
					// A NULL IdKh becomes a null PodmiotFstId instead of failing the cast, so
					// entries without a linked contractor still load.
					wpis.PodmiotFstId = dr["IdKh"] != DBNull.Value ? (int?)dr["IdKh"] : null;
					// The stored integer is cast to the entry's nested enum, so the column values
					// must match that enum's members.
					wpis.RodzajSynchr = (SyncRaport_Kontrahent_Wpis.KontrahentSyncEnum)dr["RodzajSync"];
					wpis.Status = (SyncStatusEnum)dr["Status"];
					// SyncId comes from the argument, not from a column, so every entry in the
					// list carries the requested report id.
					wpis.SyncId = raportId;
					wynik.Add(wpis);
				}
				dr.Close();
				dr.Dispose();
				return wynik;
			}
			catch (Exception e)
			{
				throw TlumaczWyjatek("Błąd", e, zapytanieNazwa);
			}
			finally
			{
				if (con != null)
				{
					con.Close();
					con.Dispose();
				}
			}
		}

		/// <summary>
		/// Returns the user entries of one report, mapped from "raportwpisyuz" in the same way as
		/// the contractor entries.
		/// </summary>
		public List<SyncRaport_Uzytkownik_Wpis> Synchronizacja_Raport_Uz_Zwroc(int raportId)
		{
			SqlConnection con = null;
			string zapytanieNazwa = null;
			try
			{
				con = new SqlConnection(m_baza.ConnectionString);
				con.Open();

				zapytanieNazwa = "raportwpisyuz";

				SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanieNazwa).Tresc, con);
				cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanieNazwa).TypZapytania;
				cmd.Parameters.Add("@syncId", SqlDbType.Int).Value = raportId;

				SqlDataReader dr = cmd.ExecuteReader();

				List<SyncRaport_Uzytkownik_Wpis> wynik = new List<SyncRaport_Uzytkownik_Wpis>();
				while (dr.Read())
				{
					SyncRaport_Uzytkownik_Wpis wpis = new SyncRaport_Uzytkownik_Wpis();
					wpis.Blad = GetString(dr["Info"]);
					wpis.Id = (int)dr["Id"];
					wpis.UzytkownikImieNazwisko = GetString(dr["ImieNazwisko"]);
					// A NULL IdUz maps to a null UzytkownikId; the name text is still read through
					// GetString.
					wpis.UzytkownikId = dr["IdUz"] != DBNull.Value ? (int?)dr["IdUz"] : null;
					wpis.RodzajSynchr = (SyncRaport_Uzytkownik_Wpis.UzytkownikSyncEnum)dr["RodzajSync"];
					wpis.Status = (SyncStatusEnum)dr["Status"];
					wpis.SyncId = raportId;
					wynik.Add(wpis);
				}
				dr.Close();
				dr.Dispose();
				return wynik;
			}
			catch (Exception e)
			{
				throw TlumaczWyjatek("Błąd", e, zapytanieNazwa);
			}
			finally
			{
				if (con != null)
				{
					con.Close();
					con.Dispose();
				}
			}
		}

		/// <summary>
		/// Returns the goods entries of one report, one object per row of "raportwpisytw".
		/// </summary>
		public List<SyncRaport_Towar_Wpis> Synchronizacja_Raport_Tw_Zwroc(int raportId)
		{
			SqlConnection con = null;
			string zapytanieNazwa = null;
			try
			{
				con = new SqlConnection(m_baza.ConnectionString);
				con.Open();

				zapytanieNazwa = "raportwpisytw";

				SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanieNazwa).Tresc, con);
				cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanieNazwa).TypZapytania;
				cmd.Parameters.Add("@syncId", SqlDbType.Int).Value = raportId;

				SqlDataReader dr = cmd.ExecuteReader();

				List<SyncRaport_Towar_Wpis> wynik = new List<SyncRaport_Towar_Wpis>();
				while (dr.Read())
				{
					SyncRaport_Towar_Wpis wpis = new SyncRaport_Towar_Wpis();
					wpis.Blad = GetString(dr["Info"]);
					wpis.Id = (int)dr["Id"];
					wpis.RodzajSynchr = (SyncRaport_Towar_Wpis.TowarSyncEnum)dr["RodzajSync"];
					wpis.Status = (SyncStatusEnum)dr["Status"];
					// A NULL IdTw maps to a null TowarId, so entries without a linked product
					// still load.
					wpis.TowarId = dr["IdTw"] != DBNull.Value ? (int?)dr["IdTw"] : null;
					wpis.TowarNazwa = GetString(dr["NazwaTw"]);
					wpis.TowarSymbol = GetString(dr["SymbolTw"]);
					wpis.Status = (SyncStatusEnum)dr["Status"];
					wpis.SyncId = raportId;
					wynik.Add(wpis);
				}
				dr.Close();
				dr.Dispose();
				return wynik;
			}
			catch (Exception e)
			{
				throw TlumaczWyjatek("Błąd", e, zapytanieNazwa);
			}
			finally
			{
				if (con != null)
				{
					con.Close();
					con.Dispose();
				}
			}
		}

		/// <summary>
		/// Returns the exchange rates recorded for one report. Like "raport", the definition runs
		/// with the default Text command type.
		/// </summary>
		public List<Waluta> Synchronizacja_KursyWalut_Zwroc(int raportId)
		{
			SqlConnection con = null;
			string zapytanieNazwa = null;
			try
			{
				con = new SqlConnection(m_baza.ConnectionString);
				con.Open();

				zapytanieNazwa = "kursywalutraport";

				SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanieNazwa).Tresc, con);
				cmd.Parameters.Add("@syncId", SqlDbType.Int).Value = raportId;

				SqlDataReader dr = cmd.ExecuteReader();

				List<Waluta> wynik = new List<Waluta>();
				while (dr.Read())
				{
					// The first two constructor arguments are read by column position (0 and 1)
					// and the rate by name, so the query's column order matters. Kurs must come
					// back as a SQL decimal, because the unboxing cast to Decimal accepts no other
					// numeric type.
					wynik.Add(new Waluta(GetString(dr.GetValue(0)), GetString(dr.GetValue(1)), (Decimal)dr["Kurs"]));
				}
				dr.Close();
				dr.Dispose();
				return wynik;
			}
			catch (Exception e)
			{
				throw TlumaczWyjatek("Błąd", e, zapytanieNazwa);
			}
			finally
			{
				if (con != null)
				{
					con.Close();
					con.Dispose();
				}
			}
		}

		/// <summary>
		/// Stocktaking and przesort entries share one row shape; przesort selects which query fills
		/// it.
		/// </summary>
		public List<SyncRaport_Inwentaryzacja_Wpis> Synchronizacja_Raport_Inwentaryzacja_Zwroc(int raportId, bool przesort)
		{
			SqlConnection con = null;
			string zapytanieNazwa = null;
			try
			{
				con = new SqlConnection(m_baza.ConnectionString);
				con.Open();

				// For example, przesort true runs "raportwpisyprzesort" and false runs
				// "raportwpisyinwent". Both must return the Id, PWid, PWnumer, RWid, RWnumer,
				// Status and Info columns.
				zapytanieNazwa = przesort ? "raportwpisyprzesort" : "raportwpisyinwent";

				SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanieNazwa).Tresc, con);
				cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanieNazwa).TypZapytania;
				cmd.Parameters.Add("@syncId", SqlDbType.Int).Value = raportId;

				SqlDataReader dr = cmd.ExecuteReader();

				List<SyncRaport_Inwentaryzacja_Wpis> wynik = new List<SyncRaport_Inwentaryzacja_Wpis>();
				while (dr.Read())
				{
					SyncRaport_Inwentaryzacja_Wpis wpis = new SyncRaport_Inwentaryzacja_Wpis();
					wpis.Id = (int)dr["Id"];
					// PWid and RWid are cast without a DBNull check, so every row must carry both
					// document ids; a NULL ends in the wrapped exception.
					wpis.PW_Id = (int)dr["PWid"];
					wpis.PW_Numer = GetString(dr["PWnumer"]);
					wpis.RW_Id = (int)dr["RWid"];
					wpis.RW_Numer = GetString(dr["RWnumer"]);
					wpis.Status = (SyncStatusEnum)dr["Status"];
					wpis.SyncId = raportId;
					wpis.Uwagi = GetString(dr["Info"]);
					wynik.Add(wpis);
				}
				dr.Close();
				dr.Dispose();
				return wynik;
			}
			catch (Exception e)
			{
				throw TlumaczWyjatek("Błąd", e, zapytanieNazwa);
			}
			finally
			{
				if (con != null)
				{
					con.Close();
					con.Dispose();
				}
			}
		}

		/// <summary>
		/// Returns correction or return-export entries, depending on the requested direction.
		/// </summary>
		public List<SyncRaport_Korekty_Wpis> Synchronizacja_Raport_Korekty_Zwroc(int raportId,
			SyncRaport_Korekty_Wpis.KierunekEnum kierunek)
		{
			SqlConnection con = null;
			string zapytanieNazwa = null;
			try
			{
				con = new SqlConnection(m_baza.ConnectionString);
				con.Open();

				// For example, PrzyjmijWZ selects "raportwpisykorekty", and any other direction
				// value selects "RaportWpisyEksportZwrotow".
				zapytanieNazwa = kierunek == SyncRaport_Korekty_Wpis.KierunekEnum.PrzyjmijWZ ? "raportwpisykorekty" : "RaportWpisyEksportZwrotow";

				SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanieNazwa).Tresc, con);
				cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanieNazwa).TypZapytania;
				cmd.Parameters.Add("@syncId", SqlDbType.Int).Value = raportId;

				SqlDataReader dr = cmd.ExecuteReader();

				List<SyncRaport_Korekty_Wpis> wynik = new List<SyncRaport_Korekty_Wpis>();
				while (dr.Read())
				{
					SyncRaport_Korekty_Wpis wpis = new SyncRaport_Korekty_Wpis();
					wpis.Blad = GetString(dr["Info"]);
					wpis.Id = (int)dr["Id"];
					wpis.IdKorektyFst = dr["IdDok"] != DBNull.Value ? (int?)dr["IdDok"] : null;
					wpis.NumerKorekty = GetString(dr["NumerDok"]);
					wpis.Status = (SyncStatusEnum)dr["Status"];
					wpis.SyncId = raportId;
					// Kierunek is taken from the row rather than from the argument, so it reflects
					// what the query returned.
					wpis.Kierunek = (SyncRaport_Korekty_Wpis.KierunekEnum)dr["Kierunek"];
					wynik.Add(wpis);
				}
				dr.Close();
				dr.Dispose();
				return wynik;
			}
			catch (Exception e)
			{
				throw TlumaczWyjatek("Błąd", e, zapytanieNazwa);
			}
			finally
			{
				if (con != null)
				{
					con.Close();
					con.Dispose();
				}
			}
		}

		/// <summary>
		/// Returns the goods-receipt entries of one report from "raportwpisyprzyjecia".
		/// </summary>
		public List<SyncRaport_Przyjecia_Wpis> Synchronizacja_Raport_Przyjecia_Zwroc(int raportId)
		{
			SqlConnection con = null;
			string zapytanieNazwa = null;
			try
			{
				con = new SqlConnection(m_baza.ConnectionString);
				con.Open();

				zapytanieNazwa = "raportwpisyprzyjecia";

				SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanieNazwa).Tresc, con);
				cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanieNazwa).TypZapytania;
				cmd.Parameters.Add("@syncId", SqlDbType.Int).Value = raportId;

				SqlDataReader dr = cmd.ExecuteReader();

				List<SyncRaport_Przyjecia_Wpis> wynik = new List<SyncRaport_Przyjecia_Wpis>();
				while (dr.Read())
				{
					SyncRaport_Przyjecia_Wpis wpis = new SyncRaport_Przyjecia_Wpis();
					wpis.Blad = GetString(dr["Info"]);
					wpis.Id = (int)dr["Id"];
					// DokumentFstId is nullable: a NULL column yields null. The document and
					// return numbers are read as text.
					wpis.DokumentFstId = dr["DokumentFstId"] != DBNull.Value ? (int?)dr["DokumentFstId"] : null;
					wpis.DokumentNumer = GetString(dr["DokumentNumer"]);
					wpis.ZwrotNumer = GetString(dr["ZwrotNumer"]);
					wpis.Status = (SyncStatusEnum)dr["Status"];
					wpis.RodzajSynchr = (SyncRaport_Przyjecia_Wpis.PrzyjeciaSyncEnum)dr["RodzajSync"];
					wpis.SyncId = raportId;
					wynik.Add(wpis);
				}
				dr.Close();
				dr.Dispose();
				return wynik;
			}
			catch (Exception e)
			{
				throw TlumaczWyjatek("Błąd", e, zapytanieNazwa);
			}
			finally
			{
				if (con != null)
				{
					con.Close();
					con.Dispose();
				}
			}
		}

		/// <summary>
		/// Returns the sales-invoice entries of one report from "raportwpisyfs".
		/// </summary>
		public List<SyncRaport_FS_Wpis> Synchronizacja_Raport_FS_Zwroc(int raportId)
		{
			SqlConnection con = null;
			string zapytanieNazwa = null;
			try
			{
				con = new SqlConnection(m_baza.ConnectionString);
				con.Open();

				zapytanieNazwa = "raportwpisyfs";

				SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanieNazwa).Tresc, con);
				cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanieNazwa).TypZapytania;
				cmd.Parameters.Add("@syncId", SqlDbType.Int).Value = raportId;

				SqlDataReader dr = cmd.ExecuteReader();

				List<SyncRaport_FS_Wpis> wynik = new List<SyncRaport_FS_Wpis>();
				while (dr.Read())
				{
					SyncRaport_FS_Wpis wpis = new SyncRaport_FS_Wpis();
					wpis.Uwagi = GetString(dr["Info"]);
					wpis.Id = (int)dr["Id"];
					// DokumentId is not nullable here, so a NULL in that column fails the cast and
					// the whole call ends in the translated exception.
					wpis.DokumentId = (int)dr["DokumentId"];
					wpis.DokumentNumer = GetString(dr["DokumentNumer"]);
					wpis.Status = (SyncStatusEnum)dr["Status"];
					// As in the other entry readers, the report id is copied from the argument
					// into each entry.
					wpis.SyncId = raportId;
					wynik.Add(wpis);
				}
				dr.Close();
				dr.Dispose();
				return wynik;
			}
			catch (Exception e)
			{
				throw TlumaczWyjatek("Błąd", e, zapytanieNazwa);
			}
			finally
			{
				if (con != null)
				{
					con.Close();
					con.Dispose();
				}
			}
		}
		#endregion
	}
}
