/*
 * Runs named queries about packaging on documents and maps their rows into grouped totals, single
 * items or one summary. It also runs two write commands for item prices. Each method opens its own
 * connection and takes the query text and command type from m_zapytaniaHandler by a fixed key. It
 * adds each optional filter as a parameter only when a value is given. The connection is released
 * in a finally block. Any failure is rethrown as whatever TlumaczWyjatek builds from a message,
 * the caught exception and the query key.
 */
using Forest.Common.DB;
using Forest.Obiekty;
using Forest.Obiekty.BilansOpakowan;
using log4net;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Reflection;

namespace SOSDataProvider
{
    public partial class DbAPI
    {

        /// <summary>
        /// Each member has an explicit value, so reordering or inserting members does not change
        /// the integers the existing names stand for.
        /// </summary>
        public enum ListaTowarowEnum
        {
            wszystkie = 0,
            doPrzesortu = 1,
            bezOplatDodatkowych = 2
        }

        /// <summary>
        /// Values are pinned explicitly, as in ListaTowarowEnum, so each name keeps its integer
        /// even if members are moved.
        /// </summary>
        public enum StanEnum
        {
            wszystkie = 0,
            zerowy_w_Subiekcie_Sprincie = 1,
            zerowy_w_systemie_handlowym = 2,
            niezerowy_w_Subiekcie_Sprincie = 3,
            niezerowym_w_systemie_handlowym = 4,
            rozny_w_systemie_handlowym_i_Subiekcie_Sprincie = 5
        }

        /// <summary>
        /// Static, so one logger named after the declaring type is shared by every DbAPI instance.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Returns one group per document type. Rows come from the "opakowaniazwrotnenadokumentach"
        /// query and are filtered by whichever of the five nullable arguments have values.
        /// </summary>
        public List<OpakowaniaGrupa> Opakowania_ZwrocGrupowaneTypyDokumentow(int? sesjaId, int? typDokumentu, DateTime? dataPocz, DateTime? dataKon, int? typOperacji)
        {
            SqlConnection conn = null;
            SqlDataReader reader = null;
            SqlCommand comm = null;
            // Declared outside the try so the catch can pass the query key to TlumaczWyjatek; if
            // the connection fails to open, the key is still null at that point.
            string zapytanie = null;
            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();
                zapytanie = "opakowaniazwrotnenadokumentach";
                // The definition is looked up twice by the same key, once for the SQL text and
                // once for its command type.
                comm = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, conn);
                comm.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;

                // A null argument adds no parameter at all, rather than a DBNull parameter, so
                // what an omitted filter means is left to the query definition.
                if (sesjaId.HasValue)
                {
                    comm.Parameters.Add("@sesjaId", System.Data.SqlDbType.Int).Value = sesjaId.Value;
                }
                if (typDokumentu.HasValue)
                {
                    comm.Parameters.Add("@typDokumentu", System.Data.SqlDbType.Int).Value = typDokumentu.Value;
                }
                if (dataPocz.HasValue)
                {
                    comm.Parameters.Add("@dataPocz", System.Data.SqlDbType.DateTime).Value = dataPocz.Value;
                }
                if (dataKon.HasValue)
                {
                    comm.Parameters.Add("@dataKon", System.Data.SqlDbType.DateTime).Value = dataKon.Value;
                }
                if (typOperacji.HasValue)
                {
                    comm.Parameters.Add("@typOperacji", System.Data.SqlDbType.Int).Value = typOperacji.Value;
                }

                reader = comm.ExecuteReader();


                List<OpakowaniaGrupa> opakowania = new List<OpakowaniaGrupa>();
                while (reader.Read())
                {
                    OpakowaniaGrupa grupa = new OpakowaniaGrupa();
                    // A null document type becomes -1, which the switch below labels as the
                    // summary row.
                    grupa.IdGrupy = (reader["TypDokumentu"] == DBNull.Value ? -1 : (int)reader["TypDokumentu"]);

                    switch (grupa.IdGrupy)
                    {
                        case -1:
                            {
                                grupa.NazwaGrupy = "Podsumowanie";
                                break;
                            }
                        case 2:
                            {
                                grupa.NazwaGrupy = "Zwrot";
                                break;
                            }
                        case 3:
                            {
                                grupa.NazwaGrupy = "Faktura";
                                break;
                            }
                        // Types 0 and 1 and any value not listed, for example 7, all fall through
                        // to the "Paragon" label.
                        case 0:
                        case 1:
                        default:
                            {
                                grupa.NazwaGrupy = "Paragon";
                                break;
                            }
                    }

                    // These are direct casts, so a DBNull or non-decimal column throws
                    // InvalidCastException, which the catch passes to TlumaczWyjatek.
                    grupa.IloscPrzyjetych = ((decimal)reader["IloscPrzyjetych"]);
                    grupa.IloscWydanych = ((decimal)reader["IloscWydanych"]);
                    grupa.WartoscPrzyjetych = ((decimal)reader["WartoscBruttoPrzyjetych"]);
                    grupa.WartoscWydanych = ((decimal)reader["WartoscBruttoWydanych"]);
                    opakowania.Add(grupa);
                }

                // The reader is closed here and again in finally; closing or disposing an already
                // closed SqlDataReader a second time does nothing further.
                reader.Close();
                reader.Dispose();

                return opakowania;
            }
            catch (Exception ex)
            {
                throw (TlumaczWyjatek("Błąd", ex, zapytanie));
            }
            finally
            {
                // The finally block runs on success and on exception, so the command, reader and
                // connection are released either way.
                if (comm != null)
                {
                    comm.Dispose();
                }

                if (reader != null)
                {
                    reader.Close();
                    reader.Dispose();
                }

                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
        }
        /// <summary>
        /// Same filters and flow as the per-document-type method, but it runs
        /// "opakowaniazwrotnetowary" and groups rows by item instead.
        /// </summary>
        public List<OpakowaniaGrupa> Opakowania_ZwrocGrupowaneTowary(int? sesjaId, int? typDokumentu, DateTime? dataPocz, DateTime? dataKon, int? typOperacji)
        {
            SqlConnection conn = null;
            SqlDataReader reader = null;
            SqlCommand comm = null;
            string zapytanie = null;
            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();
                zapytanie = "opakowaniazwrotnetowary";
                comm = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, conn);
                comm.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;

                if (sesjaId.HasValue)
                {
                    comm.Parameters.Add("@sesjaId", System.Data.SqlDbType.Int).Value = sesjaId.Value;
                }
                if (typDokumentu.HasValue)
                {
                    comm.Parameters.Add("@typDokumentu", System.Data.SqlDbType.Int).Value = typDokumentu.Value;
                }
                if (dataPocz.HasValue)
                {
                    comm.Parameters.Add("@dataPocz", System.Data.SqlDbType.DateTime).Value = dataPocz.Value;
                }
                if (dataKon.HasValue)
                {
                    comm.Parameters.Add("@dataKon", System.Data.SqlDbType.DateTime).Value = dataKon.Value;
                }
                if (typOperacji.HasValue)
                {
                    comm.Parameters.Add("@typOperacji", System.Data.SqlDbType.Int).Value = typOperacji.Value;
                }

                reader = comm.ExecuteReader();


                List<OpakowaniaGrupa> opakowania = new List<OpakowaniaGrupa>();
                while (reader.Read())
                {
                    OpakowaniaGrupa grupa = new OpakowaniaGrupa();
                    // The item id is used as the group id, so IdGrupy here is not comparable with
                    // the document-type ids set by the other grouping method.
                    grupa.IdGrupy = ((int)reader["IdTowaru"]);
                    // ToString is used rather than a cast, so a null name does not throw, unlike
                    // the decimal columns below.
                    grupa.NazwaGrupy = reader["NazwaTowaru"].ToString();
                    grupa.IloscPrzyjetych = ((decimal)reader["IloscPrzyjetych"]);
                    grupa.IloscWydanych = ((decimal)reader["IloscWydanych"]);
                    grupa.WartoscPrzyjetych = ((decimal)reader["WartoscBruttoPrzyjetych"]);
                    grupa.WartoscWydanych = ((decimal)reader["WartoscBruttoWydanych"]);
                    opakowania.Add(grupa);
                }

                reader.Close();
                reader.Dispose();

                return opakowania;
            }
            catch (Exception ex)
            {
                throw (TlumaczWyjatek("Błąd", ex, zapytanie));
            }
            finally
            {
                if (comm != null)
                {
                    comm.Dispose();
                }

                if (reader != null)
                {
                    reader.Close();
                    reader.Dispose();
                }

                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
        }
        /// <summary>
        /// Returns the individual rows behind the totals, one object per row of
        /// "opakowaniazwrotnepozycje", using the same five optional filters.
        /// </summary>
        public List<PozycjaOpakowania> Opakowania_ZwrocPozycje(int? sesjaId, int? typDokumentu, DateTime? dataPocz, DateTime? dataKon, int? typOperacji)
        {
            SqlConnection conn = null;
            SqlDataReader reader = null;
            SqlCommand comm = null;
            string zapytanie = null;
            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();
                zapytanie = "opakowaniazwrotnepozycje";
                comm = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, conn);
                comm.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;

                if (sesjaId.HasValue)
                {
                    comm.Parameters.Add("@sesjaId", System.Data.SqlDbType.Int).Value = sesjaId.Value;
                }
                if (typDokumentu.HasValue)
                {
                    comm.Parameters.Add("@typDokumentu", System.Data.SqlDbType.Int).Value = typDokumentu.Value;
                }
                if (dataPocz.HasValue)
                {
                    comm.Parameters.Add("@dataPocz", System.Data.SqlDbType.DateTime).Value = dataPocz.Value;
                }
                if (dataKon.HasValue)
                {
                    comm.Parameters.Add("@dataKon", System.Data.SqlDbType.DateTime).Value = dataKon.Value;
                }
                if (typOperacji.HasValue)
                {
                    comm.Parameters.Add("@typOperacji", System.Data.SqlDbType.Int).Value = typOperacji.Value;
                }

                reader = comm.ExecuteReader();

                List<PozycjaOpakowania> pozycje = new List<PozycjaOpakowania>();
                while (reader.Read())
                {
                    PozycjaOpakowania pozycja = new PozycjaOpakowania();
                    // The int, DateTime and decimal columns are cast directly and throw on DBNull;
                    // the text columns use ToString and do not.
                    pozycja.IdDokumentu = ((int)reader["IdDokumentu"]);
                    pozycja.TypDokumentu = ((int)reader["TypDokumentu"]);
                    pozycja.NumerDokumentu = reader["NumerDokumentu"].ToString();
                    pozycja.DataWystawienia = ((DateTime)reader["DataWystawienia"]);
                    pozycja.IdTowaru = ((int)reader["IdTowaru"]);
                    pozycja.NazwaTowaru = reader["Nazwa"].ToString();
                    pozycja.Ilosc = ((decimal)reader["Ilosc"]);
                    pozycja.Cena = ((decimal)reader["CenaBrutto"]);
                    pozycja.Wartosc = ((decimal)reader["WartoscBrutto"]);
                    // The issue or receipt marker is kept as the raw column text, not converted to
                    // a flag or enum.
                    pozycja.WydaniePrzyjecie = reader["WydaniePrzyjecie"].ToString();
                    pozycje.Add(pozycja);
                }

                reader.Close();
                reader.Dispose();

                return pozycje;
            }
            catch (Exception ex)
            {
                throw (TlumaczWyjatek("Błąd", ex, zapytanie));
            }
            finally
            {
                if (comm != null)
                {
                    comm.Dispose();
                }

                if (reader != null)
                {
                    reader.Close();
                    reader.Dispose();
                }

                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
        }

        /// <summary>
        /// Unlike the other three reads, this one takes no typOperacji filter and returns a single
        /// summary instead of a list.
        /// </summary>
        public PodsumowanieBilansu Opakowania_ZwrocPodsumowanie(int? sesjaId, int? typDokumentu, DateTime? dataPocz, DateTime? dataKon)
        {
            // These start at zero, so an empty result set gives a summary with every total zero.
            decimal iloscPrzyjec = 0, iloscWydan = 0, wartoscWydan = 0, wartoscPrzyjec = 0;

            SqlConnection conn = null;
            SqlCommand comm = null;
            SqlDataReader reader = null;
            string zapytanie = null;
            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();
                zapytanie = "opakowaniazwrotnepodsumowanie";
                comm = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, conn);
                comm.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                if (sesjaId.HasValue)
                {
                    comm.Parameters.Add("@sesjaId", System.Data.SqlDbType.Int).Value = sesjaId.Value;
                }
                if (typDokumentu.HasValue)
                {
                    comm.Parameters.Add("@typDokumentu", System.Data.SqlDbType.Int).Value = typDokumentu.Value;
                }
                if (dataPocz.HasValue)
                {
                    comm.Parameters.Add("@dataPocz", System.Data.SqlDbType.DateTime).Value = dataPocz.Value;
                }
                if (dataKon.HasValue)
                {
                    comm.Parameters.Add("@dataKon", System.Data.SqlDbType.DateTime).Value = dataKon.Value;
                }

                reader = comm.ExecuteReader();

                // Only the first row is read; any further rows are ignored.
                if (reader.Read())
                {
                    // Each column is null-checked and passed through Convert.ToDecimal, so a NULL
                    // total becomes 0 and any numeric column type that Convert.ToDecimal accepts
                    // works; a direct cast would fail on either.
                    iloscPrzyjec = (reader["IloscPrzyjetych"] == DBNull.Value ? 0 : Convert.ToDecimal(reader["IloscPrzyjetych"]));
                    wartoscPrzyjec = (reader["WartoscPrzyjetych"] == DBNull.Value ? 0 : Convert.ToDecimal(reader["WartoscPrzyjetych"]));
                    iloscWydan = (reader["IloscWydanych"] == DBNull.Value ? 0 : Convert.ToDecimal(reader["IloscWydanych"]));
                    wartoscWydan = (reader["WartoscWydanych"] == DBNull.Value ? 0 : Convert.ToDecimal(reader["WartoscWydanych"]));
                }
                // The arguments go issued quantity, received quantity, issued value, received
                // value, which is not the order the values were read above.
                return new PodsumowanieBilansu(iloscWydan, iloscPrzyjec, wartoscWydan, wartoscPrzyjec);
            }
            catch (Exception ex)
            {
                throw (TlumaczWyjatek("Błąd", ex, zapytanie));
            }
            finally
            {
                if (comm != null)
                {
                    comm.Dispose();
                }

                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
        }

        /// <summary>
        /// Writes the gross and net price of one item in one price list through the
        /// "ZmienCeneTowaru" query, along with the synchronization-lock flag.
        /// </summary>
        public void ZmienCeneTowaru(Cena cenaTowaru)
        {
            // Without an item id there is nothing to update, so the method returns without opening
            // a connection and without signalling anything to the caller.
            if (!cenaTowaru.TowarId.HasValue)
            {
                return;
            }

            SqlConnection conn = null;
            int cennikId = cenaTowaru.CennikId;
            int towarId = cenaTowaru.TowarId.Value;
            decimal cenaBrutto = cenaTowaru.CenaBrutto;
            decimal cenaNetto = cenaTowaru.CenaNetto;

            string zapytanie = "ZmienCeneTowaru";

            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();

                // CommandType is not set here, so the command runs with the default
                // CommandType.Text whatever type the definition declares.
                SqlCommand comm = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, conn);
                comm.Parameters.Add("@cennikId", System.Data.SqlDbType.Int).Value = cennikId;
                comm.Parameters.Add("@towarId", System.Data.SqlDbType.Int).Value = towarId;
                comm.Parameters.Add("@cenaBrutto", System.Data.SqlDbType.Decimal).Value = cenaBrutto;
                comm.Parameters.Add("@cenaNetto", System.Data.SqlDbType.Decimal).Value = cenaNetto;
                // The lock flag is sent as a SQL bit taken from ZablokowanaSynchronizacja.
                comm.Parameters.Add("@zablokuj", System.Data.SqlDbType.Bit).Value = cenaTowaru.ZablokowanaSynchronizacja;

                comm.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // The method name is passed as the message, where the read methods pass a generic
                // error text.
                throw (TlumaczWyjatek("ZmienCeneTowaru", ex, zapytanie));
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
        /// Runs the parameterless "OdblokujCeny" command as plain text; the affected-row count it
        /// gets back is not returned to the caller.
        /// </summary>
        public void OdblokujSynchronizacjeCen()
        {
            SqlConnection conn = null;

            string zapytanie = "OdblokujCeny";

            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();

                SqlCommand comm = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, conn);
                int iloscZmienionychRekordow = comm.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw (TlumaczWyjatek("OdblokujSynchronizacjeCen", ex, zapytanie));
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
    }
}
