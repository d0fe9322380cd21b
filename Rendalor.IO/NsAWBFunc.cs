/*
 * Wraps the PCIe driver DLL through P/Invoke, with the same register helpers as the USB wrapper
 * and a callback that fills MailBox from capture events. Unlike the USB callback, it updates
 * entries 2 and 3 on a capture-start event and entries 1, 5 and 7 on a capture-end event, so
 * IqData's size and offset math combines values from the latest start and the latest end.
 */
using System;
using System.Runtime.InteropServices;

namespace Rendalor.IO
{
    class NsawbFunc
    {
        public NsawbFunc()
        {
        }

        #region DLL Function Import
        private const string NSAWBDLLIMPORT = "nsawb.dll";

        [DllImport(NSAWBDLLIMPORT, CallingConvention = CallingConvention.StdCall)]
        public static extern bool WB_Initialize();
        [DllImport(NSAWBDLLIMPORT, CallingConvention = CallingConvention.StdCall)]
        public static extern bool WB_Terminate();

        [DllImport(NSAWBDLLIMPORT, CallingConvention = CallingConvention.StdCall)]
        public static extern uint WB_GetBoardCount();
        [DllImport(NSAWBDLLIMPORT, CallingConvention = CallingConvention.StdCall)]
        public static extern uint WB_GetLastError();

        [DllImport(NSAWBDLLIMPORT, CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr WB_Open(uint boardno);
        [DllImport(NSAWBDLLIMPORT, CallingConvention = CallingConvention.StdCall)]
        public static extern bool WB_Close(IntPtr hWB);
        [DllImport(NSAWBDLLIMPORT, CallingConvention = CallingConvention.StdCall)]
        public static extern bool WB_SetCallBack(IntPtr hWB, [MarshalAs(UnmanagedType.FunctionPtr)] event_callbackfunction pCallback, IntPtr pCallbackParam);
        public delegate void event_callbackfunction(IntPtr hWB, uint eventPattern, IntPtr mailbox, IntPtr pCallbackParam);

        [DllImport(NSAWBDLLIMPORT, CallingConvention = CallingConvention.StdCall)]
        public static extern bool WB_WriteMultiRegister(IntPtr hWB, uint dwIndexNo, IntPtr pMultiRegisterWrite, uint dwCount, uint dwDataBitWidth);
        [DllImport(NSAWBDLLIMPORT, CallingConvention = CallingConvention.StdCall)]
        public static extern bool WB_ReadMultiRegister(IntPtr hWB, uint dwIndexNo, IntPtr pMultiRegisterWrite, uint dwCount, uint dwDataBitWidth);

        /// <summary>
        /// Used by Data.ReadDma and PCIe_AllocMemory, both times with channel 1 and a
        /// 64-byte-aligned destination.
        /// </summary>
        [DllImport(NSAWBDLLIMPORT, CallingConvention = CallingConvention.StdCall)]
        public static extern bool WB_ReadDMAHardScatterGather(IntPtr hWB, ulong qwOffset, IntPtr pBuffer, uint dwSize, uint dwChannel);

        #endregion

        #region Utility
        /// <summary>
        /// Same as the USB helper: pins regs and writes its first size entries through register
        /// index 2 at 64-bit width.
        /// </summary>
        public static unsafe void set_registers(IntPtr hWB, WB_MULTICONTROL[] regs, uint size)
        {
            fixed (WB_MULTICONTROL* pRegs = regs) {
                NsawbFunc.WB_WriteMultiRegister(hWB, 0x2, (IntPtr)pRegs, size, 64);
            }
        }

        /// <summary>
        /// Same test as the USB version: the PCIe check wants 0x0053 in bits 16 to 31 of the low
        /// word, and the USB check wants 84 in bits 0 to 15; IqData.Open calls this with false.
        /// </summary>
        public static unsafe bool checkLicense(IntPtr hWB, bool enable_usb)
        {
            WB_MULTICONTROL[] reg = new WB_MULTICONTROL[1];
            reg[0].dwAddress = 0x568;
            reg[0].qwValue = 0;
            reg[0].dwReserve = 0;

            bool ret = false;
            fixed (WB_MULTICONTROL* pRegs = reg) {
                NsawbFunc.WB_ReadMultiRegister(hWB, 0x2, (IntPtr)pRegs, (uint)reg.Length, 64);
            }

            uint Lic = (uint)((reg[0].qwValue) & 0xffffffff);
            if (enable_usb == false) {
                ret = ((Lic & 0xffff0000) == 0x00530000) ? true : false;
            } else {
                ret = ((Lic & 0x0000ffff) == 84) ? true : false;
            }
            return ret;
        }
        #endregion

        #region CallBack Function
        private static uint WB_EVENT_CAPTURE_START = 0x10;
        private static uint WB_EVENT_CAPTURE_END = 0x20;
        /// <summary>
        /// Shared with IqData, which reads entries 1, 2, 3, 5 and 7; entries 0, 4 and 6 stay 0.
        /// </summary>
        public long[] MailBox = new long[8];

        public void event_callback(IntPtr hWB, uint eventPattern, IntPtr pmailbox, IntPtr pCallbackParam)
        {
            if (hWB == IntPtr.Zero) return;

            // The start and end bits are tested separately, so one call carrying 0x30 runs both
            // branches and copies the mailbox twice.
            if ((eventPattern & WB_EVENT_CAPTURE_START) == WB_EVENT_CAPTURE_START) {
                long[] tmpmailbox = new long[8];
                Marshal.Copy(pmailbox, tmpmailbox, 0, 8);
                MailBox[2] = tmpmailbox[2];
                MailBox[3] = tmpmailbox[3];
            }

            if ((eventPattern & WB_EVENT_CAPTURE_END) == WB_EVENT_CAPTURE_END) {
                long[] tmpmailbox = new long[8];
                Marshal.Copy(pmailbox, tmpmailbox, 0, 8);
                MailBox[5] = tmpmailbox[5];
                MailBox[1] = tmpmailbox[1];
                MailBox[7] = tmpmailbox[7];
            }
        }

        #endregion
    }
}
