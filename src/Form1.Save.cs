/*
 * Handles the settings Save button. It writes the advertisement list to txtAd.txt, checks the
 * form's numeric and required fields, passes each field value to Database.ExecuteSql and copies
 * the values into the shared GlobalStatic fields that the rest of the program reads. The steps run
 * in a fixed order: ad file, ad timer and serial type checks, voice checks, per-field database
 * calls, GlobalStatic assignment, closing the serial port and MQTT client, then display-type
 * checks and a second round of database calls and assignments. Most failed checks show a message,
 * switch tabControl1 to the tab that holds the bad control, focus that control and return, so
 * later steps do not run, while steps already finished stay done. A -12 result from
 * Database.ExecuteSql is the only database outcome the code reacts to. When the checks pass for a
 * recognized display type, the handler ends by calling DisplayQr.ExecuteCommand in "ad" mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using RestSharp;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MQTTnet;
using System.Threading;
using MQTTnet.Client;
using Microsoft.Win32.TaskScheduler;
using System.Reflection;

namespace QrDisplayTray
{
    public partial class Form1 : Form
    {


        #region "SETTINGS BUTTONS"
        /// <summary>
        /// Save click handler. Its work runs in stages, and most stages have their own try/catch,
        /// so an exception inside one stage is ignored and the next stage still runs. Only an
        /// exception that escapes those inner blocks reaches the outer catch at the end, which
        /// shows its message. An early return skips everything after it, including the GlobalStatic
        /// updates and the ad-mode command, but the ad file write at the top has already happened
        /// by then. NoInlining stops the JIT from inlining this method, so it keeps its own stack
        /// frame.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void savebtn_Click(object sender, EventArgs e)
        {
            // The outer try catches anything thrown outside the inner try blocks, such as the
            // plain checkbox assignments in SET VARIABLE, and reports it in a message box instead
            // of letting it reach the WinForms event loop.
            try
            {
                // The advertisement list is saved before any check runs. Because of this,
                // txtAd.txt and GlobalStatic.advertisementArray change even when a later check
                // returns early and the rest of the settings are left unsaved.
                if (advertisementlist.Items.Count > 0)
                {
                    // The array is sized to the item count and filled in list order, so line i of
                    // the file matches list index i. Each item becomes one line through its
                    // ToString result.
                    string[] adlines = new string[advertisementlist.Items.Count];
                    for (int i = 0; i < advertisementlist.Items.Count; i++)
                    {
                        adlines[i] = advertisementlist.Items[i].ToString();
                    }
                    // WriteAllLines replaces the whole file and ends every line with a newline.
                    // StartupPath plus a backslash places the file next to the executable rather
                    // than in the current working directory.
                    File.WriteAllLines(System.Windows.Forms.Application.StartupPath + "\\txtAd.txt", adlines);
                    // The list is read back from the file instead of being built from adlines, so
                    // the in-memory list matches what is on disk. An item whose text holds a line
                    // break becomes two entries: an item "A\nB" comes back as "A" and "B".
                    GlobalStatic.advertisementArray = File.ReadAllLines(System.Windows.Forms.Application.StartupPath + "\\txtAd.txt").ToList(); ;
                }
                else
                {
                    // With no items the file is truncated to empty rather than deleted. The shared
                    // list is replaced by a new empty instance, not cleared, so any code still
                    // holding the old list instance keeps its old contents.
                    File.WriteAllText(System.Windows.Forms.Application.StartupPath + "\\txtAd.txt", "");
                    GlobalStatic.advertisementArray = new List<string>();
                }



                #region "PREVENT ZERO TIMER"
                // Exceptions raised inside this block are caught and ignored, so saving goes on to
                // the voice checks. A return inside the block still leaves the whole handler,
                // because return is not affected by the surrounding try.
                try
                {






                    // Each ad state's after-time is checked only when that state's checkbox is
                    // ticked. An unticked state's box may hold any text, and the SET VARIABLE
                    // stage then stores 5 for it if the text does not parse.
                    if (onsuccessadvertisementchk.Checked == true)
                    {
                        int afsad;
                        // TryParse first refuses text that is not an int, such as "", "2.5" or a
                        // value beyond the int range. Convert.ToInt32 then parses the same text
                        // again for the range test, and after a successful TryParse that second
                        // parse does not fail on format.
                        if (int.TryParse(aftersuccessadtimetxt.Text.ToString(), out afsad) == false)
                        {
                            // The failure path shows a message naming the field, selects the
                            // Advertisement Settings tab by its key and puts focus on the text
                            // box, so the user lands on the value to correct before the handler
                            // returns.
                            System.Windows.Forms.MessageBox.Show("Please Put Numbers Only In Seconds After Success Advertisement");
                            tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                            aftersuccessadtimetxt.Focus();
                            return;
                        }

                        // Zero and negative values are refused. For example "0" gives 0, which is
                        // below 1, so the save stops. "1" is the smallest accepted number of
                        // seconds.
                        if (Convert.ToInt32(aftersuccessadtimetxt.Text.ToString()) < 1)
                        {
                            System.Windows.Forms.MessageBox.Show("Please Put More Than 0 In Seconds After Success Advertisement");
                            tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                            aftersuccessadtimetxt.Focus();
                            return;
                        }
                    }

                    // The fail state follows the same two-step rule as the success state: first an
                    // integer parse, then a lower bound of 1. It runs only when its checkbox is
                    // ticked.
                    if (onfailadvertisementchk.Checked == true)
                    {
                        int afad;
                        // Non-integer text in the fail after-time stops the save here, before the
                        // range test below parses the text again.
                        if (int.TryParse(afterfailadtimetxt.Text.ToString(), out afad) == false)
                        {
                            System.Windows.Forms.MessageBox.Show("Please Put Numbers Only In Seconds After Fail Advertisement");
                            tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                            afterfailadtimetxt.Focus();
                            return;
                        }

                        // "0" or "-3" reach this test after parsing and are refused. Any value of
                        // 1 or more passes on to the next ad state.
                        if (Convert.ToInt32(afterfailadtimetxt.Text.ToString()) < 1)
                        {
                            System.Windows.Forms.MessageBox.Show("Please Put More Than 0 In Seconds After Fail Advertisement");
                            tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                            afterfailadtimetxt.Focus();
                            return;
                        }
                    }



                    // The pending state's after-time is checked only when the pending checkbox is
                    // ticked, with the same parse-then-minimum rule as the other states.
                    if (onpendingadvertisementchk.Checked == true)
                    {
                        int afpad;
                        // TryParse accepts leading and trailing spaces, so " 5 " passes here. The
                        // raw text, spaces included, is what the database stage later receives.
                        if (int.TryParse(afterpendingadtimetxt.Text.ToString(), out afpad) == false)
                        {
                            System.Windows.Forms.MessageBox.Show("Please Put Numbers Only In Seconds After Pending Advertisement");
                            tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                            afterpendingadtimetxt.Focus();
                            return;
                        }

                        // The lower bound is 1 second: "1" passes and "0" stops the save with
                        // focus on the pending box.
                        if (Convert.ToInt32(afterpendingadtimetxt.Text.ToString()) < 1)
                        {
                            System.Windows.Forms.MessageBox.Show("Please Put More Than 0 In Seconds After Pending Advertisement");
                            tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                            afterpendingadtimetxt.Focus();
                            return;
                        }
                    }


                    // The cancel state follows the same pattern and runs only when its checkbox is
                    // ticked.
                    if (oncanceladvertisementchk.Checked == true)
                    {
                        int afcad;
                        // Text such as "five" or an empty box fails the parse, and the cancel box
                        // gets focus.
                        if (int.TryParse(aftercanceladtimetxt.Text.ToString(), out afcad) == false)
                        {
                            System.Windows.Forms.MessageBox.Show("Please Put Numbers Only In Seconds After Cancel Advertisement");
                            tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                            aftercanceladtimetxt.Focus();
                            return;
                        }

                        // A parsed value below 1 is refused. For example "-1" parses to -1 and
                        // triggers the message.
                        if (Convert.ToInt32(aftercanceladtimetxt.Text.ToString()) < 1)
                        {
                            System.Windows.Forms.MessageBox.Show("Please Put More Than 0 In Seconds After Cancel Advertisement");
                            tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                            aftercanceladtimetxt.Focus();
                            return;
                        }
                    }


                    // The QR state's after-time is checked only when that state is enabled.
                    if (onqradvertisementchk.Checked == true)
                    {
                        int afqad;
                        // A failed parse returns at once, so the welcome and between-image checks
                        // below are not reached on this save.
                        if (int.TryParse(afterqradtimetxt.Text.ToString(), out afqad) == false)
                        {
                            System.Windows.Forms.MessageBox.Show("Please Put Numbers Only In Seconds After Qr Advertisement");
                            tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                            afterqradtimetxt.Focus();
                            return;
                        }

                        // As with the other states, "0" is refused and "1" upward is accepted.
                        if (Convert.ToInt32(afterqradtimetxt.Text.ToString()) < 1)
                        {
                            System.Windows.Forms.MessageBox.Show("Please Put More Than 0 In Seconds After Qr Advertisement");
                            tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                            afterqradtimetxt.Focus();
                            return;
                        }
                    }



                    // The welcome state is the last per-state check. Its result also feeds the
                    // between-image condition below, which includes the welcome flag.
                    if (onwelcomeadvertisementchk.Checked == true)
                    {
                        int afwad;
                        // Non-integer welcome time text stops the save with focus on that box.
                        if (int.TryParse(afterwelcomeadtimetxt.Text.ToString(), out afwad) == false)
                        {
                            System.Windows.Forms.MessageBox.Show("Please Put Numbers Only In Seconds After Welcome Advertisement");
                            tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                            afterwelcomeadtimetxt.Focus();
                            return;
                        }

                        // A welcome time below 1 is refused in the same way as the other states.
                        if (Convert.ToInt32(afterwelcomeadtimetxt.Text.ToString()) < 1)
                        {
                            System.Windows.Forms.MessageBox.Show("Please Put More Than 0 In Seconds After Welcome Advertisement");
                            tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                            afterwelcomeadtimetxt.Focus();
                            return;
                        }
                    }


















                    // The between-image interval only matters when at least one ad state is
                    // enabled, so it is only checked in that case. It includes the welcome flag.
                    if (onpendingadvertisementchk.Checked == true || onqradvertisementchk.Checked == true || onsuccessadvertisementchk.Checked == true || onwelcomeadvertisementchk.Checked == true || onfailadvertisementchk.Checked == true || oncanceladvertisementchk.Checked == true)
                    {





                        // The between-image value follows the same two steps as the per-state
                        // times: non-integer text is refused first, then any value below 1.
                        int bitad;
                        if (int.TryParse(betweenimagetimetxt.Text.ToString(), out bitad) == false)
                        {
                            System.Windows.Forms.MessageBox.Show("Please Put Numbers Only In Seconds Between Ad Image");
                            tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                            betweenimagetimetxt.Focus();
                            return;
                        }

                        // For example "0" fails here when at least one ad state is ticked. With no
                        // state ticked this test never runs, and a bad value then falls back to 5
                        // in SET VARIABLE.
                        if (Convert.ToInt32(betweenimagetimetxt.Text.ToString()) < 1)
                        {
                            System.Windows.Forms.MessageBox.Show("Please Put More Than 0 In Seconds Between Ad Image");
                            tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                            betweenimagetimetxt.Focus();
                            return;
                        }


                    }


                    // Serial type is checked on every save, whatever the ad checkboxes say. Its
                    // failure still selects the Advertisement Settings tab.
                    int serTyp;
                    if (int.TryParse(serialtypetxt.Text.ToString(), out serTyp) == false)
                    {
                        System.Windows.Forms.MessageBox.Show("Please Choose Number From 1 To 255 For Serial Type");
                        tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                        serialtypetxt.Focus();
                        return;
                    }


                    // Only 1 and 2 pass. For example "3" parses, fails both inequalities and stops
                    // the save. The accepted value is stored in GlobalStatic.serialType later, in
                    // SET VARIABLE.
                    if ((Convert.ToInt32(serialtypetxt.Text.ToString()) != 1) && (Convert.ToInt32(serialtypetxt.Text.ToString()) != 2))
                    {
                        System.Windows.Forms.MessageBox.Show("Please Choose Number From 1 To 255 For Serial Type");
                        tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                        serialtypetxt.Focus();
                        return;
                    }




                }
                catch
                {
                }







                #endregion





                #region "VOICE CALL BACK SETTINGS"
                // Voice volume is checked in its own try block, so an exception here does not skip
                // the voice rate check that follows.
                try
                {
                    int voiVol;
                    // A volume that is not an integer stops the save and switches to the Voice
                    // Settings tab.
                    if (int.TryParse(voicevolumetxt.Text.ToString(), out voiVol) == false)
                    {
                        System.Windows.Forms.MessageBox.Show("Please Put Number From 0 To 100 For Voice Volume");
                        tabControl1.SelectedTab = tabControl1.TabPages["Voice Settings"];
                        voicevolumetxt.Focus();
                        return;
                    }

                    // Both ends are inclusive. 0 and 100 are accepted, while -1 or 101 show the
                    // same message as a failed parse.
                    if (Convert.ToInt32(voicevolumetxt.Text.ToString()) < 0 || Convert.ToInt32(voicevolumetxt.Text.ToString()) > 100)
                    {
                        System.Windows.Forms.MessageBox.Show("Please Put Number From 0 To 100 For Voice Volume");
                        tabControl1.SelectedTab = tabControl1.TabPages["Voice Settings"];
                        voicevolumetxt.Focus();
                        return;
                    }
                }
                catch
                {
                }



                // Voice rate has its own try block, so an exception in the volume block above does
                // not prevent this check.
                try
                {
                    // Voice rate must be an int from -10 to 10, inclusive at both ends.
                    int voiRa;
                    // A failed parse and an out-of-range value give the same message, so the user
                    // sees a single hint for both cases.
                    if (int.TryParse(voiceratetxt.Text.ToString(), out voiRa) == false)
                    {
                        System.Windows.Forms.MessageBox.Show("Please Put Number From -10 To 10 For Voice Rate");
                        tabControl1.SelectedTab = tabControl1.TabPages["Voice Settings"];
                        voiceratetxt.Focus();
                        return;
                    }

                    // For example -10 and 10 pass, while -11 or 11 stop the save and focus the
                    // rate box.
                    if (Convert.ToInt32(voiceratetxt.Text.ToString()) < -10 || Convert.ToInt32(voiceratetxt.Text.ToString()) > 10)
                    {
                        System.Windows.Forms.MessageBox.Show("Please Put Number From -10 To 10 For Voice Rate");
                        tabControl1.SelectedTab = tabControl1.TabPages["Voice Settings"];
                        voiceratetxt.Focus();
                        return;
                    }
                }
                catch
                {
                }


                #endregion





                #region "AUDIO MP3"
                // Only the parse is checked for the MP3 cache size, so any int, including 0 or a
                // negative number, is accepted. The value is stored later, inside the display-type
                // save stage, with a fallback of 120.
                try
                {
                    int mp3Size;
                    if (int.TryParse(mp3sizetxt.Text.ToString(), out mp3Size) == false)
                    {
                        // The failure path selects the Audio Settings tab, which holds the MP3
                        // size box.
                        System.Windows.Forms.MessageBox.Show("Please Fill Mp3 Cache Size In Number");
                        tabControl1.SelectedTab = tabControl1.TabPages["Audio Settings"];
                        mp3sizetxt.Focus();
                        return;
                    }
                }
                catch
                {
                }



                #endregion



                #region "SET DATABASE"
                // An exception from any database call in this block is swallowed by the catch
                // below. It skips the remaining calls in the block but not the SET VARIABLE stage
                // that follows.
                try
                {
                    // This compares the stored serial type with the entered one before "SET VARIABLE"
                    // overwrites GlobalStatic.serialType. Keep it ahead of that assignment, or a
                    // change will never be reported. The message only warns; saving continues.
                    if (GlobalStatic.serialType != Convert.ToInt32(serialtypetxt.Text.ToString()))
                    {
                        //remind the user that a serial type change needs a restart
                        System.Windows.Forms.MessageBox.Show("The serial type setting change is detected. Please restart the QrDisplay to apply change");
                    }




                    // A return of -12 from Database.ExecuteSql stops the save with a message that
                    // names the control. The entry points the user to the tab that holds that
                    // control.
                    if (Database.ExecuteSql("settings", "name", serialtypetxt.Text.ToString()) == -12)
                    {
                        // Every call passes the fixed table "settings" and column "name", and only
                        // the value changes. The calls run one after another, so a -12 on one
                        // field leaves the earlier calls already made and the later ones not made.
                        System.Windows.Forms.MessageBox.Show("Missing serialtypetxt.Text");
                        tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                        serialtypetxt.Focus();
                        return;
                    }


                    // Checkbox states are sent as the text of bool.ToString, that is "True" or
                    // "False", and not as numbers.
                    if (Database.ExecuteSql("settings", "name", onsuccessadvertisementchk.Checked.ToString()) == -12)
                    {
                        System.Windows.Forms.MessageBox.Show("Missing onsuccessadvertisementchk.Checked");
                        tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                        onsuccessadvertisementchk.Focus();
                        return;
                    }
                    if (Database.ExecuteSql("settings", "name", onfailadvertisementchk.Checked.ToString()) == -12)
                    {
                        System.Windows.Forms.MessageBox.Show("Missing onfailadvertisementchk.Checked");
                        tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                        onfailadvertisementchk.Focus();
                        return;
                    }
                    if (Database.ExecuteSql("settings", "name", onpendingadvertisementchk.Checked.ToString()) == -12)
                    {
                        System.Windows.Forms.MessageBox.Show("Missing onpendingadvertisementchk.Checked");
                        tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                        onpendingadvertisementchk.Focus();
                        return;
                    }
                    if (Database.ExecuteSql("settings", "name", onwelcomeadvertisementchk.Checked.ToString()) == -12)
                    {
                        System.Windows.Forms.MessageBox.Show("Missing onwelcomeadvertisementchk.Checked");
                        tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                        onwelcomeadvertisementchk.Focus();
                        return;
                    }
                    if (Database.ExecuteSql("settings", "name", onqradvertisementchk.Checked.ToString()) == -12)
                    {
                        System.Windows.Forms.MessageBox.Show("Missing onqradvertisementchk.Checked");
                        tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                        onqradvertisementchk.Focus();
                        return;
                    }
                    // Time boxes are sent as raw text, not as the parsed ints. Spaces around a
                    // number, which int.TryParse accepted, are passed on exactly as typed.
                    if (Database.ExecuteSql("settings", "name", afterqradtimetxt.Text.ToString()) == -12)
                    {
                        System.Windows.Forms.MessageBox.Show("Missing afterqradtimetxt.Text");
                        tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                        afterqradtimetxt.Focus();
                        return;
                    }
                    if (Database.ExecuteSql("settings", "name", afterpendingadtimetxt.Text.ToString()) == -12)
                    {
                        System.Windows.Forms.MessageBox.Show("Missing afterpendingadtimetxt.Text");
                        tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                        afterpendingadtimetxt.Focus();
                        return;
                    }
                    if (Database.ExecuteSql("settings", "name", aftercanceladtimetxt.Text.ToString()) == -12)
                    {
                        System.Windows.Forms.MessageBox.Show("Missing aftercanceladtimetxt.Text");
                        tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                        aftercanceladtimetxt.Focus();
                        return;
                    }
                    if (Database.ExecuteSql("settings", "name", afterfailadtimetxt.Text.ToString()) == -12)
                    {
                        System.Windows.Forms.MessageBox.Show("Missing afterfailadtimetxt.Text");
                        tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                        afterfailadtimetxt.Focus();
                        return;
                    }
                    if (Database.ExecuteSql("settings", "name", afterwelcomeadtimetxt.Text.ToString()) == -12)
                    {
                        System.Windows.Forms.MessageBox.Show("Missing afterwelcomeadtimetxt.Text");
                        tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                        afterwelcomeadtimetxt.Focus();
                        return;
                    }
                    if (Database.ExecuteSql("settings", "name", aftersuccessadtimetxt.Text.ToString()) == -12)
                    {
                        System.Windows.Forms.MessageBox.Show("Missing aftersuccessadtimetxt.Text");
                        tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                        aftersuccessadtimetxt.Focus();
                        return;
                    }
                    // The between-image text is sent even when no ad state is ticked, in which
                    // case it was never checked and may hold any text.
                    if (Database.ExecuteSql("settings", "name", betweenimagetimetxt.Text.ToString()) == -12)
                    {
                        System.Windows.Forms.MessageBox.Show("Missing betweenimagetimetxt.Text");
                        tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                        betweenimagetimetxt.Focus();
                        return;
                    }
                    if (Database.ExecuteSql("settings", "name", oncanceladvertisementchk.Checked.ToString()) == -12)
                    {
                        System.Windows.Forms.MessageBox.Show("Missing oncanceladvertisementchk.Checked");
                        tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                        oncanceladvertisementchk.Focus();
                        return;
                    }

                    // This flag's failure message points to the Advertisement Settings tab, the
                    // same tab used for the audio driver below.
                    if (Database.ExecuteSql("settings", "name", amazoncallbacklogchk.Checked.ToString()) == -12)
                    {
                        System.Windows.Forms.MessageBox.Show("Missing amazoncallbacklogchk.Checked");
                        tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                        amazoncallbacklogchk.Focus();
                        return;
                    }


                    // The audio driver is sent as the combo text as typed. The lowercase form is
                    // used only for GlobalStatic.audioDriver in SET VARIABLE.
                    if (Database.ExecuteSql("settings", "name", audiodrivercombo.Text.ToString()) == -12)
                    {
                        System.Windows.Forms.MessageBox.Show("Missing audiodrivercombo.Text");
                        tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                        audiodrivercombo.Focus();
                        return;
                    }


                    // The TMS fields send their failures to the TMS Remote Settings tab. None of
                    // them was checked for content before this point.
                    if (Database.ExecuteSql("settings", "name", tmsservertxt.Text.ToString()) == -12)
                    {
                        System.Windows.Forms.MessageBox.Show("Missing tmsservertxt.Text");
                        tabControl1.SelectedTab = tabControl1.TabPages["TMS Remote Settings"];
                        tmsservertxt.Focus();
                        return;
                    }

                    if (Database.ExecuteSql("settings", "name", tmsmerchantnametxt.Text.ToString()) == -12)
                    {
                        System.Windows.Forms.MessageBox.Show("Missing tmsmerchantnametxt.Text");
                        tabControl1.SelectedTab = tabControl1.TabPages["TMS Remote Settings"];
                        tmsmerchantnametxt.Focus();
                        return;
                    }


                    // The API key text is sent as entered, with no trimming. The same untrimmed
                    // text is later copied to GlobalStatic.tmsApiKey.
                    if (Database.ExecuteSql("settings", "name", tmsapikeytxt.Text.ToString()) == -12)
                    {
                        System.Windows.Forms.MessageBox.Show("Missing tmsapikeytxt.Text");
                        tabControl1.SelectedTab = tabControl1.TabPages["TMS Remote Settings"];
                        tmsapikeytxt.Focus();
                        return;
                    }


                    if (Database.ExecuteSql("settings", "name", tmsposnametxt.Text.ToString()) == -12)
                    {
                        System.Windows.Forms.MessageBox.Show("Missing tmsposnametxt.Text");
                        tabControl1.SelectedTab = tabControl1.TabPages["TMS Remote Settings"];
                        tmsposnametxt.Focus();
                        return;
                    }


                    // The TMS auto-start flag goes in as "True" or "False". The same string form
                    // is stored in GlobalStatic.tmsAutoStart later.
                    if (Database.ExecuteSql("settings", "name", tmsautostartchk.Checked.ToString()) == -12)
                    {
                        System.Windows.Forms.MessageBox.Show("Missing tmsautostartchk.Checked");
                        tabControl1.SelectedTab = tabControl1.TabPages["TMS Remote Settings"];
                        tmsautostartchk.Focus();
                        return;
                    }


                    //----------------- VOICE ---------------
                    if (Database.ExecuteSql("settings", "name", voiceqrchk.Checked.ToString()) == -12)
                    {
                        // The voice group sends its failures to the Voice Settings tab. The six
                        // per-state voice flags come first, then their six phrase texts.
                        System.Windows.Forms.MessageBox.Show("Missing voiceqrchk.Checked");
                        tabControl1.SelectedTab = tabControl1.TabPages["Voice Settings"];
                        voiceqrchk.Focus();
                        return;
                    }
                    if (Database.ExecuteSql("settings", "name", voicesuccesschk.Checked.ToString()) == -12)
                    {
                        System.Windows.Forms.MessageBox.Show("Missing voicesuccesschk.Checked");
                        tabControl1.SelectedTab = tabControl1.TabPages["Voice Settings"];
                        voicesuccesschk.Focus();
                        return;
                    }
                    if (Database.ExecuteSql("settings", "name", voicefailchk.Checked.ToString()) == -12)
                    {
                        System.Windows.Forms.MessageBox.Show("Missing voicefailchk.Checked");
                        tabControl1.SelectedTab = tabControl1.TabPages["Voice Settings"];
                        voicefailchk.Focus();
                        return;
                    }
                    if (Database.ExecuteSql("settings", "name", voicependingchk.Checked.ToString()) == -12)
                    {
                        System.Windows.Forms.MessageBox.Show("Missing voicependingchk.Checked");
                        tabControl1.SelectedTab = tabControl1.TabPages["Voice Settings"];
                        voicependingchk.Focus();
                        return;
                    }
                    if (Database.ExecuteSql("settings", "name", voicewelcomechk.Checked.ToString()) == -12)
                    {
                        System.Windows.Forms.MessageBox.Show("Missing voicewelcomechk.Checked");
                        tabControl1.SelectedTab = tabControl1.TabPages["Voice Settings"];
                        voicewelcomechk.Focus();
                        return;
                    }
                    if (Database.ExecuteSql("settings", "name", voicecancelchk.Checked.ToString()) == -12)
                    {
                        System.Windows.Forms.MessageBox.Show("Missing voicecancelchk.Checked");
                        tabControl1.SelectedTab = tabControl1.TabPages["Voice Settings"];
                        voicecancelchk.Focus();
                        return;
                    }
                    // Phrase texts are sent as typed. They are not checked for emptiness, so a
                    // blank phrase is passed on unchanged.
                    if (Database.ExecuteSql("settings", "name", voiceqrgrammertxt.Text.ToString()) == -12)
                    {
                        System.Windows.Forms.MessageBox.Show("Missing voiceqrgrammertxt.Text");
                        tabControl1.SelectedTab = tabControl1.TabPages["Voice Settings"];
                        voiceqrgrammertxt.Focus();
                        return;
                    }
                    if (Database.ExecuteSql("settings", "name", voicesuccessgrammertxt.Text.ToString()) == -12)
                    {
                        System.Windows.Forms.MessageBox.Show("Missing voicesuccessgrammertxt.Text");
                        tabControl1.SelectedTab = tabControl1.TabPages["Voice Settings"];
                        voicesuccessgrammertxt.Focus();
                        return;
                    }
                    if (Database.ExecuteSql("settings", "name", voicefailgrammertxt.Text.ToString()) == -12)
                    {
                        System.Windows.Forms.MessageBox.Show("Missing voicefailgrammertxt.Text");
                        tabControl1.SelectedTab = tabControl1.TabPages["Voice Settings"];
                        voicefailgrammertxt.Focus();
                        return;
                    }
                    if (Database.ExecuteSql("settings", "name", voicependinggrammertxt.Text.ToString()) == -12)
                    {
                        System.Windows.Forms.MessageBox.Show("Missing voicependinggrammertxt.Text");
                        tabControl1.SelectedTab = tabControl1.TabPages["Voice Settings"];
                        voicependinggrammertxt.Focus();
                        return;
                    }
                    if (Database.ExecuteSql("settings", "name", voicewelcomegrammertxt.Text.ToString()) == -12)
                    {
                        System.Windows.Forms.MessageBox.Show("Missing voicewelcomegrammertxt.Text");
                        tabControl1.SelectedTab = tabControl1.TabPages["Voice Settings"];
                        voicewelcomegrammertxt.Focus();
                        return;
                    }
                    if (Database.ExecuteSql("settings", "name", voicecancelgrammertxt.Text.ToString()) == -12)
                    {
                        System.Windows.Forms.MessageBox.Show("Missing voicecancelgrammertxt.Text");
                        tabControl1.SelectedTab = tabControl1.TabPages["Voice Settings"];
                        voicecancelgrammertxt.Focus();
                        return;
                    }
                    // By this point the voice checks above have already refused a rate outside
                    // -10..10 and a volume outside 0..100.
                    if (Database.ExecuteSql("settings", "name", voiceratetxt.Text.ToString()) == -12)
                    {
                        System.Windows.Forms.MessageBox.Show("Missing Rate Speed");
                        tabControl1.SelectedTab = tabControl1.TabPages["Voice Settings"];
                        voiceratetxt.Focus();
                        return;
                    }
                    if (Database.ExecuteSql("settings", "name", voicevolumetxt.Text.ToString()) == -12)
                    {
                        System.Windows.Forms.MessageBox.Show("Missing Volume");
                        tabControl1.SelectedTab = tabControl1.TabPages["Voice Settings"];
                        voicevolumetxt.Focus();
                        return;
                    }
                    // Gender and age are sent as the combo text. A value typed into an editable
                    // combo is not checked against the list items.
                    if (Database.ExecuteSql("settings", "name", voicegendercombo.Text.ToString()) == -12)
                    {
                        System.Windows.Forms.MessageBox.Show("Missing Voice Gender");
                        tabControl1.SelectedTab = tabControl1.TabPages["Voice Settings"];
                        voicegendercombo.Focus();
                        return;
                    }
                    if (Database.ExecuteSql("settings", "name", voiceagecombo.Text.ToString()) == -12)
                    {
                        System.Windows.Forms.MessageBox.Show("Missing Voice Age");
                        tabControl1.SelectedTab = tabControl1.TabPages["Voice Settings"];
                        voiceagecombo.Focus();
                        return;
                    }



                    //----------------- DQRQR ----------------
                    if (Database.ExecuteSql("settings", "name", dqrqrchk.Checked.ToString()) == -12)
                    {
                        // The DQRQR group mirrors the six voice flags and sends its failures to
                        // the DQRQR Settings tab.
                        System.Windows.Forms.MessageBox.Show("Missing DQRQR");
                        tabControl1.SelectedTab = tabControl1.TabPages["DQRQR Settings"];
                        dqrqrchk.Focus();
                        return;
                    }
                    if (Database.ExecuteSql("settings", "name", dqrsuccesschk.Checked.ToString()) == -12)
                    {
                        System.Windows.Forms.MessageBox.Show("Missing DQRSUCCESS");
                        tabControl1.SelectedTab = tabControl1.TabPages["DQRQR Settings"];
                        dqrsuccesschk.Focus();
                        return;
                    }
                    if (Database.ExecuteSql("settings", "name", dqrfailchk.Checked.ToString()) == -12)
                    {
                        System.Windows.Forms.MessageBox.Show("Missing DQRFAIL");
                        tabControl1.SelectedTab = tabControl1.TabPages["DQRQR Settings"];
                        dqrfailchk.Focus();
                        return;
                    }
                    if (Database.ExecuteSql("settings", "name", dqrpendingchk.Checked.ToString()) == -12)
                    {
                        System.Windows.Forms.MessageBox.Show("Missing DQRPENDING");
                        tabControl1.SelectedTab = tabControl1.TabPages["DQRQR Settings"];
                        dqrpendingchk.Focus();
                        return;
                    }
                    if (Database.ExecuteSql("settings", "name", dqrwelcomechk.Checked.ToString()) == -12)
                    {
                        System.Windows.Forms.MessageBox.Show("Missing DQRWELCOME");
                        tabControl1.SelectedTab = tabControl1.TabPages["DQRQR Settings"];
                        dqrwelcomechk.Focus();
                        return;
                    }
                    if (Database.ExecuteSql("settings", "name", dqrcancelchk.Checked.ToString()) == -12)
                    {
                        System.Windows.Forms.MessageBox.Show("Missing DQRCANCEL");
                        tabControl1.SelectedTab = tabControl1.TabPages["DQRQR Settings"];
                        dqrcancelchk.Focus();
                        return;
                    }
                }
                catch
                {
                }
                #endregion


                #region "SET VARIABLE"



                // SET VARIABLE runs even when a database call above threw an exception, because
                // that exception was swallowed. Only an early return prevents it. The audio driver
                // is stored in lowercase, so "WASAPI" and "wasapi" give the same value.
                try
                {
                    GlobalStatic.audioDriver = audiodrivercombo.Text.ToString().ToLower();
                }
                catch { }



                // These flag copies are outside any inner try, so an exception here would jump
                // straight to the outer catch and skip the rest of the handler.
                GlobalStatic.voiceqr = voiceqrchk.Checked;
                GlobalStatic.voicesuccess = voicesuccesschk.Checked;
                GlobalStatic.voicefail = voicefailchk.Checked;
                GlobalStatic.voicepending = voicependingchk.Checked;
                GlobalStatic.voicewelcome = voicewelcomechk.Checked;
                GlobalStatic.voicecancel = voicecancelchk.Checked;
                GlobalStatic.dqrqr = dqrqrchk.Checked;
                GlobalStatic.dqrsuccess = dqrsuccesschk.Checked;
                GlobalStatic.dqrfail = dqrfailchk.Checked;
                GlobalStatic.dqrpending = dqrpendingchk.Checked;
                GlobalStatic.dqrwelcome = dqrwelcomechk.Checked;
                GlobalStatic.dqrcancel = dqrcancelchk.Checked;

                // Phrase texts are copied to GlobalStatic exactly as typed, with no trimming.
                GlobalStatic.voiceqrgrammer = voiceqrgrammertxt.Text.ToString();
                GlobalStatic.voicesuccessgrammer = voicesuccessgrammertxt.Text.ToString();
                GlobalStatic.voicefailgrammer = voicefailgrammertxt.Text.ToString();
                GlobalStatic.voicependinggrammer = voicependinggrammertxt.Text.ToString();
                GlobalStatic.voicewelcomegrammer = voicewelcomegrammertxt.Text.ToString();
                GlobalStatic.voicecancelgrammer = voicecancelgrammertxt.Text.ToString();

                try
                {
                    // Convert.ToInt32 throws FormatException on empty or non-numeric text, and the
                    // catch then stores 0 as the rate.
                    GlobalStatic.voicerate = Convert.ToInt32(voiceratetxt.Text.ToString());
                }
                catch
                {
                    GlobalStatic.voicerate = 0; //default speed
                }

                try
                {
                    // If the volume text does not parse, the catch stores 50 instead.
                    GlobalStatic.voicevolume = Convert.ToInt32(voicevolumetxt.Text.ToString());
                }
                catch
                {
                    GlobalStatic.voicevolume = 50; //default volume
                }

                try
                {
                    // Gender and age are stored as the raw combo text, not lowercased, unlike the
                    // audio driver.
                    GlobalStatic.voicegender = voicegendercombo.Text.ToString();
                }
                catch { }

                try
                {
                    GlobalStatic.voiceage = voiceagecombo.Text.ToString();
                }
                catch { }

                // The callback-log flag takes effect in memory here, at the same moment as the
                // other flags.
                GlobalStatic.amazoncallbacklog = amazoncallbacklogchk.Checked;


                // The TMS values are copied as typed. tmsAutoStart holds the string "True" or
                // "False", not a bool.
                GlobalStatic.tmsServer = tmsservertxt.Text.ToString();
                GlobalStatic.tmsMerchantName = tmsmerchantnametxt.Text.ToString();
                GlobalStatic.tmsApiKey = tmsapikeytxt.Text.ToString();
                GlobalStatic.tmsPosName = tmsposnametxt.Text.ToString();
                GlobalStatic.tmsAutoStart = tmsautostartchk.Checked.ToString();





                // The six ad flags are copied whether or not their after-time boxes were checked
                // above.
                GlobalStatic.advertisementonsuccess = onsuccessadvertisementchk.Checked;
                GlobalStatic.advertisementonfail = onfailadvertisementchk.Checked;
                GlobalStatic.advertisementonpending = onpendingadvertisementchk.Checked;
                GlobalStatic.advertisementonwelcome = onwelcomeadvertisementchk.Checked;
                GlobalStatic.advertisementonqr = onqradvertisementchk.Checked;
                GlobalStatic.advertisementoncancel = oncanceladvertisementchk.Checked;

                try
                {
                    // An unparsable between-image value falls back to 5. This can happen when no
                    // ad state is ticked, since the check above is then skipped, so text such as
                    // "abc" is stored as 5.
                    GlobalStatic.adtimebetweenimage = Convert.ToInt32(betweenimagetimetxt.Text.ToString());
                }
                catch
                {
                    GlobalStatic.adtimebetweenimage = 5; //default times
                }

                try
                {
                    // If the text does not parse, the catch stores 2. After the 1-or-2 check above
                    // this normally holds 1 or 2.
                    GlobalStatic.serialType = Convert.ToInt32(serialtypetxt.Text.ToString());
                }
                catch
                {
                    GlobalStatic.serialType = 2; //default type
                }

                try
                {
                    // The cancel, fail, pending and QR after-times here, and the two below, share
                    // the fallback of 5. An empty box for an unticked state becomes 5, but "0"
                    // parses and is stored as 0, since the minimum of 1 was enforced only for
                    // ticked states.
                    GlobalStatic.adtimecancel = Convert.ToInt32(aftercanceladtimetxt.Text.ToString());
                }
                catch
                {
                    GlobalStatic.adtimecancel = 5; //default times
                }
                try
                {
                    GlobalStatic.adtimefail = Convert.ToInt32(afterfailadtimetxt.Text.ToString());
                }
                catch
                {
                    GlobalStatic.adtimefail = 5; //default times
                }
                try
                {
                    GlobalStatic.adtimepending = Convert.ToInt32(afterpendingadtimetxt.Text.ToString());
                }
                catch
                {
                    GlobalStatic.adtimepending = 5; //default times
                }
                try
                {
                    GlobalStatic.adtimeqr = Convert.ToInt32(afterqradtimetxt.Text.ToString());
                }
                catch
                {
                    GlobalStatic.adtimeqr = 5; //default times
                }



                try
                {
                    // The success after-time is handled the same way: the parsed value is stored,
                    // or 5 if it cannot be parsed.
                    GlobalStatic.adtimesuccess = Convert.ToInt32(aftersuccessadtimetxt.Text.ToString());
                }
                catch
                {
                    GlobalStatic.adtimesuccess = 5; //default times
                }
                try
                {
                    // The welcome after-time is the last timer stored; its fallback is also 5.
                    GlobalStatic.adtimewelcome = Convert.ToInt32(afterwelcomeadtimetxt.Text.ToString());
                }
                catch
                {
                    GlobalStatic.adtimewelcome = 5; //default times
                }

                #endregion

                //try closing the serial port
                try
                {
                    // Close, Dispose and the null assignment each sit in their own try, so a throw
                    // from Close, for example a NullReferenceException when comSerial is already
                    // null, does not stop the later steps. This runs before the display checks
                    // below, so a later early return still leaves comSerial null.
                    comSerial.Close();
                }
                catch
                {

                }
                try
                {
                    comSerial.Dispose();
                }
                catch
                {

                }
                try
                {
                    // Clearing the field drops this form's reference to the port object.
                    comSerial = null;
                }
                catch
                {

                }


                //try closing the mqtt connection
                try
                {
                    // The task returned by DisconnectAsync is not awaited, and the reference is
                    // cleared right after, whatever state that task is in. A null client throws
                    // here, and the catch ignores it.
                    GlobalStatic.mqttClient.DisconnectAsync();
                }
                catch
                {

                }

                try
                {
                    // The MQTT client reference is set to null even if the disconnect above threw.
                    GlobalStatic.mqttClient = null;
                }
                catch
                {

                }



                #region "DO GENERIC CHECK TO SET DISPLAY TYPE"


                //do generic check to set display type

                if (porttxt.Text.ToString().Trim() == "")
                {
                    // A port value is required for every display type. Blank or whitespace-only
                    // text stops the save on the Setting tab.
                    System.Windows.Forms.MessageBox.Show("Please Put Port Activation No");
                    tabControl1.SelectedTab = tabControl1.TabPages["Setting"];
                    porttxt.Focus();
                    return;
                }





                int porArNo;
                // int.TryParse refuses non-numeric text first. The Int64 conversions below then
                // limit the value to 1 through 65535.
                if (int.TryParse(porttxt.Text.ToString(), out porArNo) == false)
                {
                    System.Windows.Forms.MessageBox.Show("Please Put Number From 1 and Minimum 65535 For Port Activation No");
                    tabControl1.SelectedTab = tabControl1.TabPages["Setting"];
                    porttxt.Focus();
                    return;
                }

                // "0" and negative values stop the save here.
                if (Convert.ToInt64(porttxt.Text.ToString()) <= 0)
                {
                    System.Windows.Forms.MessageBox.Show("Please Put Number From 1 and Minimum 65535 For Port Activation No");
                    tabControl1.SelectedTab = tabControl1.TabPages["Setting"];
                    porttxt.Focus();
                    return;
                }


                // "65536" and above stop the save, so 65535 is the largest accepted port number.
                if (Convert.ToInt64(porttxt.Text.ToString()) >= 65536)
                {
                    System.Windows.Forms.MessageBox.Show("Please Put Number From 1 and Minimum 65535 For Port Activation No");
                    tabControl1.SelectedTab = tabControl1.TabPages["Setting"];
                    porttxt.Focus();
                    return;
                }



                // A blank display type stops the save before any type-specific check. Non-blank
                // text that matches no known type gets through here and is refused later by the
                // else branch of the save stage.
                if (displaysetcmb.Text.ToString().Trim() == "")
                {
                    System.Windows.Forms.MessageBox.Show("Please Select A Display Type");
                    tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                    displaysetcmb.Focus();
                    return;
                }



                #region "GENERIC SERIAL SETTINGS CHECK"

                // Each comparison trims and lowercases both sides, so combo text that differs from
                // a constant only in case or outer spaces still selects this branch. Five display
                // types share these serial checks.
                if ((displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_Generic_320_X_480_Pixels_Display.ToString().Trim().ToLower())
                    || (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_Generic_320_X_480_Pixels_Display_With_Audio.ToString().Trim().ToLower())
                    || (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_3_5_Inch_USB_Display.ToString().Trim().ToLower())
                    || (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_7_0_Inch_USB_Display.ToString().Trim().ToLower())
                    || (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_Generic_240_X_320_Pixels_Display.ToString().Trim().ToLower()))
                {

                    //check baudrate, write timeout, read timeout, write buffer size, read buffer size
                    if (comportcmb.Text.ToString().Trim() == "")
                    {
                        // Serial display types need a COM port name. Only emptiness is tested, not
                        // whether the port exists.
                        System.Windows.Forms.MessageBox.Show("Please Select A Com Port");
                        tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                        comportcmb.Focus();
                        return;
                    }


                    int baud;
                    // Only int.TryParse is applied to baud rate, timeouts and buffer sizes. Any
                    // integer, including zero or a negative number, passes on to the save step.
                    if (int.TryParse(baudratetxt.Text.ToString().Trim(), out baud) == false)
                    {
                        System.Windows.Forms.MessageBox.Show("Please Put Number From 2400 To 25344 For Baud Rate");
                        tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                        baudratetxt.Focus();
                        return;
                    }

                    int fsw;
                    if (int.TryParse(writetimetxt.Text.ToString().Trim(), out fsw) == false)
                    {
                        System.Windows.Forms.MessageBox.Show("Please Put Number From 0 and Minimum 5000 For Write Timeout (ms)");
                        tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                        writetimetxt.Focus();
                        return;
                    }

                    int fsr;
                    if (int.TryParse(readtimetxt.Text.ToString().Trim(), out fsr) == false)
                    {
                        System.Windows.Forms.MessageBox.Show("Please Put Number From 0 and Minimum 5000 For Read Timeout (ms)");
                        tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                        readtimetxt.Focus();
                        return;
                    }

                    int fsibs;
                    if (int.TryParse(readbuffersizetxt.Text.ToString().Trim(), out fsibs) == false)
                    {
                        System.Windows.Forms.MessageBox.Show("Please Put Number From 0 and Minimum 4096 For Read Buffer Size");
                        tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                        readbuffersizetxt.Focus();
                        return;
                    }

                    int fsobs;
                    if (int.TryParse(writebuffersizetxt.Text.ToString().Trim(), out fsobs) == false)
                    {
                        System.Windows.Forms.MessageBox.Show("Please Put Number From 0 and Minimum 4096 For Write Buffer Size");
                        tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                        writebuffersizetxt.Focus();
                        return;
                    }
                }

                #endregion

                #region "CHECK JPEG SERIAL SETTINGS"

                // The 3.5 inch USB JPEG type gets the generic serial checks plus parsing of chunk
                // and chunk delay.
                if ((displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_3_5_Inch_USB_JPEG_Image_Display.ToString().Trim().ToLower()))
                {



                    //check baudrate, write timeout, read timeout, write buffer size, read buffer size
                    if (comportcmb.Text.ToString().Trim() == "")
                    {
                        System.Windows.Forms.MessageBox.Show("Please Select A Com Port");
                        tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                        comportcmb.Focus();
                        return;
                    }


                    // These locals are separate from those in the generic region, because each if
                    // block has its own scope.
                    int baud;
                    if (int.TryParse(baudratetxt.Text.ToString().Trim(), out baud) == false)
                    {
                        System.Windows.Forms.MessageBox.Show("Please Put Number From 2400 To 25344 For Baud Rate");
                        tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                        baudratetxt.Focus();
                        return;
                    }

                    int fsw;
                    if (int.TryParse(writetimetxt.Text.ToString().Trim(), out fsw) == false)
                    {
                        System.Windows.Forms.MessageBox.Show("Please Put Number From 0 and Minimum 15000 For Write Timeout (ms)");
                        tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                        writetimetxt.Focus();
                        return;
                    }

                    int fsr;
                    if (int.TryParse(readtimetxt.Text.ToString().Trim(), out fsr) == false)
                    {
                        System.Windows.Forms.MessageBox.Show("Please Put Number From 0 and Minimum 15000 For Read Timeout (ms)");
                        tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                        readtimetxt.Focus();
                        return;
                    }

                    int fsibs;
                    if (int.TryParse(readbuffersizetxt.Text.ToString().Trim(), out fsibs) == false)
                    {
                        System.Windows.Forms.MessageBox.Show("Please Put Number From 0 and Minimum 4096 For Read Buffer Size");
                        tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                        readbuffersizetxt.Focus();
                        return;
                    }

                    int fsobs;
                    if (int.TryParse(writebuffersizetxt.Text.ToString().Trim(), out fsobs) == false)
                    {
                        System.Windows.Forms.MessageBox.Show("Please Put Number From 0 and Minimum 4096 For Write Buffer Size");
                        tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                        writebuffersizetxt.Focus();
                        return;
                    }



                    // Chunk delay is checked only as an integer. A value of 0 or less still
                    // passes.
                    int cd;
                    if (int.TryParse(chunkdelaytxt.Text.ToString().Trim(), out cd) == false)
                    {
                        System.Windows.Forms.MessageBox.Show("Please Put Number From 0 and Minimum 10 For Chunk Delay");
                        tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                        chunkdelaytxt.Focus();
                        return;
                    }

                    // Chunk is checked the same way. If it does not parse for other display types,
                    // it later falls back to 2000.
                    int cr;
                    if (int.TryParse(chunktxt.Text.ToString().Trim(), out cr) == false)
                    {
                        System.Windows.Forms.MessageBox.Show("Please Put Number From 0 and Minimum 100 For Chunk");
                        tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                        chunktxt.Focus();
                        return;
                    }


                }

                #endregion

                #region "CHECK API SETTINGS"

                // Three display types need only non-blank API text. Other fields they send are not
                // checked.
                if ((displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_Android_API.ToString().Trim().ToLower())
                    || (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_3_5_Inch_USB_Display_WIFI.ToString().Trim().ToLower())
                    || (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_3_5_Inch_WiFi_JPEG_Image_Display.ToString().Trim().ToLower()))
                {
                    //check api
                    if (apitxt.Text.ToString().Trim() == "")
                    {
                        // Only emptiness is tested here. The "dynamic.aspx" suffix is added later,
                        // in the save stage.
                        System.Windows.Forms.MessageBox.Show("Please Put Api To Check From Android");
                        tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                        apitxt.Focus();
                        return;
                    }
                }

                #endregion

                #region "CHECK SETTINGS 7.0 INCH WIFI"

                // The 7.0 inch WiFi JPEG type needs the API text, RGB components from 0 to 255,
                // and an integer compression value.
                if ((displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_7_0_Inch_WiFi_JPEG_Image_Display.ToString().Trim().ToLower()))
                {
                    //check api
                    if (apitxt.Text.ToString().Trim() == "")
                    {
                        System.Windows.Forms.MessageBox.Show("Please Put Api To Check From Android");
                        tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                        apitxt.Focus();
                        return;
                    }


                    int cor;
                    // Each colour box goes through two steps. "256" and "-1" parse but fail the
                    // range test, while "0" and "255" pass.
                    if (int.TryParse(colorrtxt.Text.ToString().Trim(), out cor) == false)
                    {
                        System.Windows.Forms.MessageBox.Show("Number 0 To 255");
                        tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                        colorrtxt.Focus();
                        return;
                    }
                    if (Convert.ToInt32(colorrtxt.Text.ToString()) < 0 || Convert.ToInt32(colorrtxt.Text.ToString()) > 255)
                    {
                        System.Windows.Forms.MessageBox.Show("Number 0 To 255");
                        tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                        colorrtxt.Focus();
                        return;
                    }

                    // B is checked before G, so when both are bad the focus lands on the B box
                    // first.
                    int cob;
                    if (int.TryParse(colorbtxt.Text.ToString().Trim(), out cob) == false)
                    {
                        System.Windows.Forms.MessageBox.Show("Number 0 To 255");
                        tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                        colorbtxt.Focus();
                        return;
                    }
                    if (Convert.ToInt32(colorbtxt.Text.ToString()) < 0 || Convert.ToInt32(colorbtxt.Text.ToString()) > 255)
                    {
                        System.Windows.Forms.MessageBox.Show("Number 0 To 255");
                        tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                        colorbtxt.Focus();
                        return;
                    }

                    int cog;
                    if (int.TryParse(colorgtxt.Text.ToString().Trim(), out cog) == false)
                    {
                        System.Windows.Forms.MessageBox.Show("Number 0 To 255");
                        tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                        colorgtxt.Focus();
                        return;
                    }
                    if (Convert.ToInt32(colorgtxt.Text.ToString()) < 0 || Convert.ToInt32(colorgtxt.Text.ToString()) > 255)
                    {
                        System.Windows.Forms.MessageBox.Show("Number 0 To 255");
                        tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                        colorgtxt.Focus();
                        return;
                    }

                    // The compression value is only parsed here. No range is enforced, although
                    // the message shows 0 to 9.
                    int cpq;
                    if (int.TryParse(compressimagetxt.Text.ToString().Trim(), out cpq) == false)
                    {
                        System.Windows.Forms.MessageBox.Show("Number From 0 To 9");
                        tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                        compressimagetxt.Focus();
                        return;
                    }
                }

                #endregion

                #region "CHECK MQTT SETTINGS"

                // Two MQTT display types need a host. The MQTT port, user name, password and topic
                // are not checked.
                if ((displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_Android_MQTT.ToString().Trim().ToLower())
                    || (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_3_5_Inch_USB_Display_MQTT.ToString().Trim().ToLower())
                    )
                {


                    //check host
                    if (hosttxt.Text.ToString().Trim() == "")
                    {
                        // The host must not be blank. Its text is stored as typed in
                        // GlobalStatic.mqtthost later.
                        System.Windows.Forms.MessageBox.Show("Please Put Mqtt Host");
                        tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                        hosttxt.Focus();
                        return;
                    }

                    //check port
                    if (porttxt.Text.ToString().Trim() == "")
                    {
                        System.Windows.Forms.MessageBox.Show("Please Put Port Activation No");
                        tabControl1.SelectedTab = tabControl1.TabPages["Advertisement Settings"];
                        porttxt.Focus();
                        return;
                    }

                }

                #endregion
                #endregion


                #region "SAVE ALL SETTINGS TO VARIABLE"


                // Thirteen display types are accepted for saving. Any other combo text goes to the
                // else branch, which only shows a message. One accepted type, the 7.0 inch USB
                // JPEG display, has no type-specific check region above. Every field below is sent
                // whatever the type, including MQTT and colour fields that a serial type never
                // checks.
                if (
                     (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_Generic_320_X_480_Pixels_Display.ToString().Trim().ToLower())
                    || (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_Generic_240_X_320_Pixels_Display.ToString().Trim().ToLower())
                    || (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_3_5_Inch_USB_JPEG_Image_Display.ToString().Trim().ToLower())
                    || (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_7_0_Inch_USB_JPEG_Image_Display.ToString().Trim().ToLower())
                    || (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_7_0_Inch_WiFi_JPEG_Image_Display.ToString().Trim().ToLower())
                    || (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_Generic_320_X_480_Pixels_Display_With_Audio.ToString().Trim().ToLower())
                    || (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_3_5_Inch_WiFi_JPEG_Image_Display.ToString().Trim().ToLower())
                    || (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_Android_API.ToString().Trim().ToLower())
                    || (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_Android_MQTT.ToString().Trim().ToLower())
                    || (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_3_5_Inch_USB_Display_WIFI.ToString().Trim().ToLower())
                    || (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_3_5_Inch_USB_Display.ToString().Trim().ToLower())
                    || (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_7_0_Inch_USB_Display.ToString().Trim().ToLower())
                    || (displaysetcmb.Text.ToString().Trim().ToLower() == GlobalStatic.displayType_3_5_Inch_USB_Display_MQTT.ToString().Trim().ToLower())
                    )
                {
                    //check for database



                    bool saveFailed = false;
                    // Unlike the earlier database stage, a -12 here does not return. saveFailed is
                    // set and a line is appended to b, so every call still runs and all failures
                    // are reported together in one message; two -12 results, for example, give a
                    // two-line message.
                    StringBuilder b = new StringBuilder();

                    // The port is sent as the raw text that passed the 1..65535 check above.
                    if (Database.ExecuteSql("settings", "name", porttxt.Text.ToString()) == -12)
                    {
                        saveFailed = true;
                        b.Append("Missing Post Activation No");
                        b.Append(Environment.NewLine);
                    }
                    // RTS and DTR go in as "True" or "False", like the other checkboxes.
                    if (Database.ExecuteSql("settings", "name", rtschk.Checked.ToString()) == -12)
                    {
                        saveFailed = true;
                        b.Append("Missing RTS");
                        b.Append(Environment.NewLine);
                    }
                    if (Database.ExecuteSql("settings", "name", dtrchk.Checked.ToString()) == -12)
                    {
                        saveFailed = true;
                        b.Append("Missing DTR");
                        b.Append(Environment.NewLine);
                    }
                    if (Database.ExecuteSql("settings", "name", portraitchk.Checked.ToString()) == -12)
                    {
                        saveFailed = true;
                        b.Append("Missing Portrait");
                        b.Append(Environment.NewLine);
                    }

                    if (Database.ExecuteSql("settings", "name", playaudiochk.Checked.ToString()) == -12)
                    {
                        saveFailed = true;
                        b.Append("Missing Portrait");
                        b.Append(Environment.NewLine);
                    }
                    // Buffer sizes and timeouts are sent as the raw box text. They are converted
                    // to ints only when stored in GlobalStatic further down.
                    if (Database.ExecuteSql("settings", "name", writebuffersizetxt.Text.ToString()) == -12)
                    {
                        saveFailed = true;
                        b.Append("Missing WriteBufferSize");
                        b.Append(Environment.NewLine);
                    }
                    if (Database.ExecuteSql("settings", "name", writetimetxt.Text.ToString()) == -12)
                    {
                        saveFailed = true;
                        b.Append("Missing WriteTimeout");
                        b.Append(Environment.NewLine);
                    }
                    if (Database.ExecuteSql("settings", "name", readbuffersizetxt.Text.ToString()) == -12)
                    {
                        saveFailed = true;
                        b.Append("Missing ReadBufferSize");
                        b.Append(Environment.NewLine);
                    }
                    if (Database.ExecuteSql("settings", "name", readtimetxt.Text.ToString()) == -12)
                    {
                        saveFailed = true;
                        b.Append("Missing ReadTimeout");
                        b.Append(Environment.NewLine);
                    }

                    if (Database.ExecuteSql("settings", "name", autostartchk.Checked.ToString()) == -12)
                    {
                        saveFailed = true;
                        b.Append("Missing Autostart");
                        b.Append(Environment.NewLine);
                    }

                    // The display type is sent as typed, not trimmed or lowercased, although the
                    // matching above ignored case and outer spaces.
                    if (Database.ExecuteSql("settings", "name", displaysetcmb.Text.ToString()) == -12)
                    {
                        saveFailed = true;
                        b.Append("Missing Display Type");
                        b.Append(Environment.NewLine);
                    }


                    // The COM port and baud rate are sent for every type, including WiFi and MQTT
                    // types that never checked them.
                    if (Database.ExecuteSql("settings", "name", comportcmb.Text.ToString()) == -12)
                    {
                        saveFailed = true;
                        b.Append("Missing Com Port");
                        b.Append(Environment.NewLine);
                    }


                    if (Database.ExecuteSql("settings", "name", baudratetxt.Text.ToString()) == -12)
                    {
                        saveFailed = true;
                        b.Append("Missing Baudrate");
                        b.Append(Environment.NewLine);
                    }

                    if (Database.ExecuteSql("settings", "name", welcometxt.Text.ToString()) == -12)
                    {
                        saveFailed = true;
                        b.Append("Missing Welcome");
                        b.Append(Environment.NewLine);
                    }

                    if (Database.ExecuteSql("settings", "name", companytxt.Text.ToString()) == -12)
                    {
                        saveFailed = true;
                        b.Append("Missing Company");
                        b.Append(Environment.NewLine);
                    }

                    if (Database.ExecuteSql("settings", "name", shoptxt.Text.ToString()) == -12)
                    {
                        saveFailed = true;
                        b.Append("Missing Shop");
                        b.Append(Environment.NewLine);
                    }

                    // The MQTT connection fields are sent whatever the display type, so a serial
                    // setup still stores whatever these boxes hold.
                    if (Database.ExecuteSql("settings", "name", hosttxt.Text.ToString()) == -12)
                    {
                        saveFailed = true;
                        b.Append("Missing Mqtt Host");
                        b.Append(Environment.NewLine);
                    }

                    if (Database.ExecuteSql("settings", "name", mqttporttxt.Text.ToString()) == -12)
                    {
                        saveFailed = true;
                        b.Append("Missing Mqtt Port");
                        b.Append(Environment.NewLine);
                    }

                    if (Database.ExecuteSql("settings", "name", usernametxt.Text.ToString()) == -12)
                    {
                        saveFailed = true;
                        b.Append("Missing Mqtt Username");
                        b.Append(Environment.NewLine);
                    }

                    if (Database.ExecuteSql("settings", "name", passwordtxt.Text.ToString()) == -12)
                    {
                        saveFailed = true;
                        b.Append("Missing Mqtt Password");
                        b.Append(Environment.NewLine);
                    }

                    if (Database.ExecuteSql("settings", "name", topictxt.Text.ToString()) == -12)
                    {
                        saveFailed = true;
                        b.Append("Missing Mqtt Topic");
                        b.Append(Environment.NewLine);
                    }




                    //if not ended with dynamic.aspx, add dynamic.aspx string at the end
                    if (!string.IsNullOrWhiteSpace(apitxt.Text.ToString()))
                    {
                        // Non-blank API text gets "dynamic.aspx" appended unless it already ends
                        // with that text. For example "x/" becomes "x/dynamic.aspx", while
                        // "x/dynamic.aspx" is left as it is. The text box itself is rewritten, so
                        // the suffixed value is what the next call stores, what GlobalStatic.api
                        // receives, and what the user sees.
                        if (!apitxt.Text.ToString().EndsWith("dynamic.aspx"))
                        {
                            apitxt.Text = apitxt.Text.ToString() + "dynamic.aspx";
                        }
                    }


                    // This call runs after the suffix step, so the database receives the suffixed
                    // form.
                    if (Database.ExecuteSql("settings", "name", apitxt.Text.ToString()) == -12)
                    {
                        saveFailed = true;
                        b.Append("Missing Api");
                        b.Append(Environment.NewLine);
                    }



                    // Chunk and chunk delay are sent for every display type, although only the USB
                    // JPEG type parsed them.
                    if (Database.ExecuteSql("settings", "name", chunktxt.Text.ToString()) == -12)
                    {
                        saveFailed = true;
                        b.Append("Missing Chunk");
                        b.Append(Environment.NewLine);
                    }



                    if (Database.ExecuteSql("settings", "name", chunkdelaytxt.Text.ToString()) == -12)
                    {
                        saveFailed = true;
                        b.Append("Missing Chunk Delay");
                        b.Append(Environment.NewLine);
                    }




                    // Colour values are sent as text. Only the 7.0 inch WiFi type range-checked
                    // them above.
                    if (Database.ExecuteSql("settings", "name", colorrtxt.Text.ToString()) == -12)
                    {
                        saveFailed = true;
                        b.Append("Missing Color R");
                        b.Append(Environment.NewLine);
                    }
                    if (Database.ExecuteSql("settings", "name", colorgtxt.Text.ToString()) == -12)
                    {
                        saveFailed = true;
                        b.Append("Missing Color G");
                        b.Append(Environment.NewLine);
                    }
                    if (Database.ExecuteSql("settings", "name", colorbtxt.Text.ToString()) == -12)
                    {
                        saveFailed = true;
                        b.Append("Missing Color B");
                        b.Append(Environment.NewLine);
                    }
                    if (Database.ExecuteSql("settings", "name", compressimagetxt.Text.ToString()) == -12)
                    {
                        saveFailed = true;
                        b.Append("Missing Compress Image");
                        b.Append(Environment.NewLine);
                    }



                    //--------------------- MP3 -----------------
                    if (Database.ExecuteSql("settings", "name", mp3sizetxt.Text.ToString()) == -12)
                    {
                        saveFailed = true;
                        b.Append("Missing Mp3 Size");
                        b.Append(Environment.NewLine);
                    }

                    // The language is sent as typed. The trimmed, lowercased form is kept only in
                    // GlobalStatic.lang.
                    if (Database.ExecuteSql("settings", "name", langcmb.Text.ToString()) == -12)
                    {
                        saveFailed = true;
                        b.Append("Missing Mp3 Language");
                        b.Append(Environment.NewLine);
                    }

                    if (Database.ExecuteSql("settings", "name", texttomp3chk.Checked.ToString()) == -12)
                    {
                        saveFailed = true;
                        b.Append("Missing Mp3 TTS");
                        b.Append(Environment.NewLine);
                    }


                    if (Database.ExecuteSql("settings", "name", texttomp3apichk.Checked.ToString()) == -12)
                    {
                        saveFailed = true;
                        b.Append("Missing Mp3 TTS Api");
                        b.Append(Environment.NewLine);
                    }

                    if (Database.ExecuteSql("settings", "name", textasmp3chk.Checked.ToString()) == -12)
                    {
                        saveFailed = true;
                        b.Append("Missing Use As Mp3");
                        b.Append(Environment.NewLine);
                    }

                    if (Database.ExecuteSql("settings", "name", savemp3chk.Checked.ToString()) == -12)
                    {
                        saveFailed = true;
                        b.Append("Missing Cache Mp3");
                        b.Append(Environment.NewLine);
                    }



                    // GlobalStatic.displayType takes the combo text in both branches, so a partial
                    // database failure still switches the display type in memory. Only the message
                    // shown differs.
                    if (!saveFailed)
                    {
                        GlobalStatic.displayType = displaysetcmb.Text.ToString();
                        System.Windows.Forms.MessageBox.Show("Db Saved Successfully ok");
                    }
                    else
                    {
                        GlobalStatic.displayType = displaysetcmb.Text.ToString();
                        // The collected text lists one line per failed field, in call order.
                        System.Windows.Forms.MessageBox.Show(b.ToString());
                    }



                    //SAVE
                    try
                    {
                        //mp3
                        GlobalStatic.savemp3 = savemp3chk.Checked;
                        // The MP3 flags are copied straight from their checkboxes. The language is
                        // trimmed and lowercased, so " EN " is stored as "en".
                        GlobalStatic.texttomp3 = texttomp3chk.Checked;
                        GlobalStatic.texttomp3api = texttomp3apichk.Checked;
                        GlobalStatic.textasmp3 = textasmp3chk.Checked;
                        GlobalStatic.lang = langcmb.Text.ToString().Trim().ToLower();
                        try
                        {
                            // An MP3 size that does not parse falls back to 120.
                            GlobalStatic.mp3size = Convert.ToInt32(mp3sizetxt.Text.ToString());
                        }
                        catch
                        {
                            GlobalStatic.mp3size = 120; //default size
                        }




                        //save to variable


                        //api
                        try
                        {
                            // The API value stored here is the suffixed text from above, or an
                            // empty string if reading it throws.
                            GlobalStatic.api = apitxt.Text.ToString();
                        }
                        catch
                        {
                            GlobalStatic.api = "";
                        }




                        //mqtt
                        try
                        {
                            // The MQTT settings are stored as strings. The port stays text and is
                            // not parsed into a number.
                            GlobalStatic.mqtthost = hosttxt.Text.ToString();
                        }
                        catch
                        {
                            GlobalStatic.mqtthost = "";
                        }

                        try
                        {
                            GlobalStatic.mqttport = mqttporttxt.Text.ToString();
                        }
                        catch
                        {
                            GlobalStatic.mqttport = "";
                        }

                        try
                        {
                            GlobalStatic.mqttusername = usernametxt.Text.ToString();
                        }
                        catch
                        {
                            GlobalStatic.mqttusername = "";
                        }

                        try
                        {
                            GlobalStatic.mqttpassword = passwordtxt.Text.ToString();
                        }
                        catch
                        {
                            GlobalStatic.mqttpassword = "";
                        }

                        try
                        {
                            GlobalStatic.mqtttopic = topictxt.Text.ToString();
                        }
                        catch
                        {
                            GlobalStatic.mqtttopic = "";
                        }


                        //try save com port baud rate etc to variable
                        try
                        {
                            // COM port, welcome, company and shop texts are stored as typed, with
                            // an empty-string fallback.
                            GlobalStatic.comPort = comportcmb.Text.ToString();
                        }
                        catch
                        {
                            GlobalStatic.comPort = "";
                        }
                        try
                        {
                            GlobalStatic.welcome = welcometxt.Text.ToString();
                        }
                        catch
                        {
                            GlobalStatic.welcome = "";
                        }
                        try
                        {
                            GlobalStatic.company = companytxt.Text.ToString();
                        }
                        catch
                        {
                            GlobalStatic.company = "";
                        }
                        try
                        {
                            GlobalStatic.shop = shoptxt.Text.ToString();
                        }
                        catch
                        {
                            GlobalStatic.shop = "";
                        }
                        try
                        {
                            // The RTS, DTR, portrait and audio flags are copied from their
                            // checkboxes, with false as the fallback.
                            GlobalStatic.rts = rtschk.Checked;
                        }
                        catch
                        {
                            GlobalStatic.rts = false;
                        }
                        try
                        {
                            GlobalStatic.dtr = dtrchk.Checked;
                        }
                        catch
                        {
                            GlobalStatic.dtr = false;
                        }
                        try
                        {
                            GlobalStatic.portrait = portraitchk.Checked;
                        }
                        catch
                        {
                            GlobalStatic.portrait = false;
                        }
                        try
                        {
                            GlobalStatic.playaudio = playaudiochk.Checked;
                        }
                        catch
                        {
                            GlobalStatic.playaudio = false;
                        }
                        try
                        {
                            // A buffer size that does not parse stores -1.
                            GlobalStatic.writeBufferSize = Convert.ToInt32(writebuffersizetxt.Text.ToString());
                        }
                        catch
                        {
                            GlobalStatic.writeBufferSize = -1;
                        }
                        try
                        {
                            GlobalStatic.readBufferSize = Convert.ToInt32(readbuffersizetxt.Text.ToString());
                        }
                        catch
                        {
                            GlobalStatic.readBufferSize = -1;
                        }
                        try
                        {
                            // A timeout that does not parse falls back to 5000.
                            GlobalStatic.writeTimeout = Convert.ToInt32(writetimetxt.Text.ToString());
                        }
                        catch
                        {
                            GlobalStatic.writeTimeout = 5000;
                        }
                        try
                        {
                            GlobalStatic.readTimeout = Convert.ToInt32(readtimetxt.Text.ToString());
                        }
                        catch
                        {
                            GlobalStatic.readTimeout = 5000;
                        }
                        try
                        {
                            // Chunk falls back to 2000 and chunk delay to 10. For types other than
                            // USB JPEG these boxes were never checked, so bad text ends up as
                            // these defaults.
                            GlobalStatic.chunk = Convert.ToInt32(chunktxt.Text.ToString());
                        }
                        catch
                        {
                            GlobalStatic.chunk = 2000;
                        }
                        try
                        {
                            GlobalStatic.chunkdelay = Convert.ToInt32(chunkdelaytxt.Text.ToString());
                        }
                        catch
                        {
                            GlobalStatic.chunkdelay = 10;
                        }

                        try
                        {
                            // Colour components fall back to 0. Only the 7.0 inch WiFi type
                            // range-checked them, so for other types a value such as 300 is stored
                            // as it is.
                            GlobalStatic.colorr = Convert.ToInt32(colorrtxt.Text.ToString());
                        }
                        catch
                        {
                            GlobalStatic.colorr = 0;
                        }
                        try
                        {
                            GlobalStatic.colorg = Convert.ToInt32(colorgtxt.Text.ToString());
                        }
                        catch
                        {
                            GlobalStatic.colorg = 0;
                        }
                        try
                        {
                            GlobalStatic.colorb = Convert.ToInt32(colorbtxt.Text.ToString());
                        }
                        catch
                        {
                            GlobalStatic.colorb = 0;
                        }
                        try
                        {
                            // A compression value that does not parse stores -1.
                            GlobalStatic.compressimage = Convert.ToInt32(compressimagetxt.Text.ToString());
                        }
                        catch
                        {
                            GlobalStatic.compressimage = -1;
                        }
                    }
                    catch
                    {
                    }







                    //default display mode to generic display,prevent null display
                    if (GlobalStatic.displayType == null)
                    {
                        // A null display type falls back to the generic 320 x 480 type. The null
                        // check comes first because calling ToString on null would throw.
                        GlobalStatic.displayType = GlobalStatic.displayType_Generic_320_X_480_Pixels_Display;
                    }
                    // Blank or whitespace-only text gets the same generic default.
                    if (GlobalStatic.displayType.ToString().Trim() == "")
                    {
                        GlobalStatic.displayType = GlobalStatic.displayType_Generic_320_X_480_Pixels_Display;
                    }


                    //apply ad mode
                    try
                    {
                        // The ad command is sent with "ad" twice, empty strings, one null and
                        // false flags. GlobalStatic.currentAdMode is set to "ad" only after the
                        // call returns, so a throwing call leaves the current mode value
                        // unchanged.
                        DisplayQr.ExecuteCommand(false, "ad", "ad", "", "", "", "", "", "", null, false, false, false,
                            "", "", "", "", "", "",
                            "", "", "", "", "", "",
                            "", "", "", "", "", "", "", "", "", "", "", "");

                        GlobalStatic.currentAdMode = "ad";
                    }
                    catch
                    {
                        //just do nothing
                    }
                }
                else
                {
                    // Combo text that matches none of the thirteen types reaches here after the
                    // earlier stages have already run, so flags, timers and the ad file are saved
                    // but the display settings and ad-mode command are not.
                    System.Windows.Forms.MessageBox.Show("Please Select A Display Type");
                }

                #endregion
            }
            catch (Exception ex)
            {
                // Only exceptions not caught by an inner try arrive here. Their message is shown,
                // and nothing that already ran is undone.
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }


        #endregion
    }



}
