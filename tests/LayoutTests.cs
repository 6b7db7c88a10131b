/*
 * Covers three kinds of stored layout. IP scan ranges are edited through add, update and delete
 * lists in one request. Topology layouts are stored per group and replaced whole on each save.
 * Backup schedules keep a device list with a status per device. Each saved layout is read back
 * through the service's own getter and compared field by field.
 */
using System.Threading.Tasks;
using apiCore.DB.Utility;
using apiCore.DBService;
using Xunit;

namespace apiCore.Tests
{
    public class LayoutTests : DbTest
    {
        [Fact]
        public async Task ScanRanges()
        {
            Authentication.isValid = true;
            var ranges = new IPRangeManagement();
            // The two ranges added in this call receive ids 1 and 2, which the next request uses
            // as its update and delete keys.
            Assert.Equal(true, await ranges.SetIPRange(Obj("addIPRangeList", new object[] {
                Obj("startIP", "10.0.0.1", "endIP", "10.0.0.9", "isActive", true), Obj("startIP", "10.0.1.1", "endIP", "10.0.1.9", "isActive", true) },
                "updateIPRangeList", Obj(), "deleteIPRangeList", new object[0])));

            // An update entry replaces the whole range rather than merging fields. Only endIP is
            // sent, so the assertions below expect startIP to be null and isActive false.
            Assert.Equal(true, await ranges.SetIPRange(Obj("addIPRangeList", new object[0],
                "updateIPRangeList", Obj("1", Obj("endIP", "10.0.0.5")), "deleteIPRangeList", new object[] { "2" })));

            dynamic saved = Js(await ranges.GetIPRange(null));
            Assert.Equal(1, saved.Count);
            Assert.Equal("10.0.0.5", saved["1"]["endIP"]);
            Assert.Null(saved["1"]["startIP"]);
            Assert.Equal(false, saved["1"]["isActive"]);
        }

        [Fact]
        public async Task TopologyLayoutOfAGroup()
        {
            Authentication.isValid = true;
            var topology = new TopologyManagement();
            // Each save replaces both the nodes and the edges of the given group only. The second
            // call stores group 2 separately from group 1.
            Assert.Equal(true, await topology.UpdateTopologyLayout(Obj("groupId", 1, "nodes", new object[] { Obj("name", "a", "x", 1, "y", 2.5) },
                "edges", new object[] { Obj("link", "a-b", "portName", "P1", "remotePortName", "P2") })));
            Assert.Equal(true, await topology.UpdateTopologyLayout(Obj("groupId", 2, "nodes", new object[] { Obj("name", "c", "x", 0, "y", 0) }, "edges", new object[0])));

            Assert.Equal(true, await topology.UpdateTopologyLayout(Obj("groupId", 1, "nodes", new object[] { Obj("name", "b", "x", 3, "y", 4) }, "edges", new object[0])));
            // A request that leaves out the edges list is not accepted. It also leaves group 1's
            // previous layout in place, as the reads below show.
            Assert.NotEqual(true, await topology.UpdateTopologyLayout(Obj("groupId", 1, "nodes", new object[] { Obj("name", "d", "x", 5, "y", 6) })));

            // Group 1 now holds only node b and no edges, which is what the last accepted save
            // sent.
            dynamic first = Js(await topology.GetUserLayouts(Obj("groupId", 1)));
            Assert.Equal("b", first["nodes"][0]["name"]);
            Assert.Equal(1, first["nodes"].Length);
            Assert.Empty(first["edges"]);
            dynamic second = Js(await topology.GetUserLayouts(Obj("groupId", 2)));
            Assert.Equal("c", second["nodes"][0]["name"]);
        }

        [Fact]
        public async Task BackupSchedules()
        {
            Authentication.isValid = true;
            Authentication.deviceCount = 2;
            await AddDevice("00:00:00:00:00:01", "10.0.0.1");
            await AddDevice("00:00:00:00:00:02", "10.0.0.2");
            var schedules = new ScheduleBackupManagement();
            // A scheduleId of 0 creates a schedule. Sending the returned identity as scheduleId
            // turns the same call into an update of that schedule.
            long id = ((Results)await schedules.AddScheduleBackup(Obj("scheduleId", 0, "scheduleName", "nightly", "frequency", 1,
                "scheduleDate", "2026-12-14", "scheduleTime", "02:00", "weeekDay", 0, "customFrequency", 0))).identity;
            Assert.Equal(true, await schedules.AddScheduleBackup(Obj("scheduleId", (int)id, "scheduleName", "weekly", "frequency", 2,
                "scheduleDate", "2026-12-14", "scheduleTime", "03:00", "weeekDay", 1, "customFrequency", 0)));

            // AddRemoveDevice makes the schedule's device list exactly the MACs given. The next
            // call keeps device 1 and adds device 2, and the later call with only device 2 drops
            // device 1.
            Assert.Equal(true, await schedules.AddRemoveDevice(Obj("scheduleId", (int)id, "MACAddressList", new object[] { "00:00:00:00:00:01" })));
            Assert.Equal(true, await schedules.AddRemoveDevice(Obj("scheduleId", (int)id, "MACAddressList", new object[] { "00:00:00:00:00:02", "00:00:00:00:00:01" })));
            // Status is set for one device within one schedule. The other device keeps the waiting
            // status it was listed with.
            Assert.Equal(true, await schedules.UpdateDeviceScheduleStatus(Obj("scheduleId", (int)id, "MACAddress", "00:00:00:00:00:02", "status", "done")));

            dynamic schedule = Js(await schedules.GetScheduledData(null))[id.ToString()];
            Assert.Equal("weekly", schedule["scheduleName"]);
            Assert.Equal("done", schedule["deviceList"]["00:00:00:00:00:02"]["scheduleStatus"]);
            Assert.Equal("waiting", schedule["deviceList"]["00:00:00:00:00:01"]["scheduleStatus"]);
            Assert.Equal(true, await schedules.AddRemoveDevice(Obj("scheduleId", (int)id, "MACAddressList", new object[] { "00:00:00:00:00:02" })));
            Assert.Equal(1, Js(await schedules.GetScheduledData(null))[id.ToString()]["deviceList"].Count);

            // Deleting the only schedule leaves the schedule map empty.
            Assert.Equal(true, await schedules.DeleteSchedule(Obj("scheduleId", (int)id)));
            Assert.Empty(Js(await schedules.GetScheduledData(null)));
        }
    }
}
