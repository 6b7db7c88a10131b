/*
 * Turns a device event report into a stored custom event log entry. The caller's numeric index
 * picks a name from eventSpecific, and that name plus the reporting address selects registered
 * events through RegisterEventEntity. The first match is copied into a CustomEventLog, which
 * CustomEventLogEntity inserts. The built entry is returned only when the insert succeeds; an
 * unmatched event, a failed insert or an exception gives null.
 */
using apiCore.DB.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace apiCore.DBService
{
    public class CustomEventManagement
    {
        /// <summary>
        /// This is for updating system log into database
        /// </summary>
        /// <param name="data">
        /// data = {
        /// int specific -> the index of eventSpecific
        /// string sourceIP -> the address of the reporting device
        /// string msg -> the message stored for port events
        /// }
        /// </param>
        private string[] eventSpecific = { "Cold Start", "Warm Start", "Link Down", "Link Up", "Authentication failure" };

        /// <summary>
        /// Because data is dynamic, its members are bound at runtime, and a non-numeric specific
        /// makes Convert.ToInt64 throw, which the catch below turns into null.
        /// </summary>
        public async Task<object> UpdateCustomEventLog(dynamic data)
        {
            // Unauthenticated callers get false, while every other failure path returns null.
            if (!Authentication.isValid) return false;

            try
            {
                long eventName = Convert.ToInt64(data.specific);
                // A negative index returns null before any lookup, while an index past the table's
                // five entries is left to the catch.
                if (eventName >= 0)
                {
                    // Link Down and Link Up are looked up under port-prefixed conditions, so index
                    // 2 searches "Port Link Down" and index 3 "Port Link Up", and the caller's msg
                    // is stored with the entry.
                    if (eventName == 2 || eventName == 3)
                    {
                        List<RegisterEvent> registeredEvent = new RegisterEventEntity().GetByEventCondition("Port " + eventSpecific[Convert.ToInt64(data.specific)], data.sourceIP);

                        // Only the first matching registration is used, and any further matches
                        // are ignored.
                        if (registeredEvent.Count > 0)
                        {
                            CustomEventLog cel = new CustomEventLog();

                            // The timestamp is local server time as a sortable 24-hour string, not
                            // UTC.
                            cel.createAt = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            // The stored address comes from the registration row, not from the
                            // data.sourceIP used in the lookup.
                            cel.sourceIP = registeredEvent[0].IPAddress;
                            cel.eventName = registeredEvent[0].rEventName;
                            cel.severity = registeredEvent[0].rSeverity;
                            cel.eventCondition = registeredEvent[0].rEventCondition;
                            cel.isEnable = registeredEvent[0].rIsEnable;
                            cel.notification = registeredEvent[0].rNotification;
                            cel.notificationType = registeredEvent[0].rNotificationType;
                            cel.model = registeredEvent[0].model;
                            cel.MACAddress = registeredEvent[0].MACAddress;
                            cel.msg = data.msg;

                            // A failed insert also yields null, so the caller cannot tell it apart
                            // from an unmatched event.
                            if (new CustomEventLogEntity().Insert(cel).success)
                            {
                                return cel;
                            }
                            return null;

                        }
                        else
                        {
                            return null;
                        }
                    }
                    else
                    {
                        // Indexes 0, 1 and 4 look up the bare eventSpecific name, and the stored
                        // message is that same name rather than data.msg. An index above 4 throws
                        // IndexOutOfRangeException, which the catch turns into null.
                        List<RegisterEvent> registeredEvent = new RegisterEventEntity().GetByEventCondition(eventSpecific[Convert.ToInt64(data.specific)], data.sourceIP);

                        // These are the same copy-and-insert steps as the port branch, and only
                        // the lookup key and the stored msg differ.
                        if (registeredEvent.Count > 0)
                        {
                            CustomEventLog cel = new CustomEventLog();

                            cel.createAt = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            cel.sourceIP = registeredEvent[0].IPAddress;
                            cel.eventName = registeredEvent[0].rEventName;
                            cel.severity = registeredEvent[0].rSeverity;
                            cel.eventCondition = registeredEvent[0].rEventCondition;
                            cel.isEnable = registeredEvent[0].rIsEnable;
                            cel.notification = registeredEvent[0].rNotification;
                            cel.notificationType = registeredEvent[0].rNotificationType;
                            cel.model = registeredEvent[0].model;
                            cel.MACAddress = registeredEvent[0].MACAddress;
                            cel.msg = eventSpecific[Convert.ToInt64(data.specific)];

                            if (new CustomEventLogEntity().Insert(cel).success)
                            {
                                return cel;
                            }
                            return null;
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
