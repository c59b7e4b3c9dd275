/*
 * Tests the form's MQTT and serial display settings from two button handlers. The MQTT test builds
 * a new client from the entered broker details, subscribes to the entered topic and publishes a
 * greeting to that same topic, and the receive handler shows the first payload that comes back and
 * disconnects. The COM test, holding a lock shared with other senders, closes other port objects
 * and opens a fresh SerialPort from the form's settings. It then sends a scaled logo image, a text
 * line or a JPEG transfer with a handshake, depending on the selected display type, and closes and
 * discards the port before leaving each branch. The static mqttClient and the comSerial field hold
 * the state carried between calls.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO.Ports;
using System.IO;
using System.Drawing.Drawing2D;
using NAudio.Wave;
using MQTTnet;
using MQTTnet.Client;
using MQTTnet.Protocol;
using System.Threading;
using System.Security.Cryptography;
using ZXing;

namespace QrDisplayTray
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Shared by every Form1 instance and replaced on each MQTT test. It stays null until the
        /// first test, which is why the handler removal below sits in its own try block.
        /// </summary>
        public static IMqttClient mqttClient = null;

        /// <summary>
        /// Designer-created inputs that the two test handlers read on each click. Nothing here
        /// caches their values, so edits take effect on the next press of a test button.
        /// </summary>
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.ComboBox displaysetcmb;
        private System.Windows.Forms.TextBox topictxt;
        private System.Windows.Forms.TextBox passwordtxt;
        private System.Windows.Forms.TextBox usernametxt;
        private System.Windows.Forms.TextBox mqttporttxt;
        private System.Windows.Forms.TextBox hosttxt;
        private System.Windows.Forms.TextBox welcometxt;
        private System.Windows.Forms.TextBox baudratetxt;
        private System.Windows.Forms.ComboBox comportcmb;
        private System.Windows.Forms.TextBox chunkdelaytxt;
        private System.Windows.Forms.TextBox chunktxt;
        private System.Windows.Forms.CheckBox dtrchk;
        private System.Windows.Forms.CheckBox rtschk;
        private System.Windows.Forms.TextBox readtimetxt;
        private System.Windows.Forms.TextBox writetimetxt;
        private System.Windows.Forms.TextBox readbuffersizetxt;
        private System.Windows.Forms.TextBox writebuffersizetxt;
        private System.Windows.Forms.TextBox compressimagetxt;
        private System.Windows.Forms.CheckBox portraitchk;
        private System.Windows.Forms.CheckBox playaudiochk;

        /// <summary>
        /// Checks host, port and topic in that order and stops at the first empty one. If all are
        /// present, it tears down any earlier client, then connects, subscribes and publishes to
        /// the same topic. A working broker round trip therefore shows up as a message box raised
        /// by client_MqttMsgPublishReceived. Every call blocks the UI thread until it completes,
        /// and any exception, such as a refused connection or a non-numeric port, ends in the outer
        /// catch as a message box.
        /// </summary>
        private void mqtttestbtn_Click(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Whitespace-only text counts as empty. Later steps read the untrimmed text, so a
                // host entered as " broker " reaches the client with its spaces still in place.
                if (hosttxt.Text.ToString().Trim() != "")
                {
                    if (mqttporttxt.Text.ToString().Trim() != "")
                    {
                        if (topictxt.Text.ToString().Trim() != "")
                        {
                            string clientId = Guid.NewGuid().ToString();
                            string mqtt_host = hosttxt.Text.ToString();
                            string mqtt_username = usernametxt.Text.ToString();
                            string mqtt_password = passwordtxt.Text.ToString();
                            // Only emptiness is checked above, so text like "18a3" passes that
                            // check and throws a FormatException here, which the outer catch shows
                            // as a message.
                            int mqtt_port = Convert.ToInt32(mqttporttxt.Text.ToString());
                            string text = topictxt.Text.ToString();


                            try
                            {
                                // Detaches the receive handler from the previous client so it is
                                // not left attached to an object that is about to be dropped. On
                                // the first test mqttClient is null, and the resulting exception
                                // is swallowed.
                                mqttClient.ApplicationMessageReceivedAsync -= client_MqttMsgPublishReceived;
                            }
                            catch { }

                            if (mqttClient is object)
                            {
                                // The disconnect is started but not awaited. The reference is
                                // overwritten two lines later, so the old client finishes or fails
                                // on its own.
                                mqttClient.DisconnectAsync();
                            }

                            // A fresh GUID client id and a clean session on each test mean the
                            // broker carries no subscription or queued message over from an
                            // earlier test. Username and password are passed even when their boxes
                            // are empty.
                            var options = new MqttClientOptionsBuilder().WithClientId(clientId).WithTcpServer(mqtt_host, mqtt_port).WithCleanSession(true).WithCredentials(mqtt_username, mqtt_password).Build();

                            var factory = new MqttFactory();
                            mqttClient = factory.CreateMqttClient();

                            // GetAwaiter().GetResult() waits synchronously. A connection failure
                            // is thrown as the original exception rather than wrapped, so the
                            // outer catch shows the broker or socket error text directly.
                            mqttClient.ConnectAsync(options, System.Threading.CancellationToken.None).GetAwaiter().GetResult();

                            // The handler is attached before subscribing and publishing, so the
                            // copy of the test message that the broker delivers back on this topic
                            // cannot arrive before someone is listening for it.
                            mqttClient.ApplicationMessageReceivedAsync += client_MqttMsgPublishReceived;

                            // Subscribes to exactly the topic it is about to publish to. Receiving
                            // its own message is what proves the connection, credentials and topic
                            // all work. The topic text is used untrimmed, as read above.
                            var subscribeOptions = factory.CreateSubscribeOptionsBuilder().WithTopicFilter(f => f.WithTopic(text)).Build();

                            mqttClient.SubscribeAsync(subscribeOptions).GetAwaiter().GetResult();

                            // The payload carries the local time so each test message can be told
                            // apart. QoS 1 (at least once) asks the broker to acknowledge the
                            // publish, and the wait on the next line covers that acknowledgement.
                            var message = new MqttApplicationMessageBuilder().WithTopic(text).WithPayload("Hello world from QR Display Tray application - " + System.DateTime.Now.ToString()).WithQualityOfServiceLevel(MQTTnet.Protocol.MqttQualityOfServiceLevel.AtLeastOnce).Build();

                            mqttClient.PublishAsync(message, CancellationToken.None).GetAwaiter().GetResult();
                        }
                        else
                        {
                            // Each missing-field branch shows a message, switches to the tab whose
                            // key is GeneralTABPAGE, and puts focus on the offending box, so the
                            // user lands where the fix is needed.
                            MessageBox.Show("MQTT Topic Required");
                            tabControl1.SelectedTab = tabControl1.TabPages["GeneralTABPAGE"];
                            topictxt.Focus();
                        }
                    }
                    else
                    {
                        MessageBox.Show("MQTT Port Required");
                        tabControl1.SelectedTab = tabControl1.TabPages["GeneralTABPAGE"];
                        mqttporttxt.Focus();
                    }
                }
                else
                {
                    MessageBox.Show("MQTT Host Required");
                    tabControl1.SelectedTab = tabControl1.TabPages["GeneralTABPAGE"];
                    hosttxt.Focus();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Handles the first message received after a test. It detaches itself before showing
        /// anything, so later messages on the topic do not open more boxes. It then shows the
        /// payload decoded as UTF-8 and disconnects. Each step has its own try block, so a failure
        /// in one step does not skip the disconnect.
        /// </summary>
        private Task client_MqttMsgPublishReceived(MqttApplicationMessageReceivedEventArgs arg)
        {
            try
            {
                mqttClient.ApplicationMessageReceivedAsync -= client_MqttMsgPublishReceived;
            }
            catch { }
            try
            {
                // MessageBox.Show blocks until the user closes the box, so the disconnect below
                // only happens after the payload has been read. A payload that is not valid UTF-8
                // is decoded with replacement characters rather than throwing.
                MessageBox.Show(System.Text.Encoding.UTF8.GetString(arg.ApplicationMessage.Payload));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            try
            {
                mqttClient.ApplicationMessageReceivedAsync -= client_MqttMsgPublishReceived;
            }
            catch { }
            try
            {
                // Disconnecting here makes each MQTT test a single round trip. The client object
                // stays in mqttClient and is replaced on the next test.
                mqttClient.DisconnectAsync().GetAwaiter().GetResult();
            }
            catch { }

            // All the work above is synchronous, so a completed task is returned to satisfy the
            // async event signature.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Only used by the COM test. It is created fresh each time and set back to null at the end
        /// of every display branch that sends data, so no open handle is kept between tests.
        /// </summary>
        public SerialPort comSerial = null;

        /// <summary>
        /// Validates the welcome text, the COM port name and the baud rate in that order, then
        /// builds and configures a port and dispatches on the selected display type. Each branch
        /// opens the port, sends its payload and closes, disposes and clears comSerial. The whole
        /// body runs under GlobalStatic._sendDataLock, so it cannot interleave serial writes with
        /// other code that takes the same lock. Any exception that escapes a branch is shown as a
        /// message box.
        /// </summary>
        private void comporttestbtn_Click(System.Object sender, System.EventArgs e)
        {
            try
            {
                lock (GlobalStatic._sendDataLock)
                {
                    // The welcome text is required for every display type, even though only the
                    // text-line branches send it.
                    if (welcometxt.Text.ToString().Trim() != "")
                    {
                        if (comportcmb.Text.ToString().Trim() != "")
                        {
                            int baud = 0;
                            // TryParse accepts a negative or zero value. Such a value is then
                            // rejected by SerialPort when the port is constructed below, and the
                            // exception reaches the outer catch as a message.
                            if (int.TryParse(baudratetxt.Text.ToString().Trim(), out baud))
                            {
                                try
                                {
                                    // Closes the port objects held by MySerial and MySerialCore,
                                    // ignoring any error such as one that was never opened, so the
                                    // COM port named in the form can be opened by comSerial.
                                    MySerial.Close();
                                }
                                catch { }
                                try
                                {
                                    MySerialCore.Close();
                                }
                                catch { }

                                try
                                {
                                    // Drops an open port left from an earlier test. A port that
                                    // exists but is closed is simply replaced by the new instance
                                    // below.
                                    if ((comSerial != null) && comSerial.IsOpen)
                                    {
                                        comSerial.Close();
                                        comSerial.Dispose();
                                    }
                                }
                                catch { }

                                // Fixed framing of 8 data bits, no parity and one stop bit. Only
                                // the port name and baud rate come from the form. The baud text
                                // has already passed TryParse, so this conversion cannot fail on
                                // format.
                                comSerial = new System.IO.Ports.SerialPort(comportcmb.Text.ToString().Trim(), Convert.ToInt32(baudratetxt.Text.ToString().Trim()), System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.One);
                                // RTS and DTR follow the check boxes and are set before Open, so
                                // the lines take these states as soon as the port opens.
                                comSerial.RtsEnable = rtschk.Checked;
                                comSerial.DtrEnable = dtrchk.Checked;



                                try
                                {
                                    // Each optional setting is applied only when its box holds a
                                    // whole number of zero or more. Empty or invalid text leaves
                                    // the SerialPort default in place, except for the read
                                    // timeout below. Values the port rejects are ignored.
                                    if (Convert.ToInt32(writebuffersizetxt.Text.ToString()) >= 0)
                                    {
                                        comSerial.WriteBufferSize = Convert.ToInt32(writebuffersizetxt.Text.ToString());
                                    }
                                }
                                catch { }


                                try
                                {
                                    if (Convert.ToInt32(readbuffersizetxt.Text.ToString()) >= 0)
                                    {
                                        comSerial.ReadBufferSize = Convert.ToInt32(readbuffersizetxt.Text.ToString());
                                    }
                                }
                                catch { }


                                try
                                {
                                    if (Convert.ToInt32(writetimetxt.Text.ToString()) >= 0)
                                    {
                                        comSerial.WriteTimeout = Convert.ToInt32(writetimetxt.Text.ToString());
                                    }
                                }
                                catch { }


                                try
                                {
                                    // ReadTimeout bounds every ReadLine in the acknowledgement
                                    // loops below. Without it, each ReadLine could block until a
                                    // line arrives, so a box that will not convert gives the
                                    // 5000 ms that Save stores for it.
                                    if (Convert.ToInt32(readtimetxt.Text.ToString()) >= 0)
                                    {
                                        comSerial.ReadTimeout = Convert.ToInt32(readtimetxt.Text.ToString());
                                    }
                                }
                                catch
                                {
                                    comSerial.ReadTimeout = 5000;
                                }


                                // Display types are compared as trimmed lower-case strings against
                                // the GlobalStatic constants. A combo box text that differs only
                                // in case or surrounding spaces still matches, while any other
                                // text falls through to the invalid-selection branch.
                                if (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_Generic_320_X_480_Pixels_Display.ToString().Trim().ToLower())
                                {
                                    // The file is read fully into memory before decoding, so the
                                    // image is not tied to the file on disk. The Bitmap(Image,
                                    // Size) constructor then scales the logo to exactly 320 by
                                    // 480, whatever the source size.
                                    Bitmap t_bitmap = new Bitmap((Bitmap)Image.FromStream(new MemoryStream(File.ReadAllBytes(GlobalStatic.resource_folder + @"\ZALTELIO-LOGO.bmp"))), new Size(320, 480));
                                    if ((!comSerial.IsOpen))
                                    {
                                        try
                                        {
                                            // An open failure is swallowed here. The following
                                            // Write then throws because the port is not open, and
                                            // that exception reaches the outer catch as a message
                                            // box.
                                            comSerial.Open();
                                            // Waits three seconds after opening before the first
                                            // write, giving the attached device time to be ready
                                            // to receive.
                                            System.Threading.Thread.Sleep(3000);
                                        }
                                        catch { }
                                    }
                                    // ToBmp16 turns the scaled bitmap into the byte form this
                                    // display type is sent. The result goes out in a single Write
                                    // with no handshake and no reply read.
                                    byte[] t_Bytes = GlobalStatic.ToBmp16(t_bitmap);
                                    comSerial.Write(t_Bytes, 0, t_Bytes.Length);

                                    // Close, Dispose and clearing the field run as separate
                                    // guarded steps, so a failure in one still lets the later ones
                                    // run. Every branch after this one repeats the same teardown.
                                    try
                                    {
                                        comSerial.Close();
                                    }
                                    catch { }
                                    try
                                    {
                                        comSerial.Dispose();
                                    }
                                    catch { }
                                    try
                                    {
                                        comSerial = null;
                                    }
                                    catch { }
                                }
                                else if (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_Generic_320_X_480_Pixels_Display_With_Audio.ToString().Trim().ToLower())
                                {
                                    Bitmap t_bitmap = new Bitmap((Bitmap)Image.FromStream(new MemoryStream(File.ReadAllBytes(GlobalStatic.resource_folder + @"\ZALTELIO-LOGO.bmp"))), new Size(320, 480));
                                    if ((!comSerial.IsOpen))
                                    {
                                        try
                                        {
                                            comSerial.Open();
                                            System.Threading.Thread.Sleep(3000);
                                        }
                                        catch { }
                                    }
                                    byte[] t_Bytes = GlobalStatic.ToBmp16(t_bitmap);
                                    comSerial.Write(t_Bytes, 0, t_Bytes.Length);
                                    // A half-second pause separates the end of the image bytes
                                    // from the text command that follows, so the two reach the
                                    // device as separate transmissions.
                                    System.Threading.Thread.Sleep(500);
                                    // Terminated with Environment.NewLine, which is "\r\n" on
                                    // Windows, rather than the port's own NewLine that WriteLine
                                    // uses in the text branches.
                                    comSerial.Write("PLAY_AUDIO - Generic Audio - ZALTELIO-AUDIO.wav" + System.Environment.NewLine);

                                    try
                                    {
                                        comSerial.Close();
                                    }
                                    catch { }
                                    try
                                    {
                                        comSerial.Dispose();
                                    }
                                    catch { }
                                    try
                                    {
                                        comSerial = null;
                                    }
                                    catch { }
                                }
                                else if (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_3_5_Inch_USB_Display.ToString().Trim().ToLower())
                                {
                                    if ((!comSerial.IsOpen))
                                    {
                                        try
                                        {
                                            comSerial.Open();
                                            System.Threading.Thread.Sleep(3000);
                                        }
                                        catch { }
                                    }

                                    // The text branches send one line, "Letter " followed by the
                                    // untrimmed welcome text. For example, "Hello" goes out as
                                    // "Letter Hello" plus the port's NewLine, which is "\n" unless
                                    // it has been changed.
                                    string t_message = "Letter " + welcometxt.Text.ToString();
                                    comSerial.WriteLine(t_message);

                                    try
                                    {
                                        comSerial.Close();
                                    }
                                    catch { }
                                    try
                                    {
                                        comSerial.Dispose();
                                    }
                                    catch { }
                                    try
                                    {
                                        comSerial = null;
                                    }
                                    catch { }
                                }
                                else if (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_7_0_Inch_USB_Display.ToString().Trim().ToLower())
                                {
                                    if ((!comSerial.IsOpen))
                                    {
                                        try
                                        {
                                            comSerial.Open();
                                            System.Threading.Thread.Sleep(3000);
                                        }
                                        catch { }
                                    }

                                    string t_message = "Letter " + welcometxt.Text.ToString();
                                    comSerial.WriteLine(t_message);

                                    try
                                    {
                                        comSerial.Close();
                                    }
                                    catch { }
                                    try
                                    {
                                        comSerial.Dispose();
                                    }
                                    catch { }
                                    try
                                    {
                                        comSerial = null;
                                    }
                                    catch { }
                                }
                                else if (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_Generic_240_X_320_Pixels_Display.ToString().Trim().ToLower())
                                {
                                    // The 240 by 320 display gets the same logo scaled to its size
                                    // and encoded by RGB565 instead of ToBmp16, again in one write
                                    // with no reply read.
                                    Bitmap t_bitmap = new Bitmap((Bitmap)Image.FromStream(new MemoryStream(File.ReadAllBytes(GlobalStatic.resource_folder + @"\ZALTELIO-LOGO.bmp"))), new Size(240, 320));
                                    if ((!comSerial.IsOpen))
                                    {
                                        try
                                        {
                                            comSerial.Open();
                                            System.Threading.Thread.Sleep(3000);
                                        }
                                        catch { }
                                    }
                                    byte[] t_Bytes = GlobalStatic.RGB565(t_bitmap);
                                    comSerial.Write(t_Bytes, 0, t_Bytes.Length);

                                    try
                                    {
                                        comSerial.Close();
                                    }
                                    catch { }
                                    try
                                    {
                                        comSerial.Dispose();
                                    }
                                    catch { }
                                    try
                                    {
                                        comSerial = null;
                                    }
                                    catch { }
                                }
                                else if (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_3_5_Inch_USB_JPEG_Image_Display.ToString().Trim().ToLower())
                                {
                                    // JPEG transfer: send a PRINTIMG header with the byte count,
                                    // wait for an acknowledgement line, write the JPEG in chunks
                                    // with optional pauses, then wait for a completion line. Both
                                    // waits draw on one shared budget of 500 read attempts.
                                    Bitmap t_bitmap = new Bitmap((Bitmap)Image.FromStream(new MemoryStream(File.ReadAllBytes(GlobalStatic.resource_folder + @"\ZALTELIO-LOGO.bmp"))), new Size(320, 480));
                                    if ((!comSerial.IsOpen))
                                    {
                                        try
                                        {
                                            comSerial.Open();
                                            System.Threading.Thread.Sleep(3000);
                                        }
                                        catch { }
                                    }


                                    int chunk = 0;

                                    // Both boxes are only validated here. Their parsed values are
                                    // not used, and the numbers are converted again just before
                                    // the chunked send. Either failure shows a message and skips
                                    // straight to the teardown below.
                                    if (int.TryParse(chunktxt.Text.ToString(), out chunk))
                                    {

                                        int chunkdelay = 0;

                                        if (int.TryParse(chunkdelaytxt.Text.ToString(), out chunkdelay))
                                        {
                                            byte[] t_Bytes;
                                            using (MemoryStream ms = new MemoryStream())
                                            {
                                                // Saved with the JPEG codec at its default quality.
                                                // This branch applies no size limit, unlike the
                                                // 7-inch branch.
                                                t_bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                                                t_Bytes = ms.ToArray();
                                            }

                                            // The header names a unique ticks value and the exact
                                            // JPEG size, so the device knows how many bytes to
                                            // expect. For example, a 24576-byte image gives
                                            // "PRINTIMG - <ticks> - 24576" plus "\r\n".
                                            string t_command = "PRINTIMG - " + System.DateTime.Now.Ticks.ToString() + " - " + t_Bytes.Length.ToString() + System.Environment.NewLine;
                                            comSerial.Write(t_command);

                                            // canRead is never set to false, so each wait loop
                                            // ends only through a break: on a matching reply or
                                            // after the iteration limit.
                                            bool canRead = true;
                                            int t_loop = 0;
                                            string t_response = "";

                                            try
                                            {
                                                while (canRead)
                                                {
                                                    // Caps the acknowledgement wait at 500 attempts.
                                                    // Each attempt can block for up to ReadTimeout and
                                                    // then sleeps 10 ms, so with a 5000 ms timeout and a
                                                    // silent device the wait can last about 500 × 5.01
                                                    // s.
                                                    if (t_loop >= 500)
                                                    {
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        try
                                                        {

                                                            // ReadLine returns text up to the port's NewLine. A
                                                            // trailing "\r" from a device that ends lines with
                                                            // "\r\n" is removed by the Trim in the check below.
                                                            // A TimeoutException lands in the empty catch, and
                                                            // the loop tries again.
                                                            string t_read = comSerial.ReadLine();
                                                            if ((!String.IsNullOrWhiteSpace(t_read)))
                                                            {
                                                                t_response = t_read;
                                                                // Matching is by substring after lower-casing, so
                                                                // replies such as "OK" or "Error: busy" both end the
                                                                // wait. Either one is recorded as "error". Because a
                                                                // break leaves t_loop unchanged, the completion wait
                                                                // later continues from this same count.
                                                                if (t_read.ToLower().ToString().Trim().Contains("ok") || t_read.ToLower().ToString().Trim().Contains("error"))
                                                                {
                                                                    t_response = "error";
                                                                    break;
                                                                }
                                                            }

                                                        }
                                                        catch (ObjectDisposedException)
                                                        {
                                                        }
                                                        catch { }
                                                        System.Threading.Thread.Sleep(10);
                                                    }
                                                    t_loop = t_loop + 1;
                                                }
                                            }
                                            catch { }

                                            // Sending goes ahead only when the wait ended on a
                                            // matching reply, which always leaves "error" in
                                            // t_response. If the attempts ran out, t_response
                                            // holds the last non-blank line, or is still empty, so
                                            // no data is sent and the branch goes straight to
                                            // teardown.
                                            if (t_response.ToLower().ToString().Trim() == "ok" || t_response.ToLower().ToString().Trim() == "error")
                                            {
                                                int t_chunk = Convert.ToInt32(chunktxt.Text.ToString());
                                                int t_chunkdelay = Convert.ToInt32(chunkdelaytxt.Text.ToString());
                                                // A chunk size of zero or less means no chunking:
                                                // the whole JPEG goes out in one Write.
                                                if (t_chunk <= 0)
                                                {
                                                    t_chunk = t_Bytes.Length;
                                                }

                                                // sending data in chunks
                                                int bytesSent = 0;

                                                while (bytesSent < t_Bytes.Length)
                                                {
                                                    // Worked case: 10000 bytes with a chunk of 4096
                                                    // writes 4096, 4096 and then 1808 bytes. bytesSent
                                                    // steps to 4096, 8192 and 12288, and the loop ends
                                                    // because 12288 is not less than 10000.
                                                    int bytesToSend = Math.Min(t_chunk, t_Bytes.Length - bytesSent);
                                                    comSerial.Write(t_Bytes, bytesSent, bytesToSend);

                                                    // The delay follows every chunk, including the last
                                                    // one. A zero or negative delay sends the chunks
                                                    // back to back.
                                                    if (t_chunkdelay > 0)
                                                    {
                                                        System.Threading.Thread.Sleep(t_chunkdelay);
                                                    }

                                                    bytesSent = bytesSent + t_chunk;
                                                }

                                                try
                                                {
                                                    // Waits for a line containing "done" or "failed"
                                                    // after the data has been sent, using whatever part
                                                    // of the 500 attempts the acknowledgement wait left.
                                                    // The reply only ends the wait, and nothing after
                                                    // this loop looks at it.
                                                    while (canRead)
                                                    {
                                                        if (t_loop >= 500)
                                                        {
                                                            break;
                                                        }
                                                        else
                                                        {
                                                            try
                                                            {

                                                                string t_read = comSerial.ReadLine();
                                                                if ((!String.IsNullOrWhiteSpace(t_read)))
                                                                {
                                                                    t_response = t_read;
                                                                    if (t_read.ToLower().ToString().Trim().Contains("done") || t_read.ToLower().ToString().Trim().Contains("failed"))
                                                                    {
                                                                        break;
                                                                    }
                                                                }

                                                            }
                                                            catch (ObjectDisposedException)
                                                            {
                                                            }
                                                            catch { }
                                                            System.Threading.Thread.Sleep(10);
                                                        }
                                                        t_loop = t_loop + 1;
                                                    }
                                                }
                                                catch { }
                                            }

                                        }
                                        else
                                        {
                                            // A bad chunk delay or chunk size only produces a
                                            // message. The port that was opened above is still
                                            // closed by the teardown that follows.
                                            MessageBox.Show("Invalid chunk delay value");
                                        }

                                    }
                                    else
                                    {
                                        MessageBox.Show("Invalid chunk size value");
                                    }

                                    try
                                    {
                                        comSerial.Close();
                                    }
                                    catch { }
                                    try
                                    {
                                        comSerial.Dispose();
                                    }
                                    catch { }
                                    try
                                    {
                                        comSerial = null;
                                    }
                                    catch { }
                                }
                                else if (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_7_0_Inch_USB_JPEG_Image_Display.ToString().Trim().ToLower())
                                {
                                    // The 7-inch display takes its logo from the application's
                                    // startup folder rather than resource_folder. The portrait
                                    // check box picks both the source file and the target size:
                                    // 480 by 800 for portrait, 800 by 480 for landscape.
                                    Bitmap t_bitmap = null;
                                    if (portraitchk.Checked)
                                    {
                                        t_bitmap = new Bitmap((Bitmap)Image.FromStream(new MemoryStream(File.ReadAllBytes(Application.StartupPath + "\\ZALTELIO-LOGO-PORT-7-Inch.bmp"))), new Size(480, 800));
                                    }
                                    else
                                    {
                                        t_bitmap = new Bitmap((Bitmap)Image.FromStream(new MemoryStream(File.ReadAllBytes(Application.StartupPath + "\\ZALTELIO-LOGO-LAND-7-Inch.bmp"))), new Size(800, 480));
                                    }

                                    if ((!comSerial.IsOpen))
                                    {
                                        try
                                        {
                                            comSerial.Open();
                                            System.Threading.Thread.Sleep(3000);
                                        }
                                        catch { }
                                    }

                                    int chunk = 0;

                                    if (int.TryParse(chunktxt.Text.ToString(), out chunk))
                                    {

                                        int chunkdelay = 0;

                                        if (int.TryParse(chunkdelaytxt.Text.ToString(), out chunkdelay))
                                        {
                                            // Tells the device which orientation the coming image
                                            // uses, matching the bitmap chosen above. The command
                                            // is written without a line terminator, and a
                                            // one-second pause follows before the header goes out.
                                            if (portraitchk.Checked)
                                            {
                                                string t_orientationCommand = "SET_ORIENT_PORT";
                                                comSerial.Write(t_orientationCommand);
                                            }
                                            else
                                            {
                                                string t_orientationCommand = "SET_ORIENT_LAND";
                                                comSerial.Write(t_orientationCommand);
                                            }
                                            System.Threading.Thread.Sleep(1000);

                                            byte[] t_Bytes;
                                            using (MemoryStream ms = new MemoryStream())
                                            {
                                                t_bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                                                t_Bytes = ms.ToArray();
                                            }

                                            byte[] t_BytesCompressed;
                                            // The box holds an upper size limit in kilobytes.
                                            // Non-numeric text, zero and negative values all leave
                                            // it at or below zero, which sends the plain JPEG with
                                            // no size limit.
                                            int t_maxSizeKiloByte = -1;

                                            try
                                            {
                                                t_maxSizeKiloByte = Convert.ToInt32(compressimagetxt.Text.ToString());
                                            }
                                            catch
                                            {
                                                t_maxSizeKiloByte = -1;
                                            }

                                            if (t_maxSizeKiloByte > 0)
                                            {

                                                // For example, a limit of 50 gives 51200 bytes.
                                                // Recompression only starts if the default-quality
                                                // JPEG is larger than that.
                                                int t_maxSizeBytes = t_maxSizeKiloByte * 1024;

                                                int compressionQualityTmp = 100;

                                                if (t_Bytes.Length > t_maxSizeBytes)
                                                {
                                                    // Re-encodes at quality 100, 95, 90 and so on,
                                                    // keeping the first result that fits the limit. If
                                                    // none fits, the attempt at quality 5 is the one
                                                    // sent, because the next step to 0 ends the loop.
                                                    // Each pass encodes the original bitmap, not the
                                                    // previous output, so quality loss does not build up
                                                    // across passes.
                                                    do
                                                    {
                                                        using (MemoryStream ms = new MemoryStream())
                                                        {
                                                            // Picks the installed codec whose format id is JPEG,
                                                            // so Save can take an explicit quality parameter.
                                                            ImageCodecInfo jpgEncoder = ImageCodecInfo.GetImageDecoders().FirstOrDefault(c => c.FormatID == ImageFormat.Jpeg.Guid);
                                                            EncoderParameters myEncoderParameters = new EncoderParameters(1);
                                                            myEncoderParameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, compressionQualityTmp);
                                                            t_bitmap.Save(ms, jpgEncoder, myEncoderParameters);
                                                            t_BytesCompressed = ms.ToArray();
                                                        }
                                                        compressionQualityTmp = compressionQualityTmp - 5;
                                                        if (t_BytesCompressed.Length <= t_maxSizeBytes)
                                                        {
                                                            break;
                                                        }
                                                    }
                                                    while (compressionQualityTmp > 0);
                                                }
                                                else
                                                {
                                                    // The default-quality JPEG already fits the limit,
                                                    // so it is used as-is without trying quality 100.
                                                    t_BytesCompressed = t_Bytes;
                                                }

                                            }
                                            else
                                            {
                                                t_BytesCompressed = t_Bytes;
                                            }




                                            // The header carries the size of the bytes that will
                                            // actually be sent, which is the compressed length
                                            // when recompression happened.
                                            string t_command = "PRINTIMG - " + System.DateTime.Now.Ticks.ToString() + " - " + t_BytesCompressed.Length.ToString() + System.Environment.NewLine;
                                            comSerial.Write(t_command);

                                            bool canRead = true;
                                            int t_loop = 0;
                                            string t_response = "";

                                            try
                                            {
                                                while (canRead)
                                                {
                                                    if (t_loop >= 500)
                                                    {
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        try
                                                        {

                                                            string t_read = comSerial.ReadLine();
                                                            if ((!String.IsNullOrWhiteSpace(t_read)))
                                                            {
                                                                t_response = t_read;
                                                                if (t_read.ToLower().ToString().Trim().Contains("ok") || t_read.ToLower().ToString().Trim().Contains("error"))
                                                                {
                                                                    t_response = "error";
                                                                    break;
                                                                }
                                                            }

                                                        }
                                                        catch (ObjectDisposedException)
                                                        {
                                                        }
                                                        catch { }
                                                        System.Threading.Thread.Sleep(10);
                                                    }
                                                    t_loop = t_loop + 1;
                                                }
                                            }
                                            catch { }

                                            // Same gate as in the 3.5-inch JPEG branch: data is
                                            // sent only after an "ok" or "error" reply. The
                                            // chunking and completion wait below follow the same
                                            // rules, applied to the possibly recompressed bytes.
                                            if (t_response.ToLower().ToString().Trim() == "ok" || t_response.ToLower().ToString().Trim() == "error")
                                            {
                                                int t_chunk = Convert.ToInt32(chunktxt.Text.ToString());
                                                int t_chunkdelay = Convert.ToInt32(chunkdelaytxt.Text.ToString());
                                                if (t_chunk <= 0)
                                                {
                                                    t_chunk = t_BytesCompressed.Length;
                                                }

                                                // sending data in chunks
                                                int bytesSent = 0;

                                                while (bytesSent < t_BytesCompressed.Length)
                                                {
                                                    int bytesToSend = Math.Min(t_chunk, t_BytesCompressed.Length - bytesSent);
                                                    comSerial.Write(t_BytesCompressed, bytesSent, bytesToSend);
                                                    if (t_chunkdelay > 0)
                                                    {
                                                        Thread.Sleep(t_chunkdelay);
                                                    }

                                                    bytesSent = bytesSent + t_chunk;
                                                }

                                                try
                                                {
                                                    while (canRead)
                                                    {
                                                        if (t_loop >= 500)
                                                        {
                                                            break;
                                                        }
                                                        else
                                                        {
                                                            try
                                                            {

                                                                string t_read = comSerial.ReadLine();
                                                                if ((!String.IsNullOrWhiteSpace(t_read)))
                                                                {
                                                                    t_response = t_read;
                                                                    if (t_read.ToLower().ToString().Trim().Contains("done") || t_read.ToLower().ToString().Trim().Contains("failed"))
                                                                    {
                                                                        break;
                                                                    }
                                                                }

                                                            }
                                                            catch (ObjectDisposedException)
                                                            {
                                                            }
                                                            catch { }
                                                            System.Threading.Thread.Sleep(10);
                                                        }
                                                        t_loop = t_loop + 1;
                                                    }
                                                }
                                                catch { }

                                                try
                                                {
                                                    // The audio request goes out only when the check box
                                                    // is set and only after the completion wait. It is
                                                    // written with no line terminator, and a failure
                                                    // here is ignored so the teardown still runs.
                                                    if (playaudiochk.Checked)
                                                    {
                                                        comSerial.Write("PLAY_AUDIO - 7 Inch - ZALTELIO-AUDIO.wav");
                                                    }
                                                }
                                                catch { }
                                            }
                                        }
                                        else
                                        {
                                            MessageBox.Show("Invalid chunk delay value");
                                        }

                                    }
                                    else
                                    {
                                        MessageBox.Show("Invalid chunk size value");
                                    }

                                    try
                                    {
                                        comSerial.Close();
                                    }
                                    catch { }
                                    try
                                    {
                                        comSerial.Dispose();
                                    }
                                    catch { }
                                    try
                                    {
                                        comSerial = null;
                                    }
                                    catch { }
                                }
                                else
                                {
                                    // An unmatched display type shows a message and returns focus
                                    // to the selector. The port built above was never opened in
                                    // this case.
                                    MessageBox.Show("Invalid display selection");
                                    tabControl1.SelectedTab = tabControl1.TabPages["GeneralTABPAGE"];
                                    displaysetcmb.Focus();
                                }
                            }
                            else
                            {
                                MessageBox.Show("Baudrate is invalid");
                                tabControl1.SelectedTab = tabControl1.TabPages["GeneralTABPAGE"];
                                baudratetxt.Focus();
                            }
                        }
                        else
                        {
                            MessageBox.Show("Comport selection required");
                            tabControl1.SelectedTab = tabControl1.TabPages["GeneralTABPAGE"];
                            comportcmb.Focus();
                        }
                    }
                    else
                    {
                        MessageBox.Show("Display welcome message required");
                        tabControl1.SelectedTab = tabControl1.TabPages["GeneralTABPAGE"];
                        welcometxt.Focus();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Lets through digits and control characters such as Backspace. Every other key is marked
        /// handled so it never reaches the box. Pasted text can still contain other characters,
        /// which is why the click handler parses the baud value with TryParse.
        /// </summary>
        private void baudratetxt_KeyPress(object sender, KeyPressEventArgs e)
        {
            if ((e.KeyChar >= '0') && (e.KeyChar <= '9'))
            {
            }
            else if ((char.IsControl(e.KeyChar)))
            {
            }
            else
            {
                e.Handled = true;
            }
        }
    }
}
