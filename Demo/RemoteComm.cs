/*
 * Wraps an NI-VISA message-based session for sending text commands to an instrument and reading
 * its replies. Timeout and termination settings are held in fields until Initialize opens the
 * resource and applies them. After that, Send, Query and SessionReadByteArray use the open
 * session, and Dispose releases it. Failures are reported by returning false or "error" and, in
 * several paths, by writing StreamingDemo.ErrorMsg.
 */
using System;
using System.Windows.Forms;
using NationalInstruments.VisaNS;

namespace Demo
{
	public class RemoteComm : IRemoteComm, IDisposable
	{
		private MessageBasedSession messageBasedSession;
		private int timeout;
        private bool terminationEnabled;
        private byte terminationByte;

		public int TimeOut
		{
			get
			{
				return timeout;
			}
			set
			{
				timeout = value;
			}
		}

        public bool TerminationEnabled
        {
            get
            {
                return terminationEnabled;
            }
            set
            {
                terminationEnabled = value;
            }
        }

        public byte TerminationByte
        {
            get
            {
                return terminationByte;
            }
            set
            {
                terminationByte = value;
            }
        }

        /// <summary>
        /// Defaults to a 10 s timeout and a linefeed (0x0A) termination character, which stays
        /// disabled unless TerminationEnabled is set before Initialize.
        /// </summary>
        public RemoteComm()
		{
			timeout = 10000;
            terminationEnabled = false;
            terminationByte = 0x0A;
		}

		public bool Initialize(string resource)
		{
			try
			{
                // Opens without a lock; the timeout also bounds the open itself.
                messageBasedSession = (MessageBasedSession)ResourceManager.GetLocalManager().Open(resource, AccessModes.NoLock, timeout);
				if (messageBasedSession != null)
				{
					messageBasedSession.TerminationCharacterEnabled = terminationEnabled;
					messageBasedSession.TerminationCharacter = terminationByte;
				}
				else
				{
					StreamingDemo.ErrorMsg = "[Remote]: Cannot create a new instance of 'ResourceManager' for remoting the instrument.";
					return false;
				}
			}
			catch (Exception ex)
			{
				StreamingDemo.ErrorMsg = ex.Message;
				return false;
			}
			// Issues a device clear on the new session before any command is sent.
			messageBasedSession.Clear();
			return true;
		}

		public void Send(string cmd)
		{
			// There is no error handling here: a write failure throws to the caller, and
			// Ethernet.Start catches it.
			messageBasedSession.Write(cmd + Environment.NewLine);
		}

		/// <summary>
		/// The timeout is set after the write, so it governs the read. On failure the message names
		/// precmd and cmd, and the caller gets "error".
		/// </summary>
		public string Query(string cmd, string precmd)
		{
			try
			{
				messageBasedSession.Write(cmd + Environment.NewLine);
				messageBasedSession.Timeout = timeout;
				return messageBasedSession.ReadString().Trim();
			}
			catch (Exception ex)
			{
				StreamingDemo.ErrorMsg = "[Remote Command]: '" + precmd + ";" + cmd + "'" + Environment.NewLine + "[Exception]:" + ex.Message;
				return "error";
			}
		}

        /// <summary>
        /// Uses a fixed 3 s read timeout and swallows the exception without setting ErrorMsg.
        /// </summary>
        public string Query(string cmd)
        {
            try
            {
                messageBasedSession.Write(cmd + Environment.NewLine);
                messageBasedSession.Timeout = 3000;
                return messageBasedSession.ReadString().Trim();
            }
            catch (Exception)
            {
                return "error";
            }
        }

		/// <summary>
		/// Requests datasize bytes with the configured timeout; exceptions propagate to the caller.
		/// </summary>
		public byte[] SessionReadByteArray(int datasize)
		{
			messageBasedSession.Timeout = timeout;
			return messageBasedSession.ReadByteArray(datasize);
		}

		/// <summary>
		/// Search connectable instrument resource and set the address.
		/// </summary>
		/// <param name="config">The instance configuration.</param>
		/// <returns>false(error) or true(success)</returns>
		public static bool search_resource(ComboBox config)
		{
			string[] resources;
			try
			{
				// Find all instruments connected to given interface and set it into the ComboBox.
				resources = ResourceManager.GetLocalManager().FindResources("?*");
				// Items are cleared only after FindResources succeeds, so a failed search leaves
				// the list as it was.
				config.Items.Clear();
				foreach (string s in resources)
				{
					config.Items.Add(s);
				}
			}
			catch (Exception aex)
			{
				MessageBox.Show(aex.Message, "NI-VISA exception occurred");
				return false;
			}
			return true;
		}

        /// <summary>
        /// Setting the field to null makes a second Dispose do nothing.
        /// </summary>
        public void Dispose()
        {
            if (messageBasedSession != null)
            {
                messageBasedSession.Dispose();
                messageBasedSession = null;
            }
        }
    }
}
