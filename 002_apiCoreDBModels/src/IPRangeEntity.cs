/*
 * Looks up IPRange rows by their start and end IP strings. Both are added to one filter, run on a
 * fresh entity, and the results come back as a List.
 */
using apiCore.DB.Utility;
using System.Collections.Generic;
using System.Linq;

namespace apiCore.DB.Models
{
    public class IPRangeEntity : BaseEntity<IPRange>
    {
        public List<IPRange> GetIPRangeByRange(string startIP, string endIP)
        {
            var filter = new Filter<IPRange>();
            filter.Add(x => x.startIP, startIP);
            filter.Add(x => x.endIP, endIP);
            IPRangeEntity entity = new IPRangeEntity();
            return entity.Find(filter).ToList();
        }
    }
}
