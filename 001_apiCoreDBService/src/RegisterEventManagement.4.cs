/*
 * Flips the notification flag of a registered event. When the caller is authenticated, it copies
 * the incoming dynamic fields into a RegisterEvent, negates rNotification, hands the record to
 * RegisterEventEntity's Update and returns that result; otherwise, or on any exception, it returns
 * false.
 */
using System;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using apiCore.DB.Utility;
using apiCore.DB.Models;
using System.Net;
using System.Net.Mail;

namespace apiCore.DBService
{
    public partial class RegisterEventManagement
    {
        /// <summary>
        /// Update Register Event Notification
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public async Task<dynamic> UpdateRegisteredEventNotification(dynamic data)
        {
            // Authentication.isValid is read as shared static state, so an earlier authentication
            // step must have set it.
            if (!Authentication.isValid)
            {
                return false;
            }
            try
            {
                // Every field is copied unchanged except rNotification, which is negated: a stored
                // true is saved as false, and false as true. If data lacks a member, the read
                // throws and lands in the catch.
                var registerEventData = new RegisterEvent
                {
                    rEventId = data.rEventId,
                    rCreateAt = data.rCreateAt,
                    rEventName = data.rEventName,
                    rSeverity = data.rSeverity,
                    rEventCondition = data.rEventCondition,
                    rIsEnable = data.rIsEnable,
                    rNotification = !data.rNotification,
                    rPort = data.rPort,
                    rTraffic = data.rTraffic,
                    rCondition = data.rCondition,
                    rPercentage = data.rPercentage,
                    rNotificationType = data.rNotificationType,
                    model = data.model,
                    IPAddress = data.IPAddress,
                    MACAddress = data.MACAddress,
                    deviceId = data.deviceId
                };
                // The entity's Update result is returned to the caller as is.
                return new RegisterEventEntity().Update(registerEventData);
            }
            catch (Exception e)
            {
                    // Callers get the same false for a failed authentication and for an exception.
                    return false;
            }
        }

    }
}
