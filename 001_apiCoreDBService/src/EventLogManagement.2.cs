/*
 * Records a device-reported event: after authentication and a null check on type, msg and
 * MACAddress, it looks up the device by MAC address, copies that device's details into a new Event
 * stamped with local time, and inserts it. The object result is false on rejection, the Event on
 * success, null on a failed insert, or the caught exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using apiCore.DB.Models;
using System.Web.Script.Serialization;

namespace apiCore.DBService
{
    public partial class EventLogManagement
    {
        public async Task<object> UpdateEvent(dynamic data)
        {
            if (!Authentication.isValid)
            {
                return false;
            }
            try
            {
                bool result = data.type == null || data.msg == null || data.MACAddress == null;

                if (result)
                    return false;

                List<Device> device = new DeviceEntity().GetDeviceByMACAddress(data.MACAddress);
                // Exactly one device must match; zero or several matches reject the event.
                if (device.Count() != 1)
                    return false;


                Event el = new Event();
                el.createAt = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                el.type = data.type;
                el.msg = data.msg;
                el.IPAddress = device.FirstOrDefault().IPAddress;
                el.model = device.FirstOrDefault().model;
                el.MACAddress = device.FirstOrDefault().MACAddress;
                el.deviceId = device.FirstOrDefault().deviceId;

                var model = new EventEntity();
                var insert = model.Insert(el);
                if(insert.success)
                    return el;

                return null;
            }
            catch (Exception e) {
                // The exception is returned as the result rather than rethrown.
                return e;
            }
        }
       
    }
}
