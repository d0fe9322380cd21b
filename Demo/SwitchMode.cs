using System;

namespace Demo
{
    /// <summary>
    /// Switching on/off input preamp
    /// PreAmp setting
    /// </summary>
    [Serializable]
    public enum SwitchMode
    {
        /// <summary>
        /// 0: OFF
        /// </summary>
        OFF,
        /// <summary>
        /// 1: ON
        /// </summary>
        ON
    }
}
