/*
 * A base row control for a list: it holds two flags, lit and active, and raises events for
 * selection, choice, data change, mouse press and release, and mouse enter and leave. Subclasses
 * override the virtual hooks, which are empty or return defaults here, such as key handling,
 * binding an object, reloading colours and highlighting. They call the protected raise methods to
 * notify listeners. Only selection can be raised from outside the class.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Forest.Obiekty;
using Forest.Common;

namespace MiviNor
{
    public class ForestWierszListy : ForestUserControl
    {
        public delegate void ZaznaczonoWierszDelegat(ForestWierszListy wiersz);

        public event ForestWierszListy.ZaznaczonoWierszDelegat ZaznaczonoWiersz;

        public delegate void WybranoWierszDelegat(ForestWierszListy wiersz);

        public event ForestWierszListy.WybranoWierszDelegat WybranoWiersz;

        public delegate void ZmienionoDaneWierszaDelegat(ForestWierszListy wiersz);

        public event ForestWierszListy.ZmienionoDaneWierszaDelegat ZmienionoDaneWiersza;

        public delegate void PrzytrzymanoKlawiszMyszyDelegat(ForestWierszListy wiersz, MouseEventArgs e);

        public event ForestWierszListy.PrzytrzymanoKlawiszMyszyDelegat PrzytrzymanoKlawiszMyszy;

        public delegate void PuszczonoKlawiszMyszyDelegat(ForestWierszListy wiersz, MouseEventArgs e);

        public event ForestWierszListy.PuszczonoKlawiszMyszyDelegat PuszczonoKlawiszMyszy;

        public delegate void NajechanoMyszaDelegat(ForestWierszListy wiersz);

        public event ForestWierszListy.NajechanoMyszaDelegat NajechanoMysza;

        public delegate void WyjechanoMyszaDelegat(ForestWierszListy wiersz);

        public event ForestWierszListy.WyjechanoMyszaDelegat WyjechanoMysza;

        /// <summary>
        /// Both flags start true, so a new row is lit and active until F_wygasWiersz or
        /// DezaktywujWiersz clears them.
        /// </summary>
        protected bool m_wierszZapalony = true;
        protected bool m_wierszAktywny = true;
        public bool WierszAktywwny
        {
            get
            {
                return m_wierszAktywny;
            }
            set
            {
                m_wierszAktywny = value;
            }
        }

        protected bool WierszZapalony
        {
            get
            {
                return m_wierszZapalony;
            }
            set
            {
                m_wierszZapalony = value;
            }
        }

        public ForestWierszListy()
        {
            // The light grey background is set only here; F_przeladujKolory does nothing in the
            // base, so any later colour change must come from an override.
            this.BackColor = Color.FromArgb(243, 243, 243);
        }
        public virtual void F_wygasWiersz()
        {
            m_wierszZapalony = false;
        }
        public virtual void F_przeladujKolory()
        {

        }
        public virtual void F_zapalWiersz()
        {
            m_wierszZapalony = true;
        }
        /// <summary>
        /// The base reports false for every character and every special key; a subclass overrides
        /// these to give its own result.
        /// </summary>
        public virtual bool F_obsluzZnakZwykly(char znak)
        {
            return false;
        }
        public virtual bool F_obsluzZnakSpecjalnyDown(Keys klawisz)
        {
            return false;
        }
        /// <summary>
        /// In the base the passed object is ignored and ZwrocObiekt returns null, so a row stores
        /// no object unless a subclass overrides both.
        /// </summary>
        public virtual void PrzyjmijObiekt(IIdentyfikowalny obiekt)
        {

        }
        public virtual IIdentyfikowalny ZwrocObiekt()
        {
            return null;
        }

        public virtual void AktywujWiersz()
        {
            m_wierszAktywny = true;
        }

        public virtual void F_ustawPodswietlenie(Boolean podswietlony)
        {
        }

        public virtual void DezaktywujWiersz()
        {
            m_wierszAktywny = false;
        }

        /// <summary>
        /// Each raise method checks for null first, so nothing happens when no handler is attached.
        /// </summary>
        public void UruchomZdarzenieSelekcji(ForestWierszListy wiersz)
        {
            if (ZaznaczonoWiersz != null)
            {
                ZaznaczonoWiersz(wiersz);
            }
        }

        protected void UruchomZdarzenieWybrania(ForestWierszListy wiersz)
        {
            if (WybranoWiersz != null)
            {
                WybranoWiersz(wiersz);
            }
        }

        protected void F_uruchomZdarzenieZmianyDanych(ForestWierszListy wiersz)
        {
            if (ZmienionoDaneWiersza != null)
            {
                ZmienionoDaneWiersza(wiersz);
            }
        }

        /// <summary>
        /// The wiersz parameter is not used: handlers receive this row as sender, together with the
        /// original mouse arguments.
        /// </summary>
        protected void UruchomZdarzeniePuszczeniaKlawiszaMyszy(ForestWierszListy wiersz, MouseEventArgs e)
        {
            if (PuszczonoKlawiszMyszy != null)
            {
                PuszczonoKlawiszMyszy(this, e);
            }
        }

        protected void UruchomZdarzeniePrzytrzymaniaKlawiszaMyszy(ForestWierszListy wiersz, MouseEventArgs e)
        {
            if (PrzytrzymanoKlawiszMyszy != null)
            {
                PrzytrzymanoKlawiszMyszy(this, e);
            }
        }

        /// <summary>
        /// As with the mouse button events, listeners receive this row rather than the wiersz
        /// argument.
        /// </summary>
        protected void F_uruchomZdarzenieNajechaniaMyszka(ForestWierszListy wiersz)
        {
            if (NajechanoMysza != null)
            {
                NajechanoMysza(this);

            }
        }

        protected void F_uruchomZdarzenieWyjechaniaMyszka(ForestWierszListy wiersz)
        {
            if (WyjechanoMysza != null)
            {
                WyjechanoMysza(this);
            }
        }
    }
}
