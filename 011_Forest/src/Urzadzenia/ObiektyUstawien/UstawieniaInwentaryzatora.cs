/*
 * Stores an import application and an export application, each with its own parameter string. The
 * grid descriptions require each parameter string to contain the %plik% or %nazwapliku%
 * placeholder, and DanePoprawne checks exactly that, along with checking that all four values are
 * filled. UtworzKopie and WczytajKopie take and restore a snapshot of the four strings.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace Forest.Urzadzenia.ObiektyUstawien
{
    [TypeConverter(typeof(UstawieniaInwentaryzatoraConverter))]
    public class UstawieniaInwentaryzatora : IMemento
    {
        #region Fields
        private string m_eksportAplikacja;
        private string m_eksportParametr;
        private string m_importAplikacja;
        private string m_importParametr;
        #endregion

        #region Properties
        [DefaultValue(null)]
        [DisplayName("Parametry importu")]
        [Description("Parametry uruchomienia programu importującego dane z inwentaryzatora. Wśród nich musi się znaleźć parametr \"%plik%\" lub \"%nazwapliku%\". Podczas importu danych parametr \"%plik%\" zostanie zastąpiony nazwą pliku zawierającego dane zaimportowane razem z pełną ścieżką dostępu do niego. Natomiast parametr \"%nazwapliku%\" zostanie zastąpiony nazwą pliku zawierającego zaimportowane dane bez podania ścieżki dostępu.")]
        public string ImportParametr
        {
            get
            {
                return m_importParametr;
            }
            set
            {
                m_importParametr = value;
            }
        }

        [DefaultValue(null)]
        [DisplayName("Aplikacja do importu")]
        [Description("Aplikacja, która jest używana do importu danych z inwentaryzatora.")]
        [Editor()]
        public string ImportAplikacja
        {
            get
            {
                return m_importAplikacja;
            }
            set
            {
                m_importAplikacja = value;
            }
        }

        [DefaultValue(null)]
        [DisplayName("Parametry eksportu")]
        [Description("Parametry uruchomienia programu eksportującego dane do inwentaryzatora. Wśród nich musi się znaleźć parametr \"%plik%\" lub \"%nazwapliku%\". Podczas eksportu danych parametr \"%plik%\"  zostanie zastąpiony nazwą pliku zawierającego dane przeznaczone do eksportu razem z pełną ścieżką dostępu do niego. Natomiast parametr \"%nazwapliku%\" zostanie zastąpiony nazwą pliku zawierającego dane przeznaczone do eksportu bez podania ścieżki dostępu.")]
        public string EksportParametr
        {
            get
            {
                return m_eksportParametr;
            }
            set
            {
                m_eksportParametr = value;
            }
        }

        [DefaultValue(null)]
        [DisplayName("Aplikacja do eksportu")]
        [Description("Aplikacja, która jest używana do eksportu danych do inwentaryzatora.")]
        [Editor()]
        public string EksportAplikacja
        {
            get
            {
                return m_eksportAplikacja;
            }
            set
            {
                m_eksportAplikacja = value;
            }
        } 
        #endregion

        /// <summary>
        /// All four strings start as null, so DanePoprawne returns false until every one of them is
        /// set.
        /// </summary>
        public UstawieniaInwentaryzatora()
        {
        }

        #region IMemento Members

        /// <summary>
        /// Copies through the properties; the new object shares the same immutable strings.
        /// </summary>
        public object UtworzKopie()
        {
            return new UstawieniaInwentaryzatora()
            {
                EksportAplikacja = this.EksportAplikacja,
                EksportParametr = this.EksportParametr,
                ImportAplikacja = this.ImportAplikacja,
                ImportParametr = this.ImportParametr
            };
        }

        /// <summary>
        /// Replaces all four strings; a null argument throws NullReferenceException, and an
        /// argument of another type throws InvalidCastException.
        /// </summary>
        public void WczytajKopie(object k)
        {
            UstawieniaInwentaryzatora ui = (UstawieniaInwentaryzatora)k;
            m_eksportAplikacja = ui.m_eksportAplikacja;
            m_eksportParametr = ui.m_eksportParametr;
            m_importAplikacja = ui.m_importAplikacja;
            m_importParametr = ui.m_importParametr;
        }

        /// <summary>
        /// Returns true only when all four strings are non-empty and both parameter strings name a
        /// file placeholder. For example, export "/e %plik%" with import "/i %nazwapliku%" passes,
        /// while import "/i dane.txt" fails.
        /// </summary>
        public bool DanePoprawne()
        {
            // IsNullOrEmpty treats a string of spaces as filled, so only null and "" fail here;
            // this check also keeps the Contains calls below from throwing on null.
            if (!String.IsNullOrEmpty(m_eksportAplikacja) &&
                !String.IsNullOrEmpty(m_eksportParametr) &&
                !String.IsNullOrEmpty(m_importAplikacja) &&
                !String.IsNullOrEmpty(m_importParametr))
            {
                #region Sprawdzenie parametrów eksportu i importu
                // Contains compares ordinally and is case-sensitive, so "%PLIK%" does not count.
                // Either placeholder is enough, and the import string must pass the same test.
                if (m_eksportParametr.Contains("%plik%") ||
                    m_eksportParametr.Contains("%nazwapliku%"))
                {
                    if (m_importParametr.Contains("%plik%") ||
                        m_importParametr.Contains("%nazwapliku%"))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
                #endregion
            }
            else
            {
                return false;
            }
        } 
        #endregion
    }
}
