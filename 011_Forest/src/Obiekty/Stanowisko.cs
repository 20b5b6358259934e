using System;
using System.Collections.Generic;
using Forest.Urzadzenia.ObiektyUstawien;

namespace Forest.Obiekty
{
    /// <summary>
    /// The till's own workstation as the till reads it at start (by the computer's network name):
    /// its screen, lists, default document and categories, text print templates, its cash desk.
    /// </summary>
    public class Stanowisko : StanowiskoUstawienia
    {
        private Dictionary<TypWzorcaTekstowegoEnum, WzorzecTekstowy> m_wzorceWydrukowTekstowych = new Dictionary<TypWzorcaTekstowegoEnum, WzorzecTekstowy>();

        public int StanowiskoId { get { return Id; } set { Id = value; } }
        public string NazwaStanowiska { get { return Nazwa; } set { Nazwa = value; } }
        public string NazwaSieciowaStanowiska { get { return NazwaSieciowa; } set { NazwaSieciowa = value; } }
        public ZachetaPoPozycjiDotykEnum ZachetaPoPozycjiDotykowo { get { return WracajDoListyDotykowej; } set { WracajDoListyDotykowej = value; } }
        /// <summary>Start with the touch screen rather than the keyboard one.</summary>
        public bool PreferujInterfejsDotykowy { get; set; }
        public Dokument.TypDokumentuEnum? DomyslnyDokument { get; set; }
        /// <summary>The default document is the simplified form of DomyslnyDokument.</summary>
        public bool DomyslnyDokUproszczony { get; set; }
        public int? DomyslnyFiltrTowarowy { get; set; }
        public bool? ZamknijAplikacjePoSesji { get; set; }
        public bool? ZamknijAplikacjePoWylogowaniu { get; set; }
        public int? DrukarkaTekstowaId { get; set; }
        public int? WzorzecWydrukuTekstowegoParagon { get; set; }
        public int? WzorzecWydrukuTekstowegoFaktura { get; set; }
        public int? WzorzecWydrukuTekstowegoParagonImienny { get; set; }
        public int? WzorzecWydrukuTekstowegoZwrot { get; set; }
        public int? WzorzecWydrukuTekstowegoFSD { get; set; }
        public int? WzorzecWydrukuTekstowegoFSU { get; set; }
        /// <summary>Text print templates of this workstation, by kind.</summary>
        public Dictionary<TypWzorcaTekstowegoEnum, WzorzecTekstowy> WzorceWydrukowTekstowych { get { return m_wzorceWydrukowTekstowych; } }
        /// <summary>Ids of the default document categories.</summary>
        public new int? KategoriaFS { get; set; }
        public new int? KategoriaPA { get; set; }
        public new int? KategoriaZW { get; set; }
        public new int? KategoriaFSD { get; set; }
        public new int? KategoriaFSU { get; set; }
    }
}
