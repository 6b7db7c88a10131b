/*
 * Turns a dynamic payload of event entries into RegisterEvent records and passes the whole list to
 * RegisterEventEntity.UpdateRange in one call. Every record's enabled flag comes from the
 * payload's type, not from the entries. Returns null on failed authentication, an empty list or
 * any exception.
 */
using apiCore.DB;
using apiCore.DB.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace apiCore.DBService
{
    public partial class RegisterEventManagement
    {
        public async Task<Object> enableRegisteredEventData(dynamic data)
        {
            // No part of data is read unless authentication passes.
            if (Authentication.isValid) //認證
            {
                try
                {
                    // An empty value array returns null instead of calling UpdateRange with no
                    // records.
                    if (data.value.Length != 0)
                    {
                        List<RegisterEvent> registerEvents = new List<RegisterEvent>();
                        for (int i = 0; i < data.value.Length; i++)
                        {
                            RegisterEvent registerEvent = new RegisterEvent();

                            // Casts on dynamic members throw at runtime if a field is missing or
                            // has the wrong type, so one bad entry sends the whole batch to the
                            // catch.
                            registerEvent.rEventId = (long)data.value[i].rEventId;
                            registerEvent.rCreateAt = (string)data.value[i].rCreateAt;
                            registerEvent.rEventName = (string)data.value[i].rEventName;
                            registerEvent.rSeverity = (string)data.value[i].rSeverity;
                            registerEvent.rEventCondition = (string)data.value[i].rEventCondition;
                            // Only the exact string "enable" gives true; "disable" or any other
                            // value gives false, and one batch cannot mix both.
                            registerEvent.rIsEnable = data.type == "enable" ? true : false; // type = enable or disable
                            registerEvent.rNotification = (bool)data.value[i].rNotification;
                            registerEvent.rPort = (string)data.value[i].rPort;
                            registerEvent.rTraffic = (string)data.value[i].rTraffic;
                            registerEvent.rCondition = (string)data.value[i].rCondition;
                            registerEvent.rPercentage = (string)data.value[i].rPercentage;
                            registerEvent.rNotificationType = (string)data.value[i].rNotificationType;
                            registerEvent.model = (string)data.value[i].model;
                            registerEvent.IPAddress = (string)data.value[i].IPAddress;
                            registerEvent.MACAddress = (string)data.value[i].MACAddress;
                            registerEvent.deviceId = (long)data.value[i].deviceId;

                            registerEvents.Add(registerEvent);
                        }
                        // Records are written only after every entry has converted.
                        return new RegisterEventEntity().UpdateRange(registerEvents);
                    }
                    else
                    {
                        return null;
                    }
                }
                catch (Exception)
                {
                    // Swallowing the exception makes failure look the same as failed
                    // authentication or empty input.
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

    }
}
