/*
 * Holds decimal balance figures for one payment form, each kept in two variants: a plain field and
 * a Gl-suffixed twin that sits beside a WalutaGlowna reference. No property computes anything.
 * Each one only reads or writes its own backing field, so the code that fills the object must keep
 * the figures consistent with one another. Deriving from FormaPlatnosci lets a balance object be
 * passed wherever a payment form is expected.
 */
using System;
using System.Windows.Forms;

namespace Forest.Obiekty
{
    /// <summary>
    /// Serializers that honour this attribute write the private fields below, so renaming or
    /// retyping a field changes the serialized form.
    /// </summary>
    [Serializable]
    public class FormaPlatnosciBilans : FormaPlatnosci
    {
        /// <summary>
        /// These are the plain-variant figures. Each starts at zero, the decimal default, and
        /// changes only through its matching property.
        /// </summary>
        private decimal m_zamkniecie;
        private decimal m_otwarcie;
        private decimal m_pobrania;
        private decimal m_faktury;
        private decimal m_paragony;
        private decimal m_zwroty;
        private decimal m_roznica;
        /// <summary>
        /// These are the Gl-suffixed twins of the figures above. Each is independent and is not
        /// derived from its plain counterpart here.
        /// </summary>
        private decimal m_zamkniecieGl;
        private decimal m_otwarcieGl;
        private decimal m_pobraniaGl;
        private decimal m_fakturyGl;
        private decimal m_paragonyGl;
        private decimal m_zwrotyGl;
        private decimal m_roznicaGl;
        private decimal m_fsdGl; //w formie płatności Faktura sprzedaży detalicznej
        private decimal m_fsd;   //jw.
        /// <summary>
        /// This stays null until WalutaGlowna is assigned, and none of the Glowna properties reads
        /// it.
        /// </summary>
        private Forest.Obiekty.Waluta m_WalutaGlowna;

        public decimal Zamkniecie
        {
            set
            {
                m_zamkniecie = value;
            }
            get
            {
                return m_zamkniecie;
            }
        }


        public decimal Otwarcie
        {
            set
            {
                m_otwarcie = value;
            }
            get
            {
                return m_otwarcie;
            }
        }

        public decimal Pobrania
        {
            set
            {
                m_pobrania = value;
            }
            get
            {
                return m_pobrania;
            }
        }

        public decimal Faktury
        {
            set
            {
                m_faktury = value;
            }
            get
            {
                return m_faktury;
            }
        }

        public decimal Paragony
        {
            set
            {
                m_paragony = value;
            }
            get
            {
                return m_paragony;
            }
        }

        public decimal Zwroty
        {
            set
            {
                m_zwroty = value;
            }
            get
            {
                return m_zwroty;
            }
        }

        /// <summary>
        /// Roznica is stored as given, not calculated from the other totals, so it does not follow
        /// later changes to them.
        /// </summary>
        public decimal Roznica
        {
            set
            {
                m_roznica = value;
            }
            get
            {
                return m_roznica;
            }
        }

        /// <summary>
        /// Every Glowna setter accepts any decimal, negatives included, with no sign or range
        /// check.
        /// </summary>
        public decimal ZamkniecieGlowna
        {
            set
            {
                m_zamkniecieGl = value;
            }
            get
            {
                return m_zamkniecieGl;
            }
        }


        public decimal OtwarcieGlowna
        {
            set
            {
                m_otwarcieGl = value;
            }
            get
            {
                return m_otwarcieGl;
            }
        }

        public decimal PobraniaGlowna
        {
            set
            {
                m_pobraniaGl = value;
            }
            get
            {
                return m_pobraniaGl;
            }
        }

        public decimal FakturyGlowna
        {
            set
            {
                m_fakturyGl = value;
            }
            get
            {
                return m_fakturyGl;
            }
        }

        public decimal ParagonyGlowna
        {
            set
            {
                m_paragonyGl = value;
            }
            get
            {
                return m_paragonyGl;
            }
        }

        public decimal FakturyDetaliczne
        {
            get
            {
                return m_fsd;
            }
            set
            {
                m_fsd = value;
            }
        }

        public decimal FakturyDetaliczneGlowna
        {
            get
            {
                return m_fsdGl;
            }
            set
            {
                m_fsdGl = value;
            }
        }
        public decimal ZwrotyGlowna
        {
            set
            {
                m_zwrotyGl = value;
            }
            get
            {
                return m_zwrotyGl;
            }
        }

        public decimal RoznicaGlowna
        {
            set
            {
                m_roznicaGl = value;
            }
            get
            {
                return m_roznicaGl;
            }
        }

        /// <summary>
        /// Assigning the currency does not rescale or touch any of the Glowna figures.
        /// </summary>
        public Waluta WalutaGlowna
        {
            set
            {
                m_WalutaGlowna = value;
            }
            get
            {
                return m_WalutaGlowna;
            }
        }

    }
}
