using System.Windows.Forms;

namespace Synchronizator.Kontroler.Kontrolki
{
    /// <summary>
    /// Panel, któremu okno główne przekazuje naciśnięte klawisze; true, gdy panel je obsłużył.
    /// </summary>
    public interface IKlawisz
    {
        bool F_NacisnietoKlawisze(Keys klawisz, bool ctrl);
    }
}
