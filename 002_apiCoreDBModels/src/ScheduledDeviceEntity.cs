/*
 * Reads ScheduledDevice link rows by scheduleId, or by scheduleId together with deviceId. Each
 * method builds a Filter, runs Find on a fresh entity and returns a List.
 */
using apiCore.DB.Utility;
using System.Collections.Generic;
using System.Linq;

namespace apiCore.DB.Models
{
    public class ScheduledDeviceEntity : BaseEntity<ScheduledDevice>
    {
        /// <summary>
        /// The argument is matched against scheduleId; no group column is involved.
        /// </summary>
        public List<ScheduledDevice> GetScheduledDeviceByGroupId(long scheduleId)
        {
            var filter = new Filter<ScheduledDevice>();
            filter.Add(x => x.scheduleId, scheduleId);
            ScheduledDeviceEntity entity = new ScheduledDeviceEntity();
            return entity.Find(filter).ToList();
        }

        
        /// <summary>
        /// Both ids go into one filter, scheduleId first and then deviceId.
        /// </summary>
        public List<ScheduledDevice> GetScheduledDeviceByGroupedDevice(long scheduleId, long deviceId)
        {
            var filter = new Filter<ScheduledDevice>();
            filter.Add(x => x.scheduleId, scheduleId);
            filter.Add(x => x.deviceId, deviceId);
            ScheduledDeviceEntity entity = new ScheduledDeviceEntity();
            return entity.Find(filter).ToList();
        }
    }
}
