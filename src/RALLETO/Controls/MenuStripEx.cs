using System.Windows.Forms;

namespace RALLETO.Controls
{
    /// Implements menu strip
    ///
    /// @class MenuStripEx
    /// @extends MenuStrip
    internal class MenuStripEx : MenuStrip
    {
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);

            // Let the click that activates the window also reach the menu
            if (m.Msg == 0x0021 /*WM_MOUSEACTIVATE*/ && m.Result == (System.IntPtr)2 /*MA_ACTIVATEANDEAT*/)
            {
                m.Result = (System.IntPtr)1 /*MA_ACTIVATE*/;
            }
        }
    }
}
