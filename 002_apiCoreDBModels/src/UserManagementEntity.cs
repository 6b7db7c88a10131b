/*
 * Returns every user record by calling the inherited GetAll on a newly created entity and copying
 * the results into a List.
 */
using apiCore.DB.Models;
using apiCore.DB.Utility;

using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Linq.Expressions;

namespace apiCore.DB.Models
{
    public class UserManagementEntity : BaseEntity<UserManagement>
    {
        public List<UserManagement> GetAllUser()
        {
            UserManagementEntity p = new UserManagementEntity();
            return p.GetAll().ToList<UserManagement>();
        }
    }
}
