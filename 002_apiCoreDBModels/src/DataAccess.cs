/*
 * Locates the SQLite file and makes sure it holds every table named in the embedded schema.
 * Connect opens the file, runs the whole schema when any expected table is missing, and then hands
 * the open connection to the caller, who disposes it.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace apiCore.DB.Utility
{
    /// <summary>
    /// Where the database file lies, and whether it holds the schema. IsDbExists and TableExists
    /// only look; the first entity call that finds tables missing runs schema.sql.
    /// </summary>
    public static class DataAccess
    {
        /// <summary>
        /// Read on every Open, so changing it redirects the next call; by default the file sits
        /// beside the assembly.
        /// </summary>
        public static string DbPath { get; set; } = Path.Combine(Path.GetDirectoryName(typeof(DataAccess).Assembly.Location), "apiCore.db");

        private static readonly string schema = ReadSchema();
        /// <summary>
        /// The only tables expected are those written as CREATE TABLE IF NOT EXISTS with a
        /// double-quoted word name.
        /// </summary>
        private static readonly string[] tables = Regex.Matches(schema, "CREATE TABLE IF NOT EXISTS \"(\\w+)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();

        public static bool IsDbExists()
        {
            return File.Exists(DbPath);
        }

        public static bool TableExists()
        {
            // The file is checked first because opening a connection to a missing file creates it.
            if (!IsDbExists())
                return false;
            using (SQLiteConnection conn = Open())
            {
                return HasTables(conn);
            }
        }

        internal static SQLiteConnection Connect()
        {
            SQLiteConnection conn = Open();
            if (!HasTables(conn))
            {
                using (SQLiteCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = schema;
                    cmd.ExecuteNonQuery();
                }
            }
            return conn;
        }

        private static SQLiteConnection Open()
        {
            SQLiteConnection conn = new SQLiteConnection("Data Source=" + DbPath);
            conn.Open();
            return conn;
        }

        private static string ReadSchema()
        {
            using (StreamReader reader = new StreamReader(typeof(DataAccess).Assembly.GetManifestResourceStream("schema.sql")))
            {
                return reader.ReadToEnd();
            }
        }

        private static bool HasTables(SQLiteConnection conn)
        {
            List<string> found = new List<string>();
            using (SQLiteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = "SELECT name FROM sqlite_master WHERE type = 'table'";
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                        found.Add(reader.GetString(0));
                }
            }
            // True only when every expected table is found; if no tables are expected, it is
            // always true.
            return tables.All(found.Contains);
        }
    }
}
