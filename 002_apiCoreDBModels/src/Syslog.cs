/*
 * Row shape for a syslog entry: facility and severity as numbers, plus tag, source IP, up time and
 * message text. createAt and upTime are stored as strings.
 */
using apiCore.DB.Utility;

namespace apiCore.DB.Models
{
    public class Syslog
    {
        [DbColumn(IsIdentity = true, IsPrimary = true)]
        public long syslogId { get; set; }
        [DbColumn]
        public string createAt { get; set; }
        [DbColumn]
        public long facility { get; set; }
        [DbColumn]
        public long severity { get; set; }
        [DbColumn]
        public string tag { get; set; }
        [DbColumn]
        public string sourceIP { get; set; }
        [DbColumn]
        public string upTime { get; set; }
        [DbColumn]
        public string message { get; set; }

    }
}
