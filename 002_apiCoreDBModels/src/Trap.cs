/*
 * Row shape for an SNMP trap: version, source IP, community, enterprise, specific and generic
 * codes, up time, a message and varbinds. createAt is kept as a string.
 */
using apiCore.DB.Utility;

namespace apiCore.DB.Models
{
    public class Trap
    {
        [DbColumn(IsIdentity = true, IsPrimary = true)]
        public long trapId { get; set; }
        [DbColumn]
        public string createAt { get; set; }
        [DbColumn]
        public long version { get; set; }
        [DbColumn]
        public string sourceIP { get; set; }
        [DbColumn]
        public string community { get; set; }
        [DbColumn]
        public string enterprise { get; set; }
        [DbColumn]
        public long specific { get; set; }
        [DbColumn]
        public long generic { get; set; }
        [DbColumn]
        public long upTime { get; set; }
        [DbColumn]
        public string msg { get; set; }
        /// <summary>
        /// varbinds is held as one string, not as a collection.
        /// </summary>
        [DbColumn]
        public string varbinds { get; set; }
    }
}
