/*
 * Public static fields, mostly strings and flags that start empty, false or zero, are kept in one
 * place as state shared across the app. The string fields below them name result texts, event
 * kinds, screen types, voice placeholders and serial display commands. log adds timestamped lines
 * to the concurrent bag msgList. CreateRgnImage takes the top-left pixel as the background color,
 * makes that color transparent and saves the bitmap as a PNG to resuablePdfPath. It compares
 * pixels with IsInTolerance, using the IMAGE_COLOR_TOLERANCE config value.
 */
using MQTTnet.Client;
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Management;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
namespace QrDisplayTray
{
    partial class GlobalStatic
    {
        public static string registerDomain = "";
        /// <summary>
        /// Kept between clicks of Form1's register link, which replaces each one when it is null or
        /// has been disposed.
        /// </summary>
        public static Dialog Dia = null;
        public static Dialog2 Dia2 = null;
        public static string scannedQrText = "";
        public static string distinctid = "";
        public static string curBoxId = "";
        public static bool boxidpost = false;
        public static string serialqrvisit = "";
        public static bool playingTTS = false;
        public static string selectedOutputDevice = "";

        public static DataTable inputTable = new DataTable();
        public static string playdeviceredisplayed = "";
        public static string currentmqtttopic = "";
        public static string lastTMSJobStatus = "";
        public static int sequenceNum = 0;
        public static string inputDisplaySelected = "";
        public static IMqttClient mqttClient = null;

        public static string httpHost = "";
        public static string p33HostCmdTopic = "";
        public static string tmsJobId = "";
        public static string debugTmsId = "";
        public static string tmsJobStatus = "";
        public static string tmsJobStatusId = "";

        public static bool tmsJobStatusDoneSending = false;
        public static string deviceIp = "";
        public static string addedToCartM = "";
        public static string resuablePdfPath = "";
        public static bool printNowM = false;
        public static string posHost = "";
        public static string playIdleLabel = "";
        public static bool tmsJobDoneSending = false;
        public static bool slidingonefinished = false;
        public static string macAddressAlreadyLoaded = "";

        public static string mediaPauseStatus = "";
        public static string startOrderStatus = "";
        public static string distinctIdExists = "";
        public static string mqttId = "";
        public static string secretKey = "";
        public static bool wentTofullscreen = false;
        public static string runningMode = "";

        public static string startOrderKey = "";
        public static bool startBrowserModeStatus = false;

        public static string startBrowserModeUrl = "";
        public static string advertiseTypePlaying = "";

        public static bool shouldProcessTMI = false;
        public static bool skipCurrentSubmedia = false;
        public static string approvalUrlRead = "";
        /// <summary>
        /// Shutdown handshake: exitbtn_Click sets checkAppIsNotClosing, then checks
        /// checkSerialWhenClose every 100 ms for up to 100 tries, waiting for it to become false.
        /// </summary>
        public static bool checkAppIsNotClosing = false;
        public static bool checkSerialWhenClose = false;

        /// <summary>
        /// ConcurrentBag accepts adds from several threads but returns items in no fixed order. The
        /// time text that log puts in each entry is what allows the order to be recovered.
        /// </summary>
        public static ConcurrentBag<string> msgList = new ConcurrentBag<string>();
        public static int activeDisplayScreenNo = 1;
        public static bool centralLogVerbose = false;
        public static bool kickStartProcLongVideo = false;
        public static bool threadSubmedia_comp = false;
        public static bool threadStartApp_comp = false;
        public static bool threadUpdateApp_comp = false;

        public static int currentAdvPage = 1;
        public static bool sentoneHit = false;
        public static string wifiConnectedStatus = "N";
        public static string wifiConnectedtimestamp = "";
        public static string wifiLastDisconnectedTimestamp = "";
        public static string wifiDetectedSsid = "";
        public static string folbase64data = "";

        public static bool advertisementOverlayDone = false;
        public static string advertisementOverlayImage = "";
        public static string textMarqueeRow = "";
        public static string pdfPath = "";
        public static DataTable printSettingTable = new DataTable();

        // Display layer results; passVal equals MessageReturnLanguage.ok, which Open returns.
        public static string passVal = "ok";
        public static string newLine = Environment.NewLine;
        public static string NEGATIVENUMBERSYMBOL = "-";
        public static string connectFailError = "The display did not confirm the command.";
        public static string sendEmptyApiErrorMessage = "Display API is empty.";
        public static string deviceDoesNotSupportCommandError = "The display does not support this command.";
        public static string errorMesssage = "error";
        public static string displayDoesNotSupportError = "Unsupported display type.";
        public static string displayType_None = "None";

        // Event kinds, lower-case: "{type} is qr, success, fail, pending, welcome, cancel".
        public static string opTypeqr = "qr";
        public static string opTypeSuccess = "success";
        public static string opTypeFail = "fail";
        public static string opTypeCancel = "cancel";
        public static string opTypePending = "pending";
        public static string opTypeWelcome = "welcome";

        // Screen types of DqrImage, lower-case.
        public static string DisplayQr = "qr";
        public static string DisplayQrSuccess = "success";
        public static string DisplayQrFail = "fail";
        public static string DisplayQrPending = "pending";
        public static string DisplayQrWelcome = "welcome";
        public static string DisplayQrCancel = "cancel";
        /// <summary>
        /// Computed once, when the type is first used, from the application's startup folder.
        /// </summary>
        public static string DqrPath = Path.Combine(Application.StartupPath, "dqrqr.png");

        // Placeholders of the voice grammar.
        public static string amountvoiceextract = "{amount}";
        public static string orderidvoiceextract = "{orderid}";

        // Serial display protocol; def_status_success equals passVal.
        public static string def_status_success = "ok";
        public static string def_status_failure = "failure";
        public static string def_lcd_image_jpg_begin = "jpg";
        public static string def_Image_Ready_To_Receive = "ready";
        public static string def_Image_No_Open_File = "nofile";
        public static string def_Image_Transfer_Successful = "imgok";
        public static string def_Image_Transfer_Failed = "imgfail";
        public static string def_mp3_Transfer_Successful = "mp3ok";
        public static string def_mp3_Transfer_Failed = "mp3fail";
        public static string def_portrait_lcd_mode = "!CNC:REFRESH_PORTRAIT";
        public static string def_landscape_lcd_mode = "!CNC:REFRESH_LANDSCAPE";
        public static string def_lcd_content_voice_display_qr = "!CNC:VOICE_QR";
        public static string def_lcd_content_voice_display_success = "!CNC:VOICE_SUCCESS";
        public static string def_lcd_content_voice_display_failure = "!CNC:VOICE_FAILURE";
        public static string def_lcd_content_voice_display_pending = "!CNC:VOICE_PENDING";
        public static string def_lcd_content_voice_display_welcome = "!CNC:VOICE_WELCOME";
        public static string def_lcd_content_voice_display_cancel = "!CNC:VOICE_CANCEL";

        /// <summary>
        /// The FileInfo constructor throws on a null, empty or malformed path. Those cases return
        /// false here, the same result as a file that does not exist.
        /// </summary>
        public static bool FileExist(string sfile)
        {
            try
            {
                FileInfo file = new FileInfo(sfile);
                return file.Exists;
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Each entry has the form "(version) yyyy-MM-dd HH:mm:ss --- msg" in local time. Any
        /// exception is swallowed, so logging does not throw to the caller.
        /// </summary>
        public static void log(string msg)
        {
            try
            {
                msgList.Add("(" + Application.ProductVersion.ToString() + ") " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " --- " + msg);                
            }
            catch { }
        }

        public static void CreateRgnImage(Bitmap bmp)
        {
            try
            {
                // A non-numeric config value makes Convert throw. The error is then shown in a
                // message box before any pixel is read or the file is saved.
                int rgnTolerance = Convert.ToInt32(ConfigHandler.getconfigvalue("IMAGE_COLOR_TOLERANCE"));
                // The top-left pixel is taken as the background color that every other pixel is
                // compared against.
                Color mask = bmp.GetPixel(0, 0);
                GraphicsPath currentPath = new GraphicsPath();
                // Scans every pixel row by row with one GetPixel call each, so an 800 by 600 image
                // needs 480,000 calls. Each pixel outside the tolerance adds a one-pixel ellipse
                // to currentPath.
                for (int y = 0; y < bmp.Height; y++)
                {
                    for (int x = 0; x < bmp.Width; x++)
                    {
                        if (!IsInTolerance(mask, bmp.GetPixel(x, y), rgnTolerance))
                        {
                            currentPath.AddEllipse(x, y, 1, 1);
                        }
                    }
                }
                currentPath.Dispose();
                // MakeTransparent gets the mask color rebuilt as fully opaque RGB, so only pixels
                // of exactly that color become transparent, not those that are merely within the
                // tolerance.
                bmp.MakeTransparent(Color.FromArgb(mask.R, mask.G, mask.B));
                // resuablePdfPath has to hold a usable path before this call. An empty path
                // throws, and the error ends up in the message box.
                bmp.Save(GlobalStatic.resuablePdfPath, ImageFormat.Png);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);

            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsInTolerance(Color mask, Color imageColor, int rgnTolerance)
        {
            try
            {
                // Each of R, G and B must lie within the mask value plus or minus the tolerance,
                // inclusive. With a mask R of 200 and a tolerance of 10, R values from 190 to 210
                // pass. The bounds are computed as ints, so they can go below 0 or above 255
                // without trouble. A negative tolerance makes every range empty, so the method
                // returns false.
                if (imageColor.R >= mask.R - rgnTolerance && imageColor.R <= mask.R + rgnTolerance && imageColor.G >=
                mask.G - rgnTolerance && imageColor.G <= mask.G + rgnTolerance && imageColor.B >= mask.B - rgnTolerance
                && imageColor.B <= mask.B + rgnTolerance)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }

        }       
    }
}
