/*
 * Maps a model class to a SQLite table through reflection, working out its columns, key and quoted
 * table name once per model type. Reads go through Query, which ANDs equality conditions and fills
 * new rows. Writes build one parameterised statement and pass it to Run, which executes it once
 * per item inside a single transaction. Each call opens and disposes its own connection from
 * DataAccess.Connect.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace apiCore.DB.Utility
{
    /// <summary>
    /// Table access for a model: the table is named after the class, its columns after the
    /// [DbColumn] properties, and the IsPrimary column is the key.
    /// </summary>
    public class BaseEntity<T> where T : class, new()
    {
        private static readonly PropertyInfo[] columns = typeof(T).GetProperties().Where(p => p.IsDefined(typeof(DbColumnAttribute), true)).ToArray();
        /// <summary>
        /// First throws when no column is marked IsPrimary, so the type initializer fails on first
        /// use of BaseEntity for that model.
        /// </summary>
        private static readonly PropertyInfo key = columns.First(p => p.GetCustomAttribute<DbColumnAttribute>().IsPrimary);
        private static readonly string table = Quote(typeof(T).Name);

        public IList<T> GetAll()
        {
            return Query(new List<KeyValuePair<string, object>>());
        }

        public IList<T> Find(Filter<T> filter)
        {
            return Query(filter.Conditions);
        }

        public T GetById(long id)
        {
            // Gives null when no row has that key, because FirstOrDefault on an empty list returns
            // the default.
            return Query(new List<KeyValuePair<string, object>> { new KeyValuePair<string, object>(key.Name, id) }).FirstOrDefault();
        }

        public Results Insert(T item)
        {
            Results result = InsertRange(new List<T> { item });
            // The single item yields exactly one key, so identities[0] is its new rowid.
            result.identity = result.identities[0];
            return result;
        }

        public Results InsertRange(IEnumerable<T> items)
        {
            // Identity columns are left out so SQLite assigns them, and the trailing SELECT makes
            // ExecuteScalar return that rowid for each row.
            PropertyInfo[] values = columns.Where(p => !p.GetCustomAttribute<DbColumnAttribute>().IsIdentity).ToArray();
            string sql = "INSERT INTO " + table + " (" + string.Join(", ", values.Select(p => Quote(p.Name))) + ") VALUES (" +
                string.Join(", ", values.Select(p => "@" + p.Name)) + "); SELECT last_insert_rowid();";
            List<object> keys = Run(items, sql, values, cmd => cmd.ExecuteScalar());
            // An empty item list runs no statement and still reports success with no identities.
            return new Results { success = true, identities = keys.Select(Convert.ToInt64).ToList() };
        }

        public bool Update(T item)
        {
            return UpdateRange(new List<T> { item });
        }

        public bool UpdateRange(IEnumerable<T> items)
        {
            string sql = "UPDATE " + table + " SET " + string.Join(", ", columns.Where(p => p != key).Select(p => Quote(p.Name) + " = @" + p.Name)) +
                " WHERE " + Quote(key.Name) + " = @" + key.Name;
            // True only if every item matched a row. One miss gives false, but the other items'
            // changes are still committed. An empty list gives true.
            return Run(items, sql, columns, cmd => cmd.ExecuteNonQuery() > 0).All(updated => (bool)updated);
        }

        public bool Delete(T item)
        {
            return DeleteRange(new List<T> { item });
        }

        public bool DeleteRange(IEnumerable<T> items)
        {
            string sql = "DELETE FROM " + table + " WHERE " + Quote(key.Name) + " = @" + key.Name;
            return Run(items, sql, new[] { key }, cmd => cmd.ExecuteNonQuery() > 0).All(deleted => (bool)deleted);
        }

        private static string Quote(string name)
        {
            return "\"" + name + "\"";
        }

        private static List<object> Run(IEnumerable<T> items, string sql, PropertyInfo[] parameters, Func<SQLiteCommand, object> execute)
        {
            List<object> outcomes = new List<object>();
            using (SQLiteConnection conn = DataAccess.Connect())
            using (SQLiteTransaction transaction = conn.BeginTransaction())
            {
                foreach (T item in items)
                {
                    using (SQLiteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sql;
                        foreach (PropertyInfo p in parameters)
                            cmd.Parameters.AddWithValue("@" + p.Name, p.GetValue(item) ?? DBNull.Value);
                        // Each item gets a fresh command with every parameter added again, and a
                        // null property is sent as DBNull so the column is written NULL.
                        outcomes.Add(execute(cmd));
                    }
                }
                // Reached only if no item threw; otherwise the transaction is disposed uncommitted
                // and none of the items is saved.
                transaction.Commit();
            }
            return outcomes;
        }

        private static List<T> Query(List<KeyValuePair<string, object>> conditions)
        {
            List<T> rows = new List<T>();
            using (SQLiteConnection conn = DataAccess.Connect())
            using (SQLiteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = "SELECT * FROM " + table;
                for (int i = 0; i < conditions.Count; i++)
                {
                    // Parameters are numbered by position, so the same column may appear twice;
                    // for example, two conditions give WHERE "a" = @p0 AND "b" = @p1.
                    cmd.CommandText += (i == 0 ? " WHERE " : " AND ") + Quote(conditions[i].Key) + " = @p" + i;
                    cmd.Parameters.AddWithValue("@p" + i, conditions[i].Value);
                }
                // Rows come back in key order, which is insertion order for an identity key.
                cmd.CommandText += " ORDER BY " + Quote(key.Name);
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        T row = new T();
                        foreach (PropertyInfo p in columns)
                        {
                            object value = reader[p.Name];
                            // A NULL column leaves the property at its default. Other values are
                            // converted to the property's type with invariant culture, so parsing
                            // does not depend on the machine's locale.
                            if (value != DBNull.Value)
                                p.SetValue(row, Convert.ChangeType(value, p.PropertyType, CultureInfo.InvariantCulture));
                        }
                        rows.Add(row);
                    }
                }
            }
            return rows;
        }
    }
}
