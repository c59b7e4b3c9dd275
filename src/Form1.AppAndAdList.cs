/*
 * Handles this form's events for shutdown, the register/dashboard link, the autostart checkbox, a
 * help text built from the port box, and editing of the advertisement media list. The exit button
 * raises GlobalStatic.checkAppIsNotClosing and waits for up to about ten seconds for
 * GlobalStatic.checkSerialWhenClose to clear. It then stops the timers, CentralTMSProcessor, the
 * players, the advertisement thread and the tray icon before ending the message loop. The three
 * remove handlers end with the same steps: they write the list box items to txtAd.txt in the
 * startup folder and reload GlobalStatic.advertisementArray from that file, so the list box, the
 * file and the array agree after each removal. Adding files changes only the list box.
 */
using MQTTnet;
using MQTTnet.Client;
using MQTTnet.Protocol;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;

namespace QrDisplayTray
{
    public partial class Form1 : Form
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The message handler is detached before the disconnect so that
            // client_MqttMsgPublishReceived gets no more messages while the client shuts down.
            // Each step has its own empty catch, so an exception in the first step, such as one
            // from a null mqttClient, does not skip the second.
            try
            {
                mqttClient.ApplicationMessageReceivedAsync -= client_MqttMsgPublishReceived;
            }
            catch { }
            try
            {
                // The task returned by DisconnectAsync is not awaited, so the form goes on closing
                // without waiting for the disconnect to finish. The catch only sees exceptions
                // thrown before the task is returned.
                mqttClient.DisconnectAsync();
            }
            catch { }


        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void exitbtn_Click(object sender, EventArgs e)
        {
            try
            {
                // The answer is stored in the form's DialogResult property. Only Yes goes on to
                // shut down; any other answer leaves everything running.
                DialogResult = MessageBox.Show(Tools.ReadVector("Are you sure you want to close the application ?"),
                Tools.ReadVector("Application Closing"),
                MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (DialogResult == DialogResult.Yes)
                {
                    try
                    {
                        // checkAppIsNotClosing is raised before the wait. The loop then checks
                        // checkSerialWhenClose every 100 ms, at most 100 times, and leaves as soon
                        // as it is false. For example, if it clears at 350 ms, the check at about
                        // 400 ms sees false and breaks. If it is still true after 100 tries,
                        // shutdown goes ahead anyway. The UI thread is blocked for the whole wait.
                        GlobalStatic.checkAppIsNotClosing = true;
                        int counter = 0;
                        while (counter < 100)
                        {
                            counter++;
                            if (GlobalStatic.checkSerialWhenClose == false)
                            {
                                break;
                            }
                            Thread.Sleep(100);
                        }
                    }
                    catch { }
                    try
                    {
                        // Each timer, processor and player is stopped in its own try, so an
                        // exception from one, such as a null reference, does not keep the later
                        // resources from being stopped.
                        tmslogtimer.Stop();
                    }
                    catch { }
                    try
                    {
                        serialchecktimer.Stop();
                    }
                    catch { }
                    try
                    {
                        tmsstatustimer.Stop();
                    }
                    catch { }
                    try
                    {
                        CentralTMSProcessor.Stop();
                    }
                    catch { }

                    try
                    {
                        if (GlobalStatic.player != null)
                        {
                            GlobalStatic.player.controls.stop();
                        }
                    }
                    catch { }
                    try
                    {
                        if (GlobalStatic.waveOut != null)
                        {
                            // waveOut is stopped before it and audioFileReader are disposed. The
                            // reader is disposed only when waveOut is not null.
                            GlobalStatic.waveOut.Stop();
                            GlobalStatic.waveOut.Dispose();
                            GlobalStatic.audioFileReader.Dispose();
                        }
                    }
                    catch { }
                    try
                    {
                        if (GlobalStatic.mediaControl != null)
                        {
                            GlobalStatic.mediaControl.Stop();
                        }
                    }
                    catch { }
                    try
                    {
                        // The thread is aborted only when it exists and is still alive.
                        // ThreadAbortException has its own empty catch placed ahead of the general
                        // one.
                        if (DisplayQr.advertisementThread != null && DisplayQr.advertisementThread.IsAlive)
                        {
                            DisplayQr.advertisementThread.Abort();
                        }
                    }
                    catch (ThreadAbortException) {}
                    catch { }

                    try
                    {
                        // Hiding the NotifyIcon before disposing it removes the icon from the
                        // notification area right away.
                        MyMenu.trayIcon.Visible = false;
                        MyMenu.trayIcon.Dispose();
                    }
                    catch { }

                    try
                    {
                        // ExitThread ends this thread's message loop, and Exit then closes all
                        // forms and message loops. Each call has its own catch, so a failure in
                        // the first still lets the second run.
                        Application.ExitThread();
                    }
                    catch (ThreadAbortException) { }
                    catch { }
                    try
                    {
                        Application.Exit();
                    }
                    catch (ThreadAbortException) {}
                    catch { }
                }
            }
            catch { }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void registerlinklbl_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // The label's current text chooses the window: if it matches the Dashboard text,
                // ignoring case, Dialog2 opens; otherwise Dialog opens.
                if (registerlinklbl.Text.ToString().ToLower() == Tools.ReadVector("Dashboard").ToLower())
                {
                    // Each dialog is created once and reused. A new one replaces it only when none
                    // exists yet or the old one has been disposed, as happens when a form shown
                    // with Show is closed.
                    if (GlobalStatic.Dia2 == null)
                    {
                        GlobalStatic.Dia2 = new Dialog2();
                    }
                    if (GlobalStatic.Dia2.IsDisposed == true)
                    {
                        GlobalStatic.Dia2 = new Dialog2();
                    }
                    GlobalStatic.Dia2.Show();
                }
                else
                {
                    if (GlobalStatic.Dia == null)
                    {
                        GlobalStatic.Dia = new Dialog();
                    }
                    if (GlobalStatic.Dia.IsDisposed == true)
                    {
                        GlobalStatic.Dia = new Dialog();
                    }
                    GlobalStatic.Dia.Show();
                }
                // After the dialog is shown, the label text is set from
                // GlobalStatic.Dia.AxActiveLock1.RegisteredUser: Dashboard when registered,
                // Register otherwise. The next click therefore opens the matching dialog. Any
                // exception here or above is shown in a message box.
                if (GlobalStatic.Dia.AxActiveLock1.RegisteredUser == true)
                {
                    registerlinklbl.Text = Tools.ReadVector("Dashboard");
                }
                else
                {
                    registerlinklbl.Text = Tools.ReadVector("Register");
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RegisterInStartup(bool addToStartup)
        {
            try
            {
                // The subkey path comes from Tools.ReadVector and is opened under
                // HKEY_CURRENT_USER with write access. Adding stores this assembly's file path as
                // the value data. Removing passes false, so a value that does not exist is not
                // treated as an error. If OpenSubKey returns null, the next key call throws and
                // the message box shows it.
                string appPath = Assembly.GetExecutingAssembly().Location;
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(Tools.ReadVector("Software\\Microsoft\\Windows\\CurrentVersion\\Run"), true);
                if (addToStartup)
                {
                    key.SetValue(Tools.ReadVector("Internet Vending"), appPath);
                }
                else
                {
                    key.DeleteValue(Tools.ReadVector("Internet Vending"), false);
                }
                key.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void porttxt_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // The whole help text is rebuilt from scratch on every change to porttxt. Clearing
                // it first keeps earlier versions of the port from piling up. Any exception while
                // building leaves the box empty.
                porthelptxt.Text = "";
                // Each statement reassigns porthelptxt.Text as the old text plus new pieces, so
                // the order of the statements is the order of the lines in the box.
                porthelptxt.Text = porthelptxt.Text.ToString() + Tools.ReadVector("To make this app_s start automatically after each windows restarts_") + System.Environment.NewLine;
                porthelptxt.Text = porthelptxt.Text.ToString() + Tools.ReadVector("create these text files in this directory with below content_") + System.Environment.NewLine;
                // Each block like this one appends two line breaks, then two pieces from
                // Tools.ReadVector separated by a line break, then two more line breaks, then the
                // echo piece followed directly by the port text. With a port of 8080, for example,
                // the block ends with the echo text and then 8080.
                porthelptxt.Text = porthelptxt.Text + System.Environment.NewLine + System.Environment.NewLine + Tools.ReadVector("%s_start startwin_bat content_") + System.Environment.NewLine + Tools.ReadVector("%s_ start ______ chrome-HOST_Default.lnk") + System.Environment.NewLine + System.Environment.NewLine + Tools.ReadVector("echo WScript.Sleep WScript.Arguments(0) >")
                    + porttxt.Text.ToString() + Tools.ReadVector("");
                porthelptxt.Text = porthelptxt.Text + System.Environment.NewLine + System.Environment.NewLine + Tools.ReadVector("%s_ start _________telvenex_browser-HOST_Default.lnk") + System.Environment.NewLine + Tools.ReadVector("%s_ start ______ chrome-HOST_Default.lnk") + System.Environment.NewLine + System.Environment.NewLine + Tools.ReadVector("echo WScript.Sleep WScript.Arguments(0) >")
                    + porttxt.Text.ToString() + Tools.ReadVector("");
                porthelptxt.Text = porthelptxt.Text + System.Environment.NewLine + System.Environment.NewLine + Tools.ReadVector("%s_ start ______ Internet Vending-HOST_Default.lnk") + System.Environment.NewLine + Tools.ReadVector("%s_ start ______ chrome-HOST_Default.lnk") + System.Environment.NewLine + System.Environment.NewLine + Tools.ReadVector("echo WScript.Sleep WScript.Arguments(0) >")
                    + porttxt.Text.ToString() + Tools.ReadVector("");
                porthelptxt.Text = porthelptxt.Text + System.Environment.NewLine + System.Environment.NewLine + Tools.ReadVector("") + System.Environment.NewLine + Tools.ReadVector("%s_ start ______ chrome-HOST_Default.lnk") + System.Environment.NewLine + System.Environment.NewLine + Tools.ReadVector("echo WScript.Sleep WScript.Arguments(0) >")
                    + porttxt.Text.ToString() + Tools.ReadVector("");
                porthelptxt.Text = porthelptxt.Text + System.Environment.NewLine + System.Environment.NewLine + Tools.ReadVector("") + System.Environment.NewLine + Tools.ReadVector("%s_ start ______ chrome-HOST_Default.lnk") + System.Environment.NewLine + System.Environment.NewLine + Tools.ReadVector("echo WScript.Sleep WScript.Arguments(0) >")
                    + porttxt.Text.ToString() + Tools.ReadVector("");
                porthelptxt.Text = porthelptxt.Text + System.Environment.NewLine + System.Environment.NewLine + Tools.ReadVector("%s_chrome with site specific app_-url http_127 0 0 1_ ") + System.Environment.NewLine + Tools.ReadVector("%s_ start ______ chrome-HOST_Default.lnk") + System.Environment.NewLine + System.Environment.NewLine + Tools.ReadVector("echo WScript.Sleep WScript.Arguments(0) >")
                    + porttxt.Text.ToString() + Tools.ReadVector("");
                porthelptxt.Text = porthelptxt.Text + System.Environment.NewLine + System.Environment.NewLine + Tools.ReadVector("") + System.Environment.NewLine + Tools.ReadVector("%s_ start ______ chrome-HOST_Default.lnk") + System.Environment.NewLine + System.Environment.NewLine + Tools.ReadVector("echo WScript.Sleep WScript.Arguments(0) >")
                    + porttxt.Text.ToString() + Tools.ReadVector("");
                porthelptxt.Text = porthelptxt.Text + System.Environment.NewLine + System.Environment.NewLine + Tools.ReadVector("") + System.Environment.NewLine + Tools.ReadVector("%s_ start ______ chrome-HOST_Default.lnk") + System.Environment.NewLine + System.Environment.NewLine + Tools.ReadVector("echo WScript.Sleep WScript.Arguments(0) >")
                    + porttxt.Text.ToString() + Tools.ReadVector("");
                porthelptxt.Text = porthelptxt.Text + System.Environment.NewLine + System.Environment.NewLine + Tools.ReadVector("") + System.Environment.NewLine + Tools.ReadVector("%s_ start ______ chrome-HOST_Default.lnk") + System.Environment.NewLine + System.Environment.NewLine + Tools.ReadVector("echo WScript.Sleep WScript.Arguments(0) >")
                    + porttxt.Text.ToString() + Tools.ReadVector("");
                porthelptxt.Text = porthelptxt.Text + System.Environment.NewLine + System.Environment.NewLine + Tools.ReadVector("") + System.Environment.NewLine + Tools.ReadVector("%s_ start ______ chrome-HOST_Default.lnk") + System.Environment.NewLine + System.Environment.NewLine + Tools.ReadVector("echo WScript.Sleep WScript.Arguments(0) >")
                    + porttxt.Text.ToString() + Tools.ReadVector("");
                porthelptxt.Text = porthelptxt.Text + System.Environment.NewLine + System.Environment.NewLine + Tools.ReadVector("") + System.Environment.NewLine + Tools.ReadVector("%s_ start ______ chrome-HOST_Default.lnk") + System.Environment.NewLine + System.Environment.NewLine + Tools.ReadVector("echo WScript.Sleep WScript.Arguments(0) >")
                    + porttxt.Text.ToString() + Tools.ReadVector("");
                porthelptxt.Text = porthelptxt.Text + System.Environment.NewLine + System.Environment.NewLine + Tools.ReadVector("") + System.Environment.NewLine + Tools.ReadVector("%s_ start ______ chrome-HOST_Default.lnk") + System.Environment.NewLine + System.Environment.NewLine + Tools.ReadVector("echo WScript.Sleep WScript.Arguments(0) >")
                    + porttxt.Text.ToString() + Tools.ReadVector("");
                porthelptxt.Text = porthelptxt.Text + System.Environment.NewLine + System.Environment.NewLine + Tools.ReadVector("") + System.Environment.NewLine + Tools.ReadVector("%s_ start ______ chrome-HOST_Default.lnk") + System.Environment.NewLine + System.Environment.NewLine + Tools.ReadVector("echo WScript.Sleep WScript.Arguments(0) >")
                    + porttxt.Text.ToString() + Tools.ReadVector("");
                porthelptxt.Text = porthelptxt.Text + System.Environment.NewLine + System.Environment.NewLine + Tools.ReadVector("") + System.Environment.NewLine + Tools.ReadVector("%s_ start ______ chrome-HOST_Default.lnk") + System.Environment.NewLine + System.Environment.NewLine + Tools.ReadVector("echo WScript.Sleep WScript.Arguments(0) >")
                    + porttxt.Text.ToString() + Tools.ReadVector("");
                // Three line breaks separate the blocks above from the second group that starts
                // here.
                porthelptxt.Text = porthelptxt.Text.ToString() + System.Environment.NewLine + System.Environment.NewLine + System.Environment.NewLine + Tools.ReadVector("") + System.Environment.NewLine;
                porthelptxt.Text = porthelptxt.Text.ToString() + Tools.ReadVector("create these text files in this directory with below content_") + System.Environment.NewLine;
                porthelptxt.Text = porthelptxt.Text + System.Environment.NewLine + System.Environment.NewLine + Tools.ReadVector("") + System.Environment.NewLine + Tools.ReadVector("%s_ start ______ chrome-HOST_Default.lnk");
                porthelptxt.Text = porthelptxt.Text + System.Environment.NewLine + System.Environment.NewLine + Tools.ReadVector("echo WScript.Sleep WScript.Arguments(0) >")
                    + porttxt.Text.ToString() + Tools.ReadVector("");
                // This block, and the one like it below, append the echo piece and the port text
                // seven times, one per line, with no line break after the seventh.
                porthelptxt.Text = porthelptxt.Text + System.Environment.NewLine + System.Environment.NewLine + Tools.ReadVector("") + System.Environment.NewLine + Tools.ReadVector("%s_ start ______ chrome-HOST_Default.lnk") + System.Environment.NewLine + System.Environment.NewLine
                    + Tools.ReadVector("echo WScript.Sleep WScript.Arguments(0) >") + porttxt.Text.ToString() + Tools.ReadVector("") + System.Environment.NewLine
                    + Tools.ReadVector("echo WScript.Sleep WScript.Arguments(0) >") + porttxt.Text.ToString() + Tools.ReadVector("") + System.Environment.NewLine
                    + Tools.ReadVector("echo WScript.Sleep WScript.Arguments(0) >") + porttxt.Text.ToString() + Tools.ReadVector("") + System.Environment.NewLine
                    + Tools.ReadVector("echo WScript.Sleep WScript.Arguments(0) >") + porttxt.Text.ToString() + Tools.ReadVector("") + System.Environment.NewLine
                    + Tools.ReadVector("echo WScript.Sleep WScript.Arguments(0) >") + porttxt.Text.ToString() + Tools.ReadVector("") + System.Environment.NewLine
                    + Tools.ReadVector("echo WScript.Sleep WScript.Arguments(0) >") + porttxt.Text.ToString() + Tools.ReadVector("") + System.Environment.NewLine
                    + Tools.ReadVector("echo WScript.Sleep WScript.Arguments(0) >") + porttxt.Text.ToString() + Tools.ReadVector("");
                // Appends two line breaks followed by five pieces separated by single line breaks.
                porthelptxt.Text = porthelptxt.Text + System.Environment.NewLine + System.Environment.NewLine + Tools.ReadVector("") + System.Environment.NewLine + Tools.ReadVector("") + System.Environment.NewLine + Tools.ReadVector("") + System.Environment.NewLine + Tools.ReadVector("") + System.Environment.NewLine + Tools.ReadVector("");
                porthelptxt.Text = porthelptxt.Text + System.Environment.NewLine + System.Environment.NewLine + Tools.ReadVector("") + System.Environment.NewLine + Tools.ReadVector("%s_ start ______ chrome-HOST_Default.lnk") + System.Environment.NewLine + System.Environment.NewLine
                    + Tools.ReadVector("echo WScript.Sleep WScript.Arguments(0) >") + porttxt.Text.ToString() + Tools.ReadVector("") + System.Environment.NewLine
                    + Tools.ReadVector("echo WScript.Sleep WScript.Arguments(0) >") + porttxt.Text.ToString() + Tools.ReadVector("") + System.Environment.NewLine
                    + Tools.ReadVector("echo WScript.Sleep WScript.Arguments(0) >") + porttxt.Text.ToString() + Tools.ReadVector("") + System.Environment.NewLine
                    + Tools.ReadVector("echo WScript.Sleep WScript.Arguments(0) >") + porttxt.Text.ToString() + Tools.ReadVector("") + System.Environment.NewLine
                    + Tools.ReadVector("echo WScript.Sleep WScript.Arguments(0) >") + porttxt.Text.ToString() + Tools.ReadVector("") + System.Environment.NewLine
                    + Tools.ReadVector("echo WScript.Sleep WScript.Arguments(0) >") + porttxt.Text.ToString() + Tools.ReadVector("") + System.Environment.NewLine
                    + Tools.ReadVector("echo WScript.Sleep WScript.Arguments(0) >") + porttxt.Text.ToString() + Tools.ReadVector("");
                porthelptxt.Text = porthelptxt.Text + System.Environment.NewLine + System.Environment.NewLine + Tools.ReadVector("") + System.Environment.NewLine + Tools.ReadVector("") + System.Environment.NewLine + Tools.ReadVector("") + System.Environment.NewLine + Tools.ReadVector("") + System.Environment.NewLine + Tools.ReadVector("");
            }
            catch { porthelptxt.Text = ""; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void autostartappchk_CheckedChanged(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void autostartappchk_Click(object sender, EventArgs e)
        {
            // The Click event runs after the box has toggled, so Checked is the state the user
            // asked for. Checked enables the scheduled task; unchecked stops it and then disables
            // it. Both branches then set the box from Program.CheckEnableScheduledTask, so it
            // shows what that check reports; for example, if enabling does not take, the box flips
            // back to unchecked.
            if (autostartappchk.Checked == true)
            {
                Program.EnableScheduledTask(true);
                if (Program.CheckEnableScheduledTask() == true)
                {
                    autostartappchk.CheckState = CheckState.Checked;
                }
                else
                {
                    autostartappchk.CheckState = CheckState.Unchecked;
                }
            }
            else
            {
                Program.StopScheduledTask(false);
                Program.DisableScheduledTask(true);
                if (Program.CheckEnableScheduledTask() == true)
                {
                    autostartappchk.CheckState = CheckState.Checked;
                }
                else
                {
                    autostartappchk.CheckState = CheckState.Unchecked;
                }
            }
        }

        /// <summary>
        /// Removes the selected entries, then writes the remaining list to txtAd.txt and
        /// reloads advertisementArray from it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void removetoolstripbtn_Click(object sender, EventArgs e)
        {
            try
            {
                // The indices are copied first because SelectedIndices changes while items are
                // being removed. Removing from the highest index down keeps the lower indices
                // valid: with 1 and 3 selected, item 3 goes first and then item 1.
                List<int> selectedIndices = new List<int>();
                foreach (int i in advertisementlist.SelectedIndices)
                {
                    selectedIndices.Add(i);
                }
                for (int i = selectedIndices.Count - 1; i >= 0; i--)
                {
                    advertisementlist.Items.RemoveAt(selectedIndices[i]);
                }
                advertisementlist.ClearSelected();
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
            try
            {
                // When the list is empty, the file is emptied and a new empty list is assigned.
                // Otherwise the items are written one per line and read back, so
                // advertisementArray holds exactly what the file holds; an item that contains a
                // line break becomes two entries. Errors here are swallowed, so a failed write can
                // leave the file different from the list box.
                if (advertisementlist.Items.Count > 0)
                {
                    string[] data = new string[advertisementlist.Items.Count];
                    for (int k = 0; k < advertisementlist.Items.Count; k++)
                    {
                        data[k] = advertisementlist.Items[k].ToString();
                    }
                    File.WriteAllLines(Application.StartupPath + Tools.ReadVector("\\txtAd.txt"), data);
                    GlobalStatic.advertisementArray = File.ReadAllLines(Application.StartupPath + Tools.ReadVector("\\txtAd.txt")).ToList();
                }
                else
                {
                    File.WriteAllText(Application.StartupPath + Tools.ReadVector("\\txtAd.txt"), "");
                    GlobalStatic.advertisementArray = new List<string>();
                }
            }
            catch { }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void removealltoolstripbtn_Click(object sender, EventArgs e)
        {
            try
            {
                // After Clear the count is zero, so the step below takes the empty branch:
                // txtAd.txt is emptied and advertisementArray is set to a new empty list.
                advertisementlist.Items.Clear();
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
            try
            {
                if (advertisementlist.Items.Count > 0)
                {
                    string[] data = new string[advertisementlist.Items.Count];
                    for (int k = 0; k < advertisementlist.Items.Count; k++)
                    {
                        data[k] = advertisementlist.Items[k].ToString();
                    }
                    File.WriteAllLines(Application.StartupPath + Tools.ReadVector("\\txtAd.txt"), data);
                    GlobalStatic.advertisementArray = File.ReadAllLines(Application.StartupPath + Tools.ReadVector("\\txtAd.txt")).ToList();
                }
                else
                {
                    File.WriteAllText(Application.StartupPath + Tools.ReadVector("\\txtAd.txt"), "");
                    GlobalStatic.advertisementArray = new List<string>();
                }
            }
            catch { }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void removenotexisttoolstripbtn_Click(object sender, EventArgs e)
        {
            try
            {
                // Collects the indices of items whose text does not name an existing file.
                // File.Exists returns false for empty or invalid paths, so those items are removed
                // as well.
                List<int> missingIndices = new List<int>();
                for (int k = 0; k < advertisementlist.Items.Count; k++)
                {
                    try
                    {
                        if (File.Exists(advertisementlist.Items[k].ToString()) == false)
                        {
                            missingIndices.Add(k);
                        }
                    }
                    catch { }
                }
                if (missingIndices.Count > 0)
                {
                    // Removing from the highest index down keeps the indices still to be removed
                    // pointing at the right items.
                    for (int i = missingIndices.Count - 1; i >= 0; i--)
                    {
                        advertisementlist.Items.RemoveAt(missingIndices[i]);
                    }
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
            try
            {
                // The same steps as in removetoolstripbtn_Click: write the remaining items to
                // txtAd.txt and reload advertisementArray from the file.
                if (advertisementlist.Items.Count > 0)
                {
                    string[] data = new string[advertisementlist.Items.Count];
                    for (int k = 0; k < advertisementlist.Items.Count; k++)
                    {
                        data[k] = advertisementlist.Items[k].ToString();
                    }
                    File.WriteAllLines(Application.StartupPath + Tools.ReadVector("\\txtAd.txt"), data);
                    GlobalStatic.advertisementArray = File.ReadAllLines(Application.StartupPath + Tools.ReadVector("\\txtAd.txt")).ToList();
                }
                else
                {
                    File.WriteAllText(Application.StartupPath + Tools.ReadVector("\\txtAd.txt"), "");
                    GlobalStatic.advertisementArray = new List<string>();
                }
            }
            catch { }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void settimeadvertisementtxt_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                // Only digits and control characters such as Backspace reach the text box. Any
                // other key is marked Handled and dropped.
                if ((e.KeyChar < '0' || e.KeyChar > '9'))
                {
                    if (!Char.IsControl(e.KeyChar))
                    {
                        e.Handled = true;
                    }
                }
            }
            catch { }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void settimebetweenimagettxt_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                // Uses the same digit-only filter as settimeadvertisementtxt_KeyPress.
                if ((e.KeyChar < '0' || e.KeyChar > '9'))
                {
                    if (!Char.IsControl(e.KeyChar))
                    {
                        e.Handled = true;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Adds every file chosen, in the order the dialog returns them. Duplicates are not
        /// checked, and this handler does not write txtAd.txt.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void addtoolstripbtn_Click(object sender, EventArgs e)
        {
            try
            {
                using (OpenFileDialog openFileDialog1 = new OpenFileDialog())
                {
                    openFileDialog1.Filter = Tools.ReadVector("Jpg files (*.jpg)|*.jpg|Jpeg files (*.jpeg)|*.jpeg|Png files (*.png)|*.png|Gif files (*.gif)|*.gif|Video Files (*.mp4)|*.mp4|         All Files (*.*)|*.*");
                    openFileDialog1.Title = Tools.ReadVector("Select media files for advertisements");
                    // Multiselect lets one dialog add several files. If Add fails for one file,
                    // that file is skipped and the remaining files are still added.
                    openFileDialog1.Multiselect = true;
                    if (openFileDialog1.ShowDialog() == DialogResult.OK)
                    {
                        String[] files = openFileDialog1.FileNames;
                        if (files != null && files.Length > 0)
                        {
                            foreach (String file in files)
                            {
                                try
                                {
                                    advertisementlist.Items.Add(file);
                                }
                                catch { }
                            }
                        }
                    }
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void onqradvertisementchk_CheckedChanged(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void applicationtabpage_Click(object sender, EventArgs e)
        {
        }
    }    
}
