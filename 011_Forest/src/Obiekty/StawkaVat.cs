using System;

namespace Forest.Obiekty
{
    public class StawkaVat
    {
    }
}
