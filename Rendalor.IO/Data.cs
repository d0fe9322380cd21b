/*
 * Moves captured samples from the device into a caller buffer over either driver and appends raw
 * buffer bytes to a file. Both read methods build the device offset from mailbox entries 2, 3 and
 * 7 plus read_offset, and report through offset where the data starts in the buffer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Rendalor.IO
{
    class Data : Ibasecapturefunc
    {
        public Data()
        {
        }

        /// <summary>
        /// The buffer needs datasize plus up to 63 spare bytes, because the data lands at the next
        /// 64-byte boundary at or after pbuffer.
        /// </summary>
        public bool ReadDma(IntPtr hWB, IntPtr pbuffer, ref int offset, uint datasize, ulong read_offset, long[] mailbox, ref uint errorcode)
        {
            long misalignment = pbuffer.ToInt64() % 64;
            // Example: an address ending at 0x28 gives misalignment 40 and shift 24.
            long shift = (misalignment == 0) ? 0 : 64 - misalignment;
            IntPtr newPBuf = new IntPtr(pbuffer.ToInt64() + shift);

            WB_MULTICONTROL[] reg = new WB_MULTICONTROL[1];
            reg[0].dwAddress = 0x90;
            // Register 0x90 is set to 1 only around the transfer and is cleared again on both the
            // success and the failure path.
            reg[0].qwValue = 1;
            NsawbFunc.set_registers(hWB, reg, (uint)reg.Length);

            // Entry 2 counts 32-byte units and entries 3 and 7 count 8-byte units: entries 10, 2
            // and 1 with read_offset 64 give 320 + 16 + 64 + 8 = 408.
            long roffset = (mailbox[2] * 32) + (mailbox[3] * 8) + (long)read_offset + mailbox[7] * 8;
            if (roffset < 0) { // for overruned of int32.
                // A result of -8 becomes 4294967288.
                roffset += 4294967296;
            }

            if (NsawbFunc.WB_ReadDMAHardScatterGather(hWB, (ulong)roffset, newPBuf, datasize, 1) == false) {
                errorcode = NsawbFunc.WB_GetLastError();
                reg[0].qwValue = 0;
                NsawbFunc.set_registers(hWB, reg, (uint)reg.Length);
                return false;
            }
            reg[0].qwValue = 0;
            NsawbFunc.set_registers(hWB, reg, (uint)reg.Length);

            // Callers read from pbuffer + offset; offset is left untouched when the transfer
            // fails.
            offset = (int)shift;
            return true;
        }

        public bool ReadDma_Usb(IntPtr hWB, IntPtr pbuffer, ref int offset, uint datasize, ulong read_offset, long[] mailbox, ref uint errorcode)
        {
            long roffset = (mailbox[2] * 32) + (mailbox[3] * 8) + (long)read_offset + mailbox[7] * 8;
            if (roffset < 0) { // for overruned of int32.
                roffset += 4294967296;
            }

            if (NsauwbFunc.UWB_ReadDMA(hWB, (ulong)roffset, pbuffer, datasize, 1) == false) {
                errorcode = NsauwbFunc.UWB_GetLastError();
                return false;
            }
            // This path applies no alignment shift, so the data starts at pbuffer itself.
            offset = 0;

            return true;
        }

        public unsafe void WriteData(IntPtr pbuffer, ulong datasize, string file)
        {
            // FileMode.Append creates the file if it is absent, so successive calls concatenate
            // chunks.
            using (FileStream fs = new FileStream(file, FileMode.Append, FileAccess.Write)) {
                UnmanagedMemoryStream ums = new UnmanagedMemoryStream((byte*)pbuffer.ToPointer(), (long)(datasize));
                ums.CopyTo(fs);
                ums.Close();
            }
        }

        public void WriteDgzXmlDoc(string file, WB_MULTICONTROL[] xml, DateTime time)
        {
            xmldoc xdoc = new xmldoc();

            xdoc.WriteXmlDoc(file, xml, time);
        }
    }
}
