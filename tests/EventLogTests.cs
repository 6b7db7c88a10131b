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
            await AddDevice("00:00:00:00:00:01", "10.0.0.1");
            var log = new EventLogManagement();

            await log.UpdateEvent(Obj("type", "info", "msg", "first", "MACAddress", "00:00:00:00:00:01"));
            await log.UpdateEvent(Obj("type", "info", "msg", "second", "MACAddress", "00:00:00:00:00:01"));

            dynamic byType = Js(await log.GetEventLogByType(Obj("type", "info", "MACAddress", "00:00:00:00:00:01", "ge", "", "le", "")));
            Assert.Equal(2, byType.Length);
            Assert.Equal("10.0.0.1", byType[1]["IPAddress"]);
            var last = (Event)await log.GetLastEventLogByMACAddress(Obj("type", "info", "MACAddress", "00:00:00:00:00:01"));
            Assert.Equal("second", last.msg);
            dynamic all = Js(await log.GetEventData(Obj("type", "event", "MACAddress", "00:00:00:00:00:01", "ge", "", "le", "")));
            Assert.Equal(2, all.Length);
        }
    }
}
