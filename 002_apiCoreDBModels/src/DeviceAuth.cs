/*
 * Row shape for a device's username and password, tied to a Device through deviceId.
 */
using apiCore.DB.Utility;

namespace apiCore.DB.Models
{
    public class DeviceAuth
    {
        [DbColumn(IsIdentity = true, IsPrimary = true)]
        public long deviceAuthId { get; set; }
        [DbColumn]
        public string username { get; set; }
        [DbColumn]
        public string password { get; set; }
        [DbColumn]
        public long deviceId { get; set; }

    }
}
