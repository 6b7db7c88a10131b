/*
 * Queries Device rows by MAC address, by IP address, or all at once. Each method builds its own
 * Filter, runs it on a fresh DeviceEntity and returns a new List.
 */
using apiCore.DB.Utility;
using System.Collections.Generic;
using System.Linq;

namespace apiCore.DB.Models
{
    public class DeviceEntity : BaseEntity<Device>
    {
        public List<Device> GetDeviceByMACAddress(string MACAddress)
        {
            var filter = new Filter<Device>();
            filter.Add(x => x.MACAddress, MACAddress);
            DeviceEntity entity = new DeviceEntity();
            return entity.Find(filter).ToList();
        }

        public List<Device> GetDeviceByIPAddress(string IPAddress)
        {
            var filter = new Filter<Device>();
            filter.Add(x => x.IPAddress, IPAddress);
            DeviceEntity entity = new DeviceEntity();
            return entity.Find(filter).ToList();
        }

        /// <summary>
        /// GetAll is called with no filter, so the whole table is loaded into the List.
        /// </summary>
        public List<Device> GetAllDevice()
        {
            DeviceEntity entity = new DeviceEntity();
            return entity.GetAll().ToList();
        }

    }
}
