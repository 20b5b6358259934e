/*
 * An on-screen alphanumeric keyboard with Polish letters that reports presses to its host through
 * two events and does not type into other windows itself. Letter and digit buttons pass a fixed
 * character, and symbol buttons pass the first character of their current label, into
 * F_wyslijKlawisz; it applies the case rules and raises NacisnietoZnak. Back and Delete raise
 * NacisnietoKlawisz with a Keys value instead. m_capsLock mirrors the system Caps Lock state,
 * m_duze is a one-shot case inversion and m_shift swaps the symbol-row labels. Each state change
 * recolours its button and relabels keys. The host can feed physical keys in through the public
 * F_obsluz… methods.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;

namespace MiviNor
{
    public partial class ForestKlawiaturaAlfanumeryczna : ForestUserControl
    {

        /// <summary>
        /// Used as dwFlags for keybd_event, where 0x0001 is the extended-key bit; it is sent on
        /// both the press and the release of the synthesized Caps Lock.
        /// </summary>
        const int KEY_VALUE_STATE_TOGLE = 0x0001;

        /// <summary>
        /// Cached system Caps Lock state; it changes only inside F_sprawdzStanCapsLocka.
        /// </summary>
        bool m_capsLock = false;
        /// <summary>
        /// Sticky flag: it stays set until toggled again, because F_wyslijKlawisz never clears it.
        /// It changes only symbol labels, never letter case.
        /// </summary>
        bool m_shift = false;

        /// <summary>
        /// One-shot flag that inverts the case of the next character and is then cleared by
        /// F_wyslijKlawisz.
        /// </summary>
        bool m_duze = false;

        /// <summary>
        /// Lets F_resetuj force a Caps Lock refresh only on its first call.
        /// </summary>
        bool m_zainicjalizowany = false;

        private System.ComponentModel.IContainer components = null;
        private ForestButton c_delete;
        /// <summary>
        /// Panel holding the keys that F_zmienOpisWielkichLiter relabels; every child must be a
        /// ForestButton or the cast there throws.
        /// </summary>
        private FlowLayoutPanel c_znaki;
        private ForestButton c_q;
        private ForestButton c_w;
        private ForestButton c_e;
        private ForestButton c_r;
        private ForestButton c_t;
        private ForestButton c_y;
        private ForestButton c_u;
        private ForestButton c_i;
        private ForestButton c_o;
        private ForestButton c_p;
        private ForestButton c_a;
        private ForestButton c_aa;
        private ForestButton c_s;
        private ForestButton c_ee;
        private ForestButton c_oo;
        private ForestButton c_ss;
        private ForestButton c_d;
        private ForestButton c_f;
        private ForestButton c_g;
        private ForestButton c_h;
        private ForestButton c_j;
        private ForestButton c_k;
        private ForestButton c_l;
        private ForestButton c_z;
        private ForestButton c_zz;
        private ForestButton c_zzz;
        private ForestButton c_c;
        private ForestButton c_ccc;
        private ForestButton c_v;
        private ForestButton c_b;
        private ForestButton c_n;
        private ForestButton c_m;
        private ForestButton c_ll;
        private ForestButton c_nn;
        private ForestButton c_przecinek2;
        private ForestButton c_x;
        private ForestButton c_spacja;
        private ForestButton c_capsLock;
        private ForestButton c_shift;
        private ForestButton forestButton3;
        private ForestButton forestButton1;
        private ForestButton c_slash;
        private ForestButton c_1g;
        private ForestButton c_2g;
        private ForestButton c_3g;
        private ForestButton c_4g;
        private ForestButton c_5g;
        private ForestButton c_6g;
        private ForestButton c_7g;
        private ForestButton c_8g;
        private ForestButton c_9g;
        private ForestButton c_0g;
        private ForestButton c_myslnik;
        private ForestButton c_rownaSie;
        private ForestButton c_nawiasLewy;
        private ForestButton c_nawiasPrawy;
        private ForestButton c_srednik;
        private ForestButton c_backslash;
        private ForestButton c_kropka;
        private ForestButton c_back;
        private ForestButton c_cudzyslow;
        private ForestButton c_duze;


        /// <summary>
        /// Used only to synthesize a Caps Lock press and release so that the system toggle flips.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto,
               CallingConvention = CallingConvention.StdCall)]
        private static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, UIntPtr dwExtraInfo);

        /// <summary>
        /// The low bit of the result is the toggle state and the high bit is set while the key is
        /// held.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true,
            CallingConvention = CallingConvention.Winapi)]
        public static extern short GetKeyState(int keyCode);


        /// <summary>
        /// 0x02000000 is WS_EX_COMPOSITED: it double-buffers painting of all child controls, which
        /// limits flicker when many key labels change at once. It is skipped in the designer.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                var cp = base.CreateParams;
                cp.ExStyle = cp.ExStyle;
                if (!DesignMode)
                    cp.ExStyle = cp.ExStyle | 0x02000000;
                return cp;
            }
        }

        public ForestKlawiaturaAlfanumeryczna()
        {
            // Must run first, because F_sprawdzStanDuzychLiter touches c_duze and c_znaki, which
            // are created here.
            InitializeComponent();

            // m_duze starts false, so this shows "abc" and lowercases the letter labels. Caps Lock
            // is not read until F_resetuj.
            F_sprawdzStanDuzychLiter();


        }

        /// <summary>
        /// Decides the final character and raises NacisnietoZnak, with no event if nobody
        /// subscribes. Traced cases: Caps on, one-shot off turns 'a' into 'A'. Caps off, one-shot
        /// on gives 'A' and disarms. Caps on, one-shot on uppercases, then lowercases back to 'a'
        /// and disarms. Both off leaves the character unchanged. Digits and symbols come through
        /// unchanged in every case.
        /// </summary>
        private void F_wyslijKlawisz(char znak)
        {
            if (m_capsLock)
                znak = znak.ToString().ToUpper()[0];
            if (m_duze)
            {
                if (!m_capsLock)
                {
                    m_duze = false;
                    znak = znak.ToString().ToUpper()[0];
                    // Disarming must be followed by a refresh so that the "ABC" button and the
                    // letter labels return to the new effective case.
                    F_sprawdzStanDuzychLiter();
                }
                else
                {
                    m_duze = false;
                    znak = znak.ToString().ToLower()[0];
                    F_sprawdzStanDuzychLiter();

                }

            }
            if (NacisnietoZnak != null)
                NacisnietoZnak(znak);
        }

        /// <summary>
        /// Raised with the final character after the case rules.
        /// </summary>
        public event NacisnietoKlawiszZnak NacisnietoZnak;

        /// <summary>
        /// Raised with Keys.Back or Keys.Delete; in this code it carries no other keys.
        /// </summary>
        public event NacisnietoKlawiszDelegat NacisnietoKlawisz;

        /// <summary>
        /// Clears Shift and redraws the symbol labels on every call. On the first call it also
        /// reads Caps Lock with a forced repaint, so the button colour is set even if the state
        /// matches the default false. m_duze is left unchanged.
        /// </summary>
        public void F_resetuj()
        {
            m_shift = false;
            if (!m_zainicjalizowany)
            {
                F_sprawdzStanCapsLocka(true);

                m_zainicjalizowany = true;
            }

            F_sprawdzStanShifta();
        }

        /// <summary>
        /// Pressing twice cancels the pending one-shot without sending anything.
        /// </summary>
        private void c_male_Click(object sender, EventArgs e)
        {
            m_duze = !m_duze;
            F_sprawdzStanDuzychLiter();
        }

        #region zdarzenia przyciskow

        /// <summary>
        /// The digit handlers send fixed digits and ignore Shift, unlike the c_1g…c_0g handlers
        /// further down.
        /// </summary>
        private void c_7_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('7');
        }

        private void c_8_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('8');
        }

        private void c_9_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('9');
        }

        private void c_4_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('4');
        }

        private void c_5_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('5');
        }

        private void c_6_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('6');
        }

        private void c_1_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('1');
        }

        private void c_2_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('2');
        }

        private void c_3_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('3');
        }

        

        /// <summary>
        /// Raises Back directly, bypassing the case logic and the one-shot flag.
        /// </summary>
        private void c_back_MouseDown(object sender, MouseEventArgs e)
        {
            if (NacisnietoKlawisz != null)
                NacisnietoKlawisz(Keys.Back);
        }

        private void c_przecinek_MouseDown(object sender, MouseEventArgs e)
        {
            // Sends the first character of the current culture's decimal separator, for example
            // ',' under a Polish culture and '.' under en-US.
            F_wyslijKlawisz(Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator.ToString()[0]);
        }




        private void c_0_Click(object sender, EventArgs e)
        {
            F_wyslijKlawisz('0');
        }

        private void c_a_Click(object sender, EventArgs e)
        {
            F_wyslijKlawisz('a');
        }

        /// <summary>
        /// Letters are always passed lowercase; F_wyslijKlawisz alone decides their final case.
        /// </summary>
        private void c_q_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('q');
        }

        private void c_w_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('w');
        }

        private void c_e_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('e');
        }

        /// <summary>
        /// Polish letters go through the same ToUpper/ToLower path, so 'ę' can become 'Ę'.
        /// </summary>
        private void c_ee_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('ę');
        }

        private void c_r_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('r');
        }

        private void c_t_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('t');
        }

        private void c_y_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('y');
        }

        private void c_u_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('u');
        }

        private void c_i_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('i');
        }

        private void c_o_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('o');
        }

        private void c_oo_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('ó');
        }

        private void c_p_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('p');
        }

      
        private void c_a_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('a');
        }

        private void c_aa_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('ą');
        }

        private void c_s_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('s');
        }

        private void c_ss_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('ś');
        }

        private void c_d_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('d');
        }

        private void c_f_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('f');
        }

        private void c_g_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('g');
        }

        private void c_h_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('h');
        }

        private void c_j_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('j');
        }

        private void c_k_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('k');
        }

        private void c_l_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('l');
        }

        private void c_ll_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('ł');
        }

        private void c_z_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('z');
        }

        private void c_zz_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('ź');
        }

        private void c_zzz_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('ż');
        }

        private void c_c_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('c');
        }

        private void c_ccc_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('ć');
        }

        private void c_v_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('v');
        }

        private void c_b_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('b');
        }

        private void c_n_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('n');
        }

        private void c_nn_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('ń');
        }

        private void c_m_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('m');
        }

        private void c_przecinek2_MouseDown(object sender, MouseEventArgs e)
        {
            // Sends the current label, ',' or '<', so its output follows F_sprawdzStanShifta.
            // Relabelling for case leaves these characters unchanged.
            F_wyslijKlawisz(((ForestButton)sender).Text[0]);
        }

        private void c_kropka_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('.');
        }

        private void c_spacja_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz(' ');
        }

        private void c_x_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz('x');
        }

        /// <summary>
        /// Synthesizes a press, then a release (0x0002 is the key-up flag), with scan code 0x45.
        /// m_capsLock and the button colour follow only when F_sprawdzStanCapsLocka runs, through
        /// F_obsluzZnakSpecjalnyUp with Keys.Capital or the first F_resetuj.
        /// </summary>
        private void c_capsLock_Click(object sender, EventArgs e)
        {
            keybd_event((byte)Keys.CapsLock, 0x45, KEY_VALUE_STATE_TOGLE, (UIntPtr)0);
            keybd_event((byte)Keys.CapsLock, 0x45, 0x0002 | KEY_VALUE_STATE_TOGLE, (UIntPtr)0);
        }

        private void F_sprawdzStanCapsLocka(bool wymusOdswiezenie)
        {
            // Holds the previous value, which is compared after the fresh read.
            bool stanZmieniony = m_capsLock;
            // Masking with 0xffff keeps the whole 16-bit result, so this is true when Caps Lock is
            // toggled on or is currently held down.
            m_capsLock = (GetKeyState((byte)Keys.CapsLock) & 0xffff) != 0;

            // Skips repainting when nothing changed, unless a refresh is forced.
            if (stanZmieniony == m_capsLock && !wymusOdswiezenie)
                return;

            

            if (m_capsLock)
            {
                c_capsLock.KolorTla1 = Color.FromArgb(65, 166, 42);
                c_capsLock.KolorTla2 = Color.FromArgb(54, 139, 35);
   
            }
            else
            {
                c_capsLock.KolorTla1 = Color.White;
                c_capsLock.KolorTla2 = Color.FromArgb(213, 213, 213);
            }


            // Caps Lock takes part in the effective case, so the letter labels must be redone.
            F_zmienOpisWielkichLiter();
        }

        /// <summary>
        /// Relabels keys to show the case the next letter will actually have: uppercase when
        /// exactly one of Caps Lock and the one-shot is on. With both on, the labels are lowercase,
        /// matching the 'a' that F_wyslijKlawisz produces in that case.
        /// </summary>
        private void F_zmienOpisWielkichLiter()
        {
            bool duze = false;
            if (m_capsLock && !m_duze || !m_capsLock && m_duze)
            {
               
                duze = true;

            }

            ForestButton d = null;
            // Batches the many Text changes into one layout pass.
            SuspendLayout();
            foreach (object kontrolka in c_znaki.Controls)
            {
                d = (ForestButton)(Control)kontrolka;
                
                // Function keys are skipped so that their fixed labels such as "abc"/"ABC" are not
                // recased.
                if (d == c_back || d == c_delete || d == c_shift ||
                    d == c_duze || d == c_spacja || d == c_capsLock)
                    continue;
                // Symbol and digit labels pass through here too, but upper- or lowercasing leaves
                // them unchanged.
                if (duze)
                {
                    d.Text = d.Text.ToUpper();
                    continue;
                }

                d.Text = d.Text.ToLower();
            }
            ResumeLayout();
        }

        /// <summary>
        /// Writes the labels for both Shift states. The symbol handlers send Text[0], so these
        /// labels are exactly what gets typed: c_1g sends '1' without Shift and '!' with it.
        /// </summary>
        private void F_sprawdzStanShifta()
        {
            SuspendLayout();
            if (m_shift)
            {
                c_1g.Text = "!";
                c_2g.Text = "@";
                c_3g.Text = "#";
                c_4g.Text = "$";
                c_5g.Text = "%";
                c_6g.Text = "^";
                c_7g.Text = "&";
                c_8g.Text = "*";
                c_9g.Text = "(";
                c_0g.Text = ")";
                c_myslnik.Text = "_";
                c_rownaSie.Text = "+";
                c_przecinek2.Text = "<";
                c_slash.Text = "?";
                c_kropka.Text = ">";
                c_nawiasLewy.Text = "{";
                c_nawiasPrawy.Text = "}";
                c_backslash.Text = "|";
                c_srednik.Text = ":";
                c_cudzyslow.Text = "\"";
                // Green shows Shift is on; the white/grey pair below is the off look.
                c_shift.KolorTla1 = Color.FromArgb(65, 166, 42);
                c_shift.KolorTla2 = Color.FromArgb(54, 139, 35);
            }
            else
            {
                c_1g.Text = "1";
                c_2g.Text = "2";
                c_3g.Text = "3";
                c_4g.Text = "4";
                c_5g.Text = "5";
                c_6g.Text = "6";
                c_7g.Text = "7";
                c_8g.Text = "8";
                c_9g.Text = "9";
                c_0g.Text = "0";
                c_myslnik.Text = "-";
                c_rownaSie.Text = "=";
                c_przecinek2.Text = ",";
                c_slash.Text = "/";
                c_kropka.Text = ".";
                c_nawiasLewy.Text = "[";
                c_nawiasPrawy.Text = "]";
                c_backslash.Text = "\\";
                c_srednik.Text = ";";
                c_cudzyslow.Text = "'";
                c_shift.KolorTla1 = Color.White;
                c_shift.KolorTla2 = Color.FromArgb(213, 213, 213);
            }
            ResumeLayout();
        }

        /// <summary>
        /// Syncs the one-shot button's text and colour with m_duze, then relabels the letters,
        /// since the one-shot affects the effective case.
        /// </summary>
        private void F_sprawdzStanDuzychLiter()
        {
            if (m_duze)
            {
                c_duze.Text = "ABC";
                c_duze.KolorTla1 = Color.FromArgb(65, 166, 42);
                c_duze.KolorTla2 = Color.FromArgb(54, 139, 35);

            }
            else
            {
                c_duze.Text = "abc";
                c_duze.KolorTla1 = Color.White;
                c_duze.KolorTla2 = Color.FromArgb(213, 213, 213);
            }

            F_zmienOpisWielkichLiter();
        }

        #endregion

        /// <summary>
        /// Only Back acts on key down; every other key is ignored here.
        /// </summary>
        public void F_obsluzZnakSpecjalnyDown(Keys e)
        {
            switch(e)
            {
                case Keys.Back:
                        
                        if (NacisnietoKlawisz != null)
                            NacisnietoKlawisz(Keys.Back);
                    
                    break;
               

                default:
                    break;
            }

        }

        /// <summary>
        /// Handles keys on release. Caps Lock is re-read here, after the system has flipped its
        /// toggle. Each physical Shift release flips the on-screen Shift, so Shift acts as a
        /// toggle, not a hold. Delete is reported on release.
        /// </summary>
        public void F_obsluzZnakSpecjalnyUp(Keys e)
        {
            switch (e)
            {
                case Keys.Capital:
                    F_sprawdzStanCapsLocka(false);
                    break;

                case Keys.ShiftKey:
                    F_zmienStanStanShifta();
                    break;

                case Keys.Delete:
                
                    if (NacisnietoKlawisz != null)
                        NacisnietoKlawisz(Keys.Delete);
                    
                    break;

                default:
                    break;
            }

        }

        /// <summary>
        /// Does nothing while Caps Lock is on, because arming the one-shot then would make the next
        /// letter lowercase.
        /// </summary>
        public void F_wlaczDuzeLitery()
        {
            if (m_capsLock)
                return;
            m_duze = true;
            F_sprawdzStanDuzychLiter();
        }

        /// <summary>
        /// Shared by the on-screen Shift button and physical Shift releases, so both flip the same
        /// state.
        /// </summary>
        private void F_zmienStanStanShifta()
        {
            m_shift = !m_shift;
            F_sprawdzStanShifta();
        }

        private void c_shift_Click(object sender, EventArgs e)
        {
            F_zmienStanStanShifta();
        }

        /// <summary>
        /// Physical characters get the same Caps Lock and one-shot rules as on-screen presses. An
        /// uppercase character with both on comes out lowercase.
        /// </summary>
        public void F_obsluzZnakZwykly(char znak)
        {

            F_wyslijKlawisz(znak);
        }

        private void c_przecinek_Click(object sender, EventArgs e)
        {
            // Sends a fixed '.', whatever the culture.
            F_wyslijKlawisz('.');
        }

        private void c_delete_Click(object sender, EventArgs e)
        {
            if (NacisnietoKlawisz != null)
                NacisnietoKlawisz(Keys.Delete);
        }

        /// <summary>
        /// The symbol handlers from here on send their button's current label, so their output
        /// depends on the Shift labelling.
        /// </summary>
        private void c_slash_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz(((ForestButton)sender).Text[0]);
        }

        private void c_1g_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz(((ForestButton)sender).Text[0]);
        }

        private void c_2g_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz(((ForestButton)sender).Text[0]);
        }

        private void c_3g_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz(((ForestButton)sender).Text[0]);
        }

        private void c_4g_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz(((ForestButton)sender).Text[0]);
        }

        private void c_5g_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz(((ForestButton)sender).Text[0]);
        }

        private void c_6g_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz(((ForestButton)sender).Text[0]);
        }

        private void c_7g_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz(((ForestButton)sender).Text[0]);
        }

        private void c_8g_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz(((ForestButton)sender).Text[0]);
        }

        private void c_9g_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz(((ForestButton)sender).Text[0]);
        }

        private void c_0g_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz(((ForestButton)sender).Text[0]);
        }

        private void c_rownaSie_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz(((ForestButton)sender).Text[0]);
        }

        private void c_myslnik_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz(((ForestButton)sender).Text[0]);
        }

        private void c_kropka_MouseDown_1(object sender, MouseEventArgs e)
        {
            // Sends '.' or '>' from the label, while c_kropka_MouseDown always sends '.'.
            F_wyslijKlawisz(((ForestButton)sender).Text[0]);
        }

        private void c_nawiasLewy_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz(((ForestButton)sender).Text[0]);
        }

        private void c_nawiasPrawy_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz(((ForestButton)sender).Text[0]);
        }

        private void c_srednik_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz(((ForestButton)sender).Text[0]);
        }

        private void c_backslash_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz(((ForestButton)sender).Text[0]);
        }

        private void c_cudzyslow_MouseDown(object sender, MouseEventArgs e)
        {
            F_wyslijKlawisz(((ForestButton)sender).Text[0]);
        }

        /// <summary>
        /// Releases the designer's component container before the base control disposes itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

    }


}
