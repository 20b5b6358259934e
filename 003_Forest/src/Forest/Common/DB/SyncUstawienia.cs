/*
 * Holds the address, port and optional domain account used to reach the synchronizer service, and
 * exposes them to a property grid. The Zaawansowane setter shows or hides the account properties
 * by rewriting their Browsable attributes, so it must be set through the property for the grid to
 * follow. The password can be encoded and decoded in place, with m_hasloZakodowane tracking its
 * state, and assigning Haslo resets that flag. UtworzKopie and WczytajKopie form the memento pair
 * by copying each field. ZnajdzWolnyPort probes TCP ports for one that can be opened.
 */
using System;
using System.Windows.Forms;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;

using System.Xml.Serialization;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using Forest.Urzadzenia.ObiektyUstawien;

namespace Forest.Common.DB
{
	/// <summary>
	/// Obiekt definiuj¹cy ustawienia synchronizatora baz danych systemów ForeST i GT/Nav.
	/// </summary>
    [TypeConverter(typeof(SyncUstawieniaConverter))]
    public class SyncUstawienia : IMemento
	{
		/// <summary>
		/// Informacja czy has³o zosta³o zakodowane.
		/// </summary>
		private bool m_hasloZakodowane = false;
        
		/// <summary>
		/// Metoda umo¿liwiaj¹ca zakodowanie has³a.
		/// </summary>
		public void F_kodujHaslo()
		{
			// Encodes only once, because the flag stops a second call from encoding already
			// encoded text; a null password leaves the flag false.
			if(m_hasloZakodowane == false)
				if(m_haslo != null)
				{
					m_hasloZakodowane = true;
					m_haslo = SzyfratorRSA.F_zakodujCiag(m_haslo);
				}
		}

		/// <summary>
		/// Metoda umo¿liwiaj¹ca rozkodowanie has³a.
		/// </summary>
        public void F_rozkodujHaslo()
		{
			// Decodes whenever a password is present, whatever the flag says, and then marks it as
			// plain.
			if(m_haslo != null)
			{
				m_hasloZakodowane = false;
				m_haslo = SzyfratorRSA.F_rozkodujCiag(m_haslo);
			}
		}

        /// <summary>
        /// Informacja czy has³o jest zakodowane.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public bool HasloZakodowane
        {
            get { return m_hasloZakodowane; }
            set { m_hasloZakodowane = value; }
        }

        /// <summary>
        /// Defaults to 60 and is hidden from the property grid; nothing in this class reads it.
        /// </summary>
        private int opoznienie = 60;
        [Browsable(false)]
        public int Opoznienie
        {
            get
            {
                return opoznienie;
            }
            set
            {
                opoznienie = value;
            }
        }

        private bool m_zaawansowane;
        /// <summary>
        /// W³acsoœæ Zaawansowane.
        /// </summary>
        [Editor()]
        [Browsable(true)]
        [TypeConverter(typeof(Forest.Urzadzenia.ObiektyUstawien.BoolConverter))]
        [RefreshProperties(RefreshProperties.All)]
        [Description("Ustawienia potrzebne do połączenia się z usługą synchronizacji zainstalowaną na innym komputerze.")]
        public bool Zaawansowane
        {
            get { return m_zaawansowane; }
            set
            {
                BrowsableAttribute type;
                // Each lookup fetches a property's Browsable attribute from TypeDescriptor by
                // type, and reflection overwrites its non-public field, so Uzytkownik, Domena and
                // Haslo are shown or hidden together with this flag; RefreshProperties.All makes
                // the grid re-read them.
                type = (BrowsableAttribute)TypeDescriptor.GetProperties(GetType())["Uzytkownik"].Attributes[typeof(BrowsableAttribute)];
                type.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(type, value);
                type = (BrowsableAttribute)TypeDescriptor.GetProperties(GetType())["Domena"].Attributes[typeof(BrowsableAttribute)];
                type.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(type, value);
                type = (BrowsableAttribute)TypeDescriptor.GetProperties(GetType())["Haslo"].Attributes[typeof(BrowsableAttribute)];
                type.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(type, value);
                m_zaawansowane = value;
            }
        }

        /// <summary>
        /// W³acsoœæ Uzytkownik.
        /// </summary>
        [Editor()]
        [Browsable(true)]
		[TypeConverter()]
        [DisplayName("Użytkownik")]
        [Description("Nazwa użytkownika domenowego posiadającego uprawnienia administratora na komputerze, na którym jest zainstalowana usługa synchronizacji.")]
        public string Uzytkownik
        {
            set { m_uzytkownik = value; }
            get { return m_uzytkownik; }
        }
        /// <summary>
        /// W³acsoœæ Domena.
        /// </summary>
        [Editor()]
        [Browsable(true)]
        [TypeConverter()]
        [Description("Domena, do której należy komputer, na którym jest zainstalowana usługa synchronizacji.")]
        public string Domena
        {
            get { return m_domena; }
            set { m_domena = value; }
        }

        /// <summary>
        /// W³acsoœæ Haslo.
        /// </summary>
        [Editor()]
        [Browsable(true)]
        [TypeConverter()]
        [DisplayName("Hasło")]
        [Description("Hasło użytkownika")]
        public string Haslo
        {
            set
            {
                m_haslo = value;
                // A newly assigned password is taken as plain text, so the flag is cleared; code
                // restoring an encoded value must set HasloZakodowane after this.
                m_hasloZakodowane = false;
            }
            get
            {
                return m_haslo;
            }
        }

        private string m_Adres;
        /// <summary>
		/// W³¹sciwoœæ zwracaj¹ca lub ustawiaj¹ca numer adresu IP komputera, na którym dzia³a synchronizator.
		/// </summary>
		[Description("Adres komputera, na którym działa Synchronizator (pole wymagane, maksymalna długość 255 znaków).")]
        [Editor()]
        [Browsable(true)]
        public string Adres
		{
            get { return m_Adres; }
            // Lower-cases the address and replaces "(local)" with this machine's host name, so
            // "(LOCAL)" becomes the host name; a null value throws, which is why UtworzKopie
            // checks for null first.
            set { m_Adres = value.ToLowerInvariant().Replace("(local)", System.Net.Dns.GetHostName()); }
		}

		/// <summary>
		/// W³¹sciwoœæ zwracaj¹ca lub ustawiaj¹ca numer portu, na którym dzia³a synchronizator.
		/// </summary>
		[Description("Port komputera, na którym działa Synchronizator (pole wymagane).")]
        [Editor()]
        [Browsable(true)]
		public int Port
		{
			get { return m_port; }
			set { m_port = value; }
		}

		/// <summary>
		/// Metoda potwierdzaj¹ca poprawnoœaæ ustawieñ.
		/// </summary>
        [Browsable(false)]
        [TypeConverter(typeof(Forest.Urzadzenia.ObiektyUstawien.BoolConverter))]
        [Editor()]
        public bool AreCorrect
		{
			get
			{
                if (m_Adres == null || m_Adres.Length == 0) return false;
				// Accepts ports 1 to 65000, so the default 10504 passes and 0 fails; with
				// Zaawansowane on, a user name is also required.
				if(m_port < 1 || m_port > 65000) return false;
				if(m_zaawansowane && string.IsNullOrEmpty(m_uzytkownik)) return false;
				return true;
			}
		}

        /// <summary>
        /// Domyœlne ustawienia systemu synchronizacji.
        /// </summary>
        public static SyncUstawienia UstawieniaDomyslne
        {
            get {
                SyncUstawienia sync = new SyncUstawienia();
                // Each read builds a new object, resolving localhost through DNS to get the host
                // name; Zaawansowane is set through the property, so the account fields end
                // hidden.
                sync.m_Adres = System.Net.Dns.GetHostEntry("localhost").HostName;
                sync.m_port = 10504;
				sync.Zaawansowane = false;
                return sync;
            }
        }
        
        private string m_uzytkownik;
        private string m_domena;
        private string m_haslo;
		/// <summary>
		/// Numer portu, na którym dzia³a synchronizator.
		/// </summary>
		private int m_port;
        
		/// <summary>
		/// Metoda szukaj¹ca wolny port.
		/// </summary>
		/// <returns>Wolny port.</returns>
        public static System.Nullable<int> ZnajdzWolnyPort()
		{
			// Opening a TcpChannel on a port in use throws, so the empty catch moves on to the
			// next port; the first port that opens is stopped and returned, and null comes back
			// only when every attempt throws.
			for(int i = 1025; i <= 65536; i++)
			{
				try
				{
					TcpChannel TestPort = new TcpChannel(i);    // Próba zarezerwowania portu.
					TestPort.StopListening(null);				// Je¿eli uda³o siê to od razu go zwalniamy.
					return(i);
				}
				catch{}
			}
			return(null);
		}

		#region IMemento Members

		public object UtworzKopie()
		{
			SyncUstawienia srv = new SyncUstawienia();
			if (m_Adres != null) srv.Adres = m_Adres;
			srv.Port = m_port;
			srv.Uzytkownik = m_uzytkownik;
			srv.Domena = m_domena;
			srv.Haslo = m_haslo;
			srv.Zaawansowane = m_zaawansowane;
			// Must follow the Haslo assignment, whose setter would otherwise leave the copy's flag
			// cleared.
			srv.HasloZakodowane = m_hasloZakodowane;
			return srv;
		}

		public void WczytajKopie(object kopia)
		{
			// Throws InvalidCastException if kopia is not a SyncUstawienia.
			SyncUstawienia srv = (SyncUstawienia)kopia;
			m_Adres = srv.Adres;
			m_port = srv.Port;
			m_uzytkownik = srv.Uzytkownik;
			m_domena = srv.Domena;
			m_haslo = srv.Haslo;
			m_hasloZakodowane = srv.HasloZakodowane;
            // Assigned through the property, and last, so the Browsable attributes match the
            // restored value.
            Zaawansowane = srv.Zaawansowane;
        }
		#endregion
	}
}
