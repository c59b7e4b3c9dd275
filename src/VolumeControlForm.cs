/*
 * Fixed-size window that asks the display for its volume when it opens and again on Read, and
 * sends the typed value on Set. Each reply is shown as it comes back, after trimming.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QrDisplayTray
{
    /// <summary>
    /// Reads the display's volume with DisplayQr.GetVolume when it opens and sets a new one with
    /// DisplayQr.SetVolume, showing what each returns ("00:&lt;n&gt;" or an error text).
    /// </summary>
    public class VolumeControlForm : Form
    {
        private Label volumelbl = new Label();
        private TextBox volumetxt = new TextBox();
        private Button getbtn = new Button();
        private Button setbtn = new Button();
        private Label resultlbl = new Label();

        public VolumeControlForm()
        {
            Text = "Volume Control";
            ClientSize = new Size(320, 100);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            volumelbl.SetBounds(12, 15, 60, 20);
            volumelbl.Text = "Volume:";
            volumetxt.Name = "volumetxt";
            volumetxt.SetBounds(76, 12, 60, 20);
            getbtn.Name = "getbtn";
            getbtn.SetBounds(146, 10, 75, 26);
            getbtn.Text = "Read";
            getbtn.Click += getbtn_Click;
            setbtn.Name = "setbtn";
            setbtn.SetBounds(229, 10, 75, 26);
            setbtn.Text = "Set";
            setbtn.Click += setbtn_Click;
            resultlbl.Name = "resultlbl";
            resultlbl.SetBounds(12, 50, 296, 40);
            Controls.AddRange(new Control[] { volumelbl, volumetxt, getbtn, setbtn, resultlbl });
            // Load is wired to the Read handler, which ignores its sender and event arguments, so
            // the window opens with the current volume already fetched.
            Load += getbtn_Click;
        }

        /// <summary>Opens a volume window; used by the settings window and the tray menu.</summary>
        public static new void Show()
        {
            ((Control)new VolumeControlForm()).Show();
        }

        private void getbtn_Click(object sender, EventArgs e)
        {
            string result = DisplayQr.GetVolume(false).Trim();
            resultlbl.Text = result;
            // Only a reply that starts with "00:" fills the box. For example, "00:35" puts "35"
            // there, while an error text appears in resultlbl and leaves the box as it was.
            if (result.StartsWith("00:"))
            {
                volumetxt.Text = result.Substring(3);
            }
        }

        private void setbtn_Click(object sender, EventArgs e)
        {
            // The trimmed text is passed as typed, and whatever SetVolume replies replaces the
            // previous result, so a failed set still shows its reply here.
            resultlbl.Text = DisplayQr.SetVolume(false, volumetxt.Text.Trim()).Trim();
        }
    }
}
