// Stand-in for the ORM's SQL data store (SQLite over an ADO.NET connection), written from DevExpress.Xpo.Extensions' provider and AndroidDatabase.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB.Exceptions;

namespace DevExpress.Xpo.DB.Exceptions
{
    public class UnableToOpenDatabaseException : Exception
    {
        public UnableToOpenDatabaseException(string connectionString, Exception innerException)
            : base(Res.GetString("ConnectionProvider_UnableToOpenDatabase", connectionString, innerException?.Message), innerException) { }
    }
}

namespace DevExpress.Xpo.DB
{
    /// <summary>None: open an existing database only. DatabaseAndSchema: create the file, tables and missing columns.</summary>
    public enum AutoCreateOption { DatabaseAndSchema, None }

    /// <summary>
    /// XPO's DBColumnType also covers signed bytes, chars and the unsigned integers. Here those
    /// types have no entry, and GetColumnType throws NotSupportedException for them.
    /// </summary>
    public enum DBColumnType { Boolean, Byte, Int16, Int32, Int64, Single, Double, Decimal, String, DateTime, Guid, ByteArray }

    public class DBColumn
    {
        public DBColumn(string name, bool isKey, bool isIdentity, int size, DBColumnType type)
        {
            Name = name; IsKey = isKey; IsIdentity = isIdentity; Size = size; ColumnType = type;
        }
        public string Name { get; }
        public bool IsKey { get; }
        public bool IsIdentity { get; }
        public int Size { get; }
        public DBColumnType ColumnType { get; }
    }

    public class DBPrimaryKey
    {
        public DBPrimaryKey(params string[] columns) { Columns = columns.ToList(); }
        public List<string> Columns { get; }
    }

    public class DBTable
    {
        public DBTable(string name) { Name = name; }
        public string Name { get; }
        public List<DBColumn> Columns { get; } = new List<DBColumn>();
        public DBPrimaryKey PrimaryKey { get; set; }
        public DBColumn GetColumn(string name) => Columns.FirstOrDefault(c => c.Name == name);

        internal static DBColumnType GetColumnType(Type type)
        {
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean: return DBColumnType.Boolean;
                case TypeCode.Byte: return DBColumnType.Byte;
                case TypeCode.Int16: return DBColumnType.Int16;
                case TypeCode.Int32: return DBColumnType.Int32;
                case TypeCode.Int64: return DBColumnType.Int64;
                case TypeCode.Single: return DBColumnType.Single;
                case TypeCode.Double: return DBColumnType.Double;
                case TypeCode.Decimal: return DBColumnType.Decimal;
                case TypeCode.String: return DBColumnType.String;
                case TypeCode.DateTime: return DBColumnType.DateTime;
            }
            if (type == typeof(Guid)) return DBColumnType.Guid;
            if (type == typeof(TimeSpan)) return DBColumnType.Double;
            if (type == typeof(byte[])) return DBColumnType.ByteArray;
            throw new NotSupportedException("No column type for " + type);
        }
    }

    /// <summary>The store a data layer reads and writes; values are storage values, criteria name columns.</summary>
    public interface IDataStore
    {
        AutoCreateOption AutoCreateOption { get; }
        /// <summary>
        /// XPO's IDataStore takes batched statements through SelectData and ModifyData, and its
        /// UpdateSchema has a leading flag. This stub's interface instead works one table and one
        /// row at a time through the members below.
        /// </summary>
        void UpdateSchema(params DBTable[] tables);
        List<object[]> Select(DBTable table, CriteriaOperator criteria);
        object Insert(DBTable table, object[] values);
        void Update(DBTable table, object[] values);
        void Delete(DBTable table, object key);
        void InTransaction(Action work);
    }

    public delegate IDataStore DataStoreCreationFromStringDelegate(string connectionString, AutoCreateOption autoCreateOption, out IDisposable[] objectsToDisposeOnDisconnect);

    public abstract class DataStoreBase
    {
        public const string XpoProviderTypeParameterName = "XpoProvider";
        static readonly Dictionary<string, DataStoreCreationFromStringDelegate> providers = new Dictionary<string, DataStoreCreationFromStringDelegate>();

        public static void RegisterDataStoreProvider(string providerKey, DataStoreCreationFromStringDelegate createFromStringDelegate)
        {
            lock (providers) providers[providerKey] = createFromStringDelegate;
        }
        internal static DataStoreCreationFromStringDelegate FindProvider(string providerKey)
        {
            lock (providers) return providers.TryGetValue(providerKey, out var provider) ? provider : null;
        }
    }

    public abstract class ConnectionProviderSql : DataStoreBase, IDataStore
    {
        IDbTransaction transaction;

        /// <summary>Opens the connection; a missing file (without DatabaseAndSchema) or an unreadable one throws UnableToOpenDatabaseException.</summary>
        protected ConnectionProviderSql(IDbConnection connection, AutoCreateOption autoCreateOption)
        {
            Connection = connection;
            AutoCreateOption = autoCreateOption;
            string file = (connection as DbConnection)?.DataSource, connectionString = connection.ConnectionString;
            try
            {
                if (!string.IsNullOrEmpty(file) && !File.Exists(file))
                {
                    if (autoCreateOption != AutoCreateOption.DatabaseAndSchema) throw new FileNotFoundException("Database file not found", file);
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
                }
                connection.Open();
                Execute("SELECT count(*) FROM sqlite_master", null, c => c.ExecuteScalar());
            }
            catch (Exception e) when (!(e is UnableToOpenDatabaseException))
            {
                connection.Dispose();
                throw new UnableToOpenDatabaseException(connectionString, e);
            }
        }
        public IDbConnection Connection { get; }
        public AutoCreateOption AutoCreateOption { get; }

        public static bool IsSingleColumnPKColumn(DBTable table, DBColumn column) =>
            table.PrimaryKey != null && table.PrimaryKey.Columns.Count == 1 && table.PrimaryKey.Columns[0] == column.Name;

        protected abstract string GetSqlCreateColumnType(DBTable table, DBColumn column);

        public virtual string GetSqlCreateColumnFullAttributes(DBTable table, DBColumn column)
        {
            if (column.IsIdentity && IsSingleColumnPKColumn(table, column)) return "INTEGER PRIMARY KEY AUTOINCREMENT";
            return GetSqlCreateColumnType(table, column) + (column.IsKey ? " NOT NULL" : " NULL");
        }

        static string Quote(string name) => "\"" + name.Replace("\"", "\"\"") + "\"";

        T Execute<T>(string sql, IList<object> parameters, Func<IDbCommand, T> run)
        {
            lock (Connection)
            {
                using (IDbCommand command = Connection.CreateCommand())
                {
                    command.CommandText = sql;
                    command.Transaction = transaction;
                    for (int i = 0; parameters != null && i < parameters.Count; i++)
                    {
                        IDbDataParameter p = command.CreateParameter();
                        p.ParameterName = "@p" + i;
                        p.Value = parameters[i] ?? DBNull.Value;
                        command.Parameters.Add(p);
                    }
                    return run(command);
                }
            }
        }

        /// <summary>Creates missing tables and columns, only with AutoCreateOption.DatabaseAndSchema.</summary>
        public void UpdateSchema(params DBTable[] tables)
        {
            // XPO also has SchemaOnly, which updates the schema of an existing database. Here any
            // option other than DatabaseAndSchema leaves the schema untouched.
            if (AutoCreateOption != AutoCreateOption.DatabaseAndSchema) return;
            foreach (DBTable table in tables)
            {
                var existing = Execute("PRAGMA table_info(" + Quote(table.Name) + ")", null, c =>
                {
                    var names = new List<string>();
                    using (IDataReader r = c.ExecuteReader()) while (r.Read()) names.Add(r.GetString(1).ToLowerInvariant());
                    return names;
                });
                // This stub makes only tables and missing columns. XPO's UpdateSchema also creates
                // indexes, which never happens here, so an Indexed attribute has no effect on the
                // file.
                if (existing.Count == 0)
                {
                    var definitions = table.Columns.Select(c => Quote(c.Name) + " " + GetSqlCreateColumnFullAttributes(table, c)).ToList();
                    if (table.PrimaryKey != null && !definitions.Any(d => d.Contains("PRIMARY KEY")))
                        definitions.Add("PRIMARY KEY (" + string.Join(", ", table.PrimaryKey.Columns.Select(Quote)) + ")");
                    Execute("CREATE TABLE " + Quote(table.Name) + " (" + string.Join(", ", definitions) + ")", null, c => c.ExecuteNonQuery());
                }
                else
                    foreach (DBColumn column in table.Columns.Where(c => !existing.Contains(c.Name.ToLowerInvariant())))
                        Execute("ALTER TABLE " + Quote(table.Name) + " ADD COLUMN " + Quote(column.Name) + " " + GetSqlCreateColumnFullAttributes(table, column), null, c => c.ExecuteNonQuery());
            }
        }

        /// <summary>
        /// XPO's SQL providers translate the whole criteria language, including OR, functions and
        /// ContainsOperator joins. This Where handles only And groups and a property compared with
        /// a value, and throws NotSupportedException for anything else, including a value on the
        /// left and a property on the right.
        /// </summary>
        string Where(CriteriaOperator criteria, List<object> parameters)
        {
            switch (criteria)
            {
                case null: return "1=1";
                case GroupOperator g: return g.Operands.Count == 0 ? "1=1" : "(" + string.Join(" AND ", g.Operands.Select(o => Where(o, parameters))) + ")";
                case BinaryOperator b when b.LeftOperand is OperandProperty p && b.RightOperand is OperandValue v:
                    if (v.Value == null && b.OperatorType != BinaryOperatorType.Like)
                        return Quote(p.PropertyName) + (b.OperatorType == BinaryOperatorType.Equal ? " IS NULL" : " IS NOT NULL");
                    parameters.Add(v.Value);
                    string op = b.OperatorType == BinaryOperatorType.Equal ? " = " : b.OperatorType == BinaryOperatorType.NotEqual ? " <> " : " LIKE ";
                    return Quote(p.PropertyName) + op + "@p" + (parameters.Count - 1);
                default: throw new NotSupportedException("Criteria not supported by this store: " + criteria.GetType().Name);
            }
        }

        public List<object[]> Select(DBTable table, CriteriaOperator criteria)
        {
            var parameters = new List<object>();
            string sql = "SELECT " + string.Join(", ", table.Columns.Select(c => Quote(c.Name))) + " FROM " + Quote(table.Name) + " WHERE " + Where(criteria, parameters);
            return Execute(sql, parameters, c =>
            {
                var rows = new List<object[]>();
                using (IDataReader r = c.ExecuteReader())
                    while (r.Read())
                    {
                        var row = new object[r.FieldCount];
                        r.GetValues(row);
                        rows.Add(row.Select(v => v is DBNull ? null : v).ToArray());
                    }
                return rows;
            });
        }

        /// <summary>Inserts all columns but an identity one; returns the new identity value, or null.</summary>
        public object Insert(DBTable table, object[] values)
        {
            var columns = table.Columns.Select((c, i) => (c, i)).Where(x => !x.c.IsIdentity).ToList();
            string sql = "INSERT INTO " + Quote(table.Name) + " (" + string.Join(", ", columns.Select(x => Quote(x.c.Name))) + ") VALUES ("
                + string.Join(", ", columns.Select((x, n) => "@p" + n)) + ")";
            Execute(sql, columns.Select(x => values[x.i]).ToList(), c => c.ExecuteNonQuery());
            return table.Columns.Any(c => c.IsIdentity) ? Execute("SELECT last_insert_rowid()", null, c => c.ExecuteScalar()) : null;
        }

        public void Update(DBTable table, object[] values)
        {
            string key = table.PrimaryKey.Columns[0];
            var columns = table.Columns.Select((c, i) => (c, i)).Where(x => x.c.Name != key).ToList();
            var parameters = columns.Select(x => values[x.i]).ToList();
            parameters.Add(values[table.Columns.IndexOf(table.GetColumn(key))]);
            string sql = "UPDATE " + Quote(table.Name) + " SET " + string.Join(", ", columns.Select((x, n) => Quote(x.c.Name) + " = @p" + n))
                + " WHERE " + Quote(key) + " = @p" + columns.Count;
            Execute(sql, parameters, c => c.ExecuteNonQuery());
        }

        public void Delete(DBTable table, object key) =>
            Execute("DELETE FROM " + Quote(table.Name) + " WHERE " + Quote(table.PrimaryKey.Columns[0]) + " = @p0", new[] { key }, c => c.ExecuteNonQuery());

        public void InTransaction(Action work)
        {
            lock (Connection)
            {
                transaction = Connection.BeginTransaction();
                try { work(); transaction.Commit(); }
                catch { transaction.Rollback(); throw; }
                finally { transaction.Dispose(); transaction = null; }
            }
        }
    }

    public class SQLiteConnectionProvider : ConnectionProviderSql
    {
        public SQLiteConnectionProvider(IDbConnection connection, AutoCreateOption autoCreateOption) : base(connection, autoCreateOption) { }

        protected override string GetSqlCreateColumnType(DBTable table, DBColumn column)
        {
            switch (column.ColumnType)
            {
                case DBColumnType.Boolean: return "bit";
                case DBColumnType.Byte: return "tinyint";
                case DBColumnType.Int16: return "smallint";
                case DBColumnType.Int32: return "integer";
                case DBColumnType.Int64: return "bigint";
                case DBColumnType.Single: return "float";
                case DBColumnType.Double: return "double";
                case DBColumnType.Decimal: return "numeric(28,8)";
                case DBColumnType.DateTime: return "datetime";
                case DBColumnType.Guid: return "char(36)";
                case DBColumnType.ByteArray: return "blob";
                default: return column.Size > 0 && column.Size < int.MaxValue ? "nvarchar(" + column.Size + ")" : "text";
            }
        }
    }
}
