using System.Drawing;

namespace Forest.Presenter
{
    /// <summary>
    /// Shared colours and fonts for the sale screen. These are mutable static fields, so changing
    /// one affects every control that reads it afterwards.
    /// </summary>
    public class Kolory
    {
		/// <summary>
		///	Kolor ciemnej obwódki.
		/// </summary>
		public static Color c_obwodkaCiemna = Color.FromArgb(75, 106, 124);   
		/// <summary>
		///	Kolor jasnej obwódki.
		/// </summary>
		public static Color c_obwodkaJasna = Color.FromArgb(173, 199, 216);   
		/// <summary>
		///	Kolor jasnego tła panela.
		/// </summary>
		public static Color c_tloPanelaJasne = Color.FromArgb(217, 224, 227);
		/// <summary>
		///	Kolor ciemnego tła panela.
		/// </summary>
		public static Color c_tloPanelaCiemne = Color.FromArgb(95, 126, 144); 
		/// <summary>
		///	Kolor obwódki statusu.
		/// </summary>
		public static Color c_statusObwodka = Color.FromArgb(221, 222, 224);  
		/// <summary>
		///	Kolor jasnego tła statusu.
		/// </summary>
		public static Color c_statusTloJasne = Color.White;
		/// <summary>
		///	Kolor ciemnego tła statusu.
		/// </summary>
		public static Color c_statusTloCiemne = Color.FromArgb(241, 241, 241);

		/// <summary>
		/// Font Towarów
		/// </summary>
		public static Font c_fontTowaryGrid = new Font("MS Sans serif", 10, FontStyle.Bold);
		/// <summary>
		///	Nagłówek gridu z towarami.
		/// </summary>
		public static Font c_fontTowaryNaglowek = new Font("Tahoma", 9, FontStyle.Bold);
		/// <summary>
		///	Nagłówek gridu z pozycjami.
		/// </summary>
		public static Font c_fontPozycjeNaglowek = new Font("Tahoma", 8, FontStyle.Bold);
		/// <summary>
		///	Grid z pozycjami.
		/// </summary>
		public static Font c_fontPozycjeGrid = new Font("MS Sans serif", 10, FontStyle.Bold);
	}
}
