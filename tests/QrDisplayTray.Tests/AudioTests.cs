/*
 * These tests drive the audio paths through fake espeak-ng and mpg123 shell scripts. The scripts
 * are placed first on PATH and log their arguments to said.txt and played.txt in a per-test temp
 * folder. The field initializers snapshot PATH and the listed GlobalStatic fields before the
 * constructor changes them. Dispose then stops any player, restores those values and removes the
 * folder. xUnit builds a new instance for each test, so each test starts from the saved state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using NAudio.Wave;
using Xunit;

namespace QrDisplayTray.Tests
{
    /// <summary>
    /// The audio jobs: spoken prompts, text to MP3 (local and web), the MP3 upload to the display
    /// and playing files, through the speech, lame and mpg123 stand-ins.
    /// </summary>
    public class AudioTests : IDisposable
    {
        private static readonly string[] Fields = { "displayType", "comPort", "playaudio", "texttomp3", "texttomp3api", "texttomp3apiurl", "isAppLoadFirstTime", "usbdisplaysenddelaytimeafterconnect", "audioDriver", "voicesuccess", "voicesuccessgrammer", "voicegender", "voicevolume", "player", "graphBuilder", "mediaControl" };
        /// <summary>
        /// Each name must be a public static field of GlobalStatic, or GetField returns null and
        /// construction fails with NullReferenceException. The player, graphBuilder and
        /// mediaControl fields are saved so that objects a test creates are dropped afterwards.
        /// </summary>
        private readonly Dictionary<string, object> saved = Fields.ToDictionary(f => f, f => typeof(GlobalStatic).GetField(f).GetValue(null));
        private readonly string path = Environment.GetEnvironmentVariable("PATH");
        private readonly string temp = Path.Combine(Path.GetTempPath(), "qraudio-" + Guid.NewGuid().ToString("N"));
        private readonly List<StandIn> standIns = new List<StandIn>();

        public AudioTests()
        {
            Directory.CreateDirectory(temp);
            MySerial.Close();
            // espeak-ng and mpg123 first on PATH log what they are handed to said.txt and
            // played.txt; espeak-ng then speaks with the real one.
            Fake("espeak-ng", "echo \"$@\" >> said.txt\nprev=\nfor a; do [ \"$prev\" = -f ] && cat \"$a\" >> said.txt; prev=$a; done\n"
                + "case \" $* \" in *\" --stdin \"*) tee -a said.txt | /usr/bin/espeak-ng \"$@\";; *) /usr/bin/espeak-ng \"$@\";; esac");
            // exec replaces the shell with a 30-second sleep, so the process looks like a playback
            // still running until the player kills it by its id.
            Fake("mpg123", "echo \"$@\" >> played.txt\nexec sleep 30");
            // Putting temp ahead of the saved PATH makes the fakes win over /usr/bin. The
            // espeak-ng fake reaches the real program by its absolute path, so it never calls
            // itself.
            Environment.SetEnvironmentVariable("PATH", temp + ":" + path);
            GlobalStatic.usbdisplaysenddelaytimeafterconnect = 0;
            GlobalStatic.isAppLoadFirstTime = true;
            // With Success below, {amount} becomes 125.50 and {orderid} becomes ORD42, giving the
            // sentence the first test looks for.
            GlobalStatic.voicesuccessgrammer = "Payment of {amount} received for order {orderid}";
        }

        public void Dispose()
        {
            // The null checks cover tests that never created a player or graph.
            GlobalStatic.player?.controls.stop();
            GlobalStatic.mediaControl?.Stop();
            MySerial.Close();
            Environment.SetEnvironmentVariable("PATH", path);
            foreach (var field in saved)
            {
                typeof(GlobalStatic).GetField(field.Key).SetValue(null, field.Value);
            }
            standIns.ForEach(s => s.Dispose());
            Directory.Delete(temp, true);
        }

        private void Fake(string name, string script)
        {
            string file = Path.Combine(temp, name);
            // The cd makes the scripts' relative said.txt and played.txt land in temp, whatever
            // directory the caller runs them from.
            File.WriteAllText(file, "#!/bin/sh\ncd " + temp + "\n" + script + "\n");
            // Without the execute bit, the script found on PATH could not be started.
            Process.Start("chmod", "+x " + file).WaitForExit();
        }

        /// <summary>
        /// A log that was never written reads as "", which is what Empty_prompt_sends_no_mp3 checks
        /// for.
        /// </summary>
        private string Logged(string name) => File.Exists(Path.Combine(temp, name)) ? File.ReadAllText(Path.Combine(temp, name)) : "";

        private StandIn Start(StandIn s)
        {
            standIns.Add(s);
            return s;
        }

        /// <summary>A USB JPEG display on the serial stand-in, told of a payment success.</summary>
        private StandIn Success()
        {
            StandIn device = Start(StandIn.SerialDisplay());
            GlobalStatic.displayType = "3.5 Inch USB JPEG Image Display";
            GlobalStatic.comPort = device.Address;
            GlobalStatic.playaudio = true;
            GlobalStatic.texttomp3 = true;
            DisplayQr.ExecuteCommand(false, "success", "success", "125.50", "", "ORD42", "UTR7", "", "", null, false, false, false);
            return device;
        }

        /// <summary>Decodes an MP3 with mpg123 and gives its sample rate and length in seconds.</summary>
        private static Tuple<int, double> Decode(string mp3)
        {
            string wav = mp3 + ".wav";
            // The absolute path skips the fake mpg123, which would only log and sleep. The -w
            // option writes the decoded audio as WAV for NAudio to read.
            Process.Start(new ProcessStartInfo("/usr/bin/mpg123", "-q -w \"" + wav + "\" \"" + mp3 + "\"") { UseShellExecute = false }).WaitForExit();
            using (WaveFileReader reader = new WaveFileReader(wav))
            {
                return Tuple.Create(reader.WaveFormat.SampleRate, reader.TotalTime.TotalSeconds);
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Success_prompt_becomes_an_mp3_on_the_display(bool web)
        {
            if (web)
            {
                GlobalStatic.texttomp3api = true;
                // Per the comment in Web_service_error_gives_no_mp3, %t1 is where the text goes; a
                // URL without it gets a 400 answer.
                GlobalStatic.texttomp3apiurl = Start(StandIn.TtsServer()).Address + "/tts?text=%t1";
            }
            StandIn device = Success();
            // The device log may hold several lines. The last word of the one starting "mp3 "
            // names the file, relative to device.Dir.
            string line = device.WaitFor("mp3 ").Split('\n').First(l => l.StartsWith("mp3 "));
            Assert.Contains("Payment of 125.50 received for order ORD42", Logged("said.txt"));
            Tuple<int, double> decoded = Decode(Path.Combine(device.Dir, line.Trim().Split(' ').Last()));
            // The spoken sentence should last between 2.5 and 10 seconds; an empty or cut-off MP3
            // falls outside that range.
            Assert.InRange(decoded.Item2, 2.5, 10);
            if (!web)
            {
                // Resampled to mp3setting.txt's rate; espeak-ng speaks at 22050.
                Assert.Equal(GlobalStatic.sampleRate, decoded.Item1);
            }
        }

        [Fact]
        public void Empty_prompt_sends_no_mp3()
        {
            GlobalStatic.voicesuccessgrammer = "";
            StandIn device = Success();
            // Waiting for the jpeg line means the display has finished, so a missing mp3 line is
            // not just a late one.
            Assert.DoesNotContain("mp3 ", device.WaitFor("jpeg "));
            Assert.Equal("", Logged("said.txt"));
        }

        [Fact]
        public void Web_service_error_gives_no_mp3()
        {
            GlobalStatic.texttomp3api = true;
            // Without the text in the URL the service answers 400.
            GlobalStatic.texttomp3apiurl = Start(StandIn.TtsServer()).Address + "/tts";
            Assert.Null(new TextToMp3().ConvertTextToMp3("success", "ORD42", "Payment received"));
        }

        [Theory]
        [InlineData("wmp")]
        [InlineData("directshow")]
        public void PlayAudio_hands_the_file_to_the_player(string driver)
        {
            GlobalStatic.audioDriver = driver;
            string file = Path.Combine(temp, "tone.mp3");
            // The 100 zero bytes are not a real MP3, but the fake mpg123 only logs its arguments.
            File.WriteAllBytes(file, new byte[100]);
            new AudioProcessor().PlayAudio(file);
            Assert.True(StandIn.Until(() => Logged("played.txt").Contains(file), 5000), Logged("played.txt"));
        }

        [Fact]
        public void SpeechAsync_speaks_the_grammar_of_the_event()
        {
            GlobalStatic.voicesuccess = true;
            GlobalStatic.voicesuccessgrammer = "Payment of {amount} received";
            GlobalStatic.voicegender = "male";
            GlobalStatic.voicevolume = 40;
            new VoiceService().SpeechAsync("success", "125.50");
            Assert.True(StandIn.Until(() => Logged("said.txt").Contains("Payment of 125.50 received"), 10000), Logged("said.txt"));
            // Rate 0 gives 175 × 3^0 = 175 words a minute. Male picks en+m3, the first male voice
            // in the stub's list, and volume 40 becomes -a 40.
            Assert.Contains("-v en+m3 -s 175 -a 40", Logged("said.txt"));
        }
    }
}
