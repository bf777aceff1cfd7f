using System.Windows.Forms;

namespace RALLETO.Controls
{
    /// Implements tool bar
    ///
    /// @class ToolStripEx
    /// @extends ToolStrip
    internal class ToolStripEx : ToolStrip
    {
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);

            // Let the click that activates the window also reach the tool bar
            if (m.Msg == 0x0021 /*WM_MOUSEACTIVATE*/ && m.Result == (System.IntPtr)2 /*MA_ACTIVATEANDEAT*/)
            {
                m.Result = (System.IntPtr)1 /*MA_ACTIVATE*/;
            }
        }
    }
}
