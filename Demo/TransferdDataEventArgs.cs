using System;

namespace Demo
{
    /// <summary>
    /// Carries one progress update for the transfer; the value is a whole percent, 0 to 100, and
    /// the label holds the same number as text.
    /// </summary>
    public class TransferdDataEventArgs : EventArgs
    {
        /// <summary>
        /// Assignee for data transfer progress 
        /// </summary> 
        public int progressValue { get; set; }
        /// <summary>
        /// Assignee for a label showing data transfer progress 
        /// </summary>
        public string progressLabel { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="value">Data transfer progress value (%)</param>
        /// <param name="label">Label showing data transfer progress</param>
        public TransferdDataEventArgs(int value, string label)
        {
            // Stored as given; the caller keeps the value in the 0 to 100 range.
            this.progressValue = value;
            this.progressLabel = label;
        }
    }
}
