/*
 * Reads TopologyEdges rows, either all of them or those of one group. Each query runs through a
 * fresh entity and comes back as a new List.
 */
using apiCore.DB.Utility;
using System.Collections.Generic;
using System.Linq;

namespace apiCore.DB.Models
{
    public class TopologyEdgesEntity : BaseEntity<TopologyEdges>
    {
        public List<TopologyEdges> GetAllData()
        {
            TopologyEdgesEntity entity = new TopologyEdgesEntity();
            return entity.GetAll().ToList();
        }

        /// <summary>
        /// Only groupId is filtered, and the long argument is given to a filter on a double
        /// property.
        /// </summary>
        public List<TopologyEdges> GetByGroupId(long groupId)
        {
            var filter = new Filter<TopologyEdges>();
            filter.Add(x => x.groupId, groupId);
            TopologyEdgesEntity entity = new TopologyEdgesEntity();
            return entity.Find(filter).ToList();
        }


    }
}
