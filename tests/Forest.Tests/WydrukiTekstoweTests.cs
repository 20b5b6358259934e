using System;
using System.Collections.Generic;
using System.Xml;
using Forest.FormaterTekstowy;
using Forest.ParserRaportow;
using Xunit;

namespace Forest.Tests
{
    public class WydrukiTekstoweTests
    {
        const string Tf = "http://www.insert.com.pl/TextPrintFormatter";
        const string Pds = "http://www.insert.com.pl/PrintDataSource";

        static string Rysuj(string xml)
        {
            var d = new XmlDocument();
            d.LoadXml(xml);
            var doc = DokumentTekstowy.F_LadujZWezlaXML(d.DocumentElement);
            var g = new GrafikaTekstowa2();
            doc.F_Rysuj(g);
            return g.F_JakoString();
        }

        [Fact]
        public void ParagonZSzablonuXmlUkladaSieWTekst()
        {
            string s = Rysuj("<document xmlns='" + Tf + "' width='20' height='20'>" +
                "<documentHeader><label minWidth='18' align='DoSrodka'>PARAGON</label></documentHeader>" +
                "<content><table><header><column cellWidth='10'/><column cellWidth='6' cellTextAlign='DoPrawej'/></header>" +
                "<body><row><cell>Chleb</cell><cell>3,50</cell></row><row><cell>Mleko</cell><cell>2,80</cell></row></body></table></content>" +
                "<documentFooter><label>Dziekujemy</label></documentFooter></document>");
            Assert.Equal(string.Join("\r\n",
                "     PARAGON      ",
                "+----------+------+",
                "|Chleb     |  3,50|",
                "+----------+------+",
                "|Mleko     |  2,80|",
                "+----------+------+",
                "Dziekujemy"), s);
        }

        [Fact]
        public void TrescDzieliSieNaStronyZNaglowkiemIStopkaKazdejStrony()
        {
            string s = Rysuj("<document xmlns='" + Tf + "' width='10' height='6'>" +
                "<pageHeader><label>Strona</label></pageHeader>" +
                "<content><label maxWidth='2'>aa bb cc dd ee ff</label></content>" +
                "<pageFooter><label>---</label></pageFooter></document>");
            Assert.Equal("Strona|aa|bb|cc|dd|---|Strona|ee|ff|---", s.Replace("\r\n", "|"));
        }

        [Fact]
        public void StopkaDokumentuWyzszaNizStronaKonczyWydruk()
        {
            var rysowanie = System.Threading.Tasks.Task.Run(() => Rysuj("<document xmlns='" + Tf + "' width='10' height='4'>" +
                "<pageHeader><label>H</label></pageHeader><content><label>aa</label></content>" +
                "<pageFooter><label>F</label></pageFooter>" +
                "<documentFooter><label maxWidth='2'>xx yy zz</label></documentFooter></document>"));
            Assert.True(rysowanie.Wait(10000));
            Assert.EndsWith("H|F|xx|yy|zz", rysowanie.Result.Replace("\r\n", "|"));
        }

        [Fact]
        public void UkladWierszyIKolumnPrzycinaKolumneZmieniajacaRozmiar()
        {
            string s = Rysuj("<document xmlns='" + Tf + "' width='12' height='9'><content>" +
                "<layout rows='1' columns='2' maxWidth='12'><row><component><label>Suma:</label></component>" +
                "<component><label>12345678901</label></component></row></layout></content></document>");
            Assert.Equal("Suma:1234567", s);
        }

        [Fact]
        public void KorzenInnyNizDocumentJestOdrzucany()
        {
            var d = new XmlDocument();
            d.LoadXml("<content xmlns='" + Tf + "'/>");
            Assert.Throws<ArgumentException>(() => DokumentTekstowy.F_LadujZWezlaXML(d.DocumentElement));
        }

        public class Pozycja { public string Nazwa { get; set; } public int Ilosc { get; set; } }
        public class Paragon { public string Numer { get; set; } public List<Pozycja> Pozycje { get; set; } }
        public class Rozszerzony : IRozszerzalny { public SortedDictionary<string, object> PolaWlasne { get; } = new SortedDictionary<string, object> { ["Kolor"] = "zielony" }; }

        [Fact]
        public void WzorzecWyswietlaczaWypelnionyObiektamiDajeTekst()
        {
            var parametry = new Dictionary<string, object>
            {
                ["Dokument"] = new Paragon { Numer = "PA 7/2024", Pozycje = new List<Pozycja> { new Pozycja { Nazwa = "Chleb", Ilosc = 2 }, new Pozycja { Nazwa = "Mleko", Ilosc = 1 } } }
            };
            string wzorzec = "<document xmlns='" + Tf + "' xmlns:p='" + Pds + "' width='20' height='5'><content>" +
                "<table><header><column cellWidth='8'/><column cellWidth='3' cellTextAlign='DoPrawej'/></header><body>" +
                "<p:collection src='Dokument.Pozycje' name='poz'><row><cell><p:collectionElement collection='poz' src='Nazwa'/></cell>" +
                "<cell><p:collectionElement collection='poz' src='Ilosc'/></cell></row></p:collection></body></table>" +
                "<label top='5'><p:element src='Dokument.Numer'/></label></content></document>";

            var silnik = SilnikParsujacy.F_ZwrocDomyslnySilnikParsujacy(parametry);
            var xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(silnik.F_ParsujDokument(wzorzec));
            var doc = DokumentTekstowy.F_LadujZWezlaXML(xmlDoc.DocumentElement);
            var g = new GrafikaTekstowa2();
            doc.F_Rysuj(g);

            Assert.Equal("+--------+---+|Chleb   |  2|+--------+---+|Mleko   |  1|+--------+---+|PA 7/2024",
                g.F_JakoString().Replace("\r\n", "|").Replace("||", "|"));
        }

        [Fact]
        public void ZnacznikiWlasciwosciKontekstuIPolWlasnych()
        {
            var silnik = SilnikParsujacy.F_ZwrocDomyslnySilnikParsujacy(new Dictionary<string, object>
            {
                ["p"] = new Paragon { Numer = "FV 1" },
                ["r"] = new Rozszerzony()
            });
            string wynik = silnik.F_ParsujDokument("<p:data-set xmlns:p='" + Pds + "'><a>" +
                "<p:property name='x' type='int' value='42'/><p:propertyValue name='x' format='[{0:D4}]'/>" +
                "<p:context src='p'><p:element src='Numer'/></p:context>" +
                "<p:element src='r.Kolor'/>|<p:element src='brak.Numer'/>|<p:element src='p.Brak'/>|" +
                "<p:sqlQuery name='q' query='SELECT 1'/>|<p:property name='y' type='int' value='x'/></a></p:data-set>");
            Assert.Equal("<a>[0042]FV 1zielony||||</a>", wynik);
        }

        [Fact]
        public void BrakujacyLubPustyElementSciezkiNieZmieniaKolejnychZnacznikow()
        {
            var silnik = SilnikParsujacy.F_ZwrocDomyslnySilnikParsujacy(new Dictionary<string, object> { ["p"] = new Paragon { Numer = "FV 1" } });
            string wynik = silnik.F_ParsujDokument("<p:data-set xmlns:p='" + Pds + "'><a>" +
                "<p:element src='brak.Numer'/>|<p:context src='p'><p:element src='Pozycje.Count'/>|<p:element src='Numer'/></p:context></a></p:data-set>");
            Assert.Equal("<a>||FV 1</a>", wynik);
        }
    }
}
