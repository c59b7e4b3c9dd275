/*
 * Sends orientation and SPIFFS-ad start or stop commands to the configured display, and routes
 * each display request to the renderer that matches GlobalStatic.displayType. A USB display gets
 * its command as bytes written after Open succeeds. A WiFi display gets an HTTP GET on
 * GlobalStatic.api plus a command path, and it counts as done only when the reply contains that
 * command's OK token. SetMode, StartSpiffsAd, StopSpiffsAd and SelectDisplay report their outcome
 * as strings: GlobalStatic.passVal means success, and any other value is an error text the caller
 * can show. They also catch their own exceptions. ByteArrayToBitmap is a separate helper that
 * turns image bytes into a Bitmap, or gives null.
 */
using System;
using System.Linq;
using System.Web;
using System.Timers;
using System.Drawing;
using System.Windows.Forms;
using System.Net;
using System.Net.Mail;
using System.Runtime.CompilerServices;
using System.IO;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using MQTTnet;
using System.Net.Security;
using RestSharp;
using System.Security.Cryptography;
using System.Diagnostics.Eventing.Reader;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.ListView;
using static System.Net.Mime.MediaTypeNames;
using static System.Windows.Forms.VisualStyles.VisualStyleElement;
using System.Runtime.ExceptionServices;
using System.Net.NetworkInformation;
using Microsoft.Win32;
using System.Security.Principal;
using Newtonsoft.Json.Converters;
using NAudio.Wave;

namespace QrDisplayTray
{
    public partial class DisplayQr
    {
        /// <summary>
        /// Sets portrait mode when isPortrait is true and landscape mode otherwise. This works only
        /// on the 7-inch USB and 7-inch WiFi JPEG displays. Every other display type gets
        /// deviceDoesNotSupportCommandError.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SetMode(bool showMsg, bool isPortrait)
        {
            try
            {
                // This flag is cleared before any check, so even a call that fails to open the
                // port or hits an unsupported display marks the first load as over.
                GlobalStatic.isAppLoadFirstTime = false;

                // Only the USB display is on the COM port; the WiFi one is reached over HTTP.
                string op = GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_7_0_Inch_USB_JPEG_Image_Display.ToLower().Trim() ? Open(showMsg) : GlobalStatic.passVal;
                // Open's own failure text goes back unchanged, so the caller sees the port error
                // and not a generic one. For WiFi displays op is already passVal, so they always
                // pass this check.
                if (op.Trim() != GlobalStatic.passVal)
                {
                    return op;
                }
                if (isPortrait == true)
                {
                    if (GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_7_0_Inch_USB_JPEG_Image_Display.ToLower().Trim())
                    {
                        // The command is written without a trailing newline. Success is reported
                        // as soon as the write returns, and no reply is read from the device.
                        var cmd = UsbCmd.usb7InchSetModePortrait;
                        SendByte.WriteWithoutNewLine(cmd);
                        GlobalStatic.AddRecord("Cmd to Set Mdoe: " + cmd);
                        return GlobalStatic.passVal;
                    }
                    else if (GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_7_0_Inch_WiFi_JPEG_Image_Display.ToLower().Trim())
                    {
                        var url = GlobalStatic.api;
                        if (!url.EndsWith("/"))
                        {
                            url = url + "/";
                        }
                        // A base that is blank or made only of slashes trims to empty here. It
                        // then yields sendEmptyApiErrorMessage without sending any request.
                        if (url.Trim().TrimEnd('/').ToLower() != "")
                        {
                            // The match is case-insensitive and can fall anywhere in the URL.
                            // ServicePointManager.SecurityProtocol is process-wide, so this choice
                            // also applies to later ServicePointManager-based connections the app
                            // makes.
                            if (url.ToLower().Contains("https"))
                            {
                                ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                            }
                            var client = new RestSharp.RestClient(url + WifiCmd.wifi7InchSetModePortrait);
                            // The timeout is 10000 milliseconds, or ten seconds. Execute runs
                            // synchronously, so the calling thread waits up to that long for the
                            // display to answer.
                            client.Timeout = 10000;
                            var request = new RestSharp.RestRequest(Method.GET);
                            var response = client.Execute(request);
                            // The reply text, error message and exception text are gathered in
                            // separate try blocks. A failure reading one piece keeps whatever was
                            // already collected, and if nothing can be read the result stays empty
                            // and fails the token check.
                            var result = "";
                            try
                            {
                                result = response.Content;
                            }
                            catch
                            {
                            }
                            try
                            {
                                result = result + GlobalStatic.newLine + response.ErrorMessage;
                            }
                            catch
                            {
                            }
                            try
                            {
                                result = result + GlobalStatic.newLine + response.ErrorException;
                            }
                            catch
                            {
                            }
                            // Success depends only on the OK token appearing in the lowercased,
                            // trimmed text. A timeout, a refused connection or any other reply
                            // returns connectFailError.
                            if (result.ToLower().Trim().Contains(WifiCmdResponse.wifi7InchModePortraitOk))
                            {
                                return GlobalStatic.passVal;
                            }
                            return GlobalStatic.connectFailError;
                        }
                        // This is reached only when the configured api base is empty after
                        // trimming.
                        return GlobalStatic.sendEmptyApiErrorMessage;
                    }
                    // Display types other than the two 7-inch JPEG displays cannot switch
                    // orientation.
                    return GlobalStatic.deviceDoesNotSupportCommandError;
                }
                else
                {
                    // The landscape branch mirrors the portrait one and differs only in the
                    // command and the OK token it expects. A change to one branch usually needs
                    // the same change in the other.
                    if (GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_7_0_Inch_USB_JPEG_Image_Display.ToLower().Trim())
                    {
                        var cmd = UsbCmd.usb7InchSetModeLandscape;
                        SendByte.WriteWithoutNewLine(cmd);
                        GlobalStatic.AddRecord("Cmd to Set Mdoe: " + cmd);
                        return GlobalStatic.passVal;
                    }
                    else if (GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_7_0_Inch_WiFi_JPEG_Image_Display.ToLower().Trim())
                    {
                        var url = GlobalStatic.api;
                        if (!url.EndsWith("/"))
                        {
                            url = url + "/";
                        }
                        if (url.Trim().TrimEnd('/').ToLower() != "")
                        {
                            if (url.ToLower().Contains("https"))
                            {
                                ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                            }
                            var client = new RestSharp.RestClient(url + WifiCmd.wifi7InchSetModeLandscape);
                            client.Timeout = 10000;
                            var request = new RestSharp.RestRequest(Method.GET);
                            var response = client.Execute(request);
                            var result = "";
                            try
                            {
                                result = response.Content;
                            }
                            catch
                            {
                            }
                            try
                            {
                                result = result + GlobalStatic.newLine + response.ErrorMessage;
                            }
                            catch
                            {
                            }
                            try
                            {
                                result = result + GlobalStatic.newLine + response.ErrorException;
                            }
                            catch
                            {
                            }
                            if (result.ToLower().Trim().Contains(WifiCmdResponse.wifi7InchModeLandscapeOk))
                            {
                                return GlobalStatic.passVal;
                            }
                            return GlobalStatic.connectFailError;
                        }
                        return GlobalStatic.sendEmptyApiErrorMessage;
                    }
                    return GlobalStatic.deviceDoesNotSupportCommandError;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from Open or the HTTP call, becomes errorMesssage.
                // A message box appears only when showMsg is true, so background callers stay
                // silent.
                if (showMsg == true)
                {
                    MessageBox.Show(ex.Message);
                }
                return GlobalStatic.errorMesssage;
            }
        }

        /// <summary>
        /// Starts SPIFFS ads on the 7-inch or 3.5-inch JPEG displays, over USB or WiFi. Unlike
        /// SetMode, both USB sizes open the port here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string StartSpiffsAd(bool showMsg)
        {
            try
            {
                if (GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_7_0_Inch_USB_JPEG_Image_Display.ToLower().Trim() || GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_3_5_Inch_USB_JPEG_Image_Display.ToLower().Trim())
                {
                    // The port is opened only for USB displays, because the WiFi branch below
                    // talks HTTP and never uses it.
                    string op = Open(showMsg);
                    if (op.Trim() != GlobalStatic.passVal)
                    {
                        return op;
                    }

                    var cmd = UsbCmd.startSpiffsAd;
                    // As in SetMode, the USB write is fire-and-forget, and passVal means only that
                    // the bytes were written.
                    SendByte.WriteWithoutNewLine(cmd);
                    GlobalStatic.AddRecord("Cmd to Set Mdoe: " + cmd);
                    return GlobalStatic.passVal;
                }
                else if (GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_7_0_Inch_WiFi_JPEG_Image_Display.ToLower().Trim() || GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_3_5_Inch_WiFi_JPEG_Image_Display.ToLower().Trim())
                {
                    // The base address is normalised the same way as in SetMode: a trailing slash
                    // is added and a blank base is rejected before any request.
                    var url = GlobalStatic.api;
                    if (!url.EndsWith("/"))
                    {
                        url = url + "/";
                    }
                    if (url.Trim().TrimEnd('/').ToLower() != "")
                    {
                        if (url.ToLower().Contains("https"))
                        {
                            ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                        }
                        // The full URL is the normalised base followed by the start command path,
                        // sent as a GET with a ten-second timeout.
                        var client = new RestSharp.RestClient(url + WifiCmd.startSpiffsAd);
                        client.Timeout = 10000;
                        var request = new RestSharp.RestRequest(Method.GET);
                        var response = client.Execute(request);
                        var result = "";
                        try
                        {
                            result = response.Content;
                        }
                        catch
                        {
                        }
                        try
                        {
                            result = result + GlobalStatic.newLine + response.ErrorMessage;
                        }
                        catch
                        {
                        }
                        try
                        {
                            result = result + GlobalStatic.newLine + response.ErrorException;
                        }
                        catch
                        {
                        }
                        // Only a reply containing startSpiffsAdOk counts as success. Anything
                        // else, including a timeout, gives connectFailError.
                        if (result.ToLower().Trim().Contains(WifiCmdResponse.startSpiffsAdOk))
                        {
                            return GlobalStatic.passVal;
                        }
                        return GlobalStatic.connectFailError;
                    }
                    return GlobalStatic.sendEmptyApiErrorMessage;
                }
                // Generic, Android and non-JPEG USB displays do not support SPIFFS ads.
                return GlobalStatic.deviceDoesNotSupportCommandError;
            }
            catch (Exception ex)
            {
                // Exceptions are reported the same way as in SetMode: a box only when showMsg is
                // true, and errorMesssage is always returned.
                if (showMsg == true)
                {
                    MessageBox.Show(ex.Message);
                }
                return GlobalStatic.errorMesssage;
            }
        }


        /// <summary>
        /// Stops SPIFFS ads and mirrors StartSpiffsAd step for step. It differs only in the USB
        /// command, the WiFi path and the OK token stopSpiffsAdOk, so the two methods should be
        /// kept in step.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string StopSpiffsAd(bool showMsg)
        {
            try
            {
                if (GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_7_0_Inch_USB_JPEG_Image_Display.ToLower().Trim() || GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_3_5_Inch_USB_JPEG_Image_Display.ToLower().Trim())
                {
                    // A port-open failure returns Open's text before any command is sent.
                    string op = Open(showMsg);
                    if (op.Trim() != GlobalStatic.passVal)
                    {
                        return op;
                    }

                    var cmd = UsbCmd.stopSpiffsAd;
                    SendByte.WriteWithoutNewLine(cmd);
                    GlobalStatic.AddRecord("Cmd to Set Mdoe: " + cmd);
                    return GlobalStatic.passVal;
                }
                else if (GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_7_0_Inch_WiFi_JPEG_Image_Display.ToLower().Trim() || GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_3_5_Inch_WiFi_JPEG_Image_Display.ToLower().Trim())
                {
                    var url = GlobalStatic.api;
                    if (!url.EndsWith("/"))
                    {
                        url = url + "/";
                    }
                    if (url.Trim().TrimEnd('/').ToLower() != "")
                    {
                        if (url.ToLower().Contains("https"))
                        {
                            ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                        }
                        // The request goes to the stop command path on the same normalised base
                        // address.
                        var client = new RestSharp.RestClient(url + WifiCmd.stopSpiffsAd);
                        client.Timeout = 10000;
                        var request = new RestSharp.RestRequest(Method.GET);
                        var response = client.Execute(request);
                        var result = "";
                        try
                        {
                            result = response.Content;
                        }
                        catch
                        {
                        }
                        try
                        {
                            result = result + GlobalStatic.newLine + response.ErrorMessage;
                        }
                        catch
                        {
                        }
                        try
                        {
                            result = result + GlobalStatic.newLine + response.ErrorException;
                        }
                        catch
                        {
                        }
                        if (result.ToLower().Trim().Contains(WifiCmdResponse.stopSpiffsAdOk))
                        {
                            return GlobalStatic.passVal;
                        }
                        return GlobalStatic.connectFailError;
                    }
                    return GlobalStatic.sendEmptyApiErrorMessage;
                }
                // Any display type outside the four JPEG displays reaches this error.
                return GlobalStatic.deviceDoesNotSupportCommandError;
            }
            catch (Exception ex)
            {
                if (showMsg == true)
                {
                    MessageBox.Show(ex.Message);
                }
                return GlobalStatic.errorMesssage;
            }
        }

        /// <summary>
        /// Main entry for showing something on the customer display. It starts speech for known
        /// operation types, forces the matching audio choice, and calls exactly one renderer picked
        /// by displayType. For some displays it then sends audio. The long list of optional
        /// parameters is forwarded as is, so callers fill in only the fields their display type
        /// uses.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SelectDisplay(bool showMsg, string type, string optype, string source, Bitmap bitmap, byte[] bitmapByte, bool playAudio, string audioType, string from, string qrs, string amount, string orderid, string bankrrn, string vpa, bool setMode = false, bool isPortrait = false, string welcome = "", string shop = "", string company = "", string voicetext = "", string submitbillData = "", string totalamount = "", string grandtotal = "", string savingdiscount = "", string taxamount = "", string itemname = "", string itemcode = "", string qty = "", string price = "", string total = "", string discount = "", string tax = "", string baseunit = "", string taxrate = "", string billid = "", string subtotal = "", string totaldiscount = "", string totaltax = "", string img = "")
        {
            // This flag stays raised while the display is being driven. It is lowered on the
            // no-display, unsupported, normal and exception exits.
            GlobalStatic.checkSerialWhenClose = true;
            try
            {
                // While checkAppIsNotClosing is set, the call returns a fixed text before any
                // speech, rendering or audio work.
                if (GlobalStatic.checkAppIsNotClosing == true)
                {
                    return "App is not closing.";
                }

                // optype is trimmed and lowercased before each comparison, so the opType constants
                // must be in that form to match. A null optype throws here and ends in the outer
                // catch with errorMesssage. Speech starts before the display type is checked, so
                // it also runs when displayType is None or unsupported.
                if (optype.ToLower().Trim() == GlobalStatic.opTypeqr || optype.ToLower().Trim() == GlobalStatic.opTypeSuccess || optype.ToLower().Trim() == GlobalStatic.opTypeFail || optype.ToLower().Trim() == GlobalStatic.opTypeCancel || optype.ToLower().Trim() == GlobalStatic.opTypePending || optype.ToLower().Trim() == GlobalStatic.opTypeWelcome)
                {
                    VoiceService voice = new VoiceService();
                    voice.SpeechAsync(optype, amount);
                }

                // For the six known operation types, the caller's playAudio and audioType are
                // overridden. For example, a success optype always plays atSuccess. Other optypes
                // keep whatever the caller passed. Only the Generic 320x480 with-audio renderer
                // receives these two values.
                if (optype.ToLower().Trim() == GlobalStatic.opTypeqr)
                {
                    playAudio = true;
                    audioType = GlobalStatic.atQr;
                }
                else if (optype.ToLower().Trim() == GlobalStatic.opTypeSuccess)
                {
                    playAudio = true;
                    audioType = GlobalStatic.atSuccess;
                }
                else if (optype.ToLower().Trim() == GlobalStatic.opTypeFail)
                {
                    playAudio = true;
                    audioType = GlobalStatic.atFail;
                }
                else if (optype.ToLower().Trim() == GlobalStatic.opTypeCancel)
                {
                    playAudio = true;
                    audioType = GlobalStatic.atCancel;
                }
                else if (optype.ToLower().Trim() == GlobalStatic.opTypePending)
                {
                    playAudio = true;
                    audioType = GlobalStatic.atPending;
                }
                else if (optype.ToLower().Trim() == GlobalStatic.opTypeWelcome)
                {
                    playAudio = true;
                    audioType = GlobalStatic.atWelcome;
                }

                // ret carries the chosen renderer's result string back to the caller unchanged,
                // whether it is passVal or an error.
                string ret = "";
                // With no display configured, the call succeeds without rendering anything.
                if (GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_None.ToLower().Trim())
                {
                    GlobalStatic.checkSerialWhenClose = false;
                    return GlobalStatic.passVal;
                }
                else if (GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_Generic_320_X_480_Pixels_Display.ToLower().Trim())
                {
                    ret = Generic_320_X_480_Pixels_Display(type, showMsg, bitmap, bitmapByte, source);
                }
                else if (GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_Generic_320_X_480_Pixels_Display_With_Audio.ToLower().Trim())
                {
                    ret = Generic_320_X_480_Pixels_Display_With_Audio(type, showMsg, bitmap, bitmapByte, playAudio, audioType, source);
                }
                else if (GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_Generic_240_X_320_Pixels_Display.ToLower().Trim())
                {
                    ret = Generic_240_X_320_Pixels_Display(type, showMsg, bitmap, bitmapByte, source);
                }
                else if (GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_Android_API.ToLower().Trim())
                {
                    // In this call and the _3_5_Inch_USB_Display_WIFI call, vpa comes after
                    // submitbillData, while the other text-based renderers take it right after
                    // bankrrn. Keep each call's argument order as it is when adding parameters.
                    ret = Android_API(type, showMsg, from, qrs, amount, orderid, bankrrn, welcome, shop, company, submitbillData, vpa, totalamount, grandtotal, savingdiscount, taxamount, itemname, itemcode, qty, price, total, discount, tax, baseunit, taxrate, billid, subtotal, totaldiscount, totaltax, img);
                }
                else if (GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_Android_MQTT.ToLower().Trim())
                {
                    ret = Android_MQTT(type, showMsg, from, qrs, amount, orderid, bankrrn, vpa, welcome, shop, company, submitbillData, totalamount, grandtotal, savingdiscount, taxamount, itemname, itemcode, qty, price, total, discount, tax, baseunit, taxrate, billid, subtotal, totaldiscount, totaltax, img);
                }
                else if (GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_3_5_Inch_USB_Display.ToLower().Trim())
                {
                    ret = _3_5_Inch_USB_Display(type, showMsg, from, qrs, amount, orderid, bankrrn, vpa, welcome, shop, company, submitbillData, totalamount, grandtotal, savingdiscount, taxamount, itemname, itemcode, qty, price, total, discount, tax, baseunit, taxrate, billid, subtotal, totaldiscount, totaltax, img);
                }
                else if (GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_7_0_Inch_USB_Display.ToLower().Trim())
                {
                    ret = _7_0_Inch_USB_Display(type, showMsg, from, qrs, amount, orderid, bankrrn, vpa, welcome, shop, company, submitbillData, totalamount, grandtotal, savingdiscount, taxamount, itemname, itemcode, qty, price, total, discount, tax, baseunit, taxrate, billid, subtotal, totaldiscount, totaltax, img);
                }
                else if (GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_3_5_Inch_USB_Display_WIFI.ToLower().Trim())
                {
                    ret = _3_5_Inch_USB_Display_WIFI(type, showMsg, from, qrs, amount, orderid, bankrrn, welcome, shop, company, submitbillData, vpa, totalamount, grandtotal, savingdiscount, taxamount, itemname, itemcode, qty, price, total, discount, tax, baseunit, taxrate, billid, subtotal, totaldiscount, totaltax, img);
                }
                else if (GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_3_5_Inch_USB_Display_MQTT.ToLower().Trim())
                {
                    ret = _3_5_Inch_USB_Display_MQTT(type, showMsg, from, qrs, amount, orderid, bankrrn, vpa, welcome, shop, company, submitbillData, totalamount, grandtotal, savingdiscount, taxamount, itemname, itemcode, qty, price, total, discount, tax, baseunit, taxrate, billid, subtotal, totaldiscount, totaltax, img);
                }
                else if (GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_3_5_Inch_WiFi_JPEG_Image_Display.ToLower().Trim())
                {
                    // The JPEG renderers take optype as well as type, together with the prepared
                    // bitmap or its bytes and the source string.
                    ret = _3_5_Inch_WiFi_JPEG_Image_Display(optype, type, showMsg, bitmap, bitmapByte, source);
                }
                else if (GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_3_5_Inch_USB_JPEG_Image_Display.ToLower().Trim())
                {
                    ret = _3_5_Inch_USB_JPEG_Image_Display(optype, type, showMsg, bitmap, bitmapByte, source);
                }
                else if (GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_7_0_Inch_USB_JPEG_Image_Display.ToLower().Trim())
                {
                    // Only the 7-inch USB JPEG renderer receives the caller's setMode and
                    // isPortrait. The 7-inch WiFi renderer is always passed false.
                    ret = _7_0_Inch_USB_JPEG_Image_Display(optype, type, showMsg, bitmap, bitmapByte, source, setMode, isPortrait);
                }
                else if (GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_7_0_Inch_WiFi_JPEG_Image_Display.ToLower().Trim())
                {
                    ret = _7_0_Inch_WiFi_JPEG_Image_Display(optype, type, showMsg, bitmap, bitmapByte, source, false);
                }
                else
                {
                    // An unrecognised displayType is reported as displayDoesNotSupportError.
                    // Speech has already been started at this point.
                    if (showMsg == true)
                    {
                        MessageBox.Show(GlobalStatic.displayDoesNotSupportError);
                    }
                    GlobalStatic.checkSerialWhenClose = false;
                    return GlobalStatic.displayDoesNotSupportError;
                }

                // Audio is sent only after rendering, inside a try with an empty catch, so an
                // audio failure never changes ret.
                try
                {
                    if (optype.ToLower().Trim() == GlobalStatic.opTypeqr || optype.ToLower().Trim() == GlobalStatic.opTypeSuccess || optype.ToLower().Trim() == GlobalStatic.opTypeFail || optype.ToLower().Trim() == GlobalStatic.opTypeCancel || optype.ToLower().Trim() == GlobalStatic.opTypePending || optype.ToLower().Trim() == GlobalStatic.opTypeWelcome)
                    {
                        // Only these five display types get SendAudio with the amount, order id
                        // and voice text. The others rely on the earlier speech call or the
                        // renderer's own audio handling.
                        if (GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_7_0_Inch_WiFi_JPEG_Image_Display.ToLower().Trim() || GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_7_0_Inch_USB_JPEG_Image_Display.ToLower().Trim() || GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_3_5_Inch_WiFi_JPEG_Image_Display.ToLower().Trim() || GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_3_5_Inch_USB_JPEG_Image_Display.ToLower().Trim() || GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_7_0_Inch_USB_Display.ToLower().Trim())
                        {
                            SendAudio(optype, amount, orderid, voicetext);
                        }
                    }
                }
                catch
                {
                }

                GlobalStatic.checkSerialWhenClose = false;
                return ret;
            }
            catch (Exception ex)
            {
                GlobalStatic.checkSerialWhenClose = false;
                if (showMsg == true)
                {
                    MessageBox.Show(ex.Message);
                }
                return GlobalStatic.errorMesssage;
            }
        }

        /// <summary>
        /// Decodes image bytes into an independent Bitmap. Null, empty or undecodable input throws
        /// inside the try and returns null, so callers must check the result before using it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Bitmap ByteArrayToBitmap(byte[] byteArray)
        {
            try
            {
                // A GDI+ Bitmap built from a stream needs that stream to stay open for its
                // lifetime. The inner Bitmap and the stream are disposed together when these using
                // blocks end.
                using (var ms = new System.IO.MemoryStream(byteArray))
                using (var image = new System.Drawing.Bitmap(ms))
                {
                    // A copy, decoded while the stream is still open; bytes that make no picture
                    // fail here and give null.
                    return new System.Drawing.Bitmap(image);
                }
            }
            catch
            {
                return null;
            }
        }

    }
}
