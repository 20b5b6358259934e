/*
 * Describes a table column solely through the cell settings it carries.
 */
namespace Forest.FormaterTekstowy
{
	public interface IKolumnaTabeliTekstowej
	{
		#region Properties

		IUstawieniaKomorkiTabeliTekstowej UstawieniaKomorki { get; }

		#endregion
	}
}
