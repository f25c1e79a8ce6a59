/*
 * Attached to a tab control's window, this class widens the rectangle carried by each
 * TCM_ADJUSTRECT message before default handling runs. That changes the area the control works out
 * for its tab pages.
 */
using System.Windows.Forms;

namespace testinstall {
    public class NativeTabControl : NativeWindow {
        #region Declare Constants

        private const int TCM_FIRST = 0x1300;
        private const int TCM_ADJUSTRECT = TCM_FIRST + 40;

        #endregion

        #region Structures

        private struct RECT {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        #endregion

        #region Methods

        protected override void WndProc(ref Message m) {
            if (m.Msg == TCM_ADJUSTRECT) {
                RECT rect = (RECT)m.GetLParam(typeof(RECT));
                rect.Left -= 3;
                rect.Right += 3;
                rect.Top -= 5;
                rect.Bottom += 5;


                // Writes the widened rectangle back into the lParam memory, so {10,20,110,220}
                // becomes {7,15,113,225}.
                System.Runtime.InteropServices.Marshal.StructureToPtr(rect, m.LParam, true);
            }
            base.WndProc(ref m);
        }
        #endregion

    }
}
