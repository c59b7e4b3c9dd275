/*
 * Sends payment and bill screens to customer-facing displays over three transports: an MQTT
 * broker, a serial COM port, and an HTTP multipart upload. For text screens, MqttMessage turns
 * 'from' and the call's values into one JSON string. That string is either published through
 * ConnectMqttClient and PublishMqtt, or written by SerialStringDisplay to the port that Open
 * prepares. For images, a dispatcher per panel reads 'source': "third party" sends the caller's
 * bytes as they are, and anything else compresses a Bitmap with CompressedImage first. The WiFi
 * panel receives the image as a POST to GlobalStatic.api plus "information". The USB panel
 * receives a header packet, must answer "OK", and then receives the bytes in chunks. The shared
 * state is GlobalStatic.mqttClient, GlobalStatic.mqttFactory and GlobalStatic.readserialdata; the
 * last is reset to "" before each serial write whose reply is awaited.
 */
using MQTTnet;
using MQTTnet.Client;
using Newtonsoft.Json;
using QrDisplayTray;
using System;
using System.Data.SQLite;
using System.Drawing;
using System.IO.Ports;
using System.Management;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using WebSocket4Net;

namespace QrDisplayTray
{
    public partial class DisplayQr
    {
        /// <summary>
        /// Drives the 3.5" MQTT text display. It connects first, then builds the message, so even a
        /// 'from' with no message still goes through ConnectMqttClient. It returns
        /// GlobalStatic.deviceDoesNotSupportCommandError when MqttMessage yields "", "Success" once
        /// the publish call returns, and "Failure" for any exception, with a message box when
        /// showMsg is set.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string _3_5_Inch_USB_Display_MQTT(string type, bool showMsg, string from, string qrs, string amount, string orderid, string bankrrn, string vpa, string welcome = "", string shop = "", string company = "", string submitbillData = "", string totalamount = "", string grandtotal = "", string savingdiscount = "", string taxamount = "", string itemname = "", string itemcode = "", string qty = "", string price = "", string total = "", string discount = "", string tax = "", string baseunit = "", string taxrate = "", string billid = "", string subtotal = "", string totaldiscount = "", string totaltax = "", string img = "")
        {
            try
            {
                // A connect failure is swallowed inside ConnectMqttClient, so it surfaces here
                // only when PublishMqtt throws on a null or unconnected client, which lands in the
                // catch below.
                ConnectMqttClient();

                string mqttsubmitmsg = MqttMessage(from, qrs, amount, orderid, bankrrn, welcome, shop, company, totalamount, grandtotal, savingdiscount, taxamount, img);
                // An empty string is MqttMessage's way of saying that 'from' matched none of its
                // screens.
                if (mqttsubmitmsg == "")
                {
                    return GlobalStatic.deviceDoesNotSupportCommandError;
                }

                // The call blocks until the publish completes or throws; nothing is retried.
                PublishMqtt(mqttsubmitmsg);

                return "Success";
            }
            catch (Exception ex)
            {
                // showMsg only decides whether the user sees the exception text; the return value
                // is "Failure" either way.
                if (showMsg)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                return "Failure";
            }
        }

        /// <summary>
        /// Connects GlobalStatic.mqttClient to the configured broker when it is missing or not
        /// connected; a failure leaves it as it is for the publish to report.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ConnectMqttClient()
        {
            try
            {
                // An existing client is reused only while IsConnected is true; a disconnected one
                // is replaced by a new client rather than reconnected.
                if (GlobalStatic.mqttClient != null)
                {
                    if (!GlobalStatic.mqttClient.IsConnected)
                    {
                        // Each connect uses a fresh GUID as client id and a clean session, so the
                        // broker keeps no session state between connects. If mqttport does not
                        // convert to an integer, Convert.ToInt32 throws and the empty catch below
                        // absorbs it.
                        var mqttClientOptions = new MqttClientOptionsBuilder().WithClientId(Guid.NewGuid().ToString()).WithTcpServer(GlobalStatic.mqtthost, Convert.ToInt32(GlobalStatic.mqttport)).WithCleanSession(true).WithCredentials(GlobalStatic.mqttusername, GlobalStatic.mqttpassword).Build();

                        // The factory and client fields are overwritten with new instances; the
                        // previous client object is no longer referenced from GlobalStatic.
                        GlobalStatic.mqttFactory = new MqttFactory();
                        GlobalStatic.mqttClient = GlobalStatic.mqttFactory.CreateMqttClient();
                        // GetAwaiter().GetResult() blocks the calling thread until the broker
                        // answers and rethrows any connect error unwrapped rather than as an
                        // AggregateException.
                        GlobalStatic.mqttClient.ConnectAsync(mqttClientOptions).GetAwaiter().GetResult();
                    }
                }
                else
                {
                    // This is the same build-and-connect path as above, taken when no client
                    // exists yet.
                    var mqttClientOptions = new MqttClientOptionsBuilder().WithClientId(Guid.NewGuid().ToString()).WithTcpServer(GlobalStatic.mqtthost, Convert.ToInt32(GlobalStatic.mqttport)).WithCleanSession(true).WithCredentials(GlobalStatic.mqttusername, GlobalStatic.mqttpassword).Build();

                    GlobalStatic.mqttFactory = new MqttFactory();
                    GlobalStatic.mqttClient = GlobalStatic.mqttFactory.CreateMqttClient();
                    GlobalStatic.mqttClient.ConnectAsync(mqttClientOptions).GetAwaiter().GetResult();
                }
            }
            catch (ObjectDisposedException ode) { }
            catch { }
        }

        /// <summary>
        /// The JSON message of the MQTT and serial string displays for 'from'; empty for any other.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string MqttMessage(string from, string qrs, string amount, string orderid, string bankrrn, string welcome, string shop, string company, string totalamount, string grandtotal, string savingdiscount, string taxamount, string img)
        {
            // Unix time in whole seconds, taken from UtcNow so the local time zone has no effect.
            // For example, 100 seconds past the epoch gives 100. Only the pinelabs, ezetap and
            // moongold payloads use it.
            DateTime sDateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            long epochTime = (long)(DateTime.UtcNow - sDateTime).TotalSeconds;

            string mqttsubmitmsg = "";

            // Both sides are trimmed and lowercased, so " SUCCESS " still selects the "Success"
            // branch. A null 'from' throws here.
            if (from.Trim().ToLower() == "Touch UPI Scanner".Trim().ToLower())
            {
                // Values are spliced in verbatim with no JSON escaping, so they must not contain
                // quotes or backslashes. amount goes in unquoted, so it must already be numeric
                // text such as 150.00. txnid joins company, shop and welcome with no separator, so
                // "C1", "S2" and "W3" give "C1S2W3".
                mqttsubmitmsg = "{\"status\":\"upiscanner\",\"qrstr\":\"" + qrs + "\",\"amount\":" + amount + ",\"txnid\":\"" + company + "" + shop + "" + welcome + "\"}";
            }
            else if (from.Trim().ToLower() == "Success".Trim().ToLower())
            {
                // A 'from' of "Success" produces the pinelabs payload. netAmount and grAmount both
                // carry the same amount.
                mqttsubmitmsg = "{\"status\":\"pinelabs\",\"bankordid\":\"" + orderid + "\",\"bankrefrrn\":\"" + bankrrn + "\",\"netAmount\":" + amount + ",\"timestamp\":" + epochTime + ",\"grAmount\":" + amount + ",\"txnid\":\"" + company + "" + shop + "" + welcome + "\"}";
            }
            else if (from.Trim().ToLower() == "Ezetap".Trim().ToLower())
            {
                // This has the same layout as the pinelabs payload; only the status value differs.
                mqttsubmitmsg = "{\"status\":\"ezetap\",\"bankordid\":\"" + orderid + "\",\"bankrefrrn\":\"" + bankrrn + "\",\"netAmount\":" + amount + ",\"timestamp\":" + epochTime + ",\"grAmount\":" + amount + ",\"txnid\":\"" + company + "" + shop + "" + welcome + "\"}";
            }
            else if (from.Trim().ToLower() == "Moongold".Trim().ToLower())
            {
                // This has the same layout again, with status moongold.
                mqttsubmitmsg = "{\"status\":\"moongold\",\"bankordid\":\"" + orderid + "\",\"bankrefrrn\":\"" + bankrrn + "\",\"netAmount\":" + amount + ",\"timestamp\":" + epochTime + ",\"grAmount\":" + amount + ",\"txnid\":\"" + company + "" + shop + "" + welcome + "\"}";
            }
            else if (from.Trim().ToLower() == "Order welcome".Trim().ToLower())
            {
                // Here welcome alone fills txnid, company becomes restaurantid and shop becomes
                // branchid.
                mqttsubmitmsg = "{\"status\":\"welcome\",\"txnid\":\"" + welcome + "\",\"restaurantid\":\"" + company + "\",\"branchid\":\"" + shop + "\"}";
            }
            else if (from.Trim().ToLower() == "Bill SubmitBill".Trim().ToLower())
            {
                // Unlike amount in the payment payloads, every bill figure is a quoted JSON string
                // here. img is embedded as it is given.
                mqttsubmitmsg = "{\"status\":\"billdesk\"" +
                                                                    ",\"totalamount\":\"" + totalamount + "\"" +
                                                                    ",\"savingdiscount\":\"" + savingdiscount + "\"" +
                                                                    ",\"taxamount\":\"" + taxamount + "\"" +
                                                                    ",\"grandtotal\":\"" + grandtotal + "\"" +
                                                                    ",\"img\":\"" + img + "\"" +
                                                                    "}";
            }
            // The result is "" when no branch matched, and every caller treats that as an
            // unsupported command.
            return mqttsubmitmsg;
        }

        /// <summary>
        /// Publishes the payload to GlobalStatic.mqtttopic at QoS 1 over GlobalStatic.mqttClient.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void PublishMqtt(string mqttsubmitmsg)
        {
            // The topic is read from GlobalStatic.mqtttopic on every call, so changing that field
            // redirects later messages.
            var applicationMessage = new MqttApplicationMessageBuilder()
                .WithTopic(GlobalStatic.mqtttopic)
                .WithPayload(mqttsubmitmsg)
                .WithQualityOfServiceLevel(MQTTnet.Protocol.MqttQualityOfServiceLevel.AtLeastOnce)
                .Build();

            // This blocks until PublishAsync finishes. A null GlobalStatic.mqttClient throws a
            // NullReferenceException that the callers catch.
            GlobalStatic.mqttClient.PublishAsync(applicationMessage, CancellationToken.None).GetAwaiter().GetResult();
        }

        /// <summary>
        /// The MQTT sibling of Android_API: the page for 'from' and the call's values, as JSON on
        /// GlobalStatic.mqtttopic, connecting as the 3.5" MQTT display does.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string Android_MQTT(string type, bool showMsg, string from, string qrs, string amount, string orderid, string bankrrn, string vpa, string welcome = "", string shop = "", string company = "", string submitbillData = "", string totalamount = "", string grandtotal = "", string savingdiscount = "", string taxamount = "", string itemname = "", string itemcode = "", string qty = "", string price = "", string total = "", string discount = "", string tax = "", string baseunit = "", string taxrate = "", string billid = "", string subtotal = "", string totaldiscount = "", string totaltax = "", string img = "")
        {
            // Unlike the 3.5" MQTT path, this accepts any 'from': it sends it as "page" and never
            // returns the unsupported-command error.
            try
            {
                ConnectMqttClient();
                // JsonConvert serializes the dictionary as a flat JSON object in insertion order
                // and escapes each value itself, so quotes in the inputs stay valid. Null values
                // become JSON null. The datetime uses local time, and the "/" in its format is the
                // current culture's date separator.
                PublishMqtt(JsonConvert.SerializeObject(new System.Collections.Generic.Dictionary<string, string>
                {
                    { "page", from }, { "qr", qrs }, { "amount", amount }, { "billnumber", orderid }, { "refrence_no", bankrrn }, { "upi_id", vpa },
                    { "welcome_lable", welcome }, { "store_name", shop }, { "company_name", company }, { "datetime", DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") },
                    { "totalamount", totalamount }, { "savingdiscount", savingdiscount }, { "taxamount", taxamount }, { "grandtotal", grandtotal }, { "base64img", img }
                }));
                // "Success" means the publish call returned without throwing.
                return "Success";
            }
            catch (Exception ex)
            {
                // Any exception from connecting, serializing or publishing becomes "Failure", with
                // its text shown only when showMsg is set.
                if (showMsg)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                return "Failure";
            }
        }

        /// <summary>
        /// The serial sibling of the 3.5" WIFI and MQTT string displays: the MQTT display's JSON
        /// message for 'from', as one line on the COM port.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string _3_5_Inch_USB_Display(string type, bool showMsg, string from, string qrs, string amount, string orderid, string bankrrn, string vpa, string welcome = "", string shop = "", string company = "", string submitbillData = "", string totalamount = "", string grandtotal = "", string savingdiscount = "", string taxamount = "", string itemname = "", string itemcode = "", string qty = "", string price = "", string total = "", string discount = "", string tax = "", string baseunit = "", string taxrate = "", string billid = "", string subtotal = "", string totaldiscount = "", string totaltax = "", string img = "")
        {
            // MqttMessage runs here, before SerialStringDisplay's try block, so an exception from
            // it, such as a null 'from', reaches this method's caller.
            return SerialStringDisplay(type, showMsg, MqttMessage(from, qrs, amount, orderid, bankrrn, welcome, shop, company, totalamount, grandtotal, savingdiscount, taxamount, img));
        }

        /// <summary>
        /// The 7" serial panel in text mode: the same line as the 3.5" USB display.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string _7_0_Inch_USB_Display(string type, bool showMsg, string from, string qrs, string amount, string orderid, string bankrrn, string vpa, string welcome = "", string shop = "", string company = "", string submitbillData = "", string totalamount = "", string grandtotal = "", string savingdiscount = "", string taxamount = "", string itemname = "", string itemcode = "", string qty = "", string price = "", string total = "", string discount = "", string tax = "", string baseunit = "", string taxrate = "", string billid = "", string subtotal = "", string totaldiscount = "", string totaltax = "", string img = "")
        {
            // This is the same call as the 3.5" USB display, so both panels receive an identical
            // line for the same inputs.
            return SerialStringDisplay(type, showMsg, MqttMessage(from, qrs, amount, orderid, bankrrn, welcome, shop, company, totalamount, grandtotal, savingdiscount, taxamount, img));
        }

        /// <summary>
        /// Writes an already built text message to the serial display. An empty message returns
        /// GlobalStatic.deviceDoesNotSupportCommandError without opening the port. Otherwise Open
        /// must return MessageReturnLanguage.ok after trimming, or its reply is handed back
        /// unchanged. After the write, the message is logged with type as a prefix and ok is
        /// returned. Any exception becomes MessageReturnLanguage.comport_io_exception.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string SerialStringDisplay(string type, bool showMsg, string message)
        {
            if (message == "")
            {
                return GlobalStatic.deviceDoesNotSupportCommandError;
            }
            try
            {
                // The port is opened before every write; its result is compared after Trim, so
                // trailing whitespace in Open's reply does not count as failure.
                string command_serial_open = Open(showMsg);
                if (command_serial_open.Trim() != MessageReturnLanguage.ok)
                {
                    return command_serial_open;
                }
                // The message is logged only after Write returns, so a failed write leaves no
                // record of it.
                SendByte.Write(message);
                GlobalStatic.AddRecord(type + " : " + message);
                return MessageReturnLanguage.ok;
            }
            catch (Exception ex)
            {
                if (showMsg)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                return MessageReturnLanguage.comport_io_exception;
            }
        }

        /// <summary>
        /// Chooses the WiFi image path from 'source'. Exactly "third party", ignoring case and
        /// surrounding spaces, sends bitmapByte as it is; any other value sends bitmap through
        /// compression. A null source throws and returns "Failure"; the overloads catch their own
        /// errors.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string _3_5_Inch_WiFi_JPEG_Image_Display(string optype, string type, bool showMsg, Bitmap bitmap, byte[] bitmapByte, string source)
        {
            try
            {
                if (source.ToLower().Trim() == "third party")
                {
                    return _3_5_Inch_WiFi_JPEG_Image_Display(optype, type, showMsg, bitmapByte);
                }
                else
                {
                    return _3_5_Inch_WiFi_JPEG_Image_Display(optype, type, showMsg, bitmap);
                }
            }
            catch (Exception ex)
            {
                if (showMsg)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                return "Failure";
            }
        }
        /// <summary>
        /// Compresses the bitmap and POSTs it to the WiFi panel. It returns "Success" or "Failure"
        /// from the HTTP outcome, or a specific error text for a null bitmap, a null compression
        /// result or an empty API address.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string _3_5_Inch_WiFi_JPEG_Image_Display(string optype, string type, bool showMsg, Bitmap bitmap)
        {
            try
            {
                if (bitmap == null)
                {
                    if (showMsg)
                    {
                        System.Windows.Forms.MessageBox.Show("Bitmap null error");

                    }
                    return "Bitmap null error";
                }
                string urlstr = GlobalStatic.api;
                if (!urlstr.EndsWith("/"))
                {
                    urlstr = urlstr + "/";
                }
                // After trimming spaces and slashes, a value like "/" or "  /" counts as empty,
                // and the method returns the invalid-URL text.
                if (urlstr.Trim().TrimEnd('/').ToLower() != "")
                {
                    // "https" is matched anywhere in the lowercased string, not only as the
                    // scheme. ServicePointManager.SecurityProtocol is process-wide, so this
                    // setting also applies to later HTTPS connections elsewhere in the program.
                    if (urlstr.ToLower().Contains("https"))
                    {
                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                    }
                    // CompressedImage may return null; that case is reported below as a conversion
                    // error instead of being sent.
                    byte[] byts = CompressedImage(showMsg, bitmap);

                    // The compressed length is logged before the null check, so a null result is
                    // recorded as size 0.
                    GlobalStatic.AddRecord(type + "Bitmap compresed size :" + (byts != null ? byts.Length : 0));

                    if (byts != null)
                    {
                        // The request times out after 10 seconds (10 × 1000 ms). RestSharp's
                        // Execute reports transport failures through ErrorMessage, ErrorException
                        // and IsSuccessful instead of throwing.
                        var client = new RestSharp.RestClient(urlstr + "information");
                        client.Timeout = 10 * 1000;
                        var request = new RestSharp.RestRequest(RestSharp.Method.POST);


                        // Multipart is forced even with a single file. The part is named "qrimage"
                        // and gets a ticks-based name such as 123456.jpg, typed image/jpeg.
                        request.AlwaysMultipartFormData = true;
                        request.AddFile("qrimage", byts, DateTime.Now.Ticks + ".jpg", "image/jpeg");

                        var response = client.Execute(request);

                        // The log line joins the body, the error message and the exception. Each
                        // piece has its own try block, so one failing read does not drop the
                        // others from the record.
                        string datares = "";
                        try
                        {
                            datares = response.Content;
                        }
                        catch
                        {
                        }
                        try
                        {
                            datares = datares + ", ErrorMessage :" + response.ErrorMessage;
                        }
                        catch
                        {
                        }
                        try
                        {
                            datares = datares + ", ErrorException :" + response.ErrorException;
                        }
                        catch
                        {

                        }

                        GlobalStatic.AddRecord(type + " API Response : " + datares);

                        // IsSuccessful is true only when the response arrived with a 2xx status; a
                        // timeout, refused connection or a 500 response all give "Failure".
                        return response.IsSuccessful ? "Success" : "Failure";
                    }
                    else
                    {
                        // A null result from compression is the only reason this branch runs, even
                        // though its text speaks of third-party input.
                        if (showMsg)
                        {
                            System.Windows.Forms.MessageBox.Show("Third party image file binary convertion error.");
                        }
                        return "Third party image file binary convertion error.";
                    }
                }
                else
                {
                    if (showMsg)
                    {
                        System.Windows.Forms.MessageBox.Show("Invalid third party Api URL");
                    }
                    // The same text is both shown and returned, so callers can display or compare
                    // it directly.
                    return "Invalid third party Api URL";
                }
            }
            catch (Exception ex)
            {
                if (showMsg)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                return "Failure";
            }
        }

        /// <summary>
        /// Sends the caller's bytes to the WiFi panel unchanged and labels them image/jpeg, with no
        /// compression or format check. Apart from that, the URL handling, logging and result
        /// mapping follow the Bitmap overload.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string _3_5_Inch_WiFi_JPEG_Image_Display(string optype, string type, bool showMsg, byte[] bitmapByte)
        {
            try
            {
                if (bitmapByte == null)
                {
                    if (showMsg)
                    {
                        System.Windows.Forms.MessageBox.Show("Bitmap null error");

                    }
                    return "Bitmap null error";
                }
                string urlstr = GlobalStatic.api;
                if (!urlstr.EndsWith("/"))
                {
                    urlstr = urlstr + "/";
                }
                if (urlstr.Trim().TrimEnd('/').ToLower() != "")
                {
                    if (urlstr.ToLower().Contains("https"))
                    {
                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                    }

                    // The logged "compressed" size is simply the length of the bytes the caller
                    // supplied.
                    GlobalStatic.AddRecord(type + "Bitmap compresed size :" + bitmapByte.Length);

                    var client = new RestSharp.RestClient(urlstr + "information");
                    client.Timeout = 10 * 1000;
                    var request = new RestSharp.RestRequest(RestSharp.Method.POST);


                    request.AlwaysMultipartFormData = true;
                    request.AddFile("qrimage", bitmapByte, DateTime.Now.Ticks + ".jpg", "image/jpeg");

                    var response = client.Execute(request);

                    string datares = "";
                    try
                    {
                        datares = response.Content;
                    }
                    catch
                    {
                    }
                    try
                    {
                        datares = datares + ", ErrorMessage :" + response.ErrorMessage;
                    }
                    catch
                    {
                    }
                    try
                    {
                        datares = datares + ", ErrorException :" + response.ErrorException;
                    }
                    catch
                    {

                    }

                    GlobalStatic.AddRecord(type + " API Response : " + datares);

                    // The return value depends only on the HTTP outcome; the response body is
                    // logged but never parsed.
                    return response.IsSuccessful ? "Success" : "Failure";
                }
                else
                {
                    if (showMsg)
                    {
                        System.Windows.Forms.MessageBox.Show("Invalid third party Api URL");
                    }
                    return "Invalid third party Api URL";
                }
            }
            catch (Exception ex)
            {
                if (showMsg)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                return "Failure";
            }
        }

        /// <summary>
        /// Chooses the USB image path with the same "third party" test as the WiFi dispatcher.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string _3_5_Inch_USB_JPEG_Image_Display(string optype, string type, bool showMsg, Bitmap bitmap, byte[] bitmapByte, string source)
        {
            try
            {
                if (source.ToLower().Trim() == "third party")
                {
                    return _3_5_Inch_USB_JPEG_Image_Display(optype, type, showMsg, bitmapByte);
                }
                else
                {
                    return _3_5_Inch_USB_JPEG_Image_Display(optype, type, showMsg, bitmap);
                }
            }
            catch (Exception ex)
            {
                if (showMsg)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                return "Failure";
            }
        }
        /// <summary>
        /// Sends a compressed bitmap to the 3.5" USB panel in two steps: a header packet, then the
        /// image bytes. An Open result other than MessageReturnLanguage.ok is returned unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string _3_5_Inch_USB_JPEG_Image_Display(string optype, string type, bool showMsg, Bitmap bitmap)
        {
            try
            {
                if (bitmap == null)
                {
                    if (showMsg)
                    {
                        System.Windows.Forms.MessageBox.Show("Bitmap null error");

                    }
                    return "Bitmap null error";
                }

                string openResult = Open(showMsg);
                if (openResult.Trim() == MessageReturnLanguage.ok)
                {
                    byte[] byts = CompressedImage(showMsg, bitmap);

                    if (byts != null)
                    {
                        // Cleared before the header so that the wait below sees only data received
                        // after this write.
                        GlobalStatic.readserialdata = "";
                        // The header is "###0", the ticks, "0000", the byte length and "%%%". For
                        // example, ticks 123 and 2048 bytes give "###012300002048%%%". It is sent
                        // without a newline.
                        string filenamestr = "###0" + DateTime.Now.Ticks.ToString() + "0000" + byts.Length.ToString() + "%%%";
                        SendByte.WriteWithoutNewLine(filenamestr);
                        GlobalStatic.AddRecord(type + " FILENAME PACKET :" + filenamestr);
                        GlobalStatic.AddRecord(type + "PANEL :COMPRESSED IMAGE SIZE :" + byts.Length);

                        // Only a reply equal to "ok", ignoring case and spaces, lets the image
                        // bytes go out; any other reply, such as "F", returns "Failure" with
                        // nothing more sent.
                        string reply = WaitCommandResponse(500, 10, new string[] { "F", "OK" }, "OK", false);
                        if (reply.ToLower().Trim() == "ok")
                        {
                            GlobalStatic.readserialdata = "";
                            // The buffer is cleared again so the status wait does not pick up the
                            // earlier "OK".
                            SendByte.WriteWithChunk(byts);
                            // The result of this wait is not checked, so the method reports
                            // "Success" whether the panel answers STATUS:OK, STATUS:BUSY or
                            // nothing.
                            WaitCommandResponse(500, 10, new string[] { "STATUS:OK", "STATUS:BUSY" }, "STATUS:BUSY", false);
                        }
                        else
                        {
                            return "Failure";
                        }
                        return "Success";
                    }
                    else
                    {
                        if (showMsg)
                        {
                            System.Windows.Forms.MessageBox.Show("Third party image file binary convertion error.");
                        }
                        return "Third party image file binary convertion error.";
                    }
                }
                return openResult;
            }
            catch (Exception ex)
            {
                if (showMsg)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                return "Failure";
            }
        }
        /// <summary>
        /// Carries the same header and chunk exchange as the Bitmap overload, but uses the caller's
        /// bytes as given with no compression. The header length is bitmapByte.Length.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string _3_5_Inch_USB_JPEG_Image_Display(string optype, string type, bool showMsg, byte[] bitmapByte)
        {
            try
            {
                if (bitmapByte == null)
                {
                    if (showMsg)
                    {
                        System.Windows.Forms.MessageBox.Show("Bitmap null error");

                    }
                    return "Bitmap null error";
                }
                string openResult = Open(showMsg);
                if (openResult.Trim() == MessageReturnLanguage.ok)
                {
                    GlobalStatic.readserialdata = "";
                    string filenamestr = "###0" + DateTime.Now.Ticks.ToString() + "0000" + bitmapByte.Length.ToString() + "%%%";
                    SendByte.WriteWithoutNewLine(filenamestr);
                    GlobalStatic.AddRecord(type + " FILENAME PACKET :" + filenamestr);
                    GlobalStatic.AddRecord(type + "PANEL :COMPRESSED IMAGE SIZE :" + bitmapByte.Length);

                    string reply = WaitCommandResponse(500, 10, new string[] { "F", "OK" }, "OK", false);
                    if (reply.ToLower().Trim() == "ok")
                    {
                        GlobalStatic.readserialdata = "";
                        // Once the header was accepted, the raw bytes go out in chunks exactly as
                        // received.
                        SendByte.WriteWithChunk(bitmapByte);
                        WaitCommandResponse(500, 10, new string[] { "STATUS:OK", "STATUS:BUSY" }, "STATUS:BUSY", false);
                    }
                    else
                    {
                        return "Failure";
                    }
                    return "Success";
                }
                // When Open fails, its own text comes back, not "Failure".
                return openResult;
            }
            catch (Exception ex)
            {
                if (showMsg)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                return "Failure";
            }
        }

        /// <summary>
        /// Chooses the 7" USB image path with the same "third party" test and passes setMode and
        /// isPortrait through unchanged to whichever overload it picks. Both flags default to
        /// false, and a null source ends in "Failure".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string _7_0_Inch_USB_JPEG_Image_Display(string optype, string type, bool showMsg, Bitmap bitmap, byte[] bitmapByte, string source, bool setMode = false, bool isPortrait = false)
        {
            try
            {
                if (source.ToLower().Trim() == "third party")
                {
                    return _7_0_Inch_USB_JPEG_Image_Display(optype, type, showMsg, bitmapByte, setMode, isPortrait);
                }
                else
                {
                    return _7_0_Inch_USB_JPEG_Image_Display(optype, type, showMsg, bitmap, setMode, isPortrait);
                }
            }
            catch (Exception ex)
            {
                if (showMsg)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                return "Failure";
            }
        }
    }
}
