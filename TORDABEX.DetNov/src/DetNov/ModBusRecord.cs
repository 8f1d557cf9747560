namespace TORDABEX.DetNov
{
    /// <summary>
    /// One holding register of a DetNov panel: its number, what it stands for and its two bytes.
    /// </summary>
    public class ModBusRecord
    {
        public int RecordNumber { get; set; }
        /// <summary>
        /// One of the UIMessagesAndLabels literals; empty for the model and key registers.
        /// </summary>
        public string RecordType { get; set; }
        public string Alias { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// The register's high byte.
        /// </summary>
        public int LeftValue { get; set; }
        /// <summary>
        /// The register's low byte.
        /// </summary>
        public int RightValue { get; set; }
    }
}
