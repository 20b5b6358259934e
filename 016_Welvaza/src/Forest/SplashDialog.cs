using System;
using System.Drawing;
using System.Windows.Forms;

namespace Forest
{
    /// <summary>
    /// Ekran startowy z paskiem postępu uruchamiania. Shift przytrzymany przy pokazaniu ekranu (WcisnieteSpecjalne)
    /// każe pominąć pliki połączeń.
    /// </summary>
    public class SplashDialog : Form
    {
        private static SplashDialog s_splash;
        private static bool s_wcisnieteSpecjalne;
        private ProgressBar c_postep;

        private SplashDialog()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            Size = new Size(420, 140);
            BackColor = Color.FromArgb(95, 126, 144);
            Controls.Add(new Label { Text = "Trwa uruchamianie...", ForeColor = Color.White, Font = new Font("Tahoma", 14, FontStyle.Bold), Location = new Point(20, 24), Size = new Size(380, 30) });
            c_postep = new ProgressBar { Location = new Point(20, 80), Size = new Size(380, 24), Minimum = 0, Maximum = 100 };
            Controls.Add(c_postep);
        }

        public static bool WcisnieteSpecjalne
        {
            get { return s_wcisnieteSpecjalne; }
        }

        public static void F_pokazSplash()
        {
            // A second call keeps the first screen and its Shift reading.
            if (s_splash != null) return;
            // Shift is sampled only here, when the screen first appears. Pressing or releasing it
            // later does not change WcisnieteSpecjalne.
            s_wcisnieteSpecjalne = (Control.ModifierKeys & Keys.Shift) == Keys.Shift;
            s_splash = new SplashDialog();
            s_splash.Show();
            // Pumps messages so the form paints before startup work blocks the UI thread.
            Application.DoEvents();
        }

        public static void F_wyswietlPostep(int procent)
        {
            if (s_splash == null) return;
            // ProgressBar.Value throws outside Minimum..Maximum, so the value is clamped: 130
            // shows 100 and -5 shows 0.
            s_splash.c_postep.Value = Math.Max(0, Math.Min(100, procent));
            Application.DoEvents();
        }

        public static void F_zamknijSplash()
        {
            if (s_splash == null) return;
            s_splash.Close();
            s_splash.Dispose();
            // Cleared so later calls do nothing and a later F_pokazSplash can show a new screen.
            s_splash = null;
        }
    }
}
