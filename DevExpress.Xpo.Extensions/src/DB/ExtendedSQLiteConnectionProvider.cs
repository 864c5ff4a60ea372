/*
 * Registers an XPO data store provider under the name ExtendedSQLite, so that connection strings
 * built by GetConnectionString open a SqliteConnection and wrap it in this provider. The provider
 * also overrides column DDL to add DEFAULT clauses to non-nullable columns. That override reads
 * XPO class metadata, so InitializeSchema must be given the dictionary before any table is
 * created. Otherwise GetSqlCreateColumnFullAttributes throws.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.DB.Helpers;
using DevExpress.Xpo.Metadata;
using Mono.Data.Sqlite;

namespace DevExpress.Xpo.DB
{
    public class ExtendedSQLiteConnectionProvider : SQLiteConnectionProvider {
        const string ExtendedSQLiteString = "ExtendedSQLite";
        XPDictionary schema;

        /// <summary>
        /// Because registration runs in the type initializer, it takes effect the first time the
        /// class is used, for example through a call to GetConnectionString.
        /// </summary>
        static ExtendedSQLiteConnectionProvider() {
            DataStoreBase.RegisterDataStoreProvider(ExtendedSQLiteString, new DataStoreCreationFromStringDelegate(ExtendedSQLiteConnectionProvider.OnCreateFromString));
        }

        static IDataStore OnCreateFromString(string connectionstring, AutoCreateOption autocreateoption, out IDisposable[] objectstodisposeondisconnect) {
            IDbConnection idbc = new SqliteConnection(connectionstring);
            // Returning the connection here ties its disposal to the store's disconnect.
            objectstodisposeondisconnect = new IDisposable[] { idbc };
            return CreateProviderFromConnection(idbc, autocreateoption);
        }

        public static IDataStore CreateProviderFromConnection(IDbConnection connection, AutoCreateOption autoCreateOption) {
            return new ExtendedSQLiteConnectionProvider(connection, autoCreateOption);
        }

        public static string GetConnectionString(string database)
        {
            // For example, GetConnectionString("app.db") gives "<provider
            // parameter>=ExtendedSQLite;Data Source=app.db".
            return string.Format("{1}={2};Data Source={0}", database, DataStoreBase.XpoProviderTypeParameterName, ExtendedSQLiteString);
        }

        public static string GetConnectionString(string database, string password) {
            return string.Format("{2}={3};Data Source={0};Password={1}", database, password, DataStoreBase.XpoProviderTypeParameterName, ExtendedSQLiteString);
        }

        public ExtendedSQLiteConnectionProvider(IDbConnection connection, AutoCreateOption autoCreateOption)
            : base(connection, autoCreateOption)
        {
        }

        public override string GetSqlCreateColumnFullAttributes(DBTable table, DBColumn column)
        {
            // schema is set only by InitializeSchema.
            if (schema == null) {
                throw new InvalidOperationException("Schema não foi inicializado.");
            }

            // All classes that map to the table are searched, and First() throws unless at least
            // one persistent member maps to the column. Column names are compared without regard to
            // case.
            XPMemberInfo TabelaCampo = schema.Classes.Cast<XPClassInfo>().Where(c => c.TableName == table.Name).SelectMany(t => t.Members.Cast<XPMemberInfo>()).Where(c => c.IsPersistent && c.MappingField != null && c.MappingField.ToLower() == column.Name.ToLower()).First();

            // SingleOrDefault gives null when the member has no DBDefaultValueAttribute, and
            // throws when it has more than one.
            DBDefaultValueAttribute DBDefAttr = TabelaCampo.Attributes.Where(c => c is DBDefaultValueAttribute).Select(c => (DBDefaultValueAttribute)c).SingleOrDefault();
            
            String colDefaultValue;           

            // Keys, reference types and Nullable<T> members count as nullable.
            bool isNullable = TabelaCampo.IsNullable();

            if (DBDefAttr != null) {
                colDefaultValue = DBDefAttr.Value;                
            } else if (isNullable) {
                    // This value is never emitted, since DEFAULT is appended only for non-nullable
                    // columns.
                    colDefaultValue = "";
            } else {
                Type colType = TabelaCampo.StorageType;               
                if (colType == typeof(bool)) {
                    colDefaultValue = "0";
                } else if (colType == typeof(Guid)) {
                    colDefaultValue = "'" + Guid.Empty.ToString() + "'";
                } else if (colType == typeof(DateTime)) {
                    // The minimum SQL Server date is used for non-nullable DateTime columns,
                    // formatted as text using the invariant culture.
                    colDefaultValue = "'" + System.Data.SqlTypes.SqlDateTime.MinValue.Value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
                } else {
                    // Any other value type reaches this branch, for example int, decimal or an
                    // enum.
                    colDefaultValue = "0";
                }
            }

            var sqlCreateColumn = base.GetSqlCreateColumnType(table, column);
            // Keys are nullable under IsNullable, so a key column never gets a DEFAULT clause.
            if (!isNullable && !column.IsKey) {
                sqlCreateColumn += " DEFAULT " + colDefaultValue;
            }

            // Boolean columns keep only type and default, with no NULL or NOT NULL clause.
            if (column.ColumnType == DBColumnType.Boolean) {
                return sqlCreateColumn;
            }

            if (column.IsKey) {
                // SQLite allows AUTOINCREMENT only on an INTEGER PRIMARY KEY, so this replaces the
                // whole text, dropping the base type and any default. Composite or non-integer
                // keys just get NOT NULL.
                if (column.IsIdentity && (column.ColumnType == DBColumnType.Int32 || column.ColumnType == DBColumnType.Int64) && ConnectionProviderSql.IsSingleColumnPKColumn(table, column))
                    sqlCreateColumn = "INTEGER PRIMARY KEY AUTOINCREMENT";
                else sqlCreateColumn += " NOT NULL";
            } else if (isNullable) {
                sqlCreateColumn += " NULL";
            } else {
                sqlCreateColumn += " NOT NULL";
            }

            return sqlCreateColumn;
        }

        /// <summary>
        /// Must run before schema creation calls GetSqlCreateColumnFullAttributes.
        /// </summary>
        public void InitializeSchema(XPDictionary Schema) {
            schema = Schema;
        }
    }
}
