/*
 * Stores and returns one ordered group list as a single string setting: the grouplist row in the
 * grouplistsort configuration section. GetGroupSortList creates that row with an empty value the
 * first time it is read. saveGroupSortList only updates an existing row and returns false when the
 * section is empty, so a save works only after a read has run. Both methods return null when
 * Authentication.isValid is false or when any step throws.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using apiCore.DB.Models;
using apiCore.DB.Utility;

// 组信息列表排序
namespace apiCore.DBService
{
    public class GroupListSortManagement
    {
        /// <summary>
        /// Shape of the read result: the stored value is wrapped so callers receive it as a named
        /// groupList field.
        /// </summary>
        private class GroupListInfo
        {
            public string groupList { get; set; }
        }
        public async Task<object> GetGroupSortList(dynamic data)
        {
            if (!Authentication.isValid)
            {
                return null;
            }
            try
            {
                var configuration = new ConfigurationEntity().GetConfigurationBySection("grouplistsort");
                // An empty section means first use. One grouplist row with an empty value is
                // inserted, and the section is read again so the lookups below see the stored row
                // and its configId. The Insert result is not checked.
                if (configuration.Count() == 0)
                {
                    Configuration tokenConfig = new Configuration();
                    tokenConfig.section = "grouplistsort";
                    tokenConfig.name = "grouplist";
                    tokenConfig.value = "";
                    Results result = new ConfigurationEntity().Insert(tokenConfig);
                    configuration = new ConfigurationEntity().GetConfigurationBySection("grouplistsort");
                }

                // 兼容功能
                if (configuration.Find(x => x.name == "grouplist").value == "unGrouped")
                {
                    // The stored value "unGrouped" is rewritten to an empty string in the store,
                    // and the empty string is what is returned.
                    configuration.Find(x => x.name == "grouplist").value = "";
                    // The update carries the configId taken from the read, so it targets the
                    // existing grouplist row.
                    new ConfigurationEntity().Update(new Configuration
                    {
                        configId = configuration.Find(x => x.name == "grouplist").configId,
                        section = "grouplistsort",
                        name = "grouplist",
                        value = ""
                    });
                }

                //返回至Result
                GroupListInfo tokenInfo = new GroupListInfo();
                tokenInfo.groupList = configuration.Find(x => x.name == "grouplist").value;
                return tokenInfo;
            }
            catch (Exception)
            {
                return null;
            }
        }

         /// <summary>
         /// Overwrites the grouplist value with data.groupList and returns the Update result as is.
         /// </summary>
         public async Task<object> saveGroupSortList(dynamic data)
         {
              if (!Authentication.isValid)
              {
                   return null;
              };
              try
              {
                   var configuration = new ConfigurationEntity().GetConfigurationBySection("grouplistsort");
                   if (configuration.Count() == 0)
                   {
                        // The row is created only by GetGroupSortList, so saving before the first
                        // read ends here with false.
                        return false;
                   }
                   Configuration groupListCustom = new Configuration();
                   // The configId comes from the existing row, so this update targets that row.
                   // Section and name are restated as the same constants used at creation.
                   groupListCustom.configId = configuration.Find(x => x.name == "grouplist").configId;
                   groupListCustom.section = "grouplistsort";
                   groupListCustom.name = "grouplist";
                   // A null groupList is saved as an empty string; a missing one fails in the
                   // binder and the catch returns null.
                   groupListCustom.value = Convert.ToString((object)data.groupList);
                   return new ConfigurationEntity().Update(groupListCustom);
              }
              catch (Exception)
              {
                   return null;
              };
         }
    }
}
