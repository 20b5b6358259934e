using System.Windows.Forms;

namespace Forest.Kontrolki.Final.Inne
{
    /// <summary>
    /// Ukryte okno gry stanowiska w najprostszej postaci (nic w kodzie nie mówi, jaka to gra):
    /// okno z przyciskiem zamknięcia. GraOdpalona jest ustawione, dopóki okno jest otwarte.
    /// </summary>
    public class Game : ProstyDialog
    {
        private static bool s_graOdpalona;

        public Game()
        {
            F_dodajPrzycisk("Zamknij", F_zamknijDialog);
        }

        public static bool GraOdpalona { get { return s_graOdpalona; } }

        public override void F_resetuj()
        {
            s_graOdpalona = true;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            s_graOdpalona = false;
            base.OnFormClosed(e);
        }
    }
}
