/*
 * Looks up Configuration rows through the inherited Find. Each method builds a Filter with one
 * condition per argument and copies the result into a new List.
 */
using apiCore.DB.Utility;
using System.Collections.Generic;
using System.Linq;

namespace apiCore.DB.Models
{
    public class ConfigurationEntity : BaseEntity<Configuration>
    {
        public List<Configuration> GetConfigurationBySection(string section)
        {
            var filter = new Filter<Configuration>();
            filter.Add(x=>x.section,section);
            // A fresh entity runs the query, so nothing on this instance is read.
            ConfigurationEntity entity = new ConfigurationEntity();
            return entity.Find(filter).ToList();
        }

        public List<Configuration> GetConfigurationBySectionandName(string section,string name)
        {
            var filter = new Filter<Configuration>();
            filter.Add(x => x.section, section);
            // Section and name both go into the same filter, the section condition first.
            filter.Add(x => x.name, name);
            ConfigurationEntity entity = new ConfigurationEntity();
            return entity.Find(filter).ToList();
        }

 
    }
}
