/*
 * Declares three lookups that each return one StanowiskoUstawienia. One is keyed by an int id and
 * two by the nazwaSieciowa string.
 */
using Forest.Urzadzenia.ObiektyUstawien;

namespace Forest.Wydruki.BazaDanych
{
    public interface IStanowiskoDAO
    {
        StanowiskoUstawienia ZwrocStanowiskoPoId(int idStanowiska);

        StanowiskoUstawienia ZwrocStanowiskoPoNazwieSieciowej(string nazwaSieciowa);

        StanowiskoUstawienia ZwrocStanowiskoZarzadzaniaPoNazwieSieciowej(string nazwaSieciowa);


    }
}
