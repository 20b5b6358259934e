using System.Windows.Forms;

namespace Synchronizator.Kontroler.Presentation
{
    /// <summary>
    /// Siatki ustawień menedżera: właściwość zablokowana przez licencję (tylko do odczytu, zob.
    /// AbstrakcyjnyManagerLicencji.UstawBlokadeLicencji) jest opisana w tytule panelu.
    /// </summary>
    public static class PropertyGridSettings
    {
        private const string KomunikatBlokady = " (funkcja niedostępna w posiadanej licencji)";

        public static void ObsluzBlokadeFunkcjonalnosci(string connectionString, Control tytul, SelectedGridItemChangedEventArgs e)
        {
            string tekst = tytul.Text.Replace(KomunikatBlokady, string.Empty);
            if (e.NewSelection != null && e.NewSelection.PropertyDescriptor != null && e.NewSelection.PropertyDescriptor.IsReadOnly)
                tekst += KomunikatBlokady;
            tytul.Text = tekst;
        }
    }
}
