using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Rendalor.Tests
{
    /// <summary>
    /// Starts the stand-in instrument on a free loopback port for one test.
    /// </summary>
    static class TestInstrument
    {
        public static string Start()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Thread server = new Thread(() => new Instrument.Analyzer().Serve(listener));
            server.IsBackground = true;
            server.Start();
            return "TCPIP0::127.0.0.1::" + ((IPEndPoint)listener.LocalEndpoint).Port + "::SOCKET";
        }
    }
}
