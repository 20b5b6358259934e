using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Globalization;

namespace Forest
    {
    public class Przeliczenia
        {
        /// <summary>
        /// One hidden panel is created lazily and shared by all calls, only to obtain a Graphics
        /// object for measuring text.
        /// </summary>
        static Panel c_panel;
        /// <summary>
        /// The decimal separator is read once, when the class is first used; later changes to the
        /// current culture are not seen.
        /// </summary>
        private static String m_separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator; 

        /// <summary>
        /// Metoda przelicza wlasciwa rabatu na cene brutto.
        /// </summary>
        /// <param name="bruttoCennik">Cena przed rabatem</param>
        /// <param name="rabat">Rabat</param>
        /// <returns>Decimal z zaokraglona wartoscia</returns>
        public static decimal F_wyliczCeneBruttoRabat(decimal bruttoCennik, decimal rabat)
            {
            // The discount is a fraction: 100.00 with 0.15 gives 85.00. Midpoints round away from
            // zero, so 2.345 becomes 2.35.
            return Decimal.Round(bruttoCennik - (bruttoCennik * rabat), 2, MidpointRounding.AwayFromZero);
            }

        /// <summary>
        /// Metoda przelicza wielkosc rabatu na cene netto.
        /// </summary>
        /// <param name="nettoCennik">Cena przed rabatem</param>
        /// <param name="rabat">Wielkosc rabatu</param>
        /// <returns>Decimal zaokraglony do 2ch miejsc po przecinku</returns>
        public static decimal F_wyliczCeneNettoRabat(decimal nettoCennik, decimal rabat)
            {
            return Decimal.Round(nettoCennik - (nettoCennik * rabat), 2, MidpointRounding.AwayFromZero);
            }

        /// <summary>
        /// Metoda oblicza cene netto pozycji posiadajacej stawke Vat
        /// </summary>
        /// <param name="cenaBrutto">Cena brutto bez rabatu</param>
        /// <param name="stawkaVat">Stawka Vat</param>
        /// <returns>Decimal zaokraglony do 2ch miejsc po przecinku</returns>
        public static decimal F_wyliczCeneNetto(decimal cenaBrutto, Decimal? stawkaVat)
            {
            if(stawkaVat == null)
                return cenaBrutto;
            // A null rate means the price carries no VAT, so it is returned unchanged. Rate 0.23
            // on 123.00 gives 123.00 / 1.23 = 100.00.
            return Decimal.Round((Convert.ToDecimal(cenaBrutto)) / (Decimal.One + Convert.ToDecimal(stawkaVat)), 2, MidpointRounding.AwayFromZero);
            }

        /// <summary>
        /// Metoda oblicza wartosc pozycji po rabacie
        /// </summary>
        /// <param name="brutto">Cena brutto bez rabatu</param>
        /// <param name="ilosc">Ilosc ofert na pozycji</param>
        /// <param name="rabat">Łączny rabat na pozycji w formnacie decimal (czyli np 15% = 0.15)</param>
        /// <returns>Decimal zaokraglony do 2ch miejsc po przecinku</returns>
        public static decimal F_wyliczWartoscBruttoZNowymRabatem(decimal brutto, decimal ilosc, decimal rabat)
            {
            // The unit price is rounded before it is multiplied by the quantity: 10.01 with 0.15
            // gives 8.51, and 3 units give 25.53, not 25.52.
            return Decimal.Round(Decimal.Round(brutto - (brutto * rabat), 2, MidpointRounding.AwayFromZero) * ilosc,2,MidpointRounding.AwayFromZero);
            }

        /// <summary>
        /// Metoda oblicza wartosc pozycji bez rabatu
        /// </summary>
        /// <param name="bruttoRabat">Cena brutto z rabatem</param>
        /// <param name="ilosc">Ilosc pozycji w podanej jednostce z rabatem</param>
        /// <returns>Decimal zaokraglony do 2ch miejsc po przecinku</returns>
        public static decimal F_wyliczWartoscBruttoBezRabatu(decimal bruttoRabat, decimal ilosc)
            {
            return Decimal.Round(bruttoRabat * ilosc, 2, MidpointRounding.AwayFromZero);
            }

        /// <summary>
        /// Metoda oblicza cene pozycji przed udzieleniem rabatu
        /// </summary>
        /// <param name="cenaPrzedRabatem">Cena pozycji brutto lub netto przed udzieleniem rabatu</param>
        /// <param name="ilosc">Ilosc w podanej jednostce</param>
        /// <returns>Decimal zaokraglony do 2ch miejsc po przecinku</returns>
        public static decimal F_wyliczWartoscPrzedRabatem(decimal cenaPrzedRabatem, decimal ilosc)
            {
            return Decimal.Round(cenaPrzedRabatem * ilosc, 2, MidpointRounding.AwayFromZero);
            }

        /// <summary>
        /// Metoda oblicza wartosc rabatu
        /// </summary>
        /// <param name="wartoscPoRabacie">Wartosc po udzieleniu rabatu</param>
        /// <param name="wartoscPrzedRabatem">Wartosc przed udzieleniem rabatu.</param>
        /// <returns>Decimal zaokraglony do 2ch miejsc po przecinku</returns>
        public static decimal F_wyliczWartoscRabatu(decimal wartoscPoRabacie, decimal wartoscPrzedRabatem)
            {
            // The result is the after-discount value minus the before value, so a real discount
            // comes out negative: 85.00 - 100.00 = -15.00.
            return Decimal.Round(wartoscPoRabacie - wartoscPrzedRabatem, 2, MidpointRounding.AwayFromZero);
            }

        /// <summary>
        /// Metoda oblicza wartosc pozycji netto
        /// </summary>
        /// <param name="wartoscBruttoRabat">Wartosc brutto z rabatem</param>
        /// <param name="stawkaVat">Stawka Vat</param>
        /// <returns>Decimal zaokraglony do 2ch miejsc po przecinku</returns>
        public static decimal F_wyliczWartoscNetto(decimal wartoscBruttoRabat, Decimal? stawkaVat)
            {
            if (stawkaVat == null)
                return wartoscBruttoRabat;
            // Same formula as the net price: 246.00 at rate 0.23 gives 200.00. A null rate returns
            // the value unchanged.
            return Decimal.Round(Convert.ToDecimal(wartoscBruttoRabat) / (Decimal.One + Convert.ToDecimal(stawkaVat)), 2, MidpointRounding.AwayFromZero);
            }

        /// <summary>
        /// Metoda oblicza wartosc Vat pozcyji
        /// </summary>
        /// <param name="wartoscBruttoRabat">Wartosc brutto z rabatem</param>
        /// <param name="wartoscNettoRabat">Wartosc netto z rabatem</param>
        /// <returns>Decimal zaokraglony do 2ch miejsc po przecinku</returns>
        public static decimal F_wyliczWartoscVat(decimal wartoscBruttoRabat, decimal wartoscNettoRabat)
            {
            // This is the only calculation here that is not rounded; with inputs already at 2
            // places, the difference also has 2 places.
            return wartoscBruttoRabat - wartoscNettoRabat;
            }

        public static decimal F_przeliczZGlownejWaluty(decimal kwota, decimal kurs)
            {
            // The rate is the main currency per foreign unit: 430.00 at 4.30 gives 100.00. A rate
            // of zero throws DivideByZeroException.
            return Decimal.Round(kwota / kurs, 2, MidpointRounding.AwayFromZero);
            }

        public static decimal F_przeliczNaGlownaWalute(decimal kwota, decimal kurs)
            {
            return Decimal.Round(kwota * kurs, 2, MidpointRounding.AwayFromZero);
            }

        /// <summary>
        /// Metoda sprawdza precyzje liczby.
        /// </summary>
        /// <returns>Zwraca ilosc cyfr znaczacych po przecinku. Jeśli sprawdzamy 10 miejsc po przecinku a liczba nadal nie jest zaokraglona
        /// to zwracana jest poprostu 10
        /// <code>
        /// Forest.Przeliczenia.F_zwrocPrecyzjeLiczby(1.25) -> 2 
        /// Forest.Przeliczenia.F_zwrocPrecyzjeLiczby(1.2555555555555555f) -> 10 
        /// Forest.Przeliczenia.F_zwrocPrecyzjeLiczby(1000) -> 0
        /// </code>
        /// </returns>
        public static int F_zwrocPrecyzjeLiczby(decimal liczba)
            {
            // Returns the first number of places at which rounding leaves the value unchanged;
            // only 0 to 9 places are tried.
            for (int i = 0; i < 10; i++)
                {
                if (Math.Round(liczba, i) == liczba)
                    return i;
                }
            // Returns 10 when the value still has significant digits beyond 9 places.
            return 10;//?, jakos musze zaznaczyc że liczba chyba jest zupełnie nie zaokrąglona
            }

        /// <summary>
        /// Sprawdza czy pesel jest poprawny. Pozwala wpisac po prawej ciag cyfr a po lewej myslniki, które pomijane są w obliczeniach
        /// </summary>
        public static bool F_czyPeselPoprawny(String pesel)
            {
            if (String.IsNullOrEmpty(pesel))
                return false;
            // Dashes are skipped anywhere in the string, not only on the left; any other non-digit
            // rejects the whole number.
            string pomPesel = string.Empty;
            foreach (char c in pesel)
                {
                if (Char.IsDigit(c))
                    pomPesel += c;
                else if (c != '-')
                    return false;
                }
            if (pomPesel.Length != 11)
                return false;

            int PESEL0 = int.Parse(pomPesel[0].ToString());
            int PESEL1 = int.Parse(pomPesel[1].ToString());
            int PESEL2 = int.Parse(pomPesel[2].ToString());
            int PESEL3 = int.Parse(pomPesel[3].ToString());
            int PESEL4 = int.Parse(pomPesel[4].ToString());
            int PESEL5 = int.Parse(pomPesel[5].ToString());
            int PESEL6 = int.Parse(pomPesel[6].ToString());
            int PESEL7 = int.Parse(pomPesel[7].ToString());
            int PESEL8 = int.Parse(pomPesel[8].ToString());
            int PESEL9 = int.Parse(pomPesel[9].ToString());
            int PESELKONTR = int.Parse(pomPesel[10].ToString());

            // Weights 1,3,7,9 repeat over the first ten digits, and the check digit is added with
            // weight 1. The number is valid when the total is a multiple of 10.
            if ((PESEL0 + 3 * PESEL1 + 7 * PESEL2 + 9 * PESEL3 + PESEL4 + 3 * PESEL5 + 7 * PESEL6 + 9 * PESEL7 + PESEL8 + 3 * PESEL9 + PESELKONTR) % 10 == 0)
                return true;

            return false;
            }

        /// <summary>
        /// A null argument throws in the loop; dashes are skipped and any other non-digit returns
        /// false.
        /// </summary>
        public static bool F_czyNipPoprawny(String nip)
            {
            string pomNip = string.Empty;
            foreach (char c in nip)
                {
                if (Char.IsDigit(c))
                    pomNip += c;
                else if (c != '-')
                    return false;
                }
            if (pomNip.Length != 10)
                return false;

            int suma_kontrolna = 0;
            int[] wagi = { 6, 5, 7, 2, 3, 4, 5, 6, 7 };

            for (int i = 0; i < 9; i++)
                suma_kontrolna += int.Parse(pomNip[i].ToString()) * wagi[i];

            // A remainder of 10 can never match a single check digit, so such numbers are always
            // rejected.
            suma_kontrolna = suma_kontrolna % 11;

            if (suma_kontrolna != int.Parse(pomNip[9].ToString()))
                return false;

            return true;
            }

        /// <summary>
        /// Metoda sprawdza poprawnosc mojego adresu emial.
        /// </summary>
        /// <param name="email">adres</param>
        /// <returns>true zwracane jest wtedy gdy operacja sie powiodla, lub gdy adres jest pusty</returns>
        public static Boolean F_czyEmailPoprawny(String email)
            {
            if(!String.IsNullOrEmpty(email))
                {
                // There are no anchors, so the match only has to appear somewhere in the string;
                // extra text before or after it still passes.
                Regex r = new Regex(@"([\w-\.]+)@((?:[\w]+\.)+)([a-zA-Z]{2,4})");
                return r.Match(email).Success;
                }
            return true;
            }

        /// <summary>
        /// Metoda sprawdza czy regon jest poprawny. Pozwala na poprawny rowniez gdy string jest pusty lub wartosc jest nullem.
        /// Akceptowany regon 14 lub 9 cyfrowy
        /// </summary>
        /// <param name="regon">Regon</param>
        /// <returns>Zwracana jest wartość boolean true gdy regon spelnia wymagania</returns>
        public static Boolean F_czyRegonPoprawny(String regon)
            {
            Boolean czyPoprawny = false;

            if (String.IsNullOrEmpty(regon))
                return true;

            // Only the character set and the length (9 or 14 digits without dashes) are checked;
            // no check digit is computed.
            if (F_czyCiagCyfr(regon))
                {
                String regonBezMyslnikow = regon.Replace("-", "");
                czyPoprawny = regonBezMyslnikow.Length == 14 || regonBezMyslnikow.Length == 9;
                }
            else
                czyPoprawny = false;

            return czyPoprawny;
            }

        /// <summary>
        /// Sprawdza czy string składa się wyłącznie z cyfr i myślników
        /// </summary>
        public static Boolean F_czyCiagCyfr(String kod)
            {
            // An empty string returns true, and a null string throws.
            foreach (Char c in kod)
                {
                if (!Char.IsDigit(c) && c!='-')
                    return false;
                }
            return true;
            }

        /// <summary>
        /// Metoda sprawdza czy kod jest poprawny. Może być pięciocyfrowy lub 2 cyfry +myslnik + 3 cyfry
        /// </summary>
        /// <param name="kod">kod pocztowy</param>
        /// <returns>true gdy kod pocztowy spelnia założone wymagania</returns>
        public static Boolean F_czyKodPocztowyPoprawny(String kod)
            {
            // A null code throws. Only the form 12345 or 12-345 is accepted; a dash anywhere else
            // fails.
            if (kod.Length != 5 && kod.Length != 6)
                return false;
            if (kod.Length == 5)
                {
                foreach (char c in kod)
                    {
                    if (!Char.IsDigit(c))
                        return false;//cos w kodzie pocztowym z 5 cyfr nie jest liczba
                    }
                }
            if (kod.Length == 6)
                {
                if (!Char.IsDigit(kod[0]))
                    return false;
                if (!Char.IsDigit(kod[1]))
                    return false;
                if (kod[2] != '-')
                    return false;
                if (!Char.IsDigit(kod[3]))
                    return false;
                if (!Char.IsDigit(kod[4]))
                    return false;
                if (!Char.IsDigit(kod[5]))
                    return false;
                }
            return true;
            }

        /// <summary>
        /// Metoda sformatuje i zwroci 2 miejscowa precyzje liczby
        /// </summary>
        /// <param name="kwota">Liczba wejsciowa</param>
        /// <returns>String - liczba z przecinkiem podana z dokladnoscia 2 miejsc po przecinku</returns>
        public static string F_zwrocSformatowanaKwote(decimal kwota)
            {
            return F_zwrocSformatowanaIlosc(kwota, false, false, 2);
            }
        /// <summary>
        /// metoda zwraca przekazaną do niej ilość zaokrągloną do podanej precyzji
        /// </summary>
        /// <param name="ilosc">Ilosc do zaokrąglenia</param>
        /// <param name="poziomKwantyfikacji">Na ile miejsc po przecinku chcemy zaokraglic</param>
        /// <returns>Ilość zaokrągloną do podanej precyzji</returns>
        public static decimal F_zwrocZaokraglonaIlosc(decimal ilosc, int poziomKwantyfikacji)
            {
            // This builds the string "0" or "0" followed by the separator and the given number of
            // zeros. Adding it to the rounded value changes its scale, not its amount, so 2 places
            // on 1.5 gives 1.50.
            String minIlosc;
            if (poziomKwantyfikacji == 0)
                minIlosc = "0";
            else
                {
                minIlosc = "0" + m_separator;
                for (int i = 0; i < poziomKwantyfikacji; i++)
                    minIlosc += "0";
                }

            ilosc = decimal.Round(ilosc, poziomKwantyfikacji, MidpointRounding.AwayFromZero) + Decimal.Parse(minIlosc);

            return ilosc;
            }
        /// <summary>
        /// metoda zwraca przekazaną do niej ilość zaokrągloną (obciętą) do podanej precyzji
        /// </summary>
        /// <param name="ilosc">Ilosc do zaokrąglenia (obcięcia)</param>
        /// <param name="poziomKwantyfikacji">Na ile miejsc po przecinku chcemy zaokraglic (uciąć)</param>
        /// <returns>Ilość zaokrągloną (obciętą) do podanej precyzji</returns>
        public static decimal F_zwrocObcietaIlosc(decimal ilosc, int poziomKwantyfikacji)
            {
            // The digits after the separator are cut off, not rounded: 1.239 at 2 places gives
            // 1.23. If the value has fewer places, nothing is removed.
            string ilStr = ilosc.ToString();

            if (poziomKwantyfikacji == 0)
                return decimal.Truncate(ilosc);

            // A whole number has no separator and nothing to cut.
            int pos = ilStr.IndexOf(m_separator);
            if (pos < 0)
                return ilosc;

            int pom = ilStr.Length - pos - 1 - poziomKwantyfikacji;
            for (int i = 0; i < pom; i++)
                ilStr = ilStr.Substring(0, ilStr.Length - 1);

            return Decimal.Parse(ilStr);
            }
        /// <summary>
        /// zwraca sformatowana do potrzeb ilosc
        /// </summary>
        /// <param name="ilosc">arg</param>
        /// <param name="obcinajNieznaczaceCyfry">jesli true, liczba wyswietlana jest bez cyfr nieznaczacych po przecinku.
        /// Jesli false liczba prezentowana jest zawsze z trzema cyframi po przecinku (np 1.500)</param>
        /// <param name="pokazujPrzecinek">jezeli true, to liczbe calkowita pozostawia sie z przecinkiem na koncu (np 5-)</param>
        public static string F_zwrocSformatowanaIlosc(decimal ilosc, bool obcinajNieznaczaceCyfry, bool pokazujPrzecinek,int iloscCyfrPoPrzecinku)
            {
            // Only the number-related settings of the current culture are copied into a fresh
            // format object, which is then changed per call.
            NumberFormatInfo f = new NumberFormatInfo();
            f.NumberDecimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            f.NumberGroupSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator;
            f.NumberGroupSizes = CultureInfo.CurrentCulture.NumberFormat.NumberGroupSizes;
            f.NumberNegativePattern = CultureInfo.CurrentCulture.NumberFormat.NumberNegativePattern;
            f.NegativeSign = CultureInfo.CurrentCulture.NumberFormat.NegativeSign;

            // The sign is removed here and added back as a plain NegativeSign prefix, so
            // NumberNegativePattern is never used.
            Boolean czyUjemna = false;
            if (ilosc < 0)
                {
                czyUjemna = true;
                ilosc = -ilosc;
                }

            String iloscString = String.Empty;

            if (obcinajNieznaczaceCyfry)
                {
                Decimal pomIlosc = F_obetnijNieznaczaceCyfry(ilosc);
                f.NumberDecimalDigits = F_iloscMiejscPoPrzecinku(pomIlosc);
                iloscString = pomIlosc.ToString("N", f);
                // For a 2-character result starting with 0 (such as "0," with no digit after it),
                // the leading zero is dropped.
                if (iloscString[0] == '0' && pokazujPrzecinek == false && iloscString.Length == 2)
                    iloscString = iloscString.Remove(0, 1);
                if (pokazujPrzecinek && F_iloscMiejscPoPrzecinku(pomIlosc) == 0)
                    iloscString += m_separator;
                if (czyUjemna)
                    iloscString = f.NegativeSign + iloscString;
                }
            else
                {
                // The value -1 means the default of 3 places.
                if (iloscCyfrPoPrzecinku != -1)
                    f.NumberDecimalDigits = iloscCyfrPoPrzecinku;
                else
                    f.NumberDecimalDigits = 3;
                iloscString = ilosc.ToString("N", f);
                if (iloscString[0] == '0' && pokazujPrzecinek == false && iloscString.Length == 2)
                    iloscString = iloscString.Remove(0, 1);
                // The separator is added for whole numbers only when pokazujPrzecinek is set, as
                // in "5,".
                if (pokazujPrzecinek && F_iloscMiejscPoPrzecinku(ilosc) == 0)
                    iloscString += m_separator;
                if (czyUjemna)
                    iloscString = f.NegativeSign + iloscString;
                }

            return iloscString;
            }
        /// <summary>
        /// metoda obcina nieznaczace zera po przecinku
        /// </summary>
        private static Decimal F_obetnijNieznaczaceCyfry(decimal ilosc)
            {
            // ToString uses the current culture, but the check looks for a literal comma, so a
            // culture with a dot separator leaves the value unchanged.
            String iloscString = ilosc.ToString();
            int iloscCyfr = iloscString.Length;
            //najpierw sprawdzam czy ilosc jest liczba calkowita
            if (iloscString.IndexOf(',') == -1)
                return ilosc;

            // Trailing zeros are removed one at a time; "1,500" becomes "1,5". A separator left at
            // the end, as in "2,", still parses.
            for (int i = iloscString.Length - 1; i > 0; i--)
                {
                if (iloscString[i] != '0')
                    break;
                iloscCyfr--;
                }

            iloscString = iloscString.Substring(0, iloscCyfr);
            return Decimal.Parse(iloscString);
            }
        /// <summary>
        /// metoda zlicza ilosc miejsc po przecinku
        /// </summary>
        /// <param name="liczba">liczba</param>
        /// <returns>ilosc miejsc po przecinku</returns>
        private static int F_iloscMiejscPoPrzecinku(decimal liczba)
            {
            String liczbaString = liczba.ToString();
            // This counts all characters after the separator, including trailing zeros: 1.500
            // gives 3.
            int iloscCyfr = liczbaString.IndexOf(m_separator);
            if (iloscCyfr == -1)
                return 0;
            return (liczbaString.Length - iloscCyfr - 1);
            }

        /// <summary>
        /// Metoda wylicza wielkość fonta dla control'i
        /// </summary>
        /// <param name="napis">napis na control-ce</param>
        /// <param name="font">font control-ki</param>
        /// <param name="rozmiarKontrolki">rozmiar kontrolki na ktorej wyswietlany jest text</param>
        /// <param name="minimalnyRozmiar">minimalny fotn</param>
        /// <param name="maksymalnyRozmiar">maksymalny font</param>
        /// <param name="pomniejszenie">o ile ma zostac pomniejszony font</param>
        public static Font F_zwrocWyskalowanyFont(String napis, Font font, Size rozmiarKontrolki, float minimalnyRozmiar, float maksymalnyRozmiar, float pomniejszenie)
            {
            // The Graphics object is created on every call and is never disposed.
            if (c_panel == null)
                c_panel = new Panel();
            System.Drawing.Graphics g = c_panel.CreateGraphics();
            //najpierw przeskalowuje font do podanego rozmiaru 
            if (maksymalnyRozmiar == minimalnyRozmiar)
                {
                font = new Font(font.FontFamily, minimalnyRozmiar, font.Style);
                }

            //potem określa przestrzeń jaką zajmie control i wyliczam wskaźnik na jaki będę mnożyć font
            SizeF s = g.MeasureString(napis, font);

            if(maksymalnyRozmiar <= minimalnyRozmiar)
                return font;

            // The smaller of the height and width ratios is used, so the text fits both ways. A
            // 100x20 control with text measuring 50x10 gives a ratio of 2, so a 10pt font becomes
            // 20pt.
            float wskaznik1 = rozmiarKontrolki.Height / s.Height;
            float wskaznik2 = rozmiarKontrolki.Width / s.Width;
            float wskaznik = wskaznik1 < wskaznik2 ? wskaznik1 : wskaznik2;

            float pom = font.Size * wskaznik;
            if(pom < minimalnyRozmiar)
                {
                pom = minimalnyRozmiar;
                }
            else if( pom > maksymalnyRozmiar)
                {
                pom = maksymalnyRozmiar;
                }

            // The reduction is subtracted after clamping, so the final size can fall below the
            // minimum. A size of zero or less makes the Font constructor throw.
            pom -= pomniejszenie;

            font = new Font(font.FontFamily, pom, font.Style);

            s = g.MeasureString(napis, font);
            
            return font;
            }
        }
    }
