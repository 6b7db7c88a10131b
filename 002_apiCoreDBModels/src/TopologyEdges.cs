/*
 * Row shape for a topology link: its link text, local and remote port names, and its groupId. The
 * id and groupId are doubles.
 */
using apiCore.DB.Utility;

namespace apiCore.DB.Models
{
    public class TopologyEdges
    {
        [DbColumn(IsIdentity = true, IsPrimary = true)]
        public double id { get; set; }
        [DbColumn]
        public string link { get; set; }
        [DbColumn]
        public string portName { get; set; }
        [DbColumn]
        public double groupId { get; set; }
        [DbColumn]
        public string remotePortName { get; set; }
    }
}
