/*
 * Returns every default event rule row as a list, ordered by defaultEventId; the tests expect five
 * rows seeded when the schema is first created.
 */
using apiCore.DB.Utility;
using System.Collections.Generic;
using System.Linq;

namespace apiCore.DB.Models
{
    /// <summary>
    /// Access to the default event rules.
    /// </summary>
    public class DefaultEventEntity : BaseEntity<DefaultEvent>
    {
        public List<DefaultEvent> GetAllData()
        {
            DefaultEventEntity entity = new DefaultEventEntity();
            return entity.GetAll().ToList();
        }
    }
}
