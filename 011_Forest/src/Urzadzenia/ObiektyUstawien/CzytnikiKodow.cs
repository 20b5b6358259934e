/*
 * Groups three CzytnikKodow settings, one each for goods, clients and users, and exposes them to a
 * property grid. UtworzKopie and WczytajKopie take and restore snapshots by building new
 * CzytnikKodow objects. Because of this, a copy never shares a reader object with the original,
 * and later edits to one do not reach the other.
 */
using System.ComponentModel;
using System.Drawing.Design;

namespace Forest.Urzadzenia.ObiektyUstawien
{
    [TypeConverter(typeof(CzytnikiUstawieniaConverter))]
    public class CzytnikiKodow : IMemento
    {
        #region Fields
        private CzytnikKodow m_towar;
        private CzytnikKodow m_klient;
        private CzytnikKodow m_uzytkownik;
        #endregion

        #region Properties
        [DefaultValue(null)]
        [DisplayName("Ustawienia dla towarów")]
        [Description("Ustawienia czytników kodów kreskowych dla towarów.")]
        [Editor()]
        public CzytnikKodow Towar
        {
            get
            {
                return m_towar;
            }
            set
            {
                m_towar = value;
            }
        }

        [DefaultValue(null)]
        [DisplayName("Ustawienia dla klientów")]
        [Description("Ustawienia czytników kodów kreskowych dla klientów.")]
        [Editor()]
        public CzytnikKodow Klient
        {
            get
            {
                return m_klient;
            }
            set
            {
                m_klient = value;
            }
        }

        [DefaultValue(null)]
        [DisplayName("Ustawienia dla użytkowników")]
        [Description("Ustawienia czytników kodów kreskowych dla użytkowników.")]
        [Editor()]
        public CzytnikKodow Uzytkownik
        {
            get
            {
                return m_uzytkownik;
            }
            set
            {
                m_uzytkownik = value;
            }
        }
        #endregion
        #region IMemento Members

        /// <summary>
        /// All three slots must be set: a null slot throws NullReferenceException when its Prefix
        /// is read. Each new object gets the kind of its slot, not the kind stored in the source
        /// object.
        /// </summary>
        public object UtworzKopie()
        {
            return new CzytnikiKodow()
            {
                Klient = new CzytnikKodow(m_klient.Prefix, m_klient.Sufix, CzytnikKodow.TypKoduEnum.Klient),
                Towar = new CzytnikKodow(m_towar.Prefix, m_towar.Sufix, CzytnikKodow.TypKoduEnum.Towar),
                Uzytkownik = new CzytnikKodow(m_uzytkownik.Prefix, m_uzytkownik.Sufix, CzytnikKodow.TypKoduEnum.Uzytkownik),
            };
        }

        /// <summary>
        /// Slots that are null in the source are skipped and keep their current value. For example,
        /// a copy with only Klient set replaces Klient and leaves Towar and Uzytkownik as they
        /// were. An argument that is not a CzytnikiKodow throws InvalidCastException.
        /// </summary>
        public void WczytajKopie(object k)
        {
            CzytnikiKodow cu = (CzytnikiKodow)k;
            if (cu.Klient != null)
            {
                Klient = new CzytnikKodow(cu.Klient.Prefix, cu.Klient.Sufix, CzytnikKodow.TypKoduEnum.Klient);
            }

            if (cu.Towar != null)
            {
                Towar = new CzytnikKodow(cu.Towar.Prefix, cu.Towar.Sufix, CzytnikKodow.TypKoduEnum.Towar);
            }

            if (cu.Uzytkownik != null)
            {
                Uzytkownik = new CzytnikKodow(cu.Uzytkownik.Prefix, cu.Uzytkownik.Sufix, CzytnikKodow.TypKoduEnum.Uzytkownik);
            }
        }
        #endregion
    }
}
