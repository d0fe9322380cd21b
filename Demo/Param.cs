using System;

namespace Demo
{
    /// <summary>
    /// Class to define parameters
    /// </summary>
    [Serializable]
    public class Param
    {
        /// <summary>
        /// Instrument Resource (e.g. TCPIP0::localhost::hislip0,4880::INSTR)
        /// </summary>
        public string resource;

        /// <summary>
        /// Capture center frequency
        /// </summary>
        public double frequency;

        /// <summary>
        /// Capture frequency span
        /// </summary>
        public string span;

        /// <summary>
        /// Capture time
        /// </summary>
        public double capturetime;

        /// <summary>
        /// Buffer size for IQ data read
        /// </summary>
        public double buffersize;

        /// <summary>
        /// Total IQ data size 
        /// </summary>
        public double datasize;

        /// <summary>
        /// Setting Unit for capture frequency
        /// </summary>
        public FreqUnit freq_unit;

        /// <summary>
        /// Setting Unit for buffer size
        /// </summary>
        public DataUnit buffersize_unit;

        /// <summary>
        /// Setting Unit for data size
        /// </summary>
        public DataUnit datasize_unit;

        /// <summary>
        /// Setting Unit for capture time
        /// </summary>
        public TimeUnit capturetime_unit;

        /// <summary>
        /// Transfer mode (PCIe / USB3.0)
        /// </summary>
        public TransferMode transfermode;

        /// <summary>
        /// Save data
        /// </summary>
        public bool savedata;

        /// <summary>
        /// File path
        /// </summary>
        public string path;

        /// <summary>
        /// File name
        /// </summary>
        public string filename;

        /// <summary>
        /// Input attenuation 
        /// </summary>
        public int att;

        /// <summary>
        /// PreAmp setting
        /// </summary>
        public SwitchMode preamp;

        /// <summary>
        /// Constructor 
        /// </summary>
        public Param() { }
    }

    /// <summary>
    /// Frequency unit
    /// </summary>
    [Serializable]
    public enum FreqUnit
    {
        /// <summary>
        /// The enum names are appended directly to the frequency in the freq:cent command.
        /// </summary>
        Hz, kHz, MHz, GHz
    }

    /// <summary>
    /// Data size unit
    /// </summary>
    [Serializable]
    public enum DataUnit
    {
        kB, MB, GB
    }

    /// <summary>
    /// Time unit
    /// </summary>
    [Serializable]
    public enum TimeUnit
    {
        /// <summary>
        /// The enum names are appended directly to the capture time in swe:time.
        /// </summary>
        us, ms, s
    }

    /// <summary>
    /// Transfer mode
    /// </summary>
    [Serializable]
    public enum TransferMode
    {
        PCIe, USB3_0, VISA_Ethernet, VISA_GPIB, VISA_USB2_0
    }
}
