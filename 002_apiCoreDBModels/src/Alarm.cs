using apiCore.DB.Utility;

namespace apiCore.DB.Models
{
    /// <summary>
    /// Alarm setting of one port or power input of a device, linked to it by deviceId.
    /// </summary>
    public class Alarm
    {
        [DbColumn(IsIdentity = true, IsPrimary = true)]
        public long alarmId { get; set; }
        [DbColumn]
        public string type { get; set; }
        [DbColumn]
        public string name { get; set; }
        [DbColumn]
        public string status { get; set; }
        [DbColumn]
        public long deviceId { get; set; }
    }
}
