/*
 * Konfiguruj reads a configuration stream; Drukuj takes a nazwaDrukarki string plus a data stream.
 */
using System.IO;

namespace Forest.Wydruki
{
    public interface IWydruk
    {
        void Drukuj(string nazwaDrukarki, Stream daneWydrukow);

        void Konfiguruj(Stream strumienKonfiguracjiWydruku);
    }
}
