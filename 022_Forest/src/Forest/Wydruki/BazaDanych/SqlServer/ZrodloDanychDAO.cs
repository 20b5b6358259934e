/*
 * Maps ZrodloDanych objects to the wdr_ZrodlaDanych table, following the same pattern as the
 * template store. Reads build objects with BudujZrodloDanych via the base class's ZwrocObiekt and
 * ZwrocObiekty, and each object receives a closure that loads its blob from ch__Cache on demand.
 * Saving chooses insert or update from the nullable Id, and insert and delete keep that Id in step
 * with the database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using Forest.Obiekty;

namespace Forest.Wydruki.BazaDanych.SqlServer
{
    public class ZrodloDanychDAO : AbstrakcyjneDAO, IZrodloDanychDAO
    {
        #region Constructor Area || 1 method

        public ZrodloDanychDAO(FabrykaDaoWydrukowSqlServer fabryka)
            : base(fabryka)
        {
        }
        #endregion

        #region Common area || 4 methods

        /// <summary>
        /// Binds the id and hands the command, which has no connection yet, to ZwrocObiekt with
        /// BudujZrodloDanych as the row builder.
        /// </summary>
        public ZrodloDanych ZwrocZrodloDanychPoId(int idZrodlaDanych)
        {
            SqlCommand command = new SqlCommand(sqlZwrocZrodloDanychPoId);
            command.Parameters.AddWithValue("@idZrodlaDanych", idZrodlaDanych);
            return ZwrocObiekt(command, BudujZrodloDanych);
        }

        /// <summary>
        /// Reads zd_Id, zd_Nazwa and zd_Systemowe; a NULL in any of them arrives as DBNull, and the
        /// cast throws InvalidCastException. The data blob is not part of this row.
        /// </summary>
        private ZrodloDanych BudujZrodloDanych(SqlDataReader reader)
        {
            int id = (int)reader["zd_Id"];
            var zrodlo = new ZrodloDanych(ZwrocKreatoraDanychZrodlaDanych(id));
            zrodlo.Id = id;
            zrodlo.Nazwa = (string)reader["zd_Nazwa"];
            zrodlo.JestSystemowe = (bool)reader["zd_Systemowe"];

            return zrodlo;
        }

        /// <summary>
        /// The closure captures id so the blob query can run later, independent of the reader that
        /// built the object.
        /// </summary>
        private Creator<Byte[]> ZwrocKreatoraDanychZrodlaDanych(int id)
        {
            return () => ZwrocDaneZrodlaPoId(id);
        }

        /// <summary>
        /// Opens a new connection on every call. With no matching cache row, ExecuteScalar gives
        /// null, which is returned as is; a NULL ch_Dane gives DBNull, and the cast throws.
        /// </summary>
        private byte[] ZwrocDaneZrodlaPoId(int id)
        {
            using (var connection = TworzPolaczenie())
            {
                var command = new SqlCommand(sqlCzytajDane, connection);
                command.Parameters.AddWithValue("idZrodlaDanych", id);

                connection.Open();
                byte[] dane = (byte[])command.ExecuteScalar();
                return dane;
            }
        }

        #endregion

        #region Public Interface || 6 methods

        public IList<ZrodloDanych> ZwrocZrodlaDanych()
        {
            var command = new SqlCommand(sqlZwrocZrodlaDanych);
            return ZwrocObiekty(command, BudujZrodloDanych);
        }

        /// <summary>
        /// For example, an object with Id 7 goes to sp_ZmienZrodloDanychWydruku, while one with a
        /// null Id goes to sp_DodajZrodloDanychWydruku and gets its new id back.
        /// </summary>
        public void ZapiszZrodloDanych(ZrodloDanych zrodlo)
        {
            if (zrodlo.Id.HasValue)
            {
                ZmienZrodloDanych(zrodlo);
            }
            else
            {
                DodajZrodloZanych(zrodlo);
            }
        }

        private void ZmienZrodloDanych(ZrodloDanych zrodlo)
        {
            using (var connection = TworzPolaczenie())
            {
                var command = new SqlCommand(sqlZmienZrodloDanych, connection) { CommandType = CommandType.StoredProcedure };
                command.Parameters.AddWithValue("@idZrodlaDanych", zrodlo.Id.Value);
                command.Parameters.AddWithValue("@nazwa", zrodlo.Nazwa);
                command.Parameters.AddWithValue("@dane", zrodlo.Dane);
                command.Parameters.AddWithValue("@systemowe", zrodlo.JestSystemowe);

                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        private void DodajZrodloZanych(ZrodloDanych zrodlo)
        {
            using (var connection = TworzPolaczenie())
            {
                var command = new SqlCommand(sqlZapiszZrodloDanych, connection) { CommandType = CommandType.StoredProcedure };
                command.Parameters.AddWithValue("@nazwa", zrodlo.Nazwa);
                command.Parameters.AddWithValue("@dane", zrodlo.Dane);
                command.Parameters.AddWithValue("@systemowe", zrodlo.JestSystemowe);
                // Output parameter for the id the procedure assigns. It is read after
                // ExecuteNonQuery, and a DBNull left there makes the int cast throw.
                SqlParameter id = new SqlParameter("@idZrodlaDanych", SqlDbType.Int);
                id.Direction = ParameterDirection.Output;
                command.Parameters.Add(id);

                connection.Open();
                command.ExecuteNonQuery();

                zrodlo.Id = (int)id.Value;
            }
        }

        public void UsunZrodloDanych(ZrodloDanych zrodlo)
        {
            // Does nothing for objects that were never stored. After the delete, the Id is cleared
            // so a later save inserts a new row.
            if (zrodlo.Id.HasValue)
            {
                using (var connection = TworzPolaczenie())
                {
                    var command = new SqlCommand(sqlUsunZrodloDanych, connection) { CommandType = CommandType.StoredProcedure };
                    command.Parameters.AddWithValue("@idZrodlaDanych", zrodlo.Id.Value);

                    connection.Open();
                    command.ExecuteNonQuery();
                }

                zrodlo.Id = null;
            }
        }

        /// <summary>
        /// Matches zd_Nazwa against the bound name and builds the row the same way as the id
        /// lookup.
        /// </summary>
        public ZrodloDanych ZwrocZrodloDanychPoNazwie(string nazwaZrodlaDanych)
        {
            var komenda = new SqlCommand(sqlZwrocZrodloDanychPoNazwie);
            komenda.Parameters.AddWithValue("@nazwaZrodlaDanych", nazwaZrodlaDanych);

            return ZwrocObiekt(komenda, BudujZrodloDanych);
        }

        #endregion

        #region Fields

        /// <summary>
        /// Each SELECT * query must yield the zd_ columns that BudujZrodloDanych reads by name.
        /// </summary>
        private static readonly string sqlZwrocZrodloDanychPoId = "SELECT * FROM wdr_ZrodlaDanych WHERE zd_Id = @idZrodlaDanych";
        private static readonly string sqlZwrocZrodlaDanych = "SELECT * FROM wdr_ZrodlaDanych";
        /// <summary>
        /// Reaches the blob in ch__Cache through zd_CacheId, so a source with no cache row yields
        /// no result.
        /// </summary>
        private static readonly string sqlCzytajDane = "SELECT ch_Dane from ch__Cache c JOIN wdr_ZrodlaDanych z ON c.ch_Id = z.zd_CacheId WHERE z.zd_Id = @idZrodlaDanych";
        private static readonly string sqlZapiszZrodloDanych = "sp_DodajZrodloDanychWydruku";
        private static readonly string sqlUsunZrodloDanych = "sp_UsunZrodloDanychWydruku";
        private static readonly string sqlZmienZrodloDanych = "sp_ZmienZrodloDanychWydruku";
        private static readonly string sqlZwrocZrodloDanychPoNazwie = "SELECT * FROM wdr_ZrodlaDanych WHERE zd_Nazwa = @nazwaZrodlaDanych";

        #endregion
    }


}
