/*
 * Returns every raised custom event row as a list, ordered by customEventLogId through
 * BaseEntity.GetAll; an empty table gives an empty list.
 */
using apiCore.DB.Utility;
using System.Collections.Generic;
using System.Linq;

namespace apiCore.DB.Models
{
    /// <summary>
    /// Access to raised custom events.
    /// </summary>
    public class CustomEventLogEntity : BaseEntity<CustomEventLog>
    {
        public List<CustomEventLog> GetAllData()
        {
            CustomEventLogEntity entity = new CustomEventLogEntity();
            return entity.GetAll().ToList();
        }
    }
}
