/*
 * Declares an empty internal class Formatowanie with no members.
 */
namespace Forest.Ustawienia
{
    class Formatowanie
    {
    }
}
