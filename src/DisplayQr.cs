/*
 * Sends images to a serial-attached display, with helpers for choosing and opening the serial
 * port, making JPEG bytes under a size cap, truncating byte arrays, matching serial replies and
 * starting a background thread. Each display method runs in the same order: null check, Open,
 * write the bytes through SendByte, then log the byte count with GlobalStatic.AddRecord. Each
 * returns a MessageReturnLanguage status string rather than throwing. The overloads that take both
 * a Bitmap and a byte array use the source string to choose between sending prepared bytes as they
 * are and converting the Bitmap first. State is shared through GlobalStatic settings (serialType,
 * compressimage, the post-connect delay, readserialdata) and the static port objects on MySerial
 * and MySerialCore.
 */
using System;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Imaging;
using QrDisplayTray;
using static QrDisplayTray.GlobalStatic;
using System.Text;
using System.Data.SQLite;
using System.Runtime.CompilerServices;

namespace QrDisplayTray
{
    public partial class DisplayQr
    {
        /// <summary>
        /// Holds the single thread started by InitAd. InitAd only creates a thread while this is
        /// null, so once set it is never replaced, even after that thread has finished.
        /// </summary>
        public static Thread advertisementThread = null;

        /// <summary>
        /// The extensions uploadImageFilter accepts, set by the settings window's API test.
        /// </summary>
        public string[] imageExtensions;

        /// <summary>
        /// Returns true when the path's extension, lowercased, is an exact entry in
        /// imageExtensions. Path.GetExtension keeps the leading dot, so entries must look like
        /// ".png" in lowercase. A null array rejects every path. Example: "A.PNG" gives ".png",
        /// which is accepted only if ".png" is listed.
        /// </summary>
        public bool uploadImageFilter(string path)
        {
            return imageExtensions != null && imageExtensions.Contains(Path.GetExtension(path).ToLower());
        }

        /// <summary>
        /// Caps an array at sizeLimit bytes by keeping only its first sizeLimit bytes, with no
        /// re-encoding. An array already within the limit is returned as the same instance.
        /// Example: a 5000-byte array with sizeLimit 4096 yields a new 4096-byte array holding
        /// bytes 0 to 4095. A negative sizeLimit makes the allocation throw.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] EnsureSizeLimit(byte[] byteArray, int sizeLimit) {
            if (byteArray.Length <= sizeLimit) {
                return byteArray;
            } else {      
                byte[] compressedByteArray = new byte[sizeLimit];
                Array.Copy(byteArray, compressedByteArray, sizeLimit);
                return compressedByteArray;
            }
        }    		

        /// <summary>
        /// Starts RunAd on a new thread on the first call and does nothing on later calls while
        /// advertisementThread is set. Every exception from creating or starting the thread is
        /// caught here, so the call never throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InitAd()
        {
            try
            {
                if (advertisementThread == null)
                {
                    advertisementThread = new Thread(RunAd);
                    advertisementThread.Start();
                }
            }
            catch (ObjectDisposedException) { }
            catch (ThreadAbortException) { }
            catch { }
        }		

        /// <summary>
        /// Makes sure the active serial port is open and returns ok, comport_not_found or
        /// comport_io_exception. serialType 1 selects MySerialCore and any other value selects
        /// MySerial. A newly opened port waits usbdisplaysenddelaytimeafterconnect milliseconds
        /// before reporting ok, so the first write after connecting is held back by that delay. A
        /// port that is already open returns ok at once with no delay.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Open(bool showMsg) {
            // A null port triggers GetSettings, which is expected to build comSerial. If its
            // trimmed, lowercased result is not ok, the method gives up with comport_not_found.
            // When comSerial already exists, GetSettings is not called here.
            if (GlobalStatic.serialType != 1) {
                // Serial 
                if (MySerial.comSerial == null && MySerial.GetSettings(showMsg).ToLower().Trim() != MessageReturnLanguage.ok) {
                    return MessageReturnLanguage.comport_not_found;
                }

                // A disposed port is rebuilt through GetSettings in the same way as a missing one.
                if (MySerial.comSerial.IsDisposed && MySerial.GetSettings(showMsg).ToLower().Trim() != MessageReturnLanguage.ok) {
                    return MessageReturnLanguage.comport_not_found;
                }

                // Exceptions from opening become comport_io_exception. Only errors other than
                // ObjectDisposedException are shown to the user, and only when showMsg is set.
                if (!MySerial.comSerial.IsOpen) {
                    try {
                        MySerial.comSerial.Open();

                        // A delay of zero or less skips the sleep entirely.
                        if (GlobalStatic.usbdisplaysenddelaytimeafterconnect > 0) {
                            System.Threading.Thread.Sleep(GlobalStatic.usbdisplaysenddelaytimeafterconnect);
                        }                        

                        return MessageReturnLanguage.ok;
                    }
                    catch (ObjectDisposedException) {
                        return MessageReturnLanguage.comport_io_exception;
                    }
                    catch (Exception ex) {
                        if (showMsg) {
                            MessageBox.Show(ex.Message);
                        }
                        return MessageReturnLanguage.comport_io_exception;
                    }
                }
                else {
                    return MessageReturnLanguage.ok;
                }                    

            }
            else {
                // Serial Core

                if (MySerialCore.comSerial == null && MySerialCore.GetSettings(showMsg).ToLower().Trim() != MessageReturnLanguage.ok)
                {
                    return MessageReturnLanguage.comport_not_found;
                }

                // In this branch the MySerialCore port is not tested for disposal; an existing
                // port goes straight to the IsOpen test.
                if (!MySerialCore.comSerial.IsOpen) {
                    try {
                        MySerialCore.comSerial.Open();

                        if (GlobalStatic.usbdisplaysenddelaytimeafterconnect > 0) {
                            System.Threading.Thread.Sleep(GlobalStatic.usbdisplaysenddelaytimeafterconnect);
                        }   

                        return MessageReturnLanguage.ok;
                    }
                    catch (ObjectDisposedException) {
                        return MessageReturnLanguage.comport_io_exception;
                    }
                    catch (Exception ex) {
                        if (showMsg) {
                            MessageBox.Show(ex.Message);
                        }
                        return MessageReturnLanguage.comport_io_exception;
                    }
                }
                else {
                    return MessageReturnLanguage.ok;
                }
            }
        }

        /// <summary>
        /// Encodes bitmap as JPEG and, when GlobalStatic.compressimage is above zero, tries to
        /// bring it under that many kilobytes. On any failure it returns null, showing the message
        /// if showMsg is set. The first encoding uses the default JPEG quality on a copy; only when
        /// that exceeds the cap is the original bitmap re-encoded at falling quality.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] CompressedImage(bool showMsg, Bitmap bitmap) {
            try {
                // Drawing onto a fresh Bitmap of the same size makes a copy in the Bitmap
                // constructor's default pixel format, and the first JPEG save works from that
                // copy.
                Bitmap bmp2 = new Bitmap(bitmap.Width, bitmap.Height);
                using (Graphics gr = Graphics.FromImage(bmp2)) {
                    gr.DrawImage(bitmap, 0, 0);
                }

                byte[] jpeg = null;
                using (MemoryStream ms = new MemoryStream()) {
                    bmp2.Save(ms, ImageFormat.Jpeg);
                    jpeg = ms.ToArray();
                }
                bmp2.Dispose();

                if (GlobalStatic.compressimage > 0) {
                    // The setting is in kilobytes: compressimage 50 gives a cap of 51200 bytes.
                    int sizeLimit = 1024 * GlobalStatic.compressimage;
                    int quality = 100;

                    // A default-quality result that already fits the cap is kept as it is.
                    if (jpeg.Length > sizeLimit) {
                        do {
                            using (MemoryStream memStream = new MemoryStream()) {
                                // Finds the installed codec whose format GUID is JPEG and passes
                                // it to Save together with a single Quality parameter.
                                ImageCodecInfo decoder = ImageCodecInfo.GetImageDecoders().FirstOrDefault(codec => codec.FormatID == ImageFormat.Jpeg.Guid);
                                EncoderParameters parameters = new EncoderParameters(1);
                                parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
                                bitmap.Save(memStream, decoder, parameters);
                                jpeg = memStream.ToArray();
                            }

                            // Quality steps through 100, 95, 90 and so on. After the attempt at 5
                            // it reaches 0 and the loop ends, so at most 20 re-encodings run and
                            // the last one is returned even if it is still over the cap. Example:
                            // if quality 70 is the first to fit, seven attempts run, from 100 down
                            // to 70.
                            quality -= 5;

                            if (jpeg.Length <= sizeLimit) {
                                break;
                            }
                        }
                        while (quality > 0);
                    }
                }

                // With compressimage zero or less, this is the default-quality JPEG of the copy.
                return jpeg;
            }
            catch (ArgumentException ex) {
                if (showMsg) {
                    MessageBox.Show(ex.Message);
                }
                return null;
            }
            catch (NotSupportedException ex) {
                if (showMsg) {
                    MessageBox.Show(ex.Message);
                }
                return null;
            }
            catch (IOException ex) {
                if (showMsg) {
                    MessageBox.Show(ex.Message);
                }
                return null;
            }
            catch (Exception ex) {
                if (showMsg) {
                    MessageBox.Show(ex.Message);
                }
                return null;
            }
        }

        /// <summary>
        /// Same as the other overload, except the kilobyte cap comes from the compressimage
        /// argument instead of GlobalStatic.compressimage. Zero or less returns the default-quality
        /// JPEG unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] CompressedImage(bool showMsg, Bitmap bitmap, int compressimage) {
            try {
                Bitmap bmp2 = new Bitmap(bitmap.Width, bitmap.Height);
                using (Graphics gr = Graphics.FromImage(bmp2)) {
                    gr.DrawImage(bitmap, 0, 0);
                }

                byte[] jpeg = null;
                using (MemoryStream ms = new MemoryStream()) {
                    bmp2.Save(ms, ImageFormat.Jpeg);
                    jpeg = ms.ToArray();
                }
                bmp2.Dispose();

                if (compressimage > 0) {
                    int sizeLimit = 1024 * compressimage;
                    int quality = 100;

                    if (jpeg.Length > sizeLimit) {
                        do {
                            using (MemoryStream memStream = new MemoryStream()) {
                                ImageCodecInfo decoder = ImageCodecInfo.GetImageDecoders().FirstOrDefault(codec => codec.FormatID == ImageFormat.Jpeg.Guid);
                                EncoderParameters parameters = new EncoderParameters(1);
                                parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
                                bitmap.Save(memStream, decoder, parameters);
                                jpeg = memStream.ToArray();
                            }

                            quality -= 5;

                            if (jpeg.Length <= sizeLimit) {
                                break;
                            }
                        }
                        while (quality > 0);
                    }
                }

                return jpeg;
            }
            catch (ArgumentException ex) {
                if (showMsg) {
                    MessageBox.Show(ex.Message);
                }
                return null;
            }
            catch (NotSupportedException ex) {
                if (showMsg) {
                    MessageBox.Show(ex.Message);
                }
                return null;
            }
            catch (IOException ex) {
                if (showMsg) {
                    MessageBox.Show(ex.Message);
                }
                return null;
            }
            catch (Exception ex) {
                if (showMsg) {
                    MessageBox.Show(ex.Message);
                }
                return null;
            }
        }

        /// <summary>
        /// Returns true when mainString contains any non-blank entry of values, using a
        /// case-insensitive ordinal comparison. Null, empty or whitespace entries are skipped, so
        /// an array of only blank entries gives false. Example: "STATUS: Ok" matches {"", "ok"}
        /// through the second entry.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckStringContains(string mainString, string[] values) {
            foreach (string value in values) {
                if (!string.IsNullOrWhiteSpace(value)) {
                    if (mainString.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0) {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Polls the shared GlobalStatic.readserialdata rather than the port, so it relies on other
        /// code storing received serial text there. It checks up to loopMaxValue times and sleeps
        /// sleepValue milliseconds after each miss, so the longest wait is about loopMaxValue times
        /// sleepValue (20 and 100 give roughly two seconds). On a match it returns returnResponse,
        /// or the raw received text when returnOrgResponse is true. On timeout, or when
        /// loopMaxValue is zero or less, it returns an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string WaitCommandResponse(int loopMaxValue, int sleepValue, string[] ContainsValue, string returnResponse, bool returnOrgResponse = false)
        {
            try
            {
                bool doLoop = true;
                int loopCount = 0;
                string returnValue = "";

                while (doLoop)
                {
                    // The limit is checked before each read, so loopMaxValue 3 allows exactly
                    // three reads.
                    if (loopCount >= loopMaxValue)
                    {
                        break;
                    }

                    try
                    {
                        // The field is read again on every pass, so text stored there before the
                        // call can match on the first check with no wait.
                        string received = GlobalStatic.readserialdata;

                        // A null or empty ContainsValue can never match, so the call waits out the
                        // full timeout.
                        if (!string.IsNullOrWhiteSpace(received) && ContainsValue != null && ContainsValue.Length > 0)
                        {
                            if (CheckStringContains(received, ContainsValue))
                            {
                                if (!returnOrgResponse)
                                {
                                    returnValue = returnResponse;
                                }
                                else
                                {
                                    returnValue = received;
                                }
                                break;
                            }
                        }
                    }
                    catch (ObjectDisposedException) { }
                    catch { }

                    // An error during a pass still counts as one attempt, so a failing read does
                    // not end the wait early.
                    Thread.Sleep(sleepValue);
                    loopCount += 1;

                }

                return returnValue;
            }
            catch
            {
                return "";
            }
        }        

    	/// <summary>
    	/// Chooses how to send a 320×480 image from the source string, trimmed and lowercased.
    	/// only_send_image_on_serial sends bitmapByte as it is; any other value converts bitmap. A
    	/// null source throws inside the try and is reported as comport_io_exception.
    	/// </summary>
    	[MethodImpl(MethodImplOptions.NoInlining)]
        public static string Generic_320_X_480_Pixels_Display(string type, bool showMsg, Bitmap bitmap, byte[] bitmapByte, string source)
        {
            try {
                if (source.ToLower().Trim() == MessageReturnLanguage.only_send_image_on_serial) {
                    // Sending "fast" byte data
                    return Generic_320_X_480_Pixels_Display(type, showMsg, bitmapByte);
               } else if (source.ToLower().Trim() == MessageReturnLanguage.send_command_on_serial) {
                   // Sending Bitmap Image (need to transform into byte) - Legacy
                   return Generic_320_X_480_Pixels_Display(type, showMsg, bitmap);
               } else {
                   // Sending Bitmap Image (need to transform into byte) - Legacy
                   return Generic_320_X_480_Pixels_Display(type, showMsg, bitmap);
               }
            }
            catch (Exception ex)
            {
                if (showMsg) {
                    MessageBox.Show(ex.Message);
                }
                return MessageReturnLanguage.comport_io_exception;
            }
        }        

        /// <summary>
        /// Converts bitmap with GlobalStatic.ToBmp16 and writes the result to the display. A null
        /// bitmap returns bitmap_is_null before the port is touched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Generic_320_X_480_Pixels_Display(string type, bool showMsg, Bitmap bitmap) {
            try {
                if (bitmap == null) {
                    if (showMsg) {
                        MessageBox.Show(MessageReturnLanguage.bitmap_is_null);
                    }
                    return MessageReturnLanguage.bitmap_is_null;
                }

                // Any status other than ok from Open is returned to the caller unchanged, so
                // nothing is written to a port that failed to open.
                string command_serial_open = Open(showMsg);
                if (command_serial_open.Trim() != MessageReturnLanguage.ok) {
                    return command_serial_open;
                }

                byte[] serialDataArr = GlobalStatic.ToBmp16(bitmap); // bmp file
                SendByte.Write(serialDataArr);
                // The log entry is the type label followed by the bytes_length text and the number
                // of bytes written.
                GlobalStatic.AddRecord(type + MessageReturnLanguage.bytes_length + serialDataArr.Length);

                return MessageReturnLanguage.ok;
            }
            catch (Exception ex) {
                if (showMsg) {
                    MessageBox.Show(ex.Message);
                }
                return MessageReturnLanguage.comport_io_exception;
            }
        }

        /// <summary>
        /// Sends bitmapByte exactly as given, with no conversion. A null array returns
        /// bitmapbyte_is_null before Open is called.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Generic_320_X_480_Pixels_Display(string type, bool showMsg, byte[] bitmapByte) {
            try {
                if (bitmapByte == null) {
                    if (showMsg) {
                        MessageBox.Show(MessageReturnLanguage.bitmapbyte_is_null);
                    }
                    return MessageReturnLanguage.bitmapbyte_is_null;
                }

                string command_serial_open = Open(showMsg);
                if (command_serial_open.Trim() != MessageReturnLanguage.ok) {
                    return command_serial_open;
                }

                SendByte.Write(bitmapByte);
                GlobalStatic.AddRecord(type + MessageReturnLanguage.bytes_length + bitmapByte.Length);

                return MessageReturnLanguage.ok;
            }
            catch (Exception ex) {
                if (showMsg) {
                    MessageBox.Show(ex.Message);
                }
                return MessageReturnLanguage.comport_io_exception;
            }
        }

		/// <summary>
		/// Uses the same dispatch rules as the 320×480 method and passes the audio flag and audio
		/// command through to whichever overload is chosen.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]        
        public static string Generic_320_X_480_Pixels_Display_With_Audio(string type, bool showMsg, Bitmap bitmap, byte[] bitmapByte, bool playAudio, string audioType, string source) {
            try {
                if (source.ToLower().Trim() == MessageReturnLanguage.only_send_image_on_serial) {
                    // Sending "fast" byte data
                    return Generic_320_X_480_Pixels_Display_With_Audio(type, showMsg, bitmapByte, playAudio, audioType);
               } else if (source.ToLower().Trim() == MessageReturnLanguage.send_command_on_serial) {
                   // Sending Bitmap Image (need to transform into byte) - Legacy
                   return Generic_320_X_480_Pixels_Display_With_Audio(type, showMsg, bitmap, playAudio, audioType);
               } else {
                   // Sending Bitmap Image (need to transform into byte) - Legacy
                   return Generic_320_X_480_Pixels_Display_With_Audio(type, showMsg, bitmap, playAudio, audioType);
               }
            }
            catch (Exception ex) {
                if (showMsg) {
                    MessageBox.Show(ex.Message);
                }
                return MessageReturnLanguage.comport_io_exception;
            }
        }

        /// <summary>
        /// Sends the image as the plain 320×480 bitmap overload does, then optionally a sound
        /// command.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Generic_320_X_480_Pixels_Display_With_Audio(string type, bool showMsg, Bitmap bitmap, bool playAudio, string audioType) {
            try {
                if (bitmap == null) {
                    if (showMsg) {
                        MessageBox.Show(MessageReturnLanguage.bitmap_is_null);
                    }
                    return MessageReturnLanguage.bitmap_is_null;
                }

                string command_serial_open = Open(showMsg);
                if (command_serial_open.Trim() != MessageReturnLanguage.ok) {
                    return command_serial_open;
                }

                byte[] serialDataArr = GlobalStatic.ToBmp16(bitmap); // bmp file
                SendByte.Write(serialDataArr);
                GlobalStatic.AddRecord(type + MessageReturnLanguage.bytes_length + serialDataArr.Length);

                // The audio command goes out only after the image write returns, and only when
                // playAudio is set and audioType is not blank. It follows a 500 ms pause after the
                // image bytes and is sent as a text line ending in Environment.NewLine.
                if (playAudio) {
                    if (!string.IsNullOrWhiteSpace(audioType)) {
                        System.Threading.Thread.Sleep(500);
                        SendByte.Write(audioType + Environment.NewLine);
                    }
                }

                return MessageReturnLanguage.ok;
            }
            catch (Exception ex) {
                if (showMsg) {
                    MessageBox.Show(ex.Message);
                }
                return MessageReturnLanguage.comport_io_exception;
            }
        }

        /// <summary>
        /// Byte-array counterpart of the audio method: the prepared bytes are written unchanged,
        /// then the same delayed audio line follows.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Generic_320_X_480_Pixels_Display_With_Audio(string type, bool showMsg, byte[] bitmapByte, bool playAudio, string audioType) {
            try {
                if (bitmapByte == null) {
                    if (showMsg) {
                        MessageBox.Show(MessageReturnLanguage.bitmapbyte_is_null);
                    }
                    return MessageReturnLanguage.bitmapbyte_is_null;
                }

                string command_serial_open = Open(showMsg);
                if (command_serial_open.Trim() != MessageReturnLanguage.ok) {
                    return command_serial_open;
                }

                SendByte.Write(bitmapByte);
                GlobalStatic.AddRecord(type + MessageReturnLanguage.bytes_length + bitmapByte.Length);

                if (playAudio) {
                    if (!string.IsNullOrWhiteSpace(audioType)) {
                        System.Threading.Thread.Sleep(500);
                        SendByte.Write(audioType + Environment.NewLine);
                    }
                }

                return MessageReturnLanguage.ok;
            }
            catch (Exception ex) {
                if (showMsg) {
                    MessageBox.Show(ex.Message);
                }
                return MessageReturnLanguage.comport_io_exception;
            }
        }

        /// <summary>
        /// Dispatch for 240×320 displays, following the same source rules as the 320×480 version.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Generic_240_X_320_Pixels_Display(string type, bool showMsg, Bitmap bitmap, byte[] bitmapByte, string source)
        {
            try {
                if (source.ToLower().Trim() == MessageReturnLanguage.only_send_image_on_serial) {
                    // Sending "fast" byte data
                    return Generic_240_X_320_Pixels_Display(type, showMsg, bitmapByte);
                } else if (source.ToLower().Trim() == MessageReturnLanguage.send_command_on_serial) {
                    // Sending Bitmap Image (need to transform into byte) - Legacy
                    return Generic_240_X_320_Pixels_Display(type, showMsg, bitmap);
               } else {
                   // Sending Bitmap Image (need to transform into byte) - Legacy
                   return Generic_240_X_320_Pixels_Display(type, showMsg, bitmap);
               }
            }
            catch (Exception ex) {
                if (showMsg) {
                    MessageBox.Show(ex.Message);
                }
                return MessageReturnLanguage.comport_io_exception;
            }
        }        

        /// <summary>
        /// Converts with GlobalStatic.RGB565, whereas the 320×480 path uses ToBmp16. Null checking,
        /// opening and logging are otherwise the same.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Generic_240_X_320_Pixels_Display(string type, bool showMsg, Bitmap bitmap) {
            try {
                if (bitmap == null) {
                    if (showMsg) {
                        MessageBox.Show(MessageReturnLanguage.bitmap_is_null);
                    }
                    return MessageReturnLanguage.bitmap_is_null;
                }

                string command_serial_open = Open(showMsg);
                if (command_serial_open.Trim() != MessageReturnLanguage.ok) {
                    return command_serial_open;
                }

                byte[] serialDataArr = GlobalStatic.RGB565(bitmap);
                SendByte.Write(serialDataArr);
                GlobalStatic.AddRecord(type + MessageReturnLanguage.bytes_length + serialDataArr.Length);

                return MessageReturnLanguage.ok;
            }
            catch (Exception ex) {
                if (showMsg) {
                    MessageBox.Show(ex.Message);
                }
                return MessageReturnLanguage.comport_io_exception;
            }
        }

        /// <summary>
        /// Sends prepared 240×320 bytes unchanged after the null check and Open.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Generic_240_X_320_Pixels_Display(string type, bool showMsg, byte[] bitmapByte) {
            try {
                if (bitmapByte == null) {
                    if (showMsg) {
                        MessageBox.Show(MessageReturnLanguage.bitmapbyte_is_null);
                    }
                    return MessageReturnLanguage.bitmapbyte_is_null;
                }

                string command_serial_open = Open(showMsg);
                if (command_serial_open.Trim() != MessageReturnLanguage.ok) {
                    return command_serial_open;
                }

                SendByte.Write(bitmapByte);
                GlobalStatic.AddRecord(type + MessageReturnLanguage.bytes_length + bitmapByte.Length);

                return MessageReturnLanguage.ok;
            }
            catch (Exception ex) {
                if (showMsg) {
                    MessageBox.Show(ex.Message);
                }
                return MessageReturnLanguage.comport_io_exception;
            }
        }        
    }
}
