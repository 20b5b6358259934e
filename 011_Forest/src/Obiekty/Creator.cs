/*
 * Defines a parameterless factory delegate returning a T, handed to LazyContainer by the print
 * classes.
 */
namespace Forest.Obiekty
{
    public delegate T Creator<T>();
}
