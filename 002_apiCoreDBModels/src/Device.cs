/*
 * Row shape for a network device: its model, MAC and IP address, netmask, gateway, hostname,
 * kernel and ap, all held as strings and keyed by deviceId.
 */
using apiCore.DB.Utility;

namespace apiCore.DB.Models
{
    public class Device
    {
        [DbColumn(IsIdentity = true, IsPrimary = true)]
        public long deviceId { get; set; }
        [DbColumn]
        public string model { get; set; }
        [DbColumn]
        public string MACAddress { get; set; }
        [DbColumn]
        public string IPAddress { get; set; }
        [DbColumn]
        public string netmask { get; set; }
        [DbColumn]
        public string gateway { get; set; }
        [DbColumn]
        public string hostname { get; set; }
        [DbColumn]
        public string kernel { get; set; }
        [DbColumn]
        public string ap { get; set; }
    }
}
