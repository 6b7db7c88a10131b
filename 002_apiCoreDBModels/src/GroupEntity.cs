/*
 * Group data access with only the members inherited from BaseEntity.
 */
using apiCore.DB.Utility;

namespace apiCore.DB.Models
{
    public class GroupEntity : BaseEntity<Group>
    {
    }
}
