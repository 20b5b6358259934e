using System.Drawing;
using System.Windows.Forms;

namespace MiviNor
{
    partial class ForestKlawiaturaAlfanumeryczna
    {
        /// <summary>
        /// Klawisz w wyglądzie klawiatury numerycznej; przełączniki (Caps Lock, Shift, abc) same
        /// zmieniają potem tło na zielone i z powrotem na białe.
        /// </summary>
        private ForestButton F_utworzKlawisz(string nazwa, string tekst, int szerokosc, MouseEventHandler wcisniety, System.EventHandler klikniety)
        {
            ForestButton klawisz = new ForestButton();
            klawisz.Name = nazwa;
            klawisz.Caption = "Przycisk - " + tekst;
            klawisz.Text = tekst;
            klawisz.Size = new Size(szerokosc, 58);
            klawisz.Margin = new Padding(0, 0, 2, 2);
            klawisz.Font = new Font("Tahoma", tekst.Length > 3 ? 11.25F : 15.75F, FontStyle.Regular, GraphicsUnit.Point, 238);
            klawisz.KolorTla1 = Color.White;
            klawisz.KolorTla2 = Color.FromArgb(213, 213, 213);
            klawisz.KolorFont = Color.FromArgb(68, 68, 68);
            klawisz.ZaznaczonyKolorTla1 = Color.FromArgb(198, 198, 198);
            klawisz.ZaznaczonyKolorTla2 = Color.FromArgb(198, 198, 198);
            klawisz.ZaznaczonyKolorFont = Color.FromArgb(68, 68, 68);
            klawisz.KliknietyKolorTla1 = Color.FromArgb(141, 141, 141);
            klawisz.KliknietyKolorTla2 = Color.FromArgb(141, 141, 141);
            klawisz.KliknietyKolorFont = Color.White;
            klawisz.PodswietlonyKolor1 = Color.FromArgb(161, 161, 161);
            klawisz.PodswietlonyKolor2 = Color.FromArgb(161, 161, 161);
            klawisz.KolorRamki = Color.FromArgb(205, 208, 213);
            klawisz.RamkaGrubosc = 1;
            klawisz.PokazujPrzyciskZwiekszony = tekst.Length == 1;
            klawisz.TabStop = false;
            if (wcisniety != null)
            {
                klawisz.MouseDown += wcisniety;
            }
            if (klikniety != null)
            {
                klawisz.Click += klikniety;
            }
            c_znaki.Controls.Add(klawisz);
            return klawisz;
        }

        private void InitializeComponent()
        {
            this.c_znaki = new FlowLayoutPanel();
            this.SuspendLayout();
            this.c_znaki.SuspendLayout();
            // 
            // c_znaki: pięć rzędów klawiszy, każdy kończy się łamaniem wiersza
            // 
            this.c_znaki.Dock = DockStyle.Fill;
            this.c_znaki.Margin = new Padding(0);
            this.c_znaki.Padding = new Padding(2);
            this.c_znaki.Name = "c_znaki";
            this.c_znaki.BackColor = Color.Transparent;

            this.c_1g = F_utworzKlawisz("c_1g", "1", 60, c_1g_MouseDown, null);
            this.c_2g = F_utworzKlawisz("c_2g", "2", 60, c_2g_MouseDown, null);
            this.c_3g = F_utworzKlawisz("c_3g", "3", 60, c_3g_MouseDown, null);
            this.c_4g = F_utworzKlawisz("c_4g", "4", 60, c_4g_MouseDown, null);
            this.c_5g = F_utworzKlawisz("c_5g", "5", 60, c_5g_MouseDown, null);
            this.c_6g = F_utworzKlawisz("c_6g", "6", 60, c_6g_MouseDown, null);
            this.c_7g = F_utworzKlawisz("c_7g", "7", 60, c_7g_MouseDown, null);
            this.c_8g = F_utworzKlawisz("c_8g", "8", 60, c_8g_MouseDown, null);
            this.c_9g = F_utworzKlawisz("c_9g", "9", 60, c_9g_MouseDown, null);
            this.c_0g = F_utworzKlawisz("c_0g", "0", 60, c_0g_MouseDown, null);
            this.c_myslnik = F_utworzKlawisz("c_myslnik", "-", 60, c_myslnik_MouseDown, null);
            this.c_rownaSie = F_utworzKlawisz("c_rownaSie", "=", 60, c_rownaSie_MouseDown, null);
            this.c_back = F_utworzKlawisz("c_back", "Back", 188, c_back_MouseDown, null);
            this.c_znaki.SetFlowBreak(this.c_back, true);

            this.c_q = F_utworzKlawisz("c_q", "q", 60, c_q_MouseDown, null);
            this.c_w = F_utworzKlawisz("c_w", "w", 60, c_w_MouseDown, null);
            this.c_e = F_utworzKlawisz("c_e", "e", 60, c_e_MouseDown, null);
            this.c_ee = F_utworzKlawisz("c_ee", "ę", 60, c_ee_MouseDown, null);
            this.c_r = F_utworzKlawisz("c_r", "r", 60, c_r_MouseDown, null);
            this.c_t = F_utworzKlawisz("c_t", "t", 60, c_t_MouseDown, null);
            this.c_y = F_utworzKlawisz("c_y", "y", 60, c_y_MouseDown, null);
            this.c_u = F_utworzKlawisz("c_u", "u", 60, c_u_MouseDown, null);
            this.c_i = F_utworzKlawisz("c_i", "i", 60, c_i_MouseDown, null);
            this.c_o = F_utworzKlawisz("c_o", "o", 60, c_o_MouseDown, null);
            this.c_oo = F_utworzKlawisz("c_oo", "ó", 60, c_oo_MouseDown, null);
            this.c_p = F_utworzKlawisz("c_p", "p", 60, c_p_MouseDown, null);
            this.c_nawiasLewy = F_utworzKlawisz("c_nawiasLewy", "[", 60, c_nawiasLewy_MouseDown, null);
            this.c_nawiasPrawy = F_utworzKlawisz("c_nawiasPrawy", "]", 126, c_nawiasPrawy_MouseDown, null);
            this.c_znaki.SetFlowBreak(this.c_nawiasPrawy, true);

            this.c_capsLock = F_utworzKlawisz("c_capsLock", "Caps Lock", 94, null, c_capsLock_Click);
            this.c_a = F_utworzKlawisz("c_a", "a", 60, c_a_MouseDown, null);
            this.c_aa = F_utworzKlawisz("c_aa", "ą", 60, c_aa_MouseDown, null);
            this.c_s = F_utworzKlawisz("c_s", "s", 60, c_s_MouseDown, null);
            this.c_ss = F_utworzKlawisz("c_ss", "ś", 60, c_ss_MouseDown, null);
            this.c_d = F_utworzKlawisz("c_d", "d", 60, c_d_MouseDown, null);
            this.c_f = F_utworzKlawisz("c_f", "f", 60, c_f_MouseDown, null);
            this.c_g = F_utworzKlawisz("c_g", "g", 60, c_g_MouseDown, null);
            this.c_h = F_utworzKlawisz("c_h", "h", 60, c_h_MouseDown, null);
            this.c_j = F_utworzKlawisz("c_j", "j", 60, c_j_MouseDown, null);
            this.c_k = F_utworzKlawisz("c_k", "k", 60, c_k_MouseDown, null);
            this.c_l = F_utworzKlawisz("c_l", "l", 60, c_l_MouseDown, null);
            this.c_ll = F_utworzKlawisz("c_ll", "ł", 60, c_ll_MouseDown, null);
            this.c_srednik = F_utworzKlawisz("c_srednik", ";", 60, c_srednik_MouseDown, null);
            this.c_cudzyslow = F_utworzKlawisz("c_cudzyslow", "'", 30, c_cudzyslow_MouseDown, null);
            this.c_znaki.SetFlowBreak(this.c_cudzyslow, true);

            this.c_shift = F_utworzKlawisz("c_shift", "Shift", 94, null, c_shift_Click);
            this.c_z = F_utworzKlawisz("c_z", "z", 60, c_z_MouseDown, null);
            this.c_zz = F_utworzKlawisz("c_zz", "ź", 60, c_zz_MouseDown, null);
            this.c_zzz = F_utworzKlawisz("c_zzz", "ż", 60, c_zzz_MouseDown, null);
            this.c_x = F_utworzKlawisz("c_x", "x", 60, c_x_MouseDown, null);
            this.c_c = F_utworzKlawisz("c_c", "c", 60, c_c_MouseDown, null);
            this.c_ccc = F_utworzKlawisz("c_ccc", "ć", 60, c_ccc_MouseDown, null);
            this.c_v = F_utworzKlawisz("c_v", "v", 60, c_v_MouseDown, null);
            this.c_b = F_utworzKlawisz("c_b", "b", 60, c_b_MouseDown, null);
            this.c_n = F_utworzKlawisz("c_n", "n", 60, c_n_MouseDown, null);
            this.c_nn = F_utworzKlawisz("c_nn", "ń", 60, c_nn_MouseDown, null);
            this.c_m = F_utworzKlawisz("c_m", "m", 60, c_m_MouseDown, null);
            this.c_przecinek2 = F_utworzKlawisz("c_przecinek2", ",", 60, c_przecinek2_MouseDown, null);
            this.c_kropka = F_utworzKlawisz("c_kropka", ".", 60, c_kropka_MouseDown_1, null);
            this.c_slash = F_utworzKlawisz("c_slash", "/", 30, c_slash_MouseDown, null);
            this.c_znaki.SetFlowBreak(this.c_slash, true);

            this.c_duze = F_utworzKlawisz("c_duze", "abc", 94, null, c_male_Click);
            this.forestButton1 = F_utworzKlawisz("forestButton1", string.Empty, 124, null, null);
            this.c_spacja = F_utworzKlawisz("c_spacja", "Spacja", 430, c_spacja_MouseDown, null);
            this.forestButton3 = F_utworzKlawisz("forestButton3", string.Empty, 124, null, null);
            this.c_backslash = F_utworzKlawisz("c_backslash", "\\", 60, c_backslash_MouseDown, null);
            this.c_delete = F_utworzKlawisz("c_delete", "Del", 60, null, c_delete_Click);
            this.forestButton1.Aktywny = false;
            this.forestButton3.Aktywny = false;
            // 
            // ForestKlawiaturaAlfanumeryczna
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.FromArgb(224, 223, 227);
            this.Controls.Add(this.c_znaki);
            this.Name = "ForestKlawiaturaAlfanumeryczna";
            this.Size = new Size(940, 306);
            this.c_znaki.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
