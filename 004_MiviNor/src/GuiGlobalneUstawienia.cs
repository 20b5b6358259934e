using System.Drawing;

namespace Common.Global
{
    /// <summary>
    /// Wspólne ustawienia wyglądu kontrolek MiviNor: krój czcionki podstawiany w miejsce kroju
    /// z projektanta (gdy kontrolka nie ma NadpiszCzcionke), kolor tła paneli i czcionka skrótów.
    /// </summary>
    public class GuiGlobalneUstawienia
    {
        private static readonly GuiGlobalneUstawienia m_instance = new GuiGlobalneUstawienia();

        public static GuiGlobalneUstawienia Instance
        {
            get { return m_instance; }
        }

        private string m_czcionkaTyp = "Tahoma";
        public string CzcionkaTyp
        {
            get { return m_czcionkaTyp; }
        }

        private Color m_kolorInterfejsu = Color.FromArgb(0, 0x6A, 0xB2);
        public Color KolorInterfejsu
        {
            get { return m_kolorInterfejsu; }
        }

        private Font m_czcionkaSkrot = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 238);
        public Font CzcionkaSkrot
        {
            get { return m_czcionkaSkrot; }
        }
    }
}
