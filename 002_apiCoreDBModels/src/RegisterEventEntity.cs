/*
 * Reads RegisterEvent rows by IP address, MAC address, deviceId or event condition, or all rows at
 * once. Every method builds its own Filter, runs it on a fresh RegisterEventEntity and copies the
 * result into a new List, so the instance it is called on is never read.
 */
using apiCore.DB.Utility;
using System.Collections.Generic;
using System.Linq;

namespace apiCore.DB.Models
{
    public class RegisterEventEntity : BaseEntity<RegisterEvent>
    {
        public List<RegisterEvent> GetByIPAddress(string IPAddress)
        {
            var filter = new Filter<RegisterEvent>();
            filter.Add(x => x.IPAddress, IPAddress);
            RegisterEventEntity entity = new RegisterEventEntity();
            return entity.Find(filter).ToList();
        }

        public List<RegisterEvent> GatByMAC(string MACAddress)
        {
            var filter = new Filter<RegisterEvent>();
            filter.Add(x => x.MACAddress, MACAddress);
            RegisterEventEntity entity = new RegisterEventEntity();
            return entity.Find(filter).ToList();
        }


        /// <summary>
        /// No filter is used, so the whole table is loaded.
        /// </summary>
        public List<RegisterEvent> GetAllData()
        {
            RegisterEventEntity entity = new RegisterEventEntity();
            return entity.GetAll().ToList();
        }

        public List<RegisterEvent> GetByDeviceId(long deviceId)
        {
            var filter = new Filter<RegisterEvent>();
            filter.Add(x => x.deviceId, deviceId);
            RegisterEventEntity entity = new RegisterEventEntity();
            return entity.Find(filter).ToList();
        }

        /// <summary>
        /// Adds three conditions: the IP address, the event condition, and rIsEnable fixed to true,
        /// so the flag cannot be chosen by callers. The arguments arrive as (condition, ipAddress),
        /// the reverse of the order the filter adds them, so swapping them at a call site changes
        /// which column each value is matched against.
        /// </summary>
        public List<RegisterEvent>GetByEventCondition(string condition, string ipAddress)
        {
            var filter = new Filter<RegisterEvent>();
            filter.Add(x => x.IPAddress, ipAddress);
            filter.Add(x => x.rEventCondition, condition);
            filter.Add(x => x.rIsEnable, true);

            RegisterEventEntity entity = new RegisterEventEntity();
            return entity.Find(filter).ToList();
        }

    }
}
