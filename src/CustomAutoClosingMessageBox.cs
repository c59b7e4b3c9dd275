/*
 * Wraps AutoClosingMessageBox.Show with defaults (no caption, 1000 timeout, OK button, no default
 * result) and swallows any exception it throws, so a failed box never reaches the caller.
 */
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace QrDisplayTray
{
    public static class CustomAutoClosingMessageBox
    {
        [MethodImpl(MethodImplOptions.NoInlining)] public static void Show(string text, string caption = null, int timeout = 1000, MessageBoxButtons buttons = MessageBoxButtons.OK, DialogResult defaultResult = DialogResult.None)
        {
            try
            {
                AutoClosingMessageBox.Show(text, caption, timeout, buttons, defaultResult);
            }
            catch
            {
            }
        }
    }
}
