/*
 * Handles the data-set tag by dropping its own element markup and returning only the concatenated
 * engine rendering of its children.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Forest.ParserRaportow.Parsery {
	public class ParserTaguGlownego : IParserTagowXml {
		private static readonly ICollection<string> obslugiwaneTagi = new string[] {
			"data-set"
		};

		public ICollection<string> ObslugiwaneTagi {
			get { return obslugiwaneTagi; }
		}

		private readonly ISilnikParsujacy silnik;

		public ParserTaguGlownego(ISilnikParsujacy silnik) {
			if (silnik == null) {
				throw new ArgumentNullException("silnik");
			}

			this.silnik = silnik;
		}


		/// <summary>
		/// Each child goes back through the engine, so registered tags, text and nested markup are
		/// all handled there.
		/// </summary>
		public string F_ParsujWezelXml(System.Xml.XmlNode wezelXml) {
			StringBuilder wyjscie = new StringBuilder();

			foreach (System.Xml.XmlNode dziecieWezlaXml in wezelXml.ChildNodes) {
				string sparsowanyWezel = silnik.F_ParsujWezelXml(dziecieWezlaXml);
				wyjscie.Append(sparsowanyWezel);
			}

			return wyjscie.ToString();
		}
	}
}
