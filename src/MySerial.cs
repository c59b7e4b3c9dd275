/*
 * Keeps the one RJCP serial port stream used whenever GlobalStatic.serialType is not 1, and
 * rebuilds it from the GlobalStatic settings. GetSettings first shuts down the port held by
 * MySerialCore. It then tears down this one and creates a fresh, unopened port with the
 * DataReceived handler attached, so after a call only this class holds a configured port. Close
 * undoes the same steps. SendByte reads and writes through the comSerial field, and the handler
 * appends incoming text to GlobalStatic.readserialdata.
 */
using System;

namespace QrDisplayTray
{
    public static class MySerial
    {
        public static RJCP.IO.Ports.SerialPortStream comSerial;
        /// <summary>
        /// Each step has its own try, so a NullReferenceException on an already null port, or a
        /// failing Close, does not stop the later steps; repeated calls just throw and swallow
        /// inside each step.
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
            // Returns "error" only when creating or configuring the new port throws. Every
            // teardown failure is swallowed and the result stays "ok", including on the first call
            // when comSerial is still null.
            try
            {

                try
                {
                    MySerialCore.Close();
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
                }
                catch { }


                try
                {
                    comSerial = null;
                }
                catch { }
                try {
                    // Eight data bits, no parity and one stop bit are fixed; only the port name
                    // and baud rate come from settings.
                    comSerial = new RJCP.IO.Ports.SerialPortStream(GlobalStatic.comPort, GlobalStatic.baudrate, 8, RJCP.IO.Ports.Parity.None, RJCP.IO.Ports.StopBits.One);

                    if (GlobalStatic.rts)
                    {
                        comSerial.RtsEnable = true;
                    }else
                    {
                        comSerial.RtsEnable = false;
                    }
                    if (GlobalStatic.dtr)
                    {
                        comSerial.DtrEnable = true;
                    }else
                    {
                        comSerial.DtrEnable = false;
                    }
                    // Buffer sizes and timeouts are set only when positive, so zero keeps the
                    // library default.
                    if (GlobalStatic.writeBufferSize > 0)
                    {
                        comSerial.WriteBufferSize = GlobalStatic.writeBufferSize;
                    }
                    if (GlobalStatic.readBufferSize> 0)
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
        /// Replies are gathered only for the two JPEG image display types and the 7" USB display,
        /// whose audio upload waits for them; for every other type
        /// incoming bytes stay in the port for read or readAll to take.
        /// </summary>
        private static void ComSerial_DataReceived(object sender, RJCP.IO.Ports.SerialDataReceivedEventArgs e)
        {
            try { 
            // The setting is trimmed and lower-cased but the constants are only lower-cased, so
            // case and surrounding spaces in the setting are ignored. A null setting throws here,
            // and the event is dropped without reading.
            if(GlobalStatic.displayType.Trim().ToLower()==GlobalStatic.displayType_3_5_Inch_USB_JPEG_Image_Display.ToLower() || GlobalStatic.displayType.Trim().ToLower() == GlobalStatic.displayType_7_0_Inch_USB_JPEG_Image_Display.ToLower() || GlobalStatic.displayType.Trim().ToLower() == GlobalStatic.displayType_7_0_Inch_USB_Display.ToLower())
            {
                    RJCP.IO.Ports.SerialPortStream sp = (RJCP.IO.Ports.SerialPortStream)sender;

                GlobalStatic.readserialdata += sp.ReadExisting();

            }
            }catch { }
    }
  }
}
