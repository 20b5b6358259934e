using System;
using SOSDataProvider;

namespace Forest.SOS.BusinessLogic
{
    /// <summary>
    /// Raporty sklepu, na tej samej warstwie DbAPI co pozostali menedżerowie.
    /// </summary>
    public class RaportyManager
    {
        private DbAPI m_dbapi;
        private SubiektSprintZarzadzanie m_zarzadzanie;

        public RaportyManager(DbAPI dbapi, SubiektSprintZarzadzanie zarzadzanie)
        {
            this.m_dbapi = dbapi;
            this.m_zarzadzanie = zarzadzanie;
        }
    }
}
