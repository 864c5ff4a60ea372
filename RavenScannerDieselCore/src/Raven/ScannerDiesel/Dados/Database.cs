/*
 * Builds two XPO data layers from the persistent classes in this assembly: classes marked with
 * UserDataAttribute go to the user layer, and all others go to the global layer. The constructor
 * sorts the types into two separate reflection dictionaries, then passes each dictionary to an
 * abstract factory, which a subclass implements to create the matching data store.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Raven.ScannerDiesel.Dados
{
    public abstract class Database
    {
        private static readonly Logger logger = LogManager.GetLogger(typeof(Database).FullName);
        protected abstract IDataStore CreateGlobalStore(ReflectionDictionary DataDictionary);

        protected abstract IDataStore CreateUserStore(ReflectionDictionary DataDictionary);

        public IDataLayer GlobalDataLayer { get; private set; }

        public IDataLayer UserDataLayer { get; private set; }

        /// <summary>
        /// The abstract store factories are called from this base constructor, so a subclass's own
        /// constructor body has not yet run when they execute.
        /// </summary>
        public Database()
        {
            logger.Debug("Preparando tabelas do Sistema");
            ReflectionDictionary GlobalDic = new ReflectionDictionary();
            // Registers the chosen classes in the dictionary before the store is created from it.
            GlobalDic.GetDataStoreSchema(GetDBTypes(GlobalDic, false));

            logger.Debug("Preparando tabelas do Usuário");
            ReflectionDictionary UserDic = new ReflectionDictionary();
            UserDic.GetDataStoreSchema(GetDBTypes(UserDic, true));

            logger.Debug("Criando DataStores");
            IDataStore GlobalStore = CreateGlobalStore(GlobalDic);
            IDataStore UserStore = CreateUserStore(UserDic);

            GlobalDataLayer = new SimpleDataLayer(GlobalStore);
            UserDataLayer = new SimpleDataLayer(UserStore);
        }

        private static Type[] GetDBTypes(ReflectionDictionary rd, bool UserData)
        {
            Type[] myTypes = typeof(Database).Assembly.GetTypes();
            var DataTables = new List<Type>();
            foreach (var xpType in myTypes)
            {
                var Info = rd.QueryClassInfo(xpType);
                if (Info == null)
                    continue;

                // True when the class has no UserDataAttribute. With UserData true such a class is
                // skipped; with UserData false a marked class is skipped.
                var GlobalData = Info.Attributes.Where(a => a.GetType() == typeof(UserDataAttribute)).SingleOrDefault() == null;
                if (UserData == GlobalData)
                    continue;

                logger.Debug(Info.TableName);
                DataTables.Add(xpType);
            }

            return DataTables.ToArray();
        }
    }
}
