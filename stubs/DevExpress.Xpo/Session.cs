// Stand-in for the ORM's data layer, sessions and unit of work, written from the callers in DevExpress.Xpo, DevExpress.Xpo.Extensions and RavenScannerDieselCore.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Exceptions;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo
{
    public static class XpoDefault
    {
        /// <summary>Used by sessions created without a data layer.</summary>
        public static IDataLayer DataLayer { get; set; }

        /// <summary>Reads XpoProvider=Name from the connection string and hands the rest to the provider registered under that name.</summary>
        public static IDataStore GetConnectionProvider(string connectionString, AutoCreateOption autoCreateOption)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            DataStoreCreationFromStringDelegate create = builder.TryGetValue(DataStoreBase.XpoProviderTypeParameterName, out object name)
                ? DataStoreBase.FindProvider(name.ToString()) : null;
            if (create == null) throw new CannotFindAppropriateConnectionProviderException(connectionString);
            builder.Remove(DataStoreBase.XpoProviderTypeParameterName);
            return create(builder.ConnectionString, autoCreateOption, out _);
        }
    }

    public interface IDataLayer
    {
        XPDictionary Dictionary { get; }
        IDataStore DataStore { get; }
        /// <summary>Lets the store create the class's table the first time a session uses it.</summary>
        void EnsureTable(XPClassInfo classInfo);
    }

    public class SimpleDataLayer : IDataLayer
    {
        readonly HashSet<XPClassInfo> ensured = new HashSet<XPClassInfo>();
        public SimpleDataLayer(IDataStore provider) : this(new ReflectionDictionary(), provider) { }
        public SimpleDataLayer(XPDictionary dictionary, IDataStore provider) { Dictionary = dictionary; DataStore = provider; }
        public XPDictionary Dictionary { get; }
        public IDataStore DataStore { get; }
        public void EnsureTable(XPClassInfo classInfo)
        {
            lock (ensured)
                if (!ensured.Contains(classInfo)) { DataStore.UpdateSchema(classInfo.Table); ensured.Add(classInfo); }
        }
    }

    /// <summary>Loads objects (one per row: identity map), tracks new, changed and deleted ones and writes them on commit.</summary>
    public class Session : IDisposable
    {
        readonly Dictionary<(XPClassInfo, object), PersistentBase> identityMap = new Dictionary<(XPClassInfo, object), PersistentBase>();
        /// <summary>
        /// In this stub, tracked changes reach the store only through UnitOfWork.CommitChanges,
        /// since Commit is protected; in XPO a plain Session also writes an object when its Save
        /// method is called.
        /// </summary>
        readonly List<PersistentBase> newObjects = new List<PersistentBase>(), changedObjects = new List<PersistentBase>(), deletedObjects = new List<PersistentBase>();
        int loading;

        public Session() : this(XpoDefault.DataLayer) { }
        public Session(IDataLayer layer) { DataLayer = layer; }
        public IDataLayer DataLayer { get; }
        public XPDictionary Dictionary => DataLayer.Dictionary;
        /// <summary>Loaded objects keep their values and stay readable.</summary>
        public void Dispose() { }

        public T FindObject<T>(CriteriaOperator criteria) => (T)Load(Dictionary.GetClassInfo(typeof(T)), criteria).FirstOrDefault();
        internal object GetObjectByKey(XPClassInfo classInfo, object id)
        {
            lock (this)
                return identityMap.TryGetValue((classInfo, id), out PersistentBase found) ? found
                    : Load(classInfo, new BinaryOperator(new OperandProperty(classInfo.KeyProperty.Name), new OperandValue(id), BinaryOperatorType.Equal)).FirstOrDefault();
        }
        internal List<T> GetObjects<T>() => Load(Dictionary.GetClassInfo(typeof(T)), null).Cast<T>().ToList();

        internal List<object> Load(XPClassInfo classInfo, CriteriaOperator criteria)
        {
            XPMemberInfo key = classInfo.KeyProperty ?? throw new KeyPropertyAbsentException(classInfo.FullName);
            var members = classInfo.PersistentProperties.ToList();
            int keyIndex = members.IndexOf(key);
            var result = new List<object>();
            lock (this)
            {
                DataLayer.EnsureTable(classInfo);
                foreach (object[] row in DataLayer.DataStore.Select(classInfo.Table, ToStorage(classInfo, criteria)))
                {
                    object id = FromStorage(key, row[keyIndex]);
                    if (!identityMap.TryGetValue((classInfo, id), out PersistentBase obj))
                    {
                        loading++;
                        try
                        {
                            obj = (PersistentBase)classInfo.CreateObject(this);
                            identityMap[(classInfo, id)] = obj;
                            obj.IsLoading = true;
                            for (int i = 0; i < members.Count; i++) members[i].SetValue(obj, FromStorage(members[i], row[i]));
                        }
                        finally { loading--; if (obj != null) obj.IsLoading = false; }
                    }
                    result.Add(obj);
                }
            }
            return result;
        }

        /// <summary>Items of an association collection: by the reference of the other end, or through the many-to-many link table.</summary>
        internal List<T> LoadAssociation<T>(PersistentBase owner, XPMemberInfo member)
        {
            XPMemberInfo other = member.GetAssociatedMember();
            XPClassInfo itemClass = member.CollectionElementType;
            if (!other.IsCollection)
                return Load(itemClass, new BinaryOperator(new OperandProperty(other.Name), new OperandValue(owner), BinaryOperatorType.Equal)).Cast<T>().ToList();
            DBTable link = member.IntermediateTable;
            int column = link.Columns.IndexOf(link.GetColumn(member.Name));
            object ownerKey = ToStorage(owner.ClassInfo.KeyProperty, owner.ClassInfo.GetId(owner));
            lock (this)
                return DataLayer.DataStore.Select(link, new BinaryOperator(new OperandProperty(other.Name), new OperandValue(ownerKey), BinaryOperatorType.Equal))
                    .Select(row => GetObjectByKey(itemClass, FromStorage(itemClass.KeyProperty, row[column]))).Where(o => o != null).Cast<T>().ToList();
        }

        internal void RegisterNew(PersistentBase obj) { lock (this) if (loading == 0) newObjects.Add(obj); }
        internal void MarkChanged(PersistentBase obj) { lock (this) if (!changedObjects.Contains(obj)) changedObjects.Add(obj); }
        internal void MarkDeleted(PersistentBase obj) { lock (this) if (!deletedObjects.Contains(obj)) deletedObjects.Add(obj); }

        /// <summary>Calls OnSaving on the objects to save, then inserts new ones, updates changed ones and deletes Delete()d ones in one transaction.</summary>
        protected void Commit()
        {
            lock (this)
            {
                var toInsert = newObjects.Where(o => !o.IsDeleted).ToList();
                var toUpdate = changedObjects.Where(o => !o.IsDeleted && !newObjects.Contains(o)).ToList();
                var toDelete = deletedObjects.Where(o => !newObjects.Contains(o)).ToList();
                foreach (PersistentBase obj in toInsert.Concat(toUpdate)) obj.OnSaving();
                foreach (PersistentBase obj in toInsert.Concat(toUpdate).Concat(toDelete)) DataLayer.EnsureTable(obj.ClassInfo);
                DataLayer.DataStore.InTransaction(() =>
                {
                    foreach (PersistentBase obj in toInsert) Insert(obj);
                    foreach (PersistentBase obj in toUpdate) DataLayer.DataStore.Update(obj.ClassInfo.Table, Values(obj));
                    foreach (PersistentBase obj in toDelete)
                    {
                        DataLayer.DataStore.Delete(obj.ClassInfo.Table, ToStorage(obj.ClassInfo.KeyProperty, obj.ClassInfo.GetId(obj)));
                        identityMap.Remove((obj.ClassInfo, obj.ClassInfo.GetId(obj)));
                    }
                });
                newObjects.Clear(); changedObjects.Clear(); deletedObjects.Clear();
            }
        }

        void Insert(PersistentBase obj)
        {
            XPClassInfo classInfo = obj.ClassInfo;
            XPMemberInfo key = classInfo.KeyProperty ?? throw new KeyPropertyAbsentException(classInfo.FullName);
            if (key.IsAutoGenerate && key.StorageType == typeof(Guid) && Guid.Empty.Equals(key.GetValue(obj))) SetLoaded(obj, key, Guid.NewGuid());
            object identity = DataLayer.DataStore.Insert(classInfo.Table, Values(obj));
            if (identity != null) SetLoaded(obj, key, Convert.ChangeType(identity, key.StorageType));
            identityMap[(classInfo, classInfo.GetId(obj))] = obj;
        }

        static void SetLoaded(PersistentBase obj, XPMemberInfo member, object value)
        {
            obj.IsLoading = true;
            try { member.SetValue(obj, value); } finally { obj.IsLoading = false; }
        }

        object[] Values(PersistentBase obj) => obj.ClassInfo.PersistentProperties.Select(m => ToStorage(m, m.GetValue(obj))).ToArray();

        /// <summary>Criteria on properties become criteria on columns with storage values.</summary>
        CriteriaOperator ToStorage(XPClassInfo classInfo, CriteriaOperator criteria)
        {
            switch (criteria)
            {
                case null: return null;
                case GroupOperator g: return new GroupOperator(g.OperatorType, g.Operands.Select(o => ToStorage(classInfo, o)).ToArray());
                case BinaryOperator b when b.LeftOperand is OperandProperty p && b.RightOperand is OperandValue v:
                    XPMemberInfo member = classInfo.FindMember(p.PropertyName);
                    if (member == null || !member.IsPersistent) throw new PropertyMissingException(classInfo.FullName, p.PropertyName);
                    return new BinaryOperator(new OperandProperty(member.MappingField), new OperandValue(ToStorage(member, v.Value)), b.OperatorType);
                // Only comparisons of a direct property with a value, and groups of them, are
                // translated in this stub; XPO also handles functions, nested paths such as
                // "Montadora.Nome" and other operators. Here a nested path fails the member lookup
                // and throws PropertyMissingException, and any other operator throws
                // NotSupportedException.
                default: throw new NotSupportedException("Criteria not supported: " + criteria.GetType().Name);
            }
        }

        object ToStorage(XPMemberInfo member, object value)
        {
            if (value is PersistentBase reference) return ToStorage(reference.ClassInfo.KeyProperty, reference.ClassInfo.GetId(reference));
            if (value == null || member.ReferenceType != null) return value;
            ValueConverter converter = Dictionary.GetConverter(member.MemberType);
            if (converter != null) return converter.ConvertToStorageType(value);
            if (value is Guid guid) return guid.ToString();
            if (value is TimeSpan span) return span.TotalSeconds;
            return value;
        }

        object FromStorage(XPMemberInfo member, object value)
        {
            if (value == null) return null;
            XPClassInfo reference = member.ReferenceType;
            if (reference != null) return GetObjectByKey(reference, FromStorage(reference.KeyProperty, value));
            ValueConverter converter = Dictionary.GetConverter(member.MemberType);
            if (converter != null) return converter.ConvertFromStorageType(Convert.ChangeType(value, converter.StorageType, CultureInfo.InvariantCulture));
            Type type = Nullable.GetUnderlyingType(member.MemberType) ?? member.MemberType;
            if (type == typeof(Guid)) return value is byte[] bytes ? new Guid(bytes) : Guid.Parse(value.ToString());
            if (type == typeof(DateTime)) return value is string text ? DateTime.Parse(text, CultureInfo.InvariantCulture) : Convert.ToDateTime(value);
            if (type == typeof(TimeSpan)) return TimeSpan.FromSeconds(Convert.ToDouble(value, CultureInfo.InvariantCulture));
            if (type == typeof(bool)) return Convert.ToInt64(value, CultureInfo.InvariantCulture) != 0;
            if (type == typeof(byte[])) return value;
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }

    public class UnitOfWork : Session
    {
        public UnitOfWork() { }
        public UnitOfWork(IDataLayer layer) : base(layer) { }
        /// <summary>Can be called more than once; each call writes what changed since the last one.</summary>
        public void CommitChanges() => Commit();
    }
}
