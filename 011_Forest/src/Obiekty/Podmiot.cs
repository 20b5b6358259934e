using System;
using System.Collections.Generic;

namespace Forest.Obiekty
{
    public class Podmiot
    {
    }
}
