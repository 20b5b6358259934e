namespace Forest.SOS.BusinessLogic
{
    /// <summary>
    /// Raporty w menedżerze sklepów (tworzony przez KontekstKontrolera).
    /// </summary>
    public class RaportyMenadzerKontroler
    {
    }

    /// <summary>
    /// Kontrahenci w menedżerze sklepów (tworzony przez KontekstKontrolera).
    /// </summary>
    public class KontrahenciManagerKontoler
    {
    }
}
