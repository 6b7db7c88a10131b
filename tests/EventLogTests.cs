/*
 * Tests the event log. Device events are stored by MAC and found again by type, MAC and a time
 * window. Lookups refuse unknown devices and types, and syslog and trap entries are stored and
 * read back by source IP.
 */
using System;
using System.Threading.Tasks;
using apiCore.DB.Models;
using apiCore.DBService;
using Xunit;

namespace apiCore.Tests
{
    public class EventLogTests : DbTest
    {
        [Fact]
        public async Task AnEventLoggedForADeviceIsFoundAgain()
        {
            Authentication.isValid = true;
            Authentication.deviceCount = 5;
            // A device is needed so that events logged by its MAC pick up its IP.
            await AddDevice("00:00:00:00:00:01", "10.0.0.1");
            var log = new EventLogManagement();

            await log.UpdateEvent(Obj("type", "info", "msg", "first", "MACAddress", "00:00:00:00:00:01"));
            await log.UpdateEvent(Obj("type", "info", "msg", "second", "MACAddress", "00:00:00:00:00:01"));

            dynamic byType = Js(await log.GetEventLogByType(Obj("type", "info", "MACAddress", "00:00:00:00:00:01", "ge", "", "le", "")));
            Assert.Equal(2, byType.Length);
            // Rows come back oldest first, and each carries the device's IP even though only the
            // MAC was sent.
            Assert.Equal("10.0.0.1", byType[1]["IPAddress"]);
            var last = (Event)await log.GetLastEventLogByMACAddress(Obj("type", "info", "MACAddress", "00:00:00:00:00:01"));
            Assert.Equal("second", last.msg);
            // Type event is expected to return the device's events whatever their own type is.
            dynamic all = Js(await log.GetEventData(Obj("type", "event", "MACAddress", "00:00:00:00:00:01", "ge", "", "le", "")));
            Assert.Equal(2, all.Length);
        }
            [Fact]
        public async Task EventLookupsBoundAndRefuseWhatTheyDoNotKnow()
        {
            Authentication.isValid = true;
            Authentication.deviceCount = 1;
            await AddDevice("00:00:00:00:00:01", "10.0.0.1");
            var log = new EventLogManagement();
            var logged = (Event)await log.UpdateEvent(Obj("type", "info", "msg", "m", "MACAddress", "00:00:00:00:00:01"));
            // Bounds set one second after and one second before the logged time must exclude it.
            string after = Convert.ToDateTime(logged.createAt).AddSeconds(1).ToString("yyyy-MM-dd HH:mm:ss");
            string before = Convert.ToDateTime(logged.createAt).AddSeconds(-1).ToString("yyyy-MM-dd HH:mm:ss");

            // A MAC with no device gives null rather than an empty list.
            Assert.Null(await log.GetEventLogByType(Obj("type", "all", "MACAddress", "00:00:00:00:00:09", "ge", "", "le", "")));
            // An empty MAC searches all devices. A ge and le equal to the logged time still
            // include the event, so both bounds are inclusive.
            Assert.Single(Js(await log.GetEventLogByType(Obj("type", "all", "MACAddress", "", "ge", logged.createAt, "le", logged.createAt))));
            Assert.Empty(Js(await log.GetEventLogByType(Obj("type", "all", "MACAddress", "", "ge", after, "le", ""))));
            Assert.Single(Js(await log.GetEventData(Obj("type", "event", "MACAddress", "", "ge", logged.createAt, "le", logged.createAt))));
            // An empty ge leaves only the upper bound, and before excludes the event.
            Assert.Empty(Js(await log.GetEventData(Obj("type", "event", "MACAddress", "", "ge", "", "le", before))));
            // An unsupported type is answered with this string.
            Assert.Equal("type unknow", await log.GetEventData(Obj("type", "alarm")));
        }

        [Fact]
        public async Task SyslogAndTrapLog()
        {
            Authentication.isValid = true;
            var log = new EventLogManagement();
            Assert.IsType<Syslog>(await log.UpdateSyslog(Obj("facility", 4, "severity", 2, "tag", "sshd", "sourceIP", "10.0.0.1", "upTime", "5s", "message", "login")));
            Assert.IsType<Trap>(await log.UpdateTrap(Obj("version", 1, "sourceIP", "10.0.0.2", "community", "public", "enterprise", "1.3.6",
                "specific", 0, "generic", 2, "upTime", 300, "msg", "link down", "varbinds", "")));

            dynamic syslog = Js(await log.GetEventData(Obj("type", "syslog", "sourceIP", "10.0.0.1", "ge", "", "le", "")));
            Assert.Equal("login", syslog[0]["message"]);
            // The facility comes back as the number it was sent as.
            Assert.Equal(4, syslog[0]["facility"]);
            Assert.Empty(Js(await log.GetEventData(Obj("type", "trap", "sourceIP", "10.0.0.1", "ge", "", "le", ""))));
            Assert.Equal("link down", Js(await log.GetEventData(Obj("type", "trap", "sourceIP", "", "ge", "", "le", "")))[0]["msg"]);
        }
    }
}
