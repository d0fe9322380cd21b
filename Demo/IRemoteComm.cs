using System;
using System.Windows.Forms;

using NationalInstruments.VisaNS;
using System.Runtime.InteropServices; //for Marshal


namespace Demo
{
    /// <summary>
    /// An interface to handle the communication between PC and instruments (for LAN and VISA)
    /// </summary>
    public interface IRemoteComm : System.IDisposable
    {
        /// <summary>
        /// VISA or socket "Timeout" property
        /// </summary>
        int TimeOut
        {
            set;
            get;
        }

        /// <summary>
        /// Send a remote command
        /// </summary>
        /// <param name="cmd">Command</param>
        void Send(string cmd);

        /// <summary>
        /// Send a query command
        /// </summary>
        /// <param name="cmd">Command</param>
        /// <param name="precmd">Previously issued command</param>
        /// <returns>Query result</returns>
        string Query(string cmd, string precmd);

        /// <summary>
        /// Read binary response
        /// </summary>
        /// <param name="datasize">Data size</param>
        /// <returns></returns>
        byte[] SessionReadByteArray(Int32 datasize);

        /// <summary>
        /// Initialization
        /// </summary>
        /// <param name="resource">Device resource</param>
        /// <returns></returns>
        bool Initialize(string resource);
    }
}
