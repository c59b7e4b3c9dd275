/*
 * Handles several events of the main form. Tab in the grid moves focus to a neighbouring control.
 * The refresh button reloads through DQRLoad. The volume button works only when Play Audio is
 * checked. Two textboxes accept only digits and one leading minus. A timer shows whether the
 * serial port is open, using one of two serial classes depending on GlobalStatic.serialType. Most
 * handlers swallow any exception, so a failure leaves the UI as it was.
 */
using System;
using System.IO.Ports;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace QrDisplayTray
{
    public partial class Form1 : Form
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void dqrdgv_KeyDown(object sender, KeyEventArgs e)
        {
            // If there is no next control, nothing is focused and the grid is re-enabled, so Tab
            // then does nothing.
            try
            {
                if (e.KeyCode == Keys.Tab)
                {
                    // The grid is disabled while the control after dqrrefreshbtn in tab order is
                    // found and focused, then enabled again. Marking the key handled keeps the
                    // grid from acting on the Tab itself.
                    dqrdgv.Enabled = false;
                    dqrdgv.GetNextControl(dqrrefreshbtn, true)?.Focus();
                    dqrdgv.Enabled = true;
                    e.Handled = true;
                }
            }
            catch { }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void dqrrefreshbtn_Click(object sender, EventArgs e)
        {
            // This handler has no try/catch, so an exception from DQRLoad is not swallowed here.
            this.DQRLoad();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void volumecontrolbtn_Click(object sender, EventArgs e)
        {
            try
            {
                // The volume form opens only while the playaudiochk box is checked. Otherwise a
                // message box tells the user to enable it, and 3000 is passed as its timeout
                // argument.
                if (playaudiochk.Checked)
                {
                    VolumeControlForm.Show();
                }
                else
                {
                    CustomAutoClosingMessageBox.Show("Kindly Check Play Audio in Configure Settings..", "QR Display", 3000, MessageBoxButtons.OK, DialogResult.None);
                }
            }
            catch { }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void compressimagetxt_KeyPress_1(object sender, KeyPressEventArgs e)//Numeric-KeyPress-textbox
        {
            try
            {
                TextBox tb = sender as TextBox;
                // Control characters such as backspace are always let through. Of the other keys,
                // only digits and one qualifying minus sign are kept.
                if (char.IsControl(e.KeyChar))
                {
                    // allow control characters like [backspace]
                }
                else
                {
                    if (!char.IsDigit(e.KeyChar) )
                    {
                        // A minus is accepted only with the caret at index 0 and no minus already
                        // in the text. For "12" with the caret at 0, typing '-' gives "-12". If
                        // "-5" is fully selected, a new '-' is still rejected, because the text
                        // already contains one.
                        if (e.KeyChar == '-' && tb.SelectionStart == 0 && !tb.Text.Contains("-"))
                        {
                            // allow "-" at first position and if it not already contained in the string
                        }
                        else
                        {
                            // otherwise: discard the input
                            e.Handled = true;
                        }
                    }
                }
            }
            catch { }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void mp3sizetxt_KeyPress(object sender, KeyPressEventArgs e)//Numeric-KeyPress-textbox
        {
            try
            {
                // Applies the same filtering rules as compressimagetxt_KeyPress_1: control keys,
                // digits, and one leading minus.
                TextBox tb = sender as TextBox;
                if (char.IsControl(e.KeyChar))
                {
                    // allow control characters like [backspace]
                }
                else
                {
                    if (!char.IsDigit(e.KeyChar))
                    {
                        if (e.KeyChar == '-' && tb.SelectionStart == 0 && !tb.Text.Contains("-"))
                        {
                            // allow "-" at first position and if it not already contained in the string
                        }
                        else
                        {
                            // otherwise: discard the input
                            e.Handled = true;
                        }
                    }
                }
            }
            catch { }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void serialchecktimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // A serialType of 1 selects MySerialCore's port, and any other value selects
                // MySerial's. The label reads CONNECTED only when the chosen port exists and is
                // open.
                if (GlobalStatic.serialType != 1)
                {
                    if (MySerial.comSerial != null)
                        if (MySerial.comSerial.IsOpen)
                            this.serialstatuslbl.Text = "CONNECTED";
                        else
                        {
                            this.serialstatuslbl.Text = "NOT CONNECTED";
                        }
                    else
                    {
                        this.serialstatuslbl.Text = "NOT CONNECTED";
                    }
                }
                else
                {
                    if (MySerialCore.comSerial != null)
                        if (MySerialCore.comSerial.IsOpen)
                            this.serialstatuslbl.Text = "CONNECTED";
                        else
                        {
                            this.serialstatuslbl.Text = "NOT CONNECTED";
                        }
                    else
                    {
                        this.serialstatuslbl.Text = "NOT CONNECTED";
                    }
                }
            }
            catch { }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // Designer-created components are released only on an explicit dispose. base.Dispose
            // runs in both cases.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
