// Stand-in for the ORM's mapping attributes, written from the persistent classes in RavenScannerDieselCore and from DevExpress.Xpo.
using System;

namespace DevExpress.Xpo
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class KeyAttribute : Attribute
    {
        public KeyAttribute() { }
        public KeyAttribute(bool autoGenerate) { AutoGenerate = autoGenerate; }
        public bool AutoGenerate { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class SizeAttribute : Attribute
    {
        public SizeAttribute(int size) { Size = size; }
        /// <summary>
        /// Unlike XPO's SizeAttribute, this stub has no Unlimited constant. The SQLite store maps a
        /// size of zero or less, or int.MaxValue, to text.
        /// </summary>
        public int Size { get; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class AssociationAttribute : Attribute
    {
        public AssociationAttribute(string name) { Name = name; }
        public string Name { get; }
        public bool UseAssociationNameAsIntermediateTableName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field)]
    public class PersistentAttribute : Attribute
    {
        public PersistentAttribute() { }
        public PersistentAttribute(string mapTo) { MapTo = mapTo; }
        public string MapTo { get; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field)]
    public class MapToAttribute : Attribute
    {
        public MapToAttribute(string mappingName) { MappingName = mappingName; }
        public string MappingName { get; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field)]
    public class NonPersistentAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property)]
    public class PersistentAliasAttribute : Attribute
    {
        public PersistentAliasAttribute(string criteria) { Criteria = criteria; }
        public string Criteria { get; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class IndexedAttribute : Attribute
    {
        /// <summary>
        /// This stub has only the parameterless form. XPO's IndexedAttribute also takes the names
        /// of further columns for an index over several columns.
        /// </summary>
        public bool Unique { get; set; }
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class DBDefaultValueAttribute : Attribute
    {
        public DBDefaultValueAttribute(string value) { Value = value; }
        public string Value { get; }
    }

    /// <summary>A read-only list reaching the far end of link objects: OneToManyCollectionName.ReferenceInTheIntermediateTableName.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ManyToManyAliasAttribute : Attribute
    {
        public ManyToManyAliasAttribute(string oneToManyCollectionName, string referenceInTheIntermediateTableName)
        {
            OneToManyCollectionName = oneToManyCollectionName;
            ReferenceInTheIntermediateTableName = referenceInTheIntermediateTableName;
        }
        public string OneToManyCollectionName { get; }
        public string ReferenceInTheIntermediateTableName { get; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class CustomAttribute : Attribute
    {
        public CustomAttribute(string name, string value) { Name = name; Value = value; }
        public string Name { get; }
        public string Value { get; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class MemberDesignTimeVisibilityAttribute : Attribute
    {
        public MemberDesignTimeVisibilityAttribute(bool isVisible) { IsVisible = isVisible; }
        public bool IsVisible { get; }
    }
}
