using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
namespace QrDisplayTray
{
    partial class Form1
    {
        void closebtn_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        void displaysetcmb_SelectedIndexChanged(object sender, EventArgs e)
        {
            mp3sizetxt.Visible = false;
            mp3sizelbl.Visible = false;
            texttomp3apichk.Visible = false;
            texttomp3chk.Visible = false;
            savemp3chk.Visible = false;
            textasmp3chk.Visible = false;
            langcmb.Visible = false;
            langlbl.Visible = false;
            ignoresizelbl.Visible = false;

            setcolorbtn.Visible = false;
            colorbtn.Visible = false;
            colorrlbl.Visible = false;
            volumecontrolbtn.Visible = false;
            colorrtxt.Visible = false;
            colorglbl.Visible = false;
            colorgtxt.Visible = false;
            colorblbl.Visible = false;
            portraitchk.Visible = false;
            playaudiochk.Visible = false;
            colorbtxt.Visible = false;
            compressimagelbl.Visible = false;
            compressimagetxt.Visible = false;
            if (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_Generic_320_X_480_Pixels_Display.ToString().Trim().ToLower()
                || displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_Generic_240_X_320_Pixels_Display.ToString().Trim().ToLower()
                || displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_Generic_320_X_480_Pixels_Display_With_Audio.ToString().Trim().ToLower()
                || displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_3_5_Inch_USB_Display.ToString().Trim().ToLower()
                )
            {
                commongrp.Visible = true;
                comgrp.Visible = true;
                apigrp.Visible = false;
                mqttgrp.Visible = false;

                comgrp.Location = new Point(8, 297);
                comgrp.Size = new Size(668, 264);
                comporttestbtn.Location = new Point(92, 163);

                chunkdelayibi.Visible = false;
                portraitchk.Visible = false;
                playaudiochk.Visible = false;
                volumecontrolbtn.Visible = false;
                chunklbl.Visible = false;
                chunktxt.Visible = false;
                chunkdelaytxt.Visible = false;
                mslbl.Visible = false;
            }
            else if (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_7_0_Inch_USB_Display.ToString().Trim().ToLower())
            {

                mp3sizetxt.Visible = true;
                mp3sizelbl.Visible = true;
                texttomp3apichk.Visible = true;
                texttomp3chk.Visible = true;
                savemp3chk.Visible = true;
                textasmp3chk.Visible = true;
                langcmb.Visible = false;
                langlbl.Visible = false;

                playaudiochk.Visible = true;
                volumecontrolbtn.Visible = true;
                commongrp.Visible = true;
                comgrp.Visible = true;
                apigrp.Visible = false;
                mqttgrp.Visible = false;

                comgrp.Location = new Point(8, 297);
                comgrp.Size = new Size(668, 264);
                comporttestbtn.Location = new Point(92, 163);

                chunkdelayibi.Visible = false;
                portraitchk.Visible = false;
                chunklbl.Visible = false;
                chunktxt.Visible = false;
                chunkdelaytxt.Visible = false;
                mslbl.Visible = false;
            }
            else if (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_3_5_Inch_USB_JPEG_Image_Display.ToString().Trim().ToLower())
            {

                mp3sizetxt.Visible = true;
                mp3sizelbl.Visible = true;
                texttomp3apichk.Visible = true;
                texttomp3chk.Visible = true;
                savemp3chk.Visible = true;
                textasmp3chk.Visible = true;
                langcmb.Visible = false;
                langlbl.Visible = false;
                ignoresizelbl.Visible = true;
                compressimagelbl.Visible = true;
                compressimagetxt.Visible = true;
                playaudiochk.Visible = true;
                volumecontrolbtn.Visible = true;
                commongrp.Visible = true;
                comgrp.Visible = true;
                apigrp.Visible = false;
                mqttgrp.Visible = false;

                comgrp.Location = new Point(8, 297);
                comgrp.Size = new Size(668, 264);
                comporttestbtn.Location = new Point(92, 191);

                chunkdelayibi.Visible = true;
                portraitchk.Visible = false;
                chunklbl.Visible = true;
                chunktxt.Visible = true;
                chunkdelaytxt.Visible = true;
                mslbl.Visible = true;
            }
            else if (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_3_5_Inch_WiFi_JPEG_Image_Display.ToString().Trim().ToLower())
            {

                mp3sizetxt.Visible = true;
                mp3sizelbl.Visible = true;
                texttomp3apichk.Visible = true;
                texttomp3chk.Visible = true;
                savemp3chk.Visible = true;
                textasmp3chk.Visible = true;
                langcmb.Visible = true;
                langlbl.Visible = true;
                ignoresizelbl.Visible = true;
                compressimagelbl.Visible = true;
                compressimagetxt.Visible = true;
                playaudiochk.Visible = true;
                volumecontrolbtn.Visible = true;
                commongrp.Visible = true;
                comgrp.Visible = false;
                apigrp.Visible = true;
                mqttgrp.Visible = false;

                apigrp.Location = new Point(8, 297);
                apigrp.Size = new Size(778, 118);
                apitestbtn.Location = new Point(73, 81);

                setcolorbtn.Visible = false;
                colorbtn.Visible = false;
                colorrlbl.Visible = false;
                portraitchk.Visible = false;
                colorrtxt.Visible = false;
                colorglbl.Visible = false;
                colorgtxt.Visible = false;
                colorblbl.Visible = false;
                colorbtxt.Visible = false;
            }
            else if (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_7_0_Inch_USB_JPEG_Image_Display.ToString().Trim().ToLower())
            {

                mp3sizetxt.Visible = true;
                mp3sizelbl.Visible = true;
                texttomp3apichk.Visible = true;
                texttomp3chk.Visible = true;
                savemp3chk.Visible = true;
                textasmp3chk.Visible = true;
                langcmb.Visible = false;
                langlbl.Visible = false;
                ignoresizelbl.Visible = true;
                compressimagelbl.Visible = true;
                compressimagetxt.Visible = true;
                commongrp.Visible = true;
                comgrp.Visible = true;
                apigrp.Visible = false;
                mqttgrp.Visible = false;

                comgrp.Location = new Point(8, 297);
                comgrp.Size = new Size(668, 264);
                comporttestbtn.Location = new Point(92, 191);

                chunkdelayibi.Visible = true;
                portraitchk.Visible = true;
                volumecontrolbtn.Visible = true;
                playaudiochk.Visible = true;
                chunklbl.Visible = true;
                ignoresizelbl.Visible = true;
                chunktxt.Visible = true;
                chunkdelaytxt.Visible = true;
                mslbl.Visible = true;

                setcolorbtn.Visible = true;
                colorbtn.Visible = true;
                colorrlbl.Visible = true;
                colorrtxt.Visible = true;
                colorglbl.Visible = true;
                colorgtxt.Visible = true;
                colorblbl.Visible = true;
                colorbtxt.Visible = true;
                compressimagelbl.Visible = true;
                compressimagetxt.Visible = true;
            }
            else if (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_Android_API.ToString().Trim().ToLower() || displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_3_5_Inch_USB_Display_WIFI.ToString().Trim().ToLower())
            {

                commongrp.Visible = true;
                comgrp.Visible = false;
                apigrp.Visible = true;
                mqttgrp.Visible = false;

                apigrp.Location = new Point(8, 297);
                apigrp.Size = new Size(778, 118);
                apitestbtn.Location = new Point(73, 81);
                setcolorbtn.Visible = false;
                colorbtn.Visible = false;
                colorrlbl.Visible = false;
                ignoresizelbl.Visible = false;
                colorrtxt.Visible = false;
                colorglbl.Visible = false;
                colorgtxt.Visible = false;
                colorblbl.Visible = false;
                colorbtxt.Visible = false;
                compressimagelbl.Visible = false;
                compressimagetxt.Visible = false;
            }
            else if (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_7_0_Inch_WiFi_JPEG_Image_Display.ToString().Trim().ToLower())
            {

                mp3sizetxt.Visible = true;
                mp3sizelbl.Visible = true;
                texttomp3apichk.Visible = true;
                texttomp3chk.Visible = true;
                savemp3chk.Visible = true;
                textasmp3chk.Visible = true;
                langcmb.Visible = true;
                langlbl.Visible = true;
                ignoresizelbl.Visible = true;
                compressimagelbl.Visible = true;
                compressimagetxt.Visible = true;
                commongrp.Visible = true;
                comgrp.Visible = false;
                apigrp.Visible = true;
                portraitchk.Visible = true;
                playaudiochk.Visible = true;
                volumecontrolbtn.Visible = true;
                mqttgrp.Visible = false;

                apigrp.Location = new Point(8, 297);
                apigrp.Size = new Size(778, 118);
                apitestbtn.Location = new Point(73, 81);
                setcolorbtn.Visible = true;
                colorbtn.Visible = true;
                ignoresizelbl.Visible = true;
                colorrlbl.Visible = true;
                colorrtxt.Visible = true;
                colorglbl.Visible = true;
                colorgtxt.Visible = true;
                colorblbl.Visible = true;
                colorbtxt.Visible = true;
                compressimagelbl.Visible = true;
                compressimagetxt.Visible = true;
            }
            else if (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_3_5_Inch_USB_Display_MQTT.ToString().Trim().ToLower() || displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_Android_MQTT.ToString().Trim().ToLower())
            {
                commongrp.Visible = true;
                comgrp.Visible = false;
                apigrp.Visible = false;
                mqttgrp.Visible = true;

                mqttgrp.Location = new Point(8, 297);
                mqttgrp.Size = new Size(469, 179);

            }
            else
            {
                comgrp.Visible = false;
                apigrp.Visible = false;
                mqttgrp.Visible = false;
                commongrp.Visible = false;

            }
        }
        void startbtn_Click(object sender, EventArgs e)
        {
            try
            {
                
                GlobalStatic.myHttpListener.Start(true);
                if (MyHttpListener._listener != null)
                {
                    if (MyHttpListener._listener.IsListening)
                    {
                        startbtn.Enabled = false;
                        stopbtn.Enabled = true;
                    }
                    else
                    {
                        startbtn.Enabled = true;
                        stopbtn.Enabled = false;
                    }
                }
                else
                {

                    startbtn.Enabled = true;
                    stopbtn.Enabled = false;
                }

            }
            catch (Exception ex2)
            {
                MessageBox.Show(ex2.Message);
            }
        }
        void stopbtn_Click(object sender, EventArgs e)
        {
            try
            {

                GlobalStatic.myHttpListener.Stop(true);
                if (MyHttpListener._listener != null)
                {
                    if (MyHttpListener._listener.IsListening)
                    {
                        startbtn.Enabled = false;
                        stopbtn.Enabled = true;
                    }
                    else
                    {
                        startbtn.Enabled = true;
                        stopbtn.Enabled = false;
                    }
                }
                else
                {

                    startbtn.Enabled = true;
                    stopbtn.Enabled = false;
                }

            }
            catch (Exception ex2)
            {
                MessageBox.Show(ex2.Message);
            }
        }

        void apitestbtn_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_Android_API.ToString().Trim().ToLower() 
                    || displaysetcmb.Text.ToString().Trim().ToLower()==GlobalStatic.displayType_3_5_Inch_USB_Display_WIFI.ToString().Trim().ToLower())
                {
                    if (welcometxt.Text.ToString().Trim() != "")
                    {
                        if (apitxt.Text.ToString().Trim() != "")
                        {

                            string _url = apitxt.Text.ToString().Trim();
                            if (_url[_url.Length - 1] != '/')
                            {
                                _url = _url + '/';
                            }
                            if (_url.ToString().ToLower().Contains("https://"))
                            {
                                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls
                                                                   | System.Net.SecurityProtocolType.Tls11
                                                                   | System.Net.SecurityProtocolType.Tls12;
                            }

                            string _uriquerystring = @"/api/v2/PoView/Update?peopleName=sample";
                            _uriquerystring = System.Text.RegularExpressions.Regex.Replace(_uriquerystring, @"(peopleName).*?(?==).", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

                            try
                            {

                                _uriquerystring = System.Text.RegularExpressions.Regex.Replace(_uriquerystring, @"(?<==)([0-9a-zA-Z$-_.+!*'(),%@:.])*", welcometxt.Text.ToString().Trim(), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                            }
                            catch
                            {
                                _uriquerystring = System.Text.RegularExpressions.Regex.Replace(_uriquerystring, @"(?<==)([0-9a-zA-Z$-_.+!*'(),%@:.])*", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                            }
                            var client = new RestSharp.RestClient(_url + _uriquerystring);
                            client.Timeout = 30000;
                            var request = new RestSharp.RestRequest(RestSharp.Method.GET);
                            RestSharp.IRestResponse response = client.Execute(request);
                            string msg = response.Content;
                            try
                            {
                                msg = msg + System.Environment.NewLine;
                            }
                            catch
                            {
                            }
                            try
                            {
                                msg = msg + System.Environment.NewLine + response.ErrorMessage + "\n" + response.ErrorException;
                            }
                            catch
                            {
                            }
                            MessageBox.Show(msg);
                        }
                        else
                        {
                            MessageBox.Show("Please enter the Rest API url.");
                            tabControl1.SelectedTab = tabControl1.TabPages["General Settings"];
                            apitxt.Focus();
                        }
                    }
                    else
                    {
                        MessageBox.Show("Please enter the Welcome Message.");
                        tabControl1.SelectedTab = tabControl1.TabPages["General Settings"];
                        welcometxt.Focus();
                    }
                }
                else if (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_3_5_Inch_WiFi_JPEG_Image_Display .ToString().Trim().ToLower())
                {
                    if (apitxt.Text.ToString().Trim() != "")
                    {
                        DisplayQr displayQr = new DisplayQr();
                        string _randomfile = "";
                        string _folderpath = System.Windows.Forms.Application.StartupPath + @"\JPEG_Images";
                        displayQr.imageExtensions = GlobalStatic.imageExtensions;
                        string[] allfiles = Directory.GetFiles(_folderpath, "*.*", SearchOption.TopDirectoryOnly)
                                        .Where(displayQr.uploadImageFilter)
                                        .ToArray();
                        if (allfiles.Length > 0)
                        {
                            // pick a random picture from folder
                            Random rnd = new Random();
                            _randomfile = allfiles[rnd.Next(allfiles.Length)];
                        }
                        else
                        {
                            _randomfile = System.Windows.Forms.Application.StartupPath + @"\JPEG_Images\default.jpg";
                        }
                        if (string.IsNullOrWhiteSpace(_randomfile))
                        {
                            _randomfile = System.Windows.Forms.Application.StartupPath + @"\JPEG_Images\default.jpg";
                        }
                        System.Drawing.Image img = System.Drawing.Image.FromFile(_randomfile);

                        string _url = apitxt.Text.ToString().Trim();
                        if (_url[_url.Length - 1] != '/')
                        {
                            _url = _url + '/';
                        }
                        if (_url.ToString().ToLower().Contains("https://"))
                        {
                            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls
                                                               | System.Net.SecurityProtocolType.Tls11
                                                               | System.Net.SecurityProtocolType.Tls12;
                        }

                        int compressionlevel = -1;
                        try
                        {
                            compressionlevel = Convert.ToInt32(compressimagetxt.Text.ToString());
                        }
                        catch {
                            compressionlevel = -1;
                        }
                        byte[] data = DisplayQr.CompressedImage(true,(Bitmap) img, compressionlevel);
                        if (data != null)
                        {
                            var client = new RestSharp.RestClient(_url + @"api/ImageUpload/UploadFile");
                            client.Timeout = 10000;
                            var request = new RestSharp.RestRequest(RestSharp.Method.POST);
                            request.AlwaysMultipartFormData = true;
                            request.AddFile("filedata",data , DateTime.Now.Ticks + ".jpg", "multipart/form-data");
                            RestSharp.IRestResponse response = client.Execute(request);
                            string msg = "";
                            try
                            {
                                msg =response.Content;
                            }
                            catch { }
                            try
                            {
                                msg = msg+ "\n" + response.ErrorMessage;
                            }
                            catch { }
                            try
                            {
                                msg = msg + "\n" + response.ErrorException;
                            }
                            catch { }
                            MessageBox.Show(msg);
                        }
                        else
                        {
                            MessageBox.Show("No Jpeg Image found.");
                        }
                    }
                    else
                    {
                        MessageBox.Show("Please enter the Rest API url.");
                        tabControl1.SelectedTab = tabControl1.TabPages["General Settings"];
                        apitxt.Focus();
                    }
                }
                else if (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_7_0_Inch_WiFi_JPEG_Image_Display.ToString().Trim().ToLower())
                {
                    if (apitxt.Text.ToString().Trim() != "")
                    {
                        string _randomfile = "";

                        if (portraitchk.Checked)
                        {
                            DisplayQr displayQr_P = new DisplayQr();
                            string _P_folderpath = System.Windows.Forms.Application.StartupPath + @"\JPEG_Portrait_Images";
                            displayQr_P.imageExtensions = GlobalStatic.imageExtensions;
                            string[] allfiles_p = Directory.GetFiles(_P_folderpath, "*.*", SearchOption.TopDirectoryOnly)
                                            .Where(displayQr_P.uploadImageFilter)
                                            .ToArray();
                            if (allfiles_p.Length > 0)
                            {
                                // pick a random picture from folder
                                Random rnd_p = new Random();
                                _randomfile = allfiles_p[rnd_p.Next(allfiles_p.Length)];
                            }
                            else
                            {
                                _randomfile = System.Windows.Forms.Application.StartupPath + @"\JPEG_Portrait_Images\A1 (480 x 800).jpg";
                            }
                            if (string.IsNullOrWhiteSpace(_randomfile))
                            {
                                _randomfile = System.Windows.Forms.Application.StartupPath + @"\JPEG_Portrait_Images\A1 (480 x 800).jpg";
                            }
                        }
                        else
                        {
                            DisplayQr displayQr_L = new DisplayQr();
                            string _L_folderpath = System.Windows.Forms.Application.StartupPath + @"\JPEG_Landscape_Images";
                            displayQr_L.imageExtensions = GlobalStatic.imageExtensions;
                            string[] allfiles_l = Directory.GetFiles(_L_folderpath, "*.*", SearchOption.TopDirectoryOnly)
                                            .Where(displayQr_L.uploadImageFilter)
                                            .ToArray();
                            if (allfiles_l.Length > 0)
                            {
                                // pick a random picture from folder
                                Random rnd_l = new Random();
                                _randomfile = allfiles_l[rnd_l.Next(allfiles_l.Length)];
                            }
                            else
                            {
                                _randomfile = System.Windows.Forms.Application.StartupPath + @"\JPEG_Landscape_Images\B-DCB 9-Horizontal.jpg";
                            }
                            if (string.IsNullOrWhiteSpace(_randomfile))
                            {
                                _randomfile = System.Windows.Forms.Application.StartupPath + @"\JPEG_Landscape_Images\B-DCB 9-Horizontal.jpg";
                            }
                        }
                        System.Drawing.Image img = System.Drawing.Image.FromFile(_randomfile);
                        if (portraitchk.Checked)
                        {
                            Bitmap bmp = new Bitmap(img, new Size(480, 800));
                        }
                        else
                        {
                            Bitmap bmp = new Bitmap(img, new Size(800, 480));
                        }

                        string _url = apitxt.Text.ToString().Trim();
                        if (_url[_url.Length - 1] != '/')
                        {
                            _url = _url + '/';
                        }
                        if (_url.ToString().ToLower().Contains("https://"))
                        {
                            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls
                                                               | System.Net.SecurityProtocolType.Tls11
                                                               | System.Net.SecurityProtocolType.Tls12;
                        }
                        // Clear Previous images first 
                        try
                        {
                            if (portraitchk.Checked)
                            {
                                var client_images = new RestSharp.RestClient(_url + @"api/ImageUpload/DeleteFile?fname=A1 (480 x 800).jpg");
                                client_images.Timeout = 10000;
                                var request_image = new RestSharp.RestRequest(RestSharp.Method.GET);
                                client_images.Execute(request_image);
                            }
                            else
                            {
                                var client_images = new RestSharp.RestClient(_url + @"api/ImageUpload/DeleteFile?fname=B-DCB 9-Horizontal.jpg");
                                client_images.Timeout = 10000;
                                var request_image = new RestSharp.RestRequest(RestSharp.Method.GET);
                                client_images.Execute(request_image);
                            }

                        }
                        catch { }
                        int compressionlevel = -1;
                        try
                        {
                            compressionlevel = Convert.ToInt32(compressimagetxt.Text.ToString());
                        }
                        catch
                        {
                            compressionlevel = -1;
                        }
                        byte[] data = DisplayQr.CompressedImage(true, (Bitmap)img, compressionlevel);
                        if (data != null)
                        {
                            var client = new RestSharp.RestClient(_url + @"api/ImageUpload/UploadFile");
                            client.Timeout = 10000;
                            var request = new RestSharp.RestRequest(RestSharp.Method.POST);
                            request.AlwaysMultipartFormData = true;
                            request.AddFile("filedata", data, DateTime.Now.Ticks + ".jpg", "multipart/form-data");
                            RestSharp.IRestResponse response = client.Execute(request);
                            string msg = "";
                            try
                            {
                                msg = response.Content;
                            }
                            catch { }
                            try
                            {
                                msg = msg + "\n" + response.ErrorMessage;
                            }
                            catch { }
                            try
                            {
                                msg = msg + "\n" + response.ErrorException;
                            }
                            catch { }

                            try
                            {
                                if (playaudiochk.Checked)
                                {
                                    var client_audio = new RestSharp.RestClient(_url + @"api/PlayMP3");
                                    client_audio.Timeout = 10000;
                                    var request_audio = new RestSharp.RestRequest(RestSharp.Method.GET);
                                    client_audio.Execute(request_audio);
                                }
                            }
                            catch { }

                            MessageBox.Show(msg);
                        }
                        else
                        {
                            MessageBox.Show("No Jpeg Image found.");
                        }
                    }
                    else
                    {
                        MessageBox.Show("Please enter the Rest API url.");
                        tabControl1.SelectedTab = tabControl1.TabPages["General Settings"];
                        apitxt.Focus();
                    }
                }
            }
            catch (Exception ex2)
            {
                MessageBox.Show(ex2.Message);
            }
        }
    }
}
