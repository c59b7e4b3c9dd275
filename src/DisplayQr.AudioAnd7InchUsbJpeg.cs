/*
 * Sends status audio (qr, success, fail, pending, welcome, cancel) and JPEG images to a customer
 * display. USB display types are reached through SendByte, and WiFi types over HTTP with
 * RestSharp. SendAudio uses the configured display type and the audio flags to choose one of
 * these: send a stored per-status command, stream a locally generated MP3 after a size header, or
 * make an HTTP call that plays a device clip, has the device speak the text, or uploads the MP3.
 * The image method opens the link and sets orientation when asked or on the first call. It then
 * sends a header, waits for a ready reply, streams the bytes and waits for the transfer reply.
 * Both byte transfers empty the shared GlobalStatic.readserialdata before each wait.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Text.RegularExpressions;
using RestSharp;

namespace QrDisplayTray
{
    public partial class DisplayQr
    {
        #region Send Audio

        /// <summary>
        /// Plays audio for one status on the configured display and returns def_status_success or
        /// def_status_failure. Failure comes only from a missing ready reply on a USB MP3 transfer
        /// or from an exception. Every other outcome, including an unknown optype, audio turned off
        /// or an HTTP call that gets no answer, still returns success.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SendAudio(string optype, string amount, string orderid, string voicetext)
        {
            // Any exception is swallowed here and turns into def_status_failure at the end.
            // Examples are a null displayType, a null optype or api, or a failed regex or
            // conversion.
            try
            {
                // Display types are compared after lower-casing and trimming both sides, so
                // differences in case or surrounding spaces in the setting still select the USB
                // JPEG branch for either screen size.
                if (GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_7_0_Inch_USB_JPEG_Image_Display.ToLower().Trim() ||
                    GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_3_5_Inch_USB_JPEG_Image_Display.ToLower().Trim())
                {
                    // With playaudio off, nothing is sent and the method falls through to success.
                    if (GlobalStatic.playaudio)
                    {
                        // Without text-to-MP3, the device plays audio from a fixed command string
                        // kept per status in GlobalStatic.
                        if (GlobalStatic.texttomp3 == false)
                        {
                            string command = "";

                            // An optype that matches none of the six names leaves command empty,
                            // so nothing is written and the call still reports success.
                            if (optype.Trim().ToLower() == "qr")
                            {
                                command = GlobalStatic.def_lcd_content_voice_display_qr;
                            }
                            else if (optype.Trim().ToLower() == "success")
                            {
                                command = GlobalStatic.def_lcd_content_voice_display_success;
                            }
                            else if (optype.Trim().ToLower() == "fail")
                            {
                                command = GlobalStatic.def_lcd_content_voice_display_failure;
                            }
                            else if (optype.Trim().ToLower() == "pending")
                            {
                                command = GlobalStatic.def_lcd_content_voice_display_pending;
                            }
                            else if (optype.Trim().ToLower() == "welcome")
                            {
                                command = GlobalStatic.def_lcd_content_voice_display_welcome;
                            }
                            else if (optype.Trim().ToLower() == "cancel")
                            {
                                command = GlobalStatic.def_lcd_content_voice_display_cancel;
                            }

                            if (string.IsNullOrWhiteSpace(command) == false)
                            {
                                // The command is written as stored, and no reply is awaited for
                                // it.
                                SendByte.WriteWithoutNewLine(command);
                            }
                        }
                        else
                        {
                            // Picks the configured spoken template for the status. It may contain
                            // the amount and order-id patterns that are filled in below.
                            string voice = "";

                            if (optype.Trim().ToLower() == "qr")
                            {
                                voice = GlobalStatic.voiceqrgrammer;
                            }
                            else if (optype.Trim().ToLower() == "success")
                            {
                                voice = GlobalStatic.voicesuccessgrammer;
                            }
                            else if (optype.Trim().ToLower() == "fail")
                            {
                                voice = GlobalStatic.voicefailgrammer;
                            }
                            else if (optype.Trim().ToLower() == "pending")
                            {
                                voice = GlobalStatic.voicependinggrammer;
                            }
                            else if (optype.Trim().ToLower() == "welcome")
                            {
                                voice = GlobalStatic.voicewelcomegrammer;
                            }
                            else if (optype.Trim().ToLower() == "cancel")
                            {
                                voice = GlobalStatic.voicecancelgrammer;
                            }

                            // A non-blank voicetext from the caller replaces the template
                            // entirely. This also works for an optype that matched no status.
                            if (string.IsNullOrWhiteSpace(voicetext) == false)
                            {
                                voice = voicetext;
                            }

                            if (string.IsNullOrWhiteSpace(voice) == false)
                            {
                                // Every case-insensitive match of the amount pattern becomes
                                // amount, then every match of the order-id pattern becomes
                                // orderid. Because amount is inserted first, any part of it that
                                // matches the order-id pattern is replaced as well.
                                voice = Regex.Replace(voice, GlobalStatic.amountvoiceextract, amount, RegexOptions.IgnoreCase);
                                voice = Regex.Replace(voice, GlobalStatic.orderidvoiceextract, orderid, RegexOptions.IgnoreCase);

                                TextToMp3 ttm = new TextToMp3();

                                // The status and order id go to the converter along with the
                                // finished text.
                                byte[] mp3Buffer = ttm.ConvertTextToMp3(optype, orderid, voice);

                                // A null buffer, or an mp3size of zero or less, skips the transfer
                                // silently, and the method still returns success.
                                if (mp3Buffer != null && GlobalStatic.mp3size > 0)
                                {
                                    // mp3size is held in kilobytes, so a setting of 64 passes a
                                    // limit of 64 * 1024 = 65536 bytes.
                                    mp3Buffer = EnsureSizeLimit(mp3Buffer, GlobalStatic.mp3size * 1024);

                                    // Empties the shared reply text before the header goes out, so
                                    // the wait below starts from an empty string.
                                    GlobalStatic.readserialdata = "";

                                    // The header is "mp", the current DateTime ticks and the byte
                                    // count, ended by CRLF. A 40000-byte clip gives "mp <ticks>
                                    // 40000\r\n".
                                    SendByte.WriteWithoutNewLine("mp " + System.DateTime.Now.Ticks + " " + mp3Buffer.Length.ToString() + "\r\n");

                                    // Waits up to 500 polls of 10 ms for either the no-open-file
                                    // reply or the ready reply; either one counts as ready. The raw
                                    // bytes are streamed only after one of them arrives.
                                    if (DisplayQr.WaitCommandResponse(500, 10, new string[] { GlobalStatic.def_Image_No_Open_File, GlobalStatic.def_Image_Ready_To_Receive }, GlobalStatic.def_Image_Ready_To_Receive, false).ToLower().Trim() == GlobalStatic.def_Image_Ready_To_Receive)
                                    {
                                        // Emptied again between the ready reply and the stream, so
                                        // the transfer wait does not begin with the ready text
                                        // still present.
                                        GlobalStatic.readserialdata = "";

                                        // The whole MP3 goes out through SendByte in chunks only
                                        // after the device has reported ready.
                                        SendByte.WriteWithChunk(mp3Buffer);

                                        // The transfer reply is waited for but not checked. A
                                        // failed transfer still ends in success.
                                        DisplayQr.WaitCommandResponse(500, 10, new string[] { GlobalStatic.def_mp3_Transfer_Successful, GlobalStatic.def_mp3_Transfer_Failed }, GlobalStatic.def_mp3_Transfer_Failed, false);
                                    }
                                    else
                                    {
                                       
                                        // No ready reply means the audio bytes are never sent.
                                        return GlobalStatic.def_status_failure;
                                    }
                                }
                            }
                        }
                    }
                }
                else if (GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_7_0_Inch_WiFi_JPEG_Image_Display.ToLower().Trim() ||
                    GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_3_5_Inch_WiFi_JPEG_Image_Display.ToLower().Trim())
                {
                    // The WiFi models are driven over HTTP at GlobalStatic.api instead of through
                    // SendByte.
                    if (GlobalStatic.playaudio)
                    {
                        string apiurl = GlobalStatic.api;

                        // A trailing slash is added when missing, so each endpoint below can be
                        // appended directly.
                        if (apiurl.EndsWith("/") == false)
                        {
                            apiurl += @"/";
                        }

                        // A blank api becomes "/" after the slash is added, and this test rejects
                        // it. Then no request is made and the result is still success.
                        if (apiurl.Trim().TrimEnd('/').ToLower() != "")
                        {
                            // Three modes follow. With neither MP3 flag set, the device plays its
                            // own clip. With textasmp3 set, the device speaks the text. Otherwise,
                            // with only texttomp3 set, an MP3 is generated here and uploaded.
                            if (GlobalStatic.texttomp3 == false && GlobalStatic.textasmp3 == false)
                            {
                                if (apiurl.ToLower().Contains("https"))
                                {
                                    // This sets the TLS versions for the whole process, not just
                                    // this client. It runs only when "https" appears anywhere in
                                    // the URL, ignoring case, and only in this mode.
                                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
                                }

                                string command = "";

                                // Each status maps to its own GET endpoint under lcd/display. An
                                // unknown optype leaves command empty, and no request is made.
                                if (optype.Trim().ToLower() == "qr")
                                {
                                    command = apiurl + "lcd/display/voicedisplayqr";
                                }
                                else if (optype.Trim().ToLower() == "success")
                                {
                                    command = apiurl + "lcd/display/voicedisplaysuccess";
                                }
                                else if (optype.Trim().ToLower() == "fail")
                                {
                                    command = apiurl + "lcd/display/voicedisplayfailure";
                                }
                                else if (optype.Trim().ToLower() == "pending")
                                {
                                    command = apiurl + "lcd/display/voicedisplaypending";
                                }
                                else if (optype.Trim().ToLower() == "welcome")
                                {
                                    command = apiurl + "lcd/display/voicedisplaywelcome";
                                }
                                else if (optype.Trim().ToLower() == "cancel")
                                {
                                    command = apiurl + "lcd/display/voicedisplaycancel";
                                }

                                if (string.IsNullOrWhiteSpace(command) == false)
                                {
                                    // The timeout is in milliseconds, so each request waits at
                                    // most 10 seconds.
                                    RestClient client = new RestClient(command);
                                    client.Timeout = 10000;

                                    RestRequest request = new RestRequest(Method.GET);

                                    // The response is not inspected, so HTTP errors and timeouts
                                    // do not change the result.
                                    client.Execute(request);
                                }
                            }
                            else if (GlobalStatic.textasmp3 == true)
                            {
                                // The template and placeholder rules are the same as in the USB
                                // path, but the finished text goes to the device instead of being
                                // converted here.
                                string voice = "";

                                if (optype.Trim().ToLower() == "qr")
                                {
                                    voice = GlobalStatic.voiceqrgrammer;
                                }
                                else if (optype.Trim().ToLower() == "success")
                                {
                                    voice = GlobalStatic.voicesuccessgrammer;
                                }
                                else if (optype.Trim().ToLower() == "fail")
                                {
                                    voice = GlobalStatic.voicefailgrammer;
                                }
                                else if (optype.Trim().ToLower() == "pending")
                                {
                                    voice = GlobalStatic.voicependinggrammer;
                                }
                                else if (optype.Trim().ToLower() == "welcome")
                                {
                                    voice = GlobalStatic.voicewelcomegrammer;
                                }
                                else if (optype.Trim().ToLower() == "cancel")
                                {
                                    voice = GlobalStatic.voicecancelgrammer;
                                }

                                if (string.IsNullOrWhiteSpace(voicetext) == false)
                                {
                                    voice = voicetext;
                                }

                                if (string.IsNullOrWhiteSpace(voice) == false)
                                {
                                    voice = Regex.Replace(voice, GlobalStatic.amountvoiceextract, amount, RegexOptions.IgnoreCase);
                                    voice = Regex.Replace(voice, GlobalStatic.orderidvoiceextract, orderid, RegexOptions.IgnoreCase);

                                    // A blank language is set to "eng" in the shared
                                    // GlobalStatic.lang, so the default stays for later calls too.
                                    if (string.IsNullOrWhiteSpace(GlobalStatic.lang))
                                    {
                                        GlobalStatic.lang = "eng";
                                    }

                                    // The filled-in text goes URL-encoded into the query string, and
                                    // the display performs the synthesis.
                                    RestClient client = new RestClient(apiurl + "mp3/fromtext?text=" + Uri.EscapeDataString(voice) + "&lang=" + Uri.EscapeDataString(GlobalStatic.lang));
                                    // The same 10-second limit applies, and the reply is ignored
                                    // as well.
                                    client.Timeout = 10000;

                                    RestRequest request = new RestRequest(Method.GET);

                                    client.Execute(request);
                                }
                            }
                            else
                            {
                                // Here texttomp3 is on and textasmp3 is off. The MP3 is generated
                                // locally, as in the USB path, and then sent over HTTP.
                                string voice = "";

                                if (optype.Trim().ToLower() == "qr")
                                {
                                    voice = GlobalStatic.voiceqrgrammer;
                                }
                                else if (optype.Trim().ToLower() == "success")
                                {
                                    voice = GlobalStatic.voicesuccessgrammer;
                                }
                                else if (optype.Trim().ToLower() == "fail")
                                {
                                    voice = GlobalStatic.voicefailgrammer;
                                }
                                else if (optype.Trim().ToLower() == "pending")
                                {
                                    voice = GlobalStatic.voicependinggrammer;
                                }
                                else if (optype.Trim().ToLower() == "welcome")
                                {
                                    voice = GlobalStatic.voicewelcomegrammer;
                                }
                                else if (optype.Trim().ToLower() == "cancel")
                                {
                                    voice = GlobalStatic.voicecancelgrammer;
                                }

                                if (string.IsNullOrWhiteSpace(voicetext) == false)
                                {
                                    voice = voicetext;
                                }

                                if (string.IsNullOrWhiteSpace(voice) == false)
                                {
                                    voice = Regex.Replace(voice, GlobalStatic.amountvoiceextract, amount, RegexOptions.IgnoreCase);
                                    voice = Regex.Replace(voice, GlobalStatic.orderidvoiceextract, orderid, RegexOptions.IgnoreCase);

                                    TextToMp3 ttm = new TextToMp3();

                                    byte[] mp3Buffer = ttm.ConvertTextToMp3(optype, orderid, voice);

                                    // As on USB, a null buffer or an mp3size of zero or less sends
                                    // nothing and still returns success.
                                    if (mp3Buffer != null && GlobalStatic.mp3size > 0)
                                    {
                                        // The limit is the same kilobyte-to-byte conversion as in
                                        // the USB branch.
                                        mp3Buffer = EnsureSizeLimit(mp3Buffer, GlobalStatic.mp3size * 1024);

                                        RestClient client = new RestClient(apiurl + "lcd/display/mp3");
                                        client.Timeout = 10000;

                                        RestRequest request = new RestRequest(Method.POST);

                                        // Forces a multipart form body, so the MP3 travels as a
                                        // file part.
                                        request.AlwaysMultipartFormData = true;
                                        // The form field is named "lcd/display/mp3". The file name
                                        // is built from the current ticks plus ".mp3", and the
                                        // content type is given as "mp3".
                                        request.AddFile("lcd/display/mp3", mp3Buffer, DateTime.Now.Ticks + ".mp3", "mp3");

                                        // The upload result is ignored, and the method reports
                                        // success whatever the device answers.
                                        client.Execute(request);
                                    }
                                }
                            }
                        }
                    }
                }
                else if (GlobalStatic.displayType.ToLower().Trim() == GlobalStatic.displayType_7_0_Inch_USB_Display.ToLower().Trim())
                {
                    // The 7.0-inch USB display without the JPEG suffix follows the same steps as
                    // the USB JPEG branch: a stored command, or a generated MP3 sent after a
                    // header and a ready reply.
                    if (GlobalStatic.playaudio)
                    {
                        // Without text-to-MP3, the per-status command string is written with no
                        // reply awaited.
                        if (GlobalStatic.texttomp3 == false)
                        {
                            string command = "";

                            if (optype.Trim().ToLower() == "qr")
                            {
                                command = GlobalStatic.def_lcd_content_voice_display_qr;
                            }
                            else if (optype.Trim().ToLower() == "success")
                            {
                                command = GlobalStatic.def_lcd_content_voice_display_success;
                            }
                            else if (optype.Trim().ToLower() == "fail")
                            {
                                command = GlobalStatic.def_lcd_content_voice_display_failure;
                            }
                            else if (optype.Trim().ToLower() == "pending")
                            {
                                command = GlobalStatic.def_lcd_content_voice_display_pending;
                            }
                            else if (optype.Trim().ToLower() == "welcome")
                            {
                                command = GlobalStatic.def_lcd_content_voice_display_welcome;
                            }
                            else if (optype.Trim().ToLower() == "cancel")
                            {
                                command = GlobalStatic.def_lcd_content_voice_display_cancel;
                            }

                            if (string.IsNullOrWhiteSpace(command) == false)
                            {
                                SendByte.WriteWithoutNewLine(command);
                            }
                        }
                        else
                        {
                            string voice = "";

                            if (optype.Trim().ToLower() == "qr")
                            {
                                voice = GlobalStatic.voiceqrgrammer;
                            }
                            else if (optype.Trim().ToLower() == "success")
                            {
                                voice = GlobalStatic.voicesuccessgrammer;
                            }
                            else if (optype.Trim().ToLower() == "fail")
                            {
                                voice = GlobalStatic.voicefailgrammer;
                            }
                            else if (optype.Trim().ToLower() == "pending")
                            {
                                voice = GlobalStatic.voicependinggrammer;
                            }
                            else if (optype.Trim().ToLower() == "welcome")
                            {
                                voice = GlobalStatic.voicewelcomegrammer;
                            }
                            else if (optype.Trim().ToLower() == "cancel")
                            {
                                voice = GlobalStatic.voicecancelgrammer;
                            }

                            // A non-blank voicetext overrides the template here too.
                            if (string.IsNullOrWhiteSpace(voicetext) == false)
                            {
                                voice = voicetext;
                            }

                            if (string.IsNullOrWhiteSpace(voice) == false)
                            {
                                // Amount is filled in before order id, the same as in the other
                                // branches.
                                voice = Regex.Replace(voice, GlobalStatic.amountvoiceextract, amount, RegexOptions.IgnoreCase);
                                voice = Regex.Replace(voice, GlobalStatic.orderidvoiceextract, orderid, RegexOptions.IgnoreCase);

                                TextToMp3 ttm = new TextToMp3();

                                byte[] mp3Buffer = ttm.ConvertTextToMp3(optype, orderid, voice);

                                // A null buffer or an mp3size of zero or less skips the transfer
                                // but keeps the success result.
                                if (mp3Buffer != null && GlobalStatic.mp3size > 0)
                                {
                                    mp3Buffer = EnsureSizeLimit(mp3Buffer, GlobalStatic.mp3size * 1024);

                                    // Empties the shared reply text before the header, so the
                                    // ready wait starts clean.
                                    GlobalStatic.readserialdata = "";

                                    // The header is the same "mp <ticks> <length>\r\n" form used
                                    // for the JPEG displays.
                                    SendByte.WriteWithoutNewLine("mp " + System.DateTime.Now.Ticks + " " + mp3Buffer.Length.ToString() + "\r\n");

                                    if (DisplayQr.WaitCommandResponse(500, 10, new string[] { GlobalStatic.def_Image_No_Open_File, GlobalStatic.def_Image_Ready_To_Receive }, GlobalStatic.def_Image_Ready_To_Receive, false).ToLower().Trim() == GlobalStatic.def_Image_Ready_To_Receive)
                                    {
                                        // Emptied again so the transfer wait does not start with
                                        // the ready text.
                                        GlobalStatic.readserialdata = "";

                                        SendByte.WriteWithChunk(mp3Buffer);

                                        // The transfer reply is not checked, so only the ready
                                        // step can turn this into failure.
                                        DisplayQr.WaitCommandResponse(500, 10, new string[] { GlobalStatic.def_mp3_Transfer_Successful, GlobalStatic.def_mp3_Transfer_Failed }, GlobalStatic.def_mp3_Transfer_Failed, false);
                                    }
                                    else
                                    {
                                        // Without a ready reply, the MP3 bytes are never streamed.
                                        return GlobalStatic.def_status_failure;
                                    }
                                }
                            }
                        }
                    }
                }

                // Reached after any branch that did not return early, including the cases where
                // nothing was sent.
                return GlobalStatic.def_status_success;
            }
            catch (Exception)
            {
            }

            // Only exceptions reach this line.
            return GlobalStatic.def_status_failure;
        }

        #endregion

        #region 7.0 Inch USB JPEG Image Display

        /// <summary>
        /// Sends one JPEG to a USB display and returns def_status_success only when the device
        /// reports a successful transfer. A null image returns "Image Is Null" instead, and a
        /// failed Open returns its own text. Orientation is sent when setMode is true or on the
        /// first call since the app loaded. When showMsg is true, a message box reports a null
        /// image and any exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string _7_0_Inch_USB_JPEG_Image_Display(string optype, string type, bool showMsg, byte[] bitmapByte, bool setMode = false, bool isPortrait = false)
        {
            try
            {
                // A null image is checked before anything else, so the link is never opened for
                // it. Note that this result is not def_status_failure.
                if (bitmapByte == null)
                {
                    if (showMsg)
                        MessageBox.Show("Image Is Null");

                    return "Image Is Null";
                }

                // Open receives showMsg, and its result text decides whether the send goes ahead.
                string openResult = Open(showMsg);

                // Any result other than ok from Open is passed back to the caller unchanged, and
                // nothing is written to the port.
                if (openResult.Trim() != MessageReturnLanguage.ok)
                {
                    return openResult;
                }

                // isAppLoadFirstTime forces the orientation command once per run even when setMode
                // is false. After that, only an explicit setMode sends it again.
                if (setMode == true || GlobalStatic.isAppLoadFirstTime == true)
                {
                    // The flag is cleared before the command is written, so a failure later in
                    // this call does not make the next call send the mode again.
                    GlobalStatic.isAppLoadFirstTime = false;

                    // isPortrait chooses between the two stored mode commands. Either one is
                    // written as is and logged with the type label.
                    if (isPortrait == true)
                    {
                        string command = GlobalStatic.def_portrait_lcd_mode;

                        SendByte.WriteWithoutNewLine(command);

                        GlobalStatic.AddRecord(type + " - " + command);
                    }
                    else
                    {
                        string command = GlobalStatic.def_landscape_lcd_mode;

                        SendByte.WriteWithoutNewLine(command);

                        GlobalStatic.AddRecord(type + " - " + command);
                    }
                }

                // Empties the shared reply text before the header, so the ready wait does not
                // match an earlier reply.
                GlobalStatic.readserialdata = "";
                
                // The header is the JPEG begin token, the current ticks and the image length,
                // ended by CRLF. A 153600-byte image gives "<begin> <ticks> 153600\r\n".
                string header = GlobalStatic.def_lcd_image_jpg_begin + " " + System.DateTime.Now.Ticks.ToString() + " " + bitmapByte.Length.ToString() + "\r\n";

                SendByte.WriteWithoutNewLine(header);

                GlobalStatic.AddRecord(type + " - " + header);
                // The byte count is logged separately from the header, both with the type label.
                GlobalStatic.AddRecord(type + " - " + bitmapByte.Length);

                // Waits up to 500 polls of 10 ms. The no-open-file reply counts as ready too; a
                // timeout returns failure before any image bytes are sent.
                if (DisplayQr.WaitCommandResponse(500, 10, new string[] { GlobalStatic.def_Image_No_Open_File, GlobalStatic.def_Image_Ready_To_Receive }, GlobalStatic.def_Image_Ready_To_Receive, false).ToLower().Trim() == GlobalStatic.def_Image_Ready_To_Receive)
                {
                    // Emptied between the ready reply and the stream, so the transfer wait starts
                    // clean.
                    GlobalStatic.readserialdata = "";

                    // The image is written in chunks through SendByte only after the ready reply.
                    SendByte.WriteWithChunk(bitmapByte);

                    // The transfer reply decides the result: only the success token is success.
                    if (!DisplayQr.WaitCommandResponse(500, 10, new string[] { GlobalStatic.def_Image_Transfer_Successful, GlobalStatic.def_Image_Transfer_Failed }, "", true).ToLower().Contains(GlobalStatic.def_Image_Transfer_Successful))
                    {
                        // If the failure token, some other text or nothing comes back, the result
                        // is failure even though every byte was sent.
                        return GlobalStatic.def_status_failure;
                    }
                }
                else
                {
                    // Without a ready reply, no image bytes are sent.
                    return GlobalStatic.def_status_failure;
                }

                return GlobalStatic.def_status_success;
            }
            catch (Exception ex)
            {
                // Exceptions are shown only when showMsg is true, and in every case the method
                // returns failure.
                if (showMsg)
                    MessageBox.Show(ex.Message);
            }

            return GlobalStatic.def_status_failure;
        }

        #endregion
    }
}
