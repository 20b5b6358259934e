using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace Forest.Licencje
{
	/// <summary>
	/// Klasa reprezentującą numer wersji programu.
	/// </summary>
	[ComVisible(false)]
	public class NumerWersji
	{
		/// <summary>
		/// Numer wersji 1.09 (pelna). Uzywana tylko na serwerze licencji.
		/// </summary>
		public static readonly int Id_Wersja_1_09 = 10;

		/// <summary>
		/// Numer wersji 1.10 (pelna). Uzywana tylko na serwerze licencji.
		/// </summary>
		public static readonly int Id_Wersja_1_10 = 11;

		/// <summary>
		/// Numer wersji 2.01Beta (pelna). Uzywana tylko na serwerze licencji.
		/// </summary>
		public static readonly int Id_Wersja_2_01 = 12;

		/// <summary>
		/// Numer wersji 2.02 (pelna). Uzywana tylko na serwerze licencji.
		/// </summary>
		public static readonly int Id_Wersja_2_02 = 13;

		/// <summary>
		/// Numer wersji 2.03 (pelna). Uzywana tylko na serwerze licencji.
		/// </summary>
		public static readonly int Id_Wersja_2_03 = 14;

		/// <summary>
		/// Numer wersji 2.04Beta (pelna). Uzywana tylko na serwerze licencji.
		/// </summary>
		public static readonly int Id_Wersja_2_04 = 15;

		/// <summary>
		/// Tablica zawierajaca dostepne numery wersji.
		/// Ostatni element to aktualna wersja, od ostatniego od zera poprzednie wersje sa mlodsze.
		/// 
		/// ! USTAWIANIE PROSZĘ TYLKO DODAWAĆ NA KONIEC
		/// </summary>
		private static readonly NumerWersji[] numeryWersji =
			{
				new NumerWersji(1, 1, "0.03", "1.0 Beta", false),
				new NumerWersji(1, 1, "0.03", "1.0 Beta2", false),
				new NumerWersji(1, 1, "1.00", "1.0", true),
				new NumerWersji(2, 2, "1.01", "1.01", true),
				new NumerWersji(2, 2, "1.01", "1.01 SP1", false),
				new NumerWersji(3,3, "1.02", "1.02", true),
				new NumerWersji(4,4, "1.03.0", "1.03 Beta", false),
				new NumerWersji(5, 4, "1.03.1", "1.03", true),
				new NumerWersji(6, 4, "1.03.2", "1.03 SP1", false),
				new NumerWersji(7, 4, "1.03.3", "1.03 SP2", false),
				new NumerWersji(8, 4, "1.03.3", "1.03 SP3", false),
				new NumerWersji(9, 5, "1.04.0", "1.04", true),
				new NumerWersji(10, 5, "1.04.0", "1.04 SP1", false),
				new NumerWersji(11, 5, "1.04.0", "1.04 SP2", false),
				new NumerWersji(12, 5, "1.04.1", "1.04 SP3", false),
				new NumerWersji(13, 5, "1.04.2", "1.04 SP4", false),
				new NumerWersji(14, 6, "1.05.0", "1.05 BETA1", false),
				new NumerWersji(15, 6, "1.05.1", "1.05", true),
				new NumerWersji(16, 6, "1.05.2", "1.05 SP1", false),
				new NumerWersji(17, 7, "1.06.0", "1.06", true),
				new NumerWersji(18, 8, "1.07.0", "1.07 BETA1", false),
				new NumerWersji(19, 8, "1.07.1", "1.07", true),
				new NumerWersji(20, 9, "1.08.0", "1.08", true),
				new NumerWersji(21, 9, "1.08.1", "1.08 SP1", false),
				new NumerWersji(22, Id_Wersja_1_09, "1.09.0", "1.09", true),
				new NumerWersji(23, Id_Wersja_1_09, "1.09.1", "1.09 SP1", true),
				new NumerWersji(24, Id_Wersja_1_09, "1.09.2", "1.09 SP2", true),
				new NumerWersji(25, Id_Wersja_1_10, "2.00.0", "2.00", true),
				new NumerWersji(26, Id_Wersja_1_10, "2.00.1", "2.00 SP1", true),
				new NumerWersji(27, Id_Wersja_1_10, "2.00.2", "2.00 SP2", true),				
				new NumerWersji(28, Id_Wersja_2_01, "2.01.0", "2.01", true),				
				new NumerWersji(29, Id_Wersja_2_01, "2.01.1", "2.01 SP1", true),				
				new NumerWersji(30, Id_Wersja_2_01, "2.01.2", "2.01 SP2", true),				
				new NumerWersji(31, Id_Wersja_2_01, "2.01.3", "2.01 SP3", true),	
				new NumerWersji(32, Id_Wersja_2_02, "2.02.0", "2.02", true),						
				new NumerWersji(33, Id_Wersja_2_02, "2.02.1", "2.02 SP1", false),						
				new NumerWersji(34, Id_Wersja_2_02, "2.02.2", "2.02 SP2", false),						
				new NumerWersji(35, Id_Wersja_2_02, "2.02.3", "2.02 SP3", false),						
				new NumerWersji(36, Id_Wersja_2_02, "2.02.4", "2.02 SP4", false),						
				new NumerWersji(37, Id_Wersja_2_02, "2.02.5", "2.02 SP5", false),						
				new NumerWersji(38, Id_Wersja_2_03, "2.03.0", "2.03", true),							
				new NumerWersji(39, Id_Wersja_2_03, "2.03.1", "2.03 SP1", false),						
				new NumerWersji(40, Id_Wersja_2_03, "2.03.2", "2.03 SP2", false),						
				new NumerWersji(41, Id_Wersja_2_04, "2.04.0", "2.04", true),							
				new NumerWersji(42, Id_Wersja_2_04, "2.04.1", "2.04 SP1", false),						
				new NumerWersji(43, Id_Wersja_2_04, "2.04.2", "2.04 SP2", false),						
				new NumerWersji(44, Id_Wersja_2_04, "2.04.3", "2.04 SP3", false),
				new NumerWersji(45, Id_Wersja_2_04, "2.04.4", "2.04 SP4", false),						
				new NumerWersji(45, Id_Wersja_2_04, "2.04.5", "2.04 SP5", false),						
				new NumerWersji(46, Id_Wersja_2_04, "2.04.6", "2.04 SP6", false),						
				new NumerWersji(47, Id_Wersja_2_04, "2.04.7", "2.04 SP7", false),						
				new NumerWersji(48, Id_Wersja_2_04, "2.04.8", "2.04 SP8", false),
				new NumerWersji(49, Id_Wersja_2_04, "2.04.9", "2.04 SP9", false),
				new NumerWersji(50, Id_Wersja_2_04, "2.04.10", "2.04 SP10", false),
				new NumerWersji(51, Id_Wersja_2_04, "2.04.11", "2.04 SP11", false),
			};

		/// <summary>
		/// Tablica zawierająca pomijane przy sprawdzaniu czy jest sprint wersje Foresta.
		/// Dotyczy to tylko tych wersji o których z góry wiadomo że nie będą dostępne do upgrejdowania.
		/// Na ten moment ustawione tylko będą wersje "devel" - pierwsza wersja tworzona na serwerze licencji
		/// przed wprowadzeniem wersji Alfa i Beta.
		/// </summary>
		private static readonly string[] numeryWersjiNieUpgradowalne =
			new[]
				{
					"0.03"
				};
		
		private readonly string wersjaBazy;
		private readonly string wersjaMarketingowa;
		private readonly int idWersji;
		private readonly int idWersjiPlatnej;
		private readonly bool czyPelna;

		/// <summary>
		/// Tablica przechowująca numery wersji, które nie poddają się uprgejdowaniu.
		/// </summary>
		public static string[] NumeryWersjiNieUpgradowalne
		{
			get { return numeryWersjiNieUpgradowalne; }
		}

		/// <summary>
		/// Tablica wszystkich dostepnych wersji.
		/// </summary>
		public static NumerWersji[] NumeryWersji
		{
			get { return numeryWersji; }
		}

		/// <summary>
		/// Aktualny numer wersji.
		/// </summary>
		public static NumerWersji Aktualna
		{
			get
			{
				if (numeryWersji.Length == 0)
				{
					return null;
				}
				return numeryWersji[numeryWersji.Length - 1];
			}
		}

		/// <summary>
		/// Numer wersji bazy.
		/// </summary>
		public string WersjaBazy
		{
			get { return wersjaBazy; }
		}

		/// <summary>
		/// Nazwa wersji (marketingowa).
		/// </summary>
		public string WersjaMarketingowa
		{
			get { return wersjaMarketingowa; }
		}

		/// <summary>
		/// Id wersji. Używany tylko na serwerze licencji.
		/// </summary>
		public int IdWersji
		{
			get { return idWersji; }
		}

		/// <summary>
		/// Id wersji platnej na ktora mozna wykupic upgrejd z tej wersji.
		/// Używany tylko na serwerze licencji.
		/// </summary>
		public int IdWersjiPlatnej
		{
			get { return idWersjiPlatnej; }
		}

		/// <summary>
		/// Flaga opisujaca czy wersja jest pelna czy testowa.
		/// Uzywany tylko na serwerze licencji.
		/// </summary>
		public bool CzyPelna
		{
			get { return czyPelna; }
		}

		public NumerWersji(int idWersji, int idWersjiPlatnej, string wersjaBazy, string wersjaMarketingowa, bool czyPelna)
		{
			this.idWersji = idWersji;
			this.wersjaBazy = wersjaBazy;
			this.wersjaMarketingowa = wersjaMarketingowa;
			this.idWersjiPlatnej = idWersjiPlatnej;
			this.czyPelna = czyPelna;
		}

		/// <summary>
		/// Sprawdza czy podana wersja jest równocześnie wersją, która podlega upgrejdowaniu.
		/// Patrz <see cref="NumeryWersjiNieUpgradowalne"/>
		/// </summary>
		/// <param name="wersjaBazy">Wersja, o którą chodzi.</param>
		/// <returns>True jeżeli wersja podlega upgrejdowaniu, false w przeciwnym wypadku.</returns>
		public static bool JestUpgrejdowalna(string wersjaBazy)
		{
			foreach (string p in numeryWersjiNieUpgradowalne)
			{
				if (p.Equals(wersjaBazy))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Pobiera obiekt z tablicy NumeryWersji o odpowiednim numerze wersji licenckiej.
		/// </summary>
		/// <param name="idNumeru">Identyfikator kodu licencyjnego.</param>
		/// <returns><see cref="NumerWersji"/> ze wskazanym numerem wersji licenckiej.</returns>
		public static NumerWersji PobierzNumerWersjiPlatnej(int idNumeru)
		{
			var version = numeryWersji.FirstOrDefault(nw => nw.CzyPelna && nw.IdWersjiPlatnej == idNumeru);
			if (version == null)
			{
				throw new NieMaTakiegoNumeruWersjiException("Nie ma takiego numeru wersji.");
			}
			return version;
		}

		/// <summary>
		/// Pobiera obiekt z tablicy NumeryWersji o odpowiednim numerze wersji bazy danych.
		/// </summary>
		/// <param name="numerWersjiString">Numer wersji bazy danych.</param>
		/// <returns><see cref="NumerWersji"/> ze wskazanym numerem wersji bazy danych.</returns>
		public static NumerWersji PobierzNumerWersjiBazy(string numerWersjiString)
		{
			var version = numeryWersji.FirstOrDefault(nw => String.Compare(numerWersjiString, nw.WersjaBazy) == 0);
			if (version == null)
			{
				throw new NieMaTakiegoNumeruWersjiException("Nie ma takiego numeru wersji.");
			}
			return version;
		}
	}
}
