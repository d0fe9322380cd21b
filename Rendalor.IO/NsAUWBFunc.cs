/*
 * Wraps the USB driver DLL through P/Invoke and adds helpers for multi-register access and a
 * capture-event callback. IqData opens the link with these imports, passes event_callback to
 * UWB_SetCallBack, and reads the MailBox array the callback fills to size and locate each DMA
 * read.
 */
using System;
using System.Runtime.InteropServices;

namespace Rendalor.IO
{
    class NsauwbFunc
    {
        public NsauwbFunc()
        {
        }

        #region DLL Function Import
        private const string NSAUWBDLLIMPORT = "nsauwb.dll";

        [DllImport(NSAUWBDLLIMPORT, CallingConvention = CallingConvention.StdCall)]
        public static extern bool UWB_Initialize();
        [DllImport(NSAUWBDLLIMPORT, CallingConvention = CallingConvention.StdCall)]
        public static extern bool UWB_Terminate();

        [DllImport(NSAUWBDLLIMPORT, CallingConvention = CallingConvention.StdCall)]
        public static extern uint WB_GetBoardCount();
        [DllImport(NSAUWBDLLIMPORT, CallingConvention = CallingConvention.StdCall)]
        public static extern uint UWB_GetLastError();

        [DllImport(NSAUWBDLLIMPORT, CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr UWB_Open(uint boardno);
        [DllImport(NSAUWBDLLIMPORT, CallingConvention = CallingConvention.StdCall)]
        public static extern bool UWB_Close(IntPtr hWB);
        [DllImport(NSAUWBDLLIMPORT, CallingConvention = CallingConvention.StdCall)]
        public static extern bool UWB_SetCallBack(IntPtr hWB, [MarshalAs(UnmanagedType.FunctionPtr)] event_callbackfunction pCallback, IntPtr pCallbackParam);
        /// <summary>
        /// Signature of the native callback; an instance must stay referenced for as long as the
        /// driver may call it.
        /// </summary>
        public delegate void event_callbackfunction(IntPtr hWB, uint eventPattern, IntPtr mailbox, IntPtr pCallbackParam);

        [DllImport(NSAUWBDLLIMPORT, CallingConvention = CallingConvention.StdCall)]
        public static extern bool UWB_WriteMultiRegister(IntPtr hWB, uint dwIndexNo, IntPtr pMultiRegisterWrite, uint dwCount, uint dwDataBitWidth);
        [DllImport(NSAUWBDLLIMPORT, CallingConvention = CallingConvention.StdCall)]
        public static extern bool UWB_ReadMultiRegister(IntPtr hWB, uint dwIndexNo, IntPtr pMultiRegisterWrite, uint dwCount, uint dwDataBitWidth);

        [DllImport(NSAUWBDLLIMPORT, CallingConvention = CallingConvention.StdCall)]
        public static extern bool UWB_ReadDMA(IntPtr hWB, ulong qwOffset, IntPtr pBuffer, uint dwSize, uint dwChannel);

        #endregion

        #region Utility
        /// <summary>
        /// Pins the array and writes its first size entries through register index 2 at 64-bit
        /// width; size must not exceed regs.Length.
        /// </summary>
        public static unsafe void set_registers(IntPtr hWB, WB_MULTICONTROL[] regs, uint size)
        {
            fixed (WB_MULTICONTROL* pRegs = regs) {
                NsauwbFunc.UWB_WriteMultiRegister(hWB, 0x2, (IntPtr)pRegs, size, 64);
            }
        }

        /// <summary>
        /// Reads register 0x568 into qwValue and keeps its low 32 bits. The PCIe check compares the
        /// upper 16 of those bits with 0x0053 and the USB check compares the lower 16 with 84
        /// (0x54), so a value of 0x00530054 passes both. qwValue starts at 0, so if the read leaves
        /// it unchanged, both checks fail.
        /// </summary>
        public static unsafe bool checkLicense(IntPtr hWB, bool enable_usb)
        {
            WB_MULTICONTROL[] reg = new WB_MULTICONTROL[1];
            reg[0].dwAddress = 0x568;
            reg[0].qwValue = 0;
            reg[0].dwReserve = 0;

            bool ret = false;
            fixed (WB_MULTICONTROL* pRegs = reg) {
                NsauwbFunc.UWB_ReadMultiRegister(hWB, 0x2, (IntPtr)pRegs, (uint)reg.Length, 64);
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
        private static uint UWB_EVENT_CAPTURE_START = 0x10;
        private static uint UWB_EVENT_CAPTURE_END = 0x20;
        /// <summary>
        /// Written by event_callback and read by IqData for DataSize, LevelOverFlow and DMA
        /// offsets; only entries 1, 2, 3, 5 and 7 are ever updated.
        /// </summary>
        public long[] MailBox = new long[8];

        /// <summary>
        /// Acts only on the capture-end bit, so a pattern of 0x30 still counts. It copies all eight
        /// values from the driver's pointer and updates entries 1, 2, 3, 5 and 7 together.
        /// </summary>
        public void event_callback(IntPtr hWB, uint eventPattern, IntPtr pmailbox, IntPtr pCallbackParam)
        {
            if (hWB == IntPtr.Zero) return;

            // only use end-side event.
            if ((eventPattern & UWB_EVENT_CAPTURE_END) == UWB_EVENT_CAPTURE_END) {
                long[] tmpmailbox = new long[8];
                Marshal.Copy(pmailbox, tmpmailbox, 0, 8);
                MailBox[1] = tmpmailbox[1];
                MailBox[2] = tmpmailbox[2];
                MailBox[3] = tmpmailbox[3];
                MailBox[5] = tmpmailbox[5];
                MailBox[7] = tmpmailbox[7];
            }
        }

        #endregion
    }
}
