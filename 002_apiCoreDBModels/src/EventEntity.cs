/*
 * Reads Event rows by type, by MAC address, by deviceId, or all together. Each method filters on
 * one column, or on none, runs Find or GetAll on a fresh EventEntity and returns the rows as a new
 * List.
 */
using apiCore.DB.Utility;
using System.Collections.Generic;
using System.Linq;

namespace apiCore.DB.Models
{
    public class EventEntity : BaseEntity<Event>
    {
        public List<Event> GetByType(string type)
        {
            var filter = new Filter<Event>();
            filter.Add(x => x.type, type);
            EventEntity entity = new EventEntity();
            return entity.Find(filter).ToList();
        }

        /// <summary>
        /// Only MACAddress is filtered, so the rows are not narrowed by deviceId or type.
        /// </summary>
        public List<Event> GatByMAC(string MACAddress)
        {
            var filter = new Filter<Event>();
            filter.Add(x => x.MACAddress, MACAddress);
            EventEntity entity = new EventEntity();
            return entity.Find(filter).ToList();
        }


        /// <summary>
        /// No filter is used: every Event row is loaded, so the List grows with the table.
        /// </summary>
        public List<Event> GetAllData()
        {
            EventEntity entity = new EventEntity();
            return entity.GetAll().ToList();
        }

        public List<Event> GetByDeviceId(long deviceId)
        {
            var filter = new Filter<Event>();
            filter.Add(x => x.deviceId, deviceId);
            EventEntity entity = new EventEntity();
            return entity.Find(filter).ToList();
        }


    }
}
