/*
 * Defines the fixed set of trading-system permissions as shared static readonly instances, each
 * pairing a numeric id with a display label. The static constructor then indexes every one of
 * these instances by id in SLOWNIK_UPRAWNIEN, so code holding only a number can get back the
 * shared instance. Static field initializers run in textual order before the static constructor
 * body, which is why every constant already exists when it is added. Equality between instances
 * rests on the id alone, so copies created through the parameterless constructor and setters
 * compare equal to the constants with the same id.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Forest.Obiekty
{
    /// <summary>
    /// Identyfikatory uprawnień używane przez system handlowy
    /// </summary>
    [Serializable]
    public class UprawnienieSystemHandlowy: ITypizowany, IEquatable<UprawnienieSystemHandlowy>
    {
        /// <summary>
        /// Each constant's id is what Equals compares and what the dictionary uses as key; the
        /// label is display text only.
        /// </summary>
        public static readonly UprawnienieSystemHandlowy ZWROT_DODAJ = new UprawnienieSystemHandlowy(1124, "Zwroty detaliczne - Dodaj");
        public static readonly UprawnienieSystemHandlowy ZWROT_POPRAW= new UprawnienieSystemHandlowy(1125, "Zwroty detaliczne - Popraw");

        //dokumenty kasowe
        public static readonly UprawnienieSystemHandlowy DOKUMENTY_KASOWE_DODAJ_KW = new UprawnienieSystemHandlowy(1209, "Dokumenty kasowe - Dodaj KW");
        
        public static readonly UprawnienieSystemHandlowy FAKTURA_DODAJ = new UprawnienieSystemHandlowy(1102, "Faktury sprzedaży - Dodaj fakturę sprzedaży");
        public static readonly UprawnienieSystemHandlowy FAKTURA_POPRAW = new UprawnienieSystemHandlowy(1105, "Faktury sprzedaży - Popraw");

        public static readonly UprawnienieSystemHandlowy SPRZEDAZ_DETALICZNA_DODAJ_PARAGON = new UprawnienieSystemHandlowy(1116,"Sprzedaż detaliczna - Dodaj paragon");
        public static readonly UprawnienieSystemHandlowy SPRZEDAZ_DETALICZNA_DODAJ_PARAGON_IMIENNY = new UprawnienieSystemHandlowy(1117, "Sprzedaż detaliczna - Dodaj paragon imienny");
        public static readonly UprawnienieSystemHandlowy SPRZEDAZ_DETALICZNA_POPRAW = new UprawnienieSystemHandlowy(1119, "Sprzedaż detaliczna - Popraw");

        public static readonly UprawnienieSystemHandlowy PRZYJECIA_MAGAZYNOWE_DODAJ_PRZYJECIE_WEWNETRZNE = new UprawnienieSystemHandlowy(1167, "Przyjęcia magazynowe - Dodaj przyjęcie wewnętrzne");
        public static readonly UprawnienieSystemHandlowy PRZYJECIA_MAGAZYNOWE_DODAJ_PRZYJECIE_ZEWNETRZNE = new UprawnienieSystemHandlowy(1165, "Przyjęcia magazynowe - Dodaj przyjęcie zewnętrzne");
        public static readonly UprawnienieSystemHandlowy PRZYJECIA_MAGAZYNOWE_POPRAW = new UprawnienieSystemHandlowy(1168, "Przyjęcia magazynowe - Popraw");

        public static readonly UprawnienieSystemHandlowy WYDANIA_MAGAZYNOWE_DODAJ_WYDANIE_ZEWNETRZNE = new UprawnienieSystemHandlowy(1155, "Wydania magazynowe - Dodaj wydanie zewnętrzne");
        public static readonly UprawnienieSystemHandlowy WYDANIA_MAGAZYNOWE_POPRAW = new UprawnienieSystemHandlowy(1159, "Wydania magazynowe - Popraw");
        public static readonly UprawnienieSystemHandlowy WYDANIA_MAGAZYNOWE_DODAJ_ROZCHOD_WEWNETRZNY = new UprawnienieSystemHandlowy(1157, "Wydania magazynowe - Dodaj rozchód wewnętrzny");
        public static readonly UprawnienieSystemHandlowy WYDANIA_MAGAZYNOWE_DODAJ_PRZESUNIECIE_MIEDZYMAGAZYNOWE = new UprawnienieSystemHandlowy(1158, "Wydania magazynowe - Dodaj przesunięcie międzymagazynowe");

        public static readonly UprawnienieSystemHandlowy KONTRAHENCI_DODAJ_POWIEL = new UprawnienieSystemHandlowy(1302, "Kontrahenci - Dodaj / Powiel");
        public static readonly UprawnienieSystemHandlowy KONTRAHENCI_POPRAW = new UprawnienieSystemHandlowy(1303, "Kontrahenci - Popraw");

        public static readonly UprawnienieSystemHandlowy DOKUMENTY_COFNIJ_SKUTEK_MAGAZYNOWY = new UprawnienieSystemHandlowy(1005, "Dokumenty - Cofnij skutek magazynowy");
        public static readonly UprawnienieSystemHandlowy DOKUMENTY_WYWOLAJ_SKUTEK_MAGAZYNOWY = new UprawnienieSystemHandlowy(1004, "Dokumenty - Wywołaj skutek magazynowy");
        public static readonly UprawnienieSystemHandlowy DOKUMENTY_ZAPIS_PONIZEJ_MINIMALNEJ_MARZY = new UprawnienieSystemHandlowy(1026, "Dokumenty - Zapis poniżej minimalnej marży");
        public static readonly UprawnienieSystemHandlowy DOKUMENTY_KASOWE_DODAJ_KP = new UprawnienieSystemHandlowy(1202, "Dokumenty kasowe - Dodaj KP");

        /// <summary>
        /// Filled once in the static constructor, keyed by each constant's Id; for example, key
        /// 1102 returns the FAKTURA_DODAJ instance itself.
        /// </summary>
        public static readonly Dictionary<int, UprawnienieSystemHandlowy> SLOWNIK_UPRAWNIEN;

        private int m_id;

        private string m_nazwa;

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a repeated key, so a new constant reusing an
        /// existing id makes type initialization fail and the class unusable, surfacing as
        /// TypeInitializationException on first use. A constant declared above but not added here
        /// cannot be found by id.
        /// </summary>
        static UprawnienieSystemHandlowy(){

            SLOWNIK_UPRAWNIEN = new Dictionary<int, UprawnienieSystemHandlowy>();
            SLOWNIK_UPRAWNIEN.Add(FAKTURA_DODAJ.Id, FAKTURA_DODAJ);
            SLOWNIK_UPRAWNIEN.Add(FAKTURA_POPRAW.Id, FAKTURA_POPRAW);
            SLOWNIK_UPRAWNIEN.Add(SPRZEDAZ_DETALICZNA_DODAJ_PARAGON.Id, SPRZEDAZ_DETALICZNA_DODAJ_PARAGON);
            SLOWNIK_UPRAWNIEN.Add(SPRZEDAZ_DETALICZNA_DODAJ_PARAGON_IMIENNY.Id, SPRZEDAZ_DETALICZNA_DODAJ_PARAGON_IMIENNY);
            SLOWNIK_UPRAWNIEN.Add(SPRZEDAZ_DETALICZNA_POPRAW.Id, SPRZEDAZ_DETALICZNA_POPRAW);

            SLOWNIK_UPRAWNIEN.Add(PRZYJECIA_MAGAZYNOWE_DODAJ_PRZYJECIE_WEWNETRZNE.Id, PRZYJECIA_MAGAZYNOWE_DODAJ_PRZYJECIE_WEWNETRZNE);
            SLOWNIK_UPRAWNIEN.Add(PRZYJECIA_MAGAZYNOWE_DODAJ_PRZYJECIE_ZEWNETRZNE.Id, PRZYJECIA_MAGAZYNOWE_DODAJ_PRZYJECIE_ZEWNETRZNE);
            SLOWNIK_UPRAWNIEN.Add(PRZYJECIA_MAGAZYNOWE_POPRAW.Id, PRZYJECIA_MAGAZYNOWE_POPRAW);

            SLOWNIK_UPRAWNIEN.Add(WYDANIA_MAGAZYNOWE_DODAJ_WYDANIE_ZEWNETRZNE.Id, WYDANIA_MAGAZYNOWE_DODAJ_WYDANIE_ZEWNETRZNE);
            SLOWNIK_UPRAWNIEN.Add(WYDANIA_MAGAZYNOWE_POPRAW.Id, WYDANIA_MAGAZYNOWE_POPRAW);
            SLOWNIK_UPRAWNIEN.Add(WYDANIA_MAGAZYNOWE_DODAJ_ROZCHOD_WEWNETRZNY.Id, WYDANIA_MAGAZYNOWE_DODAJ_ROZCHOD_WEWNETRZNY);
            SLOWNIK_UPRAWNIEN.Add(WYDANIA_MAGAZYNOWE_DODAJ_PRZESUNIECIE_MIEDZYMAGAZYNOWE.Id, WYDANIA_MAGAZYNOWE_DODAJ_PRZESUNIECIE_MIEDZYMAGAZYNOWE);

            SLOWNIK_UPRAWNIEN.Add(KONTRAHENCI_DODAJ_POWIEL.Id, KONTRAHENCI_DODAJ_POWIEL);
            SLOWNIK_UPRAWNIEN.Add(KONTRAHENCI_POPRAW.Id, KONTRAHENCI_POPRAW);

            SLOWNIK_UPRAWNIEN.Add(DOKUMENTY_COFNIJ_SKUTEK_MAGAZYNOWY.Id, DOKUMENTY_COFNIJ_SKUTEK_MAGAZYNOWY);
            SLOWNIK_UPRAWNIEN.Add(DOKUMENTY_WYWOLAJ_SKUTEK_MAGAZYNOWY.Id, DOKUMENTY_WYWOLAJ_SKUTEK_MAGAZYNOWY);
            SLOWNIK_UPRAWNIEN.Add(DOKUMENTY_ZAPIS_PONIZEJ_MINIMALNEJ_MARZY.Id, DOKUMENTY_ZAPIS_PONIZEJ_MINIMALNEJ_MARZY);
            SLOWNIK_UPRAWNIEN.Add(DOKUMENTY_KASOWE_DODAJ_KP.Id, DOKUMENTY_KASOWE_DODAJ_KP);
            // KW is added with the other cash documents even though it is declared near the top.
            SLOWNIK_UPRAWNIEN.Add(DOKUMENTY_KASOWE_DODAJ_KW.Id, DOKUMENTY_KASOWE_DODAJ_KW);

            SLOWNIK_UPRAWNIEN.Add(ZWROT_DODAJ.Id, ZWROT_DODAJ);
            SLOWNIK_UPRAWNIEN.Add(ZWROT_POPRAW.Id, ZWROT_POPRAW);
        }

        public string Nazwa
        {
            get { return m_nazwa; }
            set { m_nazwa = value; }
        }

        /// <summary>
        /// Dictionary keys are read once during type initialization, so setting Id on a shared
        /// constant afterwards leaves it stored under its old key.
        /// </summary>
        public int Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        /// <summary>
        /// XmlSerializer, whose namespace is imported, can only create instances through a public
        /// parameterless constructor; this one leaves Id at 0 and Nazwa null until the setters fill
        /// them.
        /// </summary>
        public UprawnienieSystemHandlowy()
        { 

        }

        public UprawnienieSystemHandlowy(int id, string nazwa)
        {
            m_id = id;
            m_nazwa = nazwa;
        }

        /// <summary>
        /// Returns the class name as a constant string, unlike Uprawnienie, which returns lowercase
        /// "uprawnienie".
        /// </summary>
        public string NazwaTypu
        {
            get { return "UprawnienieSystemHandlowy"; }
        }

        /// <summary>
        /// Only ids are compared and Nazwa is ignored: an instance built with Id 1102 and any name
        /// equals FAKTURA_DODAJ. A null argument gives false instead of throwing.
        /// </summary>
        public bool Equals(UprawnienieSystemHandlowy other)
        {
            if (other == null)
            {
                return false;
            }
            return m_id == other.Id;
         }
    }
}
