/*
 * Checks the byte layout of the packets MonitoringProtocol builds, and its parsing of device
 * replies. Outgoing packets are compared at fixed offsets. Incoming replies are built by Reply
 * with fields at the offsets that GetModelInfo and GetAckModelInfo read.
 */
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace apiCore.Tests
{
    public class ProtocolTests : DbTest
    {
        /// <summary>
        /// Builds a 300-byte reply with these fields: IP at 12, gateway at 24, MAC at 28, model at
        /// 44, hostname at 90, DHCP flag at 106, two kernel bytes at 108 and 109, AP version at 110
        /// and netmask at 236.
        /// </summary>
        private static byte[] Reply(byte command, byte[] mac)
        {
            byte[] reply = new byte[300];
            reply[0] = command;
            // Bytes 4 and 5 carry the same pair that the invite packet has at those offsets.
            reply[4] = 0x92;
            reply[5] = 0xDA;
            new byte[] { 10, 0, 0, 5 }.CopyTo(reply, 12);
            new byte[] { 10, 0, 0, 254 }.CopyTo(reply, 24);
            mac.CopyTo(reply, 28);
            Encoding.ASCII.GetBytes("EHG7504").CopyTo(reply, 44);
            Encoding.ASCII.GetBytes("sw1").CopyTo(reply, 90);
            reply[106] = 1;
            // These two bytes must come back as kernel 3.05, so byte 109 gives the part before the
            // point and byte 108 the part after it.
            reply[108] = 5;
            reply[109] = 3;
            Encoding.ASCII.GetBytes("1.2").CopyTo(reply, 110);
            new byte[] { 255, 255, 255, 0 }.CopyTo(reply, 236);
            return reply;
        }

        [Fact]
        public async Task DeviceCommandPackets()
        {
            Authentication.isValid = true;
            var protocol = new MonitoringProtocol();
            var invite = (byte[])await protocol.GetInvitePacket(null);
            var reboot = (byte[])await protocol.GetRebootPacket(Obj("MACAddress", "13:14:15:16:17:18", "IPAddress", "10.0.0.5", "username", "u", "password", "p"));
            var beep = (byte[])await protocol.GetBeepPacket(Obj("MACAddress", "13:14:15:16:17:18", "IPAddress", "10.0.0.5"));
            // 70000 is 0x011170, so the size appears little-endian as 112, 17, 1, 0 right after
            // the 32-byte text header.
            var download = (byte[])await protocol.GetDownloadRequest(Obj("fileSize", 70000));

            Assert.Equal(new byte[] { 2, 1, 6, 0, 0x92, 0xDA }, invite.Take(6));
            Assert.Equal(300, invite.Length);
            Assert.Equal(5, reboot[0]);
            Assert.Equal(new byte[] { 10, 0, 0, 5 }, reboot.Skip(12).Take(4));
            // The reboot packet carries the username and password joined by a single space,
            // starting at offset 71.
            Assert.Equal("u p", Encoding.ASCII.GetString(reboot, 71, 3));
            Assert.Equal(7, beep[0]);
            // The MAC text is read as hex pairs, so 13:14:15:16:17:18 becomes the bytes 0x13 to
            // 0x18 at offset 28.
            Assert.Equal(new byte[] { 0x13, 0x14, 0x15, 0x16, 0x17, 0x18 }, beep.Skip(28).Take(6));
            Assert.Equal("name1234passwd12modelname 123457", Encoding.ASCII.GetString(download, 0, 32));
            Assert.Equal(new byte[] { 112, 17, 1, 0, 108 }, download.Skip(32).Take(5));
        }

        [Fact]
        public async Task ConfigPacketFieldsSitAtTheirOffsets()
        {
            Authentication.isValid = true;
            var protocol = new MonitoringProtocol();
            var config = (byte[])await protocol.GetConfigPacket(Obj("MACAddress", "13:14:15:16:17:18", "oldIPAddress", "10.0.0.5",
                "newIPAddress", "10.0.0.6", "netmask", "255.255.0.0", "gateway", "10.0.0.1", "hostname", "sw1", "username", "admin", "password", "pw"));

            Assert.Equal(0, config[0]);
            // The old and new IP sit back to back at 12 and 16, and the gateway at 24 runs
            // straight into the MAC at 28.
            Assert.Equal(new byte[] { 10, 0, 0, 5, 10, 0, 0, 6 }, config.Skip(12).Take(8));
            Assert.Equal(new byte[] { 10, 0, 0, 1, 0x13, 0x14, 0x15, 0x16, 0x17, 0x18 }, config.Skip(24).Take(10));
            Assert.Equal(new byte[] { 255, 255, 0, 0 }, config.Skip(236).Take(4));
            Assert.Equal(2, config[70]);
            // The credentials and the hostname are each followed by a zero byte in the zero-filled
            // packet.
            Assert.Equal("admin pw\0", Encoding.ASCII.GetString(config, 71, 9));
            Assert.Equal("sw1\0", Encoding.ASCII.GetString(config, 90, 4));
            // An octet above 255 makes the builder return null instead of a packet.
            Assert.Null(await protocol.GetConfigPacket(Obj("MACAddress", "13:14:15:16:17:18", "oldIPAddress", "10.0.0.300",
                "newIPAddress", "10.0.0.6", "netmask", "255.255.0.0", "gateway", "10.0.0.1", "hostname", "sw1", "username", "admin", "password", "pw")));
            // These credentials also give null. Joined by a space they are 20 characters, which
            // would run from offset 71 to 91, past the hostname at 90.
            Assert.Null(await protocol.GetConfigPacket(Obj("MACAddress", "13:14:15:16:17:18", "oldIPAddress", "10.0.0.5",
                "newIPAddress", "10.0.0.6", "netmask", "255.255.0.0", "gateway", "10.0.0.1", "hostname", "sw1", "username", "administrator", "password", "secret")));
        }

        [Fact]
        public async Task DeviceRepliesReadBack()
        {
            Authentication.isValid = true;
            var protocol = new MonitoringProtocol();
            byte[] mac = { 0x00, 0x0C, 0x29, 0xAB, 0xCD, 0xEF };

            var model = (ModelInfo)await protocol.GetModelInfo(Reply(1, mac));
            var ack = (ModelInfo)await protocol.GetAckModelInfo(Reply(3, mac));

            Assert.Equal(new[] { "EHG7504", "00:0C:29:AB:CD:EF", "10.0.0.5", "255.255.255.0", "10.0.0.254", "sw1", "3.05", "1.2" },
                new[] { model.model, model.MACAddress, model.IPAddress, model.netmask, model.gateway, model.hostname, model.kernel, model.ap });
            Assert.True(model.isDHCP);
            Assert.Equal("00:0C:29:AB:CD:EF", ack.MACAddress);
            // GetModelInfo accepts only a reply whose first byte is 1. The reply with first byte 3
            // is read by GetAckModelInfo instead.
            Assert.Null(await protocol.GetModelInfo(Reply(3, mac)));
            Assert.Null(await protocol.GetModelInfo(Reply(1, new byte[6])));
        }
    }
}
