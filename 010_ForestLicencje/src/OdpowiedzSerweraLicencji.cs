namespace Forest.Licencje
{
    using System.Xml.Serialization;

    /// <summary>
    /// Odpowiedź serwera licencji na zapytanie.
    /// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
    [XmlRoot("response")]
    public class OdpowiedzSerweraLicencji
	{
		private StatusOdpowiedziSerweraLicencji status;
        
		private string informacje;
        
		private string dane;

		/// <summary>
		/// Status odpowiedzi serwera licencji.
		/// </summary>
		[XmlElement("status")]
		public StatusOdpowiedziSerweraLicencji Status
		{
			get { return status; }
			set { status = value; }
		}

		/// <summary>
		/// Informacje od serwera licencji (np. opisujące ewentualny błąd).
		/// </summary>
		[XmlElement("message")]
		public string Informacje
		{
			get { return informacje; }
			set { informacje = value; }
		}

		/// <summary>
		/// Dane zwrócone przez serwer licencji na żądanie (w zaszyfrowanej postaci).
		/// </summary>
		[XmlElement("data")]
		public string Dane
		{
			get { return dane; }
			set { dane = value; }
		}

		/// <summary>
		/// Konwertuje odpowiedź do tekstu i zwraca go.
		/// </summary>
		/// <returns>
		/// Tekstowa reprezentacja odpowiedzi serwera dla ludzi.
		/// </returns>
		public override string ToString()
		{
            // Shows the message when present and falls back to the data only when the message is
            // null, e.g. "[status] text".
            return string.Format("[{0}] {1}", this.status, this.informacje??this.dane);
		}
	}
}
