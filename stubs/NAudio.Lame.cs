// Stand-in for NAudio.Lame (LAMEPreset and LameMP3FileWriter), which is not served here.
// The audio written in is kept in memory; on Dispose it is put in a temporary WAV file (with
// the writer's WaveFormat) and handed on to Debian's lame, and the MP3 it makes is written to
// the output stream, which is left open for the caller.
// Only the members the program calls are here.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using NAudio.Wave;

namespace NAudio.Lame
{
    // V0..V9 are lame's -V levels; VBR_n is a quality percentage (VBR_100 best, like V0);
    // ABR_n is an average bitrate; the named ones are lame's --preset names.
    public enum LAMEPreset
    {
        V0, V1, V2, V3, V4, V5, V6, V7, V8, V9,
        VBR_10, VBR_20, VBR_30, VBR_40, VBR_50, VBR_60, VBR_70, VBR_80, VBR_90, VBR_100,
        ABR_32, ABR_64, ABR_96, ABR_128, ABR_160, ABR_192, ABR_256, ABR_320,
        MEDIUM, STANDARD, EXTREME, INSANE,
    }

    public class LameMP3FileWriter : Stream
    {
        private readonly Stream output;
        private readonly WaveFormat format;
        private readonly LAMEPreset preset;
        private MemoryStream pcm = new MemoryStream();

        public LameMP3FileWriter(Stream outStream, WaveFormat format, LAMEPreset quality)
        {
            if (outStream == null)
                throw new ArgumentNullException("outStream");
            output = outStream;
            this.format = format;
            preset = quality;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (pcm == null)
                throw new ObjectDisposedException("LameMP3FileWriter");
            pcm.Write(buffer, offset, count);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && pcm != null)
            {
                byte[] data = pcm.ToArray();
                pcm = null;
                Encode(data);
            }
            base.Dispose(disposing);
        }

        private void Encode(byte[] data)
        {
            string wavFile = Path.GetTempFileName();
            string mp3File = Path.GetTempFileName();
            try
            {
                using (var wav = new WaveFileWriter(wavFile, format))
                    wav.Write(data, 0, data.Length);
                string args = string.Format("--quiet -m {0} {1} \"{2}\" \"{3}\"",
                    format.Channels == 1 ? "m" : "j", PresetArgs(), wavFile, mp3File);
                var info = new ProcessStartInfo("lame", args);
                info.UseShellExecute = false;
                using (Process p = Process.Start(info))
                {
                    p.WaitForExit();
                    if (p.ExitCode != 0)
                        throw new IOException("lame failed with exit code " + p.ExitCode);
                }
                byte[] mp3 = File.ReadAllBytes(mp3File);
                output.Write(mp3, 0, mp3.Length);
            }
            finally
            {
                File.Delete(wavFile);
                File.Delete(mp3File);
            }
        }

        private string PresetArgs()
        {
            string name = preset.ToString();
            if (name.StartsWith("VBR_"))
                return "-V " + (100 - int.Parse(name.Substring(4), CultureInfo.InvariantCulture)) / 10;
            if (name.StartsWith("ABR_"))
                return "--abr " + name.Substring(4);
            if (name.StartsWith("V"))
                return "-V " + name.Substring(1);
            return "--preset " + name.ToLowerInvariant();
        }

        public override bool CanRead { get { return false; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return pcm != null; } }
        public override long Length { get { throw new NotSupportedException(); } }
        public override long Position
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }
        public override void Flush() { }
        public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }
    }
}
