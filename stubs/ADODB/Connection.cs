// Stand-in for the ADO COM library (msado15, ADODB): the base interface of 018's embedded ADO
// interop types and a Connection object. The synchroniser opens an ADO connection only to hand it
// to the trade system's licence manager (stubs/DbManLib); this one opens the same database through
// System.Data.SqlClient.
using System;
using System.Data.Common;
using System.Data.SqlClient;
using System.Runtime.InteropServices;

namespace ADODB
{
    /// <summary>Base of the ADO object interfaces (Properties of the type library); no members are called.</summary>
    [ComImport]
    [Guid("00000534-0000-0010-8000-00AA006D2EA4")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface _ADO
    {
    }

    [ComImport]
    [Guid("00000550-0000-0010-8000-00AA006D2EA4")]
    [CoClass(typeof(ConnectionClass))]
    public interface Connection : _Connection
    {
    }

    /// <summary>
    /// An ADO connection over SqlClient: Open reads the OLE DB connection string (Provider,
    /// Server, UID, Pwd, Database, integrated security) and opens the server, State is 1 while it
    /// is open, Close closes it.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class ConnectionClass : Connection
    {
        private SqlConnection m_polaczenie;

        public string ConnectionString { get; set; }

        public int State
        {
            get { return m_polaczenie != null && m_polaczenie.State == System.Data.ConnectionState.Open ? 1 : 0; }
        }

        /// <summary>The SqlClient connection behind this one, for the licence manager stand-in.</summary>
        public SqlConnection Polaczenie
        {
            get { return m_polaczenie; }
        }

        public void Open(string ConnectionString = "", string UserID = "", string Password = "", int Options = -1)
        {
            if (!string.IsNullOrEmpty(ConnectionString))
                this.ConnectionString = ConnectionString;
            var ole = new DbConnectionStringBuilder { ConnectionString = this.ConnectionString ?? "" };
            var sql = new SqlConnectionStringBuilder();
            foreach (string klucz in ole.Keys)
            {
                string wartosc = Convert.ToString(ole[klucz]);
                switch (klucz.ToLowerInvariant())
                {
                    case "provider": break;
                    case "server": case "data source": sql.DataSource = wartosc; break;
                    case "uid": case "user id": sql.UserID = wartosc; break;
                    case "pwd": case "password": sql.Password = wartosc; break;
                    case "database": case "initial catalog": sql.InitialCatalog = wartosc; break;
                    case "integrated security": sql.IntegratedSecurity = true; break;
                }
            }
            if (!string.IsNullOrEmpty(UserID)) sql.UserID = UserID;
            if (!string.IsNullOrEmpty(Password)) sql.Password = Password;
            var polaczenie = new SqlConnection(sql.ConnectionString);
            polaczenie.Open();
            m_polaczenie = polaczenie;
        }

        public void Close()
        {
            if (State == 0)
                throw new COMException("Operation is not allowed when the object is closed.", unchecked((int)0x800A0E78));
            m_polaczenie.Close();
            m_polaczenie = null;
        }
    }
}
