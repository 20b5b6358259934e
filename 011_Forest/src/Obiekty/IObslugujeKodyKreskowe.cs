/*
 * Contract for objects that take barcode input one character at a time.
 */
using System;

namespace Forest.Obiekty
{
    public interface IObslugujeKodyKreskowe
    {
        bool F_obsluzZnakKoduKreskowego(Char znak);
    }
}
