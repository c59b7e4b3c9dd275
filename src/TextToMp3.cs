/*
 * Turns text into MP3 bytes in one of two ways, chosen by GlobalStatic.texttomp3api. The local way
 * speaks the text with System.Speech into an in-memory WAV, resamples it with NAudio and encodes
 * it with LAME. The remote way sends the text in a GET request to a configured URL and takes the
 * response body as the audio. Both read their settings from shared GlobalStatic fields, and when
 * GlobalStatic.savemp3 is set they also write copies under a sound_files folder beside the
 * executable, named from FileNamePart-cleaned parts and a timestamp. Caught failures are passed to
 * Writer.Write, and the caller gets null.
 */
using NAudio.Lame;
using NAudio.Wave.SampleProviders;
using NAudio.Wave;
using System;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Speech.Synthesis;
using System.Text.RegularExpressions;
using System.Security;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Web;
using System.Windows.Forms;

namespace QrDisplayTray
{
    /// <summary>
    /// Holds no state of its own; every setting comes from GlobalStatic, so any instance behaves
    /// the same.
    /// </summary>
    public class TextToMp3
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string AddOrUpdateQueryParam(string url, string paramName, string paramValue)
        {
            var uriBuilder = new UriBuilder(url);
            var query = HttpUtility.ParseQueryString(uriBuilder.Query);
            query[paramName] = paramValue;
            uriBuilder.Query = query.ToString();
            return uriBuilder.ToString();
        }
        /// <summary>
        /// Replaces each character Windows forbids in file names with an underscore, so "A:1"
        /// becomes "A_1". A null value is returned unchanged, and in the name concatenations below
        /// it simply adds nothing.
        /// </summary>
        private static string FileNamePart(string value)
        {
            if (value == null)
            {
                return value;
            }
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                value = value.Replace(c, '_');
            }
            return value;
        }
        /// <summary>
        /// type picks the file name pattern (qr, success, fail, pending and cancel use the order
        /// id, welcome uses a fixed name, anything else uses type alone), and text is what is
        /// spoken or sent. Returns the MP3 bytes, or null after a caught failure or a non-200
        /// response.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ConvertTextToMp3(string type, string orderid, string text)
        {
            if (!GlobalStatic.texttomp3api)
            {
                try
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        // Stays empty unless savemp3 is set, and that empty value is what skips
                        // the WAV write further down.
                        string targetPath = "";
                        using (SpeechSynthesizer synth = new SpeechSynthesizer())
                        {
                            // SpeechSynthesizer accepts rates from -10 to 10; a value outside that
                            // throws and ends up in the catch at the end, returning null.
                            synth.Rate = GlobalStatic.voicerate;
                            // Female and adult are the defaults. A setting that matches none of
                            // the words below, compared trimmed and case-insensitive, keeps them.
                            VoiceGender voiceGenderValue = VoiceGender.Female;
                            VoiceAge voiceAgeValue = VoiceAge.Adult;
                            if (GlobalStatic.voicegender.Trim().ToLower() == "female")
                            {
                                voiceGenderValue = VoiceGender.Female;
                            }
                            else if (GlobalStatic.voicegender.Trim().ToLower() == "male")
                            {
                                voiceGenderValue = VoiceGender.Male;
                            }
                            else if (GlobalStatic.voicegender.Trim().ToLower() == "neutral")
                            {
                                voiceGenderValue = VoiceGender.Neutral;
                            }
                            else if (GlobalStatic.voicegender.Trim().ToLower() == "notset")
                            {
                                voiceGenderValue = VoiceGender.NotSet;
                            }
                            if (GlobalStatic.voiceage.Trim().ToLower() == "adult")
                            {
                                voiceAgeValue = VoiceAge.Adult;
                            }
                            else if (GlobalStatic.voiceage.Trim().ToLower() == "child")
                            {
                                voiceAgeValue = VoiceAge.Child;
                            }
                            else if (GlobalStatic.voiceage.Trim().ToLower() == "notset")
                            {
                                voiceAgeValue = VoiceAge.NotSet;
                            }
                            else if (GlobalStatic.voiceage.Trim().ToLower() == "senior")
                            {
                                voiceAgeValue = VoiceAge.Senior;
                            }
                            else if (GlobalStatic.voiceage.Trim().ToLower() == "teen")
                            {
                                voiceAgeValue = VoiceAge.Teen;
                            }
                            // These are hints, not a named voice, so the voice used depends on
                            // what is installed on the machine.
                            synth.SelectVoiceByHints(voiceGenderValue, voiceAgeValue);
                            if (GlobalStatic.savemp3)
                            {
                                targetPath = Application.StartupPath
                                           + "\\sound_files\\";

                                try
                                {

                                    // The access rule is added only when this call creates the
                                    // folder; a folder that already exists keeps its permissions.
                                    // The rule gives the world SID full control, inherited by
                                    // files and subfolders, and NoPropagateInherit stops it from
                                    // passing below their level. Any failure here is swallowed,
                                    // and a folder that could not be created only makes the later
                                    // file write fail, which is swallowed too.
                                    if (!System.IO.Directory.Exists(targetPath))
                                    {
                                        System.IO.Directory.CreateDirectory(targetPath);
                                        try
                                        {
                                            DirectoryInfo dirInfo = new DirectoryInfo(targetPath);

                                            DirectorySecurity dirSec = dirInfo.GetAccessControl();
                                            dirSec.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.FullControl, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.NoPropagateInherit, System.Security.AccessControl.AccessControlType.Allow));
                                            dirInfo.SetAccessControl(dirSec);
                                        }
                                        catch { }
                                    }
                                }
                                catch
                                {

                                }

                                // The type is compared trimmed and lowercased, but the raw type
                                // goes into the name. Type "qr" with order "A:1" gives qr_A_1_
                                // followed by the timestamp and .wav. The FFFF part drops trailing
                                // zeros, so name lengths vary, and two calls within the same
                                // ten-thousandth of a second get the same name.
                                if (type.ToLower().Trim() == "qr"
                                    || type.ToLower().Trim() == "success"
                                    || type.ToLower().Trim() == "fail"
                                    || type.ToLower().Trim() == "pending"
                                    || type.ToLower().Trim() == "cancel")
                                {
                                    targetPath = targetPath
                                           + FileNamePart(type) + "_" + FileNamePart(orderid) + "_"
                                           + DateTime.Now.ToString("yyyyMMddHHmmssFFFF") +
                                           ".wav";
                                }
                                else if (type.ToLower().Trim() == "welcome")
                                {
                                    // A fixed name, so each welcome sound test replaces the
                                    // previous WAV.
                                    targetPath = targetPath
                                          + "voicewelcome_soundtest.wav";
                                }
                                else
                                {
                                    targetPath = targetPath
                                           + FileNamePart(type) + "_" +
                                           DateTime.Now.ToString("yyyyMMddHHmmssFFFF") +
                                           ".wav";
                                }
                                synth.SetOutputToWaveStream(ms);
                            }
                            else
                            {
                                // Both branches send output to the same memory stream; saving only
                                // changes whether targetPath is filled.
                                synth.SetOutputToWaveStream(ms);
                            }
                            // Speak blocks until the whole text has been rendered into ms as WAV
                            // data.
                            synth.Speak(text);
                        }
                        // ToArray copies the whole stream whatever the position, so the raw WAV is
                        // saved as produced.
                        ms.Seek(0, SeekOrigin.Begin);

                        // The WAV copy is optional: a failed write is ignored and conversion
                        // continues.
                        if (!string.IsNullOrWhiteSpace(targetPath))
                        {
                            try
                            {
                                System.IO.File.WriteAllBytes(targetPath, ms.ToArray());
                            }
                            catch { }
                        }
                        // WaveFileReader must start at the beginning of the stream to parse the
                        // WAV header.
                        ms.Seek(0, SeekOrigin.Begin);
                        using (var fileOut = new MemoryStream())
                        {
                            using (var reader = new WaveFileReader(ms))
                            {
                                // Only the Channels and SampleRate of this format are read below.
                                // The output is always 16-bit PCM from ToWaveProvider16, whatever
                                // bitsPerSampleResampler says.
                                var targetFormat = WaveFormat.CreateCustomFormat(
                                  GlobalStatic.waveFormatEncodingValue,
                                  GlobalStatic.sampleRate,
                                        GlobalStatic.channels,
                                        GlobalStatic.averageBytesPerSecond,
                                        GlobalStatic.blockAlign,
                                        GlobalStatic.bitsPerSampleResampler
                                );
                                // A target of 1 channel mixes the speech down to mono, and any
                                // other channel count is treated as stereo. The resampler then
                                // converts to the target rate. For example, a 1-channel 16000 Hz
                                // target gives mono 16000 Hz 16-bit PCM, the format LAME is set up
                                // for.
                                var resampler = new WdlResamplingSampleProvider(targetFormat.Channels == 1 ? reader.ToSampleProvider().ToMono() : reader.ToSampleProvider().ToStereo(), targetFormat.SampleRate).ToWaveProvider16();
                                {
                                    // fileOut is read only after this using block closes, so the
                                    // writer's disposal can finish writing the encoded data first.
                                    using (var lameWriter = new LameMP3FileWriter(fileOut, resampler.WaveFormat, GlobalStatic.lAMEPresetValue
                                    ))
                                    {
                                        // Pulls 4096-byte chunks of PCM through the resampler
                                        // until Read returns 0 at the end of the source.
                                        byte[] buffer = new byte[4096];
                                        int bytesRead;
                                        while ((bytesRead = resampler.Read(buffer, 0, buffer.Length)) > 0)
                                        {
                                            lameWriter.Write(buffer, 0, bytesRead);
                                        }
                                    }
                                }
                            }
                            fileOut.Seek(0, SeekOrigin.Begin);
                            // ToArray returns the whole encoded buffer; the seek above does not
                            // affect it.
                            var bytes = fileOut.ToArray();
                            try
                            {
                                // Repeats the folder setup and naming used for the WAV, with .mp3
                                // names. The welcome name ends in soundtest1, so it never clashes
                                // with the welcome WAV. A failure anywhere here only skips the
                                // file; the bytes are still returned.
                                if (GlobalStatic.savemp3)
                                {
                                    targetPath = Application.StartupPath
                                               + "\\sound_files\\";

                                    try
                                    {

                                        if (!System.IO.Directory.Exists(targetPath))
                                        {
                                            System.IO.Directory.CreateDirectory(targetPath);
                                            try
                                            {
                                                DirectoryInfo dirInfo = new DirectoryInfo(targetPath);

                                                DirectorySecurity dirSec = dirInfo.GetAccessControl();
                                                dirSec.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.FullControl, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.NoPropagateInherit, System.Security.AccessControl.AccessControlType.Allow));
                                                dirInfo.SetAccessControl(dirSec);
                                            }
                                            catch { }
                                        }
                                    }
                                    catch
                                    {

                                    }

                                    if (type.ToLower().Trim() == "qr"
                                        || type.ToLower().Trim() == "success"
                                        || type.ToLower().Trim() == "fail"
                                        || type.ToLower().Trim() == "pending"
                                        || type.ToLower().Trim() == "cancel")
                                    {
                                        targetPath = targetPath
                                               + FileNamePart(type) + "_" + FileNamePart(orderid) + "_"
                                               + DateTime.Now.ToString("yyyyMMddHHmmssFFFF") +
                                               ".mp3";
                                    }
                                    else if (type.ToLower().Trim() == "welcome")
                                    {
                                        targetPath = targetPath
                                              + "voicewelcome_soundtest1.mp3";
                                    }
                                    else
                                    {
                                        targetPath = targetPath
                                               + FileNamePart(type) + "_" +
                                               DateTime.Now.ToString("yyyyMMddHHmmssFFFF") +
                                               ".mp3";
                                    }
                                    // WriteAllBytes overwrites an existing file of the same name,
                                    // which matters for the fixed welcome name.
                                    System.IO.File.WriteAllBytes(targetPath, bytes);
                                }
                            }
                            catch { }
                            return bytes;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Records the message, exception type and stack trace, then falls through to
                    // return null.
                    Writer.Write(Environment.NewLine + DateTime.Now + Environment.NewLine + "ConvertTextToMp3" + ex.Message.ToString() + Environment.NewLine + ex.GetType() + Environment.NewLine + ex.StackTrace.ToString());
                }
                return null;
            }
            else
            {
                // Remote path: the audio comes entirely from the server response, with no local
                // synthesis.
                string url = GlobalStatic.texttomp3apiurl;
                if (url.ToLower().Contains("https://"))
                {
                    System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                }
                // The hardware values are looked up once and cached in GlobalStatic.
                // Non-alphanumeric characters are stripped, so "a-b:c" becomes "abc".
                if (string.IsNullOrWhiteSpace(GlobalStatic.macAddress))
                {
                    GlobalStatic.macAddress = Regex.Replace(GlobalStatic.GetMacAddress(), "[^0-9a-zA-Z]+", "");
                }
                if (string.IsNullOrWhiteSpace(GlobalStatic.hardDiskSerialNumber))
                {
                    GlobalStatic.hardDiskSerialNumber = Regex.Replace(GlobalStatic.GetHardDiskSerialNumber(), "[^0-9a-zA-Z]+", "");
                }

                // Each %t1 placeholder becomes the escaped text, so "Paid 5" becomes "Paid%205".
                // With IgnoreCase the first call already replaces %T1, so the second finds nothing
                // left. After this, the query parameter ha is set to the MAC value followed by the
                // disk serial, replacing any ha already in the configured URL. A null text makes
                // EscapeDataString throw here, outside the try below.
                url = Regex.Replace(url,
                    @"%t1", System.Uri.EscapeDataString(text), RegexOptions.IgnoreCase);
                url = Regex.Replace(url,
                    @"%T1", System.Uri.EscapeDataString(text), RegexOptions.IgnoreCase);

                //add mac address here
                url = AddOrUpdateQueryParam(url, "ha", GlobalStatic.macAddress + GlobalStatic.hardDiskSerialNumber
                );
                try
                {
                    // GetResponse throws a WebException for error statuses, which lands in the
                    // catch below. Other non-200 statuses skip the body and reach the final return
                    // null.
                    var request = (HttpWebRequest)WebRequest.Create(url);
                    request.Method = "GET";

                    using (var response = (HttpWebResponse)request.GetResponse())
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            using (var stream = response.GetResponseStream())
                            {
                                using (var ms = new MemoryStream())
                                {
                                    // Reads the whole response body into memory before anything is
                                    // saved or returned.
                                    stream.CopyTo(ms);
                                    var bytes = ms.ToArray();

                                    // Saved with the same folder and naming rules as the local
                                    // MP3, under a .mp3 name whatever the server sent.
                                    if (GlobalStatic.savemp3)
                                    {
                                        string targetPath = Application.StartupPath
                                                   + "\\sound_files\\";

                                        try
                                        {

                                            if (!System.IO.Directory.Exists(targetPath))
                                            {
                                                System.IO.Directory.CreateDirectory(targetPath);
                                                try
                                                {
                                                    DirectoryInfo dirInfo = new DirectoryInfo(targetPath);

                                                    DirectorySecurity dirSec = dirInfo.GetAccessControl();
                                                    dirSec.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.FullControl, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.NoPropagateInherit, System.Security.AccessControl.AccessControlType.Allow));
                                                    dirInfo.SetAccessControl(dirSec);
                                                }
                                                catch { }
                                            }
                                        }
                                        catch
                                        {

                                        }

                                        if (type.ToLower().Trim() == "qr"
                                            || type.ToLower().Trim() == "success"
                                            || type.ToLower().Trim() == "fail"
                                            || type.ToLower().Trim() == "pending"
                                            || type.ToLower().Trim() == "cancel")
                                        {
                                            targetPath = targetPath
                                                   + FileNamePart(type) + "_" + FileNamePart(orderid) + "_"
                                                   + DateTime.Now.ToString("yyyyMMddHHmmssFFFF") +
                                                   ".mp3";
                                        }
                                        else if (type.ToLower().Trim() == "welcome")
                                        {
                                            targetPath = targetPath
                                                  + "voicewelcome_soundtest1.mp3";
                                        }
                                        else
                                        {
                                            targetPath = targetPath
                                                   + FileNamePart(type) + "_" +
                                                   DateTime.Now.ToString("yyyyMMddHHmmssFFFF") +
                                                   ".mp3";
                                        }

                                        try
                                        {
                                            System.IO.File.WriteAllBytes(targetPath, bytes);
                                        }
                                        catch { }
                                    }

                                    // Returned whether or not the copy on disk was written.
                                    return bytes;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Writer.Write(Environment.NewLine + DateTime.Now + Environment.NewLine + "ConvertTextToMp3" + ex.Message.ToString() + Environment.NewLine + ex.GetType() + Environment.NewLine + ex.StackTrace.ToString());
                }
            }
            // Reached after a logged failure on either path or a response other than 200.
            return null;
        }
    }
}
