/*
 * Reads TopologyNodes rows, either all of them or those of one group. Each query runs through a
 * fresh entity and comes back as a new List.
 */
using apiCore.DB.Utility;
using System.Collections.Generic;
using System.Linq;

namespace apiCore.DB.Models
{
    public class TopologyNodesEntity : BaseEntity<TopologyNodes>
    {
        public List<TopologyNodes> GetAllData()
        {
            TopologyNodesEntity entity = new TopologyNodesEntity();
            return entity.GetAll().ToList();
        }

        /// <summary>
        /// Only groupId is filtered, and the long argument is given to a filter on a double
        /// property.
        /// </summary>
        public List<TopologyNodes> GetByGroupId(long groupId)
        {
            var filter = new Filter<TopologyNodes>();
            filter.Add(x => x.groupId, groupId);
            TopologyNodesEntity entity = new TopologyNodesEntity();
            return entity.Find(filter).ToList();
        }

    }
}
