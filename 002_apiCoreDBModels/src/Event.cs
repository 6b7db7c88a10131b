/*
 * Row shape for a recorded device event: its type and message, plus the model, IP and MAC of the
 * source device, linked by deviceId. createAt is held as a string, not a date type.
 */
using apiCore.DB.Utility;

namespace apiCore.DB.Models
{
    public class Event
    {
        [DbColumn(IsIdentity = true, IsPrimary = true)]
        public long eventId { get; set; }
        [DbColumn]
        public string createAt { get; set; }
        [DbColumn]
        public string type { get; set; }
        [DbColumn]
        public string model { get; set; }
        [DbColumn]
        public string IPAddress { get; set; }
        [DbColumn]
        public string MACAddress { get; set; }
        [DbColumn]
        public string msg { get; set; }
        [DbColumn]
        public long deviceId { get; set; }

    }
}
