/*
 * An empty class; Urzadzenia holds an instance of it in a static property.
 */
namespace Forest.Urzadzenia
{
	public class Szuflada
	{
	}
}
