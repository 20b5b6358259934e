using System;
using System.Windows.Forms;

/// <summary>
/// Filtr komunikatów aplikacji: przekazuje obrót kółka myszy (WM_MOUSEWHEEL) jako zdarzenie MouseWheel,
/// niezależnie od tego, która kontrolka ma fokus. Komunikatu nie zatrzymuje.
/// </summary>
public class GlobalWheelMouseFilter : IMessageFilter
{
    private const int WM_MOUSEWHEEL = 0x020A;
    private static readonly GlobalWheelMouseFilter s_instance = new GlobalWheelMouseFilter();

    public static GlobalWheelMouseFilter Instance { get { return s_instance; } }

    public event MouseEventHandler MouseWheel;

    public bool PreFilterMessage(ref Message m)
    {
        if (m.Msg == WM_MOUSEWHEEL && MouseWheel != null)
        {
            long wParam = m.WParam.ToInt64();
            long lParam = m.LParam.ToInt64();
            int delta = (short)((wParam >> 16) & 0xFFFF);
            int x = (short)(lParam & 0xFFFF);
            int y = (short)((lParam >> 16) & 0xFFFF);
            MouseWheel(this, new MouseEventArgs(MouseButtons.None, 0, x, y, delta));
        }
        return false;
    }
}
