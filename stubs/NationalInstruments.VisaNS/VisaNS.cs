// Replacement for the NI-VISA .NET API (NationalInstruments.VisaNS), which no package registry
// serves. It holds only the members that Demo.RemoteComm calls and does real I/O for raw socket
// resources "TCPIP<n>::<host>::<port>::SOCKET" over TCP; any other resource cannot be opened.
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

namespace NationalInstruments.VisaNS
{
    /// <summary>
    /// Lock mode asked for when a resource is opened; a socket resource takes no lock.
    /// </summary>
    public enum AccessModes
    {
        NoLock
    }

    /// <summary>
    /// Opens resources and lists the ones configured in the environment variable VISA_RESOURCES
    /// (separated by ';').
    /// </summary>
    public class ResourceManager
    {
        private static readonly ResourceManager localManager = new ResourceManager();
        private static readonly Regex socketResource = new Regex(@"^TCPIP\d*::([^:]+)::(\d+)::SOCKET$", RegexOptions.IgnoreCase);

        public static ResourceManager GetLocalManager()
        {
            return localManager;
        }

        /// <summary>
        /// Connects to the resource within timeout milliseconds.
        /// </summary>
        public MessageBasedSession Open(string resource, AccessModes mode, int timeout)
        {
            Match m = socketResource.Match(resource ?? string.Empty);
            if (!m.Success)
            {
                throw new ArgumentException("VISA: resource '" + resource + "' is not a raw socket resource (TCPIP0::<host>::<port>::SOCKET).");
            }
            TcpClient client = new TcpClient();
            try
            {
                if (!client.ConnectAsync(m.Groups[1].Value, int.Parse(m.Groups[2].Value)).Wait(timeout))
                {
                    throw new TimeoutException("timeout");
                }
            }
            catch (Exception ex)
            {
                client.Close();
                Exception inner = (ex is AggregateException) ? ex.InnerException : ex;
                throw new IOException("VISA: cannot open resource '" + resource + "': " + inner.Message, inner);
            }
            return new MessageBasedSession(client);
        }

        /// <summary>
        /// Gives the configured resources that match expression, where '?' stands for one
        /// character and '*' for any run of characters.
        /// </summary>
        public string[] FindResources(string expression)
        {
            string pattern = "^" + Regex.Escape(expression).Replace(@"\?", ".").Replace(@"\*", ".*") + "$";
            string configured = Environment.GetEnvironmentVariable("VISA_RESOURCES") ?? string.Empty;
            return configured.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => s.Trim())
                .Where(s => Regex.IsMatch(s, pattern, RegexOptions.IgnoreCase))
                .ToArray();
        }
    }

    /// <summary>
    /// A session on an open socket resource.
    /// </summary>
    public class MessageBasedSession : IDisposable
    {
        private TcpClient client;
        private NetworkStream stream;

        internal MessageBasedSession(TcpClient client)
        {
            this.client = client;
            stream = client.GetStream();
            Timeout = 2000;
            TerminationCharacter = 0x0A;
        }

        public bool TerminationCharacterEnabled { get; set; }

        public byte TerminationCharacter { get; set; }

        /// <summary>
        /// Read timeout in milliseconds.
        /// </summary>
        public int Timeout { get; set; }

        /// <summary>
        /// Drops the input that has arrived and not been read.
        /// </summary>
        public void Clear()
        {
            byte[] drop = new byte[4096];
            while (client.Available > 0)
            {
                stream.Read(drop, 0, Math.Min(drop.Length, client.Available));
            }
        }

        public void Write(string data)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(data);
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Reads up to and including a line feed, or the termination character when that is
        /// enabled.
        /// </summary>
        public string ReadString()
        {
            byte end = TerminationCharacterEnabled ? TerminationCharacter : (byte)0x0A;
            StringBuilder text = new StringBuilder();
            stream.ReadTimeout = Timeout;
            int b;
            do
            {
                b = stream.ReadByte();
                if (b < 0)
                {
                    throw new IOException("VISA: the connection was closed by the instrument.");
                }
                text.Append((char)b);
            } while (b != end);
            return text.ToString();
        }

        /// <summary>
        /// Reads exactly count bytes; throws when they do not arrive within Timeout.
        /// </summary>
        public byte[] ReadByteArray(int count)
        {
            byte[] data = new byte[count];
            stream.ReadTimeout = Timeout;
            for (int read = 0; read < count; )
            {
                int n = stream.Read(data, read, count - read);
                if (n <= 0)
                {
                    throw new IOException("VISA: the connection was closed by the instrument.");
                }
                read += n;
            }
            return data;
        }

        public void Dispose()
        {
            client.Close();
        }
    }
}
