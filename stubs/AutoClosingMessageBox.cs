// Stand-in for the AutoClosingMessageBox library (no registry serves it for net48; it closes a
// Windows message box through user32). Here a small modal form shows the text and closes itself
// when the timeout runs out, answering defaultResult then.
using System.Drawing;
using System.Windows.Forms;

public static class AutoClosingMessageBox
{
    public static DialogResult Show(string text, string caption = null, int timeout = 1000, MessageBoxButtons buttons = MessageBoxButtons.OK, DialogResult defaultResult = DialogResult.None)
    {
        using (Form box = new Form())
        using (Timer timer = new Timer())
        {
            box.Text = caption ?? "";
            box.FormBorderStyle = FormBorderStyle.FixedDialog;
            box.StartPosition = FormStartPosition.CenterScreen;
            box.ClientSize = new Size(320, 100);
            box.MinimizeBox = box.MaximizeBox = false;
            Label label = new Label { Text = text, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            box.Controls.Add(label);
            box.Controls.Add(ok);
            box.AcceptButton = ok;
            timer.Interval = timeout > 0 ? timeout : 1;
            bool timedOut = false;
            timer.Tick += (s, e) => { timer.Stop(); timedOut = true; box.Close(); };
            timer.Start();
            DialogResult result = box.ShowDialog();
            return timedOut ? defaultResult : result;
        }
    }
}
