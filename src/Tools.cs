using System;
using System.Configuration;
using System.Threading.Tasks;

namespace QrDisplayTray
{
    public static class Tools
    {
        /// <summary>
        /// Every caller passes plain literal text and uses the result as that text.
        /// </summary>
        public static string ReadVector(string text)
        {
            return text;
        }
    }

    public static class ConfigHandler
    {
        /// <summary>
        /// The value of the key in the program's config file, null when it has none.
        /// </summary>
        public static string getconfigvalue(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }
    }

    public static class TaskExtensions
    {
        /// <summary>
        /// Completes when the task does or when the time is up, whichever comes first.
        /// </summary>
        public static async Task CancelAfter(this Task task, int milliseconds)
        {
            await Task.WhenAny(task, Task.Delay(milliseconds));
        }
    }

    public static class MessageReturnLanguage
    {
        // Compared with the "ok" that MySerial.GetSettings and MySerialCore.GetSettings return.
        public static string ok = "ok";
        public static string comport_not_found = "COM port not found.";
        public static string comport_io_exception = "COM port input/output error.";
        // Source tokens, compared lower-case.
        public static string only_send_image_on_serial = "only send image on serial";
        public static string send_command_on_serial = "send command on serial";
        public static string bitmap_is_null = "Image is empty.";
        public static string bitmapbyte_is_null = "Image bytes are empty.";
        public static string bytes_length = " - bytes length: ";
    }

    /// <summary>
    /// Serial commands of the USB JPEG displays, sent without a newline.
    /// </summary>
    public static class UsbCmd
    {
        public static string usb7InchSetModePortrait = "!CNC:REFRESH_PORTRAIT";
        public static string usb7InchSetModeLandscape = "!CNC:REFRESH_LANDSCAPE";
        public static string startSpiffsAd = "!CNC:START_AD";
        public static string stopSpiffsAd = "!CNC:STOP_AD";
    }

    /// <summary>
    /// Paths of the WiFi JPEG displays, fetched with GET after the display API address.
    /// </summary>
    public static class WifiCmd
    {
        public static string wifi7InchSetModePortrait = "modeportrait";
        public static string wifi7InchSetModeLandscape = "modelandscape";
        public static string startSpiffsAd = "startad";
        public static string stopSpiffsAd = "stopad";
    }

    /// <summary>
    /// What the lower-cased reply of a WiFi display holds when the command worked.
    /// </summary>
    public static class WifiCmdResponse
    {
        public static string wifi7InchModePortraitOk = "portrait";
        public static string wifi7InchModeLandscapeOk = "landscape";
        public static string startSpiffsAdOk = "ad started";
        public static string stopSpiffsAdOk = "ad stopped";
    }
}
