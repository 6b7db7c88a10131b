/*
 * Returns the DeviceCommunity rows filtered on deviceId, run through a fresh entity and copied
 * into a List, so a device can yield none or several.
 */
using apiCore.DB.Utility;
using System.Collections.Generic;
using System.Linq;

namespace apiCore.DB.Models
{
    public class DeviceCommunityEntity : BaseEntity<DeviceCommunity>
    {
        public List<DeviceCommunity> GetByDeviceId(long deviceId)
        {
            var filter = new Filter<DeviceCommunity>();
            filter.Add(x => x.deviceId, deviceId);
            DeviceCommunityEntity entity = new DeviceCommunityEntity();
            return entity.Find(filter).ToList();
        }


    }
}
