using System;

namespace Forest.ParserRaportow {
	/// <summary>
	/// Błąd w dokumencie parsowanym przez silnik parsujący (brak atrybutu, nieznany tag, zły format).
	/// </summary>
	public class ParsingException : Exception {
		public ParsingException() { }

		public ParsingException(string message) : base(message) { }

		public ParsingException(string message, Exception innerException) : base(message, innerException) { }
	}
}
