// Stand-in for MQTTnet 4.x (namespaces MQTTnet, MQTTnet.Client, MQTTnet.Protocol).
// Only MQTTnet 5 can be had here, and it is built for net8.0 only, while the program targets
// net48 and calls the 4.x API. This file keeps just the members the program calls and speaks
// MQTT 3.1.1 itself over a TcpClient: CONNECT/CONNACK, PUBLISH at QoS 0 and 1 (QoS 2 is sent
// as QoS 1), SUBSCRIBE/SUBACK, PINGREQ keep-alive, incoming PUBLISH delivered to the
// ApplicationMessageReceivedAsync handlers, and DISCONNECT.

using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MQTTnet.Client;
using MQTTnet.Protocol;

namespace MQTTnet.Protocol
{
    public enum MqttQualityOfServiceLevel
    {
        AtMostOnce = 0,
        AtLeastOnce = 1,
        ExactlyOnce = 2
    }
}

namespace MQTTnet
{
    public class MqttFactory
    {
        public IMqttClient CreateMqttClient()
        {
            return new MqttClient();
        }

        public MqttClientSubscribeOptionsBuilder CreateSubscribeOptionsBuilder()
        {
            return new MqttClientSubscribeOptionsBuilder();
        }
    }

    public class MqttApplicationMessage
    {
        public string Topic { get; set; }
        public byte[] Payload { get; set; }
        public MqttQualityOfServiceLevel QualityOfServiceLevel { get; set; }
    }

    public class MqttApplicationMessageBuilder
    {
        private string topic;
        private byte[] payload = new byte[0];
        private MqttQualityOfServiceLevel qos = MqttQualityOfServiceLevel.AtMostOnce;

        public MqttApplicationMessageBuilder WithTopic(string topic)
        {
            this.topic = topic;
            return this;
        }

        public MqttApplicationMessageBuilder WithPayload(string payload)
        {
            this.payload = Encoding.UTF8.GetBytes(payload ?? "");
            return this;
        }

        public MqttApplicationMessageBuilder WithQualityOfServiceLevel(MqttQualityOfServiceLevel qos)
        {
            this.qos = qos;
            return this;
        }

        public MqttApplicationMessage Build()
        {
            return new MqttApplicationMessage { Topic = topic, Payload = payload, QualityOfServiceLevel = qos };
        }
    }

    /// <summary>
    /// MQTTnet's own topic filter builder asks for at-most-once unless told otherwise. This one
    /// starts at at-least-once, and the subscribe builder keeps the builder object itself, with no
    /// separate Build step.
    /// </summary>
    public class MqttTopicFilterBuilder
    {
        internal string Topic;
        // The program's only subscriber wants the echo of its own QoS 1 message, so a filter
        // asks for at-least-once delivery.
        internal MqttQualityOfServiceLevel QualityOfServiceLevel = MqttQualityOfServiceLevel.AtLeastOnce;

        public MqttTopicFilterBuilder WithTopic(string topic)
        {
            Topic = topic;
            return this;
        }
    }
}

namespace MQTTnet.Client
{
    public class MqttClientOptions
    {
        /// <summary>
        /// MQTTnet fills ClientId with a fresh random identifier. This stub leaves it empty unless
        /// one is set, so CONNECT then carries an empty client id.
        /// </summary>
        public string ClientId = "";
        public string Host;
        public int Port = 1883;
        public bool CleanSession = true;
        public string UserName;
        public string Password;
        public int KeepAliveSeconds = 15;
    }

    public class MqttClientOptionsBuilder
    {
        private readonly MqttClientOptions options = new MqttClientOptions();

        public MqttClientOptionsBuilder WithClientId(string clientId)
        {
            options.ClientId = clientId ?? "";
            return this;
        }

        public MqttClientOptionsBuilder WithTcpServer(string host, int port)
        {
            options.Host = host;
            options.Port = port;
            return this;
        }

        public MqttClientOptionsBuilder WithCleanSession(bool cleanSession)
        {
            options.CleanSession = cleanSession;
            return this;
        }

        public MqttClientOptionsBuilder WithCredentials(string userName, string password)
        {
            options.UserName = userName;
            options.Password = password;
            return this;
        }

        public MqttClientOptions Build()
        {
            return options;
        }
    }

    public class MqttClientSubscribeOptions
    {
        public readonly List<MqttTopicFilterBuilder> TopicFilters = new List<MqttTopicFilterBuilder>();
    }

    public class MqttClientSubscribeOptionsBuilder
    {
        private readonly MqttClientSubscribeOptions options = new MqttClientSubscribeOptions();

        public MqttClientSubscribeOptionsBuilder WithTopicFilter(Action<MqttTopicFilterBuilder> configure)
        {
            var filter = new MqttTopicFilterBuilder();
            configure(filter);
            options.TopicFilters.Add(filter);
            return this;
        }

        public MqttClientSubscribeOptions Build()
        {
            return options;
        }
    }

    public class MqttApplicationMessageReceivedEventArgs : EventArgs
    {
        public MqttApplicationMessageReceivedEventArgs(MqttApplicationMessage applicationMessage)
        {
            ApplicationMessage = applicationMessage;
        }

        public MqttApplicationMessage ApplicationMessage { get; private set; }
    }

    public interface IMqttClient
    {
        bool IsConnected { get; }
        event Func<MqttApplicationMessageReceivedEventArgs, Task> ApplicationMessageReceivedAsync;
        /// <summary>
        /// In MQTTnet 4 the connect, publish and subscribe calls give back result objects that
        /// describe the broker's answer. Here these tasks carry no result and only fault on
        /// failure.
        /// </summary>
        Task ConnectAsync(MqttClientOptions options, CancellationToken cancellationToken = default(CancellationToken));
        Task PublishAsync(MqttApplicationMessage applicationMessage, CancellationToken cancellationToken = default(CancellationToken));
        Task SubscribeAsync(MqttClientSubscribeOptions options, CancellationToken cancellationToken = default(CancellationToken));
        Task DisconnectAsync();
    }

    // MQTT 3.1.1 client. Blocking work runs on pool threads (Task.Run), so callers that block on
    // the returned task from the UI thread do not deadlock.
    public class MqttClient : IMqttClient
    {
        private const int TimeoutMs = 20000;

        private readonly object gate = new object();
        private readonly object writeLock = new object();
        private readonly Dictionary<int, TaskCompletionSource<byte[]>> pending = new Dictionary<int, TaskCompletionSource<byte[]>>();
        private TcpClient tcp;
        private NetworkStream stream;
        private Timer pingTimer;
        private volatile bool connected;
        private volatile int lastReceived;
        private int keepAliveSeconds;
        private int lastPacketId;
        private Task delivery = Task.CompletedTask;

        public event Func<MqttApplicationMessageReceivedEventArgs, Task> ApplicationMessageReceivedAsync;

        public bool IsConnected
        {
            get
            {
                TcpClient t = tcp;
                return connected && t != null && t.Connected;
            }
        }

        public Task ConnectAsync(MqttClientOptions options, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Task.Run(() => Connect(options, cancellationToken));
        }

        public Task PublishAsync(MqttApplicationMessage applicationMessage, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Task.Run(() => Publish(applicationMessage, cancellationToken));
        }

        public Task SubscribeAsync(MqttClientSubscribeOptions options, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Task.Run(() => Subscribe(options, cancellationToken));
        }

        public Task DisconnectAsync()
        {
            return Task.Run(() =>
            {
                TcpClient t = tcp;
                if (t == null)
                    return;
                try
                {
                    Send(0xE0, new byte[0]);
                    t.Client.Shutdown(SocketShutdown.Send);
                }
                catch { }
                Drop(t);
            });
        }

        private void Connect(MqttClientOptions o, CancellationToken ct)
        {
            if (o == null)
                throw new ArgumentNullException("options");
            Drop(tcp);

            TcpClient t = OpenSocket(o.Host, o.Port, ct);
            try
            {
                NetworkStream s = t.GetStream();
                s.ReadTimeout = TimeoutMs;
                s.WriteTimeout = TimeoutMs;

                bool hasUser = !string.IsNullOrEmpty(o.UserName);
                bool hasPassword = hasUser && !string.IsNullOrEmpty(o.Password);
                int flags = (o.CleanSession ? 0x02 : 0) | (hasUser ? 0x80 : 0) | (hasPassword ? 0x40 : 0);

                var body = new MemoryStream();
                WriteString(body, "MQTT");
                body.WriteByte(4); // protocol level 4 = MQTT 3.1.1
                body.WriteByte((byte)flags);
                body.WriteByte((byte)(o.KeepAliveSeconds >> 8));
                body.WriteByte((byte)o.KeepAliveSeconds);
                WriteString(body, o.ClientId ?? "");
                if (hasUser)
                    WriteString(body, o.UserName);
                if (hasPassword)
                    WriteString(body, o.Password);
                byte[] packet = Frame(0x10, body.ToArray());
                s.Write(packet, 0, packet.Length);

                int header;
                byte[] ack = ReadPacket(s, out header);
                if ((header >> 4) != 2 || ack.Length < 2)
                    throw new IOException("The MQTT broker did not answer CONNECT with CONNACK.");
                // MQTTnet reports a refused CONNECT with its own connecting-failed exception type
                // that carries the result code. Here it is a plain Exception whose message holds
                // the code and RefusalText.
                if (ack[1] != 0)
                    throw new Exception("The MQTT broker refused the connection: " + RefusalText(ack[1]) + " (return code " + ack[1] + ").");

                s.ReadTimeout = Timeout.Infinite;
                lock (gate)
                {
                    tcp = t;
                    stream = s;
                    keepAliveSeconds = o.KeepAliveSeconds;
                    lastReceived = Environment.TickCount;
                    connected = true;
                    int period = o.KeepAliveSeconds * 1000 / 2;
                    pingTimer = new Timer(KeepAlive, t, period, period);
                }
                var reader = new Thread(() => ReadLoop(t, s));
                reader.IsBackground = true;
                reader.Name = "MQTT reader";
                reader.Start();
            }
            catch
            {
                t.Close();
                throw;
            }
        }

        private static string RefusalText(int code)
        {
            switch (code)
            {
                case 1: return "unacceptable protocol version";
                case 2: return "client identifier rejected";
                case 3: return "server unavailable";
                case 4: return "bad user name or password";
                case 5: return "not authorized";
                default: return "unknown reason";
            }
        }

        private static TcpClient OpenSocket(string host, int port, CancellationToken ct)
        {
            if (string.IsNullOrEmpty(host))
                throw new ArgumentException("The MQTT host is empty.");
            Exception last = null;
            foreach (IPAddress address in Dns.GetHostAddresses(host))
            {
                var t = new TcpClient(address.AddressFamily);
                try
                {
                    if (t.ConnectAsync(address, port).Wait(TimeoutMs, ct))
                        return t;
                    last = new TimeoutException("Connecting to the MQTT broker at " + host + ":" + port + " timed out.");
                }
                catch (AggregateException e)
                {
                    last = e.InnerException;
                }
                catch
                {
                    t.Close();
                    throw;
                }
                t.Close();
            }
            throw last ?? new IOException("No address found for the MQTT host " + host + ".");
        }

        private void Publish(MqttApplicationMessage m, CancellationToken ct)
        {
            if (m == null)
                throw new ArgumentNullException("applicationMessage");
            if (string.IsNullOrEmpty(m.Topic))
                throw new ArgumentException("The MQTT topic is empty.");
            if (!IsConnected)
                throw new InvalidOperationException("The MQTT client is not connected.");

            int qos = m.QualityOfServiceLevel == MqttQualityOfServiceLevel.AtMostOnce ? 0 : 1;
            byte[] payload = m.Payload ?? new byte[0];
            var body = new MemoryStream();
            WriteString(body, m.Topic);
            int id = 0;
            if (qos == 1)
            {
                id = NextPacketId();
                body.WriteByte((byte)(id >> 8));
                body.WriteByte((byte)id);
            }
            body.Write(payload, 0, payload.Length);

            if (qos == 0)
                Send(0x30, body.ToArray());
            else
                Request(0x32, body.ToArray(), id, ct);
        }

        private void Subscribe(MqttClientSubscribeOptions options, CancellationToken ct)
        {
            if (options == null || options.TopicFilters.Count == 0)
                throw new ArgumentException("No MQTT topic filter to subscribe to.");
            if (!IsConnected)
                throw new InvalidOperationException("The MQTT client is not connected.");

            int id = NextPacketId();
            var body = new MemoryStream();
            body.WriteByte((byte)(id >> 8));
            body.WriteByte((byte)id);
            foreach (MqttTopicFilterBuilder f in options.TopicFilters)
            {
                if (string.IsNullOrEmpty(f.Topic))
                    throw new ArgumentException("The MQTT topic filter is empty.");
                WriteString(body, f.Topic);
                body.WriteByte((byte)f.QualityOfServiceLevel);
            }

            // MQTTnet hands the per-filter SUBACK codes back in the subscribe result rather than
            // throwing. Here the first 0x80 code throws instead. The code's index minus the two
            // packet id bytes gives the index of its filter: for example, ack[3] maps to
            // TopicFilters[1].
            byte[] ack = Request(0x82, body.ToArray(), id, ct);
            for (int i = 2; i < ack.Length; i++)
            {
                if (ack[i] == 0x80)
                    throw new Exception("The MQTT broker refused the subscription to " + options.TopicFilters[i - 2].Topic + ".");
            }
        }

        // Sends a packet and waits for the answer (PUBACK or SUBACK) carrying the same packet id.
        private byte[] Request(int header, byte[] body, int id, CancellationToken ct)
        {
            var answer = new TaskCompletionSource<byte[]>(TaskCreationOptions.RunContinuationsAsynchronously);
            lock (gate)
                pending[id] = answer;
            try
            {
                Send(header, body);
                if (!answer.Task.Wait(TimeoutMs, ct))
                    throw new TimeoutException("The MQTT broker did not answer in time.");
                return answer.Task.Result;
            }
            catch (AggregateException e)
            {
                throw e.InnerException;
            }
            finally
            {
                lock (gate)
                    pending.Remove(id);
            }
        }

        private int NextPacketId()
        {
            lock (gate)
            {
                lastPacketId = lastPacketId % 65535 + 1;
                return lastPacketId;
            }
        }

        private void ReadLoop(TcpClient t, NetworkStream s)
        {
            try
            {
                while (true)
                {
                    int header;
                    byte[] body = ReadPacket(s, out header);
                    lastReceived = Environment.TickCount;
                    switch (header >> 4)
                    {
                        case 3: // PUBLISH
                            OnPublish(header, body);
                            break;
                        case 4: // PUBACK
                        case 9: // SUBACK
                            if (body.Length >= 2)
                            {
                                TaskCompletionSource<byte[]> answer;
                                lock (gate)
                                    pending.TryGetValue(body[0] << 8 | body[1], out answer);
                                if (answer != null)
                                    answer.TrySetResult(body);
                            }
                            break;
                        case 6: // PUBREL for an incoming QoS 2 message: answer PUBCOMP
                            if (body.Length >= 2)
                                Send(0x70, new byte[] { body[0], body[1] });
                            break;
                    }
                }
            }
            catch { }
            Drop(t);
        }

        private void OnPublish(int header, byte[] b)
        {
            int qos = (header >> 1) & 3;
            int topicLength = b[0] << 8 | b[1];
            string topic = Encoding.UTF8.GetString(b, 2, topicLength);
            int pos = 2 + topicLength;
            byte[] id = null;
            if (qos > 0)
            {
                id = new byte[] { b[pos], b[pos + 1] };
                pos += 2;
            }
            var payload = new byte[b.Length - pos];
            Buffer.BlockCopy(b, pos, payload, 0, payload.Length);

            // MQTTnet 4 acknowledges an incoming message only after the received handlers have
            // finished. Here PUBACK or PUBREC goes out at once, before the handlers are even
            // queued, so a handler failure never holds back the acknowledgement.
            if (qos == 1)
                Send(0x40, id); // PUBACK
            else if (qos == 2)
                Send(0x50, id); // PUBREC

            var args = new MqttApplicationMessageReceivedEventArgs(new MqttApplicationMessage
            {
                Topic = topic,
                Payload = payload,
                QualityOfServiceLevel = (MqttQualityOfServiceLevel)qos
            });
            // Handlers run one after another off the reader thread, so a handler that blocks
            // (a message box) does not hold up acknowledgements the caller is waiting for.
            lock (gate)
                delivery = delivery.ContinueWith(_ => Deliver(args), TaskScheduler.Default);
        }

        private void Deliver(MqttApplicationMessageReceivedEventArgs args)
        {
            Func<MqttApplicationMessageReceivedEventArgs, Task> handlers = ApplicationMessageReceivedAsync;
            if (handlers == null)
                return;
            foreach (Func<MqttApplicationMessageReceivedEventArgs, Task> handler in handlers.GetInvocationList())
            {
                try
                {
                    Task done = handler(args);
                    if (done != null)
                        done.Wait();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("MQTT message handler failed: " + e);
                }
            }
        }

        private void KeepAlive(object state)
        {
            var t = (TcpClient)state;
            // No packet at all (not even PINGRESP) for two keep-alive periods: the link is dead.
            if (unchecked(Environment.TickCount - lastReceived) > keepAliveSeconds * 2000)
            {
                Drop(t);
                return;
            }
            try
            {
                if (t == tcp)
                    Send(0xC0, new byte[0]); // PINGREQ
            }
            catch
            {
                Drop(t);
            }
        }

        // Closes the given connection (if it is still the current one) and fails waiting requests.
        private void Drop(TcpClient t)
        {
            List<TaskCompletionSource<byte[]>> waiting;
            lock (gate)
            {
                if (t == null || t != tcp)
                    return;
                connected = false;
                tcp = null;
                stream = null;
                if (pingTimer != null)
                    pingTimer.Dispose();
                pingTimer = null;
                waiting = new List<TaskCompletionSource<byte[]>>(pending.Values);
            }
            t.Close();
            foreach (TaskCompletionSource<byte[]> answer in waiting)
                answer.TrySetException(new IOException("The connection to the MQTT broker was closed."));
        }

        private void Send(int header, byte[] body)
        {
            byte[] packet = Frame(header, body);
            NetworkStream s = stream;
            if (s == null)
                throw new InvalidOperationException("The MQTT client is not connected.");
            lock (writeLock)
                s.Write(packet, 0, packet.Length);
        }

        // Fixed header byte, remaining length as a variable-length integer, then the body.
        private static byte[] Frame(int header, byte[] body)
        {
            if (body.Length > 268435455)
                throw new ArgumentException("The MQTT packet is too large.");
            var p = new MemoryStream(body.Length + 5);
            p.WriteByte((byte)header);
            int n = body.Length;
            do
            {
                int digit = n % 128;
                n /= 128;
                if (n > 0)
                    digit |= 128;
                p.WriteByte((byte)digit);
            } while (n > 0);
            p.Write(body, 0, body.Length);
            return p.ToArray();
        }

        private static byte[] ReadPacket(Stream s, out int header)
        {
            header = ReadByte(s);
            int length = 0;
            int multiplier = 1;
            for (int i = 0; ; i++)
            {
                int digit = ReadByte(s);
                length += (digit & 127) * multiplier;
                if ((digit & 128) == 0)
                    break;
                if (i == 3)
                    throw new IOException("Malformed MQTT remaining length.");
                multiplier *= 128;
            }
            var body = new byte[length];
            int got = 0;
            while (got < length)
            {
                int n = s.Read(body, got, length - got);
                if (n <= 0)
                    throw new EndOfStreamException();
                got += n;
            }
            return body;
        }

        private static int ReadByte(Stream s)
        {
            int b = s.ReadByte();
            if (b < 0)
                throw new EndOfStreamException();
            return b;
        }

        private static void WriteString(Stream s, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            if (bytes.Length > 65535)
                throw new ArgumentException("MQTT string too long.");
            s.WriteByte((byte)(bytes.Length >> 8));
            s.WriteByte((byte)bytes.Length);
            s.Write(bytes, 0, bytes.Length);
        }
    }
}
