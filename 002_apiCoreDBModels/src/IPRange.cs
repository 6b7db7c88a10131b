/*
 * Row shape for a stored range of IP addresses. The start and end are strings, and there is an
 * isActive flag.
 */
using apiCore.DB.Utility;

namespace apiCore.DB.Models
{
    public class IPRange
    {
        [DbColumn(IsIdentity = true, IsPrimary = true)]
        public long ipRangeId { get; set; }
        [DbColumn]
        public string startIP { get; set; }
        [DbColumn]
        public string endIP { get; set; }
        [DbColumn]
        public bool isActive { get; set; }
    }
}
