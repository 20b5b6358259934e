using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace Forest.Licencje
{
	/// <summary>
	/// Statyczna klasa zawierająca metody do szyfrowania i deszyfrowania strumieni danych.
	/// Używany jest algorytm Rijndael.
	/// </summary>
	[ComVisible(false)]
	public static class Szyfrowanie
	{
		/// <summary>
		/// Wektor inicjujący.
		/// </summary>
		private static readonly byte[] iv =
			{
				0x03, 0x0C, 0x1A, 0x1D, 0x5D, 0x1A, 0x1D, 0x03,
				0x0C, 0x1A, 0x1D, 0x20, 0x04, 0x19, 0x1B, 0x48
			};

		/// <summary>
		/// Klucz szyfrujący.
		/// </summary>
		private static readonly byte[] key =
			{
				0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
				0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
			};

		/// <summary>
		/// Algorytm szyfrujący.
		/// </summary>
		private static readonly RijndaelManaged rijndael;

		static Szyfrowanie()
		{
			rijndael = new RijndaelManaged();
			rijndael.Key = key;
			rijndael.IV = iv;
			rijndael.Padding = PaddingMode.PKCS7;
		}

		/// <summary>
		/// Metoda zwracająca strumień deszyfrujący.
		/// </summary>
		/// <param name="strumien">Strumień wejściowy.</param>
		/// <returns>Strumień deszyfrujący tworzony na węzole przekazanego strumienia.</returns>
		public static CryptoStream StrumienDeszyfrujacy(Stream strumien)
		{
			return new CryptoStream(strumien, rijndael.CreateDecryptor(), CryptoStreamMode.Read);
		}

		/// <summary>
		/// Metoda zwracająca strumień szyfrujący.
		/// </summary>
		/// <param name="strumien">Strumień wejściowy.</param>
		/// <returns>Strumień szyfrujący tworzony na węzole przekazanego strumienia.</returns>
		public static CryptoStream StrumienSzyfrujacy(Stream strumien)
		{
			return new CryptoStream(strumien, rijndael.CreateEncryptor(), CryptoStreamMode.Write);
		}
	}
}
