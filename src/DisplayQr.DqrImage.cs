/*
 * Builds a bitmap for a payment display screen: it picks a layout row from the DisplayQrtray table
 * by the requested screen type, loads that row's background image file, and draws a QR code and
 * templated text onto it. Each screen type is served only when its matching GlobalStatic flag is
 * true, and its own column selects the rows. The QR screen encodes the caller's qr string and also
 * saves the result to GlobalStatic.DqrPath. The other screens encode the row's FGColor text
 * instead, and only when it is present. Any exception, and any type or flag with no matching row,
 * yields null.
 */
using System;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;
using System.Drawing;
using ZXing.QrCode.Internal;
using System.Runtime.CompilerServices;

namespace QrDisplayTray
{
    public partial class DisplayQr
    {
        /// <summary>
        /// Returns the composed image, or null when the type is disabled or unknown, no layout row
        /// exists, or any step throws. The amount, orderid and bankrrn values are used only as text
        /// substituted into the layout's Text template.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Bitmap DqrImage(string type, string qr, string amount, string orderid, string bankrrn)
        {
            try
            {
                Bitmap bitmap = null; System.Data.DataTable layouts = new System.Data.DataTable();
                // The type is trimmed and lowercased before each comparison, so " DisplayQr "
                // matches the same branch as its lowercase form; a null type throws here and ends
                // in the catch's null.
                if (type.Trim().ToLower() == GlobalStatic.DisplayQr && GlobalStatic.dqrqr == true)
                {
                    layouts = Database.Select("SELECT * FROM DisplayQrtray WHERE Display=1");
                }
                else if (type.Trim().ToLower() == GlobalStatic.DisplayQrSuccess && GlobalStatic.dqrsuccess == true)
                {
                    layouts = Database.Select("SELECT * FROM DisplayQrtray WHERE Success=1");
                }
                else if (type.Trim().ToLower() == GlobalStatic.DisplayQrPending && GlobalStatic.dqrpending == true)
                {
                    layouts = Database.Select("SELECT * FROM DisplayQrtray WHERE Pending=1");
                }
                else if (type.Trim().ToLower() == GlobalStatic.DisplayQrWelcome && GlobalStatic.dqrwelcome == true)
                {
                    layouts = Database.Select("SELECT * FROM DisplayQrtray WHERE Welcome=1");
                }
                else if (type.Trim().ToLower() == GlobalStatic.DisplayQrFail && GlobalStatic.dqrfail == true)
                {
                    layouts = Database.Select("SELECT * FROM DisplayQrtray WHERE Fail=1");
                }
                else if (type.Trim().ToLower() == GlobalStatic.DisplayQrCancel && GlobalStatic.dqrcancel == true)
                {
                    layouts = Database.Select("SELECT * FROM DisplayQrtray WHERE Cancel=1");
                }
                else
                {
                    // Unknown types and types whose flag is off stop here, before any database or
                    // file access.
                    return null;
                }

                int indx = -1;
                int Width = 0, Height = 0;
                string bg = "", fgColor = ""; int startmargin = 0, endmargin = 0, startamount = 0, endamount = 0;
                string qrtext = "", fontfam = ""; string fontcolor = "";
                float fontsize = 0;
                string image = ""; bool layoutFound = false;
                // No matching row leaves layoutFound false, so the method returns null.
                if (layouts != null && layouts.Rows.Count > 0)
                {
                    // A single row is used directly; with several rows, one is picked at random on
                    // each call, so repeated calls can show different layouts.
                    if (layouts.Rows.Count == 1)
                    {
                        indx = 0;
                    }
                    else
                    {
                        // Next's upper bound is exclusive, so with 3 rows indx is 0, 1 or 2.
                        indx = new Random().Next(0, layouts.Rows.Count);
                    }
                    // These conversions throw on empty or non-numeric cells, and the catch then
                    // returns null. Width and Height size the generated QR code, not the
                    // background image.
                    Width = Convert.ToInt32(layouts.Rows[indx]["Width"].ToString());
                    Height = Convert.ToInt32(layouts.Rows[indx]["Height"].ToString());
                    bg = layouts.Rows[indx]["Background"].ToString();
                    fgColor = layouts.Rows[indx]["FGColor"].ToString();
                    startmargin = Convert.ToInt32(layouts.Rows[indx]["StartMargin"].ToString());
                    endmargin = Convert.ToInt32(layouts.Rows[indx]["EndMargin"].ToString());
                    startamount = Convert.ToInt32(layouts.Rows[indx]["StartAmount"].ToString());
                    endamount = Convert.ToInt32(layouts.Rows[indx]["EndAmount"].ToString());
                    qrtext = layouts.Rows[indx]["Text"].ToString();
                    fontfam = layouts.Rows[indx]["FontFamily"].ToString();
                    fontcolor = layouts.Rows[indx]["FontColor"].ToString();
                    // FontSize is parsed as a double and narrowed to float for the Font
                    // constructor.
                    fontsize = (float)Convert.ToDouble(layouts.Rows[indx]["FontSize"].ToString());
                    image = layouts.Rows[indx]["backgroundimg"].ToString();
                    layoutFound = true;
                }

                if (layoutFound == true)
                {
                    // Only the plain QR screen encodes the caller's qr argument; every other type
                    // takes the else branch.
                    if (type.Trim().ToLower() == GlobalStatic.DisplayQr)
                    {
                        // Margin 0 removes ZXing's quiet zone, so the QR code's modules start
                        // right at the drawn position. Level H is the highest error-correction
                        // level.
                        BarcodeWriter writer = new BarcodeWriter()
                        {
                            Format = BarcodeFormat.QR_CODE,
                            Options = new QrCodeEncodingOptions
                            {
                                DisableECI = true,
                                CharacterSet = "UTF-8",
                                Width = Width,
                                Height = Height,
                                Margin = 0,
                                ErrorCorrection = ZXing.QrCode.Internal.ErrorCorrectionLevel.H
                            },
                        };

                        // The file is read fully into memory first, so the Bitmap is decoded from
                        // a MemoryStream rather than the file.
                        Bitmap qrbit = writer.Write(qr);
                        Bitmap orgBitmap = null;
                        byte[] imgdata;
                        using (var fs = new System.IO.FileStream(image, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                        {
                            imgdata = new byte[fs.Length];
                            fs.Read(imgdata, 0, imgdata.Length);
                        }
                        using (System.IO.MemoryStream ms = new System.IO.MemoryStream(imgdata))
                        using (Bitmap decoded = new Bitmap(ms))
                        {
                            // A copy, decoded while the stream is still open.
                            orgBitmap = new Bitmap(decoded);
                        }
                        // Everything is drawn onto orgBitmap, which becomes the returned image.
                        Graphics g = Graphics.FromImage(orgBitmap);
                        // Only "Center" or "center" triggers centring; any other value uses
                        // StartMargin and EndMargin from the row as the QR code's left and top
                        // offsets.
                        if (bg == "Center" || bg == "center")
                        {
                            // Example: an 800x600 background and a 300x300 code give startmargin
                            // (800-300)/2 = 250 and endmargin (600-300)/2 = 150.
                            startmargin = (orgBitmap.Width - qrbit.Width) / 2;
                            endmargin = (orgBitmap.Height - qrbit.Height) / 2;
                        }
                        g.DrawImage(qrbit, startmargin, endmargin);
                        qrbit.Dispose();
                        // The text step is skipped when the template is empty or whitespace, so no
                        // font or colour is parsed.
                        if (!String.IsNullOrWhiteSpace(qrtext))
                        {
                            using (Font font = new Font(fontfam, fontsize))
                            {
                                using (Brush textBrush = new SolidBrush(ColorTranslator.FromHtml(fontcolor)))
                                {
                                    // Placeholders are matched case-insensitively, so
                                    // <transactionamount> is replaced as well.
                                    // ColorTranslator.FromHtml accepts forms such as "#RRGGBB" or
                                    // named colours.
                                    qrtext = System.Text.RegularExpressions.Regex.Replace(qrtext, "<TransactionAmount>", amount, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                                    qrtext = System.Text.RegularExpressions.Regex.Replace(qrtext, "<OrderID>", orderid, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                                    qrtext = System.Text.RegularExpressions.Regex.Replace(qrtext, "<BankRRN>", bankrrn, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                                    // StartAmount and EndAmount give the text's left and top
                                    // position in pixels.
                                    g.DrawString(qrtext, font, textBrush, startamount, endamount);
                                }
                            }
                        }
                        g.Dispose();
                        bitmap = orgBitmap;
                        // The save happens after drawing, so if it throws, the catch returns null
                        // even though the image was built.
                        bitmap.Save(GlobalStatic.DqrPath);
                    }
                    else
                    {
                        // Status screens share the same background loading as the QR screen but
                        // are not saved to disk.
                        Bitmap orgBitmap = null;
                        byte[] imgdata;
                        using (var fs = new System.IO.FileStream(image, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                        {
                            imgdata = new byte[fs.Length];
                            fs.Read(imgdata, 0, imgdata.Length);
                        }
                        using (System.IO.MemoryStream ms = new System.IO.MemoryStream(imgdata))
                        using (Bitmap decoded = new Bitmap(ms))
                        {
                            // A copy, decoded while the stream is still open.
                            orgBitmap = new Bitmap(decoded);
                        }
                        Graphics g = Graphics.FromImage(orgBitmap);
                        // An empty FGColor cell means the status screen shows no QR code, only the
                        // background and optional text.
                        if (!String.IsNullOrWhiteSpace(fgColor))
                        {
                            BarcodeWriter writer = new BarcodeWriter()
                            {
                                Format = BarcodeFormat.QR_CODE,
                                Options = new QrCodeEncodingOptions
                                {
                                    DisableECI = true,
                                    CharacterSet = "UTF-8",
                                    Width = Width,
                                    Height = Height,
                                    Margin = 0,
                                    ErrorCorrection = ZXing.QrCode.Internal.ErrorCorrectionLevel.H
                                },
                            };

                            // The code's content is the row's FGColor text, not the qr argument,
                            // so the same layout always shows the same code.
                            Bitmap qrbit = writer.Write(fgColor);

                            if (bg == "Center" || bg == "center")
                            {
                                startmargin = (orgBitmap.Width - qrbit.Width) / 2;
                                endmargin = (orgBitmap.Height - qrbit.Height) / 2;
                            }
                            g.DrawImage(qrbit, startmargin, endmargin);
                            qrbit.Dispose();
                        }


                        // The same placeholder substitution and text placement as the QR screen
                        // apply here.
                        if (!String.IsNullOrWhiteSpace(qrtext))
                        {
                            using (Font font = new Font(fontfam, fontsize))
                            {
                                using (Brush textBrush = new SolidBrush(ColorTranslator.FromHtml(fontcolor)))
                                {
                                    qrtext = System.Text.RegularExpressions.Regex.Replace(qrtext, "<TransactionAmount>", amount, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                                    qrtext = System.Text.RegularExpressions.Regex.Replace(qrtext, "<OrderID>", orderid, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                                    qrtext = System.Text.RegularExpressions.Regex.Replace(qrtext, "<BankRRN>", bankrrn, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                                    g.DrawString(qrtext, font, textBrush, startamount, endamount);
                                }
                            }
                        }
                        g.Dispose();
                        bitmap = orgBitmap;

                    }
                    // At this point bitmap is always the drawn background copy, never null.
                    return bitmap;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a missing image file, a bad colour string or a database
                // error, is reported only as a null result.
                return null;
            }
        }
    }
}
