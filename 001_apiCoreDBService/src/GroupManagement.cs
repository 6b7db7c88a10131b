/*
 * Manages device groups and the devices linked to them: it lists groups with their devices as
 * JSON, creates, renames and deletes groups, updates one device by MAC address, and adds or
 * removes devices in a group. Each public method checks Authentication.isValid first and, when
 * that fails or any exception is thrown, returns a fixed fallback (a serialized empty map, null or
 * false). The configuration entry "grouplist" in section "grouplistsort" holds a comma-separated
 * list of group ids; AddGroup appends to it and DeleteGroup removes from it. Devices are shared
 * between groups through GroupedDevice link rows, and a device with its related records is deleted
 * only when its last link is gone. The methods contain no await, so each finishes its work before
 * its task is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using apiCore.DB;
using apiCore.DB.Models;
using apiCore.DB.Utility;

namespace apiCore.DBService
{
    public class GroupManagement
    {
        /// <summary>
        /// Produces a JSON object keyed by group id, whose values hold the group name and a map
        /// from MAC address to that device's network details.
        /// </summary>
        public async Task<object> GetGroupData(dynamic data)
        {
            // Created before the authentication check so an unauthenticated caller still gets a
            // serialized empty map, "{}", rather than null.
            Dictionary<string, DeviceGroup> metaData = new Dictionary<string, DeviceGroup>();
            if (!Authentication.isValid) { return new JavaScriptSerializer().Serialize(metaData); }
            try
            {
                // All devices and groups are read once here, and each group's link rows are then
                // joined against this one device list.
                List<Device> device = (new DeviceEntity()).GetAll() as List<Device>;
                IList<Group> group = (new GroupEntity()).GetAll();

                foreach (Group gp in group)
                {
                    DeviceGroup dg = new DeviceGroup();
                    dg.groupName = gp.groupName;
                    dg.deviceList = new Dictionary<string, ModelInfo>();

                    // One link query runs per group, so the number of queries grows with the
                    // number of groups.
                    List<GroupedDevice> listGroupedDevice = new GroupedDeviceEntity().GetGroupedDeviceByGroupId(gp.groupId);
                    //inner join
                    var query = from gd in listGroupedDevice
                                join d in device on gd.deviceId equals d.deviceId
                                select new { d.model, d.MACAddress, d.IPAddress, d.netmask, d.gateway, d.hostname, d.kernel, d.ap };

                    // The inner join drops link rows whose deviceId has no matching device.
                    foreach (var q in query)
                    {
                        ModelInfo m = new ModelInfo();
                        m.model = q.model;
                        m.IPAddress = q.IPAddress;
                        m.MACAddress = q.MACAddress;
                        m.netmask = q.netmask;
                        m.gateway = q.gateway;
                        m.hostname = q.hostname;
                        m.kernel = q.kernel;
                        m.ap = q.ap;
                        // A MAC address that appears twice within one group makes Add throw; the
                        // catch then serializes only the groups finished before it.
                        dg.deviceList.Add(q.MACAddress, m);
                    }
                    // The key is the group id as a string because the result is serialized as a
                    // JSON object, whose keys are strings.
                    metaData.Add(gp.groupId.ToString(), dg);
                }
                return new JavaScriptSerializer().Serialize(metaData);
            }
            catch { return new JavaScriptSerializer().Serialize(metaData); }
        }

        /// <summary>
        /// Inserts a group named by data.groupName and returns the insert result, which carries the
        /// new identity, or null when the insert gives no positive identity.
        /// </summary>
        public async Task<object> AddGroup(dynamic data)
        {
            if (!Authentication.isValid) { return null; }
            try
            {
                Group gp = new Group();
                gp.groupName = data.groupName;
                var group = (new GroupEntity()).Insert(gp);

                if (group.identity > 0)
                {
                    // The sort list is updated only when the "grouplistsort" section has rows;
                    // otherwise the group is still created and returned.
                    List<Configuration> configuration = (new ConfigurationEntity()).GetConfigurationBySection("grouplistsort");
                    if (configuration.Count() != 0)
                    {
                        // The first id is written without a leading comma. Example: "" becomes
                        // "5", and "3,4" becomes "3,4,5".
                        string newGroupId = group.identity.ToString();
                        // Find yields null when the section has no row named "grouplist"; the
                        // .value access then throws and the method returns null after the group
                        // row was already inserted.
                        string sortedGroupList = configuration.Find(x => x.name == "grouplist").value;
                        if (sortedGroupList != "")
                            newGroupId = string.Format(",{0}", group.identity);
                        System.Text.StringBuilder sb = new System.Text.StringBuilder();
                        sb.Append(sortedGroupList);
                        sb.Append(newGroupId);
                        (new ConfigurationEntity()).Update(new Configuration() { configId = configuration.Find(x => x.name == "grouplist").configId, section = "grouplistsort", name = "grouplist", value = sb.ToString() });
                    }
                    return group;
                }
                return null;
            }
            catch { return null; }
        }

        /// <summary>
        /// Updates a group using only its id and new name, returning the entity's Update result, or
        /// false when the id cannot be converted to a long or any other step throws.
        /// </summary>
        public async Task<object> RenameGroup(dynamic data)
        {
            if (!Authentication.isValid) { return false; }
            try
            {
                Group gp = new Group();
                gp.groupId = Convert.ToInt64(data.groupId);
                gp.groupName = data.groupName;
                return (new GroupEntity()).Update(gp);
            }
            catch { return false; }
        }

        /// <summary>
        /// Deletes a group in a fixed order: its link rows first, then any device left in no group
        /// along with that device's records, then the id in the sort list, and finally the group
        /// row.
        /// </summary>
        public async Task<object> DeleteGroup(dynamic data)
        {
            if (!Authentication.isValid) { return false; }
            try
            {
                long groupId = Convert.ToInt64(data.groupId);
                List<GroupedDevice> listGroupedDevice = new GroupedDeviceEntity().GetGroupedDeviceByGroupId(groupId);

                // Links are removed before the per-device check below, so that check counts only
                // links to other groups; if this delete fails, nothing else is changed.
                if (!new GroupedDeviceEntity().DeleteRange(listGroupedDevice))
                    return false;

                foreach (GroupedDevice gd in listGroupedDevice)
                {
                    var gdl = new GroupedDeviceEntity().GetGroupedDeviceByDeviceId(gd.deviceId);
                    // Zero remaining links means the device belonged only to the deleted group, so
                    // the device and its community, auth, event and alarm rows are removed.
                    if (gdl.Count() == 0)
                    {
                        Device d = new Device();
                        d.deviceId = gd.deviceId;
                        (new DeviceEntity()).Delete(d);

                        var gcl = new DeviceCommunityEntity().GetByDeviceId(gd.deviceId);
                        (new DeviceCommunityEntity()).DeleteRange(gcl);

                        var dal = new DeviceAuthEntity().GetByDeviceId(gd.deviceId);
                        (new DeviceAuthEntity()).DeleteRange(dal);

                        var ell = new EventEntity().GetByDeviceId(gd.deviceId);
                        (new EventEntity()).DeleteRange(ell);

                        var alarmList = new AlarmEntity().GetByDeviceId(gd.deviceId);
                        (new AlarmEntity()).DeleteRange(alarmList);
                    }
                }

                List<Configuration> configuration = (new ConfigurationEntity()).GetConfigurationBySection("grouplistsort");
                if (configuration.Count() != 0)
                {
                    string sortedGroupList = configuration.Find(x => x.name == "grouplist").value;
                    string[] sortedGroupArray = sortedGroupList.Split(',');
                    // Ids are compared as whole tokens, not substrings. Example: list "3,5,35"
                    // with groupId 5 splits into ["3","5","35"], filters to ["3","35"] and is
                    // joined back to "3,35". An empty list splits into [""] and is written back as
                    // "".
                    var filtered = sortedGroupArray.Where(c => c != groupId.ToString()).ToArray();
                    var newSortedGroupList = String.Join(",", filtered);
                    (new ConfigurationEntity()).Update(new Configuration() { configId = configuration.Find(x => x.name == "grouplist").configId, section = "grouplistsort", name = "grouplist", value = newSortedGroupList });
                }

                Group gp = new Group();
                gp.groupId = groupId;
                return (new GroupEntity()).Delete(gp);
            }
            catch { return false; }
        }

        /// <summary>
        /// Overwrites every stored field of the device whose MAC address matches data.MACAddress,
        /// keeping that device's id; returns false when no device has that address.
        /// </summary>
        public async Task<object> updateDevice(dynamic data)
        {
            if (!Authentication.isValid) { return false; }
            try
            {
                List<Device> device = (new DeviceEntity()).GetDeviceByMACAddress(data.MACAddress);
                if (device.Count() == 0) return false;

                Device dev = new Device();
                // When several devices share the MAC address, the first one returned is updated.
                dev.deviceId = Convert.ToInt64(device.FirstOrDefault().deviceId);
                dev.model = data.model;
                dev.MACAddress = data.MACAddress;
                dev.IPAddress = data.IPAddress;
                dev.netmask = data.netmask;
                dev.gateway = data.gateway;
                dev.hostname = data.hostname;
                dev.kernel = data.kernel;
                dev.ap = data.ap;
                return (new DeviceEntity()).Update(dev);
            }
            catch { return false; }
        }

        /// <summary>
        /// Applies one batch of group membership changes: removes the listed MAC addresses from the
        /// group, adds the listed devices (creating unknown ones), links them to the group and
        /// registers default events for newly created devices.
        /// </summary>
        public async Task<object> AddRemoveDevice(dynamic data)
        {
            if (!Authentication.isValid) { return false; }
            try
            {
                int systemDeviceCount = (new DeviceEntity()).GetAll().Count();
                // Stops at once when the stored device count is already above
                // Authentication.deviceCount.
                if (systemDeviceCount > Authentication.deviceCount)
                    return false;

                //Get DeviceCount
                int deviceCount = (Enumerable.Count(data.addDeviceList) - Enumerable.Count(data.removeDeviceList));
                // The net change is additions minus removals. Example: 48 stored devices, a limit
                // of 50, 4 to add and 1 to remove gives 48 + 3 = 51, which is over the limit, so
                // nothing is changed.
                if (systemDeviceCount + deviceCount > Authentication.deviceCount)
                    return false;

                //Modify Devices of Group
                long groupId = Convert.ToInt64(data.groupId);

                //Remove Devices
                List<GroupedDevice> deleteGroupedDevice = new List<GroupedDevice>();
                // removeDeviceList is enumerated as MAC addresses; addresses with no device, or
                // whose device is not linked to this group, are skipped.
                foreach (var MACAddress in data.removeDeviceList)
                {
                    //Get data of device from database by mac address
                    List<Device> device = (new DeviceEntity()).GetDeviceByMACAddress(MACAddress);
                    if (device.Count() != 0)
                    {
                        // Only the first link found between this group and the device is queued
                        // for deletion.
                        List<GroupedDevice> removeGroupedDevice = new GroupedDeviceEntity().GetGroupedDeviceByGroupedDevice(groupId, device.FirstOrDefault().deviceId);
                        if (removeGroupedDevice.Count() != 0)
                        {
                            GroupedDevice gpd = new GroupedDevice();
                            gpd.groupedDeviceId = removeGroupedDevice.FirstOrDefault().groupedDeviceId;
                            gpd.deviceId = removeGroupedDevice.FirstOrDefault().deviceId;
                            deleteGroupedDevice.Add(gpd);
                        }
                    }
                }
                if (deleteGroupedDevice.Count() != 0)
                {
                    // If the bulk delete of links fails, false is returned before any device is
                    // deleted or added.
                    if (!new GroupedDeviceEntity().DeleteRange(deleteGroupedDevice))
                        return false;
                }

                foreach (GroupedDevice gd in deleteGroupedDevice)
                {
                    var gdl = new GroupedDeviceEntity().GetGroupedDeviceByDeviceId(gd.deviceId);
                    // Same orphan cleanup as in DeleteGroup, except that register events are
                    // removed by IP address in place of alarm rows.
                    if (gdl.Count() == 0)
                    {
                        // Read before the delete because its IP address is needed afterward to
                        // find the device's register events.
                        Device dds = (new DeviceEntity()).GetById(gd.deviceId);

                        Device d = new Device();
                        d.deviceId = gd.deviceId;
                        (new DeviceEntity()).Delete(d);

                        var gcl = new DeviceCommunityEntity().GetByDeviceId(gd.deviceId);
                        (new DeviceCommunityEntity()).DeleteRange(gcl);

                        var dal = new DeviceAuthEntity().GetByDeviceId(gd.deviceId);
                        (new DeviceAuthEntity()).DeleteRange(dal);

                        var ell = new EventEntity().GetByDeviceId(gd.deviceId);
                        (new EventEntity()).DeleteRange(ell);

                        var re = new RegisterEventEntity().GetByIPAddress(dds.IPAddress);
                        (new RegisterEventEntity()).DeleteRange(re);
                    }
                }

                //Add Devices
                List<long> deviceId = new List<long>();
                List<Device> newDevice = new List<Device>();
                // addDeviceList is enumerated as pairs from MAC address to a map of field names
                // and values.
                foreach (KeyValuePair<string, dynamic> deviceInfo in data.addDeviceList)
                {
                    List<Device> deviceData = (new DeviceEntity()).GetDeviceByMACAddress(deviceInfo.Key);
                    // An unknown MAC address becomes a new device; a known one only contributes
                    // its existing id for linking.
                    if (deviceData.Count() == 0)
                    {
                        Device tmpDevice = new Device();
                        foreach (KeyValuePair<string, object> detailInfo in deviceInfo.Value)
                        {
                            // Field names not matched here are ignored, and fields that are absent
                            // stay unset. The stored MACAddress comes from the inner "MACAddress"
                            // field, not from the outer key used for the lookup.
                            switch (detailInfo.Key)
                            {
                                case "model":
                                    tmpDevice.model = detailInfo.Value.ToString();
                                    break;
                                case "MACAddress":
                                    tmpDevice.MACAddress = detailInfo.Value.ToString();
                                    break;
                                case "IPAddress":
                                    tmpDevice.IPAddress = detailInfo.Value.ToString();
                                    break;
                                case "netmask":
                                    tmpDevice.netmask = detailInfo.Value.ToString();
                                    break;
                                case "gateway":
                                    tmpDevice.gateway = detailInfo.Value.ToString();
                                    break;
                                case "hostname":
                                    tmpDevice.hostname = detailInfo.Value.ToString();
                                    break;
                                case "kernel":
                                    tmpDevice.kernel = detailInfo.Value.ToString();
                                    break;
                                case "ap":
                                    tmpDevice.ap = detailInfo.Value.ToString();
                                    break;
                            }
                        }
                        newDevice.Add(tmpDevice);
                    }
                    else
                    {
                        deviceId.Add(deviceData.FirstOrDefault().deviceId);
                    }
                }
                if (newDevice.Count() != 0)
                {
                    // New devices are inserted in one batch; their generated identities join the
                    // ids of known devices so every device is linked below.
                    Results result = (new DeviceEntity()).InsertRange(newDevice);
                    if (!result.success)
                    {
                        return false;
                    }
                    foreach (long key in result.identities)
                    {
                        deviceId.Add(key);
                    }
                }

                List<GroupedDevice> newGroupedDevice = new List<GroupedDevice>();
                foreach (long id in deviceId)
                {
                    List<GroupedDevice> findGroupedDevice = new GroupedDeviceEntity().GetGroupedDeviceByGroupedDevice(groupId, id);
                    // A device already linked to this group is skipped, so repeating an add
                    // creates no duplicate link rows.
                    if (findGroupedDevice.Count() == 0)
                    {
                        GroupedDevice newgd = new GroupedDevice();
                        newgd.deviceId = id;
                        newgd.groupId = groupId;
                        newGroupedDevice.Add(newgd);
                    }
                }
                if (newGroupedDevice.Count() != 0)
                {
                    // A failed link insert returns false, but devices inserted above stay in
                    // place.
                    if (!new GroupedDeviceEntity().InsertRange(newGroupedDevice).success)
                    {
                        return false;
                    }
                }

                // Default events are registered only for devices created in this call, and only
                // when no register events exist yet for their IP address.
                if (newDevice.Count() != 0)
                {
                    List<RegisterEvent> registerEvents = new List<RegisterEvent>();
                    foreach (var device in newDevice)
                    {
                        List<RegisterEvent> re = new RegisterEventEntity().GetByIPAddress(device.IPAddress);
                        // The device is read again by MAC address to get the id assigned by the
                        // batch insert; if none is found, deviceData[0] throws and the method
                        // returns false.
                        List<Device> deviceData = new DeviceEntity().GetDeviceByMACAddress(device.MACAddress);
                        if (re.Count == 0)
                        {
                            // The full default event list is read once per new device and copied
                            // into one register event per default event.
                            List<DefaultEvent> defaultEvents = new DefaultEventEntity().GetAllData();
                            foreach (DefaultEvent defaultEvent in defaultEvents)
                            {
                                RegisterEvent registerEvent = new RegisterEvent();
                                // Creation time is local time written as text, for example
                                // "2024-01-31 13:05:09".
                                registerEvent.rCreateAt = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                                registerEvent.rEventName = defaultEvent.eventName;
                                registerEvent.rSeverity = defaultEvent.severity;
                                registerEvent.rEventCondition = defaultEvent.condition;
                                registerEvent.rIsEnable = true;
                                registerEvent.rNotification = true;
                                registerEvent.rPort = "";
                                registerEvent.rTraffic = "";
                                registerEvent.rCondition = "";
                                registerEvent.rPercentage = "";
                                registerEvent.rNotificationType = "Mail";
                                registerEvent.model = deviceData[0].model;
                                registerEvent.IPAddress = deviceData[0].IPAddress;
                                registerEvent.MACAddress = deviceData[0].MACAddress;
                                registerEvent.deviceId = deviceData[0].deviceId;
                                registerEvents.Add(registerEvent);
                            }
                        }
                    }
                    // All collected register events are inserted in one batch, and a failure
                    // returns false after the devices and links were already saved.
                    Results result = (new RegisterEventEntity()).InsertRange(registerEvents);
                    if (!result.success)
                        return false;
                }
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Shape of each value in GetGroupData's result: the group's name and its devices keyed by
        /// MAC address.
        /// </summary>
        class DeviceGroup
        {
            public string groupName { get; set; }
            public Dictionary<string, ModelInfo> deviceList { get; set; }
        }

        /// <summary>
        /// Per-device values copied from the joined Device rows for output.
        /// </summary>
        class ModelInfo
        {
            public string model { get; set; }
            public string IPAddress { get; set; }
            public string MACAddress { get; set; }
            public string netmask { get; set; }
            public string gateway { get; set; }
            public string hostname { get; set; }
            public string kernel { get; set; }
            public string ap { get; set; }
        }
    }
}
