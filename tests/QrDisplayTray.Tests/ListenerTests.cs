/*
 * Starts GlobalStatic.myHttpListener on a free port for each test, sends real requests with
 * HttpWebRequest, and reads the number and error_log fields of the JSON reply. Routes that show
 * something go to the serial JPEG display. The test then reads the JPEG it received, decoding its
 * QR code with ZXing or sampling its centre colour. The request counter is reset to 0 on start,
 * because the twentieth request of a run is refused. Dispose stops the listener, closes the serial
 * port and restores the saved settings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;
using ZXing;

namespace QrDisplayTray.Tests
{
    /// <summary>
    /// The POS's HTTP listener, started as the tray's Port → Start does, driven with real requests
    /// on 127.0.0.1 against a display stand-in. Each test is a fresh run of the program.
    /// </summary>
    public class ListenerTests : IDisposable
    {
        private const string Boundary = "----pos7f3a";
        /// <summary>
        /// These are captured when the instance is built and restored in Dispose.
        /// </summary>
        private readonly int oldPort = GlobalStatic.port, oldCounter = GlobalStatic.counter, oldPosition = GlobalStatic.startPositionAdFile, oldDelay = GlobalStatic.usbdisplaysenddelaytimeafterconnect;
        private readonly string oldType = GlobalStatic.displayType, oldMode = GlobalStatic.currentAdMode, oldCom = GlobalStatic.comPort, oldApi = GlobalStatic.api;
        /// <summary>
        /// Only the reference is kept. Tests assign a new list instead of changing this one, so
        /// putting the reference back restores it.
        /// </summary>
        private readonly List<string> oldAds = GlobalStatic.advertisementArray;

        public ListenerTests()
        {
            // The counter and port are set before Start, so every test gets the full count of
            // requests on a port nobody else holds.
            GlobalStatic.counter = 0;
            GlobalStatic.port = StandIn.FreePort();
            GlobalStatic.myHttpListener.Start(false);
        }

        public void Dispose()
        {
            // The listener stops before the port closes and before settings are restored.
            GlobalStatic.myHttpListener.Stop(false);
            MySerial.Close();
            GlobalStatic.port = oldPort;
            GlobalStatic.counter = oldCounter;
            GlobalStatic.startPositionAdFile = oldPosition;
            GlobalStatic.usbdisplaysenddelaytimeafterconnect = oldDelay;
            GlobalStatic.displayType = oldType;
            GlobalStatic.currentAdMode = oldMode;
            GlobalStatic.comPort = oldCom;
            GlobalStatic.api = oldApi;
            GlobalStatic.advertisementArray = oldAds;
        }

        /// <summary>One request; the JSON envelope's number and error_log.</summary>
        private static (string Number, string Log) Call(string path, string method = "GET", string contentType = null, byte[] body = null)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + GlobalStatic.port + "/" + path);
            request.Method = method;
            // The 60-second timeout covers routes that render and send a picture before they
            // answer.
            request.Timeout = 60000;
            // A body is written only when given, so GET requests carry none.
            if (body != null)
            {
                request.ContentType = contentType;
                using (Stream s = request.GetRequestStream())
                {
                    s.Write(body, 0, body.Length);
                }
            }
            // GetResponse throws WebException on an error status or a refused connection.
            // After_stop_a_request_is_refused relies on this.
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                JObject envelope = JObject.Parse(reader.ReadToEnd());
                // Casting a missing key to string gives null, not an exception.
                return ((string)envelope["number"], (string)envelope["error_log"]);
            }
        }

        /// <summary>The 3.5" USB JPEG display on the serial stand-in.</summary>
        private static StandIn SerialJpegDisplay()
        {
            StandIn display = StandIn.SerialDisplay();
            GlobalStatic.displayType = GlobalStatic.displayType_3_5_Inch_USB_JPEG_Image_Display;
            GlobalStatic.comPort = display.Address;
            // With no delay after connecting, the JPEG reaches the device before the reply is
            // checked.
            GlobalStatic.usbdisplaysenddelaytimeafterconnect = 0;
            return display;
        }

        [Theory]
        [InlineData("POST", "ClearQr", "")]
        [InlineData("GET", "GetClearQrString?top=Pay&bottom=Thanks&keyword=", "Success")]
        [InlineData("GET", "GetQrString_zh_Hant?top=Pay&bottom=Thanks&keyword=", "Success")]
        [InlineData("GET", "GetQrStringZh_Hans?top=Pay&bottom=Thanks&keyword=", "Success")]
        [InlineData("GET", "GetQrStringJa?top=Pay&bottom=Thanks&keyword=", "Success")]
        [InlineData("GET", "GetQrString_th?top=Pay&bottom=Thanks&keyword=", "Success")]
        public void A_qr_command_shows_its_code_on_the_display(string method, string path, string answer)
        {
            const string code = "upi://pay?pa=shop@bank&pn=Tea%20Shop&am=12.50";
            using (StandIn display = SerialJpegDisplay())
            {
                // POST sends the code as a plain-text body. GET appends it, escaped, after the
                // path's trailing keyword=.
                var reply = method == "POST" ? Call(path, method, "text/plain", Encoding.UTF8.GetBytes(code)) : Call(path + Uri.EscapeDataString(code));
                Assert.Equal(("11.12", answer), reply);
                using (Bitmap shown = new Bitmap(display.Received("jpeg ")))
                {
                    // If no code is found, Decode returns null, ?.Text stays null and the test
                    // fails.
                    Assert.Equal(code, new BarcodeReader().Decode(shown)?.Text);
                }
            }
        }

        [Fact]
        public void GetMultipleDisplay_shows_the_bill_page_on_the_android_display()
        {
            using (StandIn display = StandIn.WifiDisplay())
            {
                GlobalStatic.displayType = GlobalStatic.displayType_Android_API;
                GlobalStatic.api = display.Address;
                Assert.Equal(("11.12", "1"), Call("GetMultipleDisplay?string1=120.00&string2=118.00&tag=bill"));
                display.WaitFor("GET /MQTTPaymentTotal.html");
            }
        }

        [Theory]
        [InlineData("SkipItem", 1)]
        [InlineData("AdvanceItem", 1)]
        [InlineData("SkipToPreviousItem", 2)]
        [InlineData("SkipToNextItem?tag=2", 2)]
        public void A_skip_command_shows_the_ad_it_moves_to(string path, int shownAd)
        {
            using (StandIn display = SerialJpegDisplay())
            {
                Color[] colors = { Color.Red, Color.Lime, Color.Blue };
                // Three 320x480 ads, one colour each, are saved in the device's folder.
                GlobalStatic.advertisementArray = colors.Select((c, i) =>
                {
                    string file = Path.Combine(display.Dir, "ad" + i + ".png");
                    using (Bitmap ad = new Bitmap(320, 480))
                    using (Graphics g = Graphics.FromImage(ad))
                    {
                        g.Clear(c);
                        ad.Save(file);
                    }
                    return file;
                }).ToList();
                GlobalStatic.startPositionAdFile = 1;
                // From position 1, SkipItem and AdvanceItem must show the Lime ad at index 1, and
                // SkipToPreviousItem and SkipToNextItem with tag 2 the Blue ad at index 2.
                Assert.Equal(("11.12", "Success"), Call(path));
                using (Bitmap shown = new Bitmap(display.Received("jpeg ")))
                {
                    // (160, 240) is the centre of a 320x480 picture. The tolerance of 40 per
                    // channel allows for JPEG loss.
                    Color centre = shown.GetPixel(160, 240);
                    Assert.True(Math.Abs(centre.R - colors[shownAd].R) < 40 && Math.Abs(centre.G - colors[shownAd].G) < 40 && Math.Abs(centre.B - colors[shownAd].B) < 40, centre.ToString());
                }
            }
        }

        [Theory]
        [InlineData("GetByteArrayImage64Bit")]
        [InlineData("SkipItem")]
        [InlineData("SkipToNextItem")]
        public void An_upload_reaches_the_display_as_a_picture(string path)
        {
            // Raw RGB565 320x480 of every byte value (the Skip/Advance routes take its JPEG), in the
            // multipart form .NET's HttpClient sends (unquoted field names).
            byte[] data = new byte[320 * 480 * 2];
            // The fixed seed 7 gives the same random frame every run.
            new Random(7).NextBytes(data);
            // The Skip routes get the frame already turned into JPEG by FromBmp16.
            // GetByteArrayImage64Bit gets the raw frame.
            MultipartFormDataContent form = new MultipartFormDataContent { { new StringContent("true"), "isOrg" }, { new ByteArrayContent(path.StartsWith("Skip") ? GlobalStatic.FromBmp16(data, 320, 480) : data), "Data", "screen.bin" } };
            using (StandIn display = SerialJpegDisplay())
            {
                Assert.Equal(("11.12", "Success"), Call(path, "POST", form.Headers.ContentType.ToString(), form.ReadAsByteArrayAsync().Result));
                byte[] jpeg = File.ReadAllBytes(display.Received("jpeg "));
                // On every route, the display's JPEG must equal FromBmp16 of the raw frame, byte
                // for byte.
                Assert.Equal(GlobalStatic.FromBmp16(data, 320, 480), jpeg);
                using (Bitmap shown = new Bitmap(new MemoryStream(jpeg)))
                {
                    Assert.Equal(new Size(320, 480), shown.Size);
                }
                // Each upload route leaves its own name in currentAdMode.
                Assert.Equal(path, GlobalStatic.currentAdMode);
            }
        }

        [Theory]
        [InlineData("GET", "ClearQr", null, null, "507.12", "")]
        [InlineData("POST", "ClearQr", "text/plain", "", "501.02", "")]
        [InlineData("GET", "SkipToNextItem", null, null, "400.12", "")]
        [InlineData("GET", "SkipToNextItem?tag=two", null, null, "400.12", "")]
        [InlineData("POST", "GetChromyImage64Bit16", "multipart/form-data", "x", "400.09", "No file to process")]
        [InlineData("POST", "GetChromyImage64Bit16", "multipart/form-data; boundary=" + Boundary, "no parts", "400.09", "Unknown file format")]
        [InlineData("POST", "GetChromyImage64Bit16", "multipart/form-data; boundary=" + Boundary, "--" + Boundary + "\r\nContent-Disposition: form-data; name=\"isOrg\"\r\n\r\ntrue\r\n--" + Boundary + "--\r\n", "400.09", "System.Collections.Generic.KeyNotFoundException")]
        [InlineData("GET", "GetChromyImage64Bit16", null, null, "400.09", "")]
        [InlineData("GET", "NoSuchPage", null, null, "400.09", "")]
        [InlineData("GET", "GetQrString", null, null, "500.12", "")]
        [InlineData("GET", "favicon.ico", null, null, "11.9", "")]
        public void A_route_that_runs_no_command_answers_its_number(string method, string path, string contentType, string body, string number, string log)
        {
            var reply = Call(path, method, contentType, body == null ? null : Encoding.UTF8.GetBytes(body));
            Assert.Equal(number, reply.Number);
            // StartsWith with an empty string always passes, so only rows with log text check
            // error_log.
            Assert.StartsWith(log, reply.Log);
        }

        [Fact]
        public void An_unregistered_copy_refuses_from_the_twentieth_request_of_a_run()
        {
            // Requests 1 to 19 get the normal answer and the twentieth gets 5011.12. This holds
            // per test only because the constructor resets the counter.
            for (int i = 1; i < 20; i++)
            {
                Assert.Equal("400.09", Call("NoSuchPage").Number);
            }
            Assert.Equal("5011.12", Call("NoSuchPage").Number);
        }

        [Fact]
        public void After_stop_a_request_is_refused()
        {
            Assert.Equal("400.09", Call("NoSuchPage").Number);
            GlobalStatic.myHttpListener.Stop(false);
            // Once the listener is stopped, nothing accepts the connection, so the request fails
            // with ConnectFailure instead of an HTTP reply.
            WebException refused = Assert.Throws<WebException>(() => Call("NoSuchPage"));
            Assert.Equal(WebExceptionStatus.ConnectFailure, refused.Status);
        }
    }
}
