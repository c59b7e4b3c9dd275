using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using ZXing;
using ZXing.QrCode;

namespace QrDisplayTray
{
    public partial class DisplayQr
    {
        /// <summary>
        /// Every screen goes through here: the type (or optype) names the job, what the configured
        /// display type takes is built from the call (a picture fitted to the panel, the JPEG bytes
        /// with the byte-path token of the display family, or the 'from' of a string display), and
        /// SelectDisplay's answer comes back. Its last 23 parameters are SelectDisplay's.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ExecuteCommand(bool showMsg, string type, string optype, string amount, string qrs, string orderid, string bankrrn, string vpa, string imagePath, byte[] imageBytes, bool isOrg, bool setMode, bool isPortrait, string keyword = "", string top = "", string bottom = "", string welcome = "", string shop = "", string company = "", string voicetext = "", string submitbillData = "", string totalamount = "", string grandtotal = "", string savingdiscount = "", string taxamount = "", string itemname = "", string itemcode = "", string qty = "", string price = "", string total = "", string discount = "", string tax = "", string baseunit = "", string taxrate = "", string billid = "", string subtotal = "", string totaldiscount = "", string totaltax = "", string img = "")
        {
            try
            {
                string command = EventName(type);
                optype = string.IsNullOrWhiteSpace(optype) ? command : EventName(optype);
                // Any job but a slideshow picture tells RunAd to give way.
                if (command != "displayimage")
                {
                    GlobalStatic.allowWait = 1;
                }

                bool payment = IsPaymentEvent(command);
                bool multiple = command == "getmultipledisplay";
                string[] lines = { submitbillData, totalamount, grandtotal, savingdiscount, taxamount, itemname, itemcode, qty, price, total, discount, tax, baseunit, taxrate, billid, subtotal };
                if (command == "getqrimage")
                {
                    qrs = company;
                }
                else if (command == "getclearqrstring")
                {
                    qrs = keyword;
                }
                else if (command.StartsWith("getqrstring"))
                {
                    // The GetQrString_* routes pass their top and bottom lines in these two places.
                    qrs = keyword;
                    top = orderid;
                    bottom = vpa;
                    orderid = "";
                    vpa = "";
                }
                if (!payment && command != "new" && command != "ad")
                {
                    // The listener's commands carry other values in these places.
                    welcome = shop = company = "";
                }
                if (!multiple)
                {
                    lines = lines.Select(l => "").ToArray();
                }
                welcome = string.IsNullOrWhiteSpace(welcome) ? GlobalStatic.welcome : welcome;
                shop = string.IsNullOrWhiteSpace(shop) ? GlobalStatic.shop : shop;
                company = string.IsNullOrWhiteSpace(company) ? GlobalStatic.company : company;

                Size panel = PanelSize();
                Bitmap screen = null;
                byte[] bytes = null;
                string source = "";
                string picture = null;
                bool upload = command == "getimage64bit" || command == "getimage64bitskipitem";
                if (upload)
                {
                    // Bytes go as they are only when their picture has the panel's size; any
                    // other upload is fitted to the panel like every other picture.
                    Bitmap uploaded = ByteArrayToBitmap(imageBytes);
                    source = ByteSource();
                    if (source == "" || uploaded == null || uploaded.Size != panel)
                    {
                        source = "";
                        screen = FitToPanel(uploaded, panel);
                    }
                    else
                    {
                        bytes = imageBytes;
                    }
                }
                else if (command == "displayimage")
                {
                    picture = imagePath;
                }
                else if (command == "skipitem" || command == "advanceitem" || command == "skiptonextitem" || command == "skiptopreviousitem")
                {
                    int step = command == "skiptopreviousitem" ? -1 : command == "skiptonextitem" ? Convert.ToInt32(orderid) : 1;
                    orderid = "";
                    picture = MoveAd(step);
                }
                else if (command == "ad")
                {
                    picture = MoveAd(0);
                }

                // An upload shows only itself: bytes that make no picture reach the display as none.
                if (!panel.IsEmpty && !upload)
                {
                    if (picture != null)
                    {
                        screen = LoadPicture(picture, panel);
                    }
                    else if (payment)
                    {
                        screen = DqrImage(command, qrs, amount, orderid, bankrrn);
                        screen = screen == null ? PlainScreen(panel, qrs, command == GlobalStatic.opTypeWelcome ? welcome : ScreenTitle(command), Label("Amount: ", amount), Label("Order: ", orderid), Label("Ref: ", bankrrn)) : FitToPanel(screen, panel);
                    }
                    else if (multiple)
                    {
                        screen = PlainScreen(panel, "", "", lines);
                    }
                    else if (qrs != "")
                    {
                        screen = PlainScreen(panel, qrs, top, bottom);
                    }
                    else
                    {
                        // "new", and "ad" with no ad pictures, show the welcome screen.
                        screen = PlainScreen(panel, "", welcome, shop, company);
                    }
                }
                if (source == "")
                {
                    source = MessageReturnLanguage.send_command_on_serial;
                }

                lock (GlobalStatic._sendDataLock)
                {
                    return SelectDisplay(showMsg, type, optype, source, screen, bytes, false, "", DisplayFrom(command, qrs != "", multiple), qrs, amount, orderid, bankrrn, vpa, setMode, isPortrait || GlobalStatic.portrait, welcome, shop, company, voicetext,
                        lines[0], lines[1], lines[2], lines[3], lines[4], lines[5], lines[6], lines[7], lines[8], lines[9], lines[10], lines[11], lines[12], lines[13], lines[14], lines[15], totaldiscount, totaltax, img);
                }
            }
            catch (Exception ex)
            {
                if (showMsg)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                return GlobalStatic.errorMesssage;
            }
        }

        /// <summary>
        /// Lower-case and trimmed; "failed", the TMS's word, is the fail event.
        /// </summary>
        private static string EventName(string name)
        {
            name = (name ?? "").Trim().ToLower();
            return name == "failed" ? GlobalStatic.opTypeFail : name;
        }

        private static bool IsPaymentEvent(string name)
        {
            return new[] { GlobalStatic.opTypeqr, GlobalStatic.opTypeSuccess, GlobalStatic.opTypeFail, GlobalStatic.opTypePending, GlobalStatic.opTypeWelcome, GlobalStatic.opTypeCancel }.Contains(name);
        }

        private static bool IsDisplayType(params string[] names)
        {
            return names.Any(n => GlobalStatic.displayType.ToLower().Trim() == n.ToLower().Trim());
        }

        /// <summary>
        /// The panel of the image displays; empty for the string displays.
        /// </summary>
        private static Size PanelSize()
        {
            if (IsDisplayType(GlobalStatic.displayType_Generic_320_X_480_Pixels_Display, GlobalStatic.displayType_Generic_320_X_480_Pixels_Display_With_Audio, GlobalStatic.displayType_3_5_Inch_USB_JPEG_Image_Display, GlobalStatic.displayType_3_5_Inch_WiFi_JPEG_Image_Display))
            {
                return new Size(320, 480);
            }
            if (IsDisplayType(GlobalStatic.displayType_Generic_240_X_320_Pixels_Display))
            {
                return new Size(240, 320);
            }
            if (IsDisplayType(GlobalStatic.displayType_7_0_Inch_USB_JPEG_Image_Display, GlobalStatic.displayType_7_0_Inch_WiFi_JPEG_Image_Display))
            {
                return GlobalStatic.portrait ? new Size(480, 800) : new Size(800, 480);
            }
            return Size.Empty;
        }

        /// <summary>
        /// The source that sends bytes as they are on this display type; empty where the family
        /// takes a Bitmap.
        /// </summary>
        private static string ByteSource()
        {
            if (IsDisplayType(GlobalStatic.displayType_3_5_Inch_WiFi_JPEG_Image_Display, GlobalStatic.displayType_3_5_Inch_USB_JPEG_Image_Display, GlobalStatic.displayType_7_0_Inch_USB_JPEG_Image_Display))
            {
                return "third party";
            }
            if (IsDisplayType(GlobalStatic.displayType_7_0_Inch_WiFi_JPEG_Image_Display))
            {
                return "bytearray";
            }
            return "";
        }

        /// <summary>
        /// The 'from' of the string displays for a job, from their functions' lists.
        /// </summary>
        private static string DisplayFrom(string command, bool hasQr, bool multiple)
        {
            bool page = IsDisplayType(GlobalStatic.displayType_Android_API, GlobalStatic.displayType_Android_MQTT, GlobalStatic.displayType_3_5_Inch_USB_Display_WIFI);
            if (command == GlobalStatic.opTypeqr || (!IsPaymentEvent(command) && hasQr))
            {
                return page ? "QuickResponseCode" : "Touch UPI Scanner";
            }
            if (command == GlobalStatic.opTypeSuccess)
            {
                return page ? "PAYMENTSUCCESS_LP" : "Success";
            }
            if (command == GlobalStatic.opTypeWelcome || command == "new")
            {
                return page ? "Welcome" : "Order welcome";
            }
            if (multiple)
            {
                return page ? "MQTTPaymentTotal" : "Bill SubmitBill";
            }
            if (!page)
            {
                // The MQTT list has no fail, pending or cancel message.
                return "";
            }
            return command == GlobalStatic.opTypeFail ? "PAYMENTSUCCESS_LP" : command == GlobalStatic.opTypePending ? "1" : "aio_base_home";
        }

        private static string ScreenTitle(string command)
        {
            return command == GlobalStatic.opTypeqr ? "Scan to pay" : command == GlobalStatic.opTypeSuccess ? "Payment successful" : command == GlobalStatic.opTypeFail ? "Payment failed" : command == GlobalStatic.opTypePending ? "Payment pending" : "Payment cancelled";
        }

        private static string Label(string label, string value)
        {
            return string.IsNullOrWhiteSpace(value) ? "" : label + value;
        }

        /// <summary>
        /// Moves the position in the ad list by step, wrapping round, and gives that picture;
        /// null when the list is empty.
        /// </summary>
        private static string MoveAd(int step)
        {
            int count = GlobalStatic.advertisementArray.Count;
            if (count == 0)
            {
                return null;
            }
            int index = ((GlobalStatic.startPositionAdFile - 1 + step) % count + count) % count;
            GlobalStatic.startPositionAdFile = index + 1;
            return GlobalStatic.advertisementArray[index];
        }

        /// <summary>
        /// The picture at path fitted to the panel, or null when it cannot be read as one.
        /// </summary>
        private static Bitmap LoadPicture(string path, Size panel)
        {
            try
            {
                using (MemoryStream ms = new MemoryStream(File.ReadAllBytes(path)))
                using (Image image = Image.FromStream(ms))
                {
                    return FitToPanel(image, panel);
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Scales the picture to fit inside the panel, centred on white.
        /// </summary>
        private static Bitmap FitToPanel(Image image, Size panel)
        {
            if (image == null || panel.IsEmpty)
            {
                return image as Bitmap;
            }
            Bitmap screen = new Bitmap(panel.Width, panel.Height);
            float scale = Math.Min((float)panel.Width / image.Width, (float)panel.Height / image.Height);
            int width = (int)(image.Width * scale);
            int height = (int)(image.Height * scale);
            using (Graphics g = Graphics.FromImage(screen))
            {
                g.Clear(Color.White);
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(image, (panel.Width - width) / 2, (panel.Height - height) / 2, width, height);
            }
            return screen;
        }

        /// <summary>
        /// A plain screen: the title, the QR of qr when there is one, and the lines below it.
        /// </summary>
        private static Bitmap PlainScreen(Size panel, string qr, string title, params string[] lines)
        {
            Bitmap screen = new Bitmap(panel.Width, panel.Height);
            using (Graphics g = Graphics.FromImage(screen))
            using (Font font = new Font(FontFamily.GenericSansSerif, Math.Max(12, panel.Height / 26), GraphicsUnit.Pixel))
            using (StringFormat centre = new StringFormat { Alignment = StringAlignment.Center })
            {
                g.Clear(Color.White);
                float y = font.Height;
                void DrawLine(string line)
                {
                    if (!string.IsNullOrWhiteSpace(line))
                    {
                        SizeF size = g.MeasureString(line, font, panel.Width);
                        g.DrawString(line, font, Brushes.Black, new RectangleF(0, y, panel.Width, size.Height), centre);
                        y += size.Height + font.Height / 4;
                    }
                }
                DrawLine(title);
                if (!string.IsNullOrWhiteSpace(qr))
                {
                    int side = Math.Min(panel.Width, panel.Height) * 4 / 5;
                    BarcodeWriter writer = new BarcodeWriter()
                    {
                        Format = BarcodeFormat.QR_CODE,
                        Options = new QrCodeEncodingOptions { DisableECI = true, CharacterSet = "UTF-8", Width = side, Height = side, Margin = 0, ErrorCorrection = ZXing.QrCode.Internal.ErrorCorrectionLevel.H },
                    };
                    using (Bitmap code = writer.Write(qr))
                    {
                        g.DrawImage(code, (panel.Width - code.Width) / 2, y);
                        y += code.Height + font.Height / 2;
                    }
                }
                foreach (string line in lines)
                {
                    DrawLine(line);
                }
            }
            return screen;
        }
    }
}
