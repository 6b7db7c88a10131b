/*
 * Creates or updates a registered event rule from a dynamic payload and links it to the device
 * found by the payload's registered device address. An id of zero inserts a new rule with
 * defaults; any other id rebuilds the stored rule from the payload while keeping some stored
 * fields. The method returns the entity's insert or update result, or null on failed
 * authentication, no matching device, or any exception.
 */
using apiCore.DB.Models;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;


namespace apiCore.DBService
{
    public partial class RegisterEventManagement
    {

        public async Task<Object> InsertRegisterEvent(dynamic data)
        {
            
            if(!Authentication.isValid) { return null; }
            try
            {

                // A missing or non-numeric id makes this conversion throw, and the catch then
                // returns null.
                long id = Convert.ToInt64(data.id);
                List<Device> devices = new DeviceEntity().GetDeviceByIPAddress(data.registeredDevice);
                // When several devices share the address, only the first one supplies the model,
                // addresses and device id.
                if (devices.Count>0)
                {
                    if (id == 0)
                    {
                        var re = new RegisterEvent();
                        // The timestamp is stored as local time text, accurate to the second.
                        re.rCreateAt = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        re.rEventName = data.eventName;
                        re.rSeverity = data.severity;
                        re.rEventCondition = data.eventCondition;
                        re.rIsEnable = true;
                        re.rNotification = true;
                        re.rPort = data.port;
                        re.rTraffic = data.traffic;
                        re.rCondition = data.condition;
                        re.rPercentage = data.percent;
                        re.rNotificationType = "Mail";
                        re.model = devices[0].model;
                        re.IPAddress = devices[0].IPAddress;
                        re.MACAddress = devices[0].MACAddress;
                        re.deviceId = devices[0].deviceId;
                        return new RegisterEventEntity().Insert(re);
                    }
                    else
                    {
                        // If no stored rule has this id, r[0] throws and the method returns null
                        // through the catch.
                        List<RegisterEvent> r = new RegisterEventEntity().GetAllData().Where(x => x.rEventId == id).ToList();
                        var re = new RegisterEvent();
                        re.rEventId = id;
                        // The creation time is kept from the stored rule.
                        re.rCreateAt = r[0].rCreateAt;
                        re.rEventName = data.eventName;
                        re.rSeverity = data.severity;
                        re.rEventCondition = data.eventCondition;

                        // Keeping the stored enable flag, notification flag and notification type
                        // means an edit does not reset them to the insert defaults.
                        re.rIsEnable = r[0].rIsEnable;
                        re.rNotification = r[0].rNotification;
                        re.rPort = data.port;
                        re.rTraffic = data.traffic;
                        re.rCondition = data.condition;
                        re.rPercentage = data.percent;
                        re.rNotificationType = r[0].rNotificationType;
                        re.model = devices[0].model;
                        re.IPAddress = devices[0].IPAddress;
                        re.MACAddress = devices[0].MACAddress;
                        re.deviceId = devices[0].deviceId;
                        return new RegisterEventEntity().Update(re);
                    }

                }
                // This is reached when no device matches the registered address.
                return null;
            }
            catch
            {
                return null;
            }
        }

    }
}
