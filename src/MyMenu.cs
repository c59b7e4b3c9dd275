/*
 * Builds the tray icon's context menu and keeps it in step with global state through static
 * MenuItem fields that every method here shares. SetTrayIcon creates the NotifyIcon and routes
 * mouse presses: a left press opens the Form1 window and a right press calls Refresh. Set unhooks
 * and rehooks every Click handler, copies GlobalStatic flags, listener, serial, central TMS,
 * registration and settings-table state into check marks, captions and enabled states, then
 * assembles the submenus and top-level items. Refresh repeats the state copy without rewiring.
 * Click handlers flip a GlobalStatic flag together with its check mark and persist it, start or
 * stop subsystems, or shut the application down.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Management;
using System.Net.Sockets;
using System.Diagnostics;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Data.SQLite;
using System.Runtime.CompilerServices;

namespace QrDisplayTray
{
    /// <summary>
    /// Only static members are declared, so everything is reached through the type itself and the
    /// menu state lasts for the whole process rather than per instance.
    /// </summary>
    public class MyMenu
    {
        /// <summary>
        /// All menu items are static and shared, so Set, Refresh and the click handlers all change the
        /// same instances.
        /// </summary>
        public static ContextMenu contextMenu = new ContextMenu();
        /// <summary>
        /// The doubled ampersand makes WinForms show one literal "&amp;" in the caption; a single
        /// one would instead underline the next character as a keyboard mnemonic.
        /// </summary>
        public static MenuItem portMenuItem = new MenuItem("Start && Stop Listener");
        public static MenuItem comPortMenuItem = new MenuItem("Com Port Setting");
        public static MenuItem centralTMSMenuItem = new MenuItem("Central TMS");
        public static MenuItem volumeControlMenuItem = new MenuItem("Volume Control");
        public static MenuItem productMenuItem = new MenuItem("Product");
        /// <summary>
        /// The caption is the assembly's product version; Set disables the item, so it serves as a
        /// read-only line under Product.
        /// </summary>
        public static MenuItem versionMenuItem = new MenuItem(Application.ProductVersion);
        public static MenuItem advertisementMenuItem = new MenuItem("Advertisement On Screen");
        public static MenuItem voiceMenuItem = new MenuItem("Voice QR Response");
        public static MenuItem dqrLoaderMenuItem = new MenuItem("D-QR Loader On Screen");
        /// <summary>
        /// Set and Refresh overwrite these captions as "Port: " plus GlobalStatic.comPort and "Baud
        /// Rate: " plus GlobalStatic.baudrate, so the starting texts are only seen before Set runs.
        /// </summary>
        public static MenuItem comPortNameMenuItem = new MenuItem("Port");
        public static MenuItem comPortBaudrateMenuItem = new MenuItem("Baud Rate");
        /// <summary>
        /// The caption switches between "Connect" and "Disconnect" depending on whether the serial
        /// port of the active serial type is open; ComPortConnectMenuItem_Click also sets it after
        /// acting.
        /// </summary>
        public static MenuItem comPortConnectMenuItem = new MenuItem("Connect");

        /// <summary>
        /// Set and Refresh enable exactly one of Register and UnRegister from
        /// GlobalStatic.Dia.AxActiveLock1.RegisteredUser, unless reading that value throws.
        /// </summary>
        public static MenuItem registerMenuItem = new MenuItem("Register...");
        public static MenuItem unRegisterMenuItem = new MenuItem("UnRegister...");
        /// <summary>
        /// Auto Start sits in the listener submenu. Whenever Set or Refresh runs, its check mark
        /// comes from the settings table, not from GlobalStatic.autoStart.
        /// </summary>
        public static MenuItem autoStartMenuItem = new MenuItem("Auto Start");
        /// <summary>
        /// Set and Refresh refill this submenu from GlobalStatic.records on every call; its child
        /// items have no Click handlers.
        /// </summary>
        public static MenuItem recordsHistoryMenuItem = new MenuItem("Records History");
        public static MenuItem settingMenuItem = new MenuItem("Setting");
        public static MenuItem exitMenuItem = new MenuItem("Exit");
        /// <summary>
        /// Start and Stop are kept mutually exclusive. One is enabled and the other disabled,
        /// depending on whether MyHttpListener._listener exists and is listening.
        /// </summary>
        public static MenuItem startMenuItem = new MenuItem("Start");
        public static MenuItem stopMenuItem = new MenuItem("Stop");

        /// <summary>
        /// These are the six advertisement toggles. Each check mark mirrors one
        /// GlobalStatic.advertisementon flag, and its own handler flips the two together.
        /// </summary>
        public static MenuItem advertisementQrMenuItem = new MenuItem("On Qr");
        public static MenuItem advertisementSuccessMenuItem = new MenuItem("On Success");
        public static MenuItem advertisementFailMenuItem = new MenuItem("On Fail");
        public static MenuItem advertisementPendingMenuItem = new MenuItem("On Pending");
        public static MenuItem advertisementWelcomeMenuItem = new MenuItem("On Welcome");
        public static MenuItem advertisementCancelMenuItem = new MenuItem("On Cancel");

        /// <summary>
        /// These are the six loader toggles, mirroring GlobalStatic.dqrqr, dqrsuccess, dqrpending,
        /// dqrwelcome, dqrfail and dqrcancel.
        /// </summary>
        public static MenuItem dqrLoaderQrMenuItem = new MenuItem("On Qr");
        public static MenuItem dqrLoaderSuccessMenuItem = new MenuItem("On Success");
        public static MenuItem dqrLoaderFailMenuItem = new MenuItem("On Fail");
        public static MenuItem dqrLoaderPendingMenuItem = new MenuItem("On Pending");
        public static MenuItem dqrLoaderWelcomeMenuItem = new MenuItem("On Welcome");
        public static MenuItem dqrLoaderCancelMenuItem = new MenuItem("On Cancel");

        /// <summary>
        /// These are the six voice toggles, mirroring GlobalStatic.voiceqr, voicesuccess,
        /// voicepending, voicewelcome, voicefail and voicecancel.
        /// </summary>
        public static MenuItem voiceQrMenuItem = new MenuItem("On Qr");
        public static MenuItem voiceSuccessMenuItem = new MenuItem("On Success");
        public static MenuItem voiceFailMenuItem = new MenuItem("On Fail");
        public static MenuItem voicePendingMenuItem = new MenuItem("On Pending");
        public static MenuItem voiceWelcomeMenuItem = new MenuItem("On Welcome");
        public static MenuItem voiceCancelMenuItem = new MenuItem("On Cancel");

        /// <summary>
        /// The central TMS Start and Stop items are enabled from CentralTMSProcessor.isOpen: Start
        /// only when it is not open, Stop only when it is.
        /// </summary>
        public static MenuItem centralTMSStartMenuItem = new MenuItem("Start");
        public static MenuItem centralTMSStopMenuItem = new MenuItem("Stop");
        /// <summary>
        /// Both name items start as "N/A", and Set and Refresh always leave them disabled, so they
        /// only display GlobalStatic.tmsPosName and tmsMerchantName.
        /// </summary>
        public static MenuItem centralTMSPosName = new MenuItem("N/A");
        public static MenuItem centralTMSMerchantName = new MenuItem("N/A");
        /// <summary>
        /// This stays null until SetTrayIcon assigns it. Each SetTrayIcon call replaces it with a
        /// new NotifyIcon, and ExitMenuItem_Click hides and disposes whichever one it holds.
        /// </summary>
        public static NotifyIcon trayIcon;
        /// <summary>
        /// Holds the icon built from the embedded resource; every SetTrayIcon call reassigns it.
        /// </summary>
        public static System.Drawing.Icon icon;

        /// <summary>
        /// The text is taken from GlobalStatic.port when the class is first initialized. Set and
        /// Refresh update it again later.
        /// </summary>
        public static MenuItem listenerPortMenuItem = new MenuItem(GlobalStatic.port.ToString());

        /// <summary>
        /// NoInlining is applied to every method in this class. It keeps each method out of JIT
        /// inlining, so each one appears as its own frame, for example in the stack traces written
        /// to the log.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetTrayIcon()
        {
            try
            {
                // The resource is a Bitmap: GetHicon turns it into a Win32 icon handle, and
                // Icon.FromHandle wraps that handle so NotifyIcon can display it.
                icon = System.Drawing.Icon.FromHandle(QrDisplayTray.Properties.Resources.pc_with_qr_code_concept_colored_icon_vector__1_.GetHicon());

                // Visible is set in the initializer, so the icon shows in the notification area as
                // soon as it is created.
                trayIcon = new NotifyIcon { Icon = icon, Visible = true };

                try
                {
                    // The NotifyIcon was just created, so no handler is attached yet, and removing
                    // a delegate that was never added does nothing. The pair therefore leaves
                    // exactly one MouseDown subscription.
                    trayIcon.MouseDown -= new MouseEventHandler(TrayIcon_MouseClick);
                }
                catch { }

                // MouseDown fires for every mouse button, so both left and right presses reach
                // TrayIcon_MouseClick, which tells them apart.
                trayIcon.MouseDown += new MouseEventHandler(TrayIcon_MouseClick);
            }
            catch (Exception ex)
            {
                // Any failure, such as the resource conversion throwing, is only shown to the
                // user; trayIcon keeps whatever was assigned before the failure.
                MessageBox.Show(ex.Message);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AutoStartMenuItem_Click(object sender, EventArgs e)
        {
            // The click flips the current check state and the autoStart flag together, then writes
            // "Off" or "On" through Database.ExecuteSql.
            try
            {
                // The direction comes from the check mark, not from GlobalStatic.autoStart. Set
                // and Refresh derive that check mark from the settings table, so the click starts
                // from the stored value.
                if (autoStartMenuItem.Checked)
                {
                    // The flag and check mark change before the write, so they stay changed even
                    // when the write reports no rows or throws.
                    GlobalStatic.autoStart = false;
                    autoStartMenuItem.Checked = false;

                    // The return value is treated as a count: 1 or more shows the restart notice,
                    // while 0 or a negative value shows the failure message.
                    if (Database.ExecuteSql("settings", "key", "Off") >= 1)
                    {
                        // The notice asks for a restart; this handler itself does not start or
                        // stop the listener.
                        MessageBox.Show("Close and reload the application to reset Auto Start");
                    }
                    else
                    {
                        MessageBox.Show("Something went wrong while updating Auto start");
                    }
                }
                else
                {
                    GlobalStatic.autoStart = true;
                    autoStartMenuItem.Checked = true;

                    if (Database.ExecuteSql("settings", "key", "On") >= 1)
                    {
                        MessageBox.Show("Close and reload the application to reset Auto Start");
                    }
                    else
                    {
                        MessageBox.Show("Something went wrong while updating Auto start");
                    }
                }

            }
            catch (Exception ex)
            {
                // An exception from ExecuteSql arrives here after the flag and check mark have
                // already been flipped.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Set does the full build: it rewires all handlers, copies current state into the items,
        /// and attaches every submenu and top-level item to contextMenu. Refresh repeats only the
        /// state copy and the records list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Set()
        {
            try
            {
                // All 29 removals in this block are matched by additions further down. Removing an
                // absent delegate does nothing, so each item ends with exactly one subscription
                // from Set to its handler, whether Set runs once or many times.
                settingMenuItem.Click -= new EventHandler(SettingMenuItem_Click);
            }
            catch { }

            try
            {
                // A new EventHandler over the same static method compares equal to the one
                // attached earlier, and that equality is what lets -= find and remove the earlier
                // subscription.
                registerMenuItem.Click -= new EventHandler(RegisterMenuItem_Click);
            }
            catch { }

            try
            {
                unRegisterMenuItem.Click -= new EventHandler(UnRegisterMenuItem_Click);
            }
            catch { }

            try
            {
                startMenuItem.Click -= new EventHandler(StartMenuItem_Click);
            }
            catch { }

            try
            {
                volumeControlMenuItem.Click -= new EventHandler(VolumeControlMenuItem_Click);
            }
            catch { }

            try
            {
                comPortConnectMenuItem.Click -= new EventHandler(ComPortConnectMenuItem_Click);
            }
            catch { }

            try
            {
                autoStartMenuItem.Click -= new EventHandler(AutoStartMenuItem_Click);
            }
            catch { }

            try
            {
                advertisementQrMenuItem.Click -= new EventHandler(AdvertisementQrMenuItem_Click);
            }
            catch { }

            try
            {
                advertisementCancelMenuItem.Click -= new EventHandler(AdvertisementCancelMenuItem_Click);
            }
            catch { }

            try
            {
                advertisementPendingMenuItem.Click -= new EventHandler(AdvertisementPendingMenuItem_Click);
            }
            catch { }


            try
            {
                advertisementWelcomeMenuItem.Click -= new EventHandler(AdvertisementWelcomeMenuItem_Click);
            }
            catch { }

            try
            {
                advertisementSuccessMenuItem.Click -= new EventHandler(AdvertisementSuccessMenuItem_Click);
            }
            catch { }

            try
            {
                advertisementFailMenuItem.Click -= new EventHandler(AdvertisementFailMenuItem_Click);
            }
            catch { }

            try
            {
                voiceQrMenuItem.Click -= new EventHandler(VoiceQrMenuItem_Click);

            }
            catch { }

            try
            {
                voiceCancelMenuItem.Click -= new EventHandler(VoiceCancelMenuItem_Click);
            }
            catch { }

            try
            {
                voicePendingMenuItem.Click -= new EventHandler(VoicePendingMenuItem_Click);
            }
            catch { }

            try
            {
                voiceWelcomeMenuItem.Click -= new EventHandler(VoiceWelcomeMenuItem_Click);
            }
            catch { }

            try
            {
                voiceSuccessMenuItem.Click -= new EventHandler(VoiceSuccessMenuItem_Click);
            }
            catch { }

            try
            {
                voiceFailMenuItem.Click -= new EventHandler(VoiceFailMenuItem_Click);
            }
            catch { }

            // Loader handlers are detached in the same way, one try block each, so one removal
            // failing cannot stop the next ones.
            try
            {
                dqrLoaderQrMenuItem.Click -= new EventHandler(DQRLoaderQrMenuItem_Click);

            }
            catch { }

            try
            {
                dqrLoaderCancelMenuItem.Click -= new EventHandler(DQRLoaderCancelMenuItem_Click);
            }
            catch { }

            try
            {
                dqrLoaderPendingMenuItem.Click -= new EventHandler(DQRLoaderPendingMenuItem_Click);
            }
            catch { }

            try
            {
                dqrLoaderWelcomeMenuItem.Click -= new EventHandler(DQRLoaderWelcomeMenuItem_Click);
            }
            catch { }


            try
            {
                dqrLoaderSuccessMenuItem.Click -= new EventHandler(DQRLoaderSuccessMenuItem_Click);
            }
            catch { }

            try
            {
                dqrLoaderFailMenuItem.Click -= new EventHandler(DQRLoaderFailMenuItem_Click);
            }
            catch { }

            try
            {
                centralTMSStartMenuItem.Click -= new EventHandler(CentralTMSStartMenuItem_Click);
            }
            catch { }

            try
            {
                centralTMSStopMenuItem.Click -= new EventHandler(CentralTMSStopMenuItem_Click);
            }
            catch { }

            try
            {
                stopMenuItem.Click -= new EventHandler(StopMenuItem_Click);
            }
            catch { }

            try
            {
                exitMenuItem.Click -= new EventHandler(ExitMenuItem_Click);
            }
            catch { }






            // Handlers are reattached only after every removal above, so by the end each item
            // holds one subscription to its handler.
            try
            {
                registerMenuItem.Click += new EventHandler(RegisterMenuItem_Click);
            }
            catch { }

            try
            {
                unRegisterMenuItem.Click += new EventHandler(UnRegisterMenuItem_Click);
            }
            catch { }

            // The order of these additions has no effect on the menu; display order is fixed by
            // the MenuItems.Add calls further down.
            volumeControlMenuItem.Click += new EventHandler(VolumeControlMenuItem_Click);
            comPortConnectMenuItem.Click += new EventHandler(ComPortConnectMenuItem_Click);
            settingMenuItem.Click += new EventHandler(SettingMenuItem_Click);
            autoStartMenuItem.Click += new EventHandler(AutoStartMenuItem_Click);
            advertisementQrMenuItem.Click += new EventHandler(AdvertisementQrMenuItem_Click);
            advertisementCancelMenuItem.Click += new EventHandler(AdvertisementCancelMenuItem_Click);
            advertisementPendingMenuItem.Click += new EventHandler(AdvertisementPendingMenuItem_Click);
            advertisementWelcomeMenuItem.Click += new EventHandler(AdvertisementWelcomeMenuItem_Click);
            advertisementSuccessMenuItem.Click += new EventHandler(AdvertisementSuccessMenuItem_Click);
            advertisementFailMenuItem.Click += new EventHandler(AdvertisementFailMenuItem_Click);

            voiceQrMenuItem.Click += new EventHandler(VoiceQrMenuItem_Click);
            voiceCancelMenuItem.Click += new EventHandler(VoiceCancelMenuItem_Click);
            voicePendingMenuItem.Click += new EventHandler(VoicePendingMenuItem_Click);
            voiceWelcomeMenuItem.Click += new EventHandler(VoiceWelcomeMenuItem_Click);
            voiceSuccessMenuItem.Click += new EventHandler(VoiceSuccessMenuItem_Click);
            voiceFailMenuItem.Click += new EventHandler(VoiceFailMenuItem_Click);

            dqrLoaderQrMenuItem.Click += new EventHandler(DQRLoaderQrMenuItem_Click);
            dqrLoaderCancelMenuItem.Click += new EventHandler(DQRLoaderCancelMenuItem_Click);
            dqrLoaderPendingMenuItem.Click += new EventHandler(DQRLoaderPendingMenuItem_Click);
            dqrLoaderWelcomeMenuItem.Click += new EventHandler(DQRLoaderWelcomeMenuItem_Click);
            dqrLoaderSuccessMenuItem.Click += new EventHandler(DQRLoaderSuccessMenuItem_Click);
            dqrLoaderFailMenuItem.Click += new EventHandler(DQRLoaderFailMenuItem_Click);



            // After acting, the Start and Stop handlers re-read the listener state themselves to
            // set their enabled flags.
            startMenuItem.Click += new EventHandler(StartMenuItem_Click);
            stopMenuItem.Click += new EventHandler(StopMenuItem_Click);
            exitMenuItem.Click += new EventHandler(ExitMenuItem_Click);


            try
            {
                centralTMSStartMenuItem.Click += new EventHandler(CentralTMSStartMenuItem_Click);

            }
            catch { }

            try
            {
                centralTMSStopMenuItem.Click += new EventHandler(CentralTMSStopMenuItem_Click);
            }
            catch { }

            #region "Logs Menu"
            #region "Port Menu"
            // Start is enabled only when no listener object exists or it is not listening, and
            // Stop only when it is listening, so exactly one of them is enabled. For example, a
            // non-null _listener with IsListening true gives Start disabled and Stop enabled.
            try
            {
                if (MyHttpListener._listener != null)
                {
                    if (MyHttpListener._listener.IsListening == true)
                    {
                        startMenuItem.Enabled = false;
                        stopMenuItem.Enabled = true;
                    }
                    else
                    {
                        startMenuItem.Enabled = true;
                        stopMenuItem.Enabled = false;
                    }
                }
                else
                {
                    startMenuItem.Enabled = true;
                    stopMenuItem.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                // The log entry is a newline and timestamp, then a location label, then the
                // message, exception type and stack trace on separate lines. The inner catch stops
                // a logging failure from skipping the message box and fallback below.
                try
                {
                    Writer.Write(Environment.NewLine + DateTime.Now + Environment.NewLine + "Function: MyMenu -> Set(), Listener to value WARNING" + Environment.NewLine
                        + ex.Message.ToString() + Environment.NewLine + ex.GetType() + Environment.NewLine + ex.StackTrace.ToString());
                }
                catch { }
                MessageBox.Show(ex.Message);
                // After an error, the items fall back to the not-listening layout: Start enabled,
                // Stop disabled.
                startMenuItem.Enabled = true;
                stopMenuItem.Enabled = false;
            }
            #endregion "Port Menu"

            #region "Central TMS Menu"
            // The central TMS section uses the same one-of-two rule, driven by
            // CentralTMSProcessor.isOpen, with the same not-running fallback on error.
            try
            {
                if (CentralTMSProcessor.isOpen == true)
                {
                    centralTMSStartMenuItem.Enabled = false;
                    centralTMSStopMenuItem.Enabled = true;
                }
                else
                {
                    centralTMSStartMenuItem.Enabled = true;
                    centralTMSStopMenuItem.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    Writer.Write(Environment.NewLine + DateTime.Now + Environment.NewLine + "Function: MyMenu -> Set(), Listener to value WARNING" + Environment.NewLine
                        + ex.Message.ToString() + Environment.NewLine + ex.GetType() + Environment.NewLine + ex.StackTrace.ToString());
                }
                catch { }
                MessageBox.Show(ex.Message);
                centralTMSStartMenuItem.Enabled = true;
                centralTMSStopMenuItem.Enabled = false;
            }
            #endregion "Central TMS Menu"


            #region "Auto Start Menu"
            try
            {
                // The empty DataTable is immediately replaced by the result of Database.Select.
                DataTable table = new DataTable();
                table = Database.Select("SELECT * FROM settings;");
                // "Off" is used when no row has "key" in column4, so a missing row leaves Auto
                // Start unchecked.
                string value = "Off";
                // Every row is scanned without breaking, so if several rows match, the last one's
                // column5 wins. Matching trims and lowercases column4, so " Key " also matches.
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    // The per-row try stops one unreadable row from ending the scan. A DBNull cell
                    // converts to an empty string and simply does not match.
                    try
                    {
                        if (table.Rows[i]["column4"].ToString().Trim().ToLower() == "key")
                        {
                            value = table.Rows[i]["column5"].ToString().Trim();
                        }
                    }
                    catch { }
                }
                // The comparison trims and ignores case: "On" or " ON " checks the item, while
                // "Off", an empty value or any other text leaves it unchecked.
                if (value.Trim().ToLower() == "on")
                {
                    autoStartMenuItem.Checked = true;
                }
                else
                {
                    autoStartMenuItem.Checked = false;
                }

            }
            catch
            {
                // Any failure in Select or in reading the table, including a null result, leaves
                // Auto Start unchecked.
                autoStartMenuItem.Checked = false;
            }
            #endregion "Auto Start Menu"
            #endregion "Logs Menu"

            #region "Advertisement Configuration Menu"
            // Each advertisement check mark is copied straight from its flag. Refresh runs the
            // same six assignments, so the two copies have to change together.
            if (GlobalStatic.advertisementonqr == true)
            {
                advertisementQrMenuItem.Checked = true;
            }
            else
            {
                advertisementQrMenuItem.Checked = false;
            }

            if (GlobalStatic.advertisementonsuccess == true)
            {
                advertisementSuccessMenuItem.Checked = true;
            }
            else
            {
                advertisementSuccessMenuItem.Checked = false;
            }

            if (GlobalStatic.advertisementonpending == true)
            {
                advertisementPendingMenuItem.Checked = true;
            }
            else
            {
                advertisementPendingMenuItem.Checked = false;
            }

            if (GlobalStatic.advertisementonwelcome == true)
            {
                advertisementWelcomeMenuItem.Checked = true;
            }
            else
            {
                advertisementWelcomeMenuItem.Checked = false;
            }

            if (GlobalStatic.advertisementonfail == true)
            {
                advertisementFailMenuItem.Checked = true;
            }
            else
            {
                advertisementFailMenuItem.Checked = false;
            }

            if (GlobalStatic.advertisementoncancel == true)
            {
                advertisementCancelMenuItem.Checked = true;
            }
            else
            {
                advertisementCancelMenuItem.Checked = false;
            }
            #endregion "Advertisement Configuration Menu"



            #region "Voice Configuratin Menu"
            // The voice check marks follow the same flag-to-check copy as the advertisement group.
            if (GlobalStatic.voiceqr == true)
            {
                voiceQrMenuItem.Checked = true;
            }
            else
            {
                voiceQrMenuItem.Checked = false;
            }

            if (GlobalStatic.voicesuccess == true)
            {
                voiceSuccessMenuItem.Checked = true;
            }
            else
            {
                voiceSuccessMenuItem.Checked = false;
            }

            if (GlobalStatic.voicepending == true)
            {
                voicePendingMenuItem.Checked = true;
            }
            else
            {
                voicePendingMenuItem.Checked = false;
            }

            if (GlobalStatic.voicewelcome == true)
            {
                voiceWelcomeMenuItem.Checked = true;
            }
            else
            {
                voiceWelcomeMenuItem.Checked = false;
            }

            if (GlobalStatic.voicefail == true)
            {
                voiceFailMenuItem.Checked = true;
            }
            else
            {
                voiceFailMenuItem.Checked = false;
            }

            if (GlobalStatic.voicecancel == true)
            {
                voiceCancelMenuItem.Checked = true;
            }
            else
            {
                voiceCancelMenuItem.Checked = false;
            }
            #endregion "Voice Configuratin Menu"

            #region "D-QR Configuration Menu"
            // The loader check marks use the same copy, one assignment per flag.
            if (GlobalStatic.dqrqr == true)
            {
                dqrLoaderQrMenuItem.Checked = true;
            }
            else
            {
                dqrLoaderQrMenuItem.Checked = false;
            }

            if (GlobalStatic.dqrsuccess == true)
            {
                dqrLoaderSuccessMenuItem.Checked = true;
            }
            else
            {
                dqrLoaderSuccessMenuItem.Checked = false;
            }

            if (GlobalStatic.dqrpending == true)
            {
                dqrLoaderPendingMenuItem.Checked = true;
            }
            else
            {
                dqrLoaderPendingMenuItem.Checked = false;
            }

            if (GlobalStatic.dqrwelcome == true)
            {
                dqrLoaderWelcomeMenuItem.Checked = true;
            }
            else
            {
                dqrLoaderWelcomeMenuItem.Checked = false;
            }

            if (GlobalStatic.dqrfail == true)
            {
                dqrLoaderFailMenuItem.Checked = true;
            }
            else
            {
                dqrLoaderFailMenuItem.Checked = false;
            }

            if (GlobalStatic.dqrcancel == true)
            {
                dqrLoaderCancelMenuItem.Checked = true;
            }
            else
            {
                dqrLoaderCancelMenuItem.Checked = false;
            }
            #endregion "D-QR Configuration Menu"

            #region "COM Port Setting Menu"
            // The captions are rebuilt on each call. For example, comPort "COM3" and baudrate 9600
            // give "Port: COM3" and "Baud Rate: 9600"; a null comPort yields "Port: " because
            // string concatenation treats null as empty.
            comPortNameMenuItem.Text = "Port: " + GlobalStatic.comPort;
            comPortBaudrateMenuItem.Text = "Baud Rate: " + GlobalStatic.baudrate.ToString();
            try
            {
                // serialType 1 selects MySerialCore, and any other value, such as 0 or 2, selects
                // MySerial. Refresh and ComPortConnectMenuItem_Click use the same rule, so all
                // three have to agree.
                if (GlobalStatic.serialType != 1)
                {
                    // A port object that does not exist yet counts as not connected.
                    if (MySerial.comSerial != null)
                    {
                        if (MySerial.comSerial.IsOpen == true)
                        {
                            comPortConnectMenuItem.Text = "Disconnect";
                        }
                        else
                        {
                            comPortConnectMenuItem.Text = "Connect";
                        }
                    }
                    else
                    {
                        comPortConnectMenuItem.Text = "Connect";
                    }
                }
                else
                {
                    if (MySerialCore.comSerial != null)
                    {
                        if (MySerialCore.comSerial.IsOpen == true)
                        {
                            comPortConnectMenuItem.Text = "Disconnect";
                        }
                        else
                        {
                            comPortConnectMenuItem.Text = "Connect";
                        }
                    }
                    else
                    {
                        comPortConnectMenuItem.Text = "Connect";
                    }
                }

            }
            catch
            {
                comPortConnectMenuItem.Text = "Disconnect";
            }


            // The COM submenu gets Port, Baud Rate and Connect, in that order, under "Com Port
            // Setting".
            comPortMenuItem.MenuItems.Add(comPortNameMenuItem);
            comPortMenuItem.MenuItems.Add(comPortBaudrateMenuItem);
            comPortMenuItem.MenuItems.Add(comPortConnectMenuItem);
            #endregion "COM Port Setting Menu"

            #region "Port Setting Menu"
            // The listener port label is disabled, so it shows GlobalStatic.port but cannot be
            // clicked.
            listenerPortMenuItem.Text = GlobalStatic.port.ToString();
            listenerPortMenuItem.Enabled = false;



            // All three toggle groups list Qr, Welcome, Success, Pending, Fail, Cancel. This
            // order, not the order of handler wiring, is what the user sees.
            advertisementMenuItem.MenuItems.Add(advertisementQrMenuItem);
            advertisementMenuItem.MenuItems.Add(advertisementWelcomeMenuItem);
            advertisementMenuItem.MenuItems.Add(advertisementSuccessMenuItem);
            advertisementMenuItem.MenuItems.Add(advertisementPendingMenuItem);
            advertisementMenuItem.MenuItems.Add(advertisementFailMenuItem);
            advertisementMenuItem.MenuItems.Add(advertisementCancelMenuItem);

            voiceMenuItem.MenuItems.Add(voiceQrMenuItem);
            voiceMenuItem.MenuItems.Add(voiceWelcomeMenuItem);
            voiceMenuItem.MenuItems.Add(voiceSuccessMenuItem);
            voiceMenuItem.MenuItems.Add(voicePendingMenuItem);
            voiceMenuItem.MenuItems.Add(voiceFailMenuItem);
            voiceMenuItem.MenuItems.Add(voiceCancelMenuItem);

            dqrLoaderMenuItem.MenuItems.Add(dqrLoaderQrMenuItem);
            dqrLoaderMenuItem.MenuItems.Add(dqrLoaderWelcomeMenuItem);
            dqrLoaderMenuItem.MenuItems.Add(dqrLoaderSuccessMenuItem);
            dqrLoaderMenuItem.MenuItems.Add(dqrLoaderPendingMenuItem);
            dqrLoaderMenuItem.MenuItems.Add(dqrLoaderFailMenuItem);
            dqrLoaderMenuItem.MenuItems.Add(dqrLoaderCancelMenuItem);

            // The listener submenu order is: port label, Start, Auto Start, Stop.
            portMenuItem.MenuItems.Add(listenerPortMenuItem);
            portMenuItem.MenuItems.Add(startMenuItem);
            portMenuItem.MenuItems.Add(autoStartMenuItem);
            portMenuItem.MenuItems.Add(stopMenuItem);
            #endregion "Port Setting Menu"

            #region "Central TMS Status Menu"
            // IsNullOrWhiteSpace sends null, "" and "   " to the "N/A" caption. Either way the
            // item is disabled and acts as a read-only label.
            if (!String.IsNullOrWhiteSpace(GlobalStatic.tmsMerchantName))
            {
                centralTMSMerchantName.Text = GlobalStatic.tmsMerchantName;
                centralTMSMerchantName.Enabled = false;
            }
            else
            {
                centralTMSMerchantName.Text = "N/A";
                centralTMSMerchantName.Enabled = false;
            }

            if (!String.IsNullOrWhiteSpace(GlobalStatic.tmsPosName))
            {
                centralTMSPosName.Text = GlobalStatic.tmsPosName;
                centralTMSPosName.Enabled = false;
            }
            else
            {
                centralTMSPosName.Text = "N/A";
                centralTMSPosName.Enabled = false;
            }


            // The central TMS submenu order is: merchant label, POS label, Start, Stop.
            centralTMSMenuItem.MenuItems.Add(centralTMSMerchantName);
            centralTMSMenuItem.MenuItems.Add(centralTMSPosName);
            centralTMSMenuItem.MenuItems.Add(centralTMSStartMenuItem);
            centralTMSMenuItem.MenuItems.Add(centralTMSStopMenuItem);
            #endregion "Central TMS Status Menu"

            #region "Records History Menu"
            // Clearing first makes the list a fresh copy of GlobalStatic.records instead of one
            // that grows with each call.
            recordsHistoryMenuItem.MenuItems.Clear();
            try
            {
                // A null records collection throws here and is caught below, which leaves the
                // history empty and logs the error.
                foreach (string entry in GlobalStatic.records)
                {

                    try
                    {
                        // Null and blank entries are skipped and the rest are trimmed, so "  abc "
                        // becomes an item captioned "abc".
                        if (entry != null)
                        {
                            if (entry.Trim() != "")
                            {
                                MenuItem item = new MenuItem(entry.Trim());

                                // These items get no Click handler, so the history is
                                // display-only.
                                recordsHistoryMenuItem.MenuItems.Add(item);
                            }
                        }
                    }
                    catch { }


                }
            }
            catch (Exception ex)
            {
                try
                {
                    Writer.Write(Environment.NewLine + DateTime.Now + Environment.NewLine + "Function: MyMenu -> Set(), Listener to value WARNING" + Environment.NewLine
                        + ex.Message.ToString() + Environment.NewLine + ex.GetType() + Environment.NewLine + ex.StackTrace.ToString());
                }
                catch { }
            }
            #endregion "Records History Menu"

            #region "Registration Menu"

            // If GlobalStatic.Dia is null or the read throws, the empty catch leaves both items as
            // they were. On a first run that means both stay enabled, since a MenuItem starts
            // enabled.
            try
            {
                if (GlobalStatic.Dia.AxActiveLock1.RegisteredUser == true)
                {
                    registerMenuItem.Enabled = false;
                    unRegisterMenuItem.Enabled = true;
                }
                else
                {
                    registerMenuItem.Enabled = true;
                    unRegisterMenuItem.Enabled = false;
                }




            }
            catch { }

            // The version line is disabled so it only displays the product version.
            versionMenuItem.Enabled = false;
            productMenuItem.MenuItems.Add(registerMenuItem);
            productMenuItem.MenuItems.Add(unRegisterMenuItem);
            productMenuItem.MenuItems.Add(versionMenuItem);
            #endregion "Registration Menu"


            listenerPortMenuItem.Text = GlobalStatic.port.ToString();

            #region "Context Menu"
            // The top-level order is: Product, Setting, Com Port Setting, Volume Control, Central
            // TMS, Advertisement, Voice, D-QR Loader, the listener submenu, Records History, Exit.
            contextMenu.MenuItems.Add(productMenuItem);
            contextMenu.MenuItems.Add(settingMenuItem);
            contextMenu.MenuItems.Add(comPortMenuItem);
            contextMenu.MenuItems.Add(volumeControlMenuItem);
            contextMenu.MenuItems.Add(centralTMSMenuItem);
            contextMenu.MenuItems.Add(advertisementMenuItem);
            contextMenu.MenuItems.Add(voiceMenuItem);
            contextMenu.MenuItems.Add(dqrLoaderMenuItem);

            contextMenu.MenuItems.Add(portMenuItem);
            contextMenu.MenuItems.Add(recordsHistoryMenuItem);

            contextMenu.MenuItems.Add(exitMenuItem);
            #endregion "Context Menu"

        }

        /// <summary>
        /// This handler reuses the window in GlobalStatic.Dia2 unless it is null or disposed. A
        /// form shown with Show is disposed when the user closes it, so a closed dialog is replaced
        /// by a new one on the next click.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void UnRegisterMenuItem_Click(object sender, EventArgs e)
        {
            try
            {

                if (GlobalStatic.Dia2 == null)
                {
                    GlobalStatic.Dia2 = new Dialog2();
                }
                else if (GlobalStatic.Dia2.IsDisposed == true)
                {
                    GlobalStatic.Dia2 = new Dialog2();
                }
                // Show is modeless and returns at once; calling it on a window that is already
                // open leaves that same window open.
                GlobalStatic.Dia2.Show();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The same reuse rule applies to GlobalStatic.Dia. A new instance created here also
        /// becomes the object that Set and Refresh read registration state from.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RegisterMenuItem_Click(object sender, EventArgs e)
        {
            try
            {

                if (GlobalStatic.Dia == null)
                {
                    GlobalStatic.Dia = new Dialog();
                }
                else if (GlobalStatic.Dia.IsDisposed == true)
                {
                    GlobalStatic.Dia = new Dialog();
                }
                GlobalStatic.Dia.Show();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Re-syncs the existing items from current state: COM captions, toggle check marks,
        /// listener and central TMS enabled states, TMS labels, registration, Auto Start and the
        /// records list. It adds no items to any submenu except the records list and does not touch
        /// handler wiring, so its changes only show in menus Set has already assembled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Refresh()
        {
            #region "Com Port"
            // This uses the same caption and connection logic as Set, including the serialType 1
            // split between MySerialCore and MySerial.
            comPortNameMenuItem.Text = "Port: " + GlobalStatic.comPort;
            comPortBaudrateMenuItem.Text = "Baud Rate: " + GlobalStatic.baudrate.ToString();
            try
            {
                if (GlobalStatic.serialType != 1)
                {
                    if (MySerial.comSerial != null)
                    {
                        if (MySerial.comSerial.IsOpen == true)
                        {
                            comPortConnectMenuItem.Text = "Disconnect";
                        }
                        else
                        {
                            comPortConnectMenuItem.Text = "Connect";
                        }
                    }
                    else
                    {
                        comPortConnectMenuItem.Text = "Connect";
                    }
                }
                else
                {
                    if (MySerialCore.comSerial != null)
                    {
                        if (MySerialCore.comSerial.IsOpen == true)
                        {
                            comPortConnectMenuItem.Text = "Disconnect";
                        }
                        else
                        {
                            comPortConnectMenuItem.Text = "Connect";
                        }
                    }
                    else
                    {
                        comPortConnectMenuItem.Text = "Connect";
                    }
                }

            }
            catch
            {
                comPortConnectMenuItem.Text = "Disconnect";
            }
            #endregion "Com Port"

            #region "D-QR Test"
            // The loader, advertisement and voice check marks are copied from their flags again,
            // so a flag changed since Set shows correctly the next time the menu opens.
            if (GlobalStatic.dqrqr == true)
            {
                dqrLoaderQrMenuItem.Checked = true;
            }
            else
            {
                dqrLoaderQrMenuItem.Checked = false;
            }

            if (GlobalStatic.dqrsuccess == true)
            {
                dqrLoaderSuccessMenuItem.Checked = true;
            }
            else
            {
                dqrLoaderSuccessMenuItem.Checked = false;
            }

            if (GlobalStatic.dqrpending == true)
            {
                dqrLoaderPendingMenuItem.Checked = true;
            }
            else
            {
                dqrLoaderPendingMenuItem.Checked = false;
            }

            if (GlobalStatic.dqrwelcome == true)
            {
                dqrLoaderWelcomeMenuItem.Checked = true;
            }
            else
            {
                dqrLoaderWelcomeMenuItem.Checked = false;
            }

            if (GlobalStatic.dqrfail == true)
            {
                dqrLoaderFailMenuItem.Checked = true;
            }
            else
            {
                dqrLoaderFailMenuItem.Checked = false;
            }

            if (GlobalStatic.dqrcancel == true)
            {
                dqrLoaderCancelMenuItem.Checked = true;
            }
            else
            {
                dqrLoaderCancelMenuItem.Checked = false;
            }
            #endregion "D-QR Test"

            #region "Advertisement Configuration"
            // The advertisement group repeats the six assignments found in Set; a new flag needs
            // adding in both places.
            if (GlobalStatic.advertisementonqr == true)
            {
                advertisementQrMenuItem.Checked = true;
            }
            else
            {
                advertisementQrMenuItem.Checked = false;
            }

            if (GlobalStatic.advertisementonsuccess == true)
            {
                advertisementSuccessMenuItem.Checked = true;
            }
            else
            {
                advertisementSuccessMenuItem.Checked = false;
            }

            if (GlobalStatic.advertisementonpending == true)
            {
                advertisementPendingMenuItem.Checked = true;
            }
            else
            {
                advertisementPendingMenuItem.Checked = false;
            }

            if (GlobalStatic.advertisementonwelcome == true)
            {
                advertisementWelcomeMenuItem.Checked = true;
            }
            else
            {
                advertisementWelcomeMenuItem.Checked = false;
            }

            if (GlobalStatic.advertisementonfail == true)
            {
                advertisementFailMenuItem.Checked = true;
            }
            else
            {
                advertisementFailMenuItem.Checked = false;
            }

            if (GlobalStatic.advertisementoncancel == true)
            {
                advertisementCancelMenuItem.Checked = true;
            }
            else
            {
                advertisementCancelMenuItem.Checked = false;
            }
            #endregion "Advertisement Configuration"

            #region "Voice Response"
            // The voice group is likewise copied here and in Set.
            if (GlobalStatic.voiceqr == true)
            {
                voiceQrMenuItem.Checked = true;
            }
            else
            {
                voiceQrMenuItem.Checked = false;
            }

            if (GlobalStatic.voicesuccess == true)
            {
                voiceSuccessMenuItem.Checked = true;
            }
            else
            {
                voiceSuccessMenuItem.Checked = false;
            }

            if (GlobalStatic.voicepending == true)
            {
                voicePendingMenuItem.Checked = true;
            }
            else
            {
                voicePendingMenuItem.Checked = false;
            }

            if (GlobalStatic.voicewelcome == true)
            {
                voiceWelcomeMenuItem.Checked = true;
            }
            else
            {
                voiceWelcomeMenuItem.Checked = false;
            }

            if (GlobalStatic.voicefail == true)
            {
                voiceFailMenuItem.Checked = true;
            }
            else
            {
                voiceFailMenuItem.Checked = false;
            }

            if (GlobalStatic.voicecancel == true)
            {
                voiceCancelMenuItem.Checked = true;
            }
            else
            {
                voiceCancelMenuItem.Checked = false;
            }

            #endregion "Voice Response"

            #region "Port"
            // The listener port caption and the Start/Stop enabled states are recomputed with the
            // same one-of-two rule as in Set.
            listenerPortMenuItem.Text = GlobalStatic.port.ToString();
            try
            {
                if (MyHttpListener._listener != null)
                {
                    if (MyHttpListener._listener.IsListening == true)
                    {
                        startMenuItem.Enabled = false;
                        stopMenuItem.Enabled = true;
                    }
                    else
                    {
                        startMenuItem.Enabled = true;
                        stopMenuItem.Enabled = false;
                    }
                }
                else
                {
                    startMenuItem.Enabled = true;
                    stopMenuItem.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    Writer.Write(Environment.NewLine + DateTime.Now + Environment.NewLine + "Function: MyMenu -> Refresh(), Port to value WARNING" + Environment.NewLine
                        + ex.Message.ToString() + Environment.NewLine + ex.GetType() + Environment.NewLine + ex.StackTrace.ToString());
                }
                catch { }
                MessageBox.Show(ex.Message);
                startMenuItem.Enabled = true;
                stopMenuItem.Enabled = false;
            }
            #endregion "Port"

            #region "Central TMS"
            try
            {
                // The central TMS items follow CentralTMSProcessor.isOpen, falling back to the
                // not-running layout on error.
                if (CentralTMSProcessor.isOpen == true)
                {
                    centralTMSStartMenuItem.Enabled = false;
                    centralTMSStopMenuItem.Enabled = true;
                }
                else
                {
                    centralTMSStartMenuItem.Enabled = true;
                    centralTMSStopMenuItem.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    Writer.Write(Environment.NewLine + DateTime.Now + Environment.NewLine + "Function: MyMenu -> Set(), Listener to value WARNING" + Environment.NewLine
                        + ex.Message.ToString() + Environment.NewLine + ex.GetType() + Environment.NewLine + ex.StackTrace.ToString());
                }
                catch { }
                MessageBox.Show(ex.Message);
                centralTMSStartMenuItem.Enabled = true;
                centralTMSStopMenuItem.Enabled = false;
            }
            #endregion "Central TMS"

            #region "Central TMS Status Menu"
            // The merchant and POS labels are rewritten so new names appear, and they stay
            // disabled either way.
            if (!String.IsNullOrWhiteSpace(GlobalStatic.tmsMerchantName))
            {
                centralTMSMerchantName.Text = GlobalStatic.tmsMerchantName;
                centralTMSMerchantName.Enabled = false;
            }
            else
            {
                centralTMSMerchantName.Text = "N/A";
                centralTMSMerchantName.Enabled = false;
            }

            if (!String.IsNullOrWhiteSpace(GlobalStatic.tmsPosName))
            {
                centralTMSPosName.Text = GlobalStatic.tmsPosName;
                centralTMSPosName.Enabled = false;
            }
            else
            {
                centralTMSPosName.Text = "N/A";
                centralTMSPosName.Enabled = false;
            }


            #endregion "Central TMS Status Menu"

            #region "Registration Menu"
            try
            {
                // The registration items are handled as in Set; an exception, for example from a
                // null GlobalStatic.Dia, leaves them unchanged.
                if (GlobalStatic.Dia.AxActiveLock1.RegisteredUser == true)
                {
                    registerMenuItem.Enabled = false;
                    unRegisterMenuItem.Enabled = true;
                }
                else
                {
                    registerMenuItem.Enabled = true;
                    unRegisterMenuItem.Enabled = false;
                }




            }
            catch { }

            #endregion "Registration Menu"
            #region "Auto Start Menu"
            try
            {
                DataTable table = new DataTable();
                // Auto Start is re-read from the settings table each time, so its check mark
                // follows the stored value rather than GlobalStatic.autoStart.
                table = Database.Select("SELECT * FROM settings;");
                string value = "Off";
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    try
                    {
                        if (table.Rows[i]["column4"].ToString().Trim().ToLower() == "key")
                        {
                            value = table.Rows[i]["column5"].ToString().Trim();
                        }
                    }
                    catch { }
                }
                if (value.Trim().ToLower() == "on")
                {
                    autoStartMenuItem.Checked = true;
                }
                else
                {
                    autoStartMenuItem.Checked = false;
                }

            }
            catch
            {
                autoStartMenuItem.Checked = false;
            }
            #endregion "Auto Start Menu"

            #region "Port Logs Section"

            // Keeps the port label disabled on every refresh.
            listenerPortMenuItem.Enabled = false;
            #endregion "Port Logs Section"


            #region "Records History Menu"
            // The history is rebuilt from scratch, exactly as in Set.
            recordsHistoryMenuItem.MenuItems.Clear();
            try
            {
                foreach (string entry in GlobalStatic.records)
                {

                    try
                    {
                        if (entry != null)
                        {
                            if (entry.Trim() != "")
                            {
                                MenuItem item = new MenuItem(entry.Trim());

                                recordsHistoryMenuItem.MenuItems.Add(item);
                            }
                        }
                    }
                    catch { }


                }
            }
            catch (Exception ex)
            {
                try
                {
                    Writer.Write(Environment.NewLine + DateTime.Now + Environment.NewLine + "Function: MyMenu -> Refresh(), Port to value WARNING" + Environment.NewLine
                        + ex.Message.ToString() + Environment.NewLine + ex.GetType() + Environment.NewLine + ex.StackTrace.ToString());
                }
                catch { }
            }
            #endregion "Records History Menu"

        }

        /// <summary>
        /// Handles presses on the tray icon: the left button opens the main window, the right
        /// button refreshes the shared menu items, and other buttons are ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void TrayIcon_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                // On a left press, Form1 is reused or recreated if it was closed and disposed,
                // then Show and Focus make it the active window.
                if (e.Button == MouseButtons.Left)
                {
                    if (GlobalStatic.form1 == null)
                    {
                        GlobalStatic.form1 = new Form1();
                    }
                    else if (GlobalStatic.form1.IsDisposed == true)
                    {
                        GlobalStatic.form1 = new Form1();
                    }
                    GlobalStatic.form1.Show();
                    GlobalStatic.form1.Focus();
                }
                else if (e.Button == MouseButtons.Right)
                {
                    // A right press brings every shared item up to date through Refresh; other
                    // buttons, such as the middle one, fall through and do nothing.
                    Refresh();
                }

            }
            catch (Exception ex)
            {
                try
                {
                    // Errors here are only logged; a tray press never shows a message box.
                    Writer.Write(Environment.NewLine + DateTime.Now + Environment.NewLine + "Function: MyMenu -> TrayIcon_MouseClick(object sender, MouseEventArgs event_args), " +
                        "" + Environment.NewLine
                        + ex.Message.ToString() + Environment.NewLine + ex.GetType() + Environment.NewLine + ex.StackTrace.ToString());
                }
                catch { }

            }
        }

        /// <summary>
        /// Closes the port of the serial type in use when it is open, otherwise opens it for
        /// GlobalStatic.comPort as DisplayQr.Open does; the item then reads the port's state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ComPortConnectMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // A null port counts as closed, so the click takes the open branch.
                bool isOpen = GlobalStatic.serialType != 1
                    ? MySerial.comSerial != null && MySerial.comSerial.IsOpen
                    : MySerialCore.comSerial != null && MySerialCore.comSerial.IsOpen;
                if (isOpen)
                {
                    if (GlobalStatic.serialType != 1)
                    {
                        // The port is closed through the class that matches serialType, the same
                        // choice used to compute isOpen.
                        MySerial.Close();
                    }
                    else
                    {
                        MySerialCore.Close();
                    }
                    comPortConnectMenuItem.Text = "Connect";
                }
                else
                {
                    // Open returns a status string, and only a value equal to
                    // MessageReturnLanguage.ok counts as success. Any other string is shown to the
                    // user as the error text, and the caption stays "Connect".
                    string result = DisplayQr.Open(true);
                    if (result != MessageReturnLanguage.ok)
                    {
                        MessageBox.Show(result);
                    }
                    comPortConnectMenuItem.Text = result == MessageReturnLanguage.ok ? "Disconnect" : "Connect";
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void VolumeControlMenuItem_Click(object sender, EventArgs e)
        {

            try
            {
                // The volume form is shown only while GlobalStatic.playaudio is true; otherwise a
                // self-closing notice appears. Any exception is dropped without a message.
                if (GlobalStatic.playaudio == true)
                {
                    VolumeControlForm.Show();
                }
                else
                {
                    CustomAutoClosingMessageBox.Show("Music not playing on the main screen.", "Playback", 3000, MessageBoxButtons.OK, DialogResult.None);
                }
            }
            catch
            {

            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SettingMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // This follows the same reuse-or-recreate rule as a left tray press but calls no
                // Focus, so a window that is already open is not brought forward by this call.
                if (GlobalStatic.form1 == null)
                {
                    GlobalStatic.form1 = new Form1();
                }
                else if (GlobalStatic.form1.IsDisposed == true)
                {
                    GlobalStatic.form1 = new Form1();
                }
                GlobalStatic.form1.Show();
            }
            catch (Exception ex)
            {
                try
                {
                    // A failure is only logged; the user sees nothing.
                    Writer.Write(Environment.NewLine + DateTime.Now + Environment.NewLine + "Function: MyMenu -> SettingMenuItem_Click(object sender, EventArgs event_args), " +
                        "" + Environment.NewLine
                        + ex.Message.ToString() + Environment.NewLine + ex.GetType() + Environment.NewLine + ex.StackTrace.ToString());
                }
                catch { }

            }
        }

        /// <summary>
        /// Shuts down in a fixed order: signal and wait on the serial flag, stop the central TMS,
        /// stop audio, end the advertisement thread, stop the HTTP listener, remove the tray icon,
        /// then end the message loops. Every step has its own try, so a failure in one step still
        /// lets the later ones run.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExitMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                try
                {
                    // The flag is raised before the wait begins; checkSerialWhenClose is then
                    // polled up to 100 times with 100 ms sleeps, about 10 s at most. The check
                    // comes before each sleep: if the flag is already false no sleep happens, and
                    // if it clears after 350 ms, the fifth check at about 400 ms sees it and
                    // breaks.
                    GlobalStatic.checkAppIsNotClosing = true;
                    int count = 0;
                    while (count < 100)
                    {
                        count = count + 1;
                        if (GlobalStatic.checkSerialWhenClose == false) { break; }
                        // The sleep blocks the calling thread, which for a menu click is the UI
                        // thread, so the tray does not respond during the wait.
                        System.Threading.Thread.Sleep(100);

                    }
                }
                catch
                {
                }

                try
                {
                    // The central TMS is stopped before audio and the listener; any exception it
                    // throws is dropped.
                    CentralTMSProcessor.Stop();
                }
                catch { }

                #region "Stop Thread to play sound"
                try
                {
                    // Each audio object is stopped only when it exists; the three checks are
                    // independent, so any mix of them may be in use.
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
                        
                        // The output is stopped and disposed before audioFileReader is disposed,
                        // and both disposals run only when waveOut is non-null.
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
                #endregion "Stop Thread to play sound"

                try
                {
                    if (DisplayQr.advertisementThread != null)
                    {
                        // The advertisement thread is aborted only when it exists and is still
                        // running.
                        if (DisplayQr.advertisementThread.IsAlive == true)
                        {
                            DisplayQr.advertisementThread.Abort();
                        }

                    }
                }
                catch (System.Threading.ThreadAbortException) { }
                catch { }

                try
                {
                    // Stop receives false here, while the Stop menu item passes true.
                    GlobalStatic.myHttpListener.Stop(false);
                }
                catch { }

                try
                {
                    // Hiding and then disposing takes the icon out of the notification area before
                    // the application's message loops end.
                    trayIcon.Visible = false;
                    trayIcon.Dispose();
                }
                catch { }

                try
                {
                    // ExitThread ends the message loop of the current thread; Application.Exit
                    // then asks every message loop to end and closes all forms.
                    Application.ExitThread();
                }
                catch (System.Threading.ThreadAbortException) { }
                catch { }

                try
                {
                    Application.Exit();
                }
                catch (System.Threading.ThreadAbortException) { }
                catch { }

            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Stops the central TMS, ignoring any exception, then sets Start and Stop from
        /// CentralTMSProcessor.isOpen, so the items show the actual state even when Stop failed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CentralTMSStopMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                CentralTMSProcessor.Stop();
            }
            catch { }

            #region "Central TMS"
            try
            {
                if (CentralTMSProcessor.isOpen == true)
                {
                    centralTMSStartMenuItem.Enabled = false;
                    centralTMSStopMenuItem.Enabled = true;
                }
                else
                {
                    centralTMSStartMenuItem.Enabled = true;
                    centralTMSStopMenuItem.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    Writer.Write(Environment.NewLine + DateTime.Now + Environment.NewLine + "Function: MyMenu -> Set(), Listener to value WARNING" + Environment.NewLine
                        + ex.Message.ToString() + Environment.NewLine + ex.GetType() + Environment.NewLine + ex.StackTrace.ToString());
                }
                catch { }
                MessageBox.Show(ex.Message);
                centralTMSStartMenuItem.Enabled = true;
                centralTMSStopMenuItem.Enabled = false;
            }
            #endregion "Central TMS"
        }

        /// <summary>
        /// Mirrors the stop handler: a failed Start is dropped silently, and while isOpen stays
        /// false, Start remains enabled and Stop disabled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CentralTMSStartMenuItem_Click(object sender, EventArgs e)
        {
            try
            {

                CentralTMSProcessor.Start();

            }
            catch { }

            #region "Central TMS"
            try
            {
                if (CentralTMSProcessor.isOpen == true)
                {
                    centralTMSStartMenuItem.Enabled = false;
                    centralTMSStopMenuItem.Enabled = true;
                }
                else
                {
                    centralTMSStartMenuItem.Enabled = true;
                    centralTMSStopMenuItem.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    Writer.Write(Environment.NewLine + DateTime.Now + Environment.NewLine + "Function: MyMenu -> Set(), Listener to value WARNING" + Environment.NewLine
                        + ex.Message.ToString() + Environment.NewLine + ex.GetType() + Environment.NewLine + ex.StackTrace.ToString());
                }
                catch { }
                MessageBox.Show(ex.Message);
                centralTMSStartMenuItem.Enabled = true;
                centralTMSStopMenuItem.Enabled = false;
            }
            #endregion "Central TMS"
        }

        /// <summary>
        /// Stops the HTTP listener, logging and showing any failure, then recomputes Start and Stop
        /// from MyHttpListener._listener whatever the outcome.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StopMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                GlobalStatic.myHttpListener.Stop(true);
            }
            catch (Exception ex)
            {
                try
                {
                    Writer.Write(Environment.NewLine + DateTime.Now + Environment.NewLine + "Function: MyMenu -> StopMenuItem_Click(object sender, EventArgs event_args), GlobalStatic.myHttpListener.Stop(true)" + Environment.NewLine
                        + ex.Message.ToString() + Environment.NewLine + ex.GetType() + Environment.NewLine + ex.StackTrace.ToString());
                }
                catch { }
                MessageBox.Show(ex.Message);
            }

            #region "Port"
            try
            {
                // If the listener is still listening after Stop, the Stop item stays enabled, so
                // the user can try again.
                if (MyHttpListener._listener != null)
                {
                    if (MyHttpListener._listener.IsListening == true)
                    {
                        startMenuItem.Enabled = false;
                        stopMenuItem.Enabled = true;
                    }
                    else
                    {
                        startMenuItem.Enabled = true;
                        stopMenuItem.Enabled = false;
                    }
                }
                else
                {
                    startMenuItem.Enabled = true;
                    stopMenuItem.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    Writer.Write(Environment.NewLine + DateTime.Now + Environment.NewLine + "Function: MyMenu -> StopMenuItem_Click(object sender, EventArgs event_args), GlobalStatic.myHttpListener.Stop(true)" + Environment.NewLine
                        + ex.Message.ToString() + Environment.NewLine + ex.GetType() + Environment.NewLine + ex.StackTrace.ToString());
                }
                catch { }
                MessageBox.Show(ex.Message);
                startMenuItem.Enabled = true;
                stopMenuItem.Enabled = false;
            }

            #endregion "Port"
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void VoiceQrMenuItem_Click(object sender, EventArgs e)
        {
            // Each voice, advertisement and loader handler flips its own global flag and check
            // mark together. It then writes the new value as "True" or "False" through
            // Database.ExecuteSql. The result of that write is not checked, and any exception is
            // swallowed.
            try
            {
                // The direction comes from the flag, not the check mark; the check mark is simply
                // set to the opposite of the old flag, which also corrects a check mark that no
                // longer matches it.
                if (GlobalStatic.voiceqr == true)
                {
                    voiceQrMenuItem.Checked = false;
                    GlobalStatic.voiceqr = false;
                }
                else if (GlobalStatic.voiceqr == false)
                {
                    voiceQrMenuItem.Checked = true;
                    GlobalStatic.voiceqr = true;
                }

                // bool.ToString gives "True" or "False"; for example, voiceqr going from false to
                // true writes "True".
                Database.ExecuteSql("settings", "key", GlobalStatic.voiceqr.ToString());
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void VoiceSuccessMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // voicesuccess decides the direction, and its check mark takes the new value in
                // the same branch.
                if (GlobalStatic.voicesuccess == true)
                {
                    voiceSuccessMenuItem.Checked = false;
                    GlobalStatic.voicesuccess = false;
                }
                else if (GlobalStatic.voicesuccess == false)
                {
                    voiceSuccessMenuItem.Checked = true;
                    GlobalStatic.voicesuccess = true;
                }
                // Written after the flip, so the stored text is the new value of voicesuccess.
                Database.ExecuteSql("settings", "key", GlobalStatic.voicesuccess.ToString());
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void VoicePendingMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // If voicepending was true, the click leaves it false, unchecks
                // voicePendingMenuItem and writes "False".
                if (GlobalStatic.voicepending == true)
                {
                    voicePendingMenuItem.Checked = false;
                    GlobalStatic.voicepending = false;
                }
                else if (GlobalStatic.voicepending == false)
                {
                    voicePendingMenuItem.Checked = true;
                    GlobalStatic.voicepending = true;
                }
                // Set and Refresh later copy voicepending back into the check mark, so both stay
                // aligned with what this handler just set.
                Database.ExecuteSql("settings", "key", GlobalStatic.voicepending.ToString());
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void VoiceWelcomeMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // voicewelcome is read once to choose the branch, and the two assignments inside
                // keep the flag and the item equal.
                if (GlobalStatic.voicewelcome == true)
                {
                    voiceWelcomeMenuItem.Checked = false;
                    GlobalStatic.voicewelcome = false;
                }
                else if (GlobalStatic.voicewelcome == false)
                {
                    voiceWelcomeMenuItem.Checked = true;
                    GlobalStatic.voicewelcome = true;
                }
                // The value is written as "True" or "False" from the flag, not from the check
                // mark.
                Database.ExecuteSql("settings", "key", GlobalStatic.voicewelcome.ToString());
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void VoiceFailMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // If voicefail was false, the click checks voiceFailMenuItem, sets the flag to
                // true and writes "True".
                if (GlobalStatic.voicefail == true)
                {
                    voiceFailMenuItem.Checked = false;
                    GlobalStatic.voicefail = false;
                }
                else if (GlobalStatic.voicefail == false)
                {
                    voiceFailMenuItem.Checked = true;
                    GlobalStatic.voicefail = true;
                }
                // A failed or throwing write is ignored, so the in-memory flag may differ from the
                // stored value.
                Database.ExecuteSql("settings", "key", GlobalStatic.voicefail.ToString());
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void VoiceCancelMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // voicecancel decides the direction; the item's own Checked value is not
                // consulted.
                if (GlobalStatic.voicecancel == true)
                {
                    voiceCancelMenuItem.Checked = false;
                    GlobalStatic.voicecancel = false;
                }
                else if (GlobalStatic.voicecancel == false)
                {
                    voiceCancelMenuItem.Checked = true;
                    GlobalStatic.voicecancel = true;
                }
                // This persists the new voicecancel value, as the other voice handlers do for
                // their flags.
                Database.ExecuteSql("settings", "key", GlobalStatic.voicecancel.ToString());
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AdvertisementQrMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // advertisementonqr decides the direction, and advertisementQrMenuItem follows it
                // in the same branch.
                if (GlobalStatic.advertisementonqr == true)
                {
                    advertisementQrMenuItem.Checked = false;
                    GlobalStatic.advertisementonqr = false;
                }
                else if (GlobalStatic.advertisementonqr == false)
                {
                    advertisementQrMenuItem.Checked = true;
                    GlobalStatic.advertisementonqr = true;
                }
                // For example, advertisementonqr going from true to false writes "False".
                Database.ExecuteSql("settings", "key", GlobalStatic.advertisementonqr.ToString());
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AdvertisementPendingMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // advertisementonpending is read once; the item is set first and then the flag,
                // both to the same new value.
                if (GlobalStatic.advertisementonpending == true)
                {
                    advertisementPendingMenuItem.Checked = false;
                    GlobalStatic.advertisementonpending = false;
                }
                else if (GlobalStatic.advertisementonpending == false)
                {
                    advertisementPendingMenuItem.Checked = true;
                    GlobalStatic.advertisementonpending = true;
                }
                // Set and Refresh copy this flag back into the check mark, so a later refresh
                // shows the value written here.
                Database.ExecuteSql("settings", "key", GlobalStatic.advertisementonpending.ToString());
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AdvertisementCancelMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // If advertisementoncancel was true, the click unchecks the item, clears the flag
                // and writes "False".
                if (GlobalStatic.advertisementoncancel == true)
                {
                    advertisementCancelMenuItem.Checked = false;
                    GlobalStatic.advertisementoncancel = false;
                }
                else if (GlobalStatic.advertisementoncancel == false)
                {
                    advertisementCancelMenuItem.Checked = true;
                    GlobalStatic.advertisementoncancel = true;
                }
                // Any exception from the write is swallowed, leaving the flipped flag and check
                // mark in place.
                Database.ExecuteSql("settings", "key", GlobalStatic.advertisementoncancel.ToString());
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AdvertisementWelcomeMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // advertisementonwelcome decides the direction; the check mark is overwritten, not
                // read.
                if (GlobalStatic.advertisementonwelcome == true)
                {
                    advertisementWelcomeMenuItem.Checked = false;
                    GlobalStatic.advertisementonwelcome = false;
                }
                else if (GlobalStatic.advertisementonwelcome == false)
                {
                    advertisementWelcomeMenuItem.Checked = true;
                    GlobalStatic.advertisementonwelcome = true;
                }
                // This persists advertisementonwelcome as "True" or "False".
                Database.ExecuteSql("settings", "key", GlobalStatic.advertisementonwelcome.ToString());
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AdvertisementFailMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // If advertisementonfail was false, the click checks the item, sets the flag and
                // writes "True".
                if (GlobalStatic.advertisementonfail == true)
                {
                    advertisementFailMenuItem.Checked = false;
                    GlobalStatic.advertisementonfail = false;
                }
                else if (GlobalStatic.advertisementonfail == false)
                {
                    advertisementFailMenuItem.Checked = true;
                    GlobalStatic.advertisementonfail = true;
                }
                // The written text always comes from the flag after the flip.
                Database.ExecuteSql("settings", "key", GlobalStatic.advertisementonfail.ToString());
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AdvertisementSuccessMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // advertisementonsuccess decides the direction, and its item follows in the same
                // branch.
                if (GlobalStatic.advertisementonsuccess == true)
                {
                    advertisementSuccessMenuItem.Checked = false;
                    GlobalStatic.advertisementonsuccess = false;
                }
                else if (GlobalStatic.advertisementonsuccess == false)
                {
                    advertisementSuccessMenuItem.Checked = true;
                    GlobalStatic.advertisementonsuccess = true;
                }
                // This persists the new advertisementonsuccess value; the write result is not
                // read.
                Database.ExecuteSql("settings", "key", GlobalStatic.advertisementonsuccess.ToString());
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StartMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Whether or not Start throws, the section below recomputes Start and Stop from
                // the listener, so the items follow the listener's state after the attempt.
                GlobalStatic.myHttpListener.Start(true);
            }
            catch (Exception ex)
            {
                try
                {
                    Writer.Write(Environment.NewLine + DateTime.Now + Environment.NewLine + "Function: MyMenu -> StartMenuItem_Click(object sender, EventArgs event_args), GlobalStatic.myHttpListener.Start(true)" + Environment.NewLine
                        + ex.Message.ToString() + Environment.NewLine + ex.GetType() + Environment.NewLine + ex.StackTrace.ToString());
                }
                catch { }
                MessageBox.Show(ex.Message);
            }

            #region "Port"
            try
            {
                // When _listener is still null after the attempt, Start stays enabled and Stop
                // disabled.
                if (MyHttpListener._listener != null)
                {
                    if (MyHttpListener._listener.IsListening == true)
                    {
                        startMenuItem.Enabled = false;
                        stopMenuItem.Enabled = true;
                    }
                    else
                    {
                        startMenuItem.Enabled = true;
                        stopMenuItem.Enabled = false;
                    }
                }
                else
                {
                    startMenuItem.Enabled = true;
                    stopMenuItem.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    Writer.Write(Environment.NewLine + DateTime.Now + Environment.NewLine + "Function: MyMenu -> StartMenuItem_Click(object sender, EventArgs event_args), GlobalStatic.myHttpListener.Start(true)" + Environment.NewLine
                        + ex.Message.ToString() + Environment.NewLine + ex.GetType() + Environment.NewLine + ex.StackTrace.ToString());
                }
                catch { }
                MessageBox.Show(ex.Message);
                startMenuItem.Enabled = true;
                stopMenuItem.Enabled = false;
            }

            #endregion "Port"
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DQRLoaderQrMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // dqrqr decides the direction; dqrLoaderQrMenuItem is set to its new value in the
                // same branch.
                if (GlobalStatic.dqrqr == true)
                {
                    dqrLoaderQrMenuItem.Checked = false;
                    GlobalStatic.dqrqr = false;
                }
                else if (GlobalStatic.dqrqr == false)
                {
                    dqrLoaderQrMenuItem.Checked = true;
                    GlobalStatic.dqrqr = true;
                }
                // For example, dqrqr going from false to true writes "True".
                Database.ExecuteSql("settings", "key", GlobalStatic.dqrqr.ToString());
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DQRLoaderSuccessMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // If dqrsuccess was true, the click unchecks the item, clears the flag and writes
                // "False".
                if (GlobalStatic.dqrsuccess == true)
                {
                    dqrLoaderSuccessMenuItem.Checked = false;
                    GlobalStatic.dqrsuccess = false;
                }
                else if (GlobalStatic.dqrsuccess == false)
                {
                    dqrLoaderSuccessMenuItem.Checked = true;
                    GlobalStatic.dqrsuccess = true;
                }
                // The written text comes from the flag after the flip.
                Database.ExecuteSql("settings", "key", GlobalStatic.dqrsuccess.ToString());
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DQRLoaderPendingMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // dqrpending is read once to choose the branch; the item's Checked value is not
                // consulted.
                if (GlobalStatic.dqrpending == true)
                {
                    dqrLoaderPendingMenuItem.Checked = false;
                    GlobalStatic.dqrpending = false;
                }
                else if (GlobalStatic.dqrpending == false)
                {
                    dqrLoaderPendingMenuItem.Checked = true;
                    GlobalStatic.dqrpending = true;
                }
                // Set and Refresh copy dqrpending back into this check mark on their next run.
                Database.ExecuteSql("settings", "key", GlobalStatic.dqrpending.ToString());
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DQRLoaderWelcomeMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // If dqrwelcome was false, the click checks the item, sets the flag and writes
                // "True".
                if (GlobalStatic.dqrwelcome == true)
                {
                    dqrLoaderWelcomeMenuItem.Checked = false;
                    GlobalStatic.dqrwelcome = false;
                }
                else if (GlobalStatic.dqrwelcome == false)
                {
                    dqrLoaderWelcomeMenuItem.Checked = true;
                    GlobalStatic.dqrwelcome = true;
                }
                // Any exception from the write is swallowed after the flag and check mark have
                // changed.
                Database.ExecuteSql("settings", "key", GlobalStatic.dqrwelcome.ToString());
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DQRLoaderFailMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // dqrfail decides the direction, and its item follows in the same branch.
                if (GlobalStatic.dqrfail == true)
                {
                    dqrLoaderFailMenuItem.Checked = false;
                    GlobalStatic.dqrfail = false;
                }
                else if (GlobalStatic.dqrfail == false)
                {
                    dqrLoaderFailMenuItem.Checked = true;
                    GlobalStatic.dqrfail = true;
                }
                // This persists dqrfail as "True" or "False".
                Database.ExecuteSql("settings", "key", GlobalStatic.dqrfail.ToString());
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DQRLoaderCancelMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // If dqrcancel was true, the click leaves it false, unchecks
                // dqrLoaderCancelMenuItem and writes "False".
                if (GlobalStatic.dqrcancel == true)
                {
                    dqrLoaderCancelMenuItem.Checked = false;
                    GlobalStatic.dqrcancel = false;
                }
                else if (GlobalStatic.dqrcancel == false)
                {
                    dqrLoaderCancelMenuItem.Checked = true;
                    GlobalStatic.dqrcancel = true;
                }
                // This persists the new dqrcancel value; as in every toggle handler here, the
                // write result is not checked.
                Database.ExecuteSql("settings", "key", GlobalStatic.dqrcancel.ToString());
            }
            catch
            {
            }
        }
    }
}
