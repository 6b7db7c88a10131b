/*
 * Returns the stored alarm rows whose deviceId equals the given id, in alarmId order, by running a
 * one-condition filter through BaseEntity's query.
 */
using apiCore.DB.Utility;
using System.Collections.Generic;
using System.Linq;

namespace apiCore.DB.Models
{
    /// <summary>
    /// Alarm lookups.
    /// </summary>
    public class AlarmEntity : BaseEntity<Alarm>
    {
        public List<Alarm> GetByDeviceId(long deviceId)
        {
            var filter = new Filter<Alarm>();
            filter.Add(x => x.deviceId, deviceId);
            AlarmEntity entity = new AlarmEntity();
            return entity.Find(filter).ToList();
        }
    }
}
