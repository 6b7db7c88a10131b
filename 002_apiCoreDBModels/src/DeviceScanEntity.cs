/*
 * Queries DeviceScan rows by MAC address, by IP address or by deviceId, or returns every row. Each
 * lookup puts a single condition in a new Filter, runs Find on a fresh DeviceScanEntity and copies
 * the matches into a List.
 */
using apiCore.DB.Utility;
using System.Collections.Generic;
using System.Linq;

namespace apiCore.DB.Models
{
    public class DeviceScanEntity : BaseEntity<DeviceScan>
    {
        public List<DeviceScan> GetDeviceByMACAddress(string MACAddress){
            var filter = new Filter<DeviceScan>();
            filter.Add(x => x.MACAddress, MACAddress);
            DeviceScanEntity entity = new DeviceScanEntity();
            return entity.Find(filter).ToList();
        }

        public List<DeviceScan> GetDeviceByIPAddress(string IPAddress)
        {
            var filter = new Filter<DeviceScan>();
            filter.Add(x => x.IPAddress, IPAddress);
            DeviceScanEntity entity = new DeviceScanEntity();
            return entity.Find(filter).ToList();
        }

        /// <summary>
        /// Returns a List rather than one item, so callers must handle an empty or multi-row
        /// result.
        /// </summary>
        public List<DeviceScan> GetDeviceByDeviceId(long deviceId)
        {
            var filter = new Filter<DeviceScan>();
            filter.Add(x => x.deviceId, deviceId);
            DeviceScanEntity entity = new DeviceScanEntity();
            return entity.Find(filter).ToList();
        }

        /// <summary>
        /// No filter is used, so the List holds the whole table.
        /// </summary>
        public List<DeviceScan> GetAllDevice()
        {
            DeviceScanEntity entity = new DeviceScanEntity();
            return entity.GetAll().ToList();
        }


    }
}
