/*
 * Numbering settings for one document type: type code, warehouse flag, display name, current
 * number, previous number and an up-to-three-letter extension. NumeracjaDokumentuConverter lets a
 * property grid expand the object and fixes the order of its properties. The NumerBiezacy and
 * Rozszerzenie setters validate input and throw on bad values. UtworzKopie and WczytajKopie
 * snapshot the settings and restore them.
 */
using System;
using System.ComponentModel;
using Forest.Urzadzenia.ObiektyUstawien;
using Forest.Urzadzenia;

namespace Forest.Obiekty
{
    //wlasny Converter
    public class NumeracjaDokumentuConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// Always true, so a property grid shows an expand button for this object.
        /// </summary>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            PropertyDescriptorCollection collection = TypeDescriptor.GetProperties(typeof(NumeracjaDokumentu), attributes);
            // Sort puts the named descriptors first, in this order, and the remaining ones after
            // them alphabetically. The TypeDescriptor query above is for the NumeracjaDokumentu
            // type, not for the instance passed in.
            return collection.Sort(new String[] {
                "TypDokumentu",
                "NazwaTypuDokumentu",
                "Rozszerzenie",
                "NumerBiezacy",
                "Magazynowy",                              
            });
        }
    }

    [TypeConverter(typeof(NumeracjaDokumentuConverter))]
    public class NumeracjaDokumentu : IMemento
    {
        /// <summary>
        /// Document kinds as numbering keeps them: sales kinds under their TypDokumentuEnum codes,
        /// warehouse kinds (Magazynowy) under their DokumentMagazynowyEnum codes.
        /// </summary>
        public enum TypEnum
        {
            FV = Dokument.TypDokumentuEnum.Faktura,
            KF = Dokument.TypDokumentuEnum.Korekta,
            PZ = DokumentMagazynowyEnum.PZ,
            PZa = DokumentMagazynowyEnum.PZa,
            PW = DokumentMagazynowyEnum.PW,
            RW = DokumentMagazynowyEnum.RW
        }

        private int m_typDokumentu;
        private Boolean m_magazynowy;
        private String m_nazwaTypuDokumentu;
        /// <summary>
        /// Null means no current number is set; this is also the only value accepted for type code
        /// 1 outside warehouse documents.
        /// </summary>
        private Int32? m_numerBiezacy;
        private bool m_lamanePrzezMiesiac;
        private bool m_lamanePrzezMagazyn;
        private String m_rozszerzenie;



        /// <summary>
        /// Hidden from the grid; in the code shown it is only read and written by the copy and
        /// restore methods.
        /// </summary>
        private Int32? m_staryNumer;
        [Browsable(false)]
        public Int32? StaryNumer
        {
            get
            {
                return m_staryNumer;
            }

            set
            {
                m_staryNumer = value;
            }
        }


        [Browsable(true)]
        [DefaultValue(null)]
        [DisplayName("Numer bieżący:")]
        public Int32? NumerBiezacy {
            get { return m_numerBiezacy; }
            set
            {
                //kontrola
                if (m_typDokumentu == 1 && !m_magazynowy && value.HasValue)
                    throw new Exception("Nie można ustawić numeru początkowego dla paragonów. Numer jest nadawany przez System handlowy. System szybkiej sprzedaży jedynie wymusza rozszerzenie numeru.");
                
                m_numerBiezacy = value;
            }
        }

        [Browsable(true)]
        [DefaultValue(null)]
        [DisplayName("Rozszerzenie numeru:")]
        public String Rozszerzenie
        {
            get { return m_rozszerzenie; }
            set
            {
                //kontrola
                if (String.IsNullOrEmpty(value) || value.Length>3)
                    throw new ArgumentException("Rozszerzenie nie może być puste i musi się składać z maksymalnie 3 znaków.");
                m_rozszerzenie = value.ToUpper();
            }
        }

        [Browsable(false)]
        public bool Magazynowy {
            get { return m_magazynowy; }
            set { m_magazynowy = value; }
        }

        /// <summary>
        /// Read-only in the grid; its value comes only from code through the setter.
        /// </summary>
        [TypeConverter(typeof(Forest.Urzadzenia.ObiektyUstawien.BoolConverter))]
        [Browsable(true)]
        [DefaultValue(null)]
        [ReadOnly(true)]
        [DisplayName("Łamany przez symbol magazynu:")]
        public bool LamanePrzezMagazyn
        {
            get { return m_lamanePrzezMagazyn; }
            set { m_lamanePrzezMagazyn = value; }
        }

        [TypeConverter(typeof(Forest.Urzadzenia.ObiektyUstawien.BoolConverter))]
        [Browsable(true)]
        [DefaultValue(null)]
        [ReadOnly(true)]
        [DisplayName("Łamany przez miesiąc:")]
        public bool LamanePrzezMiesiac
        {
            get { return m_lamanePrzezMiesiac; }
            set { m_lamanePrzezMiesiac = value; }
        }

        [Browsable(true)]
        [DefaultValue(null)]
        [DisplayName("Typ dokumentu:")]
        public String NazwaTypuDokumentu
        {
            get { return m_nazwaTypuDokumentu; }
            set { m_nazwaTypuDokumentu = value; }
        }

        [Browsable(false)]
        public int TypDokumentu {
            get { return m_typDokumentu; }
            set { m_typDokumentu = value; }
        }

        /// <summary>
        /// Initializer order matters: TypDokumentu and Magazynowy are set before NumerBiezacy so
        /// its check sees the copied type. The extension field is copied directly, so a null
        /// extension is copied as null. The two Lamane flags are not copied.
        /// </summary>
        public object UtworzKopie()
        {
            return new NumeracjaDokumentu()
            {
                TypDokumentu= m_typDokumentu ,
                Magazynowy =m_magazynowy ,
                NazwaTypuDokumentu= m_nazwaTypuDokumentu ,
                NumerBiezacy= m_numerBiezacy ,                
                StaryNumer= m_staryNumer ,
                m_rozszerzenie= m_rozszerzenie 
            };
        }

        public void WczytajKopie(object kopia)
        {
            // Any other type throws InvalidCastException. Fields are written directly, so no
            // setter check runs and none can throw. The two Lamane flags keep their current
            // values.
            NumeracjaDokumentu n = (NumeracjaDokumentu)kopia;

            this.m_typDokumentu = n.m_typDokumentu;
            this.m_magazynowy = n.m_magazynowy;
            this.m_nazwaTypuDokumentu = n.m_nazwaTypuDokumentu;
            this.m_numerBiezacy = n.m_numerBiezacy;
            this.m_staryNumer = n.m_staryNumer;
            this.m_rozszerzenie = n.m_rozszerzenie;
        }
    }
}
