/*
 * Static helpers for WinForms key events: one detects unmodified digit keys, and the others
 * convert a key event into a digit or letter character.
 */
using System;
using System.Windows.Forms;

namespace Forest.Ustawienia
{
    public class Klawiatura
    {
        public static bool F_czyCyfra(KeyEventArgs e)
        {
            if ((e.Alt) || (e.Control))
                return false;

            if (e.Shift)
                return false;

            // 48–57 are the top-row D0–D9 keys, and 96–105 are NumPad0–NumPad9.
            if (((e.KeyValue >= 48) && (e.KeyValue <= 57)) || ((e.KeyValue >= 96) && (e.KeyValue <= 105)))
                return true;

            return false;
        }

        public static char F_zwrocCyfre(KeyEventArgs e)
        {
            Keys key = e.KeyCode;
            if (e.KeyValue >= 96 && e.KeyValue <= 105)
                return key.ToString()[6];
            else
                return (char)e.KeyValue;
        }

        public static char F_zwrocLitere(KeyEventArgs e)
        {
            string tmp = e.KeyData.ToString();
            // Letter case follows Caps Lock only; Shift is ignored.
            if (!Console.CapsLock)
                tmp = tmp.ToLower();

            return tmp[0];    
        }


    }
}
