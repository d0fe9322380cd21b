/*
 * Drives IqData and the PCIe and USB3_0 transfers by reaching into private fields with reflection.
 * BehindTheCheck plants driver handles, and Capture pushes a pinned mailbox through the driver's
 * event_callback. The data read back are consecutive 32-bit words equal to their byte position
 * divided by four. So the first word of a file or buffer shows where the read started, and
 * AssertWords catches any shifted or dropped byte. Each file goes to a fresh temporary directory,
 * so appended output never mixes between tests.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Demo;
using Rendalor.IO;
using Xunit;

namespace Rendalor.Tests
{
    /// <summary>
    /// The PCIe and USB3.0 paths against the board stand-ins. Open ends at the licence check; the
    /// tests of what lies behind it hand IqData an open handle and a capture through its private
    /// fields and the drivers' event callbacks, never through a register value.
    /// </summary>
    public class BoardTests
    {
        /// <summary>
        /// These are event flags for the callback. The PCIe path raises both flags in one call. The
        /// USB path is driven by the end event alone, which then also carries the start position.
        /// </summary>
        private const uint CaptureStart = 0x10;
        private const uint CaptureEnd = 0x20;

        /// <summary>
        /// Type.GetField returns null for an absent name, so a renamed private field shows up as a
        /// NullReferenceException rather than an assertion failure.
        /// </summary>
        private static object Field(object target, string name)
        {
            return target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        private static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }

        private static void Raise(Action<IntPtr, uint, IntPtr, IntPtr> callback, uint events, long[] mailbox)
        {
            // Pinning keeps the array's address fixed while the callback reads it through the
            // pointer. Freeing in finally releases the pin even when the callback throws.
            GCHandle pinned = GCHandle.Alloc(mailbox, GCHandleType.Pinned);
            try
            {
                callback(new IntPtr(1), events, pinned.AddrOfPinnedObject(), IntPtr.Zero);
            }
            finally
            {
                pinned.Free();
            }
        }

        /// <summary>
        /// An IqData as Open leaves it once the board has passed the licence check.
        /// </summary>
        private static IqData BehindTheCheck(IqData iqd, bool usb)
        {
            if (usb)
            {
                SetField(iqd, "hUWB", NsauwbFunc.UWB_Open(0));
                SetField(iqd, "UsbEnable", true);
            }
            else
            {
                SetField(iqd, "hWB", NsawbFunc.WB_Open(0));
            }
            return iqd;
        }

        /// <summary>
        /// A capture whose DMA reads start at mailbox[2]*32 + mailbox[3]*8 + mailbox[7]*8, that is
        /// start*32 + 48: 368 for the default start.
        /// </summary>
        private static void Capture(IqData iqd, bool usb, long start = 10)
        {
            // By the slots the DataSize test reads, this capture starts at start, ends at 1000 and
            // has no overflow, so there is data for the reads.
            long[] mailbox = { 0, 0, start, 4, 0, 1000, 0, 2 };
            if (usb)
                Raise(((NsauwbFunc)Field(iqd, "nsauwb")).event_callback, CaptureEnd, mailbox);
            else
                Raise(((NsawbFunc)Field(iqd, "nsawb")).event_callback, CaptureStart | CaptureEnd, mailbox);
        }

        private static string TempDir()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        }

        private static void AssertWords(byte[] data, long firstWord)
        {
            for (int i = 0; i < data.Length / 4; i++)
            {
                Assert.Equal(firstWord + i, BitConverter.ToUInt32(data, i * 4));
            }
        }

        [Fact]
        public void OpenEndsAtTheLicenceCheckInBothModes()
        {
            // Both messages land in the static StreamingDemo.ErrorMsg, so each one is checked
            // right after its own Open, before the next call replaces it.
            Assert.False(new PCIe(null, new Param()).Open());
            Assert.StartsWith("[PCIe]: Options '", StreamingDemo.ErrorMsg);
            Assert.Contains("are not available.", StreamingDemo.ErrorMsg);

            Assert.False(new USB3_0(null, new Param()).Open());
            Assert.StartsWith("[USB3.0]: Options '", StreamingDemo.ErrorMsg);
            Assert.Contains("are not available.", StreamingDemo.ErrorMsg);
        }

        /// <summary>
        /// Expected sizes are 32 bytes per position. 3200 is 110 − 10 = 100 positions. 1056 is 33
        /// positions, where the end lies below the start and the count wraps.
        /// </summary>
        [Theory]
        [InlineData(false, 10, 110, 0, 3200)]
        [InlineData(false, 1073741800, 10, 1, 1056)]
        [InlineData(true, 10, 110, 1, 3200)]
        [InlineData(true, 1073741800, 10, 0, 1056)]
        public void DataSizeAndLevelOverFlowComeFromTheCaptureEvents(bool usb, long start, long end, long overflow, ulong size)
        {
            IqData iqd = new IqData();
            SetField(iqd, "UsbEnable", usb);
            // The start event carries the start position, the end event the end position and the
            // overflow flag; the other slots of each hold values that must not be taken.
            long[] started = { 0, 7, start, 0, 0, 999, 0, 0 };
            long[] ended = { 0, overflow, 999, 0, 0, end, 0, 0 };
            if (usb)
            {
                NsauwbFunc board = (NsauwbFunc)Field(iqd, "nsauwb");
                Raise(board.event_callback, CaptureStart, started);
                // A USB start event alone leaves DataSize at zero. The size is only taken from the
                // end event, which must then carry the start in slot 2.
                Assert.Equal(0UL, iqd.DataSize);
                ended[2] = start;
                Raise(board.event_callback, CaptureEnd, ended);
            }
            else
            {
                NsawbFunc board = (NsawbFunc)Field(iqd, "nsawb");
                Raise(board.event_callback, CaptureStart, started);
                Raise(board.event_callback, CaptureEnd, ended);
            }
            Assert.Equal(size, iqd.DataSize);
            // LevelOverFlow follows slot 1 of the end event.
            Assert.Equal(overflow != 0, iqd.LevelOverFlow);
        }

        /// <summary>
        /// Each row breaks one precondition of Read: no capture (so DataSize is zero), a null
        /// buffer, an offset of 4, a size of 0 or a size of 96. Messages are matched by prefix.
        /// </summary>
        [Theory]
        [InlineData(false, true, 0, 64, "[PCIe]: No data to read. ('Datasize' property <= 0)")]
        [InlineData(true, false, 0, 64, "[User setting error]: Pointer of memory buffer is 'null'.")]
        [InlineData(true, true, 4, 64, "[User setting error]: Offset of reading is not a multiple of '8'.")]
        [InlineData(true, true, 0, 0, "[User setting error]: Size of data < 64 bytes.")]
        [InlineData(true, true, 0, 96, "[User setting error]: Size of data is not a multiple of '64'.")]
        public void ReadRefusesBadArguments(bool captured, bool buffer, ulong readOffset, uint size, string message)
        {
            IqData iqd = BehindTheCheck(new IqData(), false);
            if (captured)
                Capture(iqd, false);
            IntPtr memory = buffer ? Marshal.AllocHGlobal(256) : IntPtr.Zero;
            int offset = 0;
            try
            {
                Assert.False(iqd.Read(memory, ref offset, size, readOffset));
                Assert.StartsWith(message, iqd.FailMsg);
            }
            finally
            {
                // Marshal.FreeHGlobal does nothing for IntPtr.Zero, so the null-buffer row needs
                // no separate path.
                Marshal.FreeHGlobal(memory);
            }
        }

        /// <summary>
        /// Two 128-byte reads at read offsets 0 and 128 are appended to cap.dgz. That gives 256
        /// bytes whose first word is position / 4, for example 368 / 4 = 92.
        /// </summary>
        [Theory]
        [InlineData(10, 368)]
        // A position that wrapped below zero, -192 + 48 for both reads, is read at 2^32 - 144.
        [InlineData(-6, 4294967152)]
        public void PcieReadAppendsTheWordsAtTheCapturePositionFromTheNext64ByteBoundary(long start, long position)
        {
            string dir = TempDir();
            IqData iqd = BehindTheCheck(new IqData(), false);
            Capture(iqd, false, start);
            IntPtr memory = Marshal.AllocHGlobal(128 + 64);
            try
            {
                for (ulong readOffset = 0; readOffset < 256; readOffset += 128)
                {
                    // Starting at −1 proves that Read writes the offset. It must equal the
                    // distance to the next 64-byte boundary, which is 0 when the buffer is already
                    // aligned; the 64 spare bytes allocated above leave room for this shift.
                    int offset = -1;
                    Assert.True(iqd.Read(memory, ref offset, 128, readOffset, true, dir, "cap"), iqd.FailMsg);
                    Assert.Equal((64 - memory.ToInt64() % 64) % 64, offset);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(memory);
            }
            byte[] data = File.ReadAllBytes(Path.Combine(dir, "cap.dgz"));
            Assert.Equal(256, data.Length);
            AssertWords(data, position / 4);
        }

        [Fact]
        public void PcieAllocMemoryReadsFromAddressZeroIntoTheNext64ByteBoundaryPastTheBase()
        {
            IqData iqd = BehindTheCheck(new IqData(), false);
            IntPtr memory = iqd.PCIe_AllocMemory(256);
            try
            {
                Assert.Equal(string.Empty, iqd.FailMsg);
                byte[] data = new byte[256];
                // This address moves a full 64 bytes even when the base is already aligned, unlike
                // the offset checked in the PCIe read test.
                Marshal.Copy(new IntPtr(memory.ToInt64() + 64 - memory.ToInt64() % 64), data, 0, data.Length);
                AssertWords(data, 0);
            }
            finally
            {
                iqd.PCIe_FreeMemory(memory);
            }
        }

        [Theory]
        [InlineData(10, 368)]
        // -128 + 48 and the read offset of 64 still fall below zero: read at 2^32 - 16.
        [InlineData(-4, 4294967216)]
        public void UsbReadFillsTheByteArrayFromItsStartAndAppendsItToTheFile(long start, long position)
        {
            string dir = TempDir();
            IqData iqd = BehindTheCheck(new IqData(), true);
            Capture(iqd, true, start);
            byte[] buffer = new byte[128];
            int offset = -1;
            // The read offset of 64 puts the first word at (position + 64) / 4, which is 108 for
            // start 10. The offset must come back 0, since the array is filled from its start with
            // no alignment shift.
            Assert.True(iqd.Read(ref buffer, ref offset, 128, 64, true, dir, "cap"), iqd.FailMsg);
            Assert.Equal(0, offset);
            AssertWords(buffer, (position + 64) / 4);
            Assert.Equal(buffer, File.ReadAllBytes(Path.Combine(dir, "cap.dgz")));
        }

        [Theory]
        // 300 kB: 27 whole chunks and one of 94208 bytes.
        [InlineData(false, 300)]
        // 100.1 kB is 102502 bytes, read as 102528.
        [InlineData(true, 100.1)]
        public void TransferReadsTheWholeDataSizeInBufferSizedChunksRoundedUpTo64Bytes(bool usb, double buffersize)
        {
            string dir = TempDir();
            Param setting = new Param
            {
                datasize = 8, datasize_unit = DataUnit.MB, buffersize = buffersize, buffersize_unit = DataUnit.kB,
                savedata = true, path = dir, filename = "loop"
            };
            DemoBase transfer = usb ? (DemoBase)new USB3_0(null, setting) : new PCIe(null, setting);
            // The transfer holds its own IqData in the private field iqd, so the handles and
            // capture must be planted in that instance.
            IqData iqd = BehindTheCheck((IqData)Field(transfer, "iqd"), usb);
            Capture(iqd, usb);
            int progress = 0;
            // Only the last progress value is kept, so the check for 100 shows that the final
            // event reports completion.
            transfer.TransferedData += (s, e) => progress = e.progressValue;

            string speed = null, time = null;
            bool read = usb ? ((USB3_0)transfer).ReadIQdata(setting, ref speed, ref time) : ((PCIe)transfer).ReadIQdata(setting, ref speed, ref time);
            Assert.True(read, StreamingDemo.ErrorMsg);
            Assert.Equal(100, progress);
            Assert.EndsWith(" MB/s", speed);
            byte[] data = File.ReadAllBytes(Path.Combine(dir, "loop.dgz"));
            // The file holds all 8 × 1048576 bytes and starts at word 368 / 4 = 92, the default
            // capture position, with every later word in sequence.
            Assert.Equal(8 * 1048576, data.Length);
            AssertWords(data, 368 / 4);
        }
    }
}
