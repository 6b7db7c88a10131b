/*
 * Sets the notification type of one registered event. After an authentication check, it finds the
 * event whose rEventId matches data.id. It copies that match's listed fields into a new
 * RegisterEvent, sets rNotificationType from data.checkedValues, and returns the result of
 * RegisterEventEntity.Update. Failed authentication, no match or any exception returns false.
 */
using System;
using System.Linq;
using apiCore.DB.Models;

namespace apiCore.DBService
{
    public partial class RegisterEventManagement
    {
        public async System.Threading.Tasks.Task<Object> UpdateRegisteredNotificationType (dynamic data)
        {
            if (!Authentication.isValid)
                return false;

            try
            {
                // A non-numeric or missing id makes Convert.ToInt64 throw, and the catch below
                // turns that into false.
                var re = new RegisterEventEntity().GetAllData().Where(x => x.rEventId == Convert.ToInt64(data.id)).ToList();
                if(re.Count() != 0 )
                {
                    var a = new RegisterEvent()
                    {
                        rEventId = re[0].rEventId,
                        rCreateAt = re[0].rCreateAt,
                        rEventName = re[0].rEventName,
                        rSeverity = re[0].rSeverity,
                        rEventCondition = re[0].rEventCondition,
                        rIsEnable = re[0].rIsEnable,
                        rNotification = re[0].rNotification,
                        rPort = re[0].rPort,
                        rTraffic = re[0].rTraffic,
                        rCondition = re[0].rCondition,
                        rPercentage = re[0].rPercentage,
                        model = re[0].model,
                        IPAddress = re[0].IPAddress,
                        MACAddress = re[0].MACAddress,
                        deviceId = re[0].deviceId
                    };
                    
                    // A checkedValues that is not a string throws on this cast and also yields
                    // false.
                    a.rNotificationType = (string)data.checkedValues;

                    var isSuccess = new RegisterEventEntity().Update(a);

                    return isSuccess;
                }
                else
                {
                    return false;
                }
                
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
