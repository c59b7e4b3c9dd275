// Stand-in for the RJCP.IO.Ports serial library (SerialPortStream), which is not available for
// net48 here. It has only the members the program calls. Open() sets the device up with Debian's
// `stty` (raw, no echo, the baud rate, 8N1), then opens the device file (a tty or a pty slave) with
// one FileStream for reading and one for writing, so a waiting read never holds up a write. A
// background thread reads into a buffer that ReadExisting/ReadLine take from (Latin-1 text) and
// raises DataReceived whenever bytes arrive. Mono's System.IO.Ports.SerialPort is not used because it
// cannot open a pty and never raises DataReceived.
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace RJCP.IO.Ports
{
    public enum Parity
    {
        None
    }

    public enum StopBits
    {
        One
    }

    public class SerialDataReceivedEventArgs : EventArgs
    {
    }

    public class SerialPortStream : IDisposable
    {
        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        private readonly string port;
        private readonly int baud;
        private readonly int dataBits;
        private readonly object bufferLock = new object();
        private readonly StringBuilder buffer = new StringBuilder();
        private FileStream readStream;
        private FileStream writeStream;
        private Thread reader;
        private volatile bool stopping;
        private bool rts;
        private bool dtr;

        public event EventHandler<SerialDataReceivedEventArgs> DataReceived;

        public SerialPortStream(string port, int baud, int dataBits, Parity parity, StopBits stopBits)
        {
            this.port = port;
            this.baud = baud;
            this.dataBits = dataBits;
            ReadTimeout = Timeout.Infinite;
            WriteTimeout = Timeout.Infinite;
        }

        public bool IsOpen { get; private set; }
        public bool IsDisposed { get; private set; }
        public int ReadTimeout { get; set; }
        // Writes go straight to the device file and are not timed.
        public int WriteTimeout { get; set; }
        public int ReadBufferSize { get; set; }
        public int WriteBufferSize { get; set; }

        public bool RtsEnable
        {
            get { return rts; }
            set { rts = value; SetModemLine(TIOCM_RTS, value); }
        }

        public bool DtrEnable
        {
            get { return dtr; }
            set { dtr = value; SetModemLine(TIOCM_DTR, value); }
        }

        public void Open()
        {
            if (IsDisposed) throw new ObjectDisposedException("SerialPortStream");
            if (IsOpen) throw new InvalidOperationException("The port is already open.");

            // min 0 time 1: a read returns after at most 0.1 s, so the reader thread can stop.
            Stty("-F " + port + " raw -echo clocal -crtscts -parenb -cstopb cs" + dataBits + " " + baud + " min 0 time 1");

            readStream = new FileStream(port, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
            try
            {
                writeStream = new FileStream(port, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
            }
            catch
            {
                readStream.Dispose();
                readStream = null;
                throw;
            }
            lock (bufferLock) buffer.Length = 0;
            IsOpen = true;
            SetModemLine(TIOCM_RTS, rts);
            SetModemLine(TIOCM_DTR, dtr);

            stopping = false;
            reader = new Thread(ReadLoop);
            reader.IsBackground = true;
            reader.Name = "SerialPortStream " + port;
            reader.Start();
        }

        public void Close()
        {
            if (!IsOpen) return;
            IsOpen = false;
            stopping = true;
            if (reader != null && reader != Thread.CurrentThread) reader.Join(2000);
            reader = null;
            try { writeStream.Dispose(); } catch { }
            try { readStream.Dispose(); } catch { }
            writeStream = null;
            readStream = null;
            lock (bufferLock) Monitor.PulseAll(bufferLock);
        }

        public void Dispose()
        {
            Close();
            IsDisposed = true;
        }

        public void Write(byte[] data, int offset, int count)
        {
            FileStream s = OpenWriteStream();
            s.Write(data, offset, count);
            s.Flush();
        }

        public void Write(string text)
        {
            byte[] data = Latin1.GetBytes(text);
            Write(data, 0, data.Length);
        }

        public void WriteByte(byte value)
        {
            FileStream s = OpenWriteStream();
            s.WriteByte(value);
            s.Flush();
        }

        public void WriteLine(string text)
        {
            Write(text + "\n");
        }

        /// <summary>Takes everything received so far; "" when nothing is waiting.</summary>
        public string ReadExisting()
        {
            lock (bufferLock)
            {
                string text = buffer.ToString();
                buffer.Length = 0;
                return text;
            }
        }

        /// <summary>Waits up to ReadTimeout for a "\n" and returns the text before it.</summary>
        public string ReadLine()
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(ReadTimeout < 0 ? 0 : ReadTimeout);
            lock (bufferLock)
            {
                while (true)
                {
                    if (!IsOpen) throw new InvalidOperationException("The port is closed.");
                    string text = buffer.ToString();
                    int nl = text.IndexOf('\n');
                    if (nl >= 0)
                    {
                        buffer.Remove(0, nl + 1);
                        return text.Substring(0, nl);
                    }
                    if (ReadTimeout < 0)
                    {
                        Monitor.Wait(bufferLock);
                    }
                    else
                    {
                        int left = (int)(end - DateTime.UtcNow).TotalMilliseconds;
                        if (left <= 0) throw new TimeoutException("No line received within the read timeout.");
                        Monitor.Wait(bufferLock, left);
                    }
                }
            }
        }

        private FileStream OpenWriteStream()
        {
            FileStream s = writeStream;
            if (!IsOpen || s == null) throw new InvalidOperationException("The port is closed.");
            return s;
        }

        private void ReadLoop()
        {
            byte[] data = new byte[4096];
            FileStream s = readStream;
            while (!stopping)
            {
                int n;
                try
                {
                    n = s.Read(data, 0, data.Length);
                }
                catch
                {
                    // The device went away (a pty whose other side closed gives EIO); keep trying
                    // until the port is closed.
                    Thread.Sleep(100);
                    continue;
                }
                if (n <= 0 || stopping) continue;
                lock (bufferLock)
                {
                    buffer.Append(Latin1.GetString(data, 0, n));
                    Monitor.PulseAll(bufferLock);
                }
                EventHandler<SerialDataReceivedEventArgs> handler = DataReceived;
                if (handler != null)
                {
                    try { handler(this, new SerialDataReceivedEventArgs()); } catch { }
                }
            }
        }

        private static void Stty(string args)
        {
            ProcessStartInfo info = new ProcessStartInfo("stty", args);
            info.UseShellExecute = false;
            info.RedirectStandardError = true;
            info.RedirectStandardOutput = true;
            using (Process p = Process.Start(info))
            {
                string error = p.StandardError.ReadToEnd();
                p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0) throw new IOException("stty " + args + ": " + error.Trim());
            }
        }

        // Modem line control on a real tty; a pty has no modem lines, so failures are ignored.
        private const int TIOCMBIS = 0x5416;
        private const int TIOCMBIC = 0x5417;
        private const int TIOCM_DTR = 0x002;
        private const int TIOCM_RTS = 0x004;

        [DllImport("libc", SetLastError = true)]
        private static extern int ioctl(int fd, UIntPtr request, ref int arg);

        private void SetModemLine(int line, bool on)
        {
            FileStream s = writeStream;
            if (!IsOpen || s == null) return;
            try
            {
                int bits = line;
                ioctl(s.SafeFileHandle.DangerousGetHandle().ToInt32(), new UIntPtr((uint)(on ? TIOCMBIS : TIOCMBIC)), ref bits);
            }
            catch { }
        }
    }
}
