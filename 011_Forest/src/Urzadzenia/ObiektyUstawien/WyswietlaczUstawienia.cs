using System;
using System.ComponentModel;

namespace Forest.Urzadzenia.ObiektyUstawien
{
    public class WyswietlaczUstawienia
    {
    }
}
