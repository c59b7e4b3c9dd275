/*
 * Feeds the central TMS receive handler pushed messages and checks what the program does with
 * them. Each test saves the GlobalStatic settings, media player, MQTT client and ad list file it
 * may touch, and Dispose puts them back and deletes the folders the pushes create under the
 * startup path. The constructor starts an HttpListener on a loopback port that serves the bytes
 * registered by Serve and records every requested path. Push calls the handler directly with the
 * JSON of an envelope. PaymentScreen points the MQTT display settings at a fresh mosquitto broker
 * and returns the one screen message published to it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using MQTTnet.Client;
using Newtonsoft.Json;
using QrDisplayTray.Model;
using WebSocket4Net;
using Xunit;

namespace QrDisplayTray.Tests
{
    /// <summary>
    /// What the central TMS pushes, handed to the receive handler CentralTMSProcessor attaches to
    /// its WebSocket, as the server's JSON; downloads come from an HTTP server on 127.0.0.1 and
    /// payment screens land on the MQTT display ("ANDROID API (MQTT)") on mosquitto.
    /// </summary>
    public class TmsTests : IDisposable
    {
        private static readonly string Startup = Application.StartupPath, AdList = Path.Combine(Startup, "txtAd.txt");
        /// <summary>
        /// GlobalStatic is shared by every test in the assembly, so whatever a push changes is
        /// saved here and restored in Dispose.
        /// </summary>
        private readonly string oldType = GlobalStatic.displayType, oldHost = GlobalStatic.mqtthost, oldPort = GlobalStatic.mqttport, oldTopic = GlobalStatic.mqtttopic, oldMode = GlobalStatic.currentAdMode, oldDriver = GlobalStatic.audioDriver;
        /// <summary>
        /// Null means the ad list file did not exist yet, so Dispose deletes it instead of
        /// rewriting it.
        /// </summary>
        private readonly string oldAdList = File.Exists(AdList) ? File.ReadAllText(AdList) : null;
        private readonly bool oldCallbackLog = GlobalStatic.amazoncallbacklog;
        private readonly List<string> oldAds = GlobalStatic.advertisementArray;
        private readonly WMPLib.WindowsMediaPlayer oldPlayer = GlobalStatic.player;
        private readonly IMqttClient oldClient = GlobalStatic.mqttClient;
        private readonly HttpListener files = new HttpListener();
        /// <summary>
        /// FreePort only returns a port that was free a moment ago; the trailing slash is required
        /// for an HttpListener prefix.
        /// </summary>
        private readonly string url = "http://127.0.0.1:" + StandIn.FreePort() + "/";
        /// <summary>
        /// Keys are bare names such as "a.jpg"; the server trims the leading slash from the request
        /// path before looking one up.
        /// </summary>
        private readonly Dictionary<string, byte[]> served = new Dictionary<string, byte[]>();
        private readonly List<string> requests = new List<string>();

        public TmsTests()
        {
            // Cleared so that log assertions only see entries from this test.
            CentralTMSProcessor.tmsLog = "";
            files.Prefixes.Add(url);
            files.Start();
            // A background thread, so it never keeps the test process alive; once Dispose closes
            // the listener, GetContext throws and the empty catch ends the loop.
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext c = files.GetContext();
                        // Recorded before the answer is chosen, so requests that get a 404 are
                        // counted too, which the retry test relies on.
                        lock (requests) requests.Add(c.Request.Url.AbsolutePath);
                        if (served.TryGetValue(c.Request.Url.AbsolutePath.TrimStart('/'), out byte[] body))
                            c.Response.OutputStream.Write(body, 0, body.Length);
                        else
                            c.Response.StatusCode = 404;
                        // An unknown name gets status 404 and an empty body.
                        c.Response.Close();
                    }
                }
                catch (Exception)
                {
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            files.Close();
            // Stops any file an audio push started before the old player is put back.
            GlobalStatic.player.controls.stop();
            GlobalStatic.mqttClient?.DisconnectAsync();
            GlobalStatic.mqttClient = oldClient;
            GlobalStatic.player = oldPlayer;
            GlobalStatic.displayType = oldType;
            GlobalStatic.mqtthost = oldHost;
            GlobalStatic.mqttport = oldPort;
            GlobalStatic.mqtttopic = oldTopic;
            GlobalStatic.currentAdMode = oldMode;
            GlobalStatic.audioDriver = oldDriver;
            GlobalStatic.amazoncallbacklog = oldCallbackLog;
            GlobalStatic.advertisementArray = oldAds;
            // These are the folders the advertisement, audio and D-QR pushes write into under the
            // startup path.
            foreach (string dir in new[] { "advertisement", "_audios", "dqrfolder", "Devices" })
            {
                if (Directory.Exists(Path.Combine(Startup, dir)))
                    Directory.Delete(Path.Combine(Startup, dir), true);
            }
            if (oldAdList == null)
                File.Delete(AdList);
            else
                File.WriteAllText(AdList, oldAdList);
        }

        /// <summary>Hands one pushed message (an envelope, or raw text) to the receive handler.</summary>
        private static void Push(object message)
        {
            // A string is passed on as raw text, so malformed input can be sent; any other object
            // is serialized to JSON first; the sender is null.
            CentralTMSProcessor.Tms_Offline_WebSoc_MessageReceived(null, new MessageReceivedEventArgs(message as string ?? JsonConvert.SerializeObject(message)));
        }

        /// <summary>Serves name with some bytes; gives its URL.</summary>
        private string Serve(string name, int size = 100)
        {
            // Each byte is i*7 plus the name length, wrapped to a byte; for "a.jpg" (length 5)
            // that gives 5, 12, 19 and so on, so files with different names have different
            // contents and the asserts can tell them apart.
            served[name] = Enumerable.Range(0, size).Select(i => (byte)(i * 7 + name.Length)).ToArray();
            return url + name;
        }

        private int Requests(string name)
        {
            // Recorded paths keep their leading slash, so the name is prefixed with one before
            // comparing.
            lock (requests) return requests.Count(r => r == "/" + name);
        }

        /// <summary>
        /// Pushes a payment callback with the MQTT display on mosquitto; gives the screen the
        /// display got, or null.
        /// </summary>
        private static Dictionary<string, string> PaymentScreen(string action, object callback)
        {
            // Disposing the broker disconnects the subscriber and kills mosquitto once the screen
            // has been read.
            using (StandIn broker = StandIn.Mosquitto().Subscribe("display/tms"))
            {
                GlobalStatic.displayType = GlobalStatic.displayType_Android_MQTT;
                GlobalStatic.mqtthost = broker.Address;
                GlobalStatic.mqttport = broker.Port.ToString();
                GlobalStatic.mqtttopic = "display/tms";
                // A string callback goes into Msg unchanged; an object is serialized, so Msg
                // always carries JSON text inside the envelope.
                Push(new OutSocketMsgModel { Action = action, Msg = callback as string ?? JsonConvert.SerializeObject(callback) });
                // If nothing arrives within 5 seconds, Messages stays empty and SingleOrDefault
                // returns null; more than one screen would make it throw.
                StandIn.Until(() => { lock (broker.Messages) return broker.Messages.Count > 0; }, 5000);
                lock (broker.Messages) return broker.Messages.Select(JsonConvert.DeserializeObject<Dictionary<string, string>>).SingleOrDefault();
            }
        }

        [Fact]
        public void Amazon_success_shows_the_success_screen_and_writes_the_callback_log()
        {
            // Turns on the CSV callback log that the next assert reads.
            GlobalStatic.amazoncallbacklog = true;
            var screen = PaymentScreen("amazon_callback_message", new { storeId = "S1", sellerOrderId = "AMZ-Order-7", orderTotalAmount = 150.5, status = new { status = "SUCCESS" }, transactionDate = 1700000000000, transactionUtr = "UTR4711" });
            // The amount 150.5 must come out with two decimals, "150.50"; "refrence_no" is the key
            // the display message uses.
            Assert.Equal(new[] { "PAYMENTSUCCESS_LP", "150.50", "AMZ-Order-7", "UTR4711" }, new[] { screen["page"], screen["amount"], screen["billnumber"], screen["refrence_no"] });
            Assert.Equal("success", GlobalStatic.currentAdMode);
            string log = Path.Combine(Startup, "Devices", "CallBackLog", DateTime.Now.ToString("dd-MMMM-yyyy") + ".csv");
            // The seller order id appears in lower case in the log line.
            Assert.Contains(File.ReadAllLines(log), l => l.StartsWith("CentralTMS IncomingMsg - _END_,amz-order-7,") && l.EndsWith(",SUCCESS,"));
            // Durations keep their decimal point whatever the thread's culture.
            System.Globalization.CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // German culture uses a comma as its decimal separator, which the duration must not
            // pick up.
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            // 13:00:00 to 13:00:01.500 is 1.5 seconds, or 1500 milliseconds, the two values the
            // assert expects.
            Writer.AmazonLog("de-DE", true, "T", "o1", new DateTime(2024, 1, 1, 13, 0, 0), new DateTime(2024, 1, 1, 13, 0, 1, 500), "SUCCESS");
            // The path is recomputed while de-DE is still active, so the German month name matches
            // the file the writer just created.
            log = Path.Combine(Startup, "Devices", "CallBackLog", DateTime.Now.ToString("dd-MMMM-yyyy") + ".csv");
            Thread.CurrentThread.CurrentCulture = culture;
            Assert.Contains(File.ReadAllLines(log), l => l.StartsWith("T,o1,") && l.EndsWith(",1.5,1500,SUCCESS,"));
        }

        [Fact]
        public void Cashfree_failure_shows_the_fail_screen()
        {
            GlobalStatic.currentAdMode = "ad";
            // A failed payment of 75.25 with bank reference BR-3321; the handler takes amount,
            // order id and reference from the nested order and payment objects.
            var screen = PaymentScreen("cashfree_softpos_callback_message", "{\"data\":{\"order\":{\"order_id\":\"CF-991\",\"order_amount\":75.25,\"order_currency\":\"INR\",\"order_tags\":null},\"payment\":{\"cf_payment_id\":\"5114\",\"payment_status\":\"FAILED\",\"payment_amount\":75.25,\"payment_time\":\"2024-03-05T10:15:00+05:30\",\"bank_reference\":\"BR-3321\",\"auth_id\":null,\"payment_method\":{\"upi\":{\"channel\":null,\"upi_id\":\"a@b\"}}},\"terminal_details\":{\"cf_terminal_id\":17,\"terminal_phone\":\"99\"}},\"event_time\":\"2024-03-05T10:15:02+05:30\",\"type\":\"PAYMENT_FAILED_WEBHOOK\"}");
            Assert.Equal(new[] { "75.25", "CF-991", "BR-3321" }, new[] { screen["amount"], screen["billnumber"], screen["refrence_no"] });
            Assert.Equal("failed", GlobalStatic.currentAdMode);
        }

        [Fact]
        public void A_callback_that_does_not_parse_shows_nothing()
        {
            GlobalStatic.currentAdMode = "ad";
            // Truncated JSON: the handler logs an exception and publishes nothing, so the wait
            // runs out and null comes back.
            Assert.Null(PaymentScreen("amazon_callback_message", "{\"sellerOrderId\":\"X-1\",\"status\":"));
            Assert.Equal("ad", GlobalStatic.currentAdMode);
            Assert.Contains("Tms_Offline_WebSoc_MessageReceived - Exception", CentralTMSProcessor.tmsLog);
        }

        [Fact]
        public void Advertisement_push_downloads_the_pictures_in_order_and_reloads_the_list()
        {
            // Listed out of order (position 2 first), and the result must follow Position: a.jpg,
            // then b.jpg.
            Push(new OutSocketMsgModel { Action = "advertisement", Images = new List<SendImageModel> { new SendImageModel { Path = Serve("b.jpg"), Position = 2 }, new SendImageModel { Path = Serve("a.jpg", 300), Position = 1 } } });
            Assert.Equal(new[] { "a.jpg", "b.jpg" }, GlobalStatic.advertisementArray.Select(Path.GetFileName));
            Assert.Equal(GlobalStatic.advertisementArray, File.ReadAllLines(AdList));
            Assert.Equal(served["a.jpg"], File.ReadAllBytes(Path.Combine(Startup, "advertisement", "a.jpg")));
            Assert.Equal(served["b.jpg"], File.ReadAllBytes(Path.Combine(Startup, "advertisement", "b.jpg")));
            // The advertisement list box on form1 is reloaded from the same list.
            Assert.Equal(GlobalStatic.advertisementArray, ((ListBox)GlobalStatic.form1.Controls.Find("advertisementlist", true)[0]).Items.Cast<string>());
        }

        [Fact]
        public void A_failed_download_leaves_the_others_of_the_push()
        {
            // gone.jpg is never registered with Serve, so every request for it gets a 404.
            Push(new OutSocketMsgModel { Action = "advertisement", Images = new List<SendImageModel> { new SendImageModel { Path = url + "gone.jpg", Position = 1 }, new SendImageModel { Path = Serve("c.jpg"), Position = 2 } } });
            // The missing file is requested four times before the handler gives up and moves on to
            // the next image.
            Assert.Equal(4, Requests("gone.jpg"));
            Assert.Equal(new[] { "c.jpg" }, File.ReadAllLines(AdList).Select(Path.GetFileName));
            Assert.Equal(served["c.jpg"], File.ReadAllBytes(Path.Combine(Startup, "advertisement", "c.jpg")));
        }

        [Fact]
        public void Audio_push_downloads_once_and_plays_the_file()
        {
            GlobalStatic.audioDriver = "wmp";
            // FileSize matches the 500 bytes served.
            OutSocketMsgModel push = new OutSocketMsgModel { Action = "audios", Audios = new List<SendAudioModel> { new SendAudioModel { DownloadPath = Serve("tone.mp3", 500), FileSize = 500 } } };
            Push(push);
            Assert.Equal(served["tone.mp3"], File.ReadAllBytes(Path.Combine(Startup, "_audios", "tone.mp3")));
            // Playback is reported asynchronously, so the test polls the log instead of asserting
            // at once.
            Assert.True(StandIn.Until(() => CentralTMSProcessor.tmsLog.Contains("Played File:"), 5000));
            Assert.EndsWith("tone.mp3", GlobalStatic.player.URL);
            Assert.True(File.Exists(GlobalStatic.player.URL));
            // Cleared so the second wait can only succeed on a new "Played File:" entry.
            CentralTMSProcessor.tmsLog = "";
            Push(push);
            Assert.True(StandIn.Until(() => CentralTMSProcessor.tmsLog.Contains("Played File:"), 5000));
            // Only one request in total: the second push plays the file already on disk.
            Assert.Equal(1, Requests("tone.mp3"));
        }

        [Fact]
        public void Dqr_push_makes_the_folders_and_downloads_into_them()
        {
            // Only the Image entry names its file; the FontFamily entry still has to end up as
            // font.ttf.
            Push(new OutSocketMsgModel { Action = "dqr_handle", DqrInfo = new DQRInfoModel { CategoryData = new List<DQRCategoryModel> {
                new DQRCategoryModel { CategoryName = "Image", DQRName = "Logo", ImageData = new List<DQRInfoDataModel> { new DQRInfoDataModel { Name = "logo", FileName = "logo.png", FilePath = Serve("logo.png") } } },
                new DQRCategoryModel { CategoryName = "FontFamily", ImageData = new List<DQRInfoDataModel> { new DQRInfoDataModel { Name = "font", FilePath = Serve("font.ttf") } } } } } });
            // All six category folders are created, although the push only names two of them.
            foreach (string dir in new[] { "Image", "Amount", "Example", "FontFamily", "SuccessStory", "Sound" })
                Assert.True(Directory.Exists(Path.Combine(Startup, "dqrfolder", dir)), dir);
            Assert.Equal(served["logo.png"], File.ReadAllBytes(Path.Combine(Startup, "dqrfolder", "Image", "logo.png")));
            Assert.Equal(served["font.ttf"], File.ReadAllBytes(Path.Combine(Startup, "dqrfolder", "FontFamily", "font.ttf")));
        }

        [Fact]
        public void An_unknown_action_changes_nothing()
        {
            GlobalStatic.currentAdMode = "ad";
            // The envelope carries images, but an unknown action must not download them or log an
            // exception.
            Push(new OutSocketMsgModel { Action = "catalog_handle", Msg = "{}", Images = new List<SendImageModel> { new SendImageModel { Path = Serve("d.jpg") } } });
            Assert.Equal("ad", GlobalStatic.currentAdMode);
            Assert.Equal(0, Requests("d.jpg"));
            Assert.DoesNotContain("Exception", CentralTMSProcessor.tmsLog);
        }
    }
}
