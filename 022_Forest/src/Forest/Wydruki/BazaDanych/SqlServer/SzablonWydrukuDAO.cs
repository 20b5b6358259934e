/*
 * Maps SzablonWydruku objects to the wdr_Szablony table in SQL Server. Reads go through the base
 * class's ZwrocObiekt and ZwrocObiekty, with BudujSzablon as the row builder. That builder fills
 * the scalar columns at once but gives each object a closure that fetches the template blob from
 * ch__Cache only when it is invoked. Writes call stored procedures on a fresh connection per call.
 * The nullable Id chooses between insert and update, and it is written back after an insert or a
 * delete.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using Forest.Obiekty;

namespace Forest.Wydruki.BazaDanych.SqlServer
{
    public class SzablonWydrukuDAO : AbstrakcyjneDAO, ISzablonWydrukuDAO
    {
        #region Constructor Area || 2 methods

        public SzablonWydrukuDAO(FabrykaDaoWydrukowSqlServer fabryka)
            : base(fabryka)
        {
        }

        public SzablonWydruku ZwrocSzablonWydrukuPoId(int idSzablonu)
        {
            SqlCommand command = new SqlCommand(sqlZwrocSzablonPoId);
            command.Parameters.AddWithValue("@idSzablonu", idSzablonu);

            return ZwrocObiekt(command, BudujSzablon);
        }

        #endregion

        #region Common area || 3 methods          

        /// <summary>
        /// The casts need non-NULL values of matching types: a NULL in sz_Nazwa,
        /// sz_IdRodzajuSzablonu or sz_Systemowy arrives as DBNull, and the cast throws
        /// InvalidCastException. sz_IdRodzajuSzablonu is unboxed straight into the RodzajSzablonu
        /// enum, so a value with no matching member passes through unchecked.
        /// </summary>
        private SzablonWydruku BudujSzablon(SqlDataReader reader)
        {
            int id = (int)reader["sz_Id"];
            // The blob is not read with this row; the object gets a delegate bound to this id
            // instead.
            var szablon = new SzablonWydruku(ZwrocKreatoraDanychSzablonu(id));
            szablon.Id = id;
            szablon.Nazwa = (string)reader["sz_Nazwa"];
            szablon.RodzajSzablonu = (RodzajSzablonu)reader["sz_IdRodzajuSzablonu"];
            szablon.JestSystemowy = (bool)reader["sz_Systemowy"];

            return szablon;
        }

        /// <summary>
        /// Captures id in a closure so the blob can be fetched later, independent of the reader
        /// that produced the row.
        /// </summary>
        private Creator<Byte[]> ZwrocKreatoraDanychSzablonu(int id)
        {
            return () => ZwrocDaneSzablonu(id);
        }

        /// <summary>
        /// Runs on its own connection each time it is invoked. If the join finds no row,
        /// ExecuteScalar returns null, and so does this method; a NULL ch_Dane comes back as
        /// DBNull, and the byte[] cast throws.
        /// </summary>
        private byte[] ZwrocDaneSzablonu(int id)
        {
            using (var connection = TworzPolaczenie())
            {
                var command = new SqlCommand(sqlZwrocDaneSzablonu, connection);
                command.Parameters.AddWithValue("@idSzablonu", id);

                connection.Open();

                byte[] dane = (byte[])command.ExecuteScalar();

                return dane;
            }
        }
        #endregion
        #region Public Interface || 7 methods

        public IList<SzablonWydruku> ZwrocSzablonyWydruku()
        {
            var command = new SqlCommand(sqlZwrocSzablonyWydruku);
            return ZwrocObiekty(command, BudujSzablon);
        }

        /// <summary>
        /// The Id decides the path. With Id = 5, the row is updated through sp_ZmienSzablonWydruku.
        /// With a null Id, a new row is inserted through sp_DodajSzablonWydruku and the object
        /// receives its new id.
        /// </summary>
        public void DodajLubZmienSzablonWydruku(SzablonWydruku szablon)
        {
            if (szablon.Id.HasValue)
                ZmienSzablonWydruku(szablon);
            else
                DodajNowySzablonWydruku(szablon);
        }

        /// <summary>
        /// Passes all five values to the stored procedure, sending the blob from Dane and the enum
        /// as its int value.
        /// </summary>
        private void ZmienSzablonWydruku(SzablonWydruku szablon)
        {
            using (var connection = TworzPolaczenie())
            {
                var command = new SqlCommand(sqlZmienSzablonWydruku, connection)
                {
                    CommandType = CommandType.StoredProcedure
                };
                command.Parameters.AddWithValue("@idSzablonu", szablon.Id.Value);
                command.Parameters.AddWithValue("@nazwaSzablonu", szablon.Nazwa);
                command.Parameters.AddWithValue("@typSzablonu", (int)szablon.RodzajSzablonu);
                command.Parameters.AddWithValue("@daneSzablonu", szablon.Dane);
                command.Parameters.AddWithValue("@systemowy", szablon.JestSystemowy);

                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        private void DodajNowySzablonWydruku(SzablonWydruku szablon)
        {
            using (var connection = TworzPolaczenie())
            {
                var command = new SqlCommand(sqlDodajSzablonWydruku, connection);

                command.Parameters.AddWithValue("@nazwaSzablonu", szablon.Nazwa);
                // @idSzablonu is an Int32 output parameter that the stored procedure fills. Its
                // value is only available after ExecuteNonQuery.
                SqlParameter param = new SqlParameter();
                param.ParameterName = "@idSzablonu";
                param.Direction = ParameterDirection.Output;
                param.DbType = DbType.Int32;
                command.Parameters.Add(param);

                command.Parameters.AddWithValue("@typSzablonu", (int)szablon.RodzajSzablonu);
                command.Parameters.AddWithValue("@daneSzablonu", szablon.Dane);
                command.Parameters.AddWithValue("@systemowy", szablon.JestSystemowy);

                command.CommandType = CommandType.StoredProcedure;

                connection.Open();
                command.ExecuteNonQuery();

                // If the procedure leaves the output unset, Value is DBNull, so this cast throws
                // and Id stays null.
                szablon.Id = (int)param.Value;
            }
        }

        public void UsunSzablon(SzablonWydruku szablon)
        {
            // An object without an Id has never been stored, so the call does nothing for it.
            if (szablon.Id.HasValue)
            {
                using (var connection = TworzPolaczenie())
                {
                    var command = new SqlCommand(sqlUsunSzablon, connection) { CommandType = CommandType.StoredProcedure };
                    command.Parameters.AddWithValue("@idSzablonu", szablon.Id.Value);

                    connection.Open();

                    command.ExecuteNonQuery();
                }
                // Clearing the Id after the delete makes a later DodajLubZmienSzablonWydruku
                // insert the object as new, instead of updating a row that no longer exists.
                szablon.Id = null;
            }
        }

        /// <summary>
        /// Filters on the fixed sz_IdRodzajuSzablonu value written into
        /// sqlZwrocGraficzneSzablonyWydruku.
        /// </summary>
        public List<SzablonWydruku> ZwrocGraficzneSzablonyWydruku()
        {
            var command = new SqlCommand(sqlZwrocGraficzneSzablonyWydruku);
            return ZwrocObiekty(command, BudujSzablon);
        }

        public SzablonWydruku ZwrocSzablonWydrukuPoNazwie(string nazwaSzablonu)
        {
            var komenda = new SqlCommand(sqlZwrocSzablonWydrukuPoNazwie);
            komenda.Parameters.AddWithValue("@nazwaSzablonu", nazwaSzablonu);

            return ZwrocObiekt(komenda, BudujSzablon);
        }

        #endregion

        #region Fields

        /// <summary>
        /// Each SELECT * query must return the sz_ columns that BudujSzablon reads by name.
        /// </summary>
        private static readonly string sqlZwrocSzablonPoId = "SELECT * FROM wdr_Szablony WHERE sz_Id = @idSzablonu";
        private static readonly string sqlZwrocSzablonyWydruku = "SELECT * FROM wdr_Szablony";
        private static readonly string sqlDodajSzablonWydruku = "sp_DodajSzablonWydruku";
        /// <summary>
        /// Reaches the blob in ch__Cache by joining through sz_CacheId, so a template row with no
        /// matching cache row yields no result.
        /// </summary>
        private static readonly string sqlZwrocDaneSzablonu = "SELECT ch_Dane FROM ch__Cache JOIN wdr_Szablony ON ch_Id = sz_CacheId WHERE sz_Id = @idSzablonu";
        private static readonly string sqlUsunSzablon = "sp_UsunSzablonWydruku";
        private static readonly string sqlZmienSzablonWydruku = "sp_ZmienSzablonWydruku";
        private static readonly string sqlZwrocGraficzneSzablonyWydruku = "SELECT * FROM wdr_Szablony WHERE sz_IdRodzajuSzablonu = 1";
        private static readonly string sqlZwrocSzablonWydrukuPoNazwie = "SELECT * FROM wdr_Szablony WHERE sz_Nazwa = @nazwaSzablonu";

        #endregion
    }
}
