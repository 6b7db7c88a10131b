/*
 * Describes one user record as plain properties, each carrying a DbColumn attribute;
 * UserManagementEntity uses this class as BaseEntity's type argument.
 */
using apiCore.DB.Utility;
using System;
using System.Data.SQLite;

namespace apiCore.DB.Models
{
    public class UserManagement
    {
        /// <summary>
        /// UserId is the only property flagged IsPrimary and IsIdentity; the rest use the
        /// attribute's defaults.
        /// </summary>
        [DbColumn(IsPrimary = true, IsIdentity = true)]
        public Int64 UserId { get; set; }

        [DbColumn]
        public String firstName { get; set; }

        
        [DbColumn]
        public String lastName { get; set; }

        

        [DbColumn]
        public String emailId { get; set; }

        

        [DbColumn]
        public String username { get; set; }

        

        [DbColumn]
        public String password { get; set; }

        

        [DbColumn]
        public String userType { get; set; }

        

        [DbColumn]
        public Int64 readPermission { get; set; }

        
        [DbColumn]
        public Int64 writePermission { get; set; }

        
        [DbColumn]
        public String createdBy { get; set; }

        
        /// <summary>
        /// createdAt is a String, not a DateTime, so its format is set by whoever fills it.
        /// </summary>
        [DbColumn]
        public String createdAt { get; set; }

    }
}
