using System;

namespace Forest.Fiskalizacja.Wspolne.StawkiVAT
{
    /// <summary>
    /// The letter under which the fiscal printer keeps a VAT rate.
    /// </summary>
    public enum SymbolStawkiVAT
    {
        A, B, C, D, E, F, G
    }

    /// <summary>
    /// The VAT rate of a fiscal line.
    /// </summary>
    [Serializable]
    public abstract class AbstrakcyjnaStawkaVAT
    {
    }

    /// <summary>
    /// A rate as the till keeps it, a fraction (0.23 for 23%).
    /// </summary>
    [Serializable]
    public class ProcentowaStawkaVAT : AbstrakcyjnaStawkaVAT
    {
        public ProcentowaStawkaVAT(decimal procent)
        {
            Procent = procent;
        }

        public decimal Procent { get; private set; }

        public override string ToString()
        {
            return Procent.ToString("0.##%");
        }
    }

    /// <summary>
    /// Exempt from VAT.
    /// </summary>
    [Serializable]
    public class ZwolnionaStawkaVAT : AbstrakcyjnaStawkaVAT
    {
        public override string ToString()
        {
            return "zw";
        }
    }

    /// <summary>
    /// A recycling fee not subject to VAT: whether it goes to the printer at all, and whether it
    /// is printed right after its goods.
    /// </summary>
    [Serializable]
    public class StawkaOplatyRecyklingowej : AbstrakcyjnaStawkaVAT
    {
        public StawkaOplatyRecyklingowej(bool fiskalizuj, bool poTowarze)
        {
            Fiskalizuj = fiskalizuj;
            PoTowarze = poTowarze;
        }

        public bool Fiskalizuj { get; private set; }
        public bool PoTowarze { get; private set; }
    }
}
