/*
 * Gives an object named extra fields that reflection cannot see.
 */
using System.Collections.Generic;

namespace Forest.ParserRaportow {
	 public interface IRozszerzalny {
		SortedDictionary<string, object> PolaWlasne { get; }
	}
}
