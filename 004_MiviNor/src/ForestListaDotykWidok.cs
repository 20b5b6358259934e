/*
 * Holds three values describing a view: a row type, a name and an image. The constructor sets all
 * three, and each has a read-write property. Nothing is validated, so nulls are stored and
 * returned unchanged.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing;
using System.Security;

namespace MiviNor
{
    /// <summary>
    /// Klasa do widocznoœci okien w mniejwdoku
    /// </summary>
    public class ForestListaDotykWidok
    {
        /// <summary>
        /// The arguments are stored as given, with no copying or checks, so the caller still owns
        /// the image object.
        /// </summary>
        public ForestListaDotykWidok(Type typWiersza,string nazwa,Image zdjecie)
        {
            m_zdjecie = zdjecie;
            m_typWiersza = typWiersza;
            m_nazwa = nazwa;
        }
        private Image m_zdjecie;

        public Image Zdjecie
        {
            get { return m_zdjecie; }
            set { m_zdjecie = value; }
        }
        private Type m_typWiersza;
        /// <summary>
        /// Typ wiersza listy wysiwetlonego w widoku
        /// </summary>
        public Type TypWiersza
        {
            get { return m_typWiersza; }
            set { m_typWiersza = value; }
        }
        private string m_nazwa;
        /// <summary>
        /// Nazwa widoku
        /// </summary>
        public string Nazwa
        {
            get { return m_nazwa; }
            set { m_nazwa = value; }
        }
    }
}
