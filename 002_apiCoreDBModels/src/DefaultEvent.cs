using apiCore.DB.Utility;

namespace apiCore.DB.Models
{
    /// <summary>
    /// Event rule registered for every new device; the rows are seeded by schema.sql.
    /// </summary>
    public class DefaultEvent
    {
        [DbColumn(IsIdentity = true, IsPrimary = true)]
        public long defaultEventId { get; set; }
        [DbColumn]
        public string eventName { get; set; }
        [DbColumn]
        public string severity { get; set; }
        [DbColumn]
        public string condition { get; set; }
    }
}
