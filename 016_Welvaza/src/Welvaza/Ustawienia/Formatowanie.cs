namespace Welvaza.Ustawienia
{
    /// <summary>
    /// Holds no members, so nothing in it affects formatting.
    /// </summary>
    class Formatowanie
    {
    }
}
