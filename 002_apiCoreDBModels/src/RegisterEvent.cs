/*
 * Row shape for an event rule tied to a device: a name, severity and condition, enable and
 * notification flags, and port, traffic, condition and percentage settings. It also holds a
 * notification type and the device's model, IP, MAC and deviceId.
 */
using apiCore.DB.Utility;

namespace apiCore.DB.Models
{
    public class RegisterEvent
    {
        [DbColumn(IsIdentity = true, IsPrimary = true)]
        public long rEventId { get; set; }
        /// <summary>
        /// The creation time is kept as a string.
        /// </summary>
        [DbColumn]
        public string rCreateAt { get; set; }
        [DbColumn]
        public string rEventName { get; set; }
        [DbColumn]
        public string rSeverity { get; set; }
        [DbColumn]
        public string rEventCondition { get; set; }
        /// <summary>
        /// GetByEventCondition only asks for rows with this flag set to true.
        /// </summary>
        [DbColumn]
        public bool rIsEnable { get; set; }
        [DbColumn]
        public bool rNotification { get; set; }
        [DbColumn]
        public string rPort { get; set; }
        [DbColumn]
        public string rTraffic { get; set; }
        [DbColumn]
        public string rCondition { get; set; }
        [DbColumn]
        public string rPercentage { get; set; }
        [DbColumn]
        public string rNotificationType { get; set; }
        [DbColumn]
        public string model { get; set; }
        [DbColumn]
        public string IPAddress { get; set; }
        [DbColumn]
        public string MACAddress { get; set; }
        [DbColumn]
        public long deviceId { get; set; }

    }
}
