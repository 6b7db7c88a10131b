/*
 * Row shape for a device's SNMP settings: the version and the read and write community strings,
 * linked to a Device by deviceId.
 */
using apiCore.DB.Utility;

namespace apiCore.DB.Models
{
    public class DeviceCommunity
    {
        [DbColumn(IsIdentity = true, IsPrimary = true)]
        public long deviceCommunityId { get; set; }
        [DbColumn]
        public string snmpVer { get; set; }
        [DbColumn]
        public string readCommunity { get; set; }
        [DbColumn]
        public string writeCommunity { get; set; }
        [DbColumn]
        public long deviceId { get; set; }

    }
}
