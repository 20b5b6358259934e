using System;
using System.ComponentModel;

namespace Forest.Common.DB
{
    public class SystemZewnetrznyUstawienia
    {
    }
}
