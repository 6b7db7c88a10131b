/*
 * Maps one row of the CustomEventLog table for BaseEntity. customEventLogId is the
 * database-assigned key and is left out of inserts, and each other property is a column that is
 * written and read as is.
 */
using apiCore.DB.Utility;

namespace apiCore.DB.Models
{
    /// <summary>
    /// Event raised against a registered rule; the rule's settings and device are copied in.
    /// </summary>
    public class CustomEventLog
    {
        [DbColumn(IsIdentity = true, IsPrimary = true)]
        public long customEventLogId { get; set; }
        /// <summary>
        /// The time is stored as text, not as a date.
        /// </summary>
        [DbColumn]
        public string createAt { get; set; }
        [DbColumn]
        public string sourceIP { get; set; }
        [DbColumn]
        public string eventName { get; set; }
        [DbColumn]
        public string severity { get; set; }
        [DbColumn]
        public string eventCondition { get; set; }
        /// <summary>
        /// Bools are converted from whatever value the reader yields.
        /// </summary>
        [DbColumn]
        public bool isEnable { get; set; }
        [DbColumn]
        public bool notification { get; set; }
        [DbColumn]
        public string notificationType { get; set; }
        [DbColumn]
        public string model { get; set; }
        [DbColumn]
        public string MACAddress { get; set; }
        [DbColumn]
        public string msg { get; set; }
    }
}
