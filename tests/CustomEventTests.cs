/*
 * Tests raising custom events for a registered device. Each test adds one device, sends input
 * keyed by a specific code and a sourceIP through CustomEventManagement, then checks the returned
 * row and the event log.
 */
using System.Threading.Tasks;
using apiCore.DB.Models;
using apiCore.DBService;
using Xunit;

namespace apiCore.Tests
{
    public class CustomEventTests : DbTest
    {
        [Fact]
        public async Task CustomEventsRaisedAgainstRegisteredRules()
        {
            // The licence state starts refused for each test, so it is opened for one device
            // before the device is added.
            Authentication.isValid = true;
            Authentication.deviceCount = 1;
            await AddDevice("00:00:00:00:00:01", "10.0.0.1");

            // Specific code 0 is expected to match the Cold Start rule of the device at that IP.
            var raised = (CustomEventLog)await new CustomEventManagement().UpdateCustomEventLog(Obj("specific", 0, "sourceIP", "10.0.0.1", "msg", "x"));

            Assert.Equal("Cold Start", raised.eventName);
            dynamic logged = Js(await new EventLogManagement().GetEventData(Obj("type", "custom", "sourceIP", "10.0.0.1", "ge", "", "le", "")));
            Assert.Equal("Warning", logged[0]["severity"]);
            Assert.Equal("00:00:00:00:00:01", logged[0]["MACAddress"]);
        }

        [Fact]
        public async Task PortEventsKeepTheMessageAndDisabledRulesAreNotMatched()
        {
            Authentication.isValid = true;
            Authentication.deviceCount = 1;
            await AddDevice("00:00:00:00:00:01", "10.0.0.1");
            var custom = new CustomEventManagement();

            var down = (CustomEventLog)await custom.UpdateCustomEventLog(Obj("specific", 2, "sourceIP", "10.0.0.1", "msg", "Port 3 down"));
            var up = (CustomEventLog)await custom.UpdateCustomEventLog(Obj("specific", 3, "sourceIP", "10.0.0.1", "msg", "Port 3 up"));
            var auth = (CustomEventLog)await custom.UpdateCustomEventLog(Obj("specific", 4, "sourceIP", "10.0.0.1", "msg", "ignored"));

            Assert.Equal("Port Link Down", down.eventCondition);
            Assert.Equal("Port 3 down", down.msg);
            Assert.Equal("Port Link Up", up.eventCondition);
            // For specific code 4 the expected message is fixed, not the one that was sent.
            Assert.Equal("Authentication failure", auth.msg);
            Assert.Null(await custom.UpdateCustomEventLog(Obj("specific", 0, "sourceIP", "10.0.0.2", "msg", "")));

            RegisterEvent warm = new RegisterEventEntity().GetByEventCondition("Warm Start", "10.0.0.1")[0];
            // Disabling the Warm Start rule stops specific code 1 from matching.
            await new RegisterEventManagement().enableRegisteredEventData(Obj("type", "disable", "value", new object[] { Copy(warm) }));
            Assert.Null(await custom.UpdateCustomEventLog(Obj("specific", 1, "sourceIP", "10.0.0.1", "msg", "")));
        }
    }
}
