/*
 * Builds fixed-size request packets for network devices and parses their replies into ModelInfo
 * objects. It also builds a 40-byte download request. Every public method first checks the static
 * Authentication.isValid flag and returns null when it is false. Each then does its work inside a
 * try whose catch also returns null, so callers get null both for refusal and for malformed input.
 * Request builders read fields off a dynamic argument, turn dotted IPv4 text and colon-separated
 * MAC text into bytes, and place them at fixed offsets after a command byte and the two marker
 * bytes at 4 and 5. The reply parsers check that same header before reading the same offsets back.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

namespace apiCore
{
    /// <summary>
    /// Holds no fields, so each method depends only on its argument and the shared
    /// Authentication.isValid flag, and calls can come in any order.
    /// </summary>
    public class MonitoringProtocol
    {
        #region Send

        /// <summary>
        /// Produces a header-only 300-byte packet with command 2. The data argument is never read,
        /// so any value, including null, gives the same packet.
        /// </summary>
        public async Task<object> GetInvitePacket(dynamic data)
        {
            if (!Authentication.isValid)
            {
                return null;
            }

            try
            {
                byte[] packet = new byte[300];
                packet[0] = 2;    // Command
                packet[1] = 1;    // HardwareType
                packet[2] = 6;    // HardwareAddressLength
                packet[4] = 0x92; // MagicCode
                packet[5] = 0xDA; // MagicCode

                return packet;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Builds a command 0 packet with old IP at 12-15, new IP at 16-19, gateway at 24-27, MAC
        /// at 28-33, hostname from 90, credentials from 71 and netmask at 236-239. The data object
        /// must expose MACAddress, oldIPAddress, newIPAddress, netmask, gateway, hostname, username
        /// and password. A missing member throws at runtime, and the catch turns that into null.
        /// </summary>
        public async Task<object> GetConfigPacket(dynamic data)
        {
            if (!Authentication.isValid)
            {
                return null;
            }

            try
            {
                NetworkConfig config = new NetworkConfig()
                {
                    MACAddress = data.MACAddress.Replace(":", ""),
                    IPAddress = data.oldIPAddress,
                    newIPAddress = data.newIPAddress,
                    netmask = data.netmask,
                    gateway = data.gateway,
                    hostname = data.hostname,
                    username = data.username,
                    password = data.password
                };

                // ToArray()
                byte[] oldIP = config.IPAddress.Split('.').Select(a => Convert.ToByte(a)).ToArray();
                byte[] newIP = config.newIPAddress.Split('.').Select(a => Convert.ToByte(a)).ToArray();
                byte[] newNetmask = config.netmask.Split('.').Select(a => Convert.ToByte(a)).ToArray();
                byte[] newGetway = config.gateway.Split('.').Select(a => Convert.ToByte(a)).ToArray();
                byte[] MAC = new byte[6];

                // With the colons removed, the text must hold at least 12 hex digits.
                // "13:14:15:16:17:18" becomes "131415161718", and each pair is read in base 16 to
                // give the bytes 0x13 to 0x18. Shorter text makes Substring throw, which gives
                // null.
                for (int i = 0; i < 6; i++)
                {
                    MAC[i] = Convert.ToByte(config.MACAddress.Substring(i * 2, 2), 16);
                }

                byte[] packet = new byte[300];
                packet[0] = 0;  // BOOTREQUEST Command
                packet[1] = 1;  // HardwareType
                packet[2] = 6;  // HardwareAddressLength
                packet[4] = 0x92; // MagicCode
                packet[5] = 0xDA; // MagicCode

                packet[12] = oldIP[0];  // IP Address
                packet[13] = oldIP[1];  // IP Address
                packet[14] = oldIP[2];  // IP Address
                packet[15] = oldIP[3];  // IP Address

                packet[16] = newIP[0]; // IP Address
                packet[17] = newIP[1]; // IP Address
                packet[18] = newIP[2]; // IP Address
                packet[19] = newIP[3]; // IP Address

                packet[24] = newGetway[0]; // Getway
                packet[25] = newGetway[1]; // Getway
                packet[26] = newGetway[2]; // Getway
                packet[27] = newGetway[3]; // Getway

                packet[28] = MAC[0]; // MAC 13:14:15:16:17:18
                packet[29] = MAC[1];
                packet[30] = MAC[2];
                packet[31] = MAC[3];
                packet[32] = MAC[4];
                packet[33] = MAC[5];

                packet[236] = newNetmask[0]; // Netmask
                packet[237] = newNetmask[1]; // Netmask
                packet[238] = newNetmask[2]; // Netmask
                packet[239] = newNetmask[3]; // Netmask

                // Each character is encoded with Encoding.Default and only its first byte is kept,
                // so a character that encodes to several bytes contributes just one. No terminator
                // is written; the zeroed remainder of the buffer ends the name. A write past index
                // 299 throws, giving null.
                int pos = 90; // hostname starts at 90
                foreach (char ch in config.hostname)
                {
                    packet[pos++] = System.Text.Encoding.Default.GetBytes(ch.ToString())[0];
                }

                packet[70] = 0x02; // Get all information at config assignment

                // Bytes 71 to 89 hold username, space and password; a username plus password
                // longer than 18 chars would run into the hostname at 90, so no packet is built.
                // Convert.ToByte throws on any char above 255, and the catch turns that into a
                // null packet.
                if (config.username.Length + config.password.Length > 18)
                    return null;
                // For example, username "admin" and password "pw12" total 9 characters, which
                // passes the check. They fill 71-75 with admin, 76 with the space and 77-80 with
                // pw12.
                pos = 71; // username, space, password
                foreach (char ch in config.username)
                {
                    packet[pos++] = Convert.ToByte(ch);
                }
                packet[pos++] = Convert.ToByte(' ');
                foreach (char ch in config.password)
                {
                    packet[pos++] = Convert.ToByte(ch);
                }

                return packet;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Builds a command 5 packet with one IP at 12-15, MAC at 28-33, byte 70 set as in the
        /// config packet and credentials from 71. It reads MACAddress, IPAddress, username and
        /// password. There is no length check on the credentials here, so only a write past index
        /// 299 throws, and the catch returns null.
        /// </summary>
        public async Task<object> GetRebootPacket(dynamic data)
        {
            if (!Authentication.isValid)
            {
                return null;
            }

            try
            {
                NetworkConfig config = new NetworkConfig()
                {
                    MACAddress = data.MACAddress.Replace(":", ""),
                    IPAddress = data.IPAddress,
                    username = data.username,
                    password = data.password
                };

                // ToArray()
                byte[] IP = config.IPAddress.Split('.').Select(a => Convert.ToByte(a)).ToArray();
                byte[] MAC = new byte[6];

                for (int i = 0; i < 6; i++)
                {
                    MAC[i] = Convert.ToByte(config.MACAddress.Substring(i * 2, 2), 16);
                }

                byte[] packet = new byte[300];
                packet[0] = 5;    // BOOTREQUEST Command
                packet[1] = 1;    // HardwareType
                packet[2] = 6;    // HardwareAddressLength
                packet[4] = 0x92; // MagicCode
                packet[5] = 0xDA; // MagicCode

                packet[12] = IP[0]; // IP Address
                packet[13] = IP[1]; // IP Address
                packet[14] = IP[2]; // IP Address
                packet[15] = IP[3]; // IP Address

                packet[28] = MAC[0]; // MAC 13:14:15:16:17:18
                packet[29] = MAC[1];
                packet[30] = MAC[2];
                packet[31] = MAC[3];
                packet[32] = MAC[4];
                packet[33] = MAC[5];

                packet[70] = 0x02; // Get all information at config assignment

                int pos = 71; // username, space, password
                foreach (char ch in config.username)
                {
                    packet[pos++] = Convert.ToByte(ch);
                }
                packet[pos++] = Convert.ToByte(' ');
                foreach (char ch in config.password)
                {
                    packet[pos++] = Convert.ToByte(ch);
                }

                return packet;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Builds a command 7 packet carrying only the IP at 12-15 and the MAC at 28-33, parsed by
        /// the same rules as the config packet. It reads just MACAddress and IPAddress.
        /// </summary>
        public async Task<object> GetBeepPacket(dynamic data)
        {
            if (!Authentication.isValid)
            {
                return null;
            }

            try
            {
                NetworkConfig config = new NetworkConfig()
                {
                    MACAddress = data.MACAddress.Replace(":", ""),
                    IPAddress = data.IPAddress
                };

                // ToArray()
                byte[] IP = config.IPAddress.Split('.').Select(a => Convert.ToByte(a)).ToArray();
                byte[] MAC = new byte[6];

                for (int i = 0; i < 6; i++)
                {
                    MAC[i] = Convert.ToByte(config.MACAddress.Substring(i * 2, 2), 16);
                }

                byte[] packet = new byte[300];
                packet[0] = 7;    // BOOTREQUEST Command
                packet[1] = 1;    // HardwareType
                packet[2] = 6;    // HardwareAddressLength
                packet[4] = 0x92; // MagicCode
                packet[5] = 0xDA; // MagicCode

                packet[12] = IP[0]; // IP Address
                packet[13] = IP[1]; // IP Address
                packet[14] = IP[2]; // IP Address
                packet[15] = IP[3]; // IP Address

                packet[28] = MAC[0]; // MAC 13:14:15:16:17:18
                packet[29] = MAC[1];
                packet[30] = MAC[2];
                packet[31] = MAC[3];
                packet[32] = MAC[4];
                packet[33] = MAC[5];

                return packet;
            }
            catch
            {
                return null;
            }
        }

        #endregion Send

        /// <summary>
        /// Accepts only a reply whose byte 0 is 1 and whose marker bytes match; anything else
        /// returns null. It reads the address offsets the builders write, plus model text at 44-63,
        /// the DHCP flag at 106, kernel bytes at 108-109 and ap text at 110-234. Data shorter than
        /// 240 bytes throws and gives null.
        /// </summary>
        public async Task<object> GetModelInfo(byte[] data)
        {
            if (!Authentication.isValid)
            {
                return null;
            }

            try
            {
                if (data[0] == 1 && data[4] == 0x92 && data[5] == 0xDA)
                {
                    ModelInfo Model = new ModelInfo();
                    // Each text field is decoded with Encoding.Default and cut at its first NUL.
                    // If a window holds no NUL, IndexOf returns -1, Substring throws, and the
                    // whole reply becomes null.
                    Model.model = System.Text.Encoding.Default.GetString(data, 44, 20).Substring(0, System.Text.Encoding.Default.GetString(data, 44, 20).IndexOf('\0'));
                    // BitConverter writes uppercase hex pairs joined by '-', such as
                    // "0A-1B-2C-3D-4E-5F", and the replace turns that into "0A:1B:2C:3D:4E:5F".
                    // That format is what the all-zero comparison below expects.
                    Model.MACAddress = BitConverter.ToString(data, 28, 6).Replace('-', ':');
                    Model.IPAddress = Convert.ToString(data[12] + "." + data[13] + "." + data[14] + "." + data[15]);
                    Model.netmask = Convert.ToString(data[236] + "." + data[237] + "." + data[238] + "." + data[239]);
                    Model.gateway = Convert.ToString(data[24] + "." + data[25] + "." + data[26] + "." + data[27]);
                    Model.hostname = System.Text.Encoding.Default.GetString(data, 90, 16).Substring(0, System.Text.Encoding.Default.GetString(data, 90, 16).IndexOf('\0'));
                    // For example, byte 109 = 4 and byte 108 = 5 give "4.05", because D2 pads the
                    // minor part to two digits.
                    Model.kernel = data[109] + "." + data[108].ToString("D2"); // Eg. 3.10 => 109=3, 108=10
                    Model.ap = System.Text.Encoding.Default.GetString(data, 110, 125).Substring(0, System.Text.Encoding.Default.GetString(data, 110, 125).IndexOf('\0'));
                    // Any nonzero byte at 106 counts as DHCP.
                    Model.isDHCP = Convert.ToString(data[106]) != "0";

                    // A reply whose MAC or IP is all zeros is treated as describing no device and
                    // yields null, even though the header matched.
                    if (Model.MACAddress == "00:00:00:00:00:00" || Model.IPAddress == "0.0.0.0")
                        return null;
                    else
                        return Model;
                }
                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Parses a reply the same way as GetModelInfo, but requires command byte 3. It also reads
        /// the model from a 16-byte window (44-59) rather than 20 bytes, so its NUL must fall
        /// within those 16.
        /// </summary>
        public async Task<object> GetAckModelInfo(byte[] data)
        {
            if (!Authentication.isValid)
            {
                return null;
            }

            try
            {
                if (data[0] == 3 && data[4] == 0x92 && data[5] == 0xDA)
                {
                    ModelInfo Model = new ModelInfo();
                    Model.model = System.Text.Encoding.Default.GetString(data, 44, 16).Substring(0, System.Text.Encoding.Default.GetString(data, 44, 16).IndexOf('\0'));
                    Model.MACAddress = BitConverter.ToString(data, 28, 6).Replace('-', ':');
                    Model.IPAddress = Convert.ToString(data[12] + "." + data[13] + "." + data[14] + "." + data[15]);
                    Model.netmask = Convert.ToString(data[236] + "." + data[237] + "." + data[238] + "." + data[239]);
                    Model.gateway = Convert.ToString(data[24] + "." + data[25] + "." + data[26] + "." + data[27]);
                    Model.hostname = System.Text.Encoding.Default.GetString(data, 90, 16).Substring(0, System.Text.Encoding.Default.GetString(data, 90, 16).IndexOf('\0'));
                    Model.kernel = data[109] + "." + data[108].ToString("D2"); // Eg. 3.10 => 109=3, 108=10
                    Model.ap = System.Text.Encoding.Default.GetString(data, 110, 125).Substring(0, System.Text.Encoding.Default.GetString(data, 110, 125).IndexOf('\0'));
                    Model.isDHCP = Convert.ToString(data[106]) != "0";

                    if (Model.MACAddress == "00:00:00:00:00:00" || Model.IPAddress == "0.0.0.0")
                        return null;
                    else
                        return Model;
                }
                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Produces a 40-byte request. Bytes 0-31 hold a fixed 32-character text and bytes 32-35
        /// hold data.fileSize with the least significant byte first. Byte 36 is 108 and bytes 37-39
        /// stay zero.
        /// </summary>
        public async Task<object> GetDownloadRequest(dynamic data)
        {
            if (!Authentication.isValid)
            {
                return null;
            }

            try
            {
                string def = "name1234passwd12modelname 123457";
                byte[] dl_request = new byte[40];
                // Casts each character of the literal straight to a byte, filling bytes 0-31.
                // Bytes 32-39 are left zero for the steps below.
                for (int i = 0; i < def.Length; i++)
                {
                    dl_request[i] = (byte)Convert.ToChar(def.Substring(i, 1));
                }

                // Walks from the highest power of 256 down, storing each quotient and subtracting
                // it back out of data.fileSize. For 70000: index 35 gets 0, 34 gets 1 (remainder
                // 4464), 33 gets 17 (remainder 112) and 32 gets 112. The subtraction changes the
                // caller's object, leaving fileSize at 0 for any size below 2^32.
                for (int i = 3; i >= 0; i--)
                {
                    dl_request[i + 32] = (byte)(data.fileSize / (long)Math.Pow(256, i));
                    data.fileSize = data.fileSize - dl_request[i + 32] * (long)Math.Pow(256, i);
                }

                dl_request[36] = 108;
                return dl_request;
            }
            catch
            {
                return null;
            }
        }
    }
}
