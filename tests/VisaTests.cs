/*
 * Each test starts its own instrument server on a free loopback port and connects a RemoteComm to
 * it. It then drives RemoteSequence or Ethernet with a Param built by Setting. The server checks
 * each command's argument and queues an error for a bad one, so a failed setting is read back
 * through the error queue. The message returns in the static StreamingDemo.ErrorMsg.
 */
using System;
using System.IO;
using Demo;
using Xunit;

namespace Rendalor.Tests
{
    /// <summary>
    /// Instrument Setting and the VISA transfer against the stand-in instrument.
    /// </summary>
    public class VisaTests
    {
        private static Param Setting(string resource)
        {
            return new Param
            {
                resource = resource, frequency = 1000, freq_unit = FreqUnit.MHz, span = "10 MHz",
                capturetime = 10, capturetime_unit = TimeUnit.ms, att = 10, preamp = SwitchMode.OFF,
                transfermode = TransferMode.VISA_Ethernet, datasize_unit = DataUnit.MB, buffersize_unit = DataUnit.MB
            };
        }

        [Theory]
        [InlineData("10 MHz", null)]
        [InlineData("abc", "[Remote Command]: 'freq:span abc' failed.")]
        public void InstrumentSettingChecksEachCommand(string span, string error)
        {
            Param setting = Setting(TestInstrument.Start());
            // The server's number pattern accepts "10 MHz", with spaces before the unit, and
            // queues a data type error for "abc". The expected message quotes the command in the
            // lower case it was sent in.
            setting.span = span;
            using (RemoteComm sa = new RemoteComm())
            {
                Assert.True(sa.Initialize(setting.resource));
                // ErrorMsg is static and may still hold another test's text, so it is cleared
                // before the null check.
                StreamingDemo.ErrorMsg = null;
                Assert.Equal(error == null, new RemoteSequence(sa, setting).Start());
                Assert.Equal(error, StreamingDemo.ErrorMsg);
            }
        }

        /// <summary>
        /// The link to the instrument, lost when the error queue is to be read.
        /// </summary>
        private class LostAtErrorQuery : IRemoteComm
        {
            private readonly RemoteComm sa = new RemoteComm();
            public int TimeOut { get { return sa.TimeOut; } set { sa.TimeOut = value; } }
            public bool Initialize(string resource) { return sa.Initialize(resource); }
            public void Send(string cmd) { sa.Send(cmd); }
            public byte[] SessionReadByteArray(int datasize) { return sa.SessionReadByteArray(datasize); }
            public void Dispose() { sa.Dispose(); }

            /// <summary>
            /// The check matches cmd alone, without its precmd; the expected message shows the two
            /// joined as '*cls;syst:err?'. Disposing first makes that query run on a closed
            /// session.
            /// </summary>
            public string Query(string cmd, string precmd)
            {
                if (cmd == "syst:err?")
                    sa.Dispose();
                return sa.Query(cmd, precmd);
            }
        }

        [Fact]
        public void InstrumentSettingFailsWhenTheErrorQueueCannotBeRead()
        {
            Param setting = Setting(TestInstrument.Start());
            using (LostAtErrorQuery sa = new LostAtErrorQuery())
            {
                Assert.True(sa.Initialize(setting.resource));
                Assert.False(new RemoteSequence(sa, setting).Start());
                Assert.StartsWith("[Remote Command]: '*cls;syst:err?'", StreamingDemo.ErrorMsg);
            }
        }

        [Theory]
        // A pass over the buffer closes with a block shorter than a full one, and a second pass follows.
        [InlineData(8, 4)]
        // The last block is shorter than the room the buffer has left.
        [InlineData(3, 2)]
        public void ReadsDataThatIsNotAMultipleOfABlockAndSavesTheSamplesInOrder(double datasize, double buffersize)
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            Param setting = Setting(TestInstrument.Start());
            setting.datasize = datasize;
            setting.buffersize = buffersize;
            setting.savedata = true;
            setting.path = dir;
            setting.filename = "iq.dgz";
            using (RemoteComm sa = new RemoteComm())
            {
                Assert.True(sa.Initialize(setting.resource));
                string speed = null, time = null;
                Assert.True(new Ethernet(sa, setting).ReadIQdata(setting, ref speed, ref time, null), StreamingDemo.ErrorMsg);
            }

            byte[] data = File.ReadAllBytes(Path.Combine(dir, "iq.dgz"));
            Assert.Equal((int)datasize * 1048576, data.Length);
            // Sample k must read (k, −k), which the server returns for index start + k. So the
            // blocks were asked for at consecutive starts and written in order. The largest k,
            // 1048575, is below 2^24, so each float holds it exactly.
            for (int k = 0; k < data.Length / 8; k++)
            {
                Assert.Equal(k, BitConverter.ToSingle(data, k * 8));
                Assert.Equal(-k, BitConverter.ToSingle(data, k * 8 + 4));
            }
        }
    }
}
