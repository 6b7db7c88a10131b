/*
 * Returns events, optionally narrowed by type, by one device's MAC address and by a creation-time
 * window, each paired with its device's model, MAC and IP address. The filters build a deferred
 * LINQ query over in-memory lists, which runs when the returned result is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using apiCore.DB.Models;
using apiCore.DB.Utility;

namespace apiCore.DBService
{
    public partial class EventLogManagement
    {
        public async Task<object> GetEventLogByType(dynamic data)
        {
            try
            {
                if (!Authentication.isValid) return null;
                // "all" loads every event; any other type goes to GetByType, whose result is cast
                // to List<Event>.
                List<Event> evl = data.type == "all"
                ? new EventEntity().GetAllData()
                : (List<Event>)new EventEntity().GetByType(data.type);

                var query = from x in evl
                            select x;
                if (!string.IsNullOrEmpty(data.MACAddress))
                {
                    List<Device> device = new DeviceEntity().GetDeviceByMACAddress(data.MACAddress);
                    // Zero or several devices sharing the MAC address give null rather than an
                    // empty result.
                    if (device.Count() != 1) return null;
                    query = query.Where(x => x.deviceId == Convert.ToInt64(device.FirstOrDefault().deviceId));
                }
                // The ge and le bounds are inclusive, and are parsed again for each event
                // compared.
                if (!string.IsNullOrEmpty(data.ge))
                    query = query.Where(x => Convert.ToDateTime(x.createAt) >= Convert.ToDateTime(data.ge));
                if (!string.IsNullOrEmpty(data.le))
                    query = query.Where(x => Convert.ToDateTime(x.createAt) <= Convert.ToDateTime(data.le));
                var allDevice = ((BaseEntity<Device>)new DeviceEntity()).GetAll().ToList();
                // This is an inner join, so events whose deviceId matches no device are dropped.
                var result = query.Join(allDevice, e => e.deviceId, a => a.deviceId, (e, a) =>
                    new
                    {
                        model = a.model,
                        MACAddress = a.MACAddress,
                        IPAddress = a.IPAddress,
                        createAt = e.createAt,
                        type = e.type,
                        msg = e.msg,
                        eventId = e.eventId
                    });

                return result;
            }
            catch (Exception ex)
            {
                // Errors come back as the exception's text instead of being thrown.
                return ex.ToString();
            }
        }

    }
}
