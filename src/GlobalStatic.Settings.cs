/*
 * Holds the application's process-wide settings as static fields and loads them from two sources.
 * ReadParam reads the parameter table through Database.Select and matches each row's key
 * case-insensitively. ReadFile reads the advertisement list, the speech endpoint, the MP3 options
 * and the six single-character state codes from text files beside the executable, creating any
 * missing file with its default. Every loader catches its own failures and falls back to defaults,
 * so startup goes on with partial settings. ReadParam must run before StartTMS, and it starts the
 * HTTP listener once a numeric port row is read. The rest are helpers: machine identifiers, RGB565
 * conversions, a bounded record queue and directory creation.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using Newtonsoft.Json;
using System.Data;
using System.Drawing;
using System.Management;
using System.IO.Ports;
using QrDisplayTray;
using Newtonsoft.Json.Linq;
using System.Linq;
using MQTTnet;
using MQTTnet.Client;
using System.Collections;
using WMPLib;
using System.Media;
using RestSharp;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Drawing.Imaging;
using Microsoft.VisualBasic.Devices;
using RJCP.IO.Ports;
using System.Speech.Synthesis;
using System.Threading;
using System.Timers;
using ZXing;
using ZXing.Common;
using Microsoft.Win32;
using Newtonsoft.Json.Bson;
using Microsoft.Win32.TaskScheduler;
using NAudio.Wave;
using System.Net.NetworkInformation;
using NAudio.Lame;
using NAudio.Wave.SampleProviders;
using System.Speech.AudioFormat;

namespace QrDisplayTray
{
    public partial class GlobalStatic
    {
        /// <summary>
        /// Text-to-speech and MP3 switches, filled by ReadParam from rows of the same names. Unlike
        /// the voice and dqr flags, an unparsable value for any of these four turns it on, not off.
        /// A missing row leaves the initial false.
        /// </summary>
        public static bool texttomp3 = false;
        public static bool texttomp3api = false;
        public static bool savemp3 = false;
        public static bool textasmp3 = false;
        /// <summary>
        /// Only replaced by a lang row. A row whose value is blank or whitespace gives "th" again,
        /// so ReadParam never leaves lang empty.
        /// </summary>
        public static string lang = "th";
        /// <summary>
        /// Falls back to 120 when the mp3size row is not a whole number. No range is checked, so
        /// zero or a negative value is stored as given.
        /// </summary>
        public static int mp3size = 120;

        /// <summary>
        /// Flags for the six states qr, success, fail, pending, welcome and cancel. ReadParam
        /// parses each with Convert.ToBoolean, which accepts only "true" or "false" in any case.
        /// Anything else sets false, including the empty text a NULL cell produces.
        /// </summary>
        public static bool dqrqr = false;
        public static bool dqrsuccess = false;
        public static bool dqrfail = false;
        public static bool dqrpending = false;
        public static bool dqrwelcome = false;
        public static bool dqrcancel = false;

        public static object _lockSpeech=new object();

        /// <summary>
        /// Voice switches per state, parsed like the dqr flags: a value that is not "true" or
        /// "false" leaves the flag off. Each pairs with the grammer text of the same state below.
        /// </summary>
        public static bool voiceqr = false;
        public static bool voicesuccess = false;
        public static bool voicefail = false;
        public static bool voicepending = false;
        public static bool voicewelcome = false;
        public static bool voicecancel = false;

        /// <summary>
        /// Per-state text, stored trimmed as read. A NULL cell becomes an empty string because
        /// DBNull converts to "" through ToString rather than throwing.
        /// </summary>
        public static string voiceqrgrammer = "";
        public static string voicesuccessgrammer = "";
        public static string voicefailgrammer = "";
        public static string voicependinggrammer = "";
        public static string voicewelcomegrammer = "";
        public static string voicecancelgrammer = "";

        /// <summary>
        /// voicerate starts at 0 and voicevolume at 50, and an unparsable row restores those
        /// values. ReadParam checks no range, so any 32-bit integer is kept.
        /// </summary>
        public static int voicerate = 0;
        public static int voicevolume = 50;

        /// <summary>
        /// These stay empty until a voicegender or voiceage row is read. Only then does a blank
        /// value turn into "Neutral" or "Adult", so a table without the rows leaves them as empty
        /// strings.
        /// </summary>
        public static string voicegender = "";
        public static string voiceage = "";

        public static bool amazoncallbacklog = false;



        /// <summary>
        /// Settings for the central processor, read as trimmed strings. StartTMS needs the first
        /// four non-blank. tmsAutoStart stays text and is compared with "true" only there.
        /// </summary>
        public static string tmsServer = "";
        public static string tmsMerchantName = "";
        public static string tmsApiKey = "";
        public static string tmsPosName = "";
        public static string tmsAutoStart = "";




        /// <summary>
        /// Starts as "auto". ReadParam restores "auto" when the audioDriver row is blank, so a read
        /// never leaves the field empty.
        /// </summary>
        public static string audioDriver = "auto";


        /// <summary>
        /// These audio objects, like Dia1, form1 and the other shared instances, are built by the
        /// static initializer when GlobalStatic is first touched. If any of those constructors
        /// throws, the runtime raises TypeInitializationException and every later access to the
        /// class fails. Any work added to these initializers therefore runs before any setting is
        /// read.
        /// </summary>
        public static WMPLib.WindowsMediaPlayer player = new WMPLib.WindowsMediaPlayer();
        public static IWavePlayer waveOut = new WaveOutEvent();
        /// <summary>
        /// Has no initializer, so it is null until playback code assigns it.
        /// </summary>
        public static AudioFileReader audioFileReader;

        /// <summary>
        /// DirectShow graph interfaces with no initializer; both start null.
        /// </summary>
        public static DirectShowLib.IGraphBuilder graphBuilder;
        public static DirectShowLib.IMediaControl mediaControl;

        public static bool stopad = false;
        public static int startPositionAdFile = 1;

        public static int allowWait = 0;


        public static bool isAppLoadFirstTime = true;

        /// <summary>
        /// Entries are lowercase and include the leading dot, so an extension compared against them
        /// has to be in the same form.
        /// </summary>
        public static string[] imageExtensions = { ".jpg", ".jpeg", ".bmp", ".png", ".gif" };

        public static string currentAdMode = "";
        /// <summary>
        /// Display type names kept as exact strings. ReadParam stores the displaytype value trimmed
        /// but with its case kept. The displayType default and the fallback in ReadParam repeat the
        /// Generic 320 X 480 text literally, so that text and this field have to stay equal.
        /// </summary>
        public static string displayType_Generic_320_X_480_Pixels_Display = "Generic 320 X 480 Pixels Display";

        public static string displayType_Generic_320_X_480_Pixels_Display_With_Audio = "Generic 320 X 480 Pixels Display With Audio";
        public static string displayType_Generic_240_X_320_Pixels_Display = "Generic 240 X 320 Pixels Display";






        public static string displayType_Android_API = "ANDROID API";

        public static string displayType_3_5_Inch_USB_Display_WIFI = "3.5 Inch USB Display (WIFI)";

        public static string displayType_3_5_Inch_USB_Display = "3.5 Inch USB Display";

        public static string displayType_7_0_Inch_USB_Display = "7.0 Inch USB Display";

        /// <summary>
        /// The MQTT variants differ from the plain names only by the suffix in parentheses, so an
        /// exact comparison treats them as separate types.
        /// </summary>
        public static string displayType_Android_MQTT = "ANDROID API (MQTT)";

        public static string displayType_3_5_Inch_USB_Display_MQTT = "3.5 Inch USB Display (MQTT)";

        /// <summary>
        /// JPEG image display names for 3.5 and 7.0 inch panels over WiFi or USB. They are matched
        /// by the same exact text as the other names.
        /// </summary>
        public static string displayType_3_5_Inch_WiFi_JPEG_Image_Display = "3.5 Inch WiFi JPEG Image Display";
        public static string displayType_3_5_Inch_USB_JPEG_Image_Display = "3.5 Inch USB JPEG Image Display";
        public static string displayType_7_0_Inch_USB_JPEG_Image_Display = "7.0 Inch USB JPEG Image Display";

        public static string displayType_7_0_Inch_WiFi_JPEG_Image_Display = "7.0 Inch WiFi JPEG Image Display";


        /// <summary>
        /// One MqttFactory shared by the whole process, created at type initialization.
        /// </summary>
        public static MqttFactory mqttFactory = new MqttFactory();
        /// <summary>
        /// Taken as trimmed text from the comport row. No check is made that the port exists.
        /// </summary>
        public static string comPort = "";
        public static object _sendDataLock = new object();
        public static string readserialdata = "";
        /// <summary>
        /// Falls back to 2 when the serialtype row is not an integer.
        /// </summary>
        public static int serialType = 2;
        /// <summary>
        /// ReadFile swaps in a new list holding every line of txtAd.txt, blank lines included, each
        /// time it finds the file. If the file is absent, the existing list is kept.
        /// </summary>
        public static List<string> advertisementArray = new List<string>();
        public static bool isReg = false;
        public static bool blockSoftware = false;
        /// <summary>
        /// Dialog instance created once at type initialization and shared by all callers.
        /// </summary>
        public static Dialog1 Dia1 = new Dialog1();
        public static int counter = 0;
        /// <summary>
        /// Single shared helper instances, created at type initialization.
        /// </summary>
        public static modDirectory modDirectory = new modDirectory();
        public static modLicUtil modLicUtil = new modLicUtil();
        public static modMD5 modMD5 = new modMD5();
        public static modSHA1 modSHA1 = new modSHA1();

        public static readonly object _lock = new object();
        /// <summary>
        /// After each AddRecord call it holds at most maxRecords entries, oldest first.
        /// </summary>
        public static Queue<string> records = new Queue<string>();

        /// <summary>
        /// Upper bound for records. AddRecord removes only one entry per call, so lowering this at
        /// run time shrinks the queue by one per added record, not all at once.
        /// </summary>
        public static int maxRecords = 25;

        /// <summary>
        /// Set from the autostart row. A value that is not "true" or "false" turns it on.
        /// </summary>
        public static bool autoStart = false;
        /// <summary>
        /// Default display type. ReadParam resets displayType to this same text when the stored
        /// value is blank.
        /// </summary>
        public static string displayType = "Generic 320 X 480 Pixels Display";

        /// <summary>
        /// Static initializers run in textual order, so image_folder is already set when
        /// resource_folder and txn_folder are built from it. All three are fixed at type
        /// initialization, and assigning image_folder later does not change the other two.
        /// </summary>
        public static string image_folder = Application.StartupPath + @"\image";
        public static string resource_folder = image_folder + @"\resource";
        public static string txn_folder = image_folder + @"\txn";


        /// <summary>
        /// Listener instance, started by ReadParam after it reads a numeric port row.
        /// </summary>
        public static MyHttpListener myHttpListener = new MyHttpListener();


        /// <summary>
        /// Default listening port, kept unless a port row parses as an integer.
        /// </summary>
        public static int port = 8053;
        public static string api = "";

        /// <summary>
        /// Per-state times, each 5 by default and set back to 5 when its row is not an integer. No
        /// unit or range is enforced here.
        /// </summary>
        public static int adtimeqr = 5;
        public static int adtimesuccess = 5;
        public static int adtimewelcome = 5;
        public static int adtimefail = 5;
        public static int adtimepending = 5;
        public static int adtimecancel = 5;

        /// <summary>
        /// Same parsing and fallback as the per-state times.
        /// </summary>
        public static int adtimebetweenimage = 5;

        /// <summary>
        /// chunk falls back to 2000 and chunkdelay to 10 when their rows do not parse. No minimum
        /// is enforced, so zero and negatives are stored as given.
        /// </summary>
        public static int chunk = 2000;
        public static int chunkdelay = 10;

        /// <summary>
        /// Colour components from the colorr, colorg and colorb rows, 0 on a bad value. They are
        /// not clamped to 0–255, and Color.FromArgb throws ArgumentException for components outside
        /// that range.
        /// </summary>
        public static int colorr = 0;
        public static int colorg = 0;
        public static int colorb = 0;
        /// <summary>
        /// compressimage, writeBufferSize and readBufferSize start at -1, and -1 is also what an
        /// unparsable row gives. A bad row therefore reads the same as no row.
        /// </summary>
        public static int compressimage = -1;
        /// <summary>
        /// Falls back to 115200 on a non-integer row.
        /// </summary>
        public static int baudrate = 115200;
        public static int writeBufferSize = -1;
        public static int readBufferSize = -1;
        /// <summary>
        /// Both timeouts start at 5000, but an unparsable readtimeout or writetimeout row sets -1.
        /// A malformed row and a missing row therefore leave different values.
        /// </summary>
        public static int readTimeout = 5000;
        public static int writeTimeout = 5000;
        /// <summary>
        /// Starts at 3000 and returns to 3000 when its row is unparsable.
        /// </summary>
        public static int usbdisplaysenddelaytimeafterconnect = 3000;

        /// <summary>
        /// Display texts, each the trimmed value of its row.
        /// </summary>
        public static string welcome = "";
        public static string shop = "";
        public static string company = "";

        /// <summary>
        /// rts, dtr and portrait turn on when their row's value cannot be parsed; playaudio turns
        /// off instead.
        /// </summary>
        public static bool rts = false;
        public static bool portrait = false;
        public static bool playaudio = false;

        public static bool dtr = false;

        ///advertise on...

        public static bool advertisementonsuccess = false;
        /// <summary>
        /// Per-state advertisement switches. Each turns on when its row holds anything other than
        /// "true" or "false", and stays false when its row is missing.
        /// </summary>
        public static bool advertisementoncancel = false;
        public static bool advertisementonqr = false;
        public static bool advertisementonfail = false;
        public static bool advertisementonpending = false;
        public static bool advertisementonwelcome = false;

        ///mqtt para
        public static string mqtthost = "";
        /// <summary>
        /// MQTT settings are stored as trimmed text. The port stays a string and is not checked to
        /// be numeric here.
        /// </summary>
        public static string mqttport = "";
        public static string mqttusername = "";
        public static string mqttpassword = "";
        public static string mqtttopic = "";


        /// <summary>
        /// Default single-character codes for the six states. ReadFile replaces each from its own
        /// text file and writes the default into that file when it is missing.
        /// </summary>
        public static string atWelcome = "W";
        public static string atPending = "P";
        public static string atSuccess = "S";
        public static string atFail = "F";
        public static string atCancel = "C";
        public static string atQr = "Q";


        /// <summary>
        /// Main form, built during type initialization like the other shared instances.
        /// </summary>
        public static Form1 form1 = new Form1();

        /// <summary>
        /// Default speech endpoint. Readtexttomp3api writes it to texttomp3api.txt when that file
        /// is missing, and falls back to it on errors or a blank file.
        /// </summary>
        public static String texttomp3apiurl = "https://speech-service.example/api/v1/tts";


        /// <summary>
        /// MP3 and wave settings as filled by ReadMp3Config. The defaults agree for 16-bit mono
        /// PCM: blockAlign is 1 channel × 16 bits / 8 = 2 bytes, and averageBytesPerSecond is 16000
        /// × 2 = 32000. Values read from the file are not cross-checked.
        /// </summary>
        public static int samplesPerSecond = 16000;
        public static string bitsPerSample = "16";
        public static string channel = "Mono";
        public static string waveFormatEncoding = "Pcm";
        public static int sampleRate = 16000;
        public static int channels = 1;
        public static int averageBytesPerSecond = 32000;
        public static int blockAlign = 2;
        public static int bitsPerSampleResampler = 16;
        public static int ResamplerQuality = 60;
        /// <summary>
        /// Preset name as text. SetLAMEPreset turns it into lAMEPresetValue.
        /// </summary>
        public static string LAMEPreset = "VBR_90";
        public static int rateMp3 = 1;
        /// <summary>
        /// Both start empty. GetMacAddress and GetHardDiskSerialNumber return their values and do
        /// not write these fields.
        /// </summary>
        public static string macAddress = "";
        public static string hardDiskSerialNumber = "";


        /// <summary>
        /// Parsed forms of the text settings above. The outer catch in ReadMp3Config resets only
        /// the text and number fields, so these keep whatever was last assigned when it fires.
        /// </summary>
        public static LAMEPreset lAMEPresetValue = NAudio.Lame.LAMEPreset.V0;

        public static AudioBitsPerSample audioBitsPerSample = AudioBitsPerSample.Sixteen;

        public static AudioChannel audioChannel = AudioChannel.Mono;

        public static WaveFormatEncoding waveFormatEncodingValue = WaveFormatEncoding.Pcm;

        /// <summary>
        /// Loads the fail-state code from atfail.txt next to the executable, trimmed. A missing
        /// file is created holding "F", and the code becomes "F"; an I/O error also gives "F". An
        /// existing empty file gives an empty code, because only a missing file triggers the
        /// default. The five sibling readers follow the same pattern with their own file and
        /// letter. NoInlining keeps each such method as its own JIT-compiled frame.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ReadAtFail()
        {
            try
            {
                if (File.Exists(Application.StartupPath + @"\atfail.txt"))
                {
                    atFail = File.ReadAllText(Application.StartupPath + @"\atfail.txt").Trim();
                }
                else
                {
                    atFail = "F";
                    // atFail already holds "F" before this write, so a failed write still leaves
                    // the default in place. Once written, the next start reads the file instead of
                    // creating it.
                    File.WriteAllText(Application.StartupPath + @"\atfail.txt", "F");
                }
            }
            catch
            {
                atFail = "F";
            }
        }
        /// <summary>
        /// Same pattern as ReadAtFail for the cancel state: file atcancel.txt, default "C".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ReadAtCancel()
        {
            try
            {
                if (File.Exists(Application.StartupPath + @"\atcancel.txt"))
                {
                    atCancel = File.ReadAllText(Application.StartupPath + @"\atcancel.txt").Trim();
                }
                else
                {
                    atCancel = "C";
                    File.WriteAllText(Application.StartupPath + @"\atcancel.txt", "C");
                }
            }
            catch
            {
                atCancel = "C";
            }
        }
        /// <summary>
        /// Same pattern for the qr state: file atqr.txt, default "Q". A file holding " Q1" plus a
        /// newline gives "Q1" after Trim.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ReadAtQR()
        {
            try
            {
                if (File.Exists(Application.StartupPath + @"\atqr.txt"))
                {
                    atQr = File.ReadAllText(Application.StartupPath + @"\atqr.txt").Trim();
                }
                else
                {
                    atQr = "Q";
                    File.WriteAllText(Application.StartupPath + @"\atqr.txt", "Q");
                }
            }
            catch
            {
                atQr = "Q";
            }
        }
        /// <summary>
        /// Same pattern for the success state: file atsuccess.txt, default "S".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ReadAtSuccess()
        {
            try
            {
                if (File.Exists(Application.StartupPath + @"\atsuccess.txt"))
                {
                    atSuccess = File.ReadAllText(Application.StartupPath + @"\atsuccess.txt").Trim();

                }
                else
                {
                    atSuccess = "S";
                    File.WriteAllText(Application.StartupPath + @"\atsuccess.txt", "S");
                }
            }
            catch
            {
                atSuccess = "S";
            }
        }
        /// <summary>
        /// Same pattern for the pending state: file atpending.txt, default "P".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ReadAtPending()
        {
            try
            {
                if (File.Exists(Application.StartupPath + @"\atpending.txt"))
                {
                    atPending = File.ReadAllText(Application.StartupPath + @"\atpending.txt").Trim();
                }
                else
                {
                    atPending = "P";
                    File.WriteAllText(Application.StartupPath + @"\atpending.txt", "P");
                }
            }
            catch
            {
                atPending = "P";
            }
        }
        /// <summary>
        /// Same pattern for the welcome state: file atwelcome.txt, default "W".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ReadAtWelcome()
        {
            try
            {
                if (File.Exists(Application.StartupPath + @"\atwelcome.txt"))
                {
                    atWelcome = File.ReadAllText(Application.StartupPath + @"\atwelcome.txt").Trim();
                }
                else
                {
                    atWelcome = "W";
                    File.WriteAllText(Application.StartupPath + @"\atwelcome.txt", "W");
                }
            }
            catch
            {
                atWelcome = "W";
            }
        }

        /// <summary>
        /// Appends record and, once the count passes maxRecords, drops the oldest entry, so the
        /// queue keeps the latest maxRecords. With the default 25, the 26th call enqueues to 26
        /// entries and then dequeues the first, leaving 25. The method takes no lock, and
        /// Queue&lt;T&gt; is not thread-safe, so callers on several threads need their own
        /// synchronization. Null and duplicate records are stored like any other.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void AddRecord(string record)
        {
            records.Enqueue(record);
            if (records.Count > maxRecords)
                records.Dequeue();
        }

        /// <summary>
        /// Queries WMI for Win32_DiskDrive and takes the SerialNumber of the first drive returned,
        /// as given and untrimmed. If WMI fails, finds no drive or returns a null property,
        /// ToString throws or nothing is read, and the catch leaves key empty. A fixed string of
        /// ten zeros is then returned, so callers never get empty or null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetHardDiskSerialNumber()
        {
            string key = "";
            try
            {
                ManagementObjectSearcher mos = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive");


                // The break keeps only the first result. The order comes from WMI and is not
                // sorted here.
                foreach (ManagementObject mo in mos.Get())
                {
                    key = mo["SerialNumber"].ToString();
                    break;
                }
            }
            catch
            {

            }
            if (string.IsNullOrWhiteSpace(key))
            {
                key = "0000000000";
            }
            return key;
        }

        /// <summary>
        /// Loads the endpoint from texttomp3api.txt, creating the file with the default when it is
        /// absent. The text is not trimmed, so a trailing newline in the file stays in the URL. The
        /// final blank check runs after both branches and the catch, so an empty or whitespace-only
        /// file still ends with the default.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Readtexttomp3api()
        {
            try
            {
                if (File.Exists(Application.StartupPath + @"\texttomp3api.txt"))
                {
                    texttomp3apiurl = File.ReadAllText(Application.StartupPath + @"\texttomp3api.txt");
                }
                else
                {
                    texttomp3apiurl = "https://speech-service.example/api/v1/tts";
                    File.WriteAllText(Application.StartupPath + @"\texttomp3api.txt", texttomp3apiurl);
                }

            }
            catch
            {

                texttomp3apiurl = "https://speech-service.example/api/v1/tts";
            }



            if (string.IsNullOrWhiteSpace(texttomp3apiurl))
            {
                texttomp3apiurl = "https://speech-service.example/api/v1/tts";
            }
        }
        /// <summary>
        /// Maps text to a WaveFormatEncoding with Enum.TryParse ignoring case. ReadMp3Config relies
        /// on this because it lowercases its input: "pcm" parses to Pcm. Enum.TryParse also accepts
        /// numeric text, so "1" gives the member with value 1, and numbers with no named member
        /// still succeed. Any other text, including empty, gives Pcm.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetWaveFormatEncoding(string value)
        {
            try
            {
                WaveFormatEncoding result;
                if (Enum.TryParse(value, true, out result))
                {
                    waveFormatEncodingValue = result;
                }
                else
                {
                    waveFormatEncodingValue = WaveFormatEncoding.Pcm;
                }
            }
            catch
            {
                waveFormatEncodingValue = WaveFormatEncoding.Pcm;
            }
        }
        /// <summary>
        /// Same mapping for the LAME preset: a case-insensitive name or a number is accepted, and
        /// anything else gives V0, which is also the field's initial value. ReadMp3Config passes
        /// lowercased text, so only the case-insensitive match can find a named member.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetLAMEPreset(string value)
        {
            try
            {
                LAMEPreset result;
                if (Enum.TryParse(value, true, out result))
                {
                    lAMEPresetValue = result;
                }
                else
                {
                    lAMEPresetValue = NAudio.Lame.LAMEPreset.V0;
                }
            }
            catch
            {
                lAMEPresetValue = NAudio.Lame.LAMEPreset.V0;
            }
        }
        /// <summary>
        /// Reads mp3setting.txt as eleven lines in a fixed order, each "Label: value". Each line is
        /// lowercased and trimmed, its label removed, and the rest trimmed again, so labels match
        /// in any case and a bare value also works. Each field has its own try, so a short file or
        /// a bad line resets just that field to its default. A missing file gets the default lines,
        /// and the fields keep their values, whose initializers already match.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ReadMp3Config()
        {

            try
            {
                if (File.Exists(Application.StartupPath + @"\mp3setting.txt"))
                {
                    string[] lines = File.ReadAllLines(Application.StartupPath + @"\mp3setting.txt");

                    try
                    {
                        // Example: "SamplesPerSecond: 16000" becomes "samplespersecond: 16000",
                        // then " 16000" once the label is removed, then 16000. Text
                        // Convert.ToInt32 cannot parse, or a missing line
                        // (IndexOutOfRangeException), lands in the catch and gives 16000.
                        samplesPerSecond = Convert.ToInt32(lines[0].ToLower().Trim().Replace("samplespersecond:", "").Trim());
                    }
                    catch
                    {
                        samplesPerSecond = 16000;
                    }
                    try
                    {
                        // Stored lowercased. Only the exact text "8" selects eight bits; any other
                        // value, such as "24", selects sixteen while bitsPerSample keeps the text
                        // read.
                        bitsPerSample = lines[1].ToLower().Trim().Replace("bitspersample:", "").Trim();
                    }
                    catch
                    {
                        bitsPerSample = "16";
                    }

                    if (bitsPerSample.ToLower().Trim() == "8")
                    {
                        audioBitsPerSample = AudioBitsPerSample.Eight;
                    }
                    else
                    {
                        audioBitsPerSample = AudioBitsPerSample.Sixteen;
                    }
                    try
                    {
                        // channel keeps the lowercased text, so after a successful read it holds
                        // "mono" or "stereo" rather than the capitalized default. Only "stereo"
                        // selects two channels.
                        channel = lines[2].ToLower().Trim().Replace("channel:", "").Trim();
                    }
                    catch
                    {
                        channel = "Mono";
                    }
                    if (channel.ToLower().Trim() == "stereo")
                    {
                        audioChannel = AudioChannel.Stereo;
                    }
                    else
                    {
                        audioChannel = AudioChannel.Mono;
                    }


                    try
                    {
                        waveFormatEncoding = lines[3].ToLower().Trim().Replace("waveformatencoding:", "").Trim();
                    }
                    catch
                    {
                        waveFormatEncoding = "Pcm";
                    }
                    // Runs after the catch above, so a missing line still ends as Pcm through the
                    // "Pcm" fallback.
                    SetWaveFormatEncoding(waveFormatEncoding);

                    try
                    {
                        sampleRate = Convert.ToInt32(lines[4].ToLower().Trim().Replace("samplerate:", "").Trim());
                    }
                    catch
                    {
                        sampleRate = 16000;
                    }
                    try
                    {
                        channels = Convert.ToInt32(lines[5].ToLower().Trim().Replace("channels:", "").Trim());
                    }
                    catch
                    {
                        channels = 1;
                    }
                    try
                    {
                        // Taken as given and not recomputed from sample rate, channels and block
                        // align.
                        averageBytesPerSecond = Convert.ToInt32(lines[6].ToLower().Trim().Replace("averagebytespersecond:", "").Trim());
                    }
                    catch
                    {
                        averageBytesPerSecond = 32000;
                    }


                    try
                    {
                        blockAlign = Convert.ToInt32(lines[7].ToLower().Trim().Replace("blockalign:", "").Trim());
                    }
                    catch
                    {
                        blockAlign = 2;
                    }


                    try
                    {
                        bitsPerSampleResampler = Convert.ToInt32(lines[8].ToLower().Trim().Replace("bitspersampleresampler:", "").Trim());
                    }
                    catch
                    {
                        bitsPerSampleResampler = 16;
                    }


                    try
                    {
                        ResamplerQuality = Convert.ToInt32(lines[9].ToLower().Trim().Replace("resamplerquality:", "").Trim());
                    }
                    catch
                    {
                        ResamplerQuality = 60;
                    }


                    try
                    {
                        // Falls back to "VBR_90" as text. SetLAMEPreset then decides the enum and
                        // gives V0 when the text names no member.
                        LAMEPreset = lines[10].ToLower().Trim().Replace("lamepreset:", "").Trim();
                    }
                    catch
                    {
                        LAMEPreset = "VBR_90";
                    }

                    SetLAMEPreset(LAMEPreset);
                }
                else
                {



                    // The reads above match lines by position, not by label, so this order has to
                    // stay the same as theirs. The missing space after the last colon does not
                    // matter, because the value is trimmed after the label is removed.
                    string[] lines = { "SamplesPerSecond: 16000", "BitsPerSample: 16", "Channel: Mono",
                        "WaveFormatEncoding: Pcm", "SampleRate: 16000", "Channels: 1", "AverageBytesPerSecond: 32000",
                        "BlockAlign: 2", "BitsPerSampleResampler: 16", "ResamplerQuality: 60", "LAMEPreset:VBR_90" };


                    // Only the file is written here; the fields are not assigned in this branch.
                    File.WriteAllLines(Application.StartupPath + @"\mp3setting.txt",lines);


                }





            }
            catch
            {
                // Reached only when the existence check, the read or the write itself fails. It
                // resets the text and number fields but not audioBitsPerSample, audioChannel or
                // the two parsed enum fields.
                samplesPerSecond = 16000;
                bitsPerSample = "16";
                channel = "Mono";
                waveFormatEncoding = "Pcm";
                sampleRate = 16000;
                channels = 1;
                averageBytesPerSecond = 32000;
                blockAlign = 2;
                bitsPerSampleResampler = 16;
                ResamplerQuality = 60;
                LAMEPreset = "VBR_90";
            }
        }

        /// <summary>
        /// Picks the adapter with the highest reported Speed among those whose address string has
        /// at least 12 characters, the length of a six-byte address in hex without separators. The
        /// strict greater-than keeps the first adapter on ties. Example: a wired adapter at
        /// 1000000000 and a wireless one at 300000000 give the wired address. Adapters with an
        /// empty address, such as loopback, are skipped. If none qualify or enumeration fails,
        /// twelve zeros are returned.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetMacAddress()
        {
            string macAddresses = string.Empty;
            try
            {
                // Starting below zero lets an adapter that reports Speed 0 still be chosen when it
                // is the only candidate.
                long maxSpeed = -1;

                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    string tempMac = nic.GetPhysicalAddress().ToString();
                    if (nic.Speed > maxSpeed &&
                        !string.IsNullOrEmpty(tempMac) &&
                        tempMac.Length >= 12)
                    {
                        maxSpeed = nic.Speed;
                        macAddresses = tempMac;
                    }
                }
            }
            catch
            {

            }
            if (string.IsNullOrWhiteSpace(macAddresses))
            {
                macAddresses = "000000000000";
            }

            return macAddresses;
        }
        /// <summary>
        /// Loads the file-based settings in a fixed order: the advertisement list, the speech
        /// endpoint, the MP3 options, then the six state codes. Each step sits in its own try, so a
        /// failure in one still lets the rest run. The readers already catch their own errors, so
        /// the outer tries only matter for anything those readers let escape.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ReadFile()
        {
            try
            {
                if (File.Exists(Application.StartupPath + @"\txtAd.txt"))
                {

                    advertisementArray = File.ReadAllLines(Application.StartupPath + @"\txtAd.txt").ToList();


                }
            }
            catch
            {

            }

            try
            {
                Readtexttomp3api();
            }
            catch
            {

            }

            try
            {
                ReadMp3Config();
            }
            catch
            {

            }


            try
            {
                ReadAtWelcome();
            }
            catch
            {
            }
            try
            {
                ReadAtSuccess();
            }
            catch
            {
            }
            try
            {
                ReadAtFail();
            }
            catch
            {
            }
            try
            {
                ReadAtQR();
            }
            catch
            {
            }
            try
            {
                ReadAtPending();
            }
            catch
            {
            }
            try
            {
                ReadAtCancel();
            }
            catch
            {
            }






        }

        /// <summary>
        /// Starts the central processor only when tmsAutoStart is "True" (the check box's text, as
        /// the settings window writes it), compared case-insensitively after trimming, and
        /// the server, merchant, API key and POS name are all non-blank. Otherwise, or if Start
        /// throws, nothing happens. ReadParam must run first so these fields are filled.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void StartTMS()
        {
            try
            {
                // Because the text is trimmed and lowercased first, "True" or " TRUE " start it,
                // while "1" or "yes" do not.
                if (tmsAutoStart.ToString().Trim().ToLower() == "true")
                {
                    if (!string.IsNullOrWhiteSpace(tmsServer) && !string.IsNullOrWhiteSpace(tmsMerchantName) && !string.IsNullOrWhiteSpace(tmsApiKey) && !string.IsNullOrWhiteSpace(tmsPosName))
                    {
                        QrDisplayTray.CentralTMSProcessor.Start(tmsServer, tmsMerchantName, tmsApiKey, tmsPosName);
                    }
                    


                }
            }
            catch
            {

            }
        }


        /// <summary>
        /// Loads every row of the parameter table into the field whose key matches para after
        /// trimming and lowercasing both sides. Rows run in table order, each in its own try, so a
        /// bad row is skipped and a later duplicate overwrites an earlier one. Unknown keys are
        /// ignored, and absent keys leave their fields unchanged. After the loop it applies the
        /// port and fills a blank display type. If the select throws, the error is logged and
        /// neither step runs.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ReadParam()
        {
            try
            {
                string portValue = "";



                // The empty DataTable is replaced at once by the result of Database.Select; only
                // the para and value columns are read.
                DataTable dataTable = new DataTable();

                dataTable = Database.Select("select para,value from parameter");

                // Each row sits in its own try, so an exception from one row moves on to the next
                // row instead of ending the loop.
                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    try
                    {


                        // The literal on the right is lowercased too, so keys written with
                        // capitals in code, like "autoStart" or "tmsServer", still match lowercase
                        // table entries.
                        if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "displaytype".ToString().Trim().ToLower())
                        {


                            displayType = dataTable.Rows[i]["value"].ToString().Trim();



                        }
                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "autoStart".ToString().Trim().ToLower())
                        {
                            try
                            {

                                // Convert.ToBoolean accepts only "true" or "false" in any case.
                                // "1", "yes" or the empty text from a NULL cell throw, and the
                                // catch turns autoStart on.
                                autoStart = Convert.ToBoolean(dataTable.Rows[i]["value"].ToString().Trim());

                            }
                            catch
                            {
                                autoStart = true;
                            }

                        }



                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "port".ToString().Trim().ToLower())
                        {
                            // The port is held in portValue and applied only after the loop, so the
                            // listener starts at most once per call, whatever the row order.
                            portValue = dataTable.Rows[i]["value"].ToString().Trim();




                        }
                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "api".ToString().Trim().ToLower())
                        {
                            api = dataTable.Rows[i]["value"].ToString().Trim();


                        }

                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "mqtthost".ToString().Trim().ToLower())
                        {
                            mqtthost = dataTable.Rows[i]["value"].ToString().Trim();



                        }
                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "mqttport".ToString().Trim().ToLower())
                        {
                            mqttport = dataTable.Rows[i]["value"].ToString().Trim();



                        }
                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "mqttusername".ToString().Trim().ToLower())
                        {
                            mqttusername = dataTable.Rows[i]["value"].ToString().Trim();



                        }
                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "mqttpassword".ToString().Trim().ToLower())
                        {
                            mqttpassword = dataTable.Rows[i]["value"].ToString().Trim();



                        }
                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "mqtttopic".ToString().Trim().ToLower())
                        {
                            mqtttopic = dataTable.Rows[i]["value"].ToString().Trim();



                        }
                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "comport".ToString().Trim().ToLower())
                        {
                            comPort = dataTable.Rows[i]["value"].ToString().Trim();




                        }
                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "welcome".ToString().Trim().ToLower())
                        {
                            welcome = dataTable.Rows[i]["value"].ToString().Trim();


                        }
                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "company".ToString().Trim().ToLower())
                        {
                            company = dataTable.Rows[i]["value"].ToString().Trim();


                        }

                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "shop".ToString().Trim().ToLower())
                        {
                            shop = dataTable.Rows[i]["value"].ToString().Trim();


                        }

                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "advertisementonsuccess".ToString().Trim().ToLower())
                        {
                            try
                            {

                                advertisementonsuccess = Convert.ToBoolean(dataTable.Rows[i]["value"].ToString().Trim());

                            }
                            catch
                            {
                                advertisementonsuccess = true;
                            }

                        }

                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "advertisementoncancel".ToString().Trim().ToLower())
                        {
                            try
                            {

                                advertisementoncancel = Convert.ToBoolean(dataTable.Rows[i]["value"].ToString().Trim());

                            }
                            catch
                            {
                                advertisementoncancel = true;
                            }

                        }
                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "advertisementonqr".ToString().Trim().ToLower())
                        {
                            try
                            {

                                advertisementonqr = Convert.ToBoolean(dataTable.Rows[i]["value"].ToString().Trim());

                            }
                            catch
                            {
                                advertisementonqr = true;
                            }

                        }
                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "advertisementonfail".ToString().Trim().ToLower())
                        {
                            try
                            {

                                advertisementonfail = Convert.ToBoolean(dataTable.Rows[i]["value"].ToString().Trim());

                            }
                            catch
                            {
                                advertisementonfail = true;
                            }

                        }


                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "advertisementonpending".ToString().Trim().ToLower())
                        {
                            try
                            {

                                advertisementonpending = Convert.ToBoolean(dataTable.Rows[i]["value"].ToString().Trim());

                            }
                            catch
                            {
                                advertisementonpending = true;
                            }

                        }

                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "advertisementonwelcome".ToString().Trim().ToLower())
                        {
                            try
                            {

                                advertisementonwelcome = Convert.ToBoolean(dataTable.Rows[i]["value"].ToString().Trim());

                            }
                            catch
                            {
                                advertisementonwelcome = true;
                            }

                        }


                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "adtimeqr".ToString().Trim().ToLower())
                        {
                            try
                            {

                                // Example: "10" gives 10, while "10s" or "2.5" throws
                                // FormatException and restores 5. "-3" is kept as -3, since no
                                // range is checked; the other integer rows work the same with
                                // their own fallbacks.
                                adtimeqr = Convert.ToInt32(dataTable.Rows[i]["value"].ToString().Trim());

                            }
                            catch
                            {
                                adtimeqr = 5;
                            }

                        }

                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "adtimepending".ToString().Trim().ToLower())
                        {
                            try
                            {

                                adtimepending = Convert.ToInt32(dataTable.Rows[i]["value"].ToString().Trim());

                            }
                            catch
                            {
                                adtimepending = 5;
                            }

                        }

                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "adtimecancel".ToString().Trim().ToLower())
                        {
                            try
                            {

                                adtimecancel = Convert.ToInt32(dataTable.Rows[i]["value"].ToString().Trim());

                            }
                            catch
                            {
                                adtimecancel = 5;
                            }

                        }

                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "adtimefail".ToString().Trim().ToLower())
                        {
                            try
                            {

                                adtimefail = Convert.ToInt32(dataTable.Rows[i]["value"].ToString().Trim());

                            }
                            catch
                            {
                                adtimefail = 5;
                            }

                        }

                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "adtimewelcome".ToString().Trim().ToLower())
                        {
                            try
                            {

                                adtimewelcome = Convert.ToInt32(dataTable.Rows[i]["value"].ToString().Trim());

                            }
                            catch
                            {
                                adtimewelcome = 5;
                            }

                        }

                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "adtimesuccess".ToString().Trim().ToLower())
                        {
                            try
                            {

                                adtimesuccess = Convert.ToInt32(dataTable.Rows[i]["value"].ToString().Trim());

                            }
                            catch
                            {
                                adtimesuccess = 5;
                            }

                        }




                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "adtimebetweenimage".ToString().Trim().ToLower())
                        {
                            try
                            {

                                adtimebetweenimage = Convert.ToInt32(dataTable.Rows[i]["value"].ToString().Trim());

                            }
                            catch
                            {
                                adtimebetweenimage = 5;
                            }

                        }


                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "usbdisplaysenddelaytimeafterconnect".ToString().Trim().ToLower())
                        {
                            try
                            {

                                usbdisplaysenddelaytimeafterconnect = Convert.ToInt32(dataTable.Rows[i]["value"].ToString().Trim());

                            }
                            catch
                            {
                                usbdisplaysenddelaytimeafterconnect = 3000;
                            }

                        }

                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "chunk".ToString().Trim().ToLower())
                        {
                            try
                            {

                                chunk = Convert.ToInt32(dataTable.Rows[i]["value"].ToString().Trim());

                            }
                            catch
                            {
                                chunk = 2000;
                            }



                        }

                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "chunkdelay".ToString().Trim().ToLower())
                        {
                            try
                            {
                                chunkdelay = Convert.ToInt32(dataTable.Rows[i]["value"].ToString().Trim());
                            }
                            catch
                            {
                                chunkdelay = 10;
                            }

                        }


                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "writebuffersize".ToString().Trim().ToLower())
                        {
                            try
                            {
                                writeBufferSize = Convert.ToInt32(dataTable.Rows[i]["value"].ToString().Trim());
                            }
                            catch
                            {
                                writeBufferSize = -1;
                            }

                        }

                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "readbuffersize".ToString().Trim().ToLower())
                        {
                            try
                            {
                                readBufferSize = Convert.ToInt32(dataTable.Rows[i]["value"].ToString().Trim());
                            }
                            catch
                            {
                                readBufferSize = -1;
                            }

                        }

                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "readtimeout".ToString().Trim().ToLower())
                        {
                            try
                            {
                                readTimeout = Convert.ToInt32(dataTable.Rows[i]["value"].ToString().Trim());
                            }
                            catch
                            {
                                readTimeout = -1;
                            }

                        }

                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "writetimeout".ToString().Trim().ToLower())
                        {
                            try
                            {
                                writeTimeout = Convert.ToInt32(dataTable.Rows[i]["value"].ToString().Trim());
                            }
                            catch
                            {
                                writeTimeout = -1;
                            }

                        }









                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "baudrate".ToString().Trim().ToLower())
                        {
                            try
                            {

                                baudrate = Convert.ToInt32(dataTable.Rows[i]["value"].ToString().Trim());

                            }
                            catch
                            {
                                baudrate = 115200;
                            }



                        }



                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "colorr".ToString().Trim().ToLower())
                        {
                            try
                            {
                                colorr = Convert.ToInt32(dataTable.Rows[i]["value"].ToString().Trim());
                            }
                            catch
                            {
                                colorr = 0;
                            }

                        }

                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "colorg".ToString().Trim().ToLower())
                        {
                            try
                            {
                                colorg = Convert.ToInt32(dataTable.Rows[i]["value"].ToString().Trim());
                            }
                            catch
                            {
                                colorg = 0;
                            }

                        }

                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "colorb".ToString().Trim().ToLower())
                        {
                            try
                            {
                                colorb = Convert.ToInt32(dataTable.Rows[i]["value"].ToString().Trim());
                            }
                            catch
                            {
                                colorb = 0;
                            }

                        }




                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "compressimage".ToString().Trim().ToLower())
                        {
                            try
                            {
                                compressimage = Convert.ToInt32(dataTable.Rows[i]["value"].ToString().Trim());
                            }
                            catch
                            {
                                compressimage = -1;
                            }

                        }

                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "serialtype".ToString().Trim().ToLower())
                        {
                            try
                            {
                                serialType = Convert.ToInt32(dataTable.Rows[i]["value"].ToString().Trim());
                            }
                            catch
                            {
                                serialType = 2;
                            }

                        }

                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "dtr".ToString().Trim().ToLower())
                        {
                            try
                            {

                                dtr = Convert.ToBoolean(dataTable.Rows[i]["value"].ToString().Trim());

                            }
                            catch
                            {
                                dtr = true;
                            }

                        }

                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "rts".ToString().Trim().ToLower())
                        {
                            try
                            {

                                rts = Convert.ToBoolean(dataTable.Rows[i]["value"].ToString().Trim());

                            }
                            catch
                            {
                                rts = true;
                            }

                        }

                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "amazoncallbacklog".ToString().Trim().ToLower())
                        {
                            try
                            {

                                amazoncallbacklog = Convert.ToBoolean(dataTable.Rows[i]["value"].ToString().Trim());

                            }
                            catch
                            {
                                amazoncallbacklog = true;
                            }

                        }
                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "portrait".ToString().Trim().ToLower())
                        {
                            try
                            {

                                portrait = Convert.ToBoolean(dataTable.Rows[i]["value"].ToString().Trim());

                            }
                            catch
                            {
                                portrait = true;
                            }

                        }
                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "playaudio".ToString().Trim().ToLower())
                        {
                            try
                            {

                                playaudio = Convert.ToBoolean(dataTable.Rows[i]["value"].ToString().Trim());

                            }
                            catch
                            {
                                playaudio = false;
                            }

                        }


                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "tmsServer".ToString().Trim().ToLower())
                        {
                            try
                            {

                                // ToString on a NULL cell gives "" rather than throwing, so this
                                // catch is only a fallback. The stored text is trimmed but not
                                // checked; StartTMS later requires it to be non-blank.
                                tmsServer = dataTable.Rows[i]["value"].ToString().Trim();

                            }
                            catch
                            {
                                tmsServer = "";
                            }

                        }

                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "tmsMerchantName".ToString().Trim().ToLower())
                        {
                            try
                            {

                                tmsMerchantName = dataTable.Rows[i]["value"].ToString().Trim();

                            }
                            catch
                            {
                                tmsMerchantName = "";
                            }

                        }

                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "tmsApiKey".ToString().Trim().ToLower())
                        {
                            try
                            {

                                tmsApiKey = dataTable.Rows[i]["value"].ToString().Trim();

                            }
                            catch
                            {
                                tmsApiKey = "";
                            }

                        }

                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "tmsPosName".ToString().Trim().ToLower())
                        {
                            try
                            {

                                tmsPosName = dataTable.Rows[i]["value"].ToString().Trim();

                            }
                            catch
                            {
                                tmsPosName = "";
                            }

                        }

                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "tmsAutoStart".ToString().Trim().ToLower())
                        {
                            try
                            {

                                // Kept as text rather than a bool; StartTMS does the comparison
                                // with "true".
                                tmsAutoStart = dataTable.Rows[i]["value"].ToString().Trim();

                            }
                            catch
                            {
                                tmsAutoStart = "";
                            }

                        }


                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "audioDriver".ToString().Trim().ToLower())
                        {
                            try
                            {

                                audioDriver = dataTable.Rows[i]["value"].ToString().Trim();

                            }
                            catch
                            {
                                audioDriver = "";
                            }
                            // Runs after the try and catch, so both a blank cell and a failed read
                            // end as "auto".
                            if (string.IsNullOrWhiteSpace(audioDriver))
                            {
                                audioDriver = "auto";
                            }


                        }



                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "voiceqr".ToString().Trim().ToLower())
                        {
                            try
                            {

                                voiceqr = Convert.ToBoolean(dataTable.Rows[i]["value"].ToString().Trim());

                            }
                            catch
                            {
                                voiceqr = false;
                            }

                        }
                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "voicesuccess".ToString().Trim().ToLower())
                        {
                            try
                            {

                                voicesuccess = Convert.ToBoolean(dataTable.Rows[i]["value"].ToString().Trim());

                            }
                            catch
                            {
                                voicesuccess = false;
                            }

                        }


                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "voicefail".ToString().Trim().ToLower())
                        {
                            try
                            {

                                voicefail = Convert.ToBoolean(dataTable.Rows[i]["value"].ToString().Trim());

                            }
                            catch
                            {
                                voicefail = false;
                            }

                        }
                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "voicepending".ToString().Trim().ToLower())
                        {
                            try
                            {

                                voicepending = Convert.ToBoolean(dataTable.Rows[i]["value"].ToString().Trim());

                            }
                            catch
                            {
                                voicepending = false;
                            }

                        }
                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "voicewelcome".ToString().Trim().ToLower())
                        {
                            try
                            {

                                voicewelcome = Convert.ToBoolean(dataTable.Rows[i]["value"].ToString().Trim());

                            }
                            catch
                            {
                                voicewelcome = false;
                            }

                        }
                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "voicecancel".ToString().Trim().ToLower())
                        {
                            try
                            {

                                voicecancel = Convert.ToBoolean(dataTable.Rows[i]["value"].ToString().Trim());

                            }
                            catch
                            {
                                voicecancel = false;
                            }

                        }
                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "voiceqrgrammer".ToString().Trim().ToLower())
                        {
                            try
                            {

                                voiceqrgrammer = dataTable.Rows[i]["value"].ToString().Trim();

                            }
                            catch
                            {
                                voiceqrgrammer = "";
                            }

                        }

                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "voicesuccessgrammer".ToString().Trim().ToLower())
                        {
                            try
                            {

                                voicesuccessgrammer = dataTable.Rows[i]["value"].ToString().Trim();

                            }
                            catch
                            {
                                voicesuccessgrammer = "";
                            }

                        }
                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "voicefailgrammer".ToString().Trim().ToLower())
                        {
                            try
                            {

                                voicefailgrammer = dataTable.Rows[i]["value"].ToString().Trim();

                            }
                            catch
                            {
                                voicefailgrammer = "";
                            }

                        }
                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "voicependinggrammer".ToString().Trim().ToLower())
                        {
                            try
                            {

                                voicependinggrammer = dataTable.Rows[i]["value"].ToString().Trim();

                            }
                            catch
                            {
                                voicependinggrammer = "";
                            }

                        }
                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "voicewelcomegrammer".ToString().Trim().ToLower())
                        {
                            try
                            {

                                voicewelcomegrammer = dataTable.Rows[i]["value"].ToString().Trim();

                            }
                            catch
                            {
                                voicewelcomegrammer = "";
                            }

                        }
                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "voicecancelgrammer".ToString().Trim().ToLower())
                        {
                            try
                            {

                                voicecancelgrammer = dataTable.Rows[i]["value"].ToString().Trim();

                            }
                            catch
                            {
                                voicecancelgrammer = "";
                            }

                        }
                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "voicerate".ToString().Trim().ToLower())
                        {
                            try
                            {

                                voicerate = Convert.ToInt32(dataTable.Rows[i]["value"].ToString().Trim());

                            }
                            catch
                            {
                                voicerate = 0;
                            }

                        }
                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "voicevolume".ToString().Trim().ToLower())
                        {
                            try
                            {

                                voicevolume = Convert.ToInt32(dataTable.Rows[i]["value"].ToString().Trim());

                            }
                            catch
                            {
                                voicevolume = 50;
                            }

                        }


                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "voicegender".ToString().Trim().ToLower())
                        {
                            try
                            {
                                voicegender = dataTable.Rows[i]["value"].ToString().Trim();

                            }
                            catch
                            {
                                voicegender = "";
                            }

                            if (string.IsNullOrWhiteSpace(voicegender))
                            {
                                voicegender = "Neutral";
                            }
                        }
                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "voiceage".ToString().Trim().ToLower())
                        {
                            try
                            {
                                voiceage = dataTable.Rows[i]["value"].ToString().Trim();

                            }
                            catch
                            {
                                voiceage = "";
                            }
                            if (string.IsNullOrWhiteSpace(voiceage))
                            {
                                voiceage = "Adult";
                            }

                        }


                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "dqrcancel".ToString().Trim().ToLower())
                        {
                            try
                            {

                                dqrcancel = Convert.ToBoolean(dataTable.Rows[i]["value"].ToString().Trim());

                            }
                            catch
                            {
                                dqrcancel = false;
                            }

                        }
                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "dqrqr".ToString().Trim().ToLower())
                        {
                            try
                            {

                                dqrqr = Convert.ToBoolean(dataTable.Rows[i]["value"].ToString().Trim());

                            }
                            catch
                            {
                                dqrqr = false;
                            }

                        }
                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "dqrsuccess".ToString().Trim().ToLower())
                        {
                            try
                            {

                                dqrsuccess = Convert.ToBoolean(dataTable.Rows[i]["value"].ToString().Trim());

                            }
                            catch
                            {
                                dqrsuccess = false;
                            }

                        }

                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "dqrfail".ToString().Trim().ToLower())
                        {
                            try
                            {

                                dqrfail = Convert.ToBoolean(dataTable.Rows[i]["value"].ToString().Trim());

                            }
                            catch
                            {
                                dqrfail = false;
                            }

                        }
                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "dqrpending".ToString().Trim().ToLower())
                        {
                            try
                            {

                                dqrpending = Convert.ToBoolean(dataTable.Rows[i]["value"].ToString().Trim());

                            }
                            catch
                            {
                                dqrpending = false;
                            }

                        }

                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "dqrwelcome".ToString().Trim().ToLower())
                        {
                            try
                            {

                                dqrwelcome = Convert.ToBoolean(dataTable.Rows[i]["value"].ToString().Trim());

                            }
                            catch
                            {
                                dqrwelcome = false;
                            }

                        }



                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "texttomp3".ToString().Trim().ToLower())
                        {
                            try
                            {

                                texttomp3 = Convert.ToBoolean(dataTable.Rows[i]["value"].ToString().Trim());

                            }
                            catch
                            {
                                texttomp3 = true;
                            }




                        }
                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "texttomp3api".ToString().Trim().ToLower())
                        {
                            try
                            {

                                texttomp3api = Convert.ToBoolean(dataTable.Rows[i]["value"].ToString().Trim());

                            }
                            catch
                            {
                                texttomp3api = true;
                            }




                        }
                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "savemp3".ToString().Trim().ToLower())
                        {
                            try
                            {

                                savemp3 = Convert.ToBoolean(dataTable.Rows[i]["value"].ToString().Trim());

                            }
                            catch
                            {
                                savemp3 = true;
                            }




                        }


                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "textasmp3".ToString().Trim().ToLower())
                        {
                            try
                            {

                                textasmp3 = Convert.ToBoolean(dataTable.Rows[i]["value"].ToString().Trim());

                            }
                            catch
                            {
                                textasmp3 = true;
                            }




                        }

                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "lang".ToString().Trim().ToLower())
                        {
                            try
                            {

                                lang = dataTable.Rows[i]["value"].ToString().Trim();

                            }
                            catch
                            {
                                lang = "";
                            }
                            if (string.IsNullOrWhiteSpace(lang))
                            {
                                lang = "th";
                            }


                        }

                        else if (dataTable.Rows[i]["para"].ToString().Trim().ToLower() == "mp3size".ToString().Trim().ToLower())
                        {
                            try
                            {

                                mp3size = Convert.ToInt32(dataTable.Rows[i]["value"].ToString().Trim());

                            }
                            catch
                            {
                                mp3size = 120;
                            }



                        }




                    }
                    catch
                    {

                    }
                }


                // TryParse guards the conversion: only text that parses as a 32-bit integer
                // reaches Convert.ToInt32, so that call cannot throw here.
                int k = 0;

                if (Int32.TryParse(portValue, out k))
                {
                    // No range check is made, so "0" or "70000" is stored as the port. Example: a
                    // row value " 8080 " was trimmed in the loop, so TryParse succeeds and port
                    // becomes 8080.
                    port = Convert.ToInt32(portValue);

                    // The listener is started on every ReadParam call that finds a numeric port.
                    // With no port row, or a non-numeric one, it is not started here and port
                    // keeps its previous value.
                    myHttpListener.Start(true);

                }




                // displayType is public and can be null if assigned so directly. The blank check
                // below is what handles an empty displaytype row, since the loop stores trimmed
                // text.
                if (displayType == null)
                {
                    displayType = "Generic 320 X 480 Pixels Display";

                }

                if (displayType.ToString().Trim() == "")
                {
                    displayType = "Generic 320 X 480 Pixels Display";
                }





            }

            catch (Exception ex)
            {

                try
                {
                    // Logs the time, message, exception type and stack trace through Writer. The
                    // inner try keeps a logging failure from escaping ReadParam.
                    Writer.Write(Environment.NewLine + DateTime.Now + Environment.NewLine + "read list value error :" + ex.Message.ToString() + Environment.NewLine + ex.GetType() + Environment.NewLine + ex.StackTrace.ToString());

                }
                catch
                {

                }

            }


        }






        /// <summary>
        /// Converts a bitmap to RGB565 bytes, two per pixel, high byte first, rows bottom to top.
        /// Red and blue keep their top 5 bits, green its top 6. Example: pure red (255, 0, 0) gives
        /// R = 31, G = 0, B = 0, so the word is 31 &lt;&lt; 11 = 0xF800 and the bytes are 0xF8 then
        /// 0x00; white gives 0xFFFF. A 320 × 480 image yields 307200 bytes. Only the internal copy
        /// is disposed, so the caller still owns bitmap.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static byte[] ToBmp16(Bitmap bitmap)
        {
            Bitmap image = new Bitmap(bitmap);
            //Reads the image into an array of bytes
            byte[] rgb565Data = new byte[image.Width * image.Height * 2];
            UInt16 word = 0;
            UInt16 red = 0;
            UInt16 green = 0;
            int idx = 0;


            for (int y = 0; y < image.Height; y++)
            {
                for (int x = 0; x < image.Width; x++)
                {
                    // y counts from the bottom: y = 0 reads row Height − 1, so the first bytes out
                    // are the bottom row. Shift binds tighter than &, so this is (R >> 3) & 0x1f;
                    // the shift alone already limits red to 0–31.
                    byte R = (byte)(image.GetPixel(x, image.Height - y - 1).R >> 3 & 0x1f);
                    byte G = (byte)(image.GetPixel(x, image.Height - y - 1).G >> 2 & 0x3f);
                    byte B = (byte)(image.GetPixel(x, image.Height - y - 1).B >> 3 & 0x1f);

                    // Red moves to bits 11–15 and green to bits 5–10, and blue fills bits 0–4, so
                    // the three fields never overlap in the word.
                    red = (UInt16)(R << 11);
                    green = (UInt16)(G << 5);
                    word = (UInt16)(red | green | B);

                    // High byte first. RGB565 writes the opposite byte order, so the two outputs
                    // are not interchangeable.
                    rgb565Data[idx + 0] = (byte)(word >> 8);
                    rgb565Data[idx + 1] = (byte)(word);
                    idx += 2;
                }
            }
            image.Dispose();
            return rgb565Data;
        }


        /// <summary>
        /// This is the inverse of ToBmp16. It expects big-endian words and bottom-up rows, and
        /// returns JPEG bytes, not a bitmap. rgb565Data must hold at least width*height*2 bytes, or
        /// the indexing throws IndexOutOfRangeException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static byte[] FromBmp16(byte[] rgb565Data, int width, int height)
        {
            // Create a Bitmap to represent the image
            Bitmap image = new Bitmap(width, height);

            // Read the byte list and convert to pixels
            int idx = 0;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // Extract the 2-byte word
                    UInt16 word = (UInt16)((rgb565Data[idx] << 8) | rgb565Data[idx + 1]);
                    idx += 2;

                    // Extract the red, green, and blue components from the word
                    byte R = (byte)((word >> 11) & 0x1f);
                    byte G = (byte)((word >> 5) & 0x3f);
                    byte B = (byte)(word & 0x1f);

                    // Scale the components to the range of 0-255
                    R = (byte)(R * 255 / 31);
                    // Scaling stretches each field back to 0–255 with integer division, which
                    // truncates: green 32 gives 32 × 255 / 63 = 129. The products are computed as
                    // int, so nothing overflows before the cast. A round trip through ToBmp16
                    // loses the low bits: red 200 becomes 25, then 205.
                    G = (byte)(G * 255 / 63);
                    B = (byte)(B * 255 / 31);

                    // Set the pixel in the image
                    image.SetPixel(x, height - y - 1, Color.FromArgb(R, G, B));
                }
            }

            // Convert the image to a JPEG byte array
            byte[] jpegBytes;
            using (MemoryStream ms = new MemoryStream())
            {
                // JPEG is lossy on top of the 16-bit reduction. The bytes are copied out of the
                // stream before the bitmap is disposed.
                image.Save(ms, ImageFormat.Jpeg);
                jpegBytes = ms.ToArray();
            }
            image.Dispose();

            return jpegBytes;
        }

        /// <summary>
        /// Converts a bitmap to RGB565 like ToBmp16, with two differences: rows run top to bottom,
        /// and BinaryWriter writes each UInt16 low byte first. Pure red, word 0xF800, therefore
        /// comes out as 0x00 then 0xF8. The output length is width × height × 2. The bitmap is read
        /// in place, not copied or disposed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static byte[] RGB565(Bitmap bmp)
        {
            int width = bmp.Width, height = bmp.Height;
            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
                {
                    for (int i = 0; i < height; i++)
                    {
                        for (int j = 0; j < width; j++)
                        {
                            Color c = bmp.GetPixel(j, i);
                            // Shifts evaluate left to right, so c.R >> 3 << 11 is (c.R >> 3) <<
                            // 11. No mask is needed, because a byte shifted right by 3 is at most
                            // 31 and by 2 at most 63.
                            UInt16 rgb = (UInt16)((c.R >> 3 << 11) | (c.G >> 2 << 5) | (c.B >> 3));
                            binaryWriter.Write(rgb);
                        }
                    }
                }
                // ToArray runs after the inner using has disposed the writer, which flushed it and
                // closed the stream. MemoryStream.ToArray still returns the contents of a closed
                // stream.
                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// Creates the folder and grants the current user modify rights, inherited by files and
        /// subfolders. ACL failures are swallowed, so the folder can exist with default rights.
        /// Permissions are only added when the folder is newly created; an existing folder is left
        /// as it is.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void CreateDirectory(string directoryPath)
        {
            // The outer catch also swallows failures of Directory.CreateDirectory, so a caller
            // that depends on the folder has to check that it exists afterwards.
            try
            {
                // Directory.CreateDirectory also creates any missing parent folders. The access
                // rule below is added only to the last folder of the path.
                if (!Directory.Exists(directoryPath))
                {
                    Directory.CreateDirectory(directoryPath);
                    try
                    {
                        DirectoryInfo directoryInfo = new DirectoryInfo(directoryPath);
                        DirectorySecurity security = directoryInfo.GetAccessControl();
                        security.AddAccessRule(new FileSystemAccessRule(WindowsIdentity.GetCurrent().User, FileSystemRights.Modify, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.NoPropagateInherit, AccessControlType.Allow));
                        directoryInfo.SetAccessControl(security);
                    }
                    catch
                    {

                    }


                }
            }
            catch
            {


            }

        }
    }
}
