/*
 * Mirrors MySerial for the System.IO.Ports SerialPort backend, which SendByte uses when
 * GlobalStatic.serialType is 1. GetSettings closes the RJCP port first, then disposes this class's
 * port. It builds an unopened replacement from the GlobalStatic port name, baud rate, line states,
 * buffer sizes and timeouts. The DataReceived handler appends text to GlobalStatic.readserialdata
 * only for the listed display types.
 */
using System;
using System.IO.Ports;
namespace QrDisplayTray
{
    public static class MySerialCore
    {
        public static SerialPort comSerial;
        /// <summary>
        /// Unhook, close, dispose and clear run as separate guarded steps, so a null or already
        /// closed port does not block the ones after it.
        /// </summary>
        public static void Close()
        {
            try
            {
                comSerial.DataReceived -= ComSerial_DataReceived;
            }
            catch { }
            try
            {
                comSerial.Close();
            }
            catch { }
            try
            {
                comSerial.Dispose();
            }
            catch { }
            try
            {
                comSerial = null;
            }
            catch { }
        }

        //return ok or error
        public static string GetSettings(bool showmsg)
        {
            // "error" comes only from the construction block; a failure anywhere in the teardown
            // is ignored and the method reports "ok".
            try
            {

                try
                {
                    // Closing the RJCP backend here keeps the two classes from holding configured
                    // ports at once when serialType is switched.
                    MySerial.Close();
                }
                catch { }

                try
                {
                    comSerial.DataReceived -= ComSerial_DataReceived;
                }
                catch { }
                try
                {
                    comSerial.Close();
                }
                catch { }
                try
                {
                    comSerial.Dispose();
                }
                catch { }
                try
                {
                    comSerial.DataReceived -= ComSerial_DataReceived;
                }catch { }

                try
                {
                    comSerial = null;
                }
                catch { }
                try
                {
                    // SerialPort takes parity before data bits, unlike the RJCP constructor in
                    // MySerial; the framing is the same 8-N-1.
                    comSerial = new SerialPort(GlobalStatic.comPort,
                        GlobalStatic.baudrate, Parity.None, 8, StopBits.One);
                    if (GlobalStatic.rts)
                    {
                        comSerial.RtsEnable = true;
                    }
                    else
                    {
                        comSerial.RtsEnable = false;
                    }
                    if (GlobalStatic.dtr)
                    {
                        comSerial.DtrEnable = true;
                    }
                    else
                    {
                        comSerial.DtrEnable = false;
                    }
                    // A zero or negative setting skips the assignment and leaves the SerialPort
                    // default.
                    if (GlobalStatic.writeBufferSize > 0)
                    {
                        comSerial.WriteBufferSize = GlobalStatic.writeBufferSize;
                    }
                    if (GlobalStatic.readBufferSize > 0)
                    {
                        comSerial.ReadBufferSize = GlobalStatic.readBufferSize;
                    }
                    if (GlobalStatic.writeTimeout > 0)
                    {
                        comSerial.WriteTimeout = GlobalStatic.writeTimeout;
                    }
                    if (GlobalStatic.readTimeout > 0)
                    {
                        comSerial.ReadTimeout = GlobalStatic.readTimeout;
                    }
                    comSerial.DataReceived += ComSerial_DataReceived;
                }
                catch (Exception ex)
                {
                    if (showmsg)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.Message);
                    }
                    return "error";

                }
                return "ok";
            }
            catch { }
            return "ok";
        }

        /// <summary>
        /// Fires on a worker thread; text is buffered only for the JPEG image display types and the
        /// 7" USB display.
        /// </summary>
        private static void ComSerial_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try { 
            // Any exception here, such as one from a null displayType, is caught and the bytes
            // stay in the port buffer.
            if(GlobalStatic.displayType.Trim().ToLower()==GlobalStatic.displayType_3_5_Inch_USB_JPEG_Image_Display.ToLower() || GlobalStatic.displayType.Trim().ToLower() == GlobalStatic.displayType_7_0_Inch_USB_JPEG_Image_Display.ToLower() || GlobalStatic.displayType.Trim().ToLower() == GlobalStatic.displayType_7_0_Inch_USB_Display.ToLower())
            {
                SerialPort sp = (SerialPort)sender;

                // ReadExisting returns whatever the driver has buffered at this moment, so a reply
                // spread over several events is rebuilt by appending each piece.
                GlobalStatic.readserialdata += sp.ReadExisting();

            }
            }catch { }
    }
  }
}
