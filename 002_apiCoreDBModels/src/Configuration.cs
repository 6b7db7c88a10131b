/*
 * Row shape for a configuration setting: a section, a name and a string value, keyed by configId.
 */
using apiCore.DB.Utility;

namespace apiCore.DB.Models
{
    public class Configuration
    {
        [DbColumn(IsIdentity = true, IsPrimary = true)]
        public long configId { get; set; }
        [DbColumn]
        public string section { get; set; }
        [DbColumn]
        public string name { get; set; }
        [DbColumn]
        public string value { get; set; }
    }
}
