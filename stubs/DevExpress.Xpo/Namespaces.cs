// Stand-in for ORM pieces that DevExpress.Xpo's files name: helper registrations, resource strings and namespaces its callers import.
using System;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo
{
    /// <summary>Message texts: the resource name followed by its arguments.</summary>
    internal static class Res
    {
        public static string GetString(string name, params object[] args) =>
            args == null || args.Length == 0 ? name : name + ": " + string.Join(", ", args);
    }
}

namespace DevExpress.Xpo.Helpers
{
    public interface IPersistentValueExtractor
    {
        object ExtractPersistentValue(object criterionValue);
        bool CaseSensitive { get; }
    }

    /// <summary>Expands persistent alias criteria; no class here declares an alias, and criteria strings are not parsed.</summary>
    public static class PersistentCriterionExpander
    {
        public static object Expand(XPClassInfo classInfo, IPersistentValueExtractor extractor, string criteria) =>
            throw new NotSupportedException("Persistent aliases are not supported: " + classInfo.FullName);
    }

    // The criteria functions these register are not used by this stand-in's criteria, so registering is a no-op.
    public static class IsExactTypeFunction { public static void Register() { } }
    public static class IsInstanceOfTypeFunction { public static void Register() { } }
    public static class XpoObjectInCriteriaProcessingHelper { public static void Register() { } }
}

// Namespaces that the callers import.
namespace DevExpress.Data { internal static class NamespaceMarker { } }
namespace DevExpress.Data.Helpers { internal static class NamespaceMarker { } }
namespace DevExpress.Data.Internal { internal static class NamespaceMarker { } }
namespace DevExpress.Data.Browsing { internal static class NamespaceMarker { } }
namespace DevExpress.Data.Filtering.Helpers { internal static class NamespaceMarker { } }
namespace DevExpress.Data.Filtering.Exceptions { internal static class NamespaceMarker { } }
namespace DevExpress.Compatibility.System.Reflection { internal static class NamespaceMarker { } }
namespace DevExpress.Xpo.Logger { internal static class NamespaceMarker { } }
namespace DevExpress.Xpo.DB.Helpers { internal static class NamespaceMarker { } }
