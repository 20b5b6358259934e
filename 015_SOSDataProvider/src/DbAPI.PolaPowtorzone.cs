/*
 * Holds the connection settings and the static named-query lookup that DbAPI's database methods
 * draw on.
 */
using Forest.Obiekty;
using log4net;
using System.Data.SqlClient;
using Forest.Common.DB;
using Forest.Common;
using System.Security.Cryptography;

namespace SOSDataProvider
{
    public partial class DbAPI
    {
        private DBUstawienia m_baza;
        private static ZapytaniaHandler m_zapytaniaHandler;
    }
}
