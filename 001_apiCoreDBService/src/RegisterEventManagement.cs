/*
 * Returns registered events chosen by a requested type, but only while Authentication.isValid
 * holds. All registered events are loaded; the type then selects every event, events of one
 * rSeverity, or events whose IPAddress matches no device. An unknown type returns null, and an
 * exception is returned as the result instead of being thrown.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using apiCore.DB.Models;

namespace apiCore.DBService
{
    public partial class RegisterEventManagement
    {
        /// <summary>
        /// Because data is dynamic, data.type is resolved at run time, so a missing member fails
        /// inside the try and comes back as the exception object.
        /// </summary>
        public async Task<object> GetAllRegisteredEventData(dynamic data)
        {
            if (!Authentication.isValid)
            {
                return null;
            }

            try
            {
                if (data.type == "all")
                {
                    var registeredEvent = new RegisterEventEntity().GetAllData();
                    var query = from x in registeredEvent select x;
                    return query;
                } 
                else if (data.type == "information")
                {
                    var registeredEvent = new RegisterEventEntity().GetAllData();
                    // The query is deferred, so the severity filter runs when the caller
                    // enumerates the result, outside this try.
                    var query = from x in registeredEvent
                                where x.rSeverity == "Information"
                                select x;
                    return query;
                }
                else if (data.type == "warning")
                {
                    var registeredEvent = new RegisterEventEntity().GetAllData();
                    var query = from x in registeredEvent
                                where x.rSeverity == "Warning"
                                select x;
                    return query;
                }
                else if (data.type == "critical")
                {
                    var registeredEvent = new RegisterEventEntity().GetAllData();
                    var query = from x in registeredEvent
                                where x.rSeverity == "Critical"
                                select x;
                    return query;
                }
                else if (data.type == "ungrouped")
                {
                    var registeredEvent = new RegisterEventEntity().GetAllData();
                    var devices = new DeviceEntity().GetAll().ToList();

                    // This left join keeps only unmatched events: an event whose IPAddress appears
                    // on no device gets a null pc and is returned.
                    var query = from c in registeredEvent
                                join p in devices on c.IPAddress equals p.IPAddress into ps
                                from pc in ps.DefaultIfEmpty()
                                where pc == null
                                select c;
                    return query;
                }

                // Matching is exact, so a type such as "All" ends here with null.
                return null;
            }
            catch (Exception e)
            {
                return e;
            }
        }

    }
}
