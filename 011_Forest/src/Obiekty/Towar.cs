using System;
using System.Collections.Generic;

namespace Forest.Obiekty
{
    public class Towar
    {
        public enum TypTowaru
        {
            Towar = 1,
            Opakowanie = 2,
            Usługa = 3,
            Komplet = 4
        }
    }
}
