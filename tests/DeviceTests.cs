/*
 * Tests per-device settings, with each test adding one device and opening the licence for it.
 * Credentials and SNMP communities are replaced on a second save, and alarm settings are updated
 * or added by type and name. A scanned address replaces the earlier one, and the chosen network
 * interface falls back to the default when it is not listed.
 */
using System.Threading.Tasks;
using apiCore.DB.Utility;
using apiCore.DBService;
using Xunit;

namespace apiCore.Tests
{
    public class DeviceTests : DbTest
    {
        private const string mac = "00:00:00:00:00:01";

        [Fact]
        public async Task DeviceCredentials()
        {
            Authentication.isValid = true;
            Authentication.deviceCount = 1;
            await AddDevice(mac, "10.0.0.1");
            var auth = new DeviceAuthManagement();

            // Both saves succeed, and the later password is the one read back.
            Assert.Equal(true, await auth.SetDeviceAuthSettings(Obj("username", "admin", "password", "one", "MACAddress", mac)));
            Assert.Equal(true, await auth.SetDeviceAuthSettings(Obj("username", "admin", "password", "two", "MACAddress", mac)));

            Assert.Equal("two", Js(await auth.GetDeviceAuthSettings(Obj("MACAddress", mac)))["password"]);
            // An unknown MAC gives null rather than empty settings.
            Assert.Null(await auth.GetDeviceAuthSettings(Obj("MACAddress", "00:00:00:00:00:09")));
        }

        [Fact]
        public async Task DeviceCommunities()
        {
            Authentication.isValid = true;
            Authentication.deviceCount = 1;
            await AddDevice(mac, "10.0.0.1");
            var community = new DeviceCommunityManagement();

            Assert.Equal(true, await community.SetDeviceCommSettings(Obj("snmpVer", "v2c", "readCommunity", "pub", "writeCommunity", "priv", "MACAddress", mac)));
            Assert.Equal(true, await community.SetDeviceCommSettings(Obj("snmpVer", "v1", "readCommunity", "pub2", "writeCommunity", "priv", "MACAddress", mac)));

            Assert.Equal("pub2", Js(await community.GetDeviceCommSettings(Obj("MACAddress", mac)))["readCommunity"]);
            // The community can also be looked up by the device's IP address.
            Assert.Equal("v1", Js(await community.GetDeviceCommunity(Obj("IPAddress", "10.0.0.1")))["snmpVer"]);
        }

        [Fact]
        public async Task DeviceAlarms()
        {
            Authentication.isValid = true;
            Authentication.deviceCount = 1;
            await AddDevice(mac, "10.0.0.1");
            var alarms = new AlarmManagement();
            // A null portInfo is answered with 1 and an unknown MAC with 2, rather than with true.
            Assert.Equal(1, await alarms.SetDeviceAlarmSettings(Obj("portInfo", null, "powerInfo", Obj(), "MACAddress", mac)));
            Assert.Equal(2, await alarms.SetDeviceAlarmSettings(Obj("portInfo", Obj(), "powerInfo", Obj(), "MACAddress", "00:00:00:00:00:09")));

            Assert.Equal(true, await alarms.SetDeviceAlarmSettings(Obj("portInfo", Obj("Port1", "on"), "powerInfo", Obj("PWR1", "off"), "MACAddress", mac)));
            // Saving the same port and power names again updates their status instead of adding
            // rows.
            Assert.Equal(true, await alarms.SetDeviceAlarmSettings(Obj("portInfo", Obj("Port1", "off"), "powerInfo", Obj("PWR1", "on"), "MACAddress", mac)));

            dynamic saved = Js(await alarms.GetDeviceAlarmSettings(Obj("MACAddress", mac)));
            Assert.Equal(2, saved.Length);
            // Rows come back in id order, so the port alarm saved first is at index 0.
            Assert.Equal("port", saved[0]["type"]);
            Assert.Equal("off", saved[0]["status"]);
            Assert.Equal("on", saved[1]["status"]);

            // Port1 under powerInfo is a new power row and Port2 is a new port row, so the count
            // goes from 2 to 4 while the first row stays unchanged.
            Assert.Equal(true, await alarms.SetDeviceAlarmSettings(Obj("portInfo", Obj("Port2", "on"), "powerInfo", Obj("Port1", "on"), "MACAddress", mac)));
            saved = Js(await alarms.GetDeviceAlarmSettings(Obj("MACAddress", mac)));
            Assert.Equal(4, saved.Length);
            Assert.Equal(new object[] { "port", "Port1", "off" }, new object[] { saved[0]["type"], saved[0]["name"], saved[0]["status"] });
        }

        [Fact]
        public async Task AddressesFoundByAScan()
        {
            Authentication.isValid = true;
            Authentication.deviceCount = 1;
            var scan = new DeviceScanManagement();
            // Before the device exists, the save is refused with false.
            Assert.Equal(false, await scan.SaveIPListByMAC(Obj("MACAddress", mac, "IPAddress", "10.0.0.7")));
            await AddDevice(mac, "10.0.0.1");

            // The first address saved for a device returns the insert's Results; a later one
            // returns true.
            Assert.True(((Results)await scan.SaveIPListByMAC(Obj("MACAddress", mac, "IPAddress", "10.0.0.7"))).success);
            Assert.Equal(true, await scan.SaveIPListByMAC(Obj("MACAddress", mac, "IPAddress", "10.0.0.8")));

            // Only the latest address is kept for the MAC.
            Assert.Equal(new object[] { "10.0.0.8" }, Js(await scan.GetDeviceScanByMAC(Obj("MACAddress", mac))));
            Assert.Equal(mac, Js(await scan.GetIPListByMAC(Obj("MACAddress", mac)))[0]["MACAddress"]);
            Assert.Equal("10.0.0.8", Js(await scan.GetAllDeviceScan(null))[0]["IPAddress"]);
            Assert.Equal(true, await scan.DeleteIPListByMAC(Obj("MACAddress", mac)));
            // Once the addresses are deleted, the lookup gives null, not an empty list.
            Assert.Null(await scan.GetAllDeviceScan(null));
        }

        [Fact]
        public async Task ChosenNetworkInterface()
        {
            Authentication.isValid = true;
            var iface = new IFaceManagement();
            // A fresh database starts on index 0, named default.
            Assert.Equal(0, Js(await iface.GetIFace(null))["activeIndex"]);
            Assert.Equal("default", Js(await iface.GetCurrentNetworkInterface(null))["name"]);
            dynamic list = Js(await iface.GetIFace(null));
            Assert.Equal(0, list["activeIndex"]);
            // The last listed interface is chosen, and its index is what GetIFace must then report
            // as active.
            dynamic chosen = list["niList"][list["niList"].Length - 1];

            Assert.Equal(true, await iface.SetNetworkInterface(Obj("name", chosen["name"], "IPAddress", chosen["IPAddress"])));

            Assert.Equal(chosen["name"], Js(await iface.GetCurrentNetworkInterface(null))["name"]);
            Assert.Equal(list["niList"].Length - 1, Js(await iface.GetIFace(null))["activeIndex"]);
            // A name that is not in the list makes the current interface read back as default.
            await iface.SetNetworkInterface(Obj("name", "gone", "IPAddress", "10.9.9.9"));
            Assert.Equal("default", Js(await iface.GetCurrentNetworkInterface(null))["name"]);
        }
    }
}
