/*
 * Reads and writes per-device alarm settings, where each alarm is a port or power entry with a
 * name and a status string. Both methods first check the shared Authentication.isValid flag. They
 * then resolve the device by MAC address, act only when exactly one device matches, and load its
 * stored alarms through AlarmEntity. The setter uses those stored rows to choose between a plain
 * insert and a mix of updates and inserts.
 */
using apiCore.DB.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace apiCore.DBService
{
    public class AlarmManagement
    {
        /// <summary>
        /// Returns the device's alarm list, or null when authentication fails, the MAC address
        /// matches no device or several, the device has no alarms, or any step throws, so callers
        /// cannot tell these cases apart.
        /// </summary>
        public async Task<object> GetDeviceAlarmSettings(dynamic data)
        {
            if (!Authentication.isValid) { return null; }

            try
            {
                List<Device> device = new DeviceEntity().GetDeviceByMACAddress(data.MACAddress);

                // The null check comes before the count, and zero or several matches both give
                // null.
                if (device != null && device.Count() == 1)
                {
                    List<Alarm> arl = new AlarmEntity().GetByDeviceId(Convert.ToInt64(device.FirstOrDefault().deviceId));
                    if (arl.Count() > 0)
                    {
                        return arl;
                    }
                    else { return null; }
                }
                else { return null; }
            }
            catch { return null; }
        }

        /// <summary>
        /// Returns a bool for failed authentication, thrown errors and the write result. It returns
        /// the int 1 when an input is missing and the int 2 when the MAC address does not match
        /// exactly one device, so callers must check the returned type.
        /// </summary>
        public async Task<object> SetDeviceAlarmSettings(dynamic data)
        {
            if (!Authentication.isValid) { return false; }

            try
            {
                // All three inputs must be present, but an empty portInfo or powerInfo still
                // passes.
                bool validDataSet = data.portInfo == null || data.powerInfo == null || data.MACAddress == null ? false : true;

                if (validDataSet)
                {
                    List<Device> device = new DeviceEntity().GetDeviceByMACAddress(data.MACAddress);

                    if (device.Count() == 1)
                    {
                        List<Alarm> arl = new AlarmEntity().GetByDeviceId(Convert.ToInt64(device.FirstOrDefault().deviceId));
                        // Any stored alarm for the device switches the request to update mode,
                        // where each entry is matched by name and type.
                        if (arl.Count() == 0)
                        {
                            // First save: every port entry, then every power entry, becomes a new
                            // alarm whose status is the text of its value, and a null value
                            // throws, which returns false.
                            List<Alarm> tmpArl = new List<Alarm>();

                            foreach (KeyValuePair<string, object> portName in data.portInfo)
                            {
                                Alarm a = new Alarm
                                {
                                    type = "port",
                                    name = portName.Key,
                                    status = portName.Value.ToString(),
                                    deviceId = device.FirstOrDefault().deviceId
                                };
                                tmpArl.Add(a);
                            }

                            foreach (KeyValuePair<string, object> powerName in data.powerInfo)
                            {
                                Alarm a = new Alarm
                                {
                                    type = "power",
                                    name = powerName.Key,
                                    status = powerName.Value.ToString(),
                                    deviceId = device.FirstOrDefault().deviceId
                                };
                                tmpArl.Add(a);
                            }

                            bool insertAlarm = new AlarmEntity().InsertRange(tmpArl).success;

                            return insertAlarm;
                        }
                        else
                        {
                            List<Alarm> tmpArl = new List<Alarm>();

                            foreach (KeyValuePair<string, object> portName in data.portInfo)
                            {
                                Alarm a = new Alarm
                                {
                                    alarmId = arl.Find(x => x.name == portName.Key && x.type == "port")?.alarmId ?? 0,
                                    type = "port",
                                    name = portName.Key,
                                    status = portName.Value.ToString(),
                                    deviceId = device.FirstOrDefault().deviceId
                                };
                                tmpArl.Add(a);
                            }

                            foreach (KeyValuePair<string, object> powerName in data.powerInfo)
                            {
                                Alarm a = new Alarm
                                {
                                    alarmId = arl.Find(x => x.name == powerName.Key && x.type == "power")?.alarmId ?? 0,
                                    type = "power",
                                    name = powerName.Key,
                                    status = powerName.Value.ToString(),
                                    deviceId = device.FirstOrDefault().deviceId
                                };
                                tmpArl.Add(a);
                            }

                            // Entries not stored yet keep alarmId 0 and are inserted; the rest are
                            // updated.
                            bool insertAlarm = new AlarmEntity().UpdateRange(tmpArl.Where(x => x.alarmId != 0)) && new AlarmEntity().InsertRange(tmpArl.Where(x => x.alarmId == 0)).success;

                            return insertAlarm;
                        }
                    }
                    else { return 2; }
                }
                else { return 1; }
            }
            catch
            {
                // Any exception ends here as false, including a missing dynamic member or a failed
                // lookup.
                return false;
            }
        }
    }
}
