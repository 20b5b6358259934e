/*
 * Creates a parsing engine from a dictionary of named objects.
 */
using System.Collections.Generic;

namespace Forest.ParserRaportow {
	public interface IFabrykaSilnikowParsujacych {

		ISilnikParsujacy ZwrocSilnikParsujacy(IDictionary<string, object> slownikDanych);
	}
}
