/*
 * Pairs a message string with a Severity level so both travel together as one value.
 */
namespace Demo
{
    public struct MessageText
    {
        public string message;
        public Severity severityLevel;
        public MessageText(string msg, Severity level)
        {
            this.message = msg;
            this.severityLevel = level;
        }
    }

    /// <summary>
    /// The list of severity type
    /// </summary>
    public enum Severity
    {
        /// <summary>
        /// Members take the values 0 to 4 in the order declared, so Critical compares greater than
        /// Debug.
        /// </summary>
        Debug,
        Information,
        Warning,
        Error,
        Critical
    }
}
