using System;

using System.Diagnostics;

using System.Runtime.InteropServices; //for Marshal
using Rendalor.IO;


using System.Windows.Forms;

using Rendalor.IO.Demo;

namespace Demo
{
    /// <summary>
    /// Class for high speed data transfer via USB3.0 connection 
    /// </summary>
    class USB3_0 : DemoBase
    {
        /// <summary>
        /// Error message for USB3.0 
        /// </summary>
        private const string ErrorMsgHead = "[USB3.0]: ";

        private IqData iqd;

        /// <summary>
        /// Handle for Remote Comm.
        /// </summary>
        public IRemoteComm SA
        {
            set { this.sa = value; }
        }

        /// <summary>
        /// Parameter for this measurement (data property)
        /// </summary>
        public Param SETTING
        {
            set { this.setting = value; }
        }

        /// <summary>
        ///  Indicator for data transfer aboart 
        /// </summary>
        private bool abort { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sa">Remote Comm.</param>
        /// <param name="setting">Parameters for data transfer</param>
        public USB3_0(IRemoteComm sa, Param setting)
        {
            this.setting = setting;
            this.sa = sa;

            this.iqd = new IqData();

            StreamingDemo.AbortUSBReadingHandler += new EventHandler(StreamingDemo_AbortUSBReadingHandler);
        }

        /// <summary>
        /// Aboart USB data transfer action if AbortUSBReadingHandler event happens
        /// </summary>
        private void StreamingDemo_AbortUSBReadingHandler(object sender, EventArgs e)
        {
            abort = true;
        }

        /// <summary>
        /// Start to read data from device 
        /// </summary>
        /// <param name="settinginfo">GUI setting info.</param>
        /// <param name="speed">Return of data transfer speed (MB/s)</param>
        /// <param name="time">Return of elapsed time (ms)</param>
        public bool ReadIQdata(Param settinginfo, ref string speed, ref string time)
        {
            //start
            if (Start(ref speed, ref time) == false)
                return false;
            return true;
        }

        /// <summary>
        /// Start USB3.0 or PCIe data transfer 
        /// </summary>
        private bool Start(ref string speed, ref string time)
        {
            string speed_unit = " MB/s";
            string elapsedtime_unit = " ms";
            abort = false;

            compute_size();

            //Stop watch 
            Stopwatch sw = new Stopwatch();
            sw.Reset();

            //Data memory area for data transfer
            IntPtr iqdataBuffer = IntPtr.Zero;

            ulong datasizetmp = this.datasize;

            //start
            try
            {
                // Checked before any memory is allocated, so this return path has nothing to free.
                if (iqd.DataSize <= 0)
                {
                    StreamingDemo.ErrorMsg = ErrorMsgHead + "No data to read. ('Datasize' property <= 0)";
                    StreamingDemo.ErrorMsg += Environment.NewLine + "It is necessary to set 'Instrument setting' again.";
                    StreamingDemo.ErrorMsg += Environment.NewLine + "For details, refer to file://Streaming.Demo.Manual.";
                    return false;
                }

                //To store data, allocate (buffersize+ APT header avairable area(align: 64 byte)) size memory(buffersize < 2GB)
                iqdataBuffer = Marshal.AllocCoTaskMem((int)(buffersize + 64));

                //Recieved data length
                int recivedDataLength = 0;

                //Computes the number of data for transfer
                int noOfTransfers = (int)(datasize / buffersize);
                // Ceiling division: datasize 10 MB with buffersize 4 MB gives 2 full reads plus 1
                // partial read, so 3 transfers.
                noOfTransfers += datasize % buffersize == 0 ? 0 : 1;

                sw.Start();

                //Repeat transfer
                for (int i = 0; i < noOfTransfers; i++)
                {
                    //[Data size / transfer]
                    uint bytesPerRead = 0;

                    //set data size of 'per transfer' 
                    //available data (buffer size to transfer to PC) 
                    //<= Buffer size ('Iq data buffer' size for PC)
                    //Transfer packet size should be recommended to be multiple of 64Byte.
                    //If the size is not multiple of 64 byte, a speed performance will decrease.

                    //If Data size to transfer to PC > Buffer size for PC 
                    if (datasizetmp > buffersize)
                    {
                        // A full buffer is read on every pass except the last.
                        bytesPerRead = (uint)buffersize;
                    }
                    else
                    {
                        // The last pass reads only the remainder, which is at most buffersize.
                        bytesPerRead = (uint)datasizetmp;
                    }

                    if ((bytesPerRead % 64) != 0)
                    {
                        // Rounds up to a 64-byte multiple, e.g. 100 becomes 128; the 64 spare
                        // bytes in the allocation absorb this growth.
                        bytesPerRead = bytesPerRead + (64 - (bytesPerRead % 64));
                    }

                    //start the sequence of 'Package Transfer' -----------
                    if (bytesPerRead != 0)
                    {
                        //read data for one packet
                        if (iqd.Read(iqdataBuffer, ref recivedDataLength, bytesPerRead, datasize - datasizetmp,
                            setting.savedata, setting.path, setting.filename) == false)
                        {
                            // The buffer is freed here because this return skips the free that
                            // follows the loop.
                            StreamingDemo.ErrorMsg = ErrorMsgHead + iqd.FailMsg;

                            //release memory area 
                            Marshal.FreeCoTaskMem(iqdataBuffer);
                            iqdataBuffer = IntPtr.Zero;

                            return false;
                        }
                    }
                    //end of 'Package Transfer' sequence ---------

                    //update read data size for the next read
                    datasizetmp -= bytesPerRead;

                    //if breaking
                    if (abort == true)
                    {
                        // Ends the loop after the current block and makes the reported progress
                        // 100.
                        i = noOfTransfers - 1;//just after data tranfer sequence, to stop read 
                    }

                    // Integer percentage, e.g. block 2 of 3 gives 200 / 3 = 66.
                    int value = (i + 1) * 100 / noOfTransfers;

                    UpdateTransferedDataProgress(value, value.ToString());

                    // Keeps the form responsive so the abort event can be raised while the loop
                    // runs.
                    Application.DoEvents();
                } //end of for-loop

                //queit stop watch
                sw.Stop();

                //release memory area 
                Marshal.FreeCoTaskMem(iqdataBuffer);
                iqdataBuffer = IntPtr.Zero;
            }
            catch (Exception e)
            {
                // Any exception also frees the buffer, since an exception skips the free after the
                // loop.
                StreamingDemo.ErrorMsg = e.Message;

                //release memory area 
                Marshal.FreeCoTaskMem(iqdataBuffer);
                iqdataBuffer = IntPtr.Zero;

                return false;
            }

            elapsedmilisec = sw.ElapsedMilliseconds; //msec

            // A zero time would cause division by zero, so this case returns false and shows
            // infinity as the speed.
            if (elapsedmilisec == 0) //exception
            {
                speed = "∞" + speed_unit;
                time = elapsedmilisec + elapsedtime_unit;
                StreamingDemo.ErrorMsg = ErrorMsgHead + "The data size is too small and speed evaluation cannot be done.";
                return false;
            }
            else
            {
                if (abort == false)
                    speed = ((double)datasize / elapsedmilisec * 1000 /* s */ / 1024 / 1024 /* MB/s */).ToString("f3") + speed_unit;
                else
                {
                    // The flag is cleared so the next ReadIQdata call starts without an abort
                    // pending.
                    abort = false;
                    // After an abort only the bytes actually read count toward the speed.
                    speed = ((double)(datasize - datasizetmp) / elapsedmilisec * 1000 /* s */ / 1024 / 1024 /* MB/s */).ToString("f3") + speed_unit;
                }
            }

            time = elapsedmilisec + elapsedtime_unit;

            return true;
        }

        /// <summary>
        /// Open USB3.0 or PCIe device
        /// </summary>
        /// <returns>[true: Open successful], [false: Open failed]</returns>
        public bool Open()
        {
            if (iqd.Open() == false)
            {
                StreamingDemo.ErrorMsg = ErrorMsgHead + iqd.FailMsg;
                return false;
            }

            // Only usb3.0 mode is accepted here; in any other mode the device is closed again.
            if (iqd.TransferMode.ToLower() != "usb3.0")
            {
                iqd.Close(); /* close */

                if (iqd.TransferMode.ToLower() == "pcie")
                {
                    StreamingDemo.ErrorMsg = ErrorMsgHead + "[Open Error]: 'Transfer Mode' input is incorrect.";
                    StreamingDemo.ErrorMsg += "\n" + "Only 'PCIe' mode is available.";
                }
                else
                {
                    StreamingDemo.ErrorMsg = ErrorMsgHead + "Failed to open.";
                    StreamingDemo.ErrorMsg += "\n" + "Check if PCIe or USB3.0 is connected.";

                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Close USB3.0 or PCIe device
        /// </summary>
        /// <returns>[true: Open close], [false: Close failed]</returns>
        public bool Close()
        {
            if (iqd.Close() == false)
            {
                StreamingDemo.ErrorMsg = ErrorMsgHead + iqd.FailMsg;
                return false;
            }

            return true;
        }
    }
}
