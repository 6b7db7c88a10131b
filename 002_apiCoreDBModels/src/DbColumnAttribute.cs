using System;

namespace apiCore.DB.Utility
{
    /// <summary>
    /// Marks a property as a column of the table named after its class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DbColumnAttribute : Attribute
    {
        public bool IsPrimary { get; set; }
        public bool IsIdentity { get; set; }
    }
}
