/*
 * Spells a decimal amount out in Polish words, as whole złoty followed by "PLN" and the hundredths
 * as a fraction. Whole numbers are split into groups of three digits, and each group is spelled by
 * a chain of small table lookups. The file also holds a string comparer that sorts the "RAZEM"
 * label last, an attribute carrying one string, and a holder pairing a value with a type name.
 */
using System;
using System.CodeDom;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Dynamic;

namespace Forest.Obiekty {
    [Serializable]
    public class StawkaVatComparer : IComparer<string> {
        public static string Razem = "RAZEM";

        /// <summary>
        /// Any key equal to Razem sorts after every other key, so it comes last in a sorted
        /// collection. All other keys use the culture-sensitive string.CompareTo.
        /// </summary>
        public int Compare(string a, string b) {
            if (a == Razem && b == Razem) return 0;
            if (a == Razem) return 1; //niech Razem bêdzie na koñcu
            if (b == Razem) return -1;

            return a.CompareTo(b);
        }
    }

    public class StringValueAttribute : System.Attribute {
        private string _value;

        public StringValueAttribute(string value) {
            _value = value;
        }

        public string Value {
            get { return _value; }
        }
    }

    public static class KonwerterLiczbNaSlowa {
        static readonly string[] od0Do19 = new string[] {
                "zero", "jeden", "dwa", "trzy", "cztery", "pięć", "sześć", 
                "siedem", "osiem", "dziewięć", "dziesięć", "jedenaście", 
                "dwanaście", "trzynaście", "czternaście", "piętnaście", 
                "szesnaście", "siedemnaście", "osiemnaście", "dziewiętnaście"};
        static readonly string[] dziesiatki = new string[] {
                "dwadzieścia", "trzydzieści",  "czterdzieści", 
                "pięćdziesiąt", "sześćdziesiąt", "siedemdziesiąt", 
                "osiemdziesiąt", "dziewięćdziesiąt"};
        static readonly string[] setki = new string[] {
                "sto", "dwieście", "trzysta", "czterysta", "pięćset", 
                "sześćset", "siedemset", "osiemset", "dziewięćset" };
        static readonly string[][] rzedy = new string[][] {
            new string[] { "tysiąc", "tysiące", "tysięcy" },
            new string[] { "milion", "miliony", "milionów" },
            new string[] { "miliard", "miliardy", "miliardów" },
        };

        public static string KwotaSlownie(decimal liczba) {
            bool minus = false;
            if (liczba < 0) {
                minus = true;
            }
            liczba = Math.Abs(liczba);

            // The cast drops the fraction. Amounts beyond the int range make the decimal-to-int
            // conversion throw OverflowException.
            int tysiace = (int) liczba;

            var l = new List<string>();

            // pow starts at the highest three-digit group, which is the integer part of the
            // base-1000 logarithm, and walks down to the thousands. For 2345.67, pow is 1, so the
            // loop adds "dwa tysiące" and leaves 345 for the step below.
            for (int pow = (int)Math.Log((double)liczba, 1000); pow > 0 && tysiace > 0; pow--) {
                int wartoscRzedu = (int)Math.Pow(1000, pow);
                // A group of zero (e.g. the thousands in 1000500) adds no words and no group
                // name.
                int ile = tysiace / wartoscRzedu;
                if (ile > 0) {
                    l.Add(Od0Do1000(ile));
                    l.Add(Rzad(pow, ile));
                }
                tysiace %= wartoscRzedu;
            }
            if (tysiace > 0) {
                l.Add(Od0Do1000(tysiace));
            }

            l.Add("PLN");
            // For 2345.67 the result is "dwa tysiące trzysta czterdzieści pięć PLN 67/100".
            l.Add(Ulamki(liczba));

            string result = String.Join(" ", l.ToArray());
            if (minus) {
                result = "-" + result;
            }

            return result;
        }

        private static string Ulamki(decimal liczba) {
            // Digits past the hundredths are truncated, not rounded, so 1.999 gives 99/100.
            int ulamki = (int)(liczba * 100) % 100;
            return String.Format("{0}/100", ulamki);
        }

        /// <summary>
        /// The singular form is used only for exactly 1. Counts ending in 2–4 take the second form,
        /// except teens: 22 gives "tysiące" but 12 gives "tysięcy". Everything else, including 21,
        /// takes the third form.
        /// </summary>
        private static string Rzad(int rzad, int liczba) {
            if (liczba == 1) {
                return rzedy[rzad-1][0];
            } else if (1 < liczba % 10 && liczba % 10 < 5 
                && !(liczba / 10 % 10 == 1)) 
            {
                return rzedy[rzad-1][1];
            }
            return rzedy[rzad-1][2];
        }

        private static string Od0Do19(int liczba) {
            return od0Do19[liczba];
        }
        private static string Od0Do99(int liczba) {
            if (liczba < 20) {
                return Od0Do19(liczba);
            }

            int dziesiatki = liczba / 10;
            int jednosci = liczba % 10;

            // The tens table starts at twenty, hence the offset of 2. For 45 this gives index 2,
            // "czterdzieści".
            string wdziesiatkach = KonwerterLiczbNaSlowa.dziesiatki[dziesiatki - 2];
            string wjednosciach = jednosci == 0 ? "" : Od0Do19(jednosci);

            return String.Join(" ", new string[] {wdziesiatkach, wjednosciach});
        }

        private static string Od0Do1000(int liczba) {
            int temp = liczba % 100;
            if (liczba < 100) {
                return Od0Do99(temp);
            }

            string tempresult = temp > 0 ? Od0Do99(liczba % 100) : "";

            // The hundreds table starts at one hundred, so index setki - 1 maps 3 to "trzysta".
            // The input must stay below 1000.
            int setki = liczba / 100;

            return String.Join(" ", new string[] { KonwerterLiczbNaSlowa.setki[setki - 1], tempresult });

        }
    }

    /// <summary>
    /// Holds an arbitrary value together with a type name as a string. The two properties are
    /// independent, and nothing checks that they match.
    /// </summary>
    public class ObiektTypizowany : ITypizowany {
        private object m_wartosc;
        private string m_nazwaTypu;

        public object Wartosc {
            get { return m_wartosc; }
            set { m_wartosc = value; }
        }

        public string NazwaTypu {
            get { return m_nazwaTypu; }
            set { m_nazwaTypu = value; }
        }
    }
}
