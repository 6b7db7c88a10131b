/*
 * Links a ScheduleBackup to a Device through scheduleId and deviceId, with a string scheduleStatus
 * for each link.
 */
using apiCore.DB.Utility;

namespace apiCore.DB.Models
{
    public class ScheduledDevice
    {
        [DbColumn(IsIdentity = true, IsPrimary = true)]
        public long ScheduledDeviceId { get; set; }
        [DbColumn]
        public long scheduleId { get; set; }
        [DbColumn]
        public long deviceId { get; set; }
        [DbColumn]
        public string scheduleStatus { get; set; }
    }
}
