/*
 * Provides the SQLite data stores for the Database base class on Android, placing both files in a
 * data folder under the personal folder. The global store is opened with AutoCreateOption.None, so
 * its file and schema must already exist. The user store is created together with its schema when
 * absent. If the user file cannot be opened, it is deleted and recreated. Each store has the given
 * schema passed to InitializeSchema before it is returned.
 */
using NLog;
using DevExpress.Xpo.DB;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System.IO;
using DevExpress.Xpo.Metadata;
using Android.OS;
using System;
using Raven.ScannerDiesel.Dados;
using DevExpress.Xpo.DB.Exceptions;

namespace Scanner3.Droid
{
    public class AndroidDatabase : Database
    {
        internal static readonly string GlobalDataPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "data", "dados.db3");
        /// <summary>
        /// This reads UserDataPathFolder although that field is declared below; it is a const, so
        /// its value is already fixed when the static initializers run.
        /// </summary>
        internal static readonly string OldUserDataPath = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, UserDataPathFolder, "user.db3");
        internal static readonly string UserDataPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "data", "user.db3");

        private const string UserDataPathFolder = @"raven/scanner";

        public AndroidDatabase()
        {

        }

        protected override IDataStore CreateGlobalStore(ReflectionDictionary Schema)
        {

            string database = ExtendedSQLiteConnectionProvider.GetConnectionString(GlobalDataPath);

            // The cast assumes the factory returns an ExtendedSQLiteConnectionProvider for this
            // connection string; any other provider type throws InvalidCastException.
            var provider = (ExtendedSQLiteConnectionProvider)XpoDefault.GetConnectionProvider(database, AutoCreateOption.None);
            provider.InitializeSchema(Schema);
            return provider;
        }

        protected override IDataStore CreateUserStore(ReflectionDictionary Schema)
        {
            string dataPath = UserDataPath;
            string database = ExtendedSQLiteConnectionProvider.GetConnectionString(dataPath);

            ExtendedSQLiteConnectionProvider provider;

            try
            {
                provider = (ExtendedSQLiteConnectionProvider)XpoDefault.GetConnectionProvider(database, AutoCreateOption.DatabaseAndSchema);
            }
            catch (UnableToOpenDatabaseException)
            {
                // Deleting the unreadable file lets the second call create a fresh, empty
                // database, so any user data in it is lost; a second failure is not caught.
                File.Delete(dataPath);
                provider = (ExtendedSQLiteConnectionProvider)XpoDefault.GetConnectionProvider(database, AutoCreateOption.DatabaseAndSchema);
            }

            provider.InitializeSchema(Schema);
            return provider;
        }
    }
}
