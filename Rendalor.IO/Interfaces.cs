/*
 * Two contracts: Ibasefunction is the public capture surface that IqData implements (open, read,
 * close, status and buffer allocation), and Ibasecapturefunc is the lower transfer-and-save layer
 * that Data implements for it.
 */
using System;

namespace Rendalor.IO
{
    interface Ibasefunction
    {
        bool Read(IntPtr pbuffer, ref int offset,  uint datasize, ulong read_offset, bool output = false, string path = "", string filename = "");
        /// <summary>
        /// Same as the IntPtr overload, for a managed array.
        /// </summary>
        bool Read(ref byte[] pbuffer, ref int offset, uint datasize, ulong read_offset, bool output = false, string path = "", string filename = "");
        bool Open();
        bool Close();
        string FailMsg { get; }
        ulong DataSize { get; }
        IntPtr PCIe_AllocMemory(int size);
        void PCIe_FreeMemory(IntPtr pMemory);
    }

    interface Ibasecapturefunc
    {
        bool ReadDma(IntPtr hWB, IntPtr pbuffer, ref int offset, uint datasize, ulong read_offset, long[] mailbox, ref uint errorcode);
        bool ReadDma_Usb(IntPtr hWB, IntPtr pbuffer, ref int offset, uint datasize, ulong read_offset, long[] mailbox, ref uint errorcode);
        void WriteData(IntPtr pbuffer, ulong datasize, string file);
    }
}
