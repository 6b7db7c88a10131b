/*
 * Copies fields from dynamic syslog and trap payloads onto Syslog and Trap models, stamps each
 * with the local time, and inserts it through its entity class. Both methods check
 * Authentication.isValid first and share one result convention: false when that check fails, the
 * saved model when the insert succeeds, null when it reports failure, and the caught exception
 * otherwise.
 */
using System;
using System.Threading.Tasks;
using apiCore.DB.Models;
using System.Dynamic;
using apiCore.DB.Utility;

namespace apiCore.DBService
{
    public partial class EventLogManagement
    {
        /// <summary>
        /// Callers must test the runtime type of the result, since false, null, a Syslog or an
        /// Exception can all come back.
        /// </summary>
        public async Task<object> UpdateSyslog(dynamic data)
        {
            if (!Authentication.isValid) { return false; }
            try
            {
                // The timestamp is local time stored as a string, not UTC.
                Syslog syslog = new Syslog() { createAt = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") };
                // Binding is dynamic, so a missing member or an incompatible type throws at
                // runtime and lands in the catch below.
                syslog.facility = data.facility;
                syslog.severity = data.severity;
                syslog.tag = data.tag;
                syslog.sourceIP = data.sourceIP;
                syslog.upTime = data.upTime;
                syslog.message = data.message;
                var rowResult = new SyslogEntity().Insert(syslog);
                if (rowResult.success)
                {
                    return syslog;
                }
                else
                {
                    return null;
                }
            }
            catch(Exception e)
            {
                // The exception is returned rather than rethrown, so callers receive it as an
                // ordinary result.
                return e;
            }
            
        }

        public async Task<object> UpdateTrap(dynamic data)
        {
            if (!Authentication.isValid) { return false; }
            try
            {
                Trap trap = new Trap() { createAt = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") };
                trap.version = data.version;
                trap.sourceIP = data.sourceIP;
                trap.community = data.community;
                trap.enterprise = data.enterprise;
                trap.specific = data.specific;
                trap.generic = data.generic;
                trap.upTime = data.upTime;
                trap.msg = data.msg;
                trap.varbinds = data.varbinds;
                // Same flow as the syslog insert: success returns the populated trap, and failure
                // returns null.
                var rowResult = new TrapEntity().Insert(trap);
                if (rowResult.success)
                {
                    return trap;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                return e;
            }
        }
    }
}
