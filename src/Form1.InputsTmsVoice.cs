/*
 * Handles the settings form's input checks, TMS controls and voice test. Key-press filters limit
 * text boxes to digits, and some also allow one leading negative sign. Text-change handlers hold
 * values to fixed ranges, and the colour boxes keep a preview button in step with their red, green
 * and blue values. The TMS section checks and saves the connection settings through
 * Database.ExecuteSql, copies them into GlobalStatic and starts CentralTMSProcessor, while two
 * timers poll that processor's static state to show its log, status text, indicator image and
 * button states. The voice test builds a SpeechSynthesizer from the rate, volume, gender and age
 * inputs and speaks a fixed sentence.
 */
using System;
using System.Windows.Forms;
using System.IO.Ports;
using System.Speech.Synthesis;
using QrDisplayTray.Properties;

namespace QrDisplayTray
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Shared between tmsstoprefreshchk_CheckedChanged, which writes it, and tmslogtimer_Tick,
        /// which reads it. While it is true the log box keeps its current text and the shared log
        /// is not shortened.
        /// </summary>
        bool tmsstoprefresh = false;
        private void label14_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Digit-only filter. A key that is neither a control character nor a digit is marked
        /// handled and never reaches the box, so Backspace and clipboard shortcuts still work. The
        /// same filter is repeated on the other time, chunk, colour, serial-type and volume boxes.
        /// It acts only on typed keys, so pasted text is caught only by the TextChanged handlers
        /// that check it.
        /// </summary>
        private void afterqradtimetxt_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar)
                && !char.IsDigit(e.KeyChar))
            {
                // Setting Handled suppresses the character, so the text in the box stays as it
                // was.
                e.Handled = true;
            }
        }

        private void aftersuccessadtimetxt_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar)
                && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        private void afterfailadtimetxt_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar)
                && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        private void afterpendingadtimetxt_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar)
                && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        private void afterwelcomeadtimetxt_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar)
                && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        private void aftercanceladtimetxt_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar)
                && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        private void betweenimagetimetxt_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar)
                && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        private void chunkdelaytxt_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar)
                && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        private void chunktxt_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar)
                && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// The three colour boxes use the digit-only filter here; their 0–255 limit is enforced in
        /// the matching TextChanged handlers.
        /// </summary>
        private void colorrtxt_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar)
                && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        private void colorgtxt_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar)
                && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        private void colorbtxt_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar)
                && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Signed-number filter. Digits and control characters pass. A non-digit is accepted only
        /// when it is '-' typed at caret position 0 and the text does not yet contain
        /// GlobalStatic.NEGATIVENUMBERSYMBOL, which allows at most one leading sign. The same logic
        /// is repeated for the buffer size, time and voice rate boxes.
        /// </summary>
        private void compressimagetxt_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBox txt = (sender as TextBox);

            if (char.IsControl(e.KeyChar))
            {
                return;
            }
            else if (!char.IsDigit(e.KeyChar))
            {
                // For example, with text "25" and the caret at 0 the sign key is accepted. With
                // the caret after "2" it is rejected. Once the text contains the symbol, a second
                // sign is rejected too.
                if (e.KeyChar == '-' && txt.SelectionStart == 0 && !txt.Text.Contains(GlobalStatic.NEGATIVENUMBERSYMBOL))
                    return;

                e.Handled = true;
            }


        }

        /// <summary>
        /// Range check for the red component. A parsed value outside 0–255 shows a message and
        /// empties the box, non-numeric text that is not empty becomes "0", and empty text is left
        /// alone. Each assignment to Text here raises TextChanged again, so the handler runs once
        /// more on the new value.
        /// </summary>
        private void colorrtxt_TextChanged(object sender, EventArgs e)
        {
            int x;

            if (Int32.TryParse(colorrtxt.Text, out x))
            {
                if (x < 0 || x > 255)
                {
                    MessageBox.Show("Invalid quantity value!");
                    colorrtxt.Text = "";
                }
            }
            else if (colorrtxt.Text != "")
            {
                colorrtxt.Text = "0";
            }

            // The preview colour is rebuilt from all three boxes. If any box is empty or cannot be
            // parsed, Convert.ToInt32 throws and the catch keeps the previous colour. For example,
            // red "300" is cleared to "", so the rebuild fails and the button keeps its last
            // colour until a valid value is entered.
            try
            {
                colorbtn.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(colorrtxt.Text.ToString()),
  Convert.ToInt32(colorgtxt.Text.ToString()), Convert.ToInt32(colorbtxt.Text.ToString()));
            }
            catch
            {

            }
        }

        /// <summary>
        /// Green counterpart of colorrtxt_TextChanged, with the same 0–255 check, the same "0"
        /// fallback and the same preview rebuild.
        /// </summary>
        private void colorgtxt_TextChanged(object sender, EventArgs e)
        {
            int x;

            if (Int32.TryParse(colorgtxt.Text, out x))
            {
                if (x < 0 || x > 255)
                {
                    MessageBox.Show("Invalid quantity value!");
                    colorgtxt.Text = "";
                }
            }
            else if (colorgtxt.Text != "")
            {
                colorgtxt.Text = "0";
            }

            try
            {
                colorbtn.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(colorrtxt.Text.ToString()),
  Convert.ToInt32(colorgtxt.Text.ToString()), Convert.ToInt32(colorbtxt.Text.ToString()));
            }
            catch
            {

            }
        }

        /// <summary>
        /// Blue counterpart of colorrtxt_TextChanged, with the same 0–255 check, the same "0"
        /// fallback and the same preview rebuild.
        /// </summary>
        private void colorbtxt_TextChanged(object sender, EventArgs e)
        {
            int x;

            if (Int32.TryParse(colorbtxt.Text, out x))
            {
                if (x < 0 || x > 255)
                {
                    MessageBox.Show("Invalid quantity value!");
                    colorbtxt.Text = "";
                }
            }
            else if (colorbtxt.Text != "")
            {
                colorbtxt.Text = "0";
            }

            try
            {
                colorbtn.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(colorrtxt.Text.ToString()),
  Convert.ToInt32(colorgtxt.Text.ToString()), Convert.ToInt32(colorbtxt.Text.ToString()));
            }
            catch
            {

            }
        }

        /// <summary>
        /// Opens a ColorDialog and writes the chosen colour's R, G and B bytes into the three
        /// boxes. Each assignment fires that box's TextChanged handler, so the preview passes
        /// through colours that mix new and old components before it settles. Byte values always
        /// fall inside 0–255, so none of them trip the range message. Cancelling the dialog changes
        /// nothing.
        /// </summary>
        private void setcolorbtn_Click(object sender, EventArgs e)
        {
            try
            {
                using (ColorDialog colorDialog = new ColorDialog())
                {
                    if (colorDialog.ShowDialog() == DialogResult.OK)
                    {
                        System.Drawing.Color color = colorDialog.Color;

                        int r = color.R;
                        int g = color.G;
                        int b = color.B;

                        colorrtxt.Text = r.ToString();
                        colorgtxt.Text = g.ToString();
                        colorbtxt.Text = b.ToString();

                        try
                        {
                            colorbtn.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(colorrtxt.Text.ToString()), 
      Convert.ToInt32(colorgtxt.Text.ToString()), Convert.ToInt32(colorbtxt.Text.ToString()));
                        }
                        catch
                        {

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void serialtypetxt_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar)
                && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Only 1 and 2 are accepted, as the message names them. Any other number shows the message
        /// and clears the box, non-numeric text becomes "1", and an empty box is allowed. For
        /// example, typing "1" then "2" gives "12", which fails the check, so the box is emptied.
        /// </summary>
        private void serialtypetxt_TextChanged(object sender, EventArgs e)
        {
            int x;

            if (Int32.TryParse(serialtypetxt.Text, out x))
            {
                if (x != 1 && x != 2)
                {
                    MessageBox.Show("Invalid serial type. 1 = RJCP & 2 = System!");
                    serialtypetxt.Text = "";
                }
            }
            else if (serialtypetxt.Text != "")
            {
                serialtypetxt.Text = "1";
            }
        }

        /// <summary>
        /// Signed-number filter with the same rule as compressimagetxt_KeyPress.
        /// </summary>
        private void writebuffersizetxt_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBox txt = (sender as TextBox);

            if (char.IsControl(e.KeyChar))
            {
                return;
            }
            else if (!char.IsDigit(e.KeyChar))
            {
                if (e.KeyChar == '-' && txt.SelectionStart == 0 && !txt.Text.Contains(GlobalStatic.NEGATIVENUMBERSYMBOL))
                    return;

                e.Handled = true;
            }
        }

        private void readbuffersizetxt_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBox txt = (sender as TextBox);

            if (char.IsControl(e.KeyChar))
            {
                return;
            }
            else if (!char.IsDigit(e.KeyChar))
            {
                if (e.KeyChar == '-' && txt.SelectionStart == 0 && !txt.Text.Contains(GlobalStatic.NEGATIVENUMBERSYMBOL))
                    return;

                e.Handled = true;
            }
        }

        private void writetimetxt_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBox txt = (sender as TextBox);

            if (char.IsControl(e.KeyChar))
            {
                return;
            }
            else if (!char.IsDigit(e.KeyChar))
            {
                if (e.KeyChar == '-' && txt.SelectionStart == 0 && !txt.Text.Contains(GlobalStatic.NEGATIVENUMBERSYMBOL))
                    return;

                e.Handled = true;
            }
        }

        private void readtimetxt_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBox txt = (sender as TextBox);

            if (char.IsControl(e.KeyChar))
            {
                return;
            }
            else if (!char.IsDigit(e.KeyChar))
            {
                if (e.KeyChar == '-' && txt.SelectionStart == 0 && !txt.Text.Contains(GlobalStatic.NEGATIVENUMBERSYMBOL))
                    return;

                e.Handled = true;
            }
        }

        /// <summary>
        /// Moves focus to the first input on the newly selected tab, chosen by tab index 0–6; any
        /// other index leaves focus where it is. If the tab pages are reordered, these indices must
        /// change with them, or focus goes to a control on a hidden page.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                int index = this.tabControl1.SelectedIndex;

                if (index == 0)
                {
                    porttxt.Focus();
                }
                else if (index == 1)
                {
                    displaysetcmb.Focus();
                }
                else if (index == 2)
                {
                    autostartappchk.Focus();
                }
                else if (index == 3)
                {
                    onqradvertisementchk.Focus();
                }
                else if (index == 4)
                {
                    tmsservertxt.Focus();
                }
                else if (index == 5)
                {
                    voicewelcomechk.Focus();
                }
                else if (index == 6)
                {
                    dqrrefreshbtn.Focus();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Rebuilds the COM port list. Port names are copied into an array sized from one call to
        /// SerialPort.GetPortNames. The combo box is cleared before the names are added, so
        /// repeated clicks do not duplicate entries. Any exception is swallowed and no message is
        /// shown.
        /// </summary>
        private void refreshportbtn_Click(object sender, EventArgs e)
        {
            try
            {
                string[] portnames = new string[SerialPort.GetPortNames().Length];

                int index = 0;

                foreach (string s in SerialPort.GetPortNames())
                {
                    portnames[index] = s;

                    index++;
                }

                comportcmb.Items.Clear();

                for (int j = 0; j < portnames.Length; j++)
                {
                    comportcmb.Items.Add(portnames[j]);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Empties the shared log held by CentralTMSProcessor. The log box shows the empty text on
        /// the next tick of tmslogtimer unless refresh is paused.
        /// </summary>
        private void tmsclearlogbtn_Click(object sender, EventArgs e)
        {
            try
            {
                CentralTMSProcessor.tmsLog = "";
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// On each tick, copies CentralTMSProcessor.tmsLog into the log box unless refresh is
        /// paused. The length cap is written back to the shared field, so it shortens the stored
        /// log and not just the display.
        /// </summary>
        private void tmslogtimer_Tick(object sender, EventArgs e)
        {
            try
            {
                if (!tmsstoprefresh)
                {
                    // Substring(0, 8000) keeps the first 8000 characters and drops the rest. For
                    // example, a 9500-character log keeps its leading 8000 characters and loses
                    // the last 1500.
                    if (CentralTMSProcessor.tmsLog.Length > 8000)
                    {
                        CentralTMSProcessor.tmsLog = CentralTMSProcessor.tmsLog.Substring(0, 8000);
                    }

                    tmslogtxt.Text = CentralTMSProcessor.tmsLog;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Copies the checkbox state into tmsstoprefresh. Unchecking it resumes log updates on the
        /// next timer tick.
        /// </summary>
        private void tmsstoprefreshchk_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                tmsstoprefresh = tmsstoprefreshchk.Checked;
            }
            catch
            {

            }
        }

        /// <summary>
        /// Polls CentralTMSProcessor on each tick. isOpen decides which of the start and stop
        /// buttons is enabled, connectedStatus supplies the label text, and isConnected picks the
        /// green or red image. Because the buttons are rewritten on every tick, any enabled state
        /// set elsewhere is replaced on the next tick.
        /// </summary>
        private void tmsstatustimer_Tick(object sender, EventArgs e)
        {
            try
            {
                if (CentralTMSProcessor.isOpen)
                {
                    tmsstartbtn.Enabled = false;
                    tmsstopbtn.Enabled = true;
                }
                else if (!CentralTMSProcessor.isOpen)
                {
                    tmsstartbtn.Enabled = true;
                    tmsstopbtn.Enabled = false;
                }

                tmsstatuslbl.Text = CentralTMSProcessor.connectedStatus.ToString();

                if (CentralTMSProcessor.isConnected)
                {
                    tmsstatuspicturebox.Image = Resources.Green;
                }
                else
                {
                    tmsstatuspicturebox.Image = Resources.Red;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Starts the TMS connection in stages. It checks that the server, merchant name, API key
        /// and POS name are each non-blank, saves those fields and the auto-start flag with
        /// Database.ExecuteSql, copies them to GlobalStatic, then calls CentralTMSProcessor.Start.
        /// Each failure shows a message, switches to the TMS tab (index 4), focuses the control at
        /// fault and returns. Checks run in field order, so only the first blank field is reported.
        /// </summary>
        private void tmsstartbtn_Click(object sender, EventArgs e)
        {
            try
            {
                if (String.IsNullOrWhiteSpace(tmsservertxt.Text.ToString()))
                {
                    MessageBox.Show("Invalid TMS server domain address!");
                    this.tabControl1.SelectedTab = tabControl1.TabPages[4];
                    tmsservertxt.Focus();
                    return;
                }

                if (String.IsNullOrWhiteSpace(tmsmerchantnametxt.Text.ToString()))
                {
                    MessageBox.Show("Invalid merchant name!");
                    this.tabControl1.SelectedTab = tabControl1.TabPages[4];
                    tmsmerchantnametxt.Focus();
                    return;
                }

                if (String.IsNullOrWhiteSpace(tmsapikeytxt.Text.ToString()))
                {
                    MessageBox.Show("Invalid api key!");
                    this.tabControl1.SelectedTab = tabControl1.TabPages[4];
                    tmsapikeytxt.Focus();
                    return;
                }

                if (String.IsNullOrWhiteSpace(tmsposnametxt.Text.ToString()))
                {
                    MessageBox.Show("Invalid pos name!");
                    this.tabControl1.SelectedTab = tabControl1.TabPages[4];
                    tmsposnametxt.Focus();
                    return;
                }

                // Database.ExecuteSql returning -12 is treated as a failed save. Any other result is
                // taken as success.
                if (Database.ExecuteSql("settings", "TMSServer", tmsservertxt.Text.ToString()) == -12)
                {
                    MessageBox.Show("Error a do1!");
                    this.tabControl1.SelectedTab = tabControl1.TabPages[4];
                    tmsservertxt.Focus();
                    return;
                }

                // Saves run one at a time, and this method does not undo settings saved earlier
                // when a later save fails. GlobalStatic and the processor then keep their old
                // values.
                if (Database.ExecuteSql("settings", "TMSMerchantName", tmsmerchantnametxt.Text.ToString()) == -12)
                {
                    MessageBox.Show("Error a do2!");
                    this.tabControl1.SelectedTab = tabControl1.TabPages[4];
                    tmsmerchantnametxt.Focus();
                    return;
                }

                if (Database.ExecuteSql("settings", "TMSApiKey", tmsapikeytxt.Text.ToString()) == -12)
                {
                    MessageBox.Show("Error a do3!");
                    this.tabControl1.SelectedTab = tabControl1.TabPages[4];
                    tmsapikeytxt.Focus();
                    return;
                }

                if (Database.ExecuteSql("settings", "TMSPosName", tmsposnametxt.Text.ToString()) == -12)
                {
                    MessageBox.Show("Error a do4!");
                    this.tabControl1.SelectedTab = tabControl1.TabPages[4];
                    tmsposnametxt.Focus();
                    return;
                }

                // The flag is saved as the bool's string form, "True" or "False", and that same
                // string goes to GlobalStatic.tmsAutoStart.
                if (Database.ExecuteSql("settings", "TMSAutoStart", tmsautostartchk.Checked.ToString()) == -12)
                {
                    MessageBox.Show("Error a do5!");
                    this.tabControl1.SelectedTab = tabControl1.TabPages[4];
                    tmsautostartchk.Focus();
                    return;
                }

                // GlobalStatic and the saved settings get the untrimmed text, while Start below
                // gets trimmed values, so surrounding spaces stay in the stored copies but do not
                // reach the connection.
                GlobalStatic.tmsServer = tmsservertxt.Text.ToString();
                GlobalStatic.tmsMerchantName = tmsmerchantnametxt.Text.ToString();
                GlobalStatic.tmsApiKey = tmsapikeytxt.Text.ToString();
                GlobalStatic.tmsPosName = tmsposnametxt.Text.ToString();
                GlobalStatic.tmsAutoStart = tmsautostartchk.Checked.ToString();

                CentralTMSProcessor.Start(tmsservertxt.Text.ToString().Trim(), tmsmerchantnametxt.Text.ToString().Trim(), tmsapikeytxt.Text.ToString().Trim(), tmsposnametxt.Text.ToString().Trim());

                // When Start leaves the processor open, the buttons switch at once instead of
                // waiting for tmsstatustimer. Otherwise they stay as they are until that timer's
                // next tick.
                if (CentralTMSProcessor.isOpen)
                {
                    tmsstartbtn.Enabled = false;
                    tmsstopbtn.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Stop is called without checking the current state, and the buttons are updated
        /// afterwards only by the status timer.
        /// </summary>
        private void tmsstopbtn_Click(object sender, EventArgs e)
        {
            try
            {
                CentralTMSProcessor.Stop();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Digit-only filter with no minus sign, which matches the 0–100 range enforced in
        /// voicevolumetxt_TextChanged.
        /// </summary>
        private void voicevolumetxt_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar)
                && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        private void voiceratetxt_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBox txt = (sender as TextBox);

            if (char.IsControl(e.KeyChar))
            {
                return;
            }
            else if (!char.IsDigit(e.KeyChar))
            {
                if (e.KeyChar == '-' && txt.SelectionStart == 0 && !txt.Text.Contains(GlobalStatic.NEGATIVENUMBERSYMBOL))
                    return;

                e.Handled = true;
            }
        }

        /// <summary>
        /// Range check for volume, 0–100, the range SpeechSynthesizer.Volume takes. A value outside
        /// it shows a message, clears the box, brings the voice tab (index 5) forward and focuses
        /// the box; non-numeric text that is not empty becomes "0". For example, typing 1, 0, 1
        /// gives 1, then 10, then 101, which is rejected and cleared.
        /// </summary>
        private void voicevolumetxt_TextChanged(object sender, EventArgs e)
        {
            TextBox txt = sender as TextBox;

            int x;

            if (Int32.TryParse(txt.Text, out x))
            {
                if (x < 0 || x > 100)
                {
                    MessageBox.Show("Invalid volume value!");
                    txt.Text = "";
                    this.tabControl1.SelectedTab = tabControl1.TabPages[5];
                    txt.Focus();
                }
            }
            else if (txt.Text != "")
            {
                txt.Text = "0";
            }
        }

        /// <summary>
        /// Range check for rate, from -10 to 10, the same scale as SpeechSynthesizer.Rate. A value
        /// outside it is handled the same way as in the volume check; for example, -12 parses and
        /// is then rejected and cleared.
        /// </summary>
        private void voiceratetxt_TextChanged(object sender, EventArgs e)
        {
            TextBox txt = sender as TextBox;

            int x;

            if (Int32.TryParse(txt.Text, out x))
            {
                if (x < -10 || x > 10)
                {
                    MessageBox.Show("Invalid rate value!");
                    txt.Text = "";
                    this.tabControl1.SelectedTab = tabControl1.TabPages[5];
                    txt.Focus();
                }
            }
            else if (txt.Text != "" && txt.Text != GlobalStatic.NEGATIVENUMBERSYMBOL)
            {
                // Reached only for non-numeric text that is neither empty nor the lone negative
                // symbol. Letting the symbol alone through lets the user go on typing a negative
                // number; otherwise its first keystroke would be replaced by "0".
                txt.Text = "0";
            }
        }

        /// <summary>
        /// Speaks a fixed test sentence with the current settings. Rate and volume must both parse
        /// as integers; rate is checked first, so when both are invalid only the rate error is
        /// shown. Gender and age are read from the combo box text after trimming and lower-casing,
        /// and text that matches no known value leaves the defaults Female and Adult.
        /// </summary>
        private void voicetestbtn_Click(object sender, EventArgs e)
        {
            try
            {
                int r;

                if (int.TryParse(voiceratetxt.Text.ToString(), out r))
                {
                    int v;

                    if (int.TryParse(voicevolumetxt.Text.ToString(), out v))
                    {
                        // Setting Rate or Volume outside the synthesizer's ranges throws, and the
                        // outer catch reports that in a message box.
                        SpeechSynthesizer synth = new SpeechSynthesizer();

                        synth.Rate = Convert.ToInt32(voiceratetxt.Text.ToString());
                        synth.Volume = Convert.ToInt32(voicevolumetxt.Text.ToString());

                        VoiceGender gendersel = VoiceGender.Female;

                        if (voicegendercombo.Text.ToString().Trim().ToLower() == "female")
                        {
                            gendersel = VoiceGender.Female;
                        }
                        else if (voicegendercombo.Text.ToString().Trim().ToLower() == "male")
                        {
                            gendersel = VoiceGender.Male;
                        }
                        else if (voicegendercombo.Text.ToString().Trim().ToLower() == "neutral")
                        {
                            gendersel = VoiceGender.Neutral;
                        }
                        else if (voicegendercombo.Text.ToString().Trim().ToLower() == "notset")
                        {
                            gendersel = VoiceGender.NotSet;
                        }

                        VoiceAge agesel = VoiceAge.Adult;

                        if (voiceagecombo.Text.ToString().Trim().ToLower() == "adult")
                        {
                            agesel = VoiceAge.Adult;
                        }
                        else if (voiceagecombo.Text.ToString().Trim().ToLower() == "child")
                        {
                            agesel = VoiceAge.Child;
                        }
                        else if (voiceagecombo.Text.ToString().Trim().ToLower() == "notset")
                        {
                            agesel = VoiceAge.NotSet;
                        }
                        else if (voiceagecombo.Text.ToString().Trim().ToLower() == "senior")
                        {
                            agesel = VoiceAge.Senior;
                        }
                        else if (voiceagecombo.Text.ToString().Trim().ToLower() == "teen")
                        {
                            agesel = VoiceAge.Teen;
                        }

                        // SelectVoiceByHints picks the installed voice that best matches the
                        // hints, so the voice heard depends on which voices the machine has.
                        synth.SelectVoiceByHints(gendersel, agesel);

                        // Speak is synchronous, so the form's UI thread is blocked until the
                        // sentence has been spoken; the synthesizer is disposed right after.
                        synth.Speak("This is a test of the voice reading.".ToString());
                        synth.Dispose();
                    }
                    else
                    {
                        // Reached when the rate parses but the volume does not.
                        MessageBox.Show("Invalid volume value!");
                        this.tabControl1.SelectedTab = tabControl1.TabPages[5];
                        voicevolumetxt.Focus();
                    }
                }
                else
                {
                    // This branch is reached when the rate does not parse. Focus goes to the rate
                    // box.
                    MessageBox.Show("Invalid rate value!");
                    this.tabControl1.SelectedTab = tabControl1.TabPages[5];
                    voiceratetxt.Focus();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
