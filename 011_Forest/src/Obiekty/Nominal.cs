/*
 * Plain data holder pairing a payment form with a multiplier and an amount; nothing here computes
 * one value from the others.
 */
namespace Forest.Obiekty
{
  public class Nominal
  {
    public Nominal() { }

    private FormaPlatnosci m_forma;
    public FormaPlatnosci FormaPlatnosci
    {
      get { return m_forma; }
      set { m_forma = value; }
    }

    private decimal m_mnoznik;
    public decimal Mnoznik
    {
      get { return m_mnoznik; }
      set { m_mnoznik = value; }
    }

    private decimal m_kwota;
    public decimal Kwota
    {
      get { return m_kwota; }
      set { m_kwota = value; }
    }
  }
}
