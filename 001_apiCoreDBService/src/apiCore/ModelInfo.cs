/*
 * Holds one device's identity and network settings as plain settable properties; isDHCP is the
 * only one that is not a string, and the type has no behaviour.
 */
namespace apiCore
{
    /// <summary>
    /// Device identity that MonitoringProtocol reads from a reply.
    /// </summary>
    public class ModelInfo
    {
        public string model { get; set; }
        public string MACAddress { get; set; }
        public string IPAddress { get; set; }
        public string netmask { get; set; }
        public string gateway { get; set; }
        public string hostname { get; set; }
        public string kernel { get; set; }
        public string ap { get; set; }
        public bool isDHCP { get; set; }
    }
}
