using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using MQTTnet;
using MQTTnet.Client;
using Xunit;

// GlobalStatic is the program's shared state: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: QrDisplayTray.Tests.NoWindowsFormsContext]

namespace QrDisplayTray.Tests
{
    /// <summary>
    /// The program's forms are created on xunit's threads, which run no message loop. A
    /// WindowsFormsSynchronizationContext that a form's creation installs there would hold
    /// forever what is posted to it: the end of the program's async voice prompt, and xunit's
    /// own continuations, which wait for it. Before each test none is installed any more, and
    /// one already on the thread (from a form created before the first test began) is removed.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class NoWindowsFormsContextAttribute : Xunit.Sdk.BeforeAfterTestAttribute
    {
        public override void Before(MethodInfo methodUnderTest)
        {
            WindowsFormsSynchronizationContext.AutoInstall = false;
            if (SynchronizationContext.Current is WindowsFormsSynchronizationContext)
            {
                SynchronizationContext.SetSynchronizationContext(null);
            }
        }
    }

    /// <summary>
    /// Starts the stand-ins of stubs/ (and mosquitto) for a test and stops them again.
    /// </summary>
    public class StandIn : IDisposable
    {
        public static readonly string Root = FindRoot();
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "qrtest-" + Guid.NewGuid().ToString("N"));
        public string Address;
        public int Port;
        public readonly List<string> Messages = new List<string>();
        private Process process;
        private IMqttClient subscriber;

        private static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            }
            return dir;
        }

        public static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private StandIn Start(string file, string arguments, Func<bool> ready)
        {
            Directory.CreateDirectory(Dir);
            process = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false });
            Assert.True(Until(ready, 10000), file + " " + arguments + " did not start");
            return this;
        }

        /// <summary>The serial display on a pty; Address is the COM port to open.</summary>
        public static StandIn SerialDisplay()
        {
            StandIn s = new StandIn();
            s.Address = Path.Combine(s.Dir, "tty");
            return s.Start("python3", Path.Combine(Root, "stubs", "serial_display.py") + " --link " + s.Address + " --dir " + s.Dir, () => File.Exists(s.Address));
        }

        /// <summary>The WiFi display; Address is the display API address.</summary>
        public static StandIn WifiDisplay()
        {
            return Server(Path.Combine(Root, "stubs", "wifi_display.py"), s => " --port " + s.Port + " --dir " + s.Dir);
        }

        /// <summary>The web text-to-MP3 service.</summary>
        public static StandIn TtsServer()
        {
            return Server(Path.Combine(Root, "stubs", "tts_server.py"), s => " --port " + s.Port);
        }

        /// <summary>Debian's mosquitto broker on 127.0.0.1.</summary>
        public static StandIn Mosquitto()
        {
            StandIn s = new StandIn { Port = FreePort() };
            Directory.CreateDirectory(s.Dir);
            File.WriteAllText(Path.Combine(s.Dir, "mosquitto.conf"), "listener " + s.Port + " 127.0.0.1\nallow_anonymous true\n");
            s.Address = "127.0.0.1";
            return s.Start("mosquitto", "-c " + Path.Combine(s.Dir, "mosquitto.conf"), () => Accepts(s.Port));
        }

        private static StandIn Server(string script, Func<StandIn, string> arguments)
        {
            StandIn s = new StandIn { Port = FreePort() };
            s.Address = "http://127.0.0.1:" + s.Port;
            return s.Start("python3", script + arguments(s), () => Accepts(s.Port));
        }

        private static bool Accepts(int port)
        {
            try
            {
                using (TcpClient client = new TcpClient("127.0.0.1", port))
                {
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        public static bool Until(Func<bool> condition, int milliseconds)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    return false;
                }
                Thread.Sleep(50);
            }
            return true;
        }

        /// <summary>On the broker: keeps every message published to topic in Messages.</summary>
        public StandIn Subscribe(string topic)
        {
            MqttFactory factory = new MqttFactory();
            subscriber = factory.CreateMqttClient();
            subscriber.ApplicationMessageReceivedAsync += e =>
            {
                lock (Messages) Messages.Add(Encoding.UTF8.GetString(e.ApplicationMessage.Payload));
                return Task.CompletedTask;
            };
            subscriber.ConnectAsync(new MqttClientOptionsBuilder().WithClientId("tests").WithTcpServer(Address, Port).Build()).Wait();
            subscriber.SubscribeAsync(factory.CreateSubscribeOptionsBuilder().WithTopicFilter(f => f.WithTopic(topic)).Build()).Wait();
            return this;
        }

        /// <summary>
        /// Waits for a log line of one of the kinds ("jpeg ", "frame ", "file ") and gives the
        /// file the last such line names.
        /// </summary>
        public string Received(params string[] kinds)
        {
            string line = null;
            Until(() => (line = Log.Split('\n').LastOrDefault(l => kinds.Any(l.StartsWith))) != null, 15000);
            Assert.NotNull(line);
            return Path.Combine(Dir, line.Trim().Split(' ').Last());
        }

        /// <summary>What the stand-in has logged so far.</summary>
        public string Log
        {
            get
            {
                string path = Path.Combine(Dir, "log.txt");
                return File.Exists(path) ? File.ReadAllText(path) : "";
            }
        }

        /// <summary>Waits until the log holds text and returns the log.</summary>
        public string WaitFor(string text, int milliseconds = 15000)
        {
            Until(() => Log.Contains(text), milliseconds);
            Assert.Contains(text, Log);
            return Log;
        }

        public void Dispose()
        {
            subscriber?.DisconnectAsync().Wait(5000);
            try
            {
                process.Kill();
                process.WaitForExit(5000);
            }
            catch (InvalidOperationException)
            {
            }
            try
            {
                Directory.Delete(Dir, true);
            }
            catch (IOException)
            {
            }
        }
    }

    /// <summary>
    /// Closes the message boxes the program shows (they are modal and would block a test),
    /// as a user answering them would, and keeps their texts, read from Mono's message box form.
    /// </summary>
    public sealed class MessageBoxes : IDisposable
    {
        private readonly List<Form> seen = new List<Form>();
        public readonly List<string> Texts = new List<string>();
        private readonly System.Threading.Timer timer;

        public MessageBoxes()
        {
            timer = new System.Threading.Timer(_ => CloseAll(), null, 200, 200);
        }

        private void CloseAll()
        {
            try
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().ToArray())
                {
                    if (box.GetType().Name == "MessageBoxForm" && !seen.Contains(box))
                    {
                        seen.Add(box);
                        lock (Texts)
                        {
                            Texts.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                        }
                        box.BeginInvoke(new Action(box.Close));
                    }
                }
            }
            catch (InvalidOperationException)
            {
            }
        }

        public bool Shown(string text)
        {
            lock (Texts)
            {
                return Texts.Any(t => t.Contains(text));
            }
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
