/*
 * Row shape for a backup schedule: a name, a frequency, a date and a time held as strings, a
 * weeekDay number and a customFrequency value, keyed by scheduleId.
 */
using apiCore.DB.Utility;

namespace apiCore.DB.Models
{
    public class ScheduleBackup
    {
        [DbColumn(IsIdentity = true, IsPrimary = true)]
        public long scheduleId { get; set; }
        [DbColumn]
        public string scheduleName { get; set; }
        [DbColumn]
        public long frequency { get; set; }
        [DbColumn]
        public string scheduleDate { get; set; }
        [DbColumn]
        public string scheduleTime { get; set; }
        [DbColumn]
        public long weeekDay { get; set; }
        [DbColumn]
        public long customFrequency { get; set; }
    }
}
