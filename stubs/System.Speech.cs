// Stand-in for System.Speech (SpeechSynthesizer and the audio format enums). Mono has no
// System.Speech and the served package is Windows-only, so speech is handed on to Debian's
// espeak-ng: it writes a WAV file (-w; its --stdout gives a broken RIFF length), which is copied
// into the stream set by SetOutputToWaveStream, or played with aplay/paplay when no stream is set.
// Only the members the program calls are here.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace System.Speech.AudioFormat
{
    public enum AudioBitsPerSample { Eight = 8, Sixteen = 16 }

    public enum AudioChannel { Mono = 1, Stereo = 2 }
}

namespace System.Speech.Synthesis
{
    public enum VoiceGender { NotSet, Male, Female, Neutral }

    public enum VoiceAge { NotSet = 0, Child = 10, Teen = 15, Adult = 30, Senior = 65 }

    public class VoiceInfo
    {
        internal VoiceInfo(string name, VoiceGender gender, VoiceAge age, string espeakVoice)
        {
            Name = name;
            Gender = gender;
            Age = age;
            EspeakVoice = espeakVoice;
        }

        public string Name { get; private set; }
        public VoiceGender Gender { get; private set; }
        public VoiceAge Age { get; private set; }
        internal string EspeakVoice { get; private set; }
    }

    public class InstalledVoice
    {
        internal InstalledVoice(VoiceInfo info)
        {
            VoiceInfo = info;
        }

        public VoiceInfo VoiceInfo { get; private set; }
    }

    public class SpeechSynthesizer : IDisposable
    {
        // The voices offered, each an espeak-ng English voice with one of its variants.
        // The first one is the voice used until SelectVoiceByHints picks another.
        private static readonly VoiceInfo[] Voices =
        {
            new VoiceInfo("espeak-ng en+f3", VoiceGender.Female, VoiceAge.Adult, "en+f3"),
            new VoiceInfo("espeak-ng en+m3", VoiceGender.Male, VoiceAge.Adult, "en+m3"),
            new VoiceInfo("espeak-ng en+f5", VoiceGender.Female, VoiceAge.Child, "en+f5"),
            new VoiceInfo("espeak-ng en+grandma", VoiceGender.Female, VoiceAge.Senior, "en+grandma"),
            new VoiceInfo("espeak-ng en+grandpa", VoiceGender.Male, VoiceAge.Senior, "en+grandpa"),
        };

        private int rate;
        private int volume = 100;
        private VoiceInfo voice = Voices[0];
        private Stream output;

        // -10 (slowest) to 10 (fastest); 0 is espeak-ng's usual 175 words a minute.
        public int Rate
        {
            get { return rate; }
            set
            {
                if (value < -10 || value > 10)
                    throw new ArgumentOutOfRangeException("value");
                rate = value;
            }
        }

        // 0 to 100; given to espeak-ng as its amplitude, whose default is also 100.
        public int Volume
        {
            get { return volume; }
            set
            {
                if (value < 0 || value > 100)
                    throw new ArgumentOutOfRangeException("value");
                volume = value;
            }
        }

        public ReadOnlyCollection<InstalledVoice> GetInstalledVoices()
        {
            var list = new List<InstalledVoice>();
            foreach (VoiceInfo v in Voices)
                list.Add(new InstalledVoice(v));
            return list.AsReadOnly();
        }

        // Picks the voice matching most hints (gender counts more than age); NotSet matches any.
        public void SelectVoiceByHints(VoiceGender gender, VoiceAge age)
        {
            int best = -1;
            foreach (VoiceInfo v in Voices)
            {
                int score = 0;
                if (gender == VoiceGender.NotSet || gender == v.Gender)
                    score += 2;
                if (age == VoiceAge.NotSet || age == v.Age)
                    score += 1;
                if (score > best)
                {
                    best = score;
                    voice = v;
                }
            }
        }

        public void SetOutputToWaveStream(Stream audioDestination)
        {
            output = audioDestination;
        }

        public void Speak(string textToSpeak)
        {
            string textFile = Path.GetTempFileName();
            string wavFile = Path.GetTempFileName();
            try
            {
                File.WriteAllText(textFile, textToSpeak ?? "", new UTF8Encoding(false));
                int speed = (int)Math.Round(175 * Math.Pow(3, rate / 10.0));
                speed = Math.Max(80, Math.Min(450, speed));
                string args = string.Format(CultureInfo.InvariantCulture,
                    "-v {0} -s {1} -a {2} -w \"{3}\" -f \"{4}\"",
                    voice.EspeakVoice, speed, volume, wavFile, textFile);
                if (Run("espeak-ng", args) != 0)
                    throw new InvalidOperationException("espeak-ng failed");

                if (output != null)
                {
                    using (FileStream wav = File.OpenRead(wavFile))
                        wav.CopyTo(output);
                }
                else if (OnPath("aplay"))
                {
                    Run("aplay", "-q \"" + wavFile + "\"", true);
                }
                else if (OnPath("paplay"))
                {
                    Run("paplay", "\"" + wavFile + "\"", true);
                }
                // With no player, the speech is only synthesised.
            }
            finally
            {
                File.Delete(textFile);
                File.Delete(wavFile);
            }
        }

        public void SpeakAsync(string textToSpeak)
        {
            Task.Run(() =>
            {
                try { Speak(textToSpeak); }
                catch { }
            });
        }

        public void Dispose()
        {
            output = null;
        }

        private static int Run(string program, string args, bool dropOutput = false)
        {
            var info = new ProcessStartInfo(program, args);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = dropOutput;
            info.RedirectStandardError = dropOutput;
            using (Process p = Process.Start(info))
            {
                if (dropOutput)
                {
                    // Players' complaints about missing sound devices are read and dropped.
                    p.OutputDataReceived += (s, e) => { };
                    p.ErrorDataReceived += (s, e) => { };
                    p.BeginOutputReadLine();
                    p.BeginErrorReadLine();
                }
                p.WaitForExit();
                return p.ExitCode;
            }
        }

        private static bool OnPath(string program)
        {
            string path = Environment.GetEnvironmentVariable("PATH") ?? "";
            foreach (string dir in path.Split(Path.PathSeparator))
            {
                if (dir.Length > 0 && File.Exists(Path.Combine(dir, program)))
                    return true;
            }
            return false;
        }
    }
}
