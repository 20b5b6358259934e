/*
 * Turns a string of two-digit hex pairs into characters, for example "1B" gives char 27. The
 * string is expected to have an even length.
 */
using System.Text;

namespace Forest.FormaterTekstowy {
	public static class SekwencjeSterujace {
		public static string Unescape(string escSequence) {
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < escSequence.Length; i += 2) {
				char ch = (char)int.Parse(escSequence.Substring(i, 2), System.Globalization.NumberStyles.HexNumber);
				sb.Append(ch);
			}
			return sb.ToString();
		}
	}
}
