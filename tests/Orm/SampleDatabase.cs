using System;
using System.IO;
using Microsoft.Data.Sqlite;

namespace Tests.Orm
{
    /// <summary>Builds the sample vehicle database (data/dados.sql) for tests and tries.</summary>
    public static class SampleDatabase
    {
        /// <summary>Writes a fresh dados.db3 at path (replacing any file there) and returns the path.</summary>
        public static string Create(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.Delete(path);
            using (var connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString()))
            {
                connection.Open();
                using (SqliteCommand command = connection.CreateCommand())
                {
                    command.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "dados.sql"));
                    command.ExecuteNonQuery();
                }
            }
            return path;
        }
    }
}
