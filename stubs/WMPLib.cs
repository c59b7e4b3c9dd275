// Stand-in for WMPLib's WindowsMediaPlayer (a Windows COM control, not available here).
// Playing is handed on to Debian's mpg123: play() starts "mpg123 -q -o pulse,alsa,oss <URL>"
// and stop() kills that process by its id. A new player starts nothing until play() is called.
// The output modules are named because, with no sound device, mpg123's own choice falls
// through to modules that hang busy and ignore SIGTERM; with the list it exits at once.
// Only the members the program calls are here; the small mpg123 helper is shared with
// the DirectShowLib stand-in.
using System;
using System.Diagnostics;

namespace WMPLib
{
    public class WindowsMediaPlayer
    {
        private Process process;

        public string URL { get; set; }

        // The player is its own controls object.
        public WindowsMediaPlayer controls { get { return this; } }

        public void play()
        {
            stop();
            if (!string.IsNullOrEmpty(URL))
                process = Mpg123.Start(URL);
        }

        public void stop()
        {
            Mpg123.Stop(process);
            process = null;
        }
    }

    // Starts mpg123 on a file and stops it again; used by both player stand-ins.
    internal static class Mpg123
    {
        public static Process Start(string path)
        {
            // The program names files the Windows way; mpg123 needs the path with slashes.
            if (System.IO.File.Exists(path.Replace('\\', '/')))
            {
                path = path.Replace('\\', '/');
            }
            var info = new ProcessStartInfo("mpg123",
                "-q -o pulse,alsa,oss \"" + path.Replace("\"", "\\\"") + "\"");
            info.UseShellExecute = false;
            // Its complaints about missing sound devices are read and dropped.
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            Process process = Process.Start(info);
            process.OutputDataReceived += (s, e) => { };
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            return process;
        }

        public static void Stop(Process process)
        {
            if (process == null)
                return;
            try
            {
                if (!process.HasExited)
                    Process.GetProcessById(process.Id).Kill();
            }
            catch (InvalidOperationException) { }
            catch (ArgumentException) { }
            process.Dispose();
        }
    }
}
