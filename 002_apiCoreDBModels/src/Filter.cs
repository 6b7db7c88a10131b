using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace apiCore.DB.Utility
{
    /// <summary>
    /// Column equals value conditions, all of which a row must meet.
    /// </summary>
    public class Filter<T>
    {
        internal List<KeyValuePair<string, object>> Conditions = new List<KeyValuePair<string, object>>();

        public void Add(Expression<Func<T, object>> column, object value)
        {
            Expression body = column.Body;
            if (body is UnaryExpression)
                body = ((UnaryExpression)body).Operand;
            Conditions.Add(new KeyValuePair<string, object>(((MemberExpression)body).Member.Name, value));
        }
    }
}
