using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Forest.Obiekty;
using Forest.Urzadzenia.ObiektyUstawien;
using Forest.Wydruki;
using Forest.Wydruki.BazaDanych;
using Forest.WydrukiTekstowe;
using Xunit;

namespace Forest.Tests
{
    public class WydrukiTests
    {
        /// <summary>Print DAOs kept in memory (the SQL Server ones need the database).</summary>
        class Dao : IFabrykaDaoWydrukow, IStanowiskoDAO, ISzablonWydrukuDAO, IWydrukDAO, IZrodloDanychDAO
        {
            public readonly List<SzablonWydruku> Szablony = new List<SzablonWydruku>();
            public WydrukInformacje Wydruk;
            public IStanowiskoDAO StanowiskoDAO => this;
            public ISzablonWydrukuDAO SzablonWydrukuDAO => this;
            public IWydrukDAO WydrukDAO => this;
            public IZrodloDanychDAO ZrodloDanychDAO => this;
            public StanowiskoUstawienia ZwrocStanowiskoPoId(int id) => new StanowiskoUstawienia { Id = id };
            public StanowiskoUstawienia ZwrocStanowiskoPoNazwieSieciowej(string n) => new StanowiskoUstawienia { Id = 1, NazwaSieciowa = n };
            public StanowiskoUstawienia ZwrocStanowiskoZarzadzaniaPoNazwieSieciowej(string n) => null;
            public SzablonWydruku ZwrocSzablonWydrukuPoId(int id) => Szablony.Find(s => s.Id == id);
            public IList<SzablonWydruku> ZwrocSzablonyWydruku() => Szablony;
            public void DodajLubZmienSzablonWydruku(SzablonWydruku s) => throw new NotSupportedException();
            public void UsunSzablon(SzablonWydruku s) => throw new NotSupportedException();
            public List<SzablonWydruku> ZwrocGraficzneSzablonyWydruku() => Szablony.FindAll(s => s.RodzajSzablonu == RodzajSzablonu.Graficzny);
            public SzablonWydruku ZwrocSzablonWydrukuPoNazwie(string n) => Szablony.Find(s => s.Nazwa == n);
            public IList<WydrukInformacje> ZwrocListeWydrukow() => null;
            public IList<WydrukInformacje> ZwrocListeWydrukowStanowiska(int id) => new List<WydrukInformacje> { Wydruk };
            public void DodajLubZmienWydruk(WydrukInformacje w) => throw new NotSupportedException();
            public void UsunWydruk(WydrukInformacje w) => throw new NotSupportedException();
            public IWydrukInformacje ZwrocWydruk(TypWydruku t, StanowiskoUstawienia s) => Wydruk;
            public ZrodloDanych ZwrocZrodloDanychPoId(int p) => throw new NotSupportedException();
            public IList<ZrodloDanych> ZwrocZrodlaDanych() => throw new NotSupportedException();
            public void ZapiszZrodloDanych(ZrodloDanych z) => throw new NotSupportedException();
            public void UsunZrodloDanych(ZrodloDanych z) => throw new NotSupportedException();
            public ZrodloDanych ZwrocZrodloDanychPoNazwie(string n) => throw new NotSupportedException();
        }

        public class Pozycja { public string Nazwa { get; set; } public int Ilosc { get; set; } }

        static SzablonWydruku Szablon(int id, string nazwa, string uklad) =>
            new SzablonWydruku { Id = id, Nazwa = nazwa, RodzajSzablonu = RodzajSzablonu.Graficzny, Dane = Encoding.UTF8.GetBytes(uklad) };

        static string Wydrukuj(int liczbaKopii, string duplikat)
        {
            string drukarka = "Laser " + Guid.NewGuid().ToString("N");
            var dao = new Dao();
            dao.Wydruk = new WydrukInformacje(5)
            {
                Drukarka = drukarka,
                LiczbaKopii = liczbaKopii,
                Szablon = Szablon(1, "FV", "<XtraReport DataMember='pozycja'><Parameter Name='oryginalKopia'/><Text>Faktura [oryginalKopia]</Text><Detail>[nazwa] [ilosc]</Detail></XtraReport>"),
                ZrodloDanych = new ZrodloDanych
                {
                    Id = 2,
                    Dane = Encoding.Default.GetBytes("<p:data-set xmlns:p='http://www.insert.com.pl/PrintDataSource'><dane>" +
                        "<p:collection src='dokument' name='poz'><pozycja><nazwa><p:collectionElement collection='poz' src='Nazwa'/></nazwa>" +
                        "<ilosc><p:collectionElement collection='poz' src='Ilosc'/></ilosc></pozycja></p:collection></dane></p:data-set>")
                }
            };
            var manager = new ManagerWydrukow(dao, new FabrykaAkcjiDrukowania(), new FabrykaDanychWydruku(), new ParserRaportow.FabrykaSilnikowParsujacych());
            manager.Drukuj(TypWydruku.FakturaSprzedazy, "kasa1", new Dictionary<string, object>
            {
                ["dokument"] = new List<Pozycja> { new Pozycja { Nazwa = "Chleb", Ilosc = 2 }, new Pozycja { Nazwa = "Mleko", Ilosc = 1 } },
                ["duplikat"] = duplikat
            });
            string plik = DevExpress.XtraPrinting.PrintingSystem.PlikDrukarki(drukarka);
            string tekst = File.ReadAllText(plik).Replace("\r\n", "\n");
            File.Delete(plik);
            return tekst;
        }

        [Fact]
        public void WydrukGraficznyStanowiskaIdzieNaDrukarkeZOryginalemIKopiami()
        {
            Assert.Equal("Faktura oryginał\nChleb 2\nMleko 1\n\fFaktura kopia\nChleb 2\nMleko 1\n\fFaktura kopia\nChleb 2\nMleko 1\n\f",
                Wydrukuj(3, null));
        }

        [Fact]
        public void DuplikatDrukujeJednaKopie()
        {
            Assert.Equal("Faktura oryginał\nChleb 2\nMleko 1\n\f", Wydrukuj(2, "DUPLIKAT"));
        }

        class Edycja : ITypeDescriptorContext, IWindowsFormsEditorService
        {
            public object Instance { get; set; }
            public IContainer Container => null;
            public PropertyDescriptor PropertyDescriptor => null;
            public bool OnComponentChanging() => true;
            public void OnComponentChanged() { }
            public object GetService(Type t) => t == typeof(IWindowsFormsEditorService) ? this : null;
            public void CloseDropDown() { }
            public DialogResult ShowDialog(Form f) => DialogResult.OK;
            /// <summary>The user picks the second template of the drop-down list.</summary>
            public void DropDownControl(Control c)
            {
                c.BindingContext = new BindingContext();
                ((ListBox)c).SelectedIndex = 1;
            }
        }

        [Fact]
        public void WyborPodraportuWEdytorzeKompilujeKlasePodraportu()
        {
            var dao = new Dao();
            dao.Szablony.Add(Szablon(3, "Naglowek", "<XtraReport><Text>naglowek</Text></XtraReport>"));
            dao.Szablony.Add(Szablon(4, "Pozycje", "<XtraReport DataMember='pozycja'><Detail>[nazwa]</Detail></XtraReport>"));
            global::SOS.Forms.EdytorWydrukow.ManagerRaportow.FabrykaDaoWydrukow = dao;
            var kontrolka = new EdytorRaportow.CustomSubReportControl();
            var edycja = new Edycja { Instance = kontrolka };

            object wynik = new EdytorRaportow.CustomUIEditor().EditValue(edycja, edycja, null);

            var podraport = Assert.IsAssignableFrom<global::SOS.Forms.EdytorWydrukow.Podraport>(wynik);
            Assert.Equal("KlasaPodraportow.Podraport4", podraport.GetType().FullName);
            Assert.Equal("pozycja", podraport.DataMember);
            Assert.Null(podraport.DataSource);
            Assert.Equal("Pozycje", kontrolka.SubReportName);
        }

        [Fact]
        public void ParagonTekstowyIdzieNaDrukarkeTekstowaZKodamiIStronaKodowa()
        {
            var handler = new WzorzecHandler();
            var dokument = new Dokument(Dokument.TypDokumentuEnum.Paragon) { NumerPelny = "PA-1" };
            dokument.Pozycje.Add(new Forest.Obiekty.Pozycja(new Towar { Nazwa = "Żółw" }, 2));
            string dane = handler.F_budujDaneDokumentu(TypWzorcaTekstowegoEnum.Paragon, dokument, new Sklep(), null, null);
            var wzorzec = new WzorzecTekstowy { Tresc = "<document xmlns='http://www.insert.com.pl/TextPrintFormatter' xmlns:p='http://www.insert.com.pl/PrintDataSource' width='20' height='9'><content>" +
                "<label><p:element src='dokument.NumerPelny'/>/<p:element src='typ'/></label><table top='1'><header><column cellWidth='6'/><column cellWidth='3'/></header><body>" +
                "<p:collection src='dokument.Pozycje' name='poz'><row><cell><p:collectionElement collection='poz' src='Towar.Nazwa'/></cell>" +
                "<cell><p:collectionElement collection='poz' src='Ilosc'/></cell></row></p:collection></body></table></content></document>" };
            var ustawienia = new DrukarkaTekstowaUstawienia
            {
                Drukarka = "Igla " + Guid.NewGuid().ToString("N"),
                StronaKodowa = StronaKodowa.Slownik["Strona kodowa Latin 2 (852)"],
                NLQ = true,
                CPI = DrukarkaTekstowaUstawienia.CPIEnum.CPI17,
                KodySterujace = new ZnakiSterujace { ResetOn = "27,64", NlqOn = "27,120,1", CPI17On = "15", CPI20On = "27,77" }
            };

            new DrukarkaTekstowa(ustawienia.Drukarka).F_wydrukujTekstowo(handler.F_preparujWydruk(wzorzec, ustawienia, dane));

            string plik = Path.Combine(Path.GetTempPath(), "wydruki", ustawienia.Drukarka + ".prn");
            byte[] wydruk = File.ReadAllBytes(plik);
            File.Delete(plik);
            Assert.Equal("\u001b@\u001bx\u0001\u000fPA-1/Paragon\r\n+------+---+\r\n|\u00bd\u00a2\u0088w  |2  |\r\n+------+---+\r\n",
                Encoding.GetEncoding("iso-8859-1").GetString(wydruk));
        }
    }
}
