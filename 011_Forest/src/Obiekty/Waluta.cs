/*
 * Holds one currency: a symbol, a name, an exchange rate and its date. The Symbol, Nazwa and Kurs
 * setters validate their input, but the parameterised constructor and both copy-loading methods
 * write fields directly and bypass those checks. Equality compares name and symbol, and ordering
 * compares symbols only. Two copy pairs exist: ZwrocKopie with F_WczytajZKopii carries the rate
 * date, while UtworzKopie with WczytajKopie leaves it out.
 */
using System;
using System.Xml.Serialization;

using Forest.Urzadzenia.ObiektyUstawien;
using Forest.Obiekty;

namespace Forest.Obiekty
{
    [Serializable]
    public class Waluta : ITypizowany, IComparable, IMemento
    {
        private string m_symbol;
        private string m_nazwa;
        private decimal m_kurs;
        private DateTime m_dataKursu;
        /// <summary>
        /// This ReadOnly(true) is the attribute instance that SymbolTylkoDoOdczytu switches through
        /// the type descriptor.
        /// </summary>
        [System.ComponentModel.DefaultValue("<Podaj symbol>"), System.ComponentModel.ReadOnly(true)]
        public string Symbol
        {
            get { return m_symbol; }
            set
            {
                // Only 1 to 3 characters pass: "PLN" is stored, while "" or "EURO" throw
                // ApplicationException. A null value fails on Length before the check.
                if (value.Length > 0 && value.Length < 4)
                {
                    m_symbol = value;
                }
                else
                {
                    throw new ApplicationException();
                }
            }
        }

        [System.ComponentModel.DefaultValue("<Podaj symbol>")]
        public string Nazwa
        {
            get { return m_nazwa; }
            set
            {
                // Any non-empty name is accepted, with no upper limit on length.
                if (value.Length > 0)
                {
                    m_nazwa = value;
                }
                else
                {
                    throw new ApplicationException();
                }
            }
        }
        public void SymbolTylkoDoOdczytu(bool tak)
        {
            // Rewrites the private isReadOnly field of the ReadOnlyAttribute held by the type
            // descriptor. The change affects every Waluta shown afterwards, not only this
            // instance.
            System.ComponentModel.ReadOnlyAttribute symbolReadonly = (System.ComponentModel.ReadOnlyAttribute)System.ComponentModel.TypeDescriptor.GetProperties(GetType())["Symbol"].Attributes[typeof(System.ComponentModel.ReadOnlyAttribute)];
            System.Reflection.FieldInfo poleIsReadOnly = symbolReadonly.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.IsReadOnly, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            poleIsReadOnly.SetValue(symbolReadonly, tak);    
        }

        public Waluta()
        { }

        public decimal Kurs
        {
            get { return m_kurs; }
            set
            {
                // Zero and negative rates are rejected, e.g. 0 or -1.5 throw ArgumentException, so
                // only a positive rate is ever set through this property.
                if (value <= 0)
                {
                    throw new ArgumentException("Kurs musi być większy od 0.");
                }

                m_kurs = value;
            }
        }

        public DateTime DataKursu
        {
            get { return m_dataKursu; }
            set { m_dataKursu = value; }
        }

        /// <summary>
        /// Fields are written directly, so no setter check runs. The default kurs of 0, which the
        /// Kurs setter would reject, is stored as is.
        /// </summary>
        public Waluta(string symbol, string nazwa = null, decimal kurs = 0)
        {
            m_kurs = kurs;
            m_nazwa = nazwa;
            m_symbol = symbol;
        }

        public override string ToString()
        {
            return this.m_symbol;
        }

        public static bool operator ==(Waluta a, Waluta b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }
            else
            {
                // The symbol is compared without regard to case, so "pln" matches "PLN", while the
                // name must match exactly. Rate and rate date play no part in equality.
                return (a.Nazwa == b.Nazwa) && (a.Symbol.ToLower() == b.Symbol.ToLower());
            }
        }

        public static bool operator !=(Waluta a, Waluta b)
        {
            return !(a == b);
        }

        #region IComparable Members

        public int CompareTo(object obj)
        {
            // A non-Waluta argument throws InvalidCastException. The operands are reversed, so the
            // order is descending: for this "EUR" and other "USD", "USD".CompareTo("EUR") is
            // positive and EUR sorts after USD.
            Waluta other = (Waluta)obj;
            return other.Symbol.CompareTo(this.Symbol);
        }
        #endregion


        #region Nieobsługiwane w konstruktorze
        [System.ComponentModel.Browsable(false)]
        public string NazwaTypu
        {
            get { return "waluta"; }
        }
        #endregion

        #region Metody
        /// <summary>
        /// The rate is copied directly; the symbol and name go through the validating setters, so a
        /// null or badly sized symbol or name throws.
        /// </summary>
        public Waluta ZwrocKopie()
        {

            Waluta nowaWaluta = new Waluta();
            nowaWaluta.DataKursu = this.m_dataKursu;
            // Writing the field copies a rate of 0 left by the constructor without tripping the
            // Kurs check.
            nowaWaluta.m_kurs = this.m_kurs;
            nowaWaluta.Nazwa = this.m_nazwa;
            nowaWaluta.Symbol = this.m_symbol;

            return nowaWaluta;
        }

        public void F_WczytajZKopii(Waluta waluta)
        {
            // All four values, including the rate date, go straight into fields, so nothing is
            // validated here.
            this.m_dataKursu = waluta.DataKursu;
            this.m_kurs = waluta.m_kurs;
            this.m_nazwa = waluta.Nazwa;
            this.m_symbol = waluta.Symbol;
        }

        #region CICM

        /// <summary>
        /// The rate date is not copied here, unlike in ZwrocKopie. The rate is copied directly; the
        /// name and symbol setters run, so their checks apply.
        /// </summary>
        public object UtworzKopie()
        {
            var waluta = new Waluta();
            waluta.Symbol = this.m_symbol;
            waluta.Nazwa = this.m_nazwa;
            waluta.m_kurs = this.m_kurs;

            return waluta;
        }

        public void WczytajKopie(object kopia)
        {
            var waluta = (Waluta)kopia;

            // The rate date is left unchanged, matching UtworzKopie, which does not copy it
            // either.
            this.m_nazwa = waluta.m_nazwa;
            this.m_symbol = waluta.m_symbol;
            this.m_kurs = waluta.m_kurs;
        }
        #endregion
        #endregion
    }
}
