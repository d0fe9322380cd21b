/*
 * Streams a requested amount of I/Q data from an instrument in blocks of at most 500000 points,
 * each fetched with a DATA? command and read back as a definite-length binary block of 32-bit
 * values. Start derives the block plan from the sizes computed by the base class and switches the
 * instrument to byte-swapped 32-bit real format. It then loops over the blocks: send the command,
 * read the reply, optionally append the payload to a file, check the block header and copy the
 * payload into a wrapping buffer. Progress is raised through the base event after each block, and
 * a static abort event from the form can end the loop early. Throughput and elapsed time come back
 * through the ref strings.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;

namespace Demo
{
    class Ethernet : DemoBase
    {
        public IRemoteComm SA { set { sa = value; } }

        public Param SETTING { set { setting = value; } }

        string defaultpath { get; set; }
        string defaultfilename { get; set; }

        bool abort { get; set; }

        public Ethernet(IRemoteComm sa, Param setting)
        {
            this.setting = setting;
            this.sa = sa;

            // The event is static, so raising it sets abort on every instance that has subscribed.
            StreamingDemo.AbortEthernetReadingHandler += new EventHandler(StreamingDemo_AbortEthernetReadingHandler);
        }
        
        void StreamingDemo_AbortEthernetReadingHandler(object sender, EventArgs e)
        {
            abort = true;
        }

        /// <summary>
        /// Returns whatever Start returns; on false the reason is left in StreamingDemo.ErrorMsg.
        /// </summary>
        public bool ReadIQdata(Param settinginfo, ref string speed, ref string time, StreamingDemo form)
        {
            if (!Start(ref speed, ref time, form))
                return false;

            return true;
        }

        private bool Start(ref string speed, ref string time, StreamingDemo form)
        {
            // The resource name is matched case-insensitively against the chosen transfer mode. A
            // mismatch only posts a warning to the form, and the transfer still runs.
            if ((setting.resource.ToLower().Contains("usb") && setting.transfermode != TransferMode.VISA_USB2_0) ||
                (setting.resource.ToLower().Contains("tcp") && setting.transfermode != TransferMode.VISA_Ethernet) ||
                (setting.resource.ToLower().Contains("gpib") && setting.transfermode != TransferMode.VISA_GPIB))
            {
                form.NewText(new MessageText("[Read Warning]: 'Transfer Mode' input is incorrect.", Severity.Warning));
            }
            string mbs = " MB/s";
            string ms = " ms";
            this.abort = false;

            //指定容量から配列サイズを計算
            compute_size();
            //Ethernet 変数
            Stopwatch sw = new Stopwatch();
            sw.Reset();

            // calcDataSize counts 8 bytes per point (two 32-bit values), so dividing the byte
            // count by 8 gives points. The sizes from here on are in points.
            ulong datasize_double = datasize / 8;

            ulong datasize_double_500k = (datasize_double > 500000) ? 500000 : datasize_double;

            ulong rest_datasize = datasize_double;

            ulong start_index = 0;
            byte[] buffer = new byte[buffersize];

            ulong buffer_double = buffersize / 8;
            long buf_num = (long)(buffer_double / 500000);
            // buf_num is the number of blocks per buffer pass, rounded up. An 8 MB buffer holds
            // 1048576 points, which makes 2 full blocks of 500000 plus one of 48576, so buf_num =
            // 3.
            buf_num += (buffer_double % 500000) == 0 ? 0 : 1;

            ulong buffer_double_500k = (buffer_double > 500000) ? 500000 : buffer_double;

            ulong maxdata = 500000;

            // count holds how many full maxdata blocks of the current pass are done, so the
            // closing block can size itself from the room left.
            int count = 0;

            // When the buffer holds fewer samples than a block, the block size is reduced to fit
            // the buffer.
            if (datasize_double_500k > buffer_double_500k)
            {
                datasize_double_500k = buffer_double_500k;

                maxdata = buffer_double_500k;
            }

            // Each whole pass over the buffer takes buf_num blocks; what remains after the whole
            // passes takes blocks of at most maxdata.
            long num = (long)(datasize_double / buffer_double) * buf_num;
            // With a 1 MB buffer (131072 points) and 10 MB of data (1310720 points), maxdata
            // becomes 131072 and buf_num is 1, so num = 10 + 0 = 10 blocks.
            num += (long)(((datasize_double % buffer_double) + maxdata - 1) / maxdata);

            // The default name is fixed once per run, so every block of the run appends to the
            // same file.
            CreateFileName();

            try
            {
                /* 
                 * ビッグエンディアンのデータを受信し　
                 * PCで使えるように
                 * リトルエンディアンにする必要があります。
                 */
                sa.Send("FORM REAL,32");
                sa.Send("FORM:BORD SWAP");
                // Waits for the instrument to finish the format commands and discards the reply. A
                // failure comes back as the string "error" rather than an exception, and the
                // second argument only appears in the error text.
                sa.Query("*opc?", "FORM:BORD SWAP");
                for (int i = 0; i < num; i++)
                {

                    #region データ取得
                    // The block that closes a pass takes the room the full blocks left, or what
                    // remains if that is less.
                    if (((i+1) % buf_num) == 0)
                        datasize_double_500k = Math.Min(buffer_double - ((ulong)(count) * maxdata), rest_datasize);
                    // The reply is '#', a digit count and the byte count, followed by the payload.
                    // For 131072 points the payload is 1048576 bytes and the header '#71048576' is
                    // 9 bytes, so 1048585 bytes are read.
                    long headder = calcReadSize((long)datasize_double_500k);
                    // Timing covers only the request, the read and the file write, not the header
                    // check or the buffer copy.
                    sw.Start();
                    sa.Send("DATA? " + start_index.ToString() + "," + datasize_double_500k.ToString());
                    byte[] data = sa.SessionReadByteArray((int)headder);
                    // The header is skipped, so only raw values are appended, and nothing is
                    // written unless savedata is set.
                    SaveData(setting.savedata, setting.path, setting.filename, data, (int)calcHeadderSize((long)datasize_double_500k), (int)calcDataSize((long)datasize_double_500k));
                    sw.Stop();
                    
                    //データのヘッダー情報確認
                    if(!checkDataSize(data, (long)datasize_double_500k))
                    {
                        StreamingDemo.ErrorMsg = "[" + setting.transfermode.ToString() + "]: The length of binary data is incorrect by command 'DATA?'.";
                        return false;
                    }

                    // Both branches copy the same way; the closing block resets count for the next
                    // pass, while the others advance it.
                    if (((i+1) % buf_num) == 0)
                    {
                        // The destination offset wraps at the buffer length, so each pass
                        // overwrites the previous one. After the loop the data survive only in the
                        // saved file.
                        Array.Copy(data, calcHeadderSize((long)datasize_double_500k), buffer, (long)(((start_index * 8) % (buffer_double * 8))), calcDataSize((long)datasize_double_500k));
                        count = 0;
                    }
                    else
                    {
                        count++;
                        Array.Copy(data, calcHeadderSize((long)datasize_double_500k), buffer, (long)(((start_index * 8) % (buffer_double * 8))), calcDataSize((long)datasize_double_500k));
                    }
                    #endregion

                    // rest_datasize shrinks only while it exceeds the block just read, and the
                    // next block is the smaller of maxdata and what remains.
                    start_index += datasize_double_500k;
                    if (rest_datasize > datasize_double_500k)
                        rest_datasize -= datasize_double_500k;

                    datasize_double_500k = (rest_datasize > maxdata) ? maxdata : rest_datasize;

                    // Jumping i to the last index lets the progress update below report 100%
                    // before the loop exits.
                    if (abort)
                        i = (int)num - 1;

                    int p = (int)((i + 1) * 100 / num);
                    this.UpdateTransferedDataProgress(p, p.ToString());
                    // DoEvents lets the form process input during the loop, which is how the abort
                    // event can fire between blocks.
                    Application.DoEvents();
                }
            }
            catch (Exception e)
            {
                // Any failure in the loop, including a reply header that cannot be parsed, ends
                // the run with false and leaves speed and time unchanged.
                StreamingDemo.ErrorMsg = e.Message;
                StreamingDemo.ErrorMsg = StreamingDemo.ErrorMsg + Environment.NewLine + "It is necessary to set 'Instrument Setting' first.";
                return false;
            }

            // Speed is in MiB per second of timed transfer: 10485760 bytes in 500 ms gives
            // 10485760 / 500 * 1000 / 1024 / 1024 = 20.000 MB/s. An aborted run counts datasize
            // minus 8 bytes for each point still in rest_datasize.
            elapsedmilisec = sw.ElapsedMilliseconds;
            if (elapsedmilisec == 0)
            {
                // A zero reading, possible for tiny transfers, is reported as infinite speed
                // instead of dividing by zero.
                speed = "∞" + mbs;
                time = elapsedmilisec + ms;
            }
            else
            {
                if (!abort)
                    speed = ((double)datasize / elapsedmilisec * 1000 / 1024 / 1024).ToString("f3") + mbs;
                else
                {
                    abort = false;
                    speed = ((double)(datasize - (rest_datasize * 8)) / elapsedmilisec * 1000 / 1024 / 1024).ToString("f3") + mbs;
                }
                time = elapsedmilisec + ms;
            }
            buffer = null;
            GC.Collect();
            GC.WaitForPendingFinalizers();

            return true;
        }

        /// <summary>
        /// Builds Dgz_ followed by the local time as yyyyMMddHHmmss and .dgz, inside a per-day
        /// folder under the common documents folder. The folder is created even when saving is off.
        /// SaveData uses these values only when the settings leave path or filename blank.
        /// </summary>
        private void CreateFileName()
        {
            DateTime dt = DateTime.Now;

            string year, month, day, hour, minute, second;
            year = dt.Year.ToString("D4");
            month = dt.Month.ToString("D2");
            day = dt.Day.ToString("D2");
            hour = dt.Hour.ToString("D2");
            minute = dt.Minute.ToString("D2");
            second = dt.Second.ToString("D2");

            string fname = string.Join(string.Empty, new string[] { "Dgz_", year, month, day, hour, minute, second, ".dgz" });
            string defaults = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
            string dirname = Path.Combine(defaults, "Rendalor", "Signal Analyzer", year + month + day);
            if (!Directory.Exists(dirname))
                Directory.CreateDirectory(dirname);

            defaultfilename = fname;
            defaultpath = dirname;
        }

        /// <summary>
        /// Opens the file in append mode for each block, so a fixed filename from the settings
        /// keeps growing across runs. offset and len select the payload after the block header.
        /// </summary>
        private void SaveData(bool enable, string path, string filename, byte[] data, int offset, int len)
        {
            if (enable)
            {
                if (!string.IsNullOrEmpty(path) && !string.IsNullOrWhiteSpace(path))
                    defaultpath = path;

                if (!string.IsNullOrEmpty(filename) && !string.IsNullOrWhiteSpace(filename))
                    defaultfilename = filename;

                string filepath = Path.Combine(defaultpath, defaultfilename);
                using (FileStream w = new FileStream(filepath,
                                              FileMode.Append,
                                              FileAccess.Write))
                {
                    w.Write(data, offset, len);
                    w.Close();
                }
            }
        }

        private long calcReadSize(long num)
        {
            return calcHeadderSize(num) + calcDataSize(num);
        }

        /// <summary>
        /// Each point is two 32-bit values, or 8 bytes: 500000 points are 4000000 bytes.
        /// </summary>
        private long calcDataSize(long num)
        {
            return num * 2 * (32 / 8);
        }

        /// <summary>
        /// The header is '#', one digit giving the length of the byte count, and the byte count
        /// itself. 4000000 bytes give '#74000000', which is 9 bytes. The single length digit limits
        /// the byte count to 9 digits.
        /// </summary>
        private long calcHeadderSize(long num)
        {
            long size = calcDataSize(num);
            string sizestr = size.ToString();
            long headder = sizestr.Length + 2;

            return headder;
        }

        /// <summary>
        /// Reads data[1] as the digit count and the following digits as the byte count, then
        /// compares that count with the expected payload size. A non-digit there throws, and
        /// Start's catch turns that into a failed run.
        /// </summary>
        private bool checkDataSize(byte[] data, long num)
        {
            long size = calcDataSize(num);

            char c = (char)data[1];
            int n = int.Parse(c.ToString());

            string sizestr = "";
            for (int i = 0; i < n; i++)
            {
                c = (char)data[i + 2];
                sizestr += c.ToString();
            }
            int return_size = int.Parse(sizestr);

            return (return_size == size);
        }
    }
}
