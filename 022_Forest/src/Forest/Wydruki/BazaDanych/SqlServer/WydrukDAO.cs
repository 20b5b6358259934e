/*
 * Maps WydrukInformacje records to SQL Server, reading them through ZwrocObiekt and ZwrocObiekty
 * with BudujWydrukInformacje as the row builder. Each built row pulls its station, template and
 * data source through the DAOs reached via the fabryka field, so one row costs several further
 * lookups. Insert and update share one stored procedure. An insert first takes a fresh id from
 * ZwrocNowyID and assigns it to the object, then sends the same command as an update.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using Forest.Obiekty;
using Forest.Urzadzenia.ObiektyUstawien;

namespace Forest.Wydruki.BazaDanych.SqlServer
{
    public class WydrukDAO : AbstrakcyjneDAO, IWydrukDAO
    {
        #region Constructor Area || 1 method

        public WydrukDAO(FabrykaDaoWydrukowSqlServer fabryka)
            : base(fabryka)
        {
        }
        #endregion

        #region Public Interface || 9 methods

        public IList<WydrukInformacje> ZwrocListeWydrukow()
        {
            return null;
        }

        public IList<WydrukInformacje> ZwrocListeWydrukowStanowiska(int idStanowiska)
        {
            // The command text is a stored procedure name, so CommandType must be StoredProcedure
            // for it to run.
            SqlCommand command = new SqlCommand(sqlListaWydrukowStanowiska);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@idStanowiska", idStanowiska);

            return ZwrocObiekty(command, BudujWydrukInformacje);
        }

        /// <summary>
        /// Resolves the three foreign ids through other DAOs. ZwrocSzablonWydrukuPoId and
        /// ZwrocZrodloDanychPoId each issue their own query, so a list of 10 rows triggers 20 such
        /// queries besides the station lookups.
        /// </summary>
        private WydrukInformacje BudujWydrukInformacje(SqlDataReader reader)
        {
            var stanowiskoDAO = fabryka.StanowiskoDAO;
            var szablonDAO = fabryka.SzablonWydrukuDAO;
            var zrodloDAO = fabryka.ZrodloDanychDAO;        

            return new WydrukInformacje((int)reader["wdr_Id"])
            {
                Drukarka = (string)reader["wdr_Drukarka"],
                Stanowisko = stanowiskoDAO.ZwrocStanowiskoPoId((int)reader["wdr_IdStanowiska"]),
                Szablon = szablonDAO.ZwrocSzablonWydrukuPoId((int)reader["wdr_IdSzablonu"]),
                ZrodloDanych = zrodloDAO.ZwrocZrodloDanychPoId((int)reader["wdr_IdZrodlaDanych"]),
                TypWydruku = (TypWydruku)reader["wdr_IdTypuWydruku"],
                Domyslny = (int)reader["wdr_Domyslny"] == 1,
                Nazwa = (string)reader["wdr_Nazwa"],
                LiczbaKopii = (int)reader["wdr_LiczbaKopii"],
                Systemowy = (bool)reader["wdr_Systemowy"]
            };   
        }

        public void DodajLubZmienWydruk(WydrukInformacje wydruk)
        {
            // A set IdWydruku means an existing row; null means a new one.
            if (wydruk.IdWydruku.HasValue)
                ZmienWydruk(wydruk);
            else
                DodajWydruk(wydruk);    
        }

        private void DodajWydruk(WydrukInformacje wydruk)
        {
            // The id is taken from ZwrocNowyID and assigned to the object before the command is
            // built, because TworzKomendeDodaniaLubZmiany reads IdWydruku. If ExecuteNonQuery then
            // throws, the object keeps that id, and a later DodajLubZmienWydruk takes the update
            // path.
            int idWydruku = ZwrocNowyID("wdr__Wydruki");

            using (var connection = TworzPolaczenie())
            {
                wydruk.IdWydruku = idWydruku;
                SqlCommand komenda = TworzKomendeDodaniaLubZmiany(wydruk, connection);

                connection.Open();
                komenda.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Shared by insert and update; the procedure receives the id in both cases. Szablon and
        /// ZrodloDanych must already be saved, because Id.Value throws InvalidOperationException
        /// when their Id is null. A null Stanowisko, Szablon or ZrodloDanych throws
        /// NullReferenceException.
        /// </summary>
        private static SqlCommand TworzKomendeDodaniaLubZmiany(WydrukInformacje wydruk, SqlConnection connection)
        {
            SqlCommand command = new SqlCommand(sqlDodajLubZmienWydruk, connection)
            {
                CommandType = CommandType.StoredProcedure
            };
            command.Parameters.AddWithValue("@idWydruku", wydruk.IdWydruku);
            command.Parameters.AddWithValue("@drukarka", wydruk.Drukarka);
            command.Parameters.AddWithValue("@idStanowiska", wydruk.Stanowisko.Id);
            command.Parameters.AddWithValue("@idTypuWydruku", (int)wydruk.TypWydruku);
            command.Parameters.AddWithValue("@idZrodlaDanych", wydruk.ZrodloDanych.Id.Value);
            command.Parameters.AddWithValue("@idSzablonu", wydruk.Szablon.Id.Value);
            command.Parameters.AddWithValue("@nazwaWydruku", wydruk.Nazwa);
            command.Parameters.AddWithValue("@liczbaKopii", wydruk.LiczbaKopii);
            command.Parameters.AddWithValue("@czyDomyslny", wydruk.Domyslny);

            return command;
        }

        private void ZmienWydruk(WydrukInformacje wydruk)
        {
            using (var connection = TworzPolaczenie())
            {
                SqlCommand komenda = TworzKomendeDodaniaLubZmiany(wydruk, connection);

                connection.Open();
                komenda.ExecuteNonQuery();
            }
        }

        public void UsunWydruk(WydrukInformacje wydruk)
        {
            // Records that were never stored are ignored. After the delete, IdWydruku is cleared
            // so that saving the object again inserts it anew.
            if (wydruk.IdWydruku.HasValue)
            {
                using (var connection = TworzPolaczenie())
                {
                    var command = new SqlCommand(sqlUsunWydruk, connection) { CommandType = CommandType.StoredProcedure };
                    command.Parameters.AddWithValue("@idWydruku", wydruk.IdWydruku.Value);

                    connection.Open();

                    command.ExecuteNonQuery();
                }
                wydruk.IdWydruku = null;
            }
        }

        public IWydrukInformacje ZwrocWydruk(TypWydruku typWydruku, StanowiskoUstawienia stanowisko)
        {
            if (stanowisko == null)
                throw new ArgumentNullException("stanowisko");

            SqlCommand command = new SqlCommand(sqlZwrocWydruk);
            command.Parameters.AddWithValue("@typWydruku", (int)typWydruku);
            command.Parameters.AddWithValue("@idStanowiska", stanowisko.Id);


            return ZwrocObiekt(command, BudujWydrukInformacje);
        }
        #endregion

        #region Fields

        private static readonly string sqlListaWydrukowStanowiska = "sp_ZwrocWydrukiStanowiska";
        private static readonly string sqlDodajLubZmienWydruk = "sp_DodajLubZamienWydruk";
        private static readonly string sqlUsunWydruk = "sp_UsunWydruk";
        /// <summary>
        /// Joins only rows present in wdr_WydrukiDomyslne, so every row it returns is a default,
        /// and the literal 1 makes the builder set Domyslny to true.
        /// </summary>
        private static readonly string sqlZwrocWydruk = @"SELECT wdr.*, 1 AS wdr_Domyslny FROM wdr__Wydruki wdr JOIN wdr_WydrukiDomyslne wdo ON (wdr.wdr_Id = wdo.wdo_IdWydruku) 
WHERE wdo.wdo_IdStanowiska = @idStanowiska AND wdo.wdo_IdTypuWydruku = @typWydruku";

        #endregion

    }
}
