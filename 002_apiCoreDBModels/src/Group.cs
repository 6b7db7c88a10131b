/*
 * Row shape for a named device group, keyed by groupId.
 */
using apiCore.DB.Utility;

namespace apiCore.DB.Models
{
    public class Group
    {
        [DbColumn(IsIdentity = true, IsPrimary = true)]
        public long groupId { get; set; }
        [DbColumn]
        public string groupName { get; set; }
    }
}
