using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

using Forest.Obiekty;

namespace Obiekty
    {
    class Funkcje
        {
        /// <summary>
        /// Returns a Bitmap decoded from a byte array; null for a null argument, for any other
        /// type, or when the bytes cannot be decoded as an image.
        /// </summary>
        public static Bitmap F_konwertujNaObraz(object obiekt)
            {
            if (obiekt == null)
                return null;

            Bitmap obraz;
            byte[] buffer;

            // The type is matched by its full name, so only a plain byte[] is accepted.
            if (obiekt.GetType().ToString().Equals("System.Byte[]"))
                {
                try
                    {
                    buffer = (byte[])obiekt;
                    // The stream wraps the same array, so this Write overwrites the buffer with
                    // its own bytes and leaves the position at the end.
                    MemoryStream memoryStream = new MemoryStream(buffer, true);
                    memoryStream.Write(buffer, 0, buffer.Length);
                    using (Bitmap wczytany = new Bitmap(memoryStream))
                        obraz = new Bitmap(wczytany);
                    memoryStream.Close();
                    // The stream is closed only after the image has been copied into a Bitmap
                    // that does not depend on it.
                    return obraz;
                    }
                catch (Exception exception)
                    {
                    return null;
                    }
                }

            return null;
            }

        /// <summary>
        /// Metoda konwertuje object na string za pomoca metody obiekt.ToString(),
        /// a gdy obiekt jest nullem to metoda zwraca string.Empty
        /// </summary>
        /// <param name="o">Object</param>
        /// <returns>string</returns>
        public static String GetString(Object o)
            {
            return (o == null ? String.Empty : o.ToString());
            }
        }
}
