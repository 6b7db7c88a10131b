/*
 * Returns every Syslog row, with no filter, as a new List built from a fresh entity's GetAll.
 */
using apiCore.DB.Utility;
using System.Collections.Generic;
using System.Linq;

namespace apiCore.DB.Models
{
    public class SyslogEntity : BaseEntity<Syslog>
    {
        public List<Syslog> GetAllData()
        {
            SyslogEntity entity = new SyslogEntity();
            return entity.GetAll().ToList();
        }

    }
}
