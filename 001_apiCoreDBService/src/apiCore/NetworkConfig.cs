namespace apiCore
{
    /// <summary>
    /// Addresses and credentials that MonitoringProtocol writes into a command packet.
    /// </summary>
    public class NetworkConfig
    {
        public string MACAddress { get; set; }
        public string IPAddress { get; set; }
        public string newIPAddress { get; set; }
        public string netmask { get; set; }
        public string gateway { get; set; }
        public string hostname { get; set; }
        public string username { get; set; }
        public string password { get; set; }
    }
}
