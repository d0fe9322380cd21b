/*
 * Drives a capture device through one of two native drivers, a PCIe board or a USB3.0 link, and
 * hands captured samples to callers. Open tries PCIe first and falls back to USB, checking a
 * license register on whichever link it opens and registering a callback that fills the driver
 * wrapper's MailBox array; UsbEnable then decides which wrapper later calls use. DataSize and
 * LevelOverFlow derive their answers from that mailbox, and Read validates its arguments,
 * delegates the transfer to Data and optionally appends the chunk to a file. Call Open before
 * Read, and Close to release the handle, the GCHandle and the driver.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Rendalor.IO
{
    /// <summary>
    /// Passed by pointer to the native multi-register calls, so the order and widths of these three
    /// values form the layout the driver reads and writes.
    /// </summary>
    internal struct WB_MULTICONTROL
    {
        public UInt32 dwAddress { get; set; }
        public UInt64 qwValue { get; set; }
        public UInt32 dwReserve { get; set; }
    }
    #region IqData module
    /// <summary>
    /// Rendalor MS2850A Signal Analyzer data capture.
    /// </summary>
    public class IqData : Ibasefunction
    {
        #region 構造体・定数
        /// <summary>
        /// Wrap-around modulus used by DataSize when the end index is not past the start index.
        /// </summary>
        private const long MAXSIZE = 1073741823;
        private const string ContactUsWebsite = @"https://www.vendor.example/contact-us";
        #endregion

        #region member
        /// <summary>
        /// Native driver handles; IntPtr.Zero means that link is not open.
        /// </summary>
        private IntPtr hWB;
        private IntPtr hUWB;
        private Data capturedata;
        private NsawbFunc nsawb;
        private NsauwbFunc nsauwb;
        /// <summary>
        /// Picks the USB path in DataSize, LevelOverFlow, TransferMode and Read; only OpenUsb3_0
        /// sets it to true, and Close leaves it as it is.
        /// </summary>
        private bool UsbEnable;
        /// <summary>
        /// The delegates are held in fields so they stay reachable while native code keeps the
        /// function pointers passed to the SetCallBack calls.
        /// </summary>
        private NsawbFunc.event_callbackfunction callbackfunc;
        private NsauwbFunc.event_callbackfunction callbackfunc_usb;
        private System.Runtime.InteropServices.GCHandle gchandlethis;

        /// <summary>
        /// Output folder and file name are kept between Read calls, so chunks read with a nonzero
        /// read_offset append to the file that the chunk at offset 0 started.
        /// </summary>
        private String PATH;
        private String FILENAME;
        private DateTime createfiletime;

        /// <summary>
        /// Set by Open: OpenFail means no handle was obtained on that link, and License means the
        /// link's license check passed; the four together select Open's failure message.
        /// </summary>
        private bool PcieLicense;
        private bool PcieOpenFail;
        private bool UsbLicense;
        private bool UsbOpenFail;
        #endregion

        #region property
        public String TransferMode
        {
            get
            {
                // Returns an empty string while both links are marked failed, as after
                // construction or a failed Open.
                string transfermode = UsbEnable ? "USB3.0" : "PCIe";
                
                if (this.PcieOpenFail == true && this.UsbOpenFail == true)
                {
                    transfermode = string.Empty;
                }

                return transfermode;
            }
        }

        /// <summary>
        /// Cleared at the start of Open, OpenUsb3_0, Close and Read, so it describes only the
        /// latest call.
        /// </summary>
        public string FailMsg { get; private set; }

        /// <summary>
        /// get the data capture size.
        /// </summary>
        /// <value>The size of the data.</value>
        public ulong DataSize
        {
            get
            {
                ulong ret = 0;
                // Returns 0 only when entries 2 and 5 are zero in both wrappers' mailboxes,
                // whichever link is active.
                if (nsawb.MailBox[5] == 0 && nsawb.MailBox[2] == 0
                    && nsauwb.MailBox[5] == 0 && nsauwb.MailBox[2] == 0)
                {
                    return 0;
                }
                if (UsbEnable == false)
                {
                    // Entry 5 minus entry 2, in 32-byte units: 100 and 300 give 200 * 32 = 6400.
                    // If entry 5 is not greater, the count wraps through MAXSIZE: 1073741800 and
                    // 10 give (23 + 10) * 32 = 1056, and equal nonzero entries give MAXSIZE * 32.
                    ret = (nsawb.MailBox[5] - nsawb.MailBox[2] > 0) ? (UInt64)((nsawb.MailBox[5] - nsawb.MailBox[2]) * 32) : (UInt64)((MAXSIZE - nsawb.MailBox[2] + nsawb.MailBox[5]) * 32);
                }
                else
                {
                    // Same calculation on the USB wrapper's mailbox.
                    ret = (nsauwb.MailBox[5] - nsauwb.MailBox[2] > 0) ? (UInt64)((nsauwb.MailBox[5] - nsauwb.MailBox[2]) * 32) : (UInt64)((MAXSIZE - nsauwb.MailBox[2] + nsauwb.MailBox[5]) * 32);
                }
                return ret;
            }    //get method
        }    //public Size property

        /// <summary>
        /// get the Mailbox over flow status.
        /// </summary>
        /// <value><c>true</c> if [level over flow]; otherwise, <c>false</c>.</value>
        public bool LevelOverFlow
        {
            get
            {
                // Any nonzero mailbox entry 1 from the active link counts as overflow.
                if (UsbEnable == false)
                {
                    if (nsawb.MailBox[1] != 0)
                        return true;
                    else
                        return false;
                }
                else
                {
                    if (nsauwb.MailBox[1] != 0)
                        return true;
                    else
                        return false;
                }
            }    //get method
        }    //public Flow status property

        /// <summary>
        /// get the module version.
        /// </summary>
        /// <value>The version.</value>
        public static string Version
        {
            get
            {
                // Keeps only the first two dot-separated parts of the assembly version, joined
                // again by a dot.
                string[] vers = Assembly.GetExecutingAssembly().GetName().Version.ToString().Split(new[] { '.' });
                return vers[0] + '.' + vers[1];
            }    //get method
        }    //public Version property
        #endregion    //End of Definition of function

        #region 構造体・定数
        /// <summary>
        /// Maps the drivers' last-error codes to messages; a code that is not listed throws
        /// KeyNotFoundException, which every caller's surrounding try block turns into FailMsg.
        /// </summary>
        private static Dictionary<uint, string> drivererrorcode = new Dictionary<uint,string>
            {
                {1u,"[Driver Error]: Invalid handle."},
                {2u,"[Driver Error]: Invalid parameter."},
                {3u,"[Driver Error]: Invalid call."},
                {4u,"[Driver Error]: Timeout."},
                {5u,"[Driver Error]: Win32 API error."},
                {6u,"[Driver Error]: Unknown error."},
            };
        #endregion

        #region Full set Constructor
        /// <summary>
        /// Starts with no handles, the PCIe path selected and both links marked failed, so
        /// TransferMode is empty until Open succeeds.
        /// </summary>
        public IqData()
        {
            nsawb = new NsawbFunc();
            callbackfunc = new NsawbFunc.event_callbackfunction(nsawb.event_callback);

            nsauwb = new NsauwbFunc();
            callbackfunc_usb = new NsauwbFunc.event_callbackfunction(nsauwb.event_callback);

            capturedata = new Data();

            hWB = IntPtr.Zero;
            hUWB = IntPtr.Zero;
            PATH = String.Empty;
            FILENAME = String.Empty;

            // 初期化時は PCIe にしておく
            UsbEnable = false;

            PcieLicense = false;
            PcieOpenFail = true;
            UsbLicense = false;
            UsbOpenFail = true;

            FailMsg = string.Empty;
        }

        /// <summary>
        /// Allocates size + 64 bytes so that a 64-byte-aligned span of size bytes fits inside, then
        /// runs one DMA read from device offset 0 into that aligned span, with register 144 (0x90,
        /// the register ReadDma toggles) set to 1 around it. The returned pointer is the start of
        /// the allocation, which is what PCIe_FreeMemory must receive; an exception yields
        /// IntPtr.Zero.
        /// </summary>
        public IntPtr PCIe_AllocMemory(int size)
        {

            IntPtr alloca_memory = IntPtr.Zero;
            try
            {
                alloca_memory = Marshal.AllocCoTaskMem(size + 64);

                //PCIeアドレス0から転送させる
                WB_MULTICONTROL[] msgout = new WB_MULTICONTROL[1]
                {
                    new WB_MULTICONTROL{dwAddress = 144, qwValue = 1, dwReserve = 0}
                };
                NsawbFunc.set_registers(hWB, msgout, (UInt32)msgout.Length);


                // make next 64 bytes pointer
                long shift = 64 - (alloca_memory.ToInt64() % 64);
                // Shift is 1 to 64: an address ending in 0x10 gives 64 - 16 = 48, and an already
                // aligned address gives a full 64, which the extra 64 bytes still cover.
                IntPtr pbuffer_64 = new IntPtr(alloca_memory.ToInt64() + shift);

                NsawbFunc.WB_ReadDMAHardScatterGather(hWB, 0, pbuffer_64, (uint)size, 1);

                msgout[0].qwValue = 0;
                NsawbFunc.set_registers(hWB, msgout, (UInt32)msgout.Length);

            }
            catch (Exception error)
            {
                this.FailMsg = error.Message;
                // On failure, FailMsg carries the exception text, and memory already allocated is
                // freed here.
                Marshal.FreeCoTaskMem(alloca_memory);
                return IntPtr.Zero;
            }
            this.FailMsg = String.Empty;
            return alloca_memory;
        }

        public void PCIe_FreeMemory(IntPtr pMemory)
        {
            // Marshal.FreeCoTaskMem ignores IntPtr.Zero, so a failed allocation's result can be
            // passed here.
            Marshal.FreeCoTaskMem(pMemory);
        }

        #endregion    //End of Definition of function

        #region Public/Internal Method

        /// <summary>
        /// Open.
        /// </summary>
        public bool Open()
        {
            // Tries PCIe first. A PCIe link that opens with a valid license gets the callback and
            // ends the search; otherwise the PCIe handle is released and USB is tried. An existing
            // PCIe handle makes this return true without further work, but after a USB-only
            // success hWB is still zero, so a later call runs the PCIe attempt again.
            this.FailMsg = string.Empty;

            // hWB, hUWB はクラス外に公開していないため Open メソッドは初回のみ成功する
            if (hWB == IntPtr.Zero)
            {
                try
                {
                    //Initialize
                    if (NsawbFunc.WB_Initialize() == false)
                    {
                        this.FailMsg = drivererrorcode[NsawbFunc.WB_GetLastError()];
                        return false;
                    }
                    //Open
                    hWB = NsawbFunc.WB_Open((UInt32)0);
                    // Reset before each attempt so that the failure message below reflects only
                    // this call.
                    this.PcieLicense = false;
                    this.PcieOpenFail = true;
                    this.UsbLicense = false;
                    this.UsbOpenFail = true;

                    if (hWB != IntPtr.Zero)
                    {
                        if (NsawbFunc.checkLicense(hWB, false) == false)
                        {
                            // An unlicensed PCIe link is closed so that USB can be tried; if Close
                            // itself fails, Open stops here with Close's FailMsg.
                            if (Close() == false)
                            {
                                return false;
                            }

                            hWB = IntPtr.Zero;
                        }
                        else
                        {
                            this.PcieLicense = true;
                        }
                        // Set even when the license check failed: OpenFail records only that a
                        // handle was obtained, which lets the messages below tell an unlicensed
                        // link from a missing one.
                        this.PcieOpenFail = false;
                    }
                    else
                    {
                        // Failed to open.
                        // terminate WB driver
                        NsawbFunc.WB_Terminate();
                    }


                    // If valid PCIe connection is established, UWB Open process will not be executed.
                    if (hWB == IntPtr.Zero)
                    {
                        // OpenUsb3_0 reports through the two ref flags, and the checks below read
                        // them together with the PCIe flags.
                        if (this.OpenUsb3_0(ref this.UsbOpenFail, ref this.UsbLicense) == false)
                        {
                            string jointStr;

                            // PCIe opened without license & USB3.0 not opened: failed
                            if (this.UsbOpenFail == true && this.UsbLicense == false
                                 && this.PcieLicense == false && this.PcieOpenFail == false)
                            {
                                FailMsg = "Option 'MS2850A-053' is not available.";
                                FailMsg += Environment.NewLine + "Please contact Rendalor.";
                                FailMsg += Environment.NewLine + ContactUsWebsite;
                                return false;
                            }

                            // USB3.0 opened without license & PCIe not opened: failed
                            if (this.UsbOpenFail == false && this.UsbLicense == false
                                 && this.PcieLicense == false && this.PcieOpenFail == true)
                            {
                                FailMsg = "Option 'MS2850A-054' is not available.";
                                FailMsg += Environment.NewLine + "Please contact Rendalor.";
                                FailMsg += Environment.NewLine + ContactUsWebsite;
                                return false;
                            }

                            // PCIe and USB3.0 opened without license: failed
                            if (this.UsbOpenFail == false && this.UsbLicense == false
                                 && this.PcieLicense == false && this.PcieOpenFail == false)
                            {
                                FailMsg = "Options 'MS2850A-053' and 'MS2850A-054' are not available.";
                                FailMsg += Environment.NewLine + "Please contact Rendalor.";
                                FailMsg += Environment.NewLine + ContactUsWebsite;
                                return false;
                            }

                            // Failed to open, or open but unknown error occurred.
                            if (this.UsbOpenFail == true && this.UsbLicense == false
                                && this.PcieLicense == false && this.PcieOpenFail == true)
                            {
                                // Keeps any message left by OpenUsb3_0, such as a driver
                                // initialization error, and appends the connection hint on a new
                                // line; with no earlier message the hint stands alone.
                                jointStr = (FailMsg == string.Empty) ? string.Empty : Environment.NewLine;
                                FailMsg += jointStr + "Failed to open." + "\nCheck if PCIe or USB3.0 is connected.";
                                return false;
                            }

                            // Failed to open, or open but unknown error occurred.
                            return false;
                        }

                        // USB is open and licensed, so the PCIe callback setup below is skipped.
                        return true;
                    }

                    //Allocated for the MailBox Memory
                    gchandlethis = System.Runtime.InteropServices.GCHandle.Alloc(this);

                    //Call Back Function
                    if (!NsawbFunc.WB_SetCallBack(hWB, callbackfunc, System.Runtime.InteropServices.GCHandle.ToIntPtr(gchandlethis)))
                    {
                        // The device is closed again, so that the next Open starts over.
                        uint errcode = NsawbFunc.WB_GetLastError();
                        Close();
                        FailMsg = drivererrorcode[errcode];
                        return false;
                    }
                }
                catch (Exception err)
                {
                    // Exceptions from native calls or from the error-code lookup end up as FailMsg
                    // with a false result.
                    FailMsg = err.Message;
                    return false;
                }
            }    //if (hWB == IntPtr.Zero)

            return true;
        }    //public bool Open()

        /// <summary>
        /// Runs the same steps as the PCIe half of Open, but for the USB driver, and reports
        /// through the ref flags whether a handle was obtained and whether its license passed.
        /// UsbEnable becomes true as soon as a handle exists, before the license check. Returns
        /// true at once if hUWB is already set.
        /// </summary>
        private bool OpenUsb3_0(ref bool openfail, ref bool license)
        {
            this.FailMsg = string.Empty;

            if (hUWB == IntPtr.Zero)
            {
                try
                {
                    //Initialize
                    if (!NsauwbFunc.UWB_Initialize())
                    {
                        FailMsg = drivererrorcode[NsauwbFunc.UWB_GetLastError()];
                        return false;
                    }
                    //Open
                    hUWB = NsauwbFunc.UWB_Open(0);
                    if (hUWB == IntPtr.Zero)
                    {
                        // Only an open failure sets openfail here; an initialization failure
                        // leaves the flags as Open reset them.
                        openfail = true;

                        // terminate UWB driver
                        NsauwbFunc.UWB_Terminate();
                        return false;
                    }

                    UsbEnable = true;
                    openfail = false;
                    // Close here releases only the USB handle, because Open calls this method only
                    // while hWB is zero.
                    if (NsauwbFunc.checkLicense(hUWB, true) == false)
                    {
                        license = false;
                        if (Close() == false)
                        {
                            return false;
                        }
                        hUWB = IntPtr.Zero;
                        return false;
                    }
                    else
                    {
                        license = true;
                    }

                    //Allocated for the MailBox Memory
                    gchandlethis = System.Runtime.InteropServices.GCHandle.Alloc(this);

                    //Call Back Function
                    if (!NsauwbFunc.UWB_SetCallBack(hUWB, callbackfunc_usb, System.Runtime.InteropServices.GCHandle.ToIntPtr(gchandlethis)))
                    {
                        // The code is captured ahead of Close's own driver calls, and FailMsg is
                        // set after Close because Close clears it.
                        uint errcode = NsauwbFunc.UWB_GetLastError();
                        Close();
                        FailMsg = drivererrorcode[errcode];
                        return false;
                    }
                }
                catch (Exception err)
                {
                    FailMsg = err.Message;
                    return false;
                }
            }    //if (hUWB == IntPtr.Zero)

            return true;
        }

        /// <summary>
        /// Close
        /// </summary>
        public bool Close()
        {
            // はじめの判定にて失敗した場合に使用する
            bool ret = true;

            // Frees the GCHandle, then closes and terminates each open driver, PCIe before USB. A
            // driver close that fails returns false at once with the driver message, leaving that
            // handle set and the other link untouched; an exception records its message and the
            // method goes on to the other link.
            this.FailMsg = string.Empty;

            if (hWB != IntPtr.Zero)
            {
                try
                {
                    // GCHandle.Free throws on a handle that is not allocated, and both branches
                    // reach this point, so the check keeps a second free from failing.
                    if (gchandlethis.IsAllocated == true)
                    {
                        gchandlethis.Free();
                    }
                    if (!NsawbFunc.WB_Close(hWB))
                    {
                        FailMsg = drivererrorcode[NsawbFunc.WB_GetLastError()];
                        return false;
                    }
                    // Zeroed only after a successful close, so a failed close leaves the handle in
                    // place for another attempt.
                    hWB = IntPtr.Zero;

                    //Terminate
                    NsawbFunc.WB_Terminate();
                }
                catch (Exception err)
                {
                    FailMsg = err.Message;
                    ret = false;
                }
            }    //if (hWB != IntPtr.Zero)
            if (hUWB != IntPtr.Zero)
            {
                try
                {
                    if (gchandlethis.IsAllocated == true)
                    {
                        gchandlethis.Free();
                    }

                    if (!NsauwbFunc.UWB_Close(hUWB))
                    {
                        FailMsg = drivererrorcode[NsauwbFunc.UWB_GetLastError()];
                        return false;
                    }
                    hUWB = IntPtr.Zero;

                    //Terminate
                    NsauwbFunc.UWB_Terminate();
                }
                catch (Exception err)
                {
                    FailMsg = err.Message;
                    ret = false;
                }
            }    //if (hUWB != IntPtr.Zero)

            return ret;
        }    //public bool Close()

        /// <summary>
        /// Reads the specified file name.(Byte)
        /// </summary>
        /// <param name="pbuffer">The pbuffer. The buffer is required in advance. The buffer size is 64bit.</param>
        /// <param name="offset">The offset. The buffer is read only. Read offset must be a multiple of 8.</param>
        /// <param name="datasize">The data size. The buffer is read only.Read offset must be a multiple of 64.</param>
        /// <param name="read_offset">The read_offset.  *Before reading data, call NsawbFunc.WB_GetMailbox to get Mailbox data. The buffer is read only.</param>
        /// <param name="output">if set to <c>true</c> [output].</param>
        /// <param name="path">The path.</param>
        /// <param name="filename">The filename.</param>
        public unsafe bool Read(ref byte[] pbuffer, ref int offset, uint datasize, ulong read_offset, bool output = false, string path = "", string filename = "")
        {
            // Pins the array for the duration of the call; afterwards the data starts at
            // pbuffer[offset]. A null or empty array yields a null pointer, which the overload
            // rejects as a null buffer once its earlier checks pass.
            fixed (Byte* buf = pbuffer)
            {
                return Read((IntPtr)buf, ref offset, datasize, read_offset, output, path, filename);
            }

        }    //public bool Read(ref byte[] pbuffer, ref int offset, uint datasize, ulong read_offset, bool output = false, String path = "", String filename = "")

        /// <summary>
        /// Reads the specified file name.(IntPtr)
        /// </summary>
        /// <param name="pbuffer">The pbuffer.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="datasize">The data size.</param>
        /// <param name="read_offset">The read_offset.</param>
        /// <param name="output">if set to <c>true</c> [output].</param>
        /// <param name="path">The path.</param>
        /// <param name="filename">The filename.</param>
        public bool Read(IntPtr pbuffer, ref int offset, uint datasize, ulong read_offset, bool output = false, String path = "", String filename = "")
        {
            // The checks run in a fixed order, and the first failure sets FailMsg and returns
            // false: a link is open, DataSize is nonzero, pbuffer is non-null, read_offset is a
            // multiple of 8, and datasize is at least 64 and a multiple of 64.
            this.FailMsg = string.Empty;

            if (hWB == IntPtr.Zero && hUWB == IntPtr.Zero)
            {
                this.FailMsg = "Failed to open.";
                this.FailMsg += System.Environment.NewLine + "Check if PCIe or USB3.0 is connected.";
                this.FailMsg += System.Environment.NewLine + "Confirm if Options 'MS2850A-053' and 'MS2850A-054' are available.";
                this.FailMsg += System.Environment.NewLine + "For details, please contact Rendalor.";
                this.FailMsg += System.Environment.NewLine + ContactUsWebsite;
                return false;
            }
            // DataSize is unsigned, so this only catches zero.
            if (this.DataSize <= 0)
            {
                if (this.UsbEnable == false)
                {
                    this.FailMsg = "[PCIe]: No data to read. ('Datasize' property <= 0)";
                }
                else
                {
                    this.FailMsg = "[USB3.0]: No data to read. ('Datasize' property <= 0)";
                }
                return false;
            }
            if (pbuffer == IntPtr.Zero)
            {
                this.FailMsg = "[User setting error]: Pointer of memory buffer is 'null'.";
                this.FailMsg += Environment.NewLine + "Check 'pbuffer' parameter of API (see API Reference documentation).";
                return false;
            }
            //オフセット位置は \ 8で割りきれるか確認
            if (read_offset % 8 != 0)
            {
                this.FailMsg = "[User setting error]: Offset of reading is not a multiple of '8'.";
                this.FailMsg += Environment.NewLine + "Check 'read_offset' parameter of API (see API Reference documentation).";
                return false;
            }
            // Needed besides the multiple-of-64 test below, because 0 % 64 is 0 and a datasize of
            // 0 would pass that test.
            if (datasize < 64)
            {
                this.FailMsg = "[User setting error]: Size of data < 64 bytes.";
                this.FailMsg += Environment.NewLine + "Check 'datasize' parameter of API (see API Reference documentation).";
                return false;
            }
            //書きだすデータ数は \ 64で割りきれるか確認
            if (datasize % 64 != 0)
            {
                this.FailMsg = "[User setting error]: Size of data is not a multiple of '64'.";
                this.FailMsg += Environment.NewLine + "Check 'datasize' parameter of API (see API Reference documentation).";
                return false;
            }

            // ファイル出力
            if (output == true)
            {
                // The name is Dgz_ followed by the four-digit year and the two-digit month, day,
                // hour, minute and second of this call, then .dgz.
                createfiletime = System.DateTime.Now;
                String yyyy = createfiletime.Year.ToString("D4");
                String MM = createfiletime.Month.ToString("D2");
                String dd = createfiletime.Day.ToString("D2");
                String hh = createfiletime.Hour.ToString("D2");
                String mm = createfiletime.Minute.ToString("D2");
                String ss = createfiletime.Second.ToString("D2");
                String formatOutputName = string.Join("", "Dgz_", yyyy, MM, dd, hh, mm, ss, ".dgz");

                //出力フォルダパス作成
                String folderpath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonDocuments);
                // Nested folders under the common documents folder, the last one named by the date
                // as yyyyMMdd.
                String outpath = System.IO.Path.Combine(folderpath, "Rendalor", "Signal Analyzer", yyyy + MM + dd);

                //確認し無ければフォルダを作成
                //日付フォルダ
                if (!System.IO.Directory.Exists(outpath))
                {
                    System.IO.Directory.CreateDirectory(outpath);
                }
                //ファイル保存先パス
                if (read_offset == 0)
                {
                    // A read from offset 0 starts a new file. Later chunks keep the stored folder
                    // and name so that their data appends to it, falling back to the new ones only
                    // if nothing is stored.
                    PATH = outpath;
                    FILENAME = formatOutputName;
                }
                else
                {
                    if (this.PATH == String.Empty)
                    {
                        PATH = outpath;
                    }

                    if (this.FILENAME == String.Empty)
                    {
                        FILENAME = formatOutputName;
                    }
                }
                // Caller-supplied values override the stored ones and stay stored for later
                // chunks; the filename gets the extension added, so run1 becomes run1.dgz.
                if (path != "" && path != null)
                {
                    PATH = path;
                }
                if (filename != "" && filename != null)
                {
                    this.FILENAME = String.Join("", filename, ".dgz");
                }
            }

            //path and file name
            String fpath = System.IO.Path.Combine(
                PATH, FILENAME);

            if (UsbEnable == false)
            {
                try
                {
                    //データを取得
                    uint errcode = 0;
                    // ReadDma may place the data up to 63 bytes past pbuffer and sets offset to
                    // that distance.
                    if (!capturedata.ReadDma(hWB, pbuffer, ref offset, datasize, read_offset, nsawb.MailBox, ref errcode))
                    {
                        FailMsg = drivererrorcode[errcode];
                        return false;
                    }

                    // Writing from pbuffer + offset keeps the alignment padding out of the file.
                    if (output == true)
                        capturedata.WriteData(new IntPtr(pbuffer.ToInt64() + (Int64)offset), datasize, fpath);
                }
                catch (Exception err)
                {
                    // Exceptions from the transfer, the error lookup or the file write all end
                    // here.
                    this.FailMsg = "[Exception]:" + err.Message;
                    return false;
                }
            }
            else
            {
                try
                {
                    //データを取得
                    uint errcode = 0;
                    // The USB path sets offset to 0, so the file write below starts at pbuffer.
                    if (!capturedata.ReadDma_Usb(hUWB, pbuffer, ref offset, datasize, read_offset, nsauwb.MailBox, ref errcode))
                    {
                        FailMsg = drivererrorcode[errcode];
                        return false;
                    }

                    if (output == true)
                        capturedata.WriteData(new IntPtr(pbuffer.ToInt64() + (Int64)offset), datasize, fpath);
                }
                catch (Exception err)
                {
                    this.FailMsg = "[Exception]:" + err.Message;
                    return false;
                }
            }    //if (UsbEnable == false)

            return true;
        }    //public bool Read(IntPtr pbuffer, ref int offset, uint datasize, ulong read_offset, bool output = false, String path = "", String filename = "")

        
        /// <summary>
        /// Writes 1 to register 1400 on the PCIe handle if it is open, otherwise on the USB handle;
        /// with neither open it does nothing.
        /// </summary>
        private void RequestParamSync()
        {
            //現状のパラメータでCapture開始要求(ref.24)
            WB_MULTICONTROL[] msgout = new WB_MULTICONTROL[1];
            msgout[0].dwAddress = 1400; // 0x578
            msgout[0].qwValue = 1;
            msgout[0].dwReserve = 0;

            if (hWB != IntPtr.Zero)
            {
                NsawbFunc.set_registers(hWB, msgout, 1);
            }
            else if(hUWB != IntPtr.Zero)
            {
                NsauwbFunc.set_registers(hUWB, msgout, 1);
            }
        }
        #endregion
    }    //public class IqData
    #endregion
}
