/*
 * Deletes a batch of registered events sent as a dynamic array, if authentication is valid. Each
 * element is copied into a RegisterEvent, and the whole list is passed to
 * RegisterEventEntity.DeleteRange, whose result is returned. False comes back when not
 * authenticated, when the array is empty, or when anything throws.
 */
using apiCore.DB.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace apiCore.DBService
{
    public partial class RegisterEventManagement
    {

        public async Task<object> DeleteRegisteredEventData(dynamic data)
        {
            // The authentication check comes before data is read, so an unauthenticated call
            // returns false without touching the input.
            if (!Authentication.isValid) return false;
            try
            {
                // An empty array returns false without calling DeleteRange; a null data throws a
                // binder exception, which the catch turns into false.
                if (data.Length != 0)
                {
                    List<RegisterEvent> registerEvents = new List<RegisterEvent>();
                    for (int i = 0; i < data.Length; i++)
                    {
                        RegisterEvent registerEvent = new RegisterEvent();
                        // If a field is missing or cannot be cast, the exception aborts the whole
                        // batch before any delete runs.
                        registerEvent.rEventId = (long)data[i].rEventId;
                        registerEvent.rCreateAt = (string)data[i].rCreateAt;
                        registerEvent.rEventName = (string)data[i].rEventName;
                        registerEvent.rSeverity = (string)data[i].rSeverity;
                        registerEvent.rEventCondition = (string)data[i].rEventCondition;
                        registerEvent.rIsEnable = (bool)data[i].rIsEnable;
                        registerEvent.rNotification = (bool)data[i].rNotification;
                        registerEvent.rPort = (string)data[i].rPort;
                        registerEvent.rTraffic = (string)data[i].rTraffic;
                        registerEvent.rCondition = (string)data[i].rCondition;
                        registerEvent.rPercentage = (string)data[i].rPercentage;
                        registerEvent.rNotificationType = (string)data[i].rNotificationType;
                        registerEvent.model = (string)data[i].model;
                        registerEvent.IPAddress = (string)data[i].IPAddress;
                        registerEvent.MACAddress = (string)data[i].MACAddress;
                        registerEvent.deviceId = (long)data[i].deviceId;
                        registerEvents.Add(registerEvent);
                    }

                    RegisterEventEntity deps = new RegisterEventEntity();
                    return deps.DeleteRange(registerEvents);
                }
                else
                    return false;
            }
            catch (Exception)
            {
                // Every failure, whether in conversion or in DeleteRange, returns the same false,
                // so the caller cannot tell them apart.
                return false;
            }
        }
    }
}
