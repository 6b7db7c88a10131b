/*
 * Row shape for a topology node: a name, its groupId and x and y position values. Every number is
 * held as a double.
 */
using apiCore.DB.Utility;

namespace apiCore.DB.Models
{
    public class TopologyNodes
    {
        [DbColumn(IsIdentity = true, IsPrimary = true)]
        public double id { get; set; }
        [DbColumn]
        public string name { get; set; }
        [DbColumn]
        public double groupId { get; set; }
        [DbColumn]
        public double x { get; set; }
        [DbColumn]
        public double y { get; set; }
    }
}
