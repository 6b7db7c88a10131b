/*
 * Reads GroupedDevice link rows by group, by device, or by both ids. Each method puts its
 * conditions in a fresh Filter, runs Find on a new GroupedDeviceEntity and copies the rows into a
 * List.
 */
using apiCore.DB.Utility;
using System.Collections.Generic;
using System.Linq;

namespace apiCore.DB.Models
{
    public class GroupedDeviceEntity : BaseEntity<GroupedDevice>
    {
        public List<GroupedDevice> GetGroupedDeviceByGroupId(long groupId)
        {
            var filter = new Filter<GroupedDevice>();
            filter.Add(x => x.groupId, groupId);
            GroupedDeviceEntity entity = new GroupedDeviceEntity();
            return entity.Find(filter).ToList();
        }

        /// <summary>
        /// Both ids go into one filter, so the lookup is made by the pairing rather than by either
        /// id alone.
        /// </summary>
        public List<GroupedDevice> GetGroupedDeviceByGroupedDevice(long groupId, long deviceId)
        {
            var filter = new Filter<GroupedDevice>();
            filter.Add(x => x.groupId, groupId);
            filter.Add(x => x.deviceId, deviceId);
            GroupedDeviceEntity entity = new GroupedDeviceEntity();
            return entity.Find(filter).ToList();
        }
        /// <summary>
        /// Returns the group links for one device; there can be several.
        /// </summary>
        public List<GroupedDevice> GetGroupedDeviceByDeviceId(long deviceId)
        {
            var filter = new Filter<GroupedDevice>();
            filter.Add(x => x.deviceId, deviceId);
            GroupedDeviceEntity entity = new GroupedDeviceEntity();
            return entity.Find(filter).ToList();
        }

    }
}
