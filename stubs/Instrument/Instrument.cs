// Stand-in for the signal analyzer, which is a device and is not rebuilt: a small SCPI server on
// the loopback address that takes the commands the Demo program sends, so that its own code runs
// end to end. It measures nothing: DATA? gives samples that show which ones were asked for.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

namespace Instrument
{
    /// <summary>
    /// Serves one client at a time; commands end in a line feed and are case-insensitive.
    /// </summary>
    public class Analyzer
    {
        private const string DataTypeError = "-104,\"Data type error\"";
        private static readonly Regex number = new Regex(@"^[+-]?(\d+\.?\d*|\.\d+)([eE][+-]?\d+)?\s*(Hz|kHz|MHz|GHz|s|ms|us)?$", RegexOptions.IgnoreCase);
        private static readonly HashSet<string> accepted = new HashSet<string>
        {
            "INIT:MODE:SING", "TRAC:MODE NONE", "INIT", "FORM REAL,32", "FORM:BORD SWAP", "SYST:LANG SCPI"
        };

        private string application = "CONFIG";
        private HashSet<string> loaded = new HashSet<string>();
        private Queue<string> errors = new Queue<string>();

        /// <summary>
        /// Listens on 127.0.0.1 at the port given (5025 when none).
        /// </summary>
        public static void Main(string[] args)
        {
            int port = (args.Length > 0) ? int.Parse(args[0]) : 5025;
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("Instrument stand-in at TCPIP0::127.0.0.1::" + port + "::SOCKET");
            new Analyzer().Serve(listener);
        }

        public void Serve(TcpListener listener)
        {
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                {
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    try
                    {
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            byte[] reply = Execute(line.Trim());
                            if (reply != null)
                            {
                                stream.Write(reply, 0, reply.Length);
                            }
                        }
                    }
                    catch (IOException)
                    {
                        // The client went away; wait for the next one.
                    }
                }
            }
        }

        private byte[] Execute(string command)
        {
            int space = command.IndexOf(' ');
            string header = ((space < 0) ? command : command.Substring(0, space)).ToUpperInvariant();
            string arg = (space < 0) ? string.Empty : command.Substring(space + 1).Trim().ToUpperInvariant();
            switch (header)
            {
                case "*CLS":
                    errors.Clear();
                    return null;
                case "*OPC?":
                    return Reply("1");
                case "SYST:ERR?":
                    return Reply((errors.Count > 0) ? errors.Dequeue() : "0,\"No error\"");
                case "INST?":
                    return Reply(application);
                case "SYST:HARD:OPT:CAT?":
                    // A stand-in has no purchased option.
                    return Reply(string.Empty);
                case "INST":
                    if (arg == "CONFIG" || loaded.Contains(arg))
                        application = arg;
                    else
                        errors.Enqueue("-224,\"Illegal parameter value\"");
                    return null;
                case "SYST:APPL:LOAD":
                    loaded.Add(arg);
                    return null;
                case "FREQ:SPAN":
                case "FREQ:CENT":
                case "POW:ATT":
                case "SWE:TIME":
                    if (!number.IsMatch(arg))
                        errors.Enqueue(DataTypeError);
                    return null;
                case "POW:GAIN":
                    if (arg != "ON" && arg != "OFF")
                        errors.Enqueue(DataTypeError);
                    return null;
                case "DATA?":
                    return Data(arg);
            }
            if (!accepted.Contains(command.ToUpperInvariant()))
                errors.Enqueue("-113,\"Undefined header\"");
            return null;
        }

        /// <summary>
        /// "DATA? start,count" gives a definite-length block of count I/Q pairs as little-endian
        /// 32-bit floats, where sample k has I = start+k and Q = -(start+k).
        /// </summary>
        private byte[] Data(string arg)
        {
            string[] parts = arg.Split(',');
            long start, count;
            if (parts.Length != 2 || !long.TryParse(parts[0], out start) || !long.TryParse(parts[1], out count) || start < 0 || count < 0)
            {
                errors.Enqueue(DataTypeError);
                return null;
            }
            string length = (count * 8).ToString();
            byte[] header = Encoding.ASCII.GetBytes("#" + length.Length + length);
            byte[] block = new byte[header.Length + count * 8];
            header.CopyTo(block, 0);
            for (long k = 0; k < count; k++)
            {
                BitConverter.GetBytes((float)(start + k)).CopyTo(block, header.Length + k * 8);
                BitConverter.GetBytes(-(float)(start + k)).CopyTo(block, header.Length + k * 8 + 4);
            }
            return block;
        }

        private static byte[] Reply(string text)
        {
            return Encoding.ASCII.GetBytes(text + "\n");
        }
    }
}
