/*
 * Holds the table-element factory shared by table code; the setter swaps it process-wide.
 */
namespace Forest.FormaterTekstowy {
	internal static class DostawcaFabrykiElementowTabeliTekstowej {
		private static IFabrykaElementowTabeliTekstowej fabrykaElementow = new FabrykaElementowTabeliTekstowej();

		public static IFabrykaElementowTabeliTekstowej FabrykaElementow {
			get { return fabrykaElementow; }
			set { fabrykaElementow = value; }
		}
	}
}
