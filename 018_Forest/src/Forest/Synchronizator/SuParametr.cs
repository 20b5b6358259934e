using System;

namespace Forest.Synchronizator
{
	/// <summary>
	/// Carries availability flags for merchant credit, instalment, card and transfer payments, with
	/// optional ids for instalments and card.
	/// </summary>
	public class SuParametr
	{
		public Boolean KredytKupieckiDostepny { get; set; }
		public Boolean RatyDostepne { get; set; }
		public Boolean KartaDostepna { get; set; }
		public Boolean PrzelewDostepny { get; set; }

		public int? RatyId { get; set; }
		public int? KartaId { get; set; }
	}
}
