/*
 * Returns the DeviceAuth rows filtered on deviceId, run on a fresh entity and copied into a List,
 * so zero or several rows can come back.
 */
using apiCore.DB.Utility;
using System.Collections.Generic;
using System.Linq;

namespace apiCore.DB.Models
{
    public class DeviceAuthEntity : BaseEntity<DeviceAuth>
    {
        public List<DeviceAuth> GetByDeviceId(long deviceId)
        {
            var filter = new Filter<DeviceAuth>();
            filter.Add(x => x.deviceId, deviceId);
            DeviceAuthEntity entity = new DeviceAuthEntity();
            return entity.Find(filter).ToList();
        }


    }
}
