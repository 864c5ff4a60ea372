// Stand-in for the ORM's metadata (class and member infos read by reflection), written from the callers in DevExpress.Xpo, DevExpress.Xpo.Extensions and RavenScannerDieselCore.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Exceptions;
using DevExpress.Xpo.Metadata.Helpers;

namespace DevExpress.Xpo.Metadata.Helpers
{
    public interface IXPDictionaryProvider
    {
        XPDictionary Dictionary { get; }
    }
}

namespace DevExpress.Xpo.Metadata
{
    public enum MapInheritanceType { OwnTable }

    public delegate void ClassInfoEventHandler(object sender, ClassInfoEventArgs e);

    public class EnumsConverter : ValueConverter
    {
        readonly Type enumType;
        public EnumsConverter(Type enumType) { this.enumType = enumType; }
        public override Type StorageType => Enum.GetUnderlyingType(enumType);
        public override object ConvertToStorageType(object value) => value == null ? null : Convert.ChangeType(value, StorageType);
        public override object ConvertFromStorageType(object value) => value == null ? null : Enum.ToObject(enumType, value);
    }

    /// <summary>Class infos for the persistent classes (PersistentBase descendants outside the ORM itself), built on first query.</summary>
    public class ReflectionDictionary : XPDictionary
    {
        readonly Dictionary<Type, XPClassInfo> classes = new Dictionary<Type, XPClassInfo>();
        public override ICollection Classes { get { lock (classes) return classes.Values.ToList(); } }
        public override bool CanGetClassInfoByType(Type classType) =>
            classType != null && typeof(PersistentBase).IsAssignableFrom(classType) && classType.Assembly != typeof(PersistentBase).Assembly;
        public override XPClassInfo QueryClassInfo(Type classType)
        {
            if (!CanGetClassInfoByType(classType)) return null;
            lock (classes)
            {
                if (classes.TryGetValue(classType, out XPClassInfo info)) return info;
                info = new XPClassInfo(this, classType);
                AddClassInfo(info);
                return info;
            }
        }
        public override XPClassInfo QueryClassInfo(string assemblyName, string className) =>
            QueryClassInfo(Assembly.Load(assemblyName).GetType(className));
        protected override void AddClassInfoCore(XPClassInfo info) { lock (classes) classes[info.ClassType] = info; }
    }

    public class XPClassInfo : XPTypeInfo
    {
        List<XPMemberInfo> members;
        DBTable table;

        internal XPClassInfo(XPDictionary dictionary, Type classType)
        {
            Dictionary = dictionary;
            ClassType = classType;
            foreach (Attribute attribute in classType.GetCustomAttributes(true)) AddAttribute(attribute);
        }
        public XPDictionary Dictionary { get; }
        public Type ClassType { get; }
        public string FullName => ClassType.FullName;
        public XPClassInfo BaseClass => Dictionary.QueryClassInfo(ClassType.BaseType);
        /// <summary>
        /// Always OwnTable in this stub, unlike XPO, where a MapInheritance attribute on the class
        /// can choose ParentTable so that a descendant shares its base class's table.
        /// </summary>
        public MapInheritanceType TableMapType => MapInheritanceType.OwnTable;
        public string TableName => ((PersistentAttribute)FindAttributeInfo(typeof(PersistentAttribute)))?.MapTo ?? ClassType.Name;
        protected override bool CanPersist => !HasAttribute(typeof(NonPersistentAttribute));
        public static string GetShortAssemblyName(Assembly assembly) => assembly.GetName().Name;

        /// <summary>Public instance properties declared from this class up to the ORM's own base classes.</summary>
        public ICollection<XPMemberInfo> Members
        {
            get
            {
                if (members != null) return members;
                var list = new List<XPMemberInfo>();
                for (Type t = ClassType; Dictionary.CanGetClassInfoByType(t); t = t.BaseType)
                    foreach (PropertyInfo p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                        if (p.GetIndexParameters().Length == 0) list.Add(new XPMemberInfo(this, p));
                return members = list;
            }
        }
        public ICollection<XPMemberInfo> PersistentProperties => Members.Where(m => m.IsPersistent).ToList();
        public XPMemberInfo KeyProperty => Members.FirstOrDefault(m => m.IsKey);
        public XPMemberInfo FindMember(string name) => Members.FirstOrDefault(m => m.Name == name);
        public object GetId(object theObject) => (KeyProperty ?? throw new KeyPropertyAbsentException(FullName)).GetValue(theObject);

        public DBTable Table
        {
            get
            {
                if (table != null) return table;
                var t = new DBTable(TableName);
                foreach (XPMemberInfo m in PersistentProperties)
                {
                    var column = new DBColumn(m.MappingField, m.IsKey, m.IsKey && m.IsAutoGenerate && (m.StorageType == typeof(int) || m.StorageType == typeof(long)),
                        m.MappingFieldSize, DBTable.GetColumnType(m.ReferenceType?.KeyProperty.StorageType ?? m.StorageType));
                    t.Columns.Add(column);
                    if (m.IsKey) t.PrimaryKey = new DBPrimaryKey(column.Name);
                }
                return table = t;
            }
        }

        /// <summary>This class and every class it reaches through references and associations.</summary>
        public XPClassInfo[] GetRefTypes()
        {
            var found = new List<XPClassInfo> { this };
            for (int i = 0; i < found.Count; i++)
                foreach (XPMemberInfo m in found[i].Members)
                {
                    XPClassInfo other = m.ReferenceType ?? m.CollectionElementType;
                    if (other != null && !found.Contains(other)) found.Add(other);
                }
            return found.ToArray();
        }

        internal object CreateObject(Session session) => Activator.CreateInstance(ClassType, session);
        public override string ToString() => FullName;
    }

    public class XPMemberInfo : XPTypeInfo
    {
        readonly PropertyInfo property;

        internal XPMemberInfo(XPClassInfo owner, PropertyInfo property)
        {
            Owner = owner;
            this.property = property;
            foreach (Attribute attribute in property.GetCustomAttributes(true)) AddAttribute(attribute);
        }
        public XPClassInfo Owner { get; }
        public string Name => property.Name;
        public Type MemberType => property.PropertyType;
        public bool IsKey => HasAttribute(typeof(KeyAttribute));
        public bool IsAutoGenerate => ((KeyAttribute)FindAttributeInfo(typeof(KeyAttribute)))?.AutoGenerate == true;
        public bool IsAssociation => HasAttribute(typeof(AssociationAttribute));
        public bool IsAliased => HasAttribute(typeof(PersistentAliasAttribute));
        public bool IsCollection => MemberType != typeof(string) && MemberType != typeof(byte[]) && typeof(IEnumerable).IsAssignableFrom(MemberType);
        public XPClassInfo ReferenceType => IsCollection ? null : Owner.Dictionary.QueryClassInfo(MemberType);
        public XPClassInfo CollectionElementType => IsCollection && MemberType.IsGenericType ? Owner.Dictionary.QueryClassInfo(MemberType.GetGenericArguments()[0]) : null;
        public string MappingField => IsPersistent ? ((PersistentAttribute)FindAttributeInfo(typeof(PersistentAttribute)))?.MapTo ?? Name : null;
        /// <summary>Size attribute, or 100 characters; -1 and int.MaxValue mean unlimited.</summary>
        public int MappingFieldSize => ((SizeAttribute)FindAttributeInfo(typeof(SizeAttribute)))?.Size ?? 100;
        public Type StorageType => ReferenceType != null ? MemberType : Owner.Dictionary.GetConverter(MemberType)?.StorageType ?? Nullable.GetUnderlyingType(MemberType) ?? MemberType;
        protected override bool CanPersist => property.CanRead && property.CanWrite && !IsCollection && !HasAttribute(typeof(NonPersistentAttribute));
        public object GetValue(object theObject) => property.GetValue(theObject);
        public void SetValue(object theObject, object value) => property.SetValue(theObject, value);

        /// <summary>The member of the other class carrying the same association name.</summary>
        public XPMemberInfo GetAssociatedMember()
        {
            string name = ((AssociationAttribute)GetAttributeInfo(typeof(AssociationAttribute))).Name;
            XPClassInfo other = ReferenceType ?? CollectionElementType ?? throw new AssociationElementTypeMissingException(Name);
            return other.Members.FirstOrDefault(m => m != this && ((AssociationAttribute)m.FindAttributeInfo(typeof(AssociationAttribute)))?.Name == name)
                ?? throw new AssociationInvalidException("Association '" + name + "' has no other end in " + other.FullName);
        }

        /// <summary>Many-to-many link table named after the association; the column named after each collection holds keys of its items.</summary>
        internal DBTable IntermediateTable
        {
            get
            {
                XPMemberInfo other = GetAssociatedMember();
                var t = new DBTable(((AssociationAttribute)GetAttributeInfo(typeof(AssociationAttribute))).Name);
                t.Columns.Add(new DBColumn("OID", true, true, 0, DBColumnType.Int32));
                t.Columns.Add(new DBColumn(Name, false, false, 0, DBTable.GetColumnType(CollectionElementType.KeyProperty.StorageType)));
                t.Columns.Add(new DBColumn(other.Name, false, false, 0, DBTable.GetColumnType(other.CollectionElementType.KeyProperty.StorageType)));
                t.PrimaryKey = new DBPrimaryKey("OID");
                return t;
            }
        }
        public override string ToString() => Owner.FullName + "." + Name;
    }
}
