/*
 * Shows balloon tooltips through one shared WinForms ToolTip, created on first use of Instance.
 * Each call sets the icon and title on that shared ToolTip before showing the message, so they
 * carry over until the next call.
 */
using System.Windows.Forms;

namespace Forest.Common
{
    public class ToolTipController
    {
        public const string BrakUprawnienTekst = "Brak uprawnień";
        /// <summary>
        /// In milliseconds, so 15000 keeps a tooltip up for 15 seconds.
        /// </summary>
        public const int DefaultDuration = 15000;
        private ToolTip _toolTip;
        private static ToolTipController _instance;

        private ToolTipController()
        {
            this._toolTip = new ToolTip();
            this._toolTip.IsBalloon = true;
        }

        public static ToolTipController Instance
        {
            get
            {
                if (_instance == null) _instance = new ToolTipController();
                return _instance;
            }
        }

        public void ShowToolTip(string title, string message, ToolTipIcon icon, int duration, IWin32Window owner)
        {
            // Anchors the balloon at the owner's top-left corner.
            this.ShowToolTip(title, message, icon, duration, owner, 0, 0);
        }

        public void ShowToolTip(string title, string message, ToolTipIcon icon, int duration, IWin32Window owner, int x, int y)
        {
            this._toolTip.ToolTipIcon = icon;
            this._toolTip.ToolTipTitle = title;
            // x and y are relative to the owner window.
            this._toolTip.Show(message, owner, x, y, duration);
        }
    }
}
