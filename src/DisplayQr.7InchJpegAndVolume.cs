/*
 * Sends a JPEG image to a display, and reads or sets its volume, over either a serial command link
 * or HTTP. The serial path opens the link, compresses the bitmap, may send an orientation command,
 * announces the image with a POST header, waits for "!ok:data", streams the bytes in chunks and
 * then waits for "!ok:pj_load". The HTTP paths call endpoints under GlobalStatic.api and upload
 * the image as a multipart POST to "postpic". GlobalStatic holds the shared state:
 * isAppLoadFirstTime triggers the orientation command, readserialdata is emptied before serial
 * commands, and displayType picks the volume path. Results come back as strings.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Net;
using System.Net.Sockets;
using System.IO.Ports;
using System.Data.SQLite;
using System.Data.Odbc;
using System.Text.RegularExpressions;
using DirectShowLib;
using ZXing;
using ZXing.QrCode;
using ZXing.Common;
using RestSharp;
using Microsoft.Win32.TaskScheduler;
using System.Web;
using System.Threading;
using NAudio.Lame;
using System.Management;
using System.Media;
using WebSocket4Net;
using NAudio.Wave;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Runtime.CompilerServices;

namespace QrDisplayTray
{
    public partial class DisplayQr
    {
        /// <summary>
        /// Returns "OK" only after the display replied "!ok:data" to the POST header and then gave
        /// a reply containing "!ok:pj_load" after the image bytes. Any other outcome returns a
        /// text, and a message box is shown for it only when showMsg is true. The orientation
        /// command is chosen by isPortrait, not by GlobalStatic.portrait. It is sent when setMode
        /// is true or for the first image after start-up.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string _7_0_Inch_USB_JPEG_Image_Display(string optype, string type,bool showMsg, Bitmap bitmap, bool setMode = false,bool isPortrait=false)//setMode=true if first load mode needed.
        {
            try
            {
                // A null bitmap is rejected before the link is opened, so nothing is written to
                // the device.
                if (bitmap == null)
                {
                    if (showMsg)
                        MessageBox.Show("Bitmap is empty");
                    return "Bitmap is empty";
                }
                // Any result from Open other than MessageReturnLanguage.ok, after trimming, is
                // passed straight back as this method's result.
                string openResult = Open(showMsg);
                if (openResult.Trim() != MessageReturnLanguage.ok)
                {
                    return openResult;
                }

                // A null result from CompressedImage skips all device commands and falls through
                // to the "Fail to process bitmap." return at the end.
                var Data = CompressedImage(showMsg, bitmap);
                if (Data != null)
                {
                    string cmd;
                    // The first-load flag is cleared before the orientation command is written and
                    // is not set back if that write or the later transfer fails. After that, a
                    // later call sends orientation again only when setMode is true.
                    if (setMode || GlobalStatic.isAppLoadFirstTime)
                    {
                        GlobalStatic.isAppLoadFirstTime = false;
                        if (isPortrait)
                        {
                            cmd = "!CNC:REFRESH_PORTRAIT";
                            SendByte.WriteWithoutNewLine(cmd);
                            // The log label "(isAppLoadFirstTime)(isPortrait)" is fixed text and
                            // carries no flag values; the record holds type and the command that
                            // was sent.
                            GlobalStatic.AddRecord(type + "(isAppLoadFirstTime)(isPortrait)" + cmd);
                        }
                        else
                        {
                            cmd = "!CNC:REFRESH_LANDSCAPE";
                            SendByte.WriteWithoutNewLine(cmd);
                            GlobalStatic.AddRecord(type + "(isAppLoadFirstTime)(isPortrait)" + cmd);
                        }
                    }
                    
                    // The shared serial read text is emptied just before the header is written and
                    // again before the image bytes, and each wait follows straight after its
                    // write.
                    GlobalStatic.readserialdata = "";
                    // The header carries the current tick count and the byte count of the
                    // compressed image, each followed by a semicolon; for a 48213-byte JPEG it
                    // reads "!CNC:POST;<ticks>;48213;".
                    cmd = "!CNC:POST;" + DateTime.Now.Ticks.ToString() + ";" + Data.Length.ToString() + ";";
                    SendByte.WriteWithoutNewLine(cmd);
                    GlobalStatic.AddRecord(type + "(isAppLoadFirstTime)(isPortrait)" + cmd);
                    GlobalStatic.AddRecord(type + "(isAppLoadFirstTime)(isPortrait)" + "(Data.Length)" + Data.Length);
                    // The reply, lowercased and trimmed, must equal "!ok:data" exactly. A reply of
                    // "!error" or any other text returns "Transmission error" without sending the
                    // image bytes.
                    if (WaitCommandResponse(500, 10, new string[] { "!error", "!ok:data" }, "!ok:data", false).ToLower().Trim() == "!ok:data")
                    {
                        GlobalStatic.readserialdata = "";
                        // The image bytes go out through SendByte.WriteWithChunk only after the
                        // device accepted the header.
                        SendByte.WriteWithChunk(Data);
                        // This second check uses Contains on the lowercased reply, so extra text
                        // around "!ok:pj_load" still counts as success.
                        if (!WaitCommandResponse(500, 10, new string[] { "!error", "!ok:pj_load" }, "", true).ToLower().Contains("!ok:pj_load"))
                            return "Transmission error";
                    }
                    else
                        return "Transmission error";
                  
                    return "OK";
                }

                if (showMsg)
                    MessageBox.Show("Fail to process bitmap.");
                return "Fail to process bitmap.";
            }
            catch (Exception ex)
            {
                // Exceptions from any step, including Open, compression or the writes, end here as
                // "Transmission error". The exception text is shown only when showMsg is true.
                if (showMsg)
                    MessageBox.Show(ex.Message);
                return "Transmission error";
            }
        }

        /// <summary>
        /// Chooses between the byte-array and Bitmap overloads by source. "bytearray", in any case
        /// and with surrounding spaces, uses bitmapByte, and every other value uses bitmap. A null
        /// source throws inside the try and returns "Transmission error".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string _7_0_Inch_WiFi_JPEG_Image_Display(string optype, string type, bool showMsg, Bitmap bitmap,byte[] bitmapByte, string source, bool setMode = false)//setMode=true if first load mode needed.
        {
            try {
                if (source.ToLower().Trim() == "bytearray")
                {
                    return _7_0_Inch_WiFi_JPEG_Image_Display(optype, type, showMsg, bitmapByte,setMode);
                }
                else
                {
                    return _7_0_Inch_WiFi_JPEG_Image_Display(optype, type, showMsg, bitmap, setMode);
                }
            }
            catch(Exception ex)
            {
                if (showMsg)
                    MessageBox.Show(ex.Message);
                return "Transmission error";
            }
        }

        /// <summary>
        /// Uploads bytes that are already JPEG-encoded, with no compression step. The Bitmap
        /// overload below takes the same steps but compresses first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string _7_0_Inch_WiFi_JPEG_Image_Display(string optype, string type, bool showMsg, byte[] bitmapByte, bool setMode = false)//setMode=true if first load mode needed.
        {
            try
            {
                if (bitmapByte == null)
                {
                    if (showMsg)
                        MessageBox.Show("Bitmap is empty");
                    return "Bitmap is empty";
                }

                var api = GlobalStatic.api;
                // A slash is appended so that endpoint names join as path segments: "x" becomes
                // "x/", and the upload goes to "x/postpic?IgnoreCertificate". An api of only
                // spaces gets no slash and fails the emptiness check below. A null api throws and
                // returns "Transmission error".
                if (api.Trim() != "" && !api.EndsWith("/"))
                {
                    api = api + "/";
                }

                if (api.Trim().ToLower() != "")
                {
                    // The check is a case-insensitive substring test on the whole api text. When
                    // it holds, the process-wide ServicePointManager protocol setting is changed
                    // for all later connections, not only for this client.
                    if (api.ToLower().Contains("https:"))
                    {
                        System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                    }

                    try
                    {
                        // On a first load, or when setMode is true, the orientation endpoint is
                        // chosen from GlobalStatic.portrait. A failed or thrown request does not
                        // stop the image upload that follows.
                        if (setMode || GlobalStatic.isAppLoadFirstTime)
                        {
                            try {
                                GlobalStatic.isAppLoadFirstTime = false;
                                if (GlobalStatic.portrait)
                                {
                                    var client1 = new RestClient(api + "modeportrait");
                                    client1.Timeout = 10000;
                                    var request1 = new RestRequest(Method.GET);
                                    var response1 = client1.Execute(request1);
                                    // The flag is cleared before the request and set back to true
                                    // when the response is not successful, so the next call
                                    // retries the orientation. If the request throws, the flag
                                    // stays false.
                                    GlobalStatic.isAppLoadFirstTime = !response1.IsSuccessful;
                                }
                                else
                                {
                                    var client1 = new RestClient(api + "modelandscape");
                                    client1.Timeout = 10000;
                                    var request1 = new RestRequest(Method.GET);
                                    var response1 = client1.Execute(request1);
                                    GlobalStatic.isAppLoadFirstTime = !response1.IsSuccessful;
                                }
                            }
                            catch
                            {

                            }
                        }                  
                    }
                    catch
                    {

                    }

                    // The logged length is that of bitmapByte as passed in. An empty array is not
                    // rejected and is uploaded as a zero-byte file.
                    GlobalStatic.AddRecord(type + "(isAppLoadFirstTime)(isPortrait)" + "(Data.Length)" + bitmapByte.Length);
                    // RestSharp's Timeout is given in milliseconds, so each request here waits up
                    // to ten seconds.
                    var client = new RestClient(api + "postpic?IgnoreCertificate");
                    client.Timeout = 10000;
                    var request = new RestRequest(Method.POST);

                    // Multipart form data is forced. The file goes in the "picfile" field with a
                    // tick-count name such as "<ticks>.jpg" and the image/jpeg content type.
                    request.AlwaysMultipartFormData = true;
                    request.AddFile("picfile", bitmapByte, DateTime.Now.Ticks + ".jpg", "image/jpeg");
                    IRestResponse response = client.Execute(request);

                    // Body, error message and exception are joined with blank lines for the log.
                    // Each read is in its own try, so one failing read does not drop the others,
                    // and a null part adds nothing but its separator.
                    String recordResult = "";
                    try
                    {
                        recordResult += response.Content;
                    }
                    catch { }
                    try
                    {
                        recordResult += "\r\n\r\n" + response.ErrorMessage;
                    }
                    catch { }
                    try
                    {
                        recordResult += "\r\n\r\n" + response.ErrorException;
                    }
                    catch { }
                    GlobalStatic.AddRecord(type +"(isAppLoadFirstTime)(isPortrait)"+ "\r\n\r\n" + recordResult);
                    // Success follows RestSharp's IsSuccessful, which needs a completed request
                    // with a 2xx status. The body text is only logged and never checked.
                    return response.IsSuccessful ? "OK" : "Transmission error";
                }
                else
                {
                    if (showMsg)
                        MessageBox.Show("Display API is empty.");
                    return "Display API is empty.";
                }
            }
            catch (Exception ex)
            {
                if (showMsg)
                    MessageBox.Show(ex.Message);
                return "Transmission error";
            }
        }

        /// <summary>
        /// Compresses the Bitmap with CompressedImage and uploads the result as the byte-array
        /// overload does. The orientation request runs before compression, so it can be sent even
        /// when compression then fails.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string _7_0_Inch_WiFi_JPEG_Image_Display(string optype, string type, bool showMsg, Bitmap bitmap, bool setMode = false)//setMode=true if first load mode needed.
        {
            try
            {
                if (bitmap == null)
                {
                    if (showMsg)
                        MessageBox.Show("Bitmap is empty");
                    return "Bitmap is empty";
                }

                var api = GlobalStatic.api;
                if (api.Trim() != "" && !api.EndsWith("/"))
                {
                    api = api + "/";
                }

                if (api.Trim().ToLower() != "")
                {
                    if (api.ToLower().Contains("https:"))
                    {
                        System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                    }

                    try
                    {
                        if (setMode || GlobalStatic.isAppLoadFirstTime)
                        {
                            try
                            {
                                GlobalStatic.isAppLoadFirstTime = false;
                                if (GlobalStatic.portrait)
                                {
                                    var client1 = new RestClient(api + "modeportrait");
                                    client1.Timeout = 10000;
                                    var request1 = new RestRequest(Method.GET);
                                    var response1 = client1.Execute(request1);
                                    GlobalStatic.isAppLoadFirstTime = !response1.IsSuccessful;
                                }
                                else
                                {
                                    var client1 = new RestClient(api + "modelandscape");
                                    client1.Timeout = 10000;
                                    var request1 = new RestRequest(Method.GET);
                                    var response1 = client1.Execute(request1);
                                    GlobalStatic.isAppLoadFirstTime = !response1.IsSuccessful;
                                }
                            }
                            catch
                            {

                            }
                        }
                    }
                    catch
                    {

                    }
                    // When CompressedImage returns null, the log records a length of 0 and the
                    // method returns "Fail to process bitmap." without any upload.
                    var Data = CompressedImage(showMsg, bitmap);

                    GlobalStatic.AddRecord(type + "(isAppLoadFirstTime)(isPortrait)" + "(Data.Length)" + (Data != null ? Data.Length : 0));
                    if (Data != null)
                    {
                        var client = new RestClient(api + "postpic?IgnoreCertificate");
                        client.Timeout = 10000;
                        var request = new RestRequest(Method.POST);

                        request.AlwaysMultipartFormData = true;
                        request.AddFile("picfile", Data, DateTime.Now.Ticks + ".jpg", "image/jpeg");

                        IRestResponse response = client.Execute(request);

                        String recordResult = "";
                        try
                        {
                            recordResult += response.Content;
                        }
                        catch { }
                        try
                        {
                            recordResult += "\r\n\r\n" + response.ErrorMessage;
                        }
                        catch { }
                        try
                        {
                            recordResult += "\r\n\r\n" + response.ErrorException;
                        }
                        catch { }

                        GlobalStatic.AddRecord(type + "(isAppLoadFirstTime)(isPortrait)" + "\r\n\r\n" + recordResult);
                        return response.IsSuccessful ? "OK" : "Transmission error";
                    }
                    else
                    {
                        if (showMsg)
                            MessageBox.Show("Fail to process bitmap.");
                        return "Fail to process bitmap.";
                    }
                }
                else
                {
                    if (showMsg)
                        MessageBox.Show("Display API is empty.");
                    return "Display API is empty.";
                }
            }
            catch (Exception ex)
            {
                if (showMsg)
                    MessageBox.Show(ex.Message);
                return "Transmission error";
            }
        }

        #region Developer Options
        /// <summary>
        /// Reads the volume through the path that matches GlobalStatic.displayType, where the 7.0
        /// and 3.5 inch models of one link share a branch, and returns "00:" plus the value on
        /// success. Any other display type returns "Unsupported vision display.". This method never
        /// shows a message box itself; showMsg only goes to Open.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetVolume(bool showMsg)
        {
            try
            {
                // Display types are compared trimmed and lowercased on both sides, so case and
                // outer spaces in the configured text do not matter.
                if (GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_7_0_Inch_USB_JPEG_Image_Display.ToLower().Trim() ||
                    GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_3_5_Inch_USB_JPEG_Image_Display.ToLower().Trim())
                {
                    string openResult = Open(showMsg);
                    if (openResult.Trim() != MessageReturnLanguage.ok)
                    {
                        return openResult;
                    }
                    GlobalStatic.readserialdata = "";
                    SendByte.WriteWithoutNewLine("!CNC:GET_VOLUME");
                    // Only "!ok:getvol:" is passed as a reply marker here; whatever text comes
                    // back is then matched by the pattern below.
                    string readdata=WaitCommandResponse(500, 10, new string[] { "!ok:getvol:" }, "", true);
                    // The pattern runs on the lowercased reply and takes the first "!ok:getvol:"
                    // plus the digits and spaces right after it, so "!OK:GETVOL:25" yields
                    // "!ok:getvol:25". A reply without the marker returns "Invalid volume value.".
                    var pattern = @"!ok:getvol:([0-9 ]|[0-9])*";
                    Match match = Regex.Match(readdata.ToLower().Trim(), pattern);
                    if (match.Success)
                    {
                        // The prefix and outer spaces are removed before parsing. "25" returns
                        // "00:25", while "2 5" or an empty value fails int.TryParse and returns
                        // "Set volume fail.".
                        String Val = match.Value.ToLower().Trim().Replace("!ok:getvol:", "").Trim();
                        int checkInt = 0;
                        if (int.TryParse(Val, out checkInt))
                        {
                            return "00:" + Val;
                        }
                        else
                        { 
                            return "Set volume fail.";
                        }
                    }
                    else
                    { 
                        return "Invalid volume value.";
                    }
                    
                }
                else if (GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_7_0_Inch_WiFi_JPEG_Image_Display.ToLower().Trim() ||
                         GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_3_5_Inch_WiFi_JPEG_Image_Display.ToLower().Trim())
                {
                    var api = GlobalStatic.api;
                    if (api.Trim() != "" && !api.EndsWith("/"))
                    {
                        api = api + "/";
                    }
                    if (api.Trim().ToLower() != "")
                    {
                        
                        if (api.ToLower().Contains("https:"))
                        {
                            System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                        }
                        // The getvolume response body is parsed as the volume, with no prefix
                        // removed.
                        var client = new RestClient(api + "getvolume"); 
                        client.Timeout = 10000;
                        var request = new RestRequest(Method.GET);
                        IRestResponse response = client.Execute(request);

                        String recordResult = "";
                        try
                        {
                            recordResult += response.Content;
                        }
                        catch { }
                        try
                        {
                            recordResult += "\r\n\r\n" + response.ErrorMessage;
                        }
                        catch { }
                        try
                        {
                            recordResult += "\r\n\r\n" + response.ErrorException;
                        }
                        catch { }

                        int checkInt = 0;
                        // The whole joined text is parsed, separators included, and int.TryParse
                        // accepts surrounding whitespace. For example, a body of "42" with no
                        // error gives "42\r\n\r\n\r\n\r\n" and returns "00:42\r\n\r\n\r\n\r\n",
                        // separators kept. An error message, or any body text beyond a number,
                        // makes parsing fail and returns "Set volume fail.".
                        if (int.TryParse(recordResult, out checkInt))
                        {
                            return "00:" + recordResult;
                        }
                        else
                        {
                            return "Set volume fail.";
                        }
                    }
                    else
                    {
                        return "Display API is empty.";
                    } 
                }
                else{
                    return "Unsupported vision display.";
                }
                
            }
            catch (Exception)
            {
                return "Transmission error";
            }
        }
        /// <summary>
        /// Sends the new volume through the same display-type branches as GetVolume. It returns
        /// "00:" plus the volume the display reports back, not the value passed in. volume goes
        /// into the serial command and the URL query as given.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SetVolume(bool showMsg,string volume)
        {
            try
            {
                if (GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_7_0_Inch_USB_JPEG_Image_Display.ToLower().Trim() ||
                    GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_3_5_Inch_USB_JPEG_Image_Display.ToLower().Trim())
                {
                    string openResult = Open(showMsg);
                    if (openResult.Trim() != MessageReturnLanguage.ok)
                    {
                        return openResult;
                    }
                    GlobalStatic.readserialdata = "";
                    // The command is "!CNC:SET_VOLUME:" followed by the volume text, for example
                    // "!CNC:SET_VOLUME:30".
                    SendByte.WriteWithoutNewLine("!CNC:SET_VOLUME:" + volume);
                    string readdata = WaitCommandResponse(500, 10, new string[] { "!ok:setvol:" }, "", true);
                    // Parsing mirrors GetVolume with the "!ok:setvol:" marker. "!ok:setvol:30"
                    // returns "00:30", a missing marker returns "Invalid volume value." and a
                    // non-numeric value returns "Set volume fail.".
                    var pattern = @"!ok:setvol:([0-9 ]|[0-9])*";
                    Match match = Regex.Match(readdata.ToLower().Trim(), pattern);
                    if (match.Success)
                    {
                        String Val = match.Value.ToLower().Trim().Replace("!ok:setvol:", "").Trim();
                        int checkInt = 0;
                        if (int.TryParse(Val, out checkInt))
                        {
                            return "00:" + Val;
                        }
                        else
                        {
                            return "Set volume fail.";
                        }
                    }
                    else
                    {
                        return "Invalid volume value.";
                    }

                }
                else if (GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_7_0_Inch_WiFi_JPEG_Image_Display.ToLower().Trim() ||
                         GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_3_5_Inch_WiFi_JPEG_Image_Display.ToLower().Trim())
                {
                    var api = GlobalStatic.api;
                    if (api.Trim() != "" && !api.EndsWith("/"))
                    {
                        api = api + "/";
                    }
                    if (api.Trim().ToLower() != "")
                    {

                        if (api.ToLower().Contains("https:"))
                        {
                            System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                        }
                        // The volume is appended as the val query parameter without URL encoding,
                        // so "30" requests "setvolume?val=30" under the api path.
                        var client = new RestClient(api + "setvolume?val=" + volume);
                        client.Timeout = 10000;
                        var request = new RestRequest(Method.GET);
                        IRestResponse response = client.Execute(request);

                        String recordResult = "";
                        try
                        {
                            recordResult += response.Content;
                        }
                        catch { }
                        try
                        {
                            recordResult += "\r\n\r\n" + response.ErrorMessage;
                        }
                        catch { }
                        try
                        {
                            recordResult += "\r\n\r\n" + response.ErrorException;
                        }
                        catch { }

                        // The joined text is lowercased and trimmed, and "current vol=" is removed
                        // wherever it occurs. A body of "Current Vol=35" with no error gives "35"
                        // and returns "00:35", because the trailing separators are trimmed away
                        // here, unlike in GetVolume.
                        var Val= recordResult.ToLower().Trim().Replace("current vol=", "").Trim();

                        int checkInt = 0;
                        if (int.TryParse(Val, out checkInt))
                        {
                            return "00:" + Val;
                        }
                        else
                        {
                            return "Set volume fail.";
                        }
                    }
                    else
                    {
                        return "Display API is empty.";
                    }
                }
                else
                {
                    return "Unsupported vision display.";
                }

            }
            catch (Exception)
            {
                // Exceptions, including those from a null displayType or api, end here as
                // "Transmission error" with no message box.
                return "Transmission error";
            }
        }
        #endregion
    }
}
