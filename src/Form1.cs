/*
 * Fills the settings window when it loads: voice pickers come from the installed speech voices,
 * and the language, display-type and serial-port lists are built. Every stored setting is then
 * copied from the Settings table into its control. Each step sits in its own try block, so a
 * failing step is skipped and the rest still run. Start and stop buttons follow the state of the
 * HTTP listener, and the register link text follows the registration flag. Finally the serial,
 * status and log timers start, the wait form closes, and the window is restored and brought to the
 * front.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Speech.Synthesis;
using System.Threading;
using System.Windows.Forms;

namespace QrDisplayTray
{
	public partial class Form1 : Form
	{
		/// <summary>
		/// Load handler for the form. The order of steps matters: the combo items are added first,
		/// then the serial-port default is picked, then the saved settings overwrite those
		/// defaults. The timers start only after every control holds its stored value.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Form1_Load(object sender, EventArgs e)
		{
			// These two loaders run before any control is filled. If either throws, the exception
			// is not caught here, so the rest of the load is skipped.
			DQRLoad();
			AdLoad();
			try
			{
				// Both voice combos are cleared and refilled on each load, so opening the form
				// again does not stack duplicate entries.
				voicegendercombo.Items.Clear();
				voiceagecombo.Items.Clear();
				// Each installed voice adds one gender and one age entry. The combos therefore
				// hold one entry per voice, and the same value repeats: two female voices give two
				// Female items.
				SpeechSynthesizer speechsynthesizer = new SpeechSynthesizer();
				foreach (VoiceInfo current in
					from a in speechsynthesizer.GetInstalledVoices()
					select a.VoiceInfo)
				{
					voicegendercombo.Items.Add(current.Gender);
					voiceagecombo.Items.Add(current.Age);
				}
				// Dispose is reached only if the enumeration finished without throwing; a failure
				// jumps to the empty catch.
				speechsynthesizer.Dispose();
			}
			catch
			{
			}
			try
			{
				// Setting index 0 on an empty combo throws ArgumentOutOfRangeException. That
				// happens when no voices are installed, and the catch swallows it, leaving nothing
				// selected.
				voicegendercombo.SelectedIndex = 0;
			}
			catch
			{
			}
			try
			{
				voiceagecombo.SelectedIndex = 0;
			}
			catch
			{
			}
			// All four option groups start hidden; selecting the saved display type below shows its
			// group through displaysetcmb_SelectedIndexChanged.
			comgrp.Visible = false;
			apigrp.Visible = false;
			mqttgrp.Visible = false;
			commongrp.Visible = false;
			try
			{
				// The wait form is owned by this form while the settings load, and it is closed
				// near the end of this method.
				waitForm.Show(this);
			}
			catch
			{
			}
			// Shows the assembly product version with a leading "v".
			versionlbl.Text = "v" + Application.ProductVersion;
			langcmb.Items.Clear();
			// "en" is always item 0, so the language fallback below, which is index 0, means
			// English.
			langcmb.Items.Add("en");
			displaysetcmb.Items.Clear();
			// Thirteen display types are listed in a fixed order. The saved display setting is
			// later matched against these item texts, so renaming one of these constants orphans
			// settings that were stored under the old text.
			displaysetcmb.Items.Add(GlobalStatic.displayType_Generic_320_X_480_Pixels_Display);
			displaysetcmb.Items.Add(GlobalStatic.displayType_Generic_320_X_480_Pixels_Display_With_Audio);
			displaysetcmb.Items.Add(GlobalStatic.displayType_Generic_240_X_320_Pixels_Display);
			displaysetcmb.Items.Add(GlobalStatic.displayType_Android_API);
			displaysetcmb.Items.Add(GlobalStatic.displayType_Android_MQTT);
			displaysetcmb.Items.Add(GlobalStatic.displayType_3_5_Inch_USB_Display);
			displaysetcmb.Items.Add(GlobalStatic.displayType_3_5_Inch_USB_Display_WIFI);
			displaysetcmb.Items.Add(GlobalStatic.displayType_3_5_Inch_USB_Display_MQTT);
			displaysetcmb.Items.Add(GlobalStatic.displayType_3_5_Inch_WiFi_JPEG_Image_Display);
			displaysetcmb.Items.Add(GlobalStatic.displayType_3_5_Inch_USB_JPEG_Image_Display);
			displaysetcmb.Items.Add(GlobalStatic.displayType_7_0_Inch_USB_Display);
			displaysetcmb.Items.Add(GlobalStatic.displayType_7_0_Inch_USB_JPEG_Image_Display);
			displaysetcmb.Items.Add(GlobalStatic.displayType_7_0_Inch_WiFi_JPEG_Image_Display);
			try
			{
				List<string> list = new List<string>();
				// Each line of the optional language file becomes one entry in the language list.
				// If the file is absent, only "en" is offered.
				if (File.Exists(Application.StartupPath + "//Languages.txt"))
				{
					list = File.ReadAllLines(Application.StartupPath + "//Languages.txt").ToList();
					if (list != null && list.Count > 0)
					{
						for (int i = 0; i < list.Count; i++)
						{
							try
							{
								// Blank lines are skipped, and "en" is skipped because it is
								// already item 0. Values are trimmed and lowercased, so " FR " is
								// added as "fr". A line that repeats is added again.
								if (!string.IsNullOrWhiteSpace(list[i]) && list[i].ToString().ToLower().Trim() != "en")
								{
									langcmb.Items.Add(list[i].ToString().ToLower().Trim());
								}
							}
							catch
							{
							}
						}
					}
				}
			}
			catch
			{
			}
			try
			{
				// The port names are copied in the order GetPortNames returns them, and the combo
				// is refilled from that array. With no ports the combo stays empty.
				string[] ports = new string[SerialPort.GetPortNames().Length];
				int index = 0;
				string[] portNames = SerialPort.GetPortNames();
				for (int j = 0; j < portNames.Length; j++)
				{
					ports[index] = portNames[j];
					index++;
				}
				comportcmb.Items.Clear();
				for (int k = 0; k < ports.Length; k++)
				{
					comportcmb.Items.Add(ports[k]);
				}
			}
			catch
			{
			}
			try
			{
				// The auto-start checkbox mirrors whether the scheduled task is currently enabled,
				// not a stored setting.
				if (Program.CheckEnableScheduledTask())
				{
					autostartappchk.CheckState = CheckState.Checked;
				}
				else
				{
					autostartappchk.CheckState = CheckState.Unchecked;
				}
			}
			catch
			{
			}
			try
			{
				if (comportcmb.Items.Count > 0)
				{
					// The first port is the default. It stays selected only when no serialportname
					// row exists; a saved name replaces it below.
					comportcmb.SelectedIndex = 0;
				}
			}
			catch
			{
			}
			try
			{
				DataTable dataTable = new DataTable();
				// Each row of the Settings table is a name/value pair read from the varname and
				// varvalue columns. Rows are applied in table order, so if a name appears twice
				// the later row wins.
				dataTable = Database.Select("Select * from Settings");
				for (int l = 0; l < dataTable.Rows.Count; l++)
				{
					// Each row has its own try, so a row with a bad value or a missing column is
					// skipped and the rows after it are still applied.
					try
					{
						// Names are compared after trimming and lowercasing both sides, so a
						// stored " SerialPortName " still matches.
						if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "serialportname".ToString().Trim().ToLower())
						{
							try
							{
								// The selection is cleared before the search. If the stored port
								// is no longer present, for example a removed USB adapter, no port
								// is selected, even though the first port was chosen just above.
								comportcmb.SelectedIndex = -1;
								for (int m = 0; m < comportcmb.Items.Count; m++)
								{
									if (comportcmb.GetItemText(comportcmb.Items[m]).ToString().Trim().ToLower() == dataTable.Rows[l]["varvalue"].ToString().Trim().ToLower())
									{
										comportcmb.SelectedIndex = m;
										break;
									}
								}
							}
							catch
							{
							}
						}
						// The language check stands apart from the serial-port check. Every other
						// name is tested in the else-if chain that follows, so at most one branch
						// of that chain runs per row.
						if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "language".ToString().Trim().ToLower())
						{
							try
							{
								// An unknown stored language falls back to index 0, which is "en".
								langcmb.SelectedIndex = 0;
								for (int n = 0; n < langcmb.Items.Count; n++)
								{
									if (langcmb.GetItemText(langcmb.Items[n]).ToString().Trim().ToLower() == dataTable.Rows[l]["varvalue"].ToString().Trim().ToLower())
									{
										langcmb.SelectedIndex = n;
										break;
									}
								}
							}
							catch
							{
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "baudrate".ToString().Trim().ToLower())
						{
							// The baud rate is copied as text with no parsing; it is not checked
							// here.
							baudratetxt.Text = dataTable.Rows[l]["varvalue"].ToString().Trim();
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "welcomemessage".ToString().Trim().ToLower())
						{
							welcometxt.Text = dataTable.Rows[l]["varvalue"].ToString().Trim();
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "companyname".ToString().Trim().ToLower())
						{
							companytxt.Text = dataTable.Rows[l]["varvalue"].ToString().Trim();
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "shopname".ToString().Trim().ToLower())
						{
							shoptxt.Text = dataTable.Rows[l]["varvalue"].ToString().Trim();
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "mqttserver".ToString().Trim().ToLower())
						{
							hosttxt.Text = dataTable.Rows[l]["varvalue"].ToString().Trim();
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "mqttport".ToString().Trim().ToLower())
						{
							mqttporttxt.Text = dataTable.Rows[l]["varvalue"].ToString().Trim();
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "mqttusername".ToString().Trim().ToLower())
						{
							usernametxt.Text = dataTable.Rows[l]["varvalue"].ToString().Trim();
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "mqttpassword".ToString().Trim().ToLower())
						{
							passwordtxt.Text = dataTable.Rows[l]["varvalue"].ToString().Trim();
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "mqtttopic".ToString().Trim().ToLower())
						{
							topictxt.Text = dataTable.Rows[l]["varvalue"].ToString().Trim();
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "databaseapiurl".ToString().Trim().ToLower())
						{
							// The API URL, MQTT fields and remote port are copied as trimmed text
							// with no validation.
							apitxt.Text = dataTable.Rows[l]["varvalue"].ToString().Trim();
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "displaysettingsname".ToString().Trim().ToLower())
						{
							try
							{
								// An unmatched display name leaves the index at -1, so none of the
								// option groups hidden above becomes visible.
								displaysetcmb.SelectedIndex = -1;
								for (int i = 0; i < displaysetcmb.Items.Count; i++)
								{
									if (displaysetcmb.GetItemText(displaysetcmb.Items[i]).ToString().Trim().ToLower() == dataTable.Rows[l]["varvalue"].ToString().Trim().ToLower())
									{
										displaysetcmb.SelectedIndex = i;
										break;
									}
								}
							}
							catch
							{
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "audiodrivername".ToString().Trim().ToLower())
						{
							try
							{
								// The audio driver combo is not filled in this method, so it
								// matches against whatever items it already holds. If it is empty,
								// setting index 0 throws and the catch skips the search.
								audiodrivercombo.SelectedIndex = 0;
								for (int i = 0; i < audiodrivercombo.Items.Count; i++)
								{
									if (audiodrivercombo.GetItemText(audiodrivercombo.Items[i]).ToString().Trim().ToLower() == dataTable.Rows[l]["varvalue"].ToString().Trim().ToLower())
									{
										audiodrivercombo.SelectedIndex = i;
										break;
									}
								}
							}
							catch
							{
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "remoteport".ToString().Trim().ToLower())
						{
							porttxt.Text = dataTable.Rows[l]["varvalue"].ToString().Trim();
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "AppShortcutCreated".ToString().Trim().ToLower())
						{
							try
							{
								// Convert.ToBoolean accepts only "true" or "false", in any case. A
								// value such as "1" or "yes" throws, and the catch then falls back
								// to checked.
								autostartchk.Checked = Convert.ToBoolean(dataTable.Rows[l]["varvalue"].ToString().Trim());
							}
							catch
							{
								autostartchk.Checked = true;
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "onsuccessadvertisement".ToString().Trim().ToLower())
						{
							try
							{
								// The advertisement, RTS, DTR, TMS auto-start, portrait and
								// play-audio flags all fall back to checked when their stored
								// value cannot be parsed.
								onsuccessadvertisementchk.Checked = Convert.ToBoolean(dataTable.Rows[l]["varvalue"].ToString().Trim());
							}
							catch
							{
								onsuccessadvertisementchk.Checked = true;
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "oncanceladvertisement".ToString().Trim().ToLower())
						{
							try
							{
								oncanceladvertisementchk.Checked = Convert.ToBoolean(dataTable.Rows[l]["varvalue"].ToString().Trim());
							}
							catch
							{
								oncanceladvertisementchk.Checked = true;
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "amazoncallbacklog".ToString().Trim().ToLower())
						{
							try
							{
								amazoncallbacklogchk.Checked = Convert.ToBoolean(dataTable.Rows[l]["varvalue"].ToString().Trim());
							}
							catch
							{
								amazoncallbacklogchk.Checked = true;
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "onqradvertisement".ToString().Trim().ToLower())
						{
							try
							{
								onqradvertisementchk.Checked = Convert.ToBoolean(dataTable.Rows[l]["varvalue"].ToString().Trim());
							}
							catch
							{
								onqradvertisementchk.Checked = true;
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "onfailadvertisement".ToString().Trim().ToLower())
						{
							try
							{
								onfailadvertisementchk.Checked = Convert.ToBoolean(dataTable.Rows[l]["varvalue"].ToString().Trim());
							}
							catch
							{
								onfailadvertisementchk.Checked = true;
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "onpendingadvertisement".ToString().Trim().ToLower())
						{
							try
							{
								onpendingadvertisementchk.Checked = Convert.ToBoolean(dataTable.Rows[l]["varvalue"].ToString().Trim());
							}
							catch
							{
								onpendingadvertisementchk.Checked = true;
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "onwelcomeadvertisement".ToString().Trim().ToLower())
						{
							try
							{
								onwelcomeadvertisementchk.Checked = Convert.ToBoolean(dataTable.Rows[l]["varvalue"].ToString().Trim());
							}
							catch
							{
								onwelcomeadvertisementchk.Checked = true;
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "rtsenabled".ToString().Trim().ToLower())
						{
							try
							{
								rtschk.Checked = Convert.ToBoolean(dataTable.Rows[l]["varvalue"].ToString().Trim());
							}
							catch
							{
								rtschk.Checked = true;
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "tmsautostart".ToString().Trim().ToLower())
						{
							try
							{
								tmsautostartchk.Checked = Convert.ToBoolean(dataTable.Rows[l]["varvalue"].ToString().Trim());
							}
							catch
							{
								tmsautostartchk.Checked = true;
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "dtrenabled".ToString().Trim().ToLower())
						{
							try
							{
								dtrchk.Checked = Convert.ToBoolean(dataTable.Rows[l]["varvalue"].ToString().Trim());
							}
							catch
							{
								dtrchk.Checked = true;
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "portrait".ToString().Trim().ToLower())
						{
							try
							{
								portraitchk.Checked = Convert.ToBoolean(dataTable.Rows[l]["varvalue"].ToString().Trim());
							}
							catch
							{
								portraitchk.Checked = true;
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "playaudio".ToString().Trim().ToLower())
						{
							try
							{
								playaudiochk.Checked = Convert.ToBoolean(dataTable.Rows[l]["varvalue"].ToString().Trim());
							}
							catch
							{
								playaudiochk.Checked = true;
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "afterqradtime".ToString().Trim().ToLower())
						{
							try
							{
								// Numeric values are round-tripped through Convert.ToInt32, which
								// normalises them: a stored "015" shows as "15". Text that is not
								// a number shows the default of 15 instead.
								afterqradtimetxt.Text = Convert.ToInt32(dataTable.Rows[l]["varvalue"].ToString().Trim()).ToString();
							}
							catch
							{
								afterqradtimetxt.Text = "15";
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "afterpendingadtime".ToString().Trim().ToLower())
						{
							try
							{
								afterpendingadtimetxt.Text = Convert.ToInt32(dataTable.Rows[l]["varvalue"].ToString().Trim()).ToString();
							}
							catch
							{
								afterpendingadtimetxt.Text = "15";
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "aftercanceladtime".ToString().Trim().ToLower())
						{
							try
							{
								aftercanceladtimetxt.Text = Convert.ToInt32(dataTable.Rows[l]["varvalue"].ToString().Trim()).ToString();
							}
							catch
							{
								aftercanceladtimetxt.Text = "15";
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "afterfailadtime".ToString().Trim().ToLower())
						{
							try
							{
								afterfailadtimetxt.Text = Convert.ToInt32(dataTable.Rows[l]["varvalue"].ToString().Trim()).ToString();
							}
							catch
							{
								afterfailadtimetxt.Text = "15";
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "afterwelcomeadtime".ToString().Trim().ToLower())
						{
							try
							{
								afterwelcomeadtimetxt.Text = Convert.ToInt32(dataTable.Rows[l]["varvalue"].ToString().Trim()).ToString();
							}
							catch
							{
								afterwelcomeadtimetxt.Text = "15";
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "aftersuccessadtime".ToString().Trim().ToLower())
						{
							try
							{
								aftersuccessadtimetxt.Text = Convert.ToInt32(dataTable.Rows[l]["varvalue"].ToString().Trim()).ToString();
							}
							catch
							{
								aftersuccessadtimetxt.Text = "15";
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "betweenimagetime".ToString().Trim().ToLower())
						{
							try
							{
								betweenimagetimetxt.Text = Convert.ToInt32(dataTable.Rows[l]["varvalue"].ToString().Trim()).ToString();
							}
							catch
							{
								betweenimagetimetxt.Text = "15";
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "chunk".ToString().Trim().ToLower())
						{
							try
							{
								// The chunk size falls back to 128 and the chunk delay to 10 when
								// the stored value is not an integer.
								chunktxt.Text = Convert.ToInt32(dataTable.Rows[l]["varvalue"].ToString().Trim()).ToString();
							}
							catch
							{
								chunktxt.Text = "128";
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "chunkdelay".ToString().Trim().ToLower())
						{
							try
							{
								chunkdelaytxt.Text = Convert.ToInt32(dataTable.Rows[l]["varvalue"].ToString().Trim()).ToString();
							}
							catch
							{
								chunkdelaytxt.Text = "10";
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "colorr".ToString().Trim().ToLower())
						{
							try
							{
								// Each color channel falls back to 253. The range is not checked
								// here; the button color below fails if a channel is outside 0 to
								// 255.
								colorrtxt.Text = Convert.ToInt32(dataTable.Rows[l]["varvalue"].ToString().Trim()).ToString();
							}
							catch
							{
								colorrtxt.Text = "253";
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "colorg".ToString().Trim().ToLower())
						{
							try
							{
								colorgtxt.Text = Convert.ToInt32(dataTable.Rows[l]["varvalue"].ToString().Trim()).ToString();
							}
							catch
							{
								colorgtxt.Text = "253";
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "colorb".ToString().Trim().ToLower())
						{
							try
							{
								colorbtxt.Text = Convert.ToInt32(dataTable.Rows[l]["varvalue"].ToString().Trim()).ToString();
							}
							catch
							{
								colorbtxt.Text = "253";
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "compressimageinkb".ToString().Trim().ToLower())
						{
							try
							{
								compressimagetxt.Text = Convert.ToInt32(dataTable.Rows[l]["varvalue"].ToString().Trim()).ToString();
							}
							catch
							{
								compressimagetxt.Text = "15";
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "serialtype".ToString().Trim().ToLower())
						{
							try
							{
								// The serial type falls back to 0, unlike the other numeric fields
								// here, which mostly fall back to 15.
								serialtypetxt.Text = Convert.ToInt32(dataTable.Rows[l]["varvalue"].ToString().Trim()).ToString();
							}
							catch
							{
								serialtypetxt.Text = "0";
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "writebuffersize".ToString().Trim().ToLower())
						{
							try
							{
								// The buffer sizes and the read and write timeouts each fall back
								// to 15 when the stored value is not an integer.
								writebuffersizetxt.Text = Convert.ToInt32(dataTable.Rows[l]["varvalue"].ToString().Trim()).ToString();
							}
							catch
							{
								writebuffersizetxt.Text = "15";
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "readbuffersize".ToString().Trim().ToLower())
						{
							try
							{
								readbuffersizetxt.Text = Convert.ToInt32(dataTable.Rows[l]["varvalue"].ToString().Trim()).ToString();
							}
							catch
							{
								readbuffersizetxt.Text = "15";
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "readtimeout".ToString().Trim().ToLower())
						{
							try
							{
								readtimetxt.Text = Convert.ToInt32(dataTable.Rows[l]["varvalue"].ToString().Trim()).ToString();
							}
							catch
							{
								readtimetxt.Text = "15";
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "writetimeout".ToString().Trim().ToLower())
						{
							try
							{
								writetimetxt.Text = Convert.ToInt32(dataTable.Rows[l]["varvalue"].ToString().Trim()).ToString();
							}
							catch
							{
								writetimetxt.Text = "15";
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "tmsserver".ToString().Trim().ToLower())
						{
							try
							{
								// The TMS server, merchant, API key and POS name are copied as
								// trimmed text; a failing read leaves an empty box.
								tmsservertxt.Text = dataTable.Rows[l]["varvalue"].ToString().Trim();
							}
							catch
							{
								tmsservertxt.Text = "";
							}
							// An empty or blank stored server is replaced by a built-in default
							// address, so the box is never left blank after this row is applied.
							if (string.IsNullOrWhiteSpace(tmsservertxt.Text.ToString()))
							{
								tmsservertxt.Text = "https://tms.example/clientms/qrservicev12.asmx";
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "tmsmerchantname".ToString().Trim().ToLower())
						{
							try
							{
								tmsmerchantnametxt.Text = dataTable.Rows[l]["varvalue"].ToString().Trim();
							}
							catch
							{
								tmsmerchantnametxt.Text = "";
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "tmsapikey".ToString().Trim().ToLower())
						{
							try
							{
								tmsapikeytxt.Text = dataTable.Rows[l]["varvalue"].ToString().Trim();
							}
							catch
							{
								tmsapikeytxt.Text = "";
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "tmsposname".ToString().Trim().ToLower())
						{
							try
							{
								tmsposnametxt.Text = dataTable.Rows[l]["varvalue"].ToString().Trim();
							}
							catch
							{
								tmsposnametxt.Text = "";
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "voiceqr".ToString().Trim().ToLower())
						{
							try
							{
								// Unlike the advertisement flags, the voice, DQR and MP3 flags
								// fall back to unchecked when their value cannot be parsed.
								voiceqrchk.Checked = Convert.ToBoolean(dataTable.Rows[l]["varvalue"].ToString().Trim());
							}
							catch
							{
								voiceqrchk.Checked = false;
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "voicesuccess".ToString().Trim().ToLower())
						{
							try
							{
								voicesuccesschk.Checked = Convert.ToBoolean(dataTable.Rows[l]["varvalue"].ToString().Trim());
							}
							catch
							{
								voicesuccesschk.Checked = false;
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "voicefail".ToString().Trim().ToLower())
						{
							try
							{
								voicefailchk.Checked = Convert.ToBoolean(dataTable.Rows[l]["varvalue"].ToString().Trim());
							}
							catch
							{
								voicefailchk.Checked = false;
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "voicepending".ToString().Trim().ToLower())
						{
							try
							{
								voicependingchk.Checked = Convert.ToBoolean(dataTable.Rows[l]["varvalue"].ToString().Trim());
							}
							catch
							{
								voicependingchk.Checked = false;
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "voicewelcome".ToString().Trim().ToLower())
						{
							try
							{
								voicewelcomechk.Checked = Convert.ToBoolean(dataTable.Rows[l]["varvalue"].ToString().Trim());
							}
							catch
							{
								voicewelcomechk.Checked = false;
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "voicecancel".ToString().Trim().ToLower())
						{
							try
							{
								voicecancelchk.Checked = Convert.ToBoolean(dataTable.Rows[l]["varvalue"].ToString().Trim());
							}
							catch
							{
								voicecancelchk.Checked = false;
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "voiceqrgrammer".ToString().Trim().ToLower())
						{
							try
							{
								// The grammar texts for each voice event are shown exactly as
								// stored, after trimming.
								voiceqrgrammertxt.Text = dataTable.Rows[l]["varvalue"].ToString().Trim();
							}
							catch
							{
								voiceqrgrammertxt.Text = "";
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "voicesuccessgrammer".ToString().Trim().ToLower())
						{
							try
							{
								voicesuccessgrammertxt.Text = dataTable.Rows[l]["varvalue"].ToString().Trim();
							}
							catch
							{
								voicesuccessgrammertxt.Text = "";
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "voicefailgrammer".ToString().Trim().ToLower())
						{
							try
							{
								voicefailgrammertxt.Text = dataTable.Rows[l]["varvalue"].ToString().Trim();
							}
							catch
							{
								voicefailgrammertxt.Text = "";
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "voicependinggrammer".ToString().Trim().ToLower())
						{
							try
							{
								voicependinggrammertxt.Text = dataTable.Rows[l]["varvalue"].ToString().Trim();
							}
							catch
							{
								voicependinggrammertxt.Text = "";
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "voicewelcomegrammer".ToString().Trim().ToLower())
						{
							try
							{
								voicewelcomegrammertxt.Text = dataTable.Rows[l]["varvalue"].ToString().Trim();
							}
							catch
							{
								voicewelcomegrammertxt.Text = "";
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "voicecancelgrammer".ToString().Trim().ToLower())
						{
							try
							{
								voicecancelgrammertxt.Text = dataTable.Rows[l]["varvalue"].ToString().Trim();
							}
							catch
							{
								voicecancelgrammertxt.Text = "";
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "voicerate".ToString().Trim().ToLower())
						{
							try
							{
								// The voice rate falls back to 15 and the volume to 100 when the
								// stored value is not an integer.
								voiceratetxt.Text = Convert.ToInt32(dataTable.Rows[l]["varvalue"].ToString().Trim()).ToString();
							}
							catch
							{
								voiceratetxt.Text = "15";
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "voicevolume".ToString().Trim().ToLower())
						{
							try
							{
								voicevolumetxt.Text = Convert.ToInt32(dataTable.Rows[l]["varvalue"].ToString().Trim()).ToString();
							}
							catch
							{
								voicevolumetxt.Text = "100";
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "voicegender".ToString().Trim().ToLower())
						{
							try
							{
								try
								{
									// Gender and age first select index 0, so an unmatched stored
									// value leaves the first installed voice's value selected. The
									// inner try covers an empty list, where index 0 throws.
									voicegendercombo.SelectedIndex = 0;
								}
								catch
								{
								}
								for (int i = 0; i < voicegendercombo.Items.Count; i++)
								{
									if (voicegendercombo.GetItemText(voicegendercombo.Items[i]).ToString().Trim().ToLower() == dataTable.Rows[l]["varvalue"].ToString().Trim().ToLower())
									{
										voicegendercombo.SelectedIndex = i;
										break;
									}
								}
							}
							catch
							{
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "voiceage".ToString().Trim().ToLower())
						{
							try
							{
								try
								{
									voiceagecombo.SelectedIndex = 0;
								}
								catch
								{
								}
								for (int i = 0; i < voiceagecombo.Items.Count; i++)
								{
									if (voiceagecombo.GetItemText(voiceagecombo.Items[i]).ToString().Trim().ToLower() == dataTable.Rows[l]["varvalue"].ToString().Trim().ToLower())
									{
										voiceagecombo.SelectedIndex = i;
										break;
									}
								}
							}
							catch
							{
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "dqrcancel".ToString().Trim().ToLower())
						{
							// The six DQR event flags are read the same way as the voice flags,
							// each falling back to unchecked.
							try
							{
								dqrcancelchk.Checked = Convert.ToBoolean(dataTable.Rows[l]["varvalue"].ToString().Trim());
							}
							catch
							{
								dqrcancelchk.Checked = false;
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "dqrqr".ToString().Trim().ToLower())
						{
							try
							{
								dqrqrchk.Checked = Convert.ToBoolean(dataTable.Rows[l]["varvalue"].ToString().Trim());
							}
							catch
							{
								dqrqrchk.Checked = false;
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "dqrsuccess".ToString().Trim().ToLower())
						{
							try
							{
								dqrsuccesschk.Checked = Convert.ToBoolean(dataTable.Rows[l]["varvalue"].ToString().Trim());
							}
							catch
							{
								dqrsuccesschk.Checked = false;
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "dqrfail".ToString().Trim().ToLower())
						{
							try
							{
								dqrfailchk.Checked = Convert.ToBoolean(dataTable.Rows[l]["varvalue"].ToString().Trim());
							}
							catch
							{
								dqrfailchk.Checked = false;
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "dqrpending".ToString().Trim().ToLower())
						{
							try
							{
								dqrpendingchk.Checked = Convert.ToBoolean(dataTable.Rows[l]["varvalue"].ToString().Trim());
							}
							catch
							{
								dqrpendingchk.Checked = false;
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "dqrwelcome".ToString().Trim().ToLower())
						{
							try
							{
								dqrwelcomechk.Checked = Convert.ToBoolean(dataTable.Rows[l]["varvalue"].ToString().Trim());
							}
							catch
							{
								dqrwelcomechk.Checked = false;
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "mp3sizeinmb".ToString().Trim().ToLower())
						{
							try
							{
								// The MP3 size limit falls back to 20 when the stored value is not
								// an integer.
								mp3sizetxt.Text = Convert.ToInt32(dataTable.Rows[l]["varvalue"].ToString().Trim()).ToString();
							}
							catch
							{
								mp3sizetxt.Text = "20";
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "texttomp3".ToString().Trim().ToLower())
						{
							try
							{
								texttomp3chk.Checked = Convert.ToBoolean(dataTable.Rows[l]["varvalue"].ToString().Trim());
							}
							catch
							{
								texttomp3chk.Checked = false;
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "texttomp3api".ToString().Trim().ToLower())
						{
							try
							{
								texttomp3apichk.Checked = Convert.ToBoolean(dataTable.Rows[l]["varvalue"].ToString().Trim());
							}
							catch
							{
								texttomp3apichk.Checked = false;
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "savemp3".ToString().Trim().ToLower())
						{
							try
							{
								savemp3chk.Checked = Convert.ToBoolean(dataTable.Rows[l]["varvalue"].ToString().Trim());
							}
							catch
							{
								savemp3chk.Checked = false;
							}
						}
						else if (dataTable.Rows[l]["varname"].ToString().Trim().ToLower() == "textasmp3".ToString().Trim().ToLower())
						{
							try
							{
								textasmp3chk.Checked = Convert.ToBoolean(dataTable.Rows[l]["varvalue"].ToString().Trim());
							}
							catch
							{
								textasmp3chk.Checked = false;
							}
						}
					}
					catch
					{
					}
				}
			}
			catch (Exception ex)
			{
				// Only a failure of the whole read reaches this handler, such as an exception from
				// Database.Select or a null table. Errors inside a single row are swallowed by the
				// per-row catch.
				MessageBox.Show(ex.Message);
			}
			try
			{
				// The color button previews the loaded RGB values. Color.FromArgb throws if a
				// channel is outside 0 to 255, and text that is not a number also throws; either
				// way the button keeps its old color.
				colorbtn.BackColor = Color.FromArgb(Convert.ToInt32(colorrtxt.Text.ToString()), Convert.ToInt32(colorgtxt.Text.ToString()), Convert.ToInt32(colorbtxt.Text.ToString()));
			}
			catch
			{
			}
			try
			{
				// A listener that is null or not listening counts as stopped. Then only Start is
				// enabled; while it is listening only Stop is enabled.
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
			catch
			{
			}
			try
			{
				// The link reads "Dashboard" for a registered user and "Register" otherwise. If
				// the check throws, the link keeps its designer text.
				if (GlobalStatic.Dia.AxActiveLock1.RegisteredUser)
				{
					registerlinklbl.Text = "Dashboard";
				}
				else
				{
					registerlinklbl.Text = "Register";
				}
			}
			catch
			{
			}
			// The timers start only here, after every control holds its stored value, so their
			// first ticks see the loaded settings.
			serialchecktimer.Start();
			tmsstatustimer.Start();
			tmslogtimer.Start();
			try
			{
				// Closes the wait form that was opened before the lists were filled.
				waitForm.Close();
			}
			catch
			{
			}
			try
			{
				// This sleep blocks the UI thread for half a second before the window is restored
				// to normal size and shown.
				Thread.Sleep(500);
				WindowState = FormWindowState.Normal;
				Show();
			}
			catch
			{
			}
			try
			{
				// Brings the window captioned "QrDisplay" to the foreground, then the one
				// captioned "Com_ButtonForm4", so the second call decides which window ends up in
				// front.
				SetForegroundWindow(FindWindowByCaption(IntPtr.Zero, "QrDisplay"));
			}
			catch
			{
			}
			try
			{
				SetForegroundWindow(FindWindowByCaption(IntPtr.Zero, "Com_ButtonForm4"));
			}
			catch
			{
			}
		}
	}
}
