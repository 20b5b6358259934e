/*
 * A product group with an id, a name, a priority and an optional picture. Only the id, name and
 * priority are serialized, and only they decide equality. Pictures are compared separately by two
 * static helpers: one compares encoded bitmaps, the other compares raw byte arrays. Groups sort by
 * name. Two shared special groups with negative ids are created the first time they are read.
 */
using System;
using MiviNor;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Forest.Obiekty
{
    [Serializable]
    public class GrupaTowaru : ITypizowany, IIdentyfikowalny, IComparable
    {
        int m_id = 0;
        /// <summary>
        /// The bitmap, its format and the raw picture object are NonSerialized, so after
        /// deserialization they are null and only id, priority and name remain.
        /// </summary>
        [NonSerialized]
        Bitmap m_zdjecie;
        [NonSerialized]
        ImageFormat m_format = null;
        [NonSerialized]
        object m_zdjecieObj = null;
        int m_priorytet = 0;
        string m_nazwa = null;

        static GrupaTowaru m_dowolna = null;
        static GrupaTowaru m_brak = null;

        public int Id { get { return m_id; } set { m_id = value; } }
        public int Priorytet { get { return m_priorytet; } set { m_priorytet = value; } }
        public string Nazwa { get { return m_nazwa; } set { m_nazwa = value; } }
        public Bitmap Zdjecie { get { return m_zdjecie; } set { m_zdjecie = value; } }
        public ImageFormat Format { get { return m_format; } set { m_format = value; } }
        public object ZdjecieObj { get { return m_zdjecieObj; } set { m_zdjecieObj = value; } }

        /// <summary>
        /// Groups are equal when Nazwa, Id and Priorytet all match, whatever their pictures are.
        /// The reference check lets two nulls compare equal. The object casts stop the null tests
        /// from calling this operator again.
        /// </summary>
        public static bool operator ==(GrupaTowaru a, GrupaTowaru b)
        {
            if (object.ReferenceEquals(a, b)) return true;
            else if ((object)(a) == null || (object)(b) == null) return false;
            else return (a.Nazwa == b.Nazwa && a.Id == b.Id && a.Priorytet == b.Priorytet);
        }

        public static bool operator !=(GrupaTowaru a, GrupaTowaru b)
        {
            return !(a == b);
        }

        /// <summary>
        /// If both pictures are null the result is true; if only one is null it is false. Otherwise
        /// each bitmap is re-encoded with its own group's Format and the bytes are compared. So the
        /// same pixels saved in different formats compare as different.
        /// </summary>
        public static bool F_porownajZdjecia(GrupaTowaru grTw1, GrupaTowaru grTw2)
        {
            if (grTw1.Zdjecie == null && grTw2.Zdjecie == null)
                return true;
            else if ((grTw1.Zdjecie != null && grTw2.Zdjecie == null) || (grTw2.Zdjecie != null && grTw1.Zdjecie == null))
                return false;

            Bitmap bmp1, bmp2;
            byte[] zdjecie1, zdjecie2;
            MemoryStream strm1;

            bmp1 = grTw1.Zdjecie; bmp2 = grTw2.Zdjecie;
            strm1 = new MemoryStream();
            // Format is passed straight to Save, so it has to be set whenever Zdjecie is set.
            bmp1.Save(strm1, grTw1.Format);
            zdjecie1 = strm1.ToArray();

            MemoryStream strm2 = new MemoryStream();

            bmp2.Save(strm2, grTw2.Format);
            zdjecie2 = strm2.ToArray();

            strm1.Dispose();
            strm2.Dispose();

            // Arrays of different lengths cannot match, so the loop runs only when the lengths are
            // equal. It returns false at the first differing byte.
            if (zdjecie1.Length != zdjecie2.Length)
                return false;
            else
            {
                for (int i = 0; i < zdjecie1.Length; i++)
                {
                    if (zdjecie1[i] != zdjecie2[i])
                    {
                        strm2.Close();
                        strm1.Close();
                        return false;
                    }
                }
            }

            strm2.Close();
            strm1.Close();

            return true;

        }
        /// <summary>
        /// Uses the same null rules as F_porownajZdjecia, but ZdjecieObj must hold a byte[]. Any
        /// other type raises InvalidCastException, which the catch rethrows to the caller.
        /// </summary>
        public static bool F_porownajZdjeciaObj(GrupaTowaru grt1, GrupaTowaru grt2)
        {
            if (grt1.ZdjecieObj == null && grt2.ZdjecieObj == null)
                return true;
            else if ((grt1.ZdjecieObj != null && grt2.ZdjecieObj == null) || (grt2.ZdjecieObj != null && grt1.ZdjecieObj == null))
                return false;

            try
            {
                byte[] zdjecie1 = (byte[])grt1.ZdjecieObj;
                byte[] zdjecie2 = (byte[])grt2.ZdjecieObj;

                if (zdjecie1.Length != zdjecie2.Length)
                    return false;
                else
                {
                    for (int i = 0; i < zdjecie1.Length; i++)
                    {
                        if (zdjecie1[i] != zdjecie2[i])
                            return false;
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return true;

        }

        public GrupaTowaru()
        {
        }

        public GrupaTowaru(int id, string nazwa)
        {
            m_id = id;
            m_nazwa = nazwa;
        }

        public override string ToString()
        {
            return m_nazwa;
        }

        /// <summary>
        /// Builds one shared group with id -1 and name "(dowolna)" on first access. Later calls
        /// return the same instance, so it can be recognised by reference.
        /// </summary>
        public static GrupaTowaru Dowolna
        {
            get
            {
                if (m_dowolna == null)
                    m_dowolna = new GrupaTowaru(-1, "(dowolna)");
                return m_dowolna;
            }
        }

        /// <summary>
        /// Works like Dowolna, but the shared group has id -2 and name "(brak grupy)".
        /// </summary>
        public static GrupaTowaru Brak
        {
            get
            {
                if (m_brak == null)
                    m_brak = new GrupaTowaru(-2, "(brak grupy)");
                return m_brak;
            }
        }

        #region IComparable Members

        /// <summary>
        /// Orders groups by name using string.CompareTo. A null argument returns 1, so null sorts
        /// first. A non-GrupaTowaru argument raises InvalidCastException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
                return 1;

            GrupaTowaru grupa = (GrupaTowaru)obj;
            return m_nazwa.CompareTo(grupa.m_nazwa);
        }

        #endregion

        #region ITypizowany Members

        /// <summary>
        /// A fixed type name, the same for every group.
        /// </summary>
        public string NazwaTypu
        {
            get { return "grupatowaru"; }
        }

        #endregion

        #region IIdentyfikowalny Members

        public int F_zwrocId()
        {
            return Id;
        }

        #endregion
    }
}
