using System.Collections.Generic;

namespace apiCore.DB.Utility
{
    /// <summary>
    /// Outcome of Insert and InsertRange: the new key, or the new keys in order.
    /// </summary>
    public class Results
    {
        public bool success { get; set; }
        public long identity { get; set; }
        public List<long> identities { get; set; } = new List<long>();
    }
}
