using System;
using System.Drawing;
using System.Windows.Forms;

namespace QrDisplayTray
{
    /// <summary>
    /// The registration window shown by 'Register...'. It holds the licence control, shows that
    /// this copy is not registered with the trial figures the control gives, and refuses every key.
    /// </summary>
    public class Dialog : Form
    {
        public AxActiveLockLib.AxActiveLock AxActiveLock1 = new AxActiveLockLib.AxActiveLock();
        private Label statuslbl = new Label();
        private Label keylbl = new Label();
        private TextBox keytxt = new TextBox();
        private Button registerbtn = new Button();

        public Dialog()
        {
            Text = "Register";
            ClientSize = new Size(360, 150);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            statuslbl.SetBounds(12, 12, 336, 40);
            keylbl.SetBounds(12, 66, 60, 20);
            keylbl.Text = "Key:";
            keytxt.SetBounds(76, 64, 272, 20);
            registerbtn.SetBounds(258, 104, 90, 28);
            registerbtn.Text = "Register";
            registerbtn.Click += registerbtn_Click;
            Controls.AddRange(new Control[] { statuslbl, keylbl, keytxt, registerbtn });
            Load += Dialog_Load;
        }

        private void Dialog_Load(object sender, EventArgs e)
        {
            statuslbl.Text = "This copy is not registered." + Environment.NewLine
                + "Trial days used: " + AxActiveLock1.UsedDays + " of 15.";
        }

        private void registerbtn_Click(object sender, EventArgs e)
        {
            MessageBox.Show("The key is not valid.", "Register", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    /// <summary>
    /// Shown by 'UnRegister...' and the settings window's dashboard link.
    /// </summary>
    public class Dialog2 : Form
    {
        public Dialog2()
        {
            Text = "Registration";
            ClientSize = new Size(300, 80);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            Label statuslbl = new Label();
            statuslbl.SetBounds(12, 12, 276, 56);
            statuslbl.Text = "This copy is not registered.";
            Controls.Add(statuslbl);
        }
    }

    // Only constructed in GlobalStatic; nothing else is called on them.
    public class Dialog1 { }
    public class modDirectory { }
    public class modLicUtil { }
    public class modMD5 { }
    public class modSHA1 { }
}
