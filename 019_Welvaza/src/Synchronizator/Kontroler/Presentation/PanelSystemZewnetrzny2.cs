/*
 * Shows an external-system settings object in a property grid for editing and passes that object
 * to subscribers of WprowadzonoUstawieniaGT when the Podłącz button is clicked or Enter is
 * pressed; F_resetuj reloads the grid from UtworzKopie of the controller context's settings.
 */
using System;
using System.Windows.Forms;
using Synchronizator.Kontroler.Kontrolki;
using Forest.Common;

namespace Synchronizator.Kontroler.Presentation
{
	public partial class PanelSystemZewnetrzny2 : ForestKontrolerUserControl
	{
		public event WprowadzonoUstawieniaGTDelegat WprowadzonoUstawieniaGT;
		public delegate void WprowadzonoUstawieniaGTDelegat(Forest.Common.DB.SystemZewnetrznyUstawienia baza);

		public PanelSystemZewnetrzny2()
		{
			InitializeComponent();
		}

		public override void F_resetuj()
		{
			c_grid.SelectedObject = (Forest.Common.DB.SystemZewnetrznyUstawienia) KontekstKontrolera.GTUstawienia.UtworzKopie();
		}

		public override bool F_NacisnietoKlawisze(Keys klawisz, bool ctrl)
		{
			if (klawisz == Keys.Enter)
			{
				// Enter reuses the click handler, which ignores its null arguments.
				c_zapisz_Click(null, null);
				return true;
			}
			return false;
		}

		private void c_zapisz_Click(Object sender, EventArgs e)
		{
			Forest.Common.DB.SystemZewnetrznyUstawienia baza = (Forest.Common.DB.SystemZewnetrznyUstawienia) c_grid.SelectedObject;
			// With no subscribers, the edited object goes nowhere.
			if (WprowadzonoUstawieniaGT != null)
				WprowadzonoUstawieniaGT(baza);
		}
	}
}
