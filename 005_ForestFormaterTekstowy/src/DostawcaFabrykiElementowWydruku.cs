/*
 * Holds the shared factory for printout components; assigning it changes every later creation.
 */
namespace Forest.FormaterTekstowy {
	internal static class DostawcaFabrykiElementowWydruku {
		private static IFabrykaElementowWydruku fabryka = new FabrykaElementowWydruku();

		public static IFabrykaElementowWydruku FabrykaElementow {
			get { return fabryka; }
			set { fabryka = value; }
		}
	}
}
