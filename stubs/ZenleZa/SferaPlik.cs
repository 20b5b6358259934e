// Stand-in for the nexo database on disk: the store of one database (InsERT.Moria.Sfera.BazaSfery)
// kept in the XML file <common application data>/ZenleZa/Sfera/<database>.xml, which a user fills
// before a run; what the synchroniser writes is saved back to it. Without the file the store stays
// in memory (as the tests fill it).
//
// The root <Sfera Wersja="..."> holds the stored entities, each an element named by its class in
// InsERT.Moria.ModelDanych, its simple properties as attributes (invariant culture). A property that
// holds an object is a child element of the property's name around the object's element, or an
// attribute "#key" naming an object written elsewhere with k="key"; a list is a child element of the
// property's name around its items (objects, <ref k="key"/> or <v>value</v>). For example:
//   <Sfera Wersja="1.0.0.0">
//     <Uzytkownik Login="Szef" />
//     <StawkaVat k="vat23" Symbol="23" Nazwa="23%" Stawka="23" />
//     <Asortyment Symbol="T1" Nazwa="Kawa" StawkaVatSprzedaz="#vat23" />
//   </Sfera>
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using InsERT.Moria.ModelDanych;

namespace InsERT.Moria.Sfera
{
    public static class PlikSfery
    {
        public static string Katalog = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ZenleZa", "Sfera");

        public static string Plik(string baza)
        {
            return Path.Combine(Katalog, (baza ?? "").Trim() + ".xml");
        }

        private static bool Prosty(Type typ)
        {
            typ = Nullable.GetUnderlyingType(typ) ?? typ;
            return typ.IsPrimitive || typ.IsEnum || typ == typeof(string) || typ == typeof(decimal) || typ == typeof(Guid)
                || typ == typeof(DateTime) || typ == typeof(DateTimeOffset) || typ == typeof(Version) || typ == typeof(byte[]);
        }

        private static bool Lista(Type typ)
        {
            return typ != typeof(string) && typ != typeof(byte[]) && typeof(IEnumerable).IsAssignableFrom(typ);
        }

        /// <summary>The properties kept: readable, and settable or a list; of a name given twice, the derived one.</summary>
        private static IEnumerable<PropertyInfo> Wlasciwosci(Type typ)
        {
            return typ.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 0 && p.CanRead && (p.CanWrite || Lista(p.PropertyType)))
                .GroupBy(p => p.Name).Select(g => g.OrderByDescending(p => Glebokosc(p.DeclaringType)).First());
        }

        private static int Glebokosc(Type typ)
        {
            int n = 0;
            for (; typ != null; typ = typ.BaseType) n++;
            return n;
        }

        private static string Tekst(object wartosc)
        {
            if (wartosc is DateTime data) return data.ToString("o", CultureInfo.InvariantCulture);
            if (wartosc is DateTimeOffset dataStrefa) return dataStrefa.ToString("o", CultureInfo.InvariantCulture);
            if (wartosc is byte[] bajty) return Convert.ToBase64String(bajty);
            return Convert.ToString(wartosc, CultureInfo.InvariantCulture);
        }

        private static object Wartosc(string tekst, Type typ)
        {
            typ = Nullable.GetUnderlyingType(typ) ?? typ;
            if (typ.IsEnum) return Enum.Parse(typ, tekst);
            if (typ == typeof(Guid)) return new Guid(tekst);
            if (typ == typeof(Version)) return Version.Parse(tekst);
            if (typ == typeof(byte[])) return Convert.FromBase64String(tekst);
            if (typ == typeof(DateTime)) return DateTime.Parse(tekst, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            if (typ == typeof(DateTimeOffset)) return DateTimeOffset.Parse(tekst, CultureInfo.InvariantCulture);
            return Convert.ChangeType(tekst, typ, CultureInfo.InvariantCulture);
        }

        public static void Zapisz(string plik, Version wersja, List<Encja> encje)
        {
            var klucze = new Dictionary<object, string>(new Tozsamosc());
            foreach (var encja in encje)
                klucze[encja] = (klucze.Count + 1).ToString(CultureInfo.InvariantCulture);
            var korzen = new XElement("Sfera", new XAttribute("Wersja", wersja));
            foreach (var encja in encje)
                korzen.Add(Element(encja, klucze, true));
            string tymczasowy = plik + ".tmp";
            korzen.Save(tymczasowy);
            File.Copy(tymczasowy, plik, true);
            File.Delete(tymczasowy);
        }

        private static XElement Element(object obiekt, Dictionary<object, string> klucze, bool zapisany)
        {
            if (!zapisany)
                klucze[obiekt] = (klucze.Count + 1).ToString(CultureInfo.InvariantCulture);
            var element = new XElement(obiekt.GetType().Name, new XAttribute("k", klucze[obiekt]));
            foreach (var p in Wlasciwosci(obiekt.GetType()))
            {
                object wartosc = p.GetValue(obiekt);
                string klucz;
                if (wartosc == null)
                    continue;
                if (Prosty(p.PropertyType))
                    element.SetAttributeValue(p.Name, Tekst(wartosc));
                else if (Lista(p.PropertyType))
                {
                    var lista = new XElement(p.Name);
                    foreach (object pozycja in (IEnumerable)wartosc)
                        lista.Add(pozycja == null || Prosty(pozycja.GetType()) ? new XElement("v", pozycja == null ? "" : Tekst(pozycja))
                            : klucze.TryGetValue(pozycja, out klucz) ? new XElement("ref", new XAttribute("k", klucz))
                            : Element(pozycja, klucze, false));
                    if (lista.HasElements)
                        element.Add(lista);
                }
                else if (klucze.TryGetValue(wartosc, out klucz))
                    element.SetAttributeValue(p.Name, "#" + klucz);
                else
                    element.Add(new XElement(p.Name, Element(wartosc, klucze, false)));
            }
            return element;
        }

        /// <summary>The file's entities in its order, with the database's version; references resolved.</summary>
        public static List<Encja> Wczytaj(string plik, out Version wersja)
        {
            var korzen = XElement.Load(plik);
            var atrybut = korzen.Attribute("Wersja");
            wersja = atrybut != null ? Version.Parse(atrybut.Value) : new Version(0, 0, 0, 0);
            var obiekty = new Dictionary<string, object>();
            var odlozone = new List<Action>();
            var encje = korzen.Elements().Select(e => (Encja)Obiekt(e, obiekty, odlozone)).ToList();
            foreach (var akcja in odlozone)
                akcja();
            return encje;
        }

        private static object Obiekt(XElement element, Dictionary<string, object> obiekty, List<Action> odlozone)
        {
            var typ = typeof(Encja).Assembly.GetType("InsERT.Moria.ModelDanych." + element.Name.LocalName, false);
            if (typ == null)
                throw new InvalidDataException("Nieznany rodzaj obiektu w bazie Subiekta nexo: " + element.Name.LocalName);
            object obiekt = Activator.CreateInstance(typ);
            var wlasciwosci = Wlasciwosci(typ).ToDictionary(p => p.Name);
            foreach (var a in element.Attributes())
            {
                if (a.Name.LocalName == "k")
                {
                    obiekty[a.Value] = obiekt;
                    continue;
                }
                var p = wlasciwosci[a.Name.LocalName];
                if (Prosty(p.PropertyType))
                    p.SetValue(obiekt, Wartosc(a.Value, p.PropertyType));
                else
                {
                    string klucz = a.Value.TrimStart('#');
                    odlozone.Add(() => p.SetValue(obiekt, Odszukaj(obiekty, klucz)));
                }
            }
            foreach (var dziecko in element.Elements())
            {
                var p = wlasciwosci[dziecko.Name.LocalName];
                if (!Lista(p.PropertyType))
                {
                    p.SetValue(obiekt, Obiekt(dziecko.Elements().First(), obiekty, odlozone));
                    continue;
                }
                var lista = (IList)p.GetValue(obiekt);
                if (lista == null)
                    p.SetValue(obiekt, lista = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(p.PropertyType.GetGenericArguments()[0])));
                Type typPozycji = p.PropertyType.GetGenericArguments()[0];
                foreach (var pozycja in dziecko.Elements())
                {
                    if (pozycja.Name.LocalName == "ref")
                    {
                        int indeks = lista.Add(null);
                        string klucz = pozycja.Attribute("k").Value;
                        odlozone.Add(() => lista[indeks] = Odszukaj(obiekty, klucz));
                    }
                    else if (pozycja.Name.LocalName == "v")
                        lista.Add(Wartosc(pozycja.Value, typPozycji));
                    else
                        lista.Add(Obiekt(pozycja, obiekty, odlozone));
                }
            }
            return obiekt;
        }

        private static object Odszukaj(Dictionary<string, object> obiekty, string klucz)
        {
            object obiekt;
            if (!obiekty.TryGetValue(klucz, out obiekt))
                throw new InvalidDataException("Brak obiektu o kluczu " + klucz + " w bazie Subiekta nexo.");
            return obiekt;
        }

        private sealed class Tozsamosc : IEqualityComparer<object>
        {
            bool IEqualityComparer<object>.Equals(object x, object y) { return ReferenceEquals(x, y); }
            public int GetHashCode(object obiekt) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obiekt); }
        }
    }
}
