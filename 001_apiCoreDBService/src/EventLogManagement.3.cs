/*
 * Looks up one kind of stored log record, chosen by the type field of a dynamic request, and
 * filters it in memory. GetEventData first reads the static Authentication.isValid flag. It then
 * loads every row through the matching entity class, narrows the rows by an optional address field
 * and an optional inclusive createAt range, and builds the list. Callers can get back null, a
 * list, a plain string for an unmatched type, or the caught exception object, which is why the
 * return type is object.
 */
using apiCore.DB.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace apiCore.DBService
{
    public partial class EventLogManagement
    {
        public async Task<object> GetEventData(dynamic data)
        {

            // The flag is checked before data is touched, so an unauthenticated call returns null
            // even when the request is malformed.
            if (!Authentication.isValid)
            {
                return null;
            }
            try
            {
                // Because data is dynamic, each member access is bound at run time; an access that
                // cannot be bound throws, and the catch below returns that exception.
                if (data.type == "event")
                {
                    List<Event> events = new EventEntity().GetAllData();
                    // Select(x => x) only gives a query variable that the optional Where calls can
                    // be chained onto; no filter runs until ToList.
                    var query = events.Select(x => x);

                    // An empty or missing MACAddress adds no filter, so every event row is kept.
                    if (!string.IsNullOrEmpty(data.MACAddress))
                    {
                        query = query.Where(x => x.MACAddress == data.MACAddress);
                    }

                    // ge and le are each optional and inclusive, so a record whose createAt
                    // converts to exactly the le value is kept. Both sides are converted again for
                    // each record compared.
                    if (!string.IsNullOrEmpty(data.ge))
                    {
                        query = query.Where(x => Convert.ToDateTime(x.createAt) >= Convert.ToDateTime(data.ge));
                    }
                    if (!string.IsNullOrEmpty(data.le))
                    {
                        query = query.Where(x => Convert.ToDateTime(x.createAt) <= Convert.ToDateTime(data.le));
                    }
                    // The list is built here, so a date that does not convert throws inside this
                    // try block and is returned below.
                    return query.ToList();
                }
                else if (data.type == "trap")
                {
                    List<Trap> traps = new TrapEntity().GetAllData();
                    var query = traps.Select(x => x);

                    // Traps, syslogs and custom records filter on sourceIP instead of MACAddress;
                    // their date filters work as in the event branch.
                    if (!string.IsNullOrEmpty(data.sourceIP))
                    {
                        query = query.Where(x => x.sourceIP == data.sourceIP);
                    }

                    if (!string.IsNullOrEmpty(data.ge))
                    {
                        query = query.Where(x => Convert.ToDateTime(x.createAt) >= Convert.ToDateTime(data.ge));
                    }
                    if (!string.IsNullOrEmpty(data.le))
                    {
                        query = query.Where(x => Convert.ToDateTime(x.createAt) <= Convert.ToDateTime(data.le));
                    }
                    return query.ToList();
                }
                else if (data.type == "syslog")
                {
                    List<Syslog> syslogs = new SyslogEntity().GetAllData();
                    var query = syslogs.Select(x => x);

                    if (!string.IsNullOrEmpty(data.sourceIP))
                    {
                        query = query.Where(x => x.sourceIP == data.sourceIP);
                    }

                    if (!string.IsNullOrEmpty(data.ge))
                    {
                        query = query.Where(x => Convert.ToDateTime(x.createAt) >= Convert.ToDateTime(data.ge));
                    }
                    if (!string.IsNullOrEmpty(data.le))
                    {
                        query = query.Where(x => Convert.ToDateTime(x.createAt) <= Convert.ToDateTime(data.le));
                    }
                    return query.ToList();
                }
                else if (data.type == "custom")
                {

                    List<CustomEventLog> customEventLogs = new CustomEventLogEntity().GetAllData();
                    var query = customEventLogs.Select(x => x);

                    if (!string.IsNullOrEmpty(data.sourceIP))
                    {
                        query = query.Where(x => x.sourceIP == data.sourceIP);
                    }

                    if (!string.IsNullOrEmpty(data.ge))
                    {
                        query = query.Where(x => Convert.ToDateTime(x.createAt) >= Convert.ToDateTime(data.ge));
                    }
                    if (!string.IsNullOrEmpty(data.le))
                    {
                        query = query.Where(x => Convert.ToDateTime(x.createAt) <= Convert.ToDateTime(data.le));
                    }
                    return query.ToList();
                }

                // Reached when type matches none of the four names; the string is returned rather
                // than thrown.
                return "type unknow";
            }
            catch (Exception e)
            {
                // A failure while loading rows, binding members or converting dates comes back as
                // the exception object itself, so callers must check the returned type.
                return e;
            }
        }
    }
}
