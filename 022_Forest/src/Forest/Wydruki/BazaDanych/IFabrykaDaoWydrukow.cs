/*
 * Declares read-only accessors for the four DAO interfaces, so that one factory object can hand
 * each of them to callers.
 */
using Forest.Obiekty;
using Forest.Urzadzenia.ObiektyUstawien;

namespace Forest.Wydruki.BazaDanych
{
    public interface IFabrykaDaoWydrukow
    {
        IStanowiskoDAO StanowiskoDAO { get; }
        ISzablonWydrukuDAO SzablonWydrukuDAO { get; }
        IWydrukDAO WydrukDAO { get; }
        IZrodloDanychDAO ZrodloDanychDAO { get; }
    }
}
