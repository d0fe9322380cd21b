/*
 * Reads IQ data from an instrument over PCIe in chunks of up to buffersize bytes, timing the
 * transfer and returning speed and elapsed time as strings. Open must succeed, with the device
 * reporting PCIe transfer mode, before ReadIQdata is called, and Close releases the device. An
 * abort flag, set through a static StreamingDemo event, cuts the chunk loop short. Failures are
 * reported through StreamingDemo.ErrorMsg, mostly with a "[PCIe]: " prefix.
 */
using System;
using System.Diagnostics;
using NationalInstruments.VisaNS;
using Rendalor.IO;
using System.Windows.Forms;

namespace Demo
{
	internal class PCIe : DemoBase {
		private const string ErrorMsgHead = "[PCIe]: ";

		public IRemoteComm SA
		{
            set { sa = value; }
		}

		public Param SETTING
		{
		    set { setting = value; }
		}

		private bool abort { get; set; }
	
		private IqData iqd;
		
		public PCIe(IRemoteComm sa, Param setting)
		{
		    this.setting = setting;
		    this.sa = sa;
			iqd = new IqData();
			// The handler only sets abort, which Start checks after each chunk.
			StreamingDemo.AbortPCIeReadingHandler += StreamingDemo_AbortPCIeReadingHandler;
		}

		private void StreamingDemo_AbortPCIeReadingHandler(object sender, EventArgs e)
		{
            this.abort = true;
		}

		/// <summary>
		/// Returns Start's result; speed and time are filled in even when a too-short timing makes
		/// it return false.
		/// </summary>
		public bool ReadIQdata(Param settinginfo, ref string speed, ref string time)
		{
            if (!Start(ref speed, ref time))
            {
                return false;
            }
            return true;
		}

		private bool Start(ref string speed, ref string time)
		{
            const string MB = " MB/s";
		    const string ms = " ms";
            // Cleared first so an abort left over from an earlier read does not end this one at
            // once.
            this.abort = false;

            compute_size();
		
			Stopwatch watch = new Stopwatch();
			watch.Reset();

            IntPtr toread = IntPtr.Zero;
			// tmpsize counts bytes still to read, so datasize - tmpsize is the offset passed to
			// each Read.
			ulong tmpsize = datasize;

			try
			{
                if (iqd.DataSize <= 0)
				{
					StreamingDemo.ErrorMsg = ErrorMsgHead + "No data to read. ('Datasize' property <= 0)";
					StreamingDemo.ErrorMsg += Environment.NewLine + "It is necessary to set 'Instrument setting' again." ;
					StreamingDemo.ErrorMsg += Environment.NewLine + "For details, refer to file://Streaming.Demo.Manual.";
					return false;
				}

				// read IQ data
				toread = iqd.PCIe_AllocMemory((int)buffersize);

				int fetchedsize = 0;
				// Rounds up so a partial last chunk gets its own pass: datasize 1000 and
				// buffersize 300 give 3 + 1 = 4 passes.
				int loop_time = (int)(datasize / buffersize);
				loop_time += (datasize % buffersize == 0) ? 0 : 1;

                watch.Start();
                for (int i = 0; i < loop_time; i++)
                {
                    uint _buffersize = 0;
                    // The last pass takes only the remainder, 100 bytes in the example above.
                    if (tmpsize > buffersize)
                    {
                        _buffersize = (uint)buffersize;
                    }
                    else
                    {
                        _buffersize = (uint)tmpsize;
                    }
                
                    //Because DMA transfer needs 64bits byte-alignment, align here if necessary
                    if (_buffersize % 64 != 0)
                    {
                        // Pads the request up to a multiple of 64: 100 % 64 = 36, so 28 is added
                        // for 128.
                        _buffersize += 64 - _buffersize % 64;
                    }
				    
					// read IQ data from the instrument
					if (_buffersize != 0 && !iqd.Read(toread, ref fetchedsize, _buffersize, (ulong)(datasize - tmpsize), setting.savedata, setting.path, setting.filename))
					{
						StreamingDemo.ErrorMsg = ErrorMsgHead + iqd.FailMsg;

                        iqd.PCIe_FreeMemory(toread);
                        toread = IntPtr.Zero;

						return false;
					}

					tmpsize -= _buffersize;

                    if (abort)
                    {
                        // Jumping to the last index makes the progress report 100 and ends the
                        // loop after this pass.
                        i = loop_time - 1;
                    }                    

                    int progress = (i + 1) * 100 / loop_time;
                    UpdateTransferedDataProgress(progress, Convert.ToString(progress));

                    // Not to make GUI freezing
                    Application.DoEvents();
				}
                watch.Stop();

				// free memory for transfer
                iqd.PCIe_FreeMemory(toread);
                toread = IntPtr.Zero;
			}
			catch (Exception e)
			{
				StreamingDemo.ErrorMsg = e.Message;

                iqd.PCIe_FreeMemory(toread);
                toread = IntPtr.Zero;

				return false;
			}

            elapsedmilisec = watch.ElapsedMilliseconds;
            // A zero time would make the speed a division by zero, so it is reported as infinite
            // and treated as failure.
            if (elapsedmilisec == 0)
            {
                speed = "∞" + MB;
                time = elapsedmilisec + ms;
                StreamingDemo.ErrorMsg = ErrorMsgHead + "The data size is too small and speed evaluation cannot be done.";
                return false;
            }

		    if(!abort)
		    {
                // Bytes per ms times 1000 gives bytes per second, then divided twice by 1024:
                // 104857600 bytes in 1000 ms gives "100.000 MB/s".
                speed = ((datasize / (double)elapsedmilisec * 1000) / 1024 / 1024).ToString("f3") + MB;
		    }
		    else
		    {
		        abort = false;
		        // After an abort only the bytes actually requested count, and the flag is cleared.
		        speed = (((datasize - tmpsize) / (double)elapsedmilisec * 1000) / 1024 / 1024).ToString("f3") + MB;
		    }
		    time = elapsedmilisec + ms;

            return true;
		}

		public bool Open()
		{
            if (!iqd.Open())
            {
                StreamingDemo.ErrorMsg = ErrorMsgHead + iqd.FailMsg;
                return false;
            }

		    // A device that opens in another mode is closed again, and the message depends on
		    // whether that mode is USB3.0.
		    if (iqd.TransferMode.ToLower() != "pcie")
		    {
		        iqd.Close();
                if (iqd.TransferMode.ToLower() == "usb3.0")
                {
                    StreamingDemo.ErrorMsg = ErrorMsgHead + "[Open Error]: 'Transfer Mode' input is incorrect.\nOnly 'USB3.0' mode is available.";
		        }
                else
                {
                    StreamingDemo.ErrorMsg = ErrorMsgHead + "Failed to open.\nCheck if PCIe or USB3.0 is connected.";
		        }
		        return false;
		    }

		    return true;
		}

        public bool Close()
        {
            // The device's failure text is passed on with the PCIe prefix.
            if (!iqd.Close())
            {
                StreamingDemo.ErrorMsg = ErrorMsgHead + iqd.FailMsg;
                return false;
            }

            return true;
        }
	}//end class PCIe
}//end namespace
