// Stand-in for Mono.Data.Sqlite (ships with Xamarin.Android): hands on to Microsoft.Data.Sqlite.
using System.Data.Common;

namespace Mono.Data.Sqlite
{
    public class SqliteConnection : Microsoft.Data.Sqlite.SqliteConnection
    {
        public SqliteConnection(string connectionString) : base(Convert(connectionString)) { }

        // Keeps the keys Microsoft.Data.Sqlite knows; no pooling, so a deleted file is really reopened.
        static string Convert(string connectionString)
        {
            var given = new DbConnectionStringBuilder { ConnectionString = connectionString };
            var result = new Microsoft.Data.Sqlite.SqliteConnectionStringBuilder { Pooling = false };
            foreach (string key in given.Keys)
                if (result.ContainsKey(key))
                    result[key] = given[key];
            return result.ConnectionString;
        }
    }
}
