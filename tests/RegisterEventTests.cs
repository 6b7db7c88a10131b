/*
 * Covers the event rules registered for devices. The tests insert a custom rule, count rules by
 * filter type, switch the enable and notification flags, set the notification channel, edit a
 * default rule and list rules whose address matches no grouped device. Rule reads the stored row
 * straight from RegisterEventEntity, so each service change can be checked in the database itself.
 */
using System.Linq;
using System.Threading.Tasks;
using apiCore.DB.Models;
using apiCore.DB.Utility;
using apiCore.DBService;
using Xunit;

namespace apiCore.Tests
{
    public class RegisterEventTests : DbTest
    {
        private static RegisterEvent Rule(string condition)
        {
            // Single throws unless exactly one stored rule has the condition text, so these tests
            // keep conditions unique.
            return new RegisterEventEntity().GetAllData().Single(r => r.rEventCondition == condition);
        }

        private static async Task<int> Count(string type)
        {
            // Parses the rule list filtered by type and counts it. The types used are all, a
            // severity name, or ungrouped.
            return ((object[])Js(await new RegisterEventManagement().GetAllRegisteredEventData(Obj("type", type)))).Length;
        }

        [Fact]
        public async Task RegisteredEventRules()
        {
            Authentication.isValid = true;
            Authentication.deviceCount = 1;
            await AddDevice("00:00:00:00:00:01", "10.0.0.1");
            var rules = new RegisterEventManagement();

            Assert.True(((Results)await rules.InsertRegisterEvent(Obj("id", 0, "registeredDevice", "10.0.0.1", "eventName", "CPU", "severity", "Critical",
                "eventCondition", "CPU usage", "port", "", "traffic", "", "condition", ">", "percent", "90"))).success);
            // The single device brings its default rules, and the CPU rule makes six in all. The
            // information, warning and critical counts of 1, 3 and 2 add up to that total.
            Assert.Equal(6, await Count("all"));
            Assert.Equal(1, await Count("information"));
            Assert.Equal(3, await Count("warning"));
            Assert.Equal(2, await Count("critical"));

            // Enabling and disabling take a list of whole rule objects. The assertions below show
            // the rule ends up disabled, with notification off and Telegram as its channel.
            Assert.Equal(true, await rules.enableRegisteredEventData(Obj("type", "disable", "value", new object[] { Copy(Rule("CPU usage")) })));
            Assert.Equal(true, await rules.UpdateRegisteredEventNotification(Copy(Rule("CPU usage"))));
            Assert.Equal(true, await rules.UpdateRegisteredNotificationType(Obj("id", (int)Rule("CPU usage").rEventId, "checkedValues", "Telegram")));
            RegisterEvent cpu = Rule("CPU usage");
            Assert.False(cpu.rIsEnable);
            Assert.False(cpu.rNotification);
            Assert.Equal("Telegram", cpu.rNotificationType);

            // Deleting the CPU rule leaves only the five default rules.
            Assert.Equal(true, await rules.DeleteRegisteredEventData(new object[] { Copy(cpu) }));
            Assert.Equal(5, await Count("all"));
        }

        [Fact]
        public async Task UngroupedRulesAndEditsKeepTheirSwitches()
        {
            Authentication.isValid = true;
            Authentication.deviceCount = 1;
            await AddDevice("00:00:00:00:00:01", "10.0.0.1");
            var rules = new RegisterEventManagement();
            await rules.enableRegisteredEventData(Obj("type", "disable", "value", new object[] { Copy(Rule("Cold Start")) }));
            await rules.UpdateRegisteredNotificationType(Obj("id", (int)Rule("Cold Start").rEventId, "checkedValues", "Telegram"));

            // A non-zero id edits the existing rule. The name changes, while the enable flag,
            // notification flag and channel set earlier are kept.
            Assert.Equal(true, await rules.InsertRegisterEvent(Obj("id", (int)Rule("Cold Start").rEventId, "registeredDevice", "10.0.0.1", "eventName", "Boot",
                "severity", "Critical", "eventCondition", "Cold Start", "port", "", "traffic", "", "condition", "", "percent", "")));
            RegisterEvent edited = Rule("Cold Start");
            Assert.Equal("Boot", edited.rEventName);
            Assert.False(edited.rIsEnable);
            Assert.True(edited.rNotification);
            Assert.Equal("Telegram", edited.rNotificationType);

            // The device is still in the group that AddDevice placed it in, so no rule counts as
            // ungrouped yet.
            Assert.Equal(0, await Count("ungrouped"));
            // After the device's IP changes, the rules that still name the old address count as
            // ungrouped. The new CPU rule on the current address does not, so the ungrouped list
            // holds the five older rules.
            await new GroupManagement().updateDevice(Obj("MACAddress", "00:00:00:00:00:01", "model", "M1", "IPAddress", "10.0.0.2",
                "netmask", "", "gateway", "", "hostname", "", "kernel", "", "ap", ""));
            await rules.InsertRegisterEvent(Obj("id", 0, "registeredDevice", "10.0.0.2", "eventName", "CPU", "severity", "Critical",
                "eventCondition", "CPU usage", "port", "", "traffic", "", "condition", ">", "percent", "90"));
            dynamic ungrouped = Js(await rules.GetAllRegisteredEventData(Obj("type", "ungrouped")));
            Assert.Equal(5, ungrouped.Length);
            Assert.All((object[])ungrouped, r => Assert.Equal("10.0.0.1", ((dynamic)r)["IPAddress"]));
        }
    }
}
