/*
 * Exercises the group service against the test database. It covers creating, renaming and deleting
 * groups, and updating a device's reported details. It checks that a device in a group receives
 * the default event rules, and what is removed when a device leaves its last group. Each test
 * first sets the static licence flags on Authentication, because service calls refuse while the
 * licence flag is off and device additions are capped by deviceCount. Replies come back as JSON
 * that the tests parse and index by group id and MAC address.
 */
using System.Linq;
using System.Threading.Tasks;
using apiCore.DB.Models;
using apiCore.DB.Utility;
using apiCore.DBService;
using Xunit;

namespace apiCore.Tests
{
    public class GroupTests : DbTest
    {
        [Fact]
        public async Task DeviceGroups()
        {
            Authentication.isValid = true;
            var groups = new GroupManagement();
            // AddGroup answers with a Results object whose identity is the new row id. Later
            // requests pass it as an int.
            long groupId = ((Results)await groups.AddGroup(Obj("groupName", "Lab"))).identity;

            Assert.Equal(true, await groups.RenameGroup(Obj("groupId", (int)groupId, "groupName", "Office")));
            // GetGroupData keys each group by its id as a string, so the renamed group is read
            // back through that key.
            Assert.Equal("Office", Js(await groups.GetGroupData(null))[groupId.ToString()]["groupName"]);

            Assert.Equal(true, await groups.DeleteGroup(Obj("groupId", (int)groupId)));
            // Deleting the only group leaves the group map empty, so no other group is created in
            // its place.
            Assert.Empty(Js(await groups.GetGroupData(null)));
        }

        [Fact]
        public async Task DevicesInAGroupGetTheDefaultRules()
        {
            Authentication.isValid = true;
            Authentication.deviceCount = 2;
            int groupId = await AddDevice("00:00:00:00:00:01", "10.0.0.1");

            // updateDevice finds the device by MAC address and overwrites its stored details,
            // including the IP, which the next lines read back from the group's deviceList.
            Assert.Equal(true, await new GroupManagement().updateDevice(Obj("MACAddress", "00:00:00:00:00:01", "model", "M2", "IPAddress", "10.0.0.2",
                "netmask", "255.255.255.0", "gateway", "10.0.0.254", "hostname", "sw1", "kernel", "3.05", "ap", "1.0")));

            dynamic device = Js(await new GroupManagement().GetGroupData(null))[groupId.ToString()]["deviceList"]["00:00:00:00:00:01"];
            Assert.Equal("sw1", device["hostname"]);
            Assert.Equal("10.0.0.2", device["IPAddress"]);
            // With type all, every registered rule is returned. The assertions need one rule per
            // default event, in the order DefaultEventEntity lists their conditions, and every one
            // enabled.
            dynamic rules = Js(await new RegisterEventManagement().GetAllRegisteredEventData(Obj("type", "all")));
            Assert.Equal(new DefaultEventEntity().GetAllData().Select(d => d.condition), ((object[])rules).Select(r => ((dynamic)r)["rEventCondition"]).Cast<string>());
            Assert.All((object[])rules, r => Assert.True(((dynamic)r)["rIsEnable"]));
        }

        [Fact]
        public async Task ADeviceLeavesWithItsRecordsOnlyWhenItsLastGroupDropsIt()
        {
            Authentication.isValid = true;
            Authentication.deviceCount = 2;
            string mac = "00:00:00:00:00:01";
            int first = await AddDevice(mac, "10.0.0.1");
            long second = ((Results)await new GroupManagement().AddGroup(Obj("groupName", "second"))).identity;
            // Adding the same MAC to a second group makes the device a member of two groups, which
            // the two removals below depend on.
            await new GroupManagement().AddRemoveDevice(Obj("groupId", (int)second, "addDeviceList", Obj(mac, Obj()), "removeDeviceList", new object[0]));
            // Credentials, an SNMP community and an event log entry are attached to the device, so
            // the final removal has records of each kind to delete.
            await new DeviceAuthManagement().SetDeviceAuthSettings(Obj("username", "u", "password", "p", "MACAddress", mac));
            await new DeviceCommunityManagement().SetDeviceCommSettings(Obj("snmpVer", "v2c", "readCommunity", "r", "writeCommunity", "w", "MACAddress", mac));
            await new EventLogManagement().UpdateEvent(Obj("type", "info", "msg", "m", "MACAddress", mac));

            // Dropping the device from the first group alone keeps its other records, because the
            // second group still holds it.
            Assert.Equal(true, await new GroupManagement().AddRemoveDevice(Obj("groupId", first, "addDeviceList", Obj(), "removeDeviceList", new object[] { mac })));
            Assert.NotNull(await new DeviceAuthManagement().GetDeviceAuthSettings(Obj("MACAddress", mac)));
            Assert.Empty(Js(await new GroupManagement().GetGroupData(null))[first.ToString()]["deviceList"]);

            // Once the last group drops the MAC, the device row and its auth, community, event and
            // registered-rule records are all deleted.
            Assert.Equal(true, await new GroupManagement().AddRemoveDevice(Obj("groupId", (int)second, "addDeviceList", Obj(), "removeDeviceList", new object[] { mac })));
            Assert.Empty(new DeviceEntity().GetAllDevice());
            Assert.Empty(new DeviceAuthEntity().GetAll());
            Assert.Empty(new DeviceCommunityEntity().GetAll());
            Assert.Empty(new EventEntity().GetAllData());
            Assert.Empty(new RegisterEventEntity().GetAllData());
        }
    }
}
