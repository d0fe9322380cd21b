/*
 * Holds the state shared by transfer demos: the instrument connection, the user's settings, the
 * byte sizes derived from them and the timing result. It also carries a progress event that
 * subclasses raise through UpdateTransferedDataProgress. compute_size must run before datasize and
 * buffersize are read.
 */
using System;

namespace Demo
{
    class DemoBase
    {
        protected Param setting;
        protected IRemoteComm sa;
        protected ulong datasize;
        protected ulong buffersize;
        protected long elapsedmilisec;
        
        public event EventHandler<TransferdDataEventArgs> TransferedData;
        /// <summary>
        /// Copies the delegate first, so a handler removed between the null check and the call
        /// cannot cause a null invocation. Nothing is raised when no one has subscribed.
        /// </summary>
        protected void UpdateTransferedDataProgress(int value, string label)
        {
            TransferdDataEventArgs args = new TransferdDataEventArgs(value, label);
            EventHandler<TransferdDataEventArgs> handler = this.TransferedData;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        /// <summary>
        /// Scales the configured amounts by powers of 1024, so 2 with MB gives 2097152 bytes. A
        /// unit other than kB, MB or GB leaves the matching field at its previous value.
        /// </summary>
        protected void compute_size()
        {
            long gb = 1024 * 1024 * 1024;
            long mb = 1024 * 1024;
            long kb = 1024;

            switch (setting.datasize_unit)
            {
                case DataUnit.kB:
                    datasize = (ulong)(setting.datasize * kb);
                    break;
                case DataUnit.MB:
                    datasize = (ulong)(setting.datasize * mb);
                    break;
                case DataUnit.GB:
                    datasize = (ulong)(setting.datasize * gb);
                    break;
                default:
                    break;
            }
            switch (setting.buffersize_unit)
            {
                case DataUnit.kB:
                    buffersize = (uint)(setting.buffersize * kb);
                    break;
                case DataUnit.MB:
                    buffersize = (uint)(setting.buffersize * mb);
                    break;
                case DataUnit.GB:
                    buffersize = (uint)(setting.buffersize * gb);
                    break;
                default:
                    break;
            }
        }
    }
}
