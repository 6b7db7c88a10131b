/*
 * Serves scheduled backups: it lists schedules with their linked devices as JSON, creates or
 * updates a schedule, replaces a schedule's device set, deletes a schedule and records one
 * device's backup status. Devices are linked to schedules through ScheduledDevice rows that hold a
 * scheduleId and a deviceId, while callers name devices by MAC address, which DeviceEntity
 * resolves to a deviceId. Each public method checks Authentication.isValid first and returns a
 * fallback value when it fails or when its try block throws. None of the async methods awaits
 * anything, so each runs synchronously and returns an already completed task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;
using apiCore.DB.Models;
using System.Threading.Tasks;
namespace apiCore.DBService
{ 
    public class ScheduleBackupManagement
    {
        /// <summary>
        /// Ignores its argument and returns a JSON string: an object keyed by scheduleId text, each
        /// entry holding the schedule fields plus a deviceList keyed by MAC address. A failed
        /// authentication check returns the serialized empty dictionary. Because metaData fills one
        /// schedule at a time, an exception returns only the schedules finished before it.
        /// </summary>
        public async Task<object> GetScheduledData(dynamic data)
        {
            var metaData = new Dictionary<string, ScheduledBackup>();
            if (!Authentication.isValid)
            {
                return new JavaScriptSerializer().Serialize(metaData);
            }
            try
            {
                // The full device table is loaded once and joined in memory for every schedule,
                // rather than queried again per schedule.
                List<Device> device = new DeviceEntity().GetAll() as List<Device>;
                var group = new ScheduleBackupEntity().GetAll();
                foreach (var gp in group)
                {
                    ScheduledBackup dg = new ScheduledBackup();
                    dg.scheduleId = gp.scheduleId;
                    dg.scheduleName = gp.scheduleName;
                    dg.frequency = gp.frequency;
                    dg.scheduleDate = gp.scheduleDate;
                    dg.scheduleTime = gp.scheduleTime;
                    dg.weeekDay = gp.weeekDay;
                    dg.customFrequency = gp.customFrequency;

                    dg.deviceList = new Dictionary<string, ModelInfo>();

                    // Fetches the link rows that belong to the current schedule only.
                    List<ScheduledDevice> listGroupedDevice = new ScheduledDeviceEntity().GetScheduledDeviceByGroupId(gp.scheduleId);

                    // Inner join, so a link row whose deviceId matches no Device is dropped.
                    // Example: links to devices 4 and 9 with only device 4 stored give a
                    // deviceList of one entry. The link row contributes only its scheduleStatus.
                    var query = from x in listGroupedDevice
                                join c in device on x.deviceId equals c.deviceId
                                select new
                                {
                                    model = c.model,
                                    MACAddress = c.MACAddress,
                                    IPAddress = c.IPAddress,
                                    netmask = c.netmask,
                                    gateway = c.gateway,
                                    hostname = c.hostname,
                                    kernel = c.kernel,
                                    ap = c.ap,
                                    scheduleStatus = x.scheduleStatus
                                };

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
                        m.scheduleStatus = q.scheduleStatus;
                        // The MAC address is the dictionary key, so two joined rows with the same
                        // MAC make Add throw, which ends the whole call in the catch below.
                        dg.deviceList.Add(q.MACAddress,m);
                    }

                   

                    // Keying by the id text makes the JSON an object of schedules rather than an
                    // array.
                    metaData.Add(gp.scheduleId.ToString(), dg);
                }

                return new JavaScriptSerializer().Serialize(metaData);
            }
            catch
            {
                return new JavaScriptSerializer().Serialize(metaData);
            }

        }
        /// <summary>
        /// Insert-or-update: a scheduleId of 0 inserts a new schedule, and any other value updates
        /// the stored schedule with that id. It returns whatever the entity call returns, or null
        /// on failed authentication or an exception inside the try.
        /// </summary>
        public async Task<object> AddScheduleBackup(dynamic data)
        {
            if (!Authentication.isValid)
            {
                return null;
            }

            // This conversion sits outside the try, so a scheduleId that cannot be converted
            // faults the returned task instead of producing null.
            long scheduleId = Convert.ToInt64(data.scheduleId);

            try
            {
                if (scheduleId == 0)
                {
                    var sb = new ScheduleBackup
                    {
                        scheduleName = data.scheduleName,
                        frequency = data.frequency,
                        scheduleDate = data.scheduleDate,
                        scheduleTime = data.scheduleTime,
                        weeekDay = data.weeekDay,
                        customFrequency = data.customFrequency
                    };

                    return new ScheduleBackupEntity().Insert(sb);
                    
                }
                else
                {
                    var sb = new ScheduleBackup
                    {
                        scheduleId = scheduleId,
                        scheduleName = data.scheduleName,
                        frequency = data.frequency,
                        scheduleDate = data.scheduleDate,
                        scheduleTime = data.scheduleTime,
                        weeekDay = data.weeekDay,
                        customFrequency = data.customFrequency
                    };

                    return new ScheduleBackupEntity().Update(sb);
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Replaces the schedule's whole device set. Every existing link row is deleted first, then
        /// one row with status "waiting" is inserted for each listed MAC that resolves to a device.
        /// The delete and the insert are separate calls, so a false return after the delete leaves
        /// the schedule with no devices.
        /// </summary>
        public async Task<object> AddRemoveDevice(dynamic data)
        {

            if (!Authentication.isValid)
            {
                return false;
            }

            try
            {

                long scheduleId = Convert.ToInt64(data.scheduleId);

                //Remove the existing value in the database

                List<ScheduledDevice> deleteGroupedDevice = new List<ScheduledDevice>();

                List<ScheduledDevice> removeGroupedDevice = new ScheduledDeviceEntity().GetScheduledDeviceByGroupId(scheduleId);
                if (removeGroupedDevice.Count() != 0)
                {
                    foreach (ScheduledDevice regd in removeGroupedDevice)
                    {
                        // Only the row id and deviceId are copied into the objects handed to
                        // DeleteRange.
                        ScheduledDevice gpd = new ScheduledDevice();
                        gpd.ScheduledDeviceId = regd.ScheduledDeviceId;
                        gpd.deviceId = regd.deviceId;
                        deleteGroupedDevice.Add(gpd);
                    }
                }
                // DeleteRange is skipped when the schedule has no links, so an empty list never
                // reaches it.
                if (deleteGroupedDevice.Count() != 0)
                {
                    if(!new ScheduledDeviceEntity().DeleteRange(deleteGroupedDevice))
                    {
                        return false;
                    }
                }

               

                //Get the actual deviceid from their macadress

                List<long> deviceId = new List<long>();
                // A MAC with no matching device is skipped silently. When several devices share a
                // MAC, only the first one is linked.
                foreach (var MACAddress in data.MACAddressList)
                {
                    List<Device> device = new DeviceEntity().GetDeviceByMACAddress(MACAddress);
                    if (device.Count() != 0)
                    {
                        deviceId.Add(device.FirstOrDefault().deviceId);
                    }
                }

                //Now pair them and save in the database

                List<ScheduledDevice> newGroupedDevice = new List<ScheduledDevice>();
                
                foreach (var id in deviceId)
                {
                    // Checks only stored rows, which the delete above has already cleared, and not
                    // rows queued earlier in this loop.
                    List<ScheduledDevice> findGroupedDevice = new ScheduledDeviceEntity().GetScheduledDeviceByGroupedDevice(scheduleId,id);
                    if (findGroupedDevice.Count() == 0)
                    {
                        ScheduledDevice newgd = new ScheduledDevice();
                        newgd.deviceId = id;
                        newgd.scheduleId = scheduleId;
                        newgd.scheduleStatus = "waiting";
                        newGroupedDevice.Add(newgd);
                    }
                }

                if (newGroupedDevice.Count() != 0)
                {
                    if (!new ScheduledDeviceEntity().InsertRange(newGroupedDevice).success)
                    {
                        return false;
                    }
                }



                return true;
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// Removes the schedule's link rows before the schedule itself, so no link row is left
        /// pointing at a deleted schedule. Unlike AddRemoveDevice, this calls DeleteRange even when
        /// the list is empty, so the entity's result for an empty list decides whether the schedule
        /// is deleted.
        /// </summary>
        public async Task<object> DeleteSchedule(dynamic data)
        {
            if (!Authentication.isValid)
            {
                return false;
            }

            try
            {

                long scheduleId =  Convert.ToInt64(data.scheduleId);

                //Remove any devices inside the schedule

                List<ScheduledDevice> removeGroupedDevice = new ScheduledDeviceEntity().GetScheduledDeviceByGroupId(scheduleId);
                
                if (!new ScheduledDeviceEntity().DeleteRange(removeGroupedDevice))
                {
                    return false;
                }

                //delete the schedule
                ScheduleBackup gp = new ScheduleBackup();
                // Only the id is set on this object, so the delete relies on the key alone.
                gp.scheduleId = scheduleId;

                return new ScheduleBackupEntity().Delete(gp);
                
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Resolves the MAC to its first matching device, finds that device's link row in the
        /// schedule and writes data.status into it. It returns false when the MAC matches no
        /// device.
        /// </summary>
        public async Task<object> UpdateDeviceScheduleStatus(dynamic data)
        {

            if (!Authentication.isValid)
            {
                return false;
            }

            try
            {
                long scheduleId = Convert.ToInt64(data.scheduleId);

                //Get the actual deviceid from their macadress
                List<Device> device = new DeviceEntity().GetDeviceByMACAddress(data.MACAddress);
                
                if (device.Count() != 0)
                {
                    ScheduledDevice sd = new ScheduledDevice();
                    List<ScheduledDevice> findGroupedDevice = new ScheduledDeviceEntity().GetScheduledDeviceByGroupedDevice(scheduleId, device.FirstOrDefault().deviceId);
                    // When several rows match, the last one's values remain. When none match, sd
                    // keeps its default values and is still passed to Update.
                    foreach (var fgd in findGroupedDevice)
                    {
                        sd.ScheduledDeviceId = fgd.ScheduledDeviceId;
                        sd.scheduleId = fgd.scheduleId;
                        sd.deviceId = fgd.deviceId;
                        sd.scheduleStatus = data.status;
                    }

                    return new ScheduledDeviceEntity().Update(sd);
                }


                return false;
            }
            catch
            {
                return false;
            }

        }


        /// <summary>
        /// JSON shape of one schedule in GetScheduledData, with the linked devices keyed by MAC
        /// address.
        /// </summary>
        class ScheduledBackup
        {
            public long scheduleId { get; set; }
            public string scheduleName { get; set; }
            public long frequency { get; set; }
            public string scheduleDate { get; set; }
            public string scheduleTime { get; set; }
            public long weeekDay { get; set; }
            public long customFrequency { get; set; }
            public Dictionary<string, ModelInfo> deviceList { get; set; }
        }

        /// <summary>
        /// One device's network details, together with the scheduleStatus taken from its link row.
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
            public string scheduleStatus { get; set; }
        }
    }
}
