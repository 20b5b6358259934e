/*
 * Reads documents awaiting synchronisation from SQL Server and writes their synchronisation and
 * invalidation statuses back, as one part of the partial class ForestDB. Every method opens its
 * own connection from settings.ConnectionString, looks up the SQL text and command type by name
 * through m_zapytaniaHandler (except the PW extension lookup, which uses inline SQL), and closes
 * the connection in a finally block. The main reader builds invoice headers into a dictionary
 * keyed by Id. For plain corrective invoices it also asks whether the corrected document is
 * grouped, then attaches line items and payment forms from two further queries. The write-back
 * methods mark invoices as synchronised (ids sent as an XML string) or invalidated (one command
 * per id), and handle warehouse documents: their sync status, a new PW number and the PW
 * extension.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using Forest.Common.DB;
using System.Data;
using Forest.Common;
using Forest.Obiekty;
using System.Xml;

namespace Forest.Synchronizator
{
	public partial class ForestDB
	{
		#region faktury zwykle
		/// <summary>
		/// Works in passes over one open connection: headers, an optional grouped check, items,
		/// then payments. Unless the connection string enables multiple active result sets, a
		/// connection can serve only one open reader, so each reader is closed before the next
		/// command runs.
		/// </summary>
		public List<Dokument> ZwrocListeDokumentowDoSynchronizacji(Dokument.TypDokumentuEnum typDokumentuEnum, bool czyUproszczona)
		{
			string nazwaZapytania = string.Empty;
			SqlConnection connection = null;
			try
			{
				connection = new SqlConnection(settings.ConnectionString);
				connection.Open();


				nazwaZapytania = "dokumentydoeksportu";

				// F_zwrocZapytanie is called separately for the text and for the command type of
				// the same named query.
				SqlCommand command = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, connection);
				command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;

				command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
				// The header query is filtered by the requested document type and the
				// simplified-invoice flag.
				command.Parameters.Add("@typ", SqlDbType.Int).Value = (int)typDokumentuEnum;
				command.Parameters.Add("@czyUproszczona", SqlDbType.Bit).Value = czyUproszczona;

				SqlDataReader reader = command.ExecuteReader();

				// Keying by document Id lets the item and payment passes find their parent
				// directly; a duplicate Id in the header result would make Add throw.
				Dictionary<int, Dokument> dokumenty = new Dictionary<int, Dokument>();

				while (reader.Read())
				{

					#region Uzupelnienie zwyczjnych pol
					Dokument dokument = new Dokument();
					dokument.Id = (int)reader["Id"];
					dokument.NumerPelny = reader["NumerPelny"].ToString();
					dokument.NumerRozszerzenie = reader["NumerRoz"].ToString();
					dokument.IdZewn = reader.IsDBNull(1) ? -1 : (int)reader["IdZewn"];

					// A non-numeric Nr value is swallowed here and Numer keeps its default, so for
					// example "12a" leaves it untouched.
					try
					{
						dokument.Numer = int.Parse(reader["Nr"].ToString());
					}
					catch (Exception)
					{
					}
					dokument.Wystawil = new Uzytkownik();
					dokument.Wystawil.Id = (int)reader["PracownikId"];
					dokument.Wystawil.Imie = GetString(reader["PracownikImie"]);
					dokument.Wystawil.Nazwisko = GetString(reader["PracownikNazwisko"]);

					// A null category maps to KategoriaDokumentu.Brak; otherwise a category is
					// built from its id with an empty name.
					dokument.Kategoria = reader["Kategoria"] == DBNull.Value ? KategoriaDokumentu.Brak : new KategoriaDokumentu((int)reader["Kategoria"], string.Empty);

					dokument.Kontrahent = new Podmiot();
					dokument.Kontrahent.Id = (int)reader["PodmiotId"];
					// The contractor's external id stays null rather than a sentinel when the
					// column is null, unlike the document's own IdZewn.
					dokument.Kontrahent.IdZewn = reader["PodmiotIdZewn"] != DBNull.Value ? (int?)(reader["PodmiotIdZewn"]) : (int?)null;
					dokument.Kontrahent.Nazwa = GetString(reader["PodmiotNazwa"]);
					dokument.Kontrahent.Akronim = GetString(reader["PodmiotAkronim"]);
					dokument.Kontrahent.Indywidualny = (bool)reader["PodmiotIndywidualny"];
					dokument.Kontrahent.PracownikPodstawowy = reader["PracownikPodst"].ToString();
					dokument.Kontrahent.Detaliczny = (bool)reader["PodmiotDetaliczny"];

					// The corrected document is read only when the requested type is one of the
					// two corrective types, and only when KorygujeId is not null; otherwise
					// Powiazany is left unset.
					if (typDokumentuEnum == Dokument.TypDokumentuEnum.FVKorygujaca ||
						typDokumentuEnum == Dokument.TypDokumentuEnum.FVKorygujacaVAT)
					{
						if (reader["KorygujeId"] != DBNull.Value)
						{
							dokument.Powiazany = new Dokument();
							dokument.Powiazany.Id = (int)reader["KorygujeId"];
							// A missing external id of the corrected document becomes 0, which the
							// grouped check below skips because it requires IdZewn > 0.
							dokument.Powiazany.IdZewn = reader["KorygujeIdZewn"] == DBNull.Value ? 0 : (int)reader["KorygujeIdZewn"];
							dokument.Powiazany.NumerPelny = reader["KorygujeNumer"].ToString();
							dokument.Powiazany.NrIdentNabywcy = reader["NrIdentNabywcy"].ToString();
							dokument.Powiazany.TypNrIdentNabywcy = (TypNumeruIdNabywcy)reader["TypNrIdentNabywcy"];
							dokument.Powiazany.StanFiskalizacji = (Dokument.StanFiskalizacjiDokumentuEnum)reader["KorygujeStanFiskalizacji"];
						}
					}
					// Typ comes from the row, not from the parameter: the type-specific blocks
					// below branch on this row value, while the block above branches on the
					// argument.
					dokument.Typ = ((Dokument.TypDokumentuEnum)reader["Typ"]);
					// The simplified flag is copied from the argument, which also filtered the
					// query, rather than read from the row.
					dokument.CzyUproszczona = czyUproszczona;
					dokument.DataOtwarcia = (DateTime)reader["DataWystawienia"];
					dokument.SumaNetto = (decimal)reader["WartoscNetto"];

					dokument.SumaBrutto = (decimal)reader["WartoscBrutto"];
					dokument.Sync = (Dokument.SyncStatusEnum)reader["Zsynchronizowany"];
					dokument.WartoscCalkowita = (decimal)reader["WartoscCalk"];
					// The header currency carries only its code, with 0 as the third constructor
					// argument, whereas payment currencies below receive the Kurs column.
					dokument.Waluta = new Waluta(GetString(reader["Waluta"]), null, 0);
					dokument.PoziomCenyPoleGT = GetString(reader["poziomCenyPoleGT"]);
					dokument.StanFiskalizacji = (Dokument.StanFiskalizacjiDokumentuEnum)reader["Fiskalizacja"];
					dokument.StatusUniewaznienia = (StatusUniewaznienia)reader["StatusUniewaznienia"];
					dokument.Uwagi = reader["Opis"].ToString();

					// A null IdKasy leaves no till. Otherwise a Kasa is created carrying only its
					// id, and its description, symbol and name are all set to empty strings by the
					// chained assignment.
					var val = reader["IdKasy"];
					if (val == DBNull.Value)
					{
						dokument.Kasa = null;
					}
					else
					{
						dokument.Kasa = new Kasa();
						dokument.Kasa.IdKasy = (int)val;
						dokument.Kasa.Opis = dokument.Kasa.Symbol = dokument.Kasa.Nazwa = string.Empty;
					}
					// Only FVKorygujaca rows read the return kind and the client's name. Both
					// corrective types fall back to the current local time when the related sale
					// date is null or not a DateTime.
					if (dokument.Typ == Dokument.TypDokumentuEnum.FVKorygujaca)
					{
						dokument.RodzajZwrotu = (RodzajZwrotuEnum)reader["RodzajZwrotu"];
						dokument.ImieNazwiskoKlienta = reader["ImieNazwiskoKlienta"].ToString();
						if (reader["DataSprzedazyPowiazanego"] != DBNull.Value && reader["DataSprzedazyPowiazanego"] is DateTime)
						{
							dokument.DataSprzedazyPowiazanego = (DateTime)reader["DataSprzedazyPowiazanego"];
						}
						else
						{
							dokument.DataSprzedazyPowiazanego = DateTime.Now;
						}
					}
					if (dokument.Typ == Dokument.TypDokumentuEnum.FVKorygujacaVAT)
					{
						if (reader["DataSprzedazyPowiazanego"] != DBNull.Value && reader["DataSprzedazyPowiazanego"] is DateTime)
						{
							dokument.DataSprzedazyPowiazanego = (DateTime)reader["DataSprzedazyPowiazanego"];
						}
						else
						{
							dokument.DataSprzedazyPowiazanego = DateTime.Now;
						}
					}
					// For ordinary invoices the buyer id number is kept only when it is a string;
					// null or any other type becomes an empty string.
					if (dokument.Typ == Dokument.TypDokumentuEnum.FVZwykla)
					{
						dokument.TypNrIdentNabywcy = (TypNumeruIdNabywcy)reader["TypNrIdentNabywcy"];

						var val2 = reader["NrIdentNabywcy"];

						if (val2 != DBNull.Value && val2 is string)
							{
							dokument.NrIdentNabywcy = val2.ToString();
						}
						else
						{
							dokument.NrIdentNabywcy = string.Empty;
						}
					}
					#endregion
					dokumenty.Add(dokument.Id, dokument);
				}

				reader.Close();
				reader.Dispose();

				// The grouped check runs for FVKorygujaca only, not FVKorygujacaVAT. One command
				// is reused, changing only @id for each document, and a scalar of 1 means grouped
				// while any other integer means not grouped.
				if (typDokumentuEnum == Dokument.TypDokumentuEnum.FVKorygujaca)
				{
                    #region sprawdz czy grupowy
                    nazwaZapytania = "sprawdzczygrupowy";

                    command = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, connection);
                    command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
                    command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                    command.Parameters.Add("@id", SqlDbType.Int);

                    foreach (Dokument dok in dokumenty.Values)
                    {
                        if (dok.Powiazany != null && dok.Powiazany.IdZewn > 0)
                        {
                            command.Parameters["@id"].Value = dok.Powiazany.IdZewn;
                            dok.Powiazany.Grupowy = ((int)command.ExecuteScalar()) == 1 ? true : false;
                        }
                    }
                    #endregion
                }

                // The items query is filtered only by document type, not by the ids just read, so
                // rows belonging to documents outside the dictionary are skipped by the
                // ContainsKey test.
                nazwaZapytania = "pozycjedokumentu2";

				command = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, connection);
				command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
				command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
				command.Parameters.Add("@typDokumentu", SqlDbType.Int).Value = (int)typDokumentuEnum;

				reader = command.ExecuteReader();


				while (reader.Read())
				{
					int idDok = (int)reader["DokumentId"];

					if (dokumenty.ContainsKey(idDok))
					{
						#region Pozycje
						Pozycja pozycja = new Pozycja();
						pozycja.Id = (int)reader["Id"];

						// Lp goes through Convert.ToInt32, so any numeric column type is accepted,
						// while the other integer columns are cast directly and need an exact int.
						pozycja.Lp = Convert.ToInt32(reader["Lp"]);
						// -1 in KorygujeLp or KorygujeId means the item does not point at a
						// corrected position.
						pozycja.KorygujeLp = reader["KorygujeLp"] != DBNull.Value ? (int)reader["KorygujeLp"] : -1;
						pozycja.KorygujeId = reader["Koryguje"] != DBNull.Value ? (int)reader["Koryguje"] : -1;
						pozycja.Towar = new Towar();
						pozycja.Towar.Id = (int)reader["TowarId"];
						pozycja.Towar.Typ = (Towar.TypTowaru)reader["TowarTyp"];
						pozycja.Towar.Nazwa = GetString(reader["TowarNazwa"]);
						pozycja.Towar.JednostkaMiary = new JednostkaMiary(GetString(reader["JednostkaMiary"]), null, 3);
						
						pozycja.Ilosc = (decimal)reader["Ilosc"];
						pozycja.WartoscRabatu = (decimal)reader["WartoscRabat"];
						pozycja.CenaNettoPR = (decimal)reader["CenaNettoPR"];
						pozycja.CenaBruttoPR = (decimal)reader["CenaBruttoPR"];
						pozycja.CenaNetto = (decimal)reader["CenaNetto"];
						pozycja.CenaBrutto = (decimal)reader["CenaBrutto"];
						pozycja.WartoscNettoPrzedRabatem = (decimal)reader["WartoscNettoPR"];
						pozycja.WartoscBruttoPrzedRabatem = (decimal)reader["WartoscBruttoPR"];
						pozycja.WartoscBrutto = (decimal)reader["WartoscBrutto"];
						pozycja.WartoscNetto = (decimal)reader["WartoscNetto"];
						// The database stores a percentage; dividing by 100 turns 15 into 0.15.
						pozycja.RabatBazodanowy = (decimal)reader["ProcentRabatu"];
						pozycja.RabatBazodanowy /= 100;
						pozycja.Koszt = reader["Koszt"] != DBNull.Value ? (decimal?)(reader["Koszt"]) : (decimal?)null;
						
						// A null description becomes an empty string, so Opis is never null after
						// loading.
						pozycja.Opis = reader["Opis"] == DBNull.Value ? string.Empty : (string)reader["Opis"];
						
						// Items are appended in the order the reader returns them.
						dokumenty[idDok].Pozycje.Add(pozycja);
						#endregion
					}

				}

				reader.Close();
				reader.Dispose();

				// Payments follow the same pattern as items: filtered by type only, and matched to
				// documents by DokumentId.
				nazwaZapytania = "platnoscidokumentu3";

				command = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, connection);
				command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
				command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
				command.Parameters.Add("@typDokumentu", SqlDbType.Int).Value = (int)typDokumentuEnum;

				reader = command.ExecuteReader();

				while (reader.Read())
				{
					int idDok = (int)reader["DokumentId"];

					if (dokumenty.ContainsKey(idDok))
					{
						#region Platnosci
						Dokument dok = dokumenty[idDok];

						// The payment list is created on a document's first payment row, so
						// documents without payment rows never reach this initialisation.
						if (dok.FormyPlatnosci == null)
						{
							dok.FormyPlatnosci = new List<FormaPlatnosci>();
						}

						FormaPlatnosci fp = new FormaPlatnosci();
						fp.Id = (int)reader["Id"];
						// Unlike the header currency, each payment currency carries the exchange
						// rate from the Kurs column.
						fp.Waluta = new Waluta(GetString(reader["Waluta"]), null, (decimal)reader["Kurs"]);
						fp.Nazwa = GetString(reader["Nazwa"]);
						fp.Typ = (FormaPlatnosci.FormaPlatnosciTypEnum)reader["Typ"];
						fp.Kwota = (decimal)reader["Kwota"];
						fp.KredytForma = (FormaPlatnosci.KredytKupieckiEnum)reader["KredytForma"];
						fp.TerminDni = (int)reader["KredytDni"];
						// The external payment link is built only when Powiazana is present, and
						// PowiazanaTermin is then cast directly to int.
						if (reader["Powiazana"] != DBNull.Value)
						{
							fp.FormaPlatnosciZewn = new FormaPlatnosciZewn();
							fp.FormaPlatnosciZewn.Id = (int)reader["Powiazana"];
							fp.FormaPlatnosciZewn.Termin = (int)reader["PowiazanaTermin"];
						}
						fp.BonEnum = (FormaPlatnosci.EksportSprzedazyBONEnum)reader["Bon"];

						dokumenty[idDok].FormyPlatnosci.Add(fp);
						#endregion
					}
				}
				reader.Close();
				reader.Dispose();

				// The order of the result follows Dictionary enumeration, which the framework does
				// not guarantee to match the order of the header rows.
				return new List<Dokument>(dokumenty.Values);
			}
			finally
			{
				// The finally block closes and disposes the connection on success and when any
				// pass throws.
				if (connection != null)
				{
					connection.Close();
					connection.Dispose();
				}
			}
		}

		/// <summary>
		/// Marks every listed document with the same external id, full number, status and info text
		/// in a single command, passing the ids as one XML parameter.
		/// </summary>
		public void Synchronizacja_UstawDokumentyZsynchronizowane(List<int> idyDokumentow, int? idZewn, string numerPelny, int sync, string info)
		{
			string nazwaZapytania = string.Empty;
			SqlConnection connection = null;
			try
			{
				connection = new SqlConnection(settings.ConnectionString);
				connection.Open();

				nazwaZapytania = "ustawdokumentyzsynchronizowane";

				SqlCommand command = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, connection);
				command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
				command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
				// A null idZewn is sent as DBNull.Value, because a plain null parameter value
				// would not be sent as SQL NULL.
				command.Parameters.Add("@idZewn", SqlDbType.Int).Value = idZewn.HasValue ? (object)idZewn.Value : DBNull.Value;
				command.Parameters.Add("@sync", SqlDbType.Int).Value = sync;
				command.Parameters.Add("@info", SqlDbType.NVarChar, 255).Value = info;
				command.Parameters.Add("@numer", SqlDbType.NVarChar, 30).Value = numerPelny;

				// For ids 12 and 15 the builder ends up holding an XML declaration followed by
				// <idy><dok id="12" /><dok id="15" /></idy>; an empty list gives an empty idy
				// element.
				StringBuilder sb = new StringBuilder();
				XmlWriter xmlWriter = XmlWriter.Create(sb);

				xmlWriter.WriteStartDocument();
				xmlWriter.WriteStartElement("idy");

				foreach (int idWDok in idyDokumentow)
				{
					xmlWriter.WriteStartElement("dok");
					xmlWriter.WriteAttributeString("id", idWDok.ToString());
					xmlWriter.WriteEndElement();
				}

				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndDocument();
				// The writer is flushed and closed before sb.ToString() so all buffered output has
				// reached the builder.
				xmlWriter.Flush();
				xmlWriter.Close();

				command.Parameters.Add("@XML", SqlDbType.NVarChar);
				command.Parameters["@XML"].Value = sb.ToString();
				command.ExecuteNonQuery();
			}
			catch (Exception)
			{
				// Exceptions are rethrown with their original stack trace; only the finally block
				// adds behaviour.
				throw;
			}
			finally
			{
				if (connection != null)
				{
					connection.Close();
					connection.Dispose();
				}
			}
		}

		/// <summary>
		/// Single-document overload: wraps the id in a list and passes p through as the full
		/// number.
		/// </summary>
		public void Synchronizacja_UstawDokumentyZsynchronizowane(int id, int? idZewn, string p, int sync, string info)
		{
			var list = new List<int>();
			list.Add(id);
			Synchronizacja_UstawDokumentyZsynchronizowane(list, idZewn, p, sync, info);
		}

		/// <summary>
		/// Single-document overload that wraps the id in a one-element list.
		/// </summary>
		public void Synchronizacja_UstawDokumentyUniewaznione(int id, StatusUniewaznienia status)
		{
			List<int> dokumenty = new List<int>();
			dokumenty.Add(id);
			Synchronizacja_UstawDokumentyUniewaznione(dokumenty, status);
		}
		
		public void Synchronizacja_UstawDokumentyUniewaznione(List<int>idyDokumentow, StatusUniewaznienia status)
		{
			SqlConnection connection = null;
			string nazwaZapytania = string.Empty;
			try
			{
				connection = new SqlConnection(settings.ConnectionString);
				connection.Open();

				nazwaZapytania = "ustawdokumentuniewazniony";

				SqlCommand command = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, connection);
				command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;

				command.Parameters.Add("@status", SqlDbType.Int).Value = (int)status;
				command.Parameters.Add("@id", SqlDbType.Int);

				foreach(int id in idyDokumentow)
				{
					command.Parameters["@id"].Value = id;
					command.ExecuteNonQuery();
				}
			}
			catch (Exception ex)
			{
				// Any failure is wrapped with a Polish message, and the original exception is kept
				// as the inner exception.
				throw new Exception("Błąd przy ustawianiu statusu unieważnienia: " + ex.Message, ex);
			}
			finally
			{
				if (connection != null)
				{
					connection.Close();
				}
			}
		}
		#endregion
		#region dokumenty magazynowe
		/// <summary>
		/// Updates a warehouse document's sync status and info by its internal id, sending both its
		/// receipt-side and issue-side external ids.
		/// </summary>
		public void Synchronizacja_UstawDokumentyZsynchronizowaneMag(DokumentMagazynowy p, DokumentMagazynowy.SyncStatusEnum status,string opis)
		{
			string nazwaZapytania = string.Empty;
			SqlConnection connection = null;
			try
			{
				connection = new SqlConnection(settings.ConnectionString);
				connection.Open();

				nazwaZapytania = "ustawdokumentzsynchronizowanymag";

				SqlCommand command = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, connection)
                {
                    CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania,
                    CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout
                };
                command.Parameters.Add("@id", SqlDbType.Int).Value = p.Id;
				command.Parameters.Add("@idPrzychod", SqlDbType.Int).Value = p.IdZewnetrznePrzychod;
				command.Parameters.Add("@idRozchod", SqlDbType.Int).Value = p.IdZewnetrzneRozchod;
                command.Parameters.Add("@status", SqlDbType.Int).Value = status;
				command.Parameters.Add("@info", SqlDbType.NVarChar, 255).Value = opis;

                command.ExecuteNonQuery();


			}
			finally
			{
				if (connection != null)
				{
					connection.Close();
					connection.Dispose();
				}
			}
		}

		/// <summary>
		/// Asks the named query for the next number through output parameters; their sizes (64 for
		/// the full number, 3 for the extension) bound what can be returned.
		/// </summary>
		public void Synchronizacja_NowyNumerPW(out int id, out string rozszerzenie, out string nrPelny)
		{
			string nazwaZapytania = string.Empty;
			SqlConnection connection = null;
			try
			{
				connection = new SqlConnection(settings.ConnectionString);
				connection.Open();


				nazwaZapytania = "nowynumerdokmag";

				SqlCommand command = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, connection);
				command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;

				command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
				// The literal 5 is the same value that Synchronizacja_RozszerzenieDlaPW uses for
				// Typ in its inline query.
				command.Parameters.Add("@typDok", SqlDbType.Int).Value = 5;
				command.Parameters.Add("@nr", SqlDbType.Int).Direction = ParameterDirection.Output;
				command.Parameters.Add("@nrPelny", SqlDbType.NVarChar, 64).Direction = ParameterDirection.Output;
				command.Parameters.Add("@roz", SqlDbType.NVarChar, 3).Direction = ParameterDirection.Output;

				command.ExecuteNonQuery();

				// Outputs are read only after ExecuteNonQuery. A DBNull output fails these casts,
				// and that failure is wrapped by the catch below.
				id = (int)command.Parameters["@nr"].Value;
				rozszerzenie = (string)command.Parameters["@roz"].Value;
				nrPelny = (string)command.Parameters["@nrPelny"].Value;
			}
			catch (Exception ex)
			{
				throw new Exception("Błąd przy pobieraniu numeru PW: " + ex.Message, ex);
			}
			finally
			{
				if (connection != null)
				{
					connection.Close();
					connection.Dispose();
				}
			}
		}

		/// <summary>
		/// Returns the extension of document type 5 using inline SQL instead of a named query.
		/// </summary>
		public string Synchronizacja_RozszerzenieDlaPW()
		{
			string zapytanie = "SELECT [Rozszerzenie] FROM [v_TypyDokMagazynowych] WHERE [Typ] = 5;";
			string rozszerzenie = "";
			SqlConnection connection = null;
			try
			{
				connection = new SqlConnection(settings.ConnectionString);
				connection.Open();

				SqlCommand command = new SqlCommand(zapytanie, connection)
				{
					CommandType = CommandType.Text,
					CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout
				};

				object r = command.ExecuteScalar();

				// No matching row gives a null scalar and therefore an empty string, while a
				// DBNull column value fails the cast and is wrapped by the catch.
				rozszerzenie = r != null ? (string)r : "";
				
			}
			catch (Exception ex)
			{
				throw new Exception("Błąd przy pobieraniu rozszerzenia dla PW: " + ex.Message, ex);
			}
			finally
			{
				if (connection != null)
				{
					connection.Close();
					connection.Dispose();
				}
			}

			return rozszerzenie;
		}
		#endregion
	}
}
