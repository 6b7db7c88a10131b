/*
 * Returns every Trap row, unfiltered, as a new List from GetAll on a fresh TrapEntity.
 */
using apiCore.DB.Utility;
using System.Collections.Generic;
using System.Linq;

namespace apiCore.DB.Models
{
    public class TrapEntity : BaseEntity<Trap>
    {
        public List<Trap> GetAllData()
        {
            TrapEntity entity = new TrapEntity();
            return entity.GetAll().ToList();
        }

    }
}
