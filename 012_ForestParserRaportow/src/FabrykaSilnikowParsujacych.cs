/*
 * Builds a new engine for each call from the default parser set, passing the object dictionary and
 * no connection string.
 */
using System.Collections.Generic;

using Forest.ParserRaportow.Parsery;

namespace Forest.ParserRaportow {
	public class FabrykaSilnikowParsujacych : IFabrykaSilnikowParsujacych {

		public ISilnikParsujacy ZwrocSilnikParsujacy(IDictionary<string, object> slownikDanych) {
			return SilnikParsujacy.F_ZwrocDomyslnySilnikParsujacy(slownikDanych, null);
		}
	}
}
