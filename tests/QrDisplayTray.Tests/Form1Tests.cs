/*
 * Builds and shows a Form1 for each test and drives it through its named controls, found at any
 * depth. The tests check what the window lists, what it writes to GlobalStatic and the ad file,
 * and what it sends to a StandIn broker or WiFi display. Choose must run before a test button is
 * pressed, because the group holding the button is visible only for the chosen type. Only the
 * volume test puts back the GlobalStatic values it changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace QrDisplayTray.Tests
{
    /// <summary>
    /// The settings window (Form1), created and shown as the tray creates it.
    /// </summary>
    public class Form1Tests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own window.
        /// </summary>
        private readonly Form1 form = new Form1();

        public Form1Tests()
        {
            // Showing the form raises its Load event, which fills the lists that the first test
            // counts.
            form.Show();
        }

        public void Dispose()
        {
            form.Dispose();
        }

        private T Get<T>(string name) where T : Control
        {
            // Searches child containers too. If no control has the name, indexing [0] throws, so a
            // renamed control fails the test at once.
            return (T)form.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Picks a display type on the display page, as the user does before pressing its test
        /// button (a button on a hidden group does not click).
        /// </summary>
        private void Choose(string displayType)
        {
            TabControl tabs = Get<TabControl>("tabControl1");
            // The display page is selected first, so its combo box and groups are on a visible
            // tab.
            tabs.SelectedTab = tabs.TabPages["GeneralTABPAGE"];
            Get<ComboBox>("displaysetcmb").Text = displayType;
        }

        [Fact]
        public void Opens_with_its_tabs_and_its_load_fills_the_display_types()
        {
            TabControl tabs = Get<TabControl>("tabControl1");
            // TabPages[key] looks pages up by Name and gives null when there is none, including
            // the names with spaces.
            foreach (string page in new[] { "Setting", "GeneralTABPAGE", "Advertisement Settings", "TMS Remote Settings", "Voice Settings", "DQRQR Settings", "Audio Settings" })
            {
                Assert.NotNull(tabs.TabPages[page]);
            }
            Assert.Equal(13, Get<ComboBox>("displaysetcmb").Items.Count);
        }

        [Fact]
        public void Choosing_a_display_type_shows_its_group()
        {
            Choose(GlobalStatic.displayType_3_5_Inch_USB_Display_MQTT);
            // The MQTT type must show the MQTT group and hide the COM group.
            Assert.True(Get<GroupBox>("mqttgrp").Visible);
            Assert.False(Get<GroupBox>("comgrp").Visible);
        }

        [Fact]
        public void Removing_ad_entries_writes_the_list_the_start_reads()
        {
            ListBox list = Get<ListBox>("advertisementlist");
            list.Items.AddRange(new object[] { "a.jpg", "b.jpg", "c.jpg" });
            // Selects b.jpg, the item at index 1, so removing it leaves a.jpg and c.jpg.
            list.SetSelected(1, true);
            ((ToolStrip)form.Controls.Find("toolStrip1", true)[0]).Items["removetoolstripbtn"].PerformClick();
            Assert.Equal(new[] { "a.jpg", "c.jpg" }, GlobalStatic.advertisementArray);
            GlobalStatic.advertisementArray = new List<string>();
            // The in-memory list is emptied first, so the equal list that follows can only have
            // come from the file ReadFile loads.
            GlobalStatic.ReadFile();
            Assert.Equal(new[] { "a.jpg", "c.jpg" }, GlobalStatic.advertisementArray);
            // A second window must list the same two entries when it loads, read back from the
            // same saved list.
            using (Form1 again = new Form1())
            {
                again.Show();
                Assert.Equal(new object[] { "a.jpg", "c.jpg" }, ((ListBox)again.Controls.Find("advertisementlist", true)[0]).Items.Cast<object>());
            }
            ((ToolStrip)form.Controls.Find("toolStrip1", true)[0]).Items["removealltoolstripbtn"].PerformClick();
            // Removing all entries leaves txtAd.txt under StartupPath empty.
            Assert.Equal("", File.ReadAllText(Application.StartupPath + "/txtAd.txt"));
        }

        [Fact]
        public void Mqtt_test_round_trips_a_message_through_mosquitto()
        {
            using (StandIn broker = StandIn.Mosquitto())
            using (MessageBoxes boxes = new MessageBoxes())
            {
                Choose(GlobalStatic.displayType_3_5_Inch_USB_Display_MQTT);
                Get<TextBox>("hosttxt").Text = broker.Address;
                Get<TextBox>("mqttporttxt").Text = broker.Port.ToString();
                Get<TextBox>("topictxt").Text = "qrdisplay/test";
                Get<Button>("mqtttestbtn").PerformClick();
                // The round trip is judged by the message box text the window shows, polled for up
                // to 10 seconds. On failure, every box text is listed.
                Assert.True(StandIn.Until(() => boxes.Shown("Hello world from QR Display Tray application"), 10000), string.Join("\n", boxes.Texts));
            }
        }

        [Fact]
        public void Api_test_posts_an_image_to_the_wifi_display()
        {
            using (StandIn display = StandIn.WifiDisplay())
            using (MessageBoxes boxes = new MessageBoxes())
            {
                // Application.StartupPath is the test host's folder here: give it the sample
                // image the build ships next to the program.
                Directory.CreateDirectory(Path.Combine(Application.StartupPath, "JPEG_Images"));
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "JPEG_Images", "default.jpg"), Path.Combine(Application.StartupPath, "JPEG_Images", "default.jpg"), true);
                Choose(GlobalStatic.displayType_3_5_Inch_WiFi_JPEG_Image_Display);
                Get<TextBox>("apitxt").Text = display.Address;
                Get<Button>("apitestbtn").PerformClick();
                // The 3.5" WiFi test posts the copied image as a multipart part named filedata.
                display.WaitFor("POST /api/ImageUpload/UploadFile");
                display.WaitFor("file filedata");
                // The ANDROID API request carries the welcome text typed in the window.
                Choose(GlobalStatic.displayType_Android_API);
                Get<TextBox>("welcometxt").Text = "Namaste";
                Get<Button>("apitestbtn").PerformClick();
                // The Android request carries the welcome text as peopleName.
                display.WaitFor("GET /api/v2/PoView/Update?peopleName=Namaste");
                // The 7" WiFi display gets its test picture fitted to the landscape panel.
                Directory.CreateDirectory(Path.Combine(Application.StartupPath, "JPEG_Landscape_Images"));
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "JPEG_Landscape_Images", "B-DCB 9-Horizontal.jpg"), Path.Combine(Application.StartupPath, "JPEG_Landscape_Images", "B-DCB 9-Horizontal.jpg"), true);
                Choose(GlobalStatic.displayType_7_0_Inch_WiFi_JPEG_Image_Display);
                // With portrait unchecked, the picture sent must be the landscape size, 800x480.
                Get<CheckBox>("portraitchk").Checked = false;
                Get<Button>("apitestbtn").PerformClick();
                using (System.Drawing.Image sent = System.Drawing.Image.FromFile(display.Received("file ")))
                {
                    Assert.Equal(new System.Drawing.Size(800, 480), sent.Size);
                }
            }
        }

        [Fact]
        public void A_minus_typed_in_the_voice_rate_box_stays_for_a_negative_rate()
        {
            TextBox rate = Get<TextBox>("voiceratetxt");
            // A lone minus sign must survive the box's input handling so that a negative rate can
            // be typed.
            rate.Text = "-";
            Assert.Equal("-", rate.Text);
        }

        [Fact]
        public void Volume_control_reads_and_sets_the_display_volume()
        {
            using (StandIn display = StandIn.WifiDisplay())
            {
                GlobalStatic.displayType = GlobalStatic.displayType_7_0_Inch_WiFi_JPEG_Image_Display;
                GlobalStatic.api = display.Address;
                // VolumeControlForm.Show is static, so the open window is found through
                // Application.OpenForms.
                VolumeControlForm.Show();
                Form volume = Application.OpenForms.OfType<VolumeControlForm>().Single();
                try
                {
                    // On opening, the form shows the volume the WiFi StandIn reports.
                    Assert.Equal("00:50", volume.Controls["resultlbl"].Text);
                    volume.Controls["volumetxt"].Text = "7";
                    ((Button)volume.Controls["setbtn"]).PerformClick();
                    // The result is not padded: setting 7 shows "00:7" and sends val=7.
                    Assert.Equal("00:7", volume.Controls["resultlbl"].Text);
                    display.WaitFor("GET /setvolume?val=7");
                }
                finally
                {
                    // The finally block closes the volume window and resets displayType and api
                    // even when an assertion fails.
                    volume.Dispose();
                    GlobalStatic.displayType = GlobalStatic.displayType_Generic_320_X_480_Pixels_Display;
                    GlobalStatic.api = "";
                }
            }
        }
    }
}
