using System;
using System.Collections.Generic;
using Forest.Obiekty;
using SOSDataProvider;

namespace Forest.SOS.BusinessLogic
{
    /// <summary>
    /// Pracownicy i ich uprawnienia; słownik uprawnień (id -> nazwa) jest czytany z bazy przy pierwszym użyciu.
    /// </summary>
    public class PracownicyManager
    {
        private DbAPI m_dbapi;
        private SubiektSprintZarzadzanie m_zarzadzanie;
        private Dictionary<int, string> m_uprawnieniaSlownik;

        public PracownicyManager(DbAPI dbapi, SubiektSprintZarzadzanie zarzadzanie)
        {
            this.m_dbapi = dbapi;
            this.m_zarzadzanie = zarzadzanie;
        }

        public Dictionary<int, string> UprawnieniaSlownik
        {
            get
            {
                // Loaded from the database only once per instance, so later changes to the
                // permission list are not seen. A duplicate Id keeps the name from its last row.
                if (m_uprawnieniaSlownik == null)
                {
                    Dictionary<int, string> slownik = new Dictionary<int, string>();
                    foreach (Uprawnienie uprawnienie in m_dbapi.ZwrocListeUprawnien())
                        slownik[uprawnienie.Id] = uprawnienie.Nazwa;
                    // Assigned only after the whole list is read, so a failure during reading
                    // leaves the field null and the next access tries again.
                    m_uprawnieniaSlownik = slownik;
                }
                return m_uprawnieniaSlownik;
            }
        }
    }
}
