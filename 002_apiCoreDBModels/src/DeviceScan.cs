using apiCore.DB.Utility;

namespace apiCore.DB.Models
{
    /// <summary>
    /// Address found for a device by a scan, linked to the device by deviceId.
    /// </summary>
    public class DeviceScan
    {
        [DbColumn(IsIdentity = true, IsPrimary = true)]
        public long scanDeviceId { get; set; }
        [DbColumn]
        public string MACAddress { get; set; }
        [DbColumn]
        public string IPAddress { get; set; }
        [DbColumn]
        public long deviceId { get; set; }
    }
}
