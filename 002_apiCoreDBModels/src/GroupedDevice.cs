/*
 * Links a Group to a Device. Each row pairs one groupId with one deviceId.
 */
using apiCore.DB.Utility;

namespace apiCore.DB.Models
{
    public class GroupedDevice
    {
        [DbColumn(IsIdentity = true, IsPrimary = true)]
        public long groupedDeviceId { get; set; }
        [DbColumn]
        public long groupId { get; set; }
        [DbColumn]
        public long deviceId { get; set; }
    }
}
