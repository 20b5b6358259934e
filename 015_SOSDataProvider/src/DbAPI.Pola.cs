/*
 * Holds the per-instance database settings and the query lookup that every DbAPI instance shares
 * through a static field.
 */
#region Zależności

using System.Data.SqlClient;

using Forest.Common.DB;

#endregion

namespace SOSDataProvider
{
    public partial class DbAPI
    {
        #region Pola


        private DBUstawienia m_baza;

        private static ZapytaniaHandler m_zapytaniaHandler;

        #endregion

        #region Właściwości

        #endregion
    }
}
