/*
 * Lists every TelegramUsers row through GetAll on a fresh entity, copied into a new List.
 */
using apiCore.DB.Utility;
using System.Collections.Generic;
using System.Linq;

namespace apiCore.DB.Models
{
    public class TelegramUsersEntity : BaseEntity<TelegramUsers>
    {
        public List<TelegramUsers> GetAllUser()
        {
            TelegramUsersEntity entity = new TelegramUsersEntity();
            return entity.GetAll().ToList();
        }

    }
}
