/*
 * Drives DisplayQr.ExecuteCommand and the volume and mode calls against a StandIn device picked by
 * display type, then checks what that device received: picture sizes and colours, serial lines,
 * HTTP requests or MQTT messages. The constructor closes any leftover serial port and fixes two
 * flags, and each test then calls Use to start the matching StandIn and write its address into
 * GlobalStatic. The GlobalStatic fields the tests touch are read by reflection when the instance
 * is built and written back in Dispose, after the serial port and MQTT client are shut. Tms,
 * Slideshow, Route and Upload repeat the argument lists the program's own callers pass.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;

namespace QrDisplayTray.Tests
{
    /// <summary>
    /// The display layer, driven through DisplayQr.ExecuteCommand with its callers' argument lists,
    /// against the device stand-ins.
    /// </summary>
    public class DisplayTests : IDisposable
    {
        /// <summary>
        /// Each name must be a public static field of GlobalStatic: otherwise GetField returns null
        /// and the snapshot below throws while the test class is being built.
        /// </summary>
        private static readonly string[] Fields = { "displayType", "comPort", "api", "mqtthost", "mqttport", "mqtttopic", "portrait", "playaudio", "texttomp3", "isAppLoadFirstTime", "usbdisplaysenddelaytimeafterconnect", "advertisementArray", "startPositionAdFile", "allowWait" };
        /// <summary>
        /// Field initializers run before the constructor body, so this snapshot holds the values
        /// from before the constructor and the test change them. Dispose writes every one of them
        /// back.
        /// </summary>
        private readonly Dictionary<string, object> saved = Fields.ToDictionary(f => f, f => typeof(GlobalStatic).GetField(f).GetValue(null));
        /// <summary>
        /// A new folder for each test instance holds the generated pictures. Dispose deletes it
        /// recursively.
        /// </summary>
        private readonly string temp = Path.Combine(Path.GetTempPath(), "qrdisplay-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Use sets this. ErrorComesBack never calls Use, so it stays null there, and that is why
        /// Dispose uses the null-conditional call.
        /// </summary>
        private StandIn device;

        public DisplayTests()
        {
            Directory.CreateDirectory(temp);
            // A port another test left (open or not) would be reused for the new COM port.
            MySerial.Close();
            // Both fields are in Fields, so Dispose puts back the values they had before this
            // test.
            GlobalStatic.usbdisplaysenddelaytimeafterconnect = 0;
            GlobalStatic.isAppLoadFirstTime = true;
        }

        public void Dispose()
        {
            MySerial.Close();
            // Wait(5000) returns false rather than throwing if the disconnect takes longer. The
            // client is cleared either way, so the next test starts without one.
            GlobalStatic.mqttClient?.DisconnectAsync().Wait(5000);
            GlobalStatic.mqttClient = null;
            // Settings are restored only after the port and client are closed.
            foreach (var field in saved)
            {
                typeof(GlobalStatic).GetField(field.Key).SetValue(null, field.Value);
            }
            device?.Dispose();
            // The recursive delete also removes every picture Ad wrote.
            Directory.Delete(temp, true);
        }

        /// <summary>
        /// Starts the stand-in of the display type and points the settings at it; MQTT messages on
        /// the topic are kept in the broker's Messages.
        /// </summary>
        private void Use(string displayType)
        {
            GlobalStatic.displayType = displayType;
            // The order of the checks matters. "ANDROID API (MQTT)" would also match the ANDROID
            // test below, and "3.5 Inch USB Display (WIFI)" only matches through ToUpper. Every
            // other type, such as Generic or the plain USB ones, falls through to the serial
            // device.
            if (displayType.Contains("MQTT"))
            {
                // The subscription topic and mqtttopic must be the same string, or the broker
                // keeps nothing for AssertShown to find.
                device = StandIn.Mosquitto().Subscribe("display");
                GlobalStatic.mqtthost = device.Address;
                GlobalStatic.mqttport = device.Port.ToString();
                GlobalStatic.mqtttopic = "display";
            }
            else if (displayType.ToUpper().Contains("WIFI") || displayType.StartsWith("ANDROID"))
            {
                device = StandIn.WifiDisplay();
                GlobalStatic.api = device.Address;
            }
            else
            {
                device = StandIn.SerialDisplay();
                GlobalStatic.comPort = device.Address;
            }
        }

        // The callers' argument lists: the TMS callbacks, RunAd, the listener's Skip/Advance
        // routes and its multipart upload.
        private static string Tms(string status) => DisplayQr.ExecuteCommand(false, status, status, "125.50", "", "ORD42", "UTR7", "", "", null, false, false, false, "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
        private static string Slideshow(string file) => DisplayQr.ExecuteCommand(false, "displayimage", "", "", "", "", "", "", file, null, false, false, false, "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
        private static string Route(string route, string step = "") => DisplayQr.ExecuteCommand(false, route, route, "", "", step, "", "", "", null, false, false, false, "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
        /// <summary>
        /// The picture bytes go in the tenth argument, with the following flag set to true and the
        /// name upload.bin.
        /// </summary>
        private static string Upload(byte[] jpeg) => DisplayQr.ExecuteCommand(false, "GetImage64Bit", "GetByteArrayImage64Bit", "upload.bin", "", "", "", "", "", jpeg, true, false, false, "", "", "", "", "", "");

        /// <summary>A 100x60 picture file of one colour.</summary>
        private string Ad(Color color)
        {
            // The file is named after the colour, for example Red.png, so asking for the same
            // colour twice overwrites one file.
            string path = Path.Combine(temp, color.Name + ".png");
            using (Bitmap b = new Bitmap(100, 60))
            {
                using (Graphics g = Graphics.FromImage(b)) g.Clear(color);
                b.Save(path);
            }
            return path;
        }

        /// <summary>The size and the strongest channel (0 red, 1 green, 2 blue) of the centre of the last picture.</summary>
        private string Picture()
        {
            // Received gives a file path, which the Bitmap is loaded from, for whichever of the
            // three prefixes the device logged.
            using (Bitmap b = new Bitmap(device.Received("jpeg ", "file ", "frame ")))
            {
                Color c = b.GetPixel(b.Width / 2, b.Height / 2);
                byte[] rgb = { c.R, c.G, c.B };
                // For example, a red 100x60 ad fitted to the portrait 7" panel gives "480x800 0".
                // IndexOf returns the first maximum, so a tie reports the lower channel.
                return b.Width + "x" + b.Height + " " + Array.IndexOf(rgb, rgb.Max());
            }
        }

        /// <summary>Waits until the stand-in holds each '|'-separated part: a picture size, an MQTT message part or log text.</summary>
        private void AssertShown(string expected)
        {
            foreach (string part in expected.Split('|'))
            {
                // A part that starts with a digit is a size check made with StartsWith, so
                // "800x480" matches "800x480 0" as well as "800x480 2".
                if (char.IsDigit(part[0]))
                {
                    Assert.StartsWith(part, Picture());
                }
                else if (GlobalStatic.displayType.Contains("MQTT"))
                {
                    // Polls for up to 10 seconds, locking Messages while it scans, and the failure
                    // text lists every message received.
                    Assert.True(StandIn.Until(() => { lock (device.Messages) return device.Messages.Any(m => m.Contains(part)); }, 10000), part + " not in " + string.Join("\n", device.Messages));
                }
                else
                {
                    // Serial lines and HTTP request lines are awaited in the device's log.
                    device.WaitFor(part);
                }
            }
        }

        /// <summary>
        /// The frame lengths are 2 bytes per pixel: 320*480*2 = 307200 and 240*320*2 = 153600, the
        /// same size the RGB565 upload test expects.
        /// </summary>
        [Theory]
        [InlineData("Generic 320 X 480 Pixels Display", "frame 307200")]
        [InlineData("Generic 320 X 480 Pixels Display With Audio", "frame 307200|line S")]
        [InlineData("Generic 240 X 320 Pixels Display", "frame 153600")]
        [InlineData("ANDROID API", "GET /MQTTSuccessOrFaile.html?qr=&amount=125.50&billnumber=ORD42&refrence_no=UTR7&")]
        [InlineData("ANDROID API (MQTT)", "\"page\":\"PAYMENTSUCCESS_LP\"|\"amount\":\"125.50\"")]
        [InlineData("3.5 Inch USB Display", "line {\"status\":\"pinelabs\",\"bankordid\":\"ORD42\",\"bankrefrrn\":\"UTR7\",\"netAmount\":125.50")]
        [InlineData("7.0 Inch USB Display", "line {\"status\":\"pinelabs\",\"bankordid\":\"ORD42\",\"bankrefrrn\":\"UTR7\",\"netAmount\":125.50")]
        [InlineData("3.5 Inch USB Display (WIFI)", "GET /MQTTSuccessOrFaile.php?qr=&amount=125.50&billnumber=ORD42&refrence_no=UTR7&")]
        [InlineData("3.5 Inch USB Display (MQTT)", "{\"status\":\"pinelabs\",\"bankordid\":\"ORD42\",\"bankrefrrn\":\"UTR7\",\"netAmount\":125.50")]
        [InlineData("3.5 Inch WiFi JPEG Image Display", "320x480")]
        [InlineData("3.5 Inch USB JPEG Image Display", "320x480")]
        [InlineData("7.0 Inch USB JPEG Image Display", "800x480|cmd !CNC:REFRESH_LANDSCAPE")]
        [InlineData("7.0 Inch WiFi JPEG Image Display", "800x480|GET /modelandscape")]
        public void PaymentReachesEachDisplayType(string displayType, string shown)
        {
            Use(displayType);
            string result = Tms("success");
            // The reply is lower-cased and must be one of the three accepted answers. After a
            // payment, allowWait must read 1.
            Assert.Contains(result.ToLower(), new[] { "ok", "1", "success" });
            Assert.Equal(1, GlobalStatic.allowWait);
            AssertShown(shown);
        }

        [Theory]
        [InlineData("ANDROID API", "GET /MQTTPaymentTotal.html?totalamount=120.00&savingdiscount=&taxamount=&grandtotal=118.00&")]
        [InlineData("3.5 Inch USB Display (WIFI)", "GET /MQTTPaymentTotal.php?totalamount=120.00&savingdiscount=&taxamount=&grandtotal=118.00&")]
        public void BillTotalsReachThePage(string displayType, string shown)
        {
            Use(displayType);
            // The listener's GetMultipleDisplay with string1=120.00 and string2=118.00.
            Assert.Equal("1", DisplayQr.ExecuteCommand(false, "GetMultipleDisplay", "GetMultipleDisplay", "", "", "", "", "", "", null, false, false, false, "", "", "", "", "bill", "", "", "", "120.00", "118.00"));
            AssertShown(shown);
        }

        [Fact]
        public void SlideshowPictureFillsThePortraitPanel()
        {
            Use("7.0 Inch USB JPEG Image Display");
            // Portrait turns the 800x480 panel into 480x800. Unlike a payment, a slideshow picture
            // leaves allowWait at 0.
            GlobalStatic.portrait = true;
            GlobalStatic.allowWait = 0;
            Assert.Equal("OK", Slideshow(Ad(Color.Red)));
            Assert.Equal(0, GlobalStatic.allowWait);
            AssertShown("480x800 0|cmd !CNC:REFRESH_PORTRAIT");
        }

        [Theory]
        [InlineData("3.5 Inch USB JPEG Image Display")]
        [InlineData("7.0 Inch WiFi JPEG Image Display")]
        [InlineData("Generic 320 X 480 Pixels Display")]
        public void UploadedPictureReachesTheDisplay(string displayType)
        {
            Use(displayType);
            // A red 320x480 RGB565 upload, made into JPEG bytes as the listener does.
            byte[] jpeg = GlobalStatic.FromBmp16(Enumerable.Range(0, 320 * 480 * 2).Select(i => (byte)(i % 2 == 0 ? 0xF8 : 0)).ToArray(), 320, 480);
            Assert.Contains(Upload(jpeg).ToLower(), new[] { "ok", "success" });
            byte[] received = File.ReadAllBytes(device.Received("jpeg ", "file ", "frame "));
            // The Generic display gets a raw frame of the same length that starts with 0xF8. The
            // 7" display gets the picture refitted to 800x480 and still red. The 3.5" JPEG display
            // gets the uploaded bytes unchanged.
            if (displayType.StartsWith("Generic"))
            {
                Assert.Equal(307200, received.Length);
                Assert.Equal(0xF8, received[0]);
            }
            else if (displayType.StartsWith("7.0"))
            {
                AssertShown("800x480 0");
            }
            else
            {
                Assert.Equal(jpeg, received);
            }
        }

        [Fact]
        public void JobWithNoMessageSendsNothingToAStringDisplay()
        {
            Use("3.5 Inch USB Display");
            // A string display given a failed status with no message answers with the
            // unsupported-command error. comSerial still being null shows that no port was opened
            // for it.
            Assert.Equal(GlobalStatic.deviceDoesNotSupportCommandError, Tms("failed"));
            Assert.Null(MySerial.comSerial);
        }

        [Fact]
        public void SkipAndAdvanceMoveThroughTheAds()
        {
            Use("3.5 Inch WiFi JPEG Image Display");
            GlobalStatic.advertisementArray = new List<string> { Ad(Color.Red), Ad(Color.Lime), Ad(Color.Blue) };
            GlobalStatic.startPositionAdFile = 1;
            // Traced from position 1: SkipItem goes to 2, AdvanceItem to 3, SkipToNextItem with
            // step 2 to 2, and SkipToPreviousItem back to 1. Positions count from 1, so position p
            // shows ad p-1, and the Red, Lime and Blue ads give channels 0, 1 and 2.
            foreach (var (route, step, position) in new[] { ("SkipItem", "", 2), ("AdvanceItem", "", 3), ("SkipToNextItem", "2", 2), ("SkipToPreviousItem", "", 1) })
            {
                Route(route, step);
                Assert.Equal(position, GlobalStatic.startPositionAdFile);
                Assert.Equal("320x480 " + (position - 1), Picture());
            }
        }

        [Theory]
        [InlineData("7.0 Inch USB JPEG Image Display", "volume 30|cmd !CNC:GET_VOLUME|cmd !CNC:REFRESH_PORTRAIT|cmd !CNC:REFRESH_LANDSCAPE")]
        [InlineData("7.0 Inch WiFi JPEG Image Display", "GET /setvolume?val=30|GET /getvolume|GET /modeportrait|GET /modelandscape")]
        public void VolumeAndOrientationReachTheDisplay(string displayType, string shown)
        {
            Use(displayType);
            // Trim drops any whitespace around the "00:30" reply. Both SetMode calls must return
            // passVal, and afterwards all four commands must have reached the device.
            Assert.Equal("00:30", DisplayQr.SetVolume(false, "30").Trim());
            Assert.Equal("00:30", DisplayQr.GetVolume(false).Trim());
            Assert.Equal(GlobalStatic.passVal, DisplayQr.SetMode(false, true));
            Assert.Equal(GlobalStatic.passVal, DisplayQr.SetMode(false, false));
            AssertShown(shown);
        }

        [Fact]
        public void PaymentPlaysTheDevicePrompt()
        {
            Use("3.5 Inch USB JPEG Image Display");
            // With audio on and text-to-MP3 off, a success and a failure each send the device's
            // own prompt command.
            GlobalStatic.playaudio = true;
            GlobalStatic.texttomp3 = false;
            Tms("success");
            Tms("failed");
            AssertShown("cmd !CNC:VOICE_SUCCESS|cmd !CNC:VOICE_FAILURE");
        }

        [Theory]
        [InlineData("Generic 320 X 480 Pixels Display", "success", false, "COM port input/output error.")]
        [InlineData("3.5 Inch WiFi JPEG Image Display", "success", false, "Invalid third party Api URL")]
        [InlineData("3.5 Inch WiFi JPEG Image Display", "success", true, "Failure")]
        [InlineData("7.0 Inch WiFi JPEG Image Display", "success", true, "Transmission error")]
        [InlineData("3.5 Inch USB JPEG Image Display", "displayimage", false, "Bitmap null error")]
        [InlineData("Generic 320 X 480 Pixels Display", "GetImage64Bit", false, "Image is empty.")]
        public void ErrorComesBack(string displayType, string type, bool displayOff, string error)
        {
            // Use is not called, so no device runs. An empty comPort and either an empty api or a
            // free port with no listener make each send fail.
            GlobalStatic.displayType = displayType;
            GlobalStatic.comPort = "";
            // A WiFi display that is switched off: nothing answers at its address.
            GlobalStatic.api = displayOff ? "http://127.0.0.1:" + StandIn.FreePort() : "";
            string notAPicture = Path.Combine(temp, "ad.png");
            File.WriteAllText(notAPicture, "not a picture");
            // The call is chosen by type: displayimage shows a text file named .png, success runs
            // a payment, and anything else uploads that file's bytes. Each row names the exact
            // error text that must come back.
            Assert.Equal(error, type == "displayimage" ? Slideshow(notAPicture) : type == "success" ? Tms(type) : Upload(File.ReadAllBytes(notAPicture)));
        }
    }
}
