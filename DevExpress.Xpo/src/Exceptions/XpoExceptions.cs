/*
 * Defines exception types that report metadata, session, connection-provider and object-cache
 * errors. Each constructor builds its message by passing a resource key and its own arguments to
 * Res.GetString, and most also keep those arguments in private fields behind read-only properties,
 * so a handler can inspect the failing type, member or object without parsing message text. The
 * types share no state and need no call order. Two types carry Obsolete with the error flag set,
 * so any code that references them fails to compile.
 */
using System;
using System.Text;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo.Exceptions {
    [Serializable]
    public class TypeNotFoundException : Exception {
        private int typeId;
        /// <summary>
        /// The integer id is passed to Res.GetString as a format argument and also kept for TypeId,
        /// so callers can tell which stored type id had no matching class.
        /// </summary>
        public TypeNotFoundException(int typeId)
            : base(Res.GetString("Session_TypeNotFound", typeId)) {
            this.typeId = typeId;
        }
        public int TypeId { get { return typeId; } }
    }
    [Serializable]
    public class TypeFieldIsEmptyException : Exception {
        private String baseType;
        /// <summary>
        /// The literal "ObjectType" goes before baseType in the argument list, so the message
        /// resource receives two arguments, with baseType second.
        /// </summary>
        public TypeFieldIsEmptyException(String baseType)
			: base(Res.GetString("Session_TypeFieldIsEmpty", "ObjectType", baseType)) {
            this.baseType = baseType;
        }
        public String BaseType { get { return baseType; } }
    }
    [Serializable]
    public class UnableToFillRefTypeException : Exception {
        private String objectName;
        private String memberName;
        public String ObjectName { get { return objectName; } }
        public String MemberName { get { return memberName; } }
        /// <summary>
        /// innerException.Message is read while the base constructor arguments are built, so a null
        /// innerException throws NullReferenceException before this exception exists. The inner
        /// exception is also chained for callers who need its stack.
        /// </summary>
        public UnableToFillRefTypeException(String objectName, String memberName, Exception innerException)
            : base(Res.GetString("ConnectionProvider_UnableToFillRefType", objectName, memberName, innerException.Message), innerException) {
            this.objectName = objectName;
            this.memberName = memberName;
        }
    }
    [Serializable]
    public class KeyPropertyAbsentException : Exception {
        private String className;
        /// <summary>
        /// Raised with only the class name, which ClassName exposes for handlers that report which
        /// class has no key property.
        /// </summary>
        public KeyPropertyAbsentException(String className)
            : base(Res.GetString("MetaData_KeyPropertyAbsent", className)) {
            this.className = className;
        }
        public string ClassName { get { return className; } }
    }
    [Serializable]
    public class DuplicateKeyPropertyException : Exception {
        private String className;
        /// <summary>
        /// Same shape as KeyPropertyAbsentException but with its own resource key, so the two cases
        /// can be caught separately.
        /// </summary>
        public DuplicateKeyPropertyException(String className)
            : base(Res.GetString("MetaData_DuplicateKeyProperty", className)) {
            this.className = className;
        }
        public string ClassName { get { return className; } }
    }
    [Serializable]
    public class CannotResolveClassInfoException : Exception {
        private string typeName;
        private string assemblyName;
        /// <summary>
        /// The parameters come assembly first and type second, matching the order handed to the
        /// resource, and both are stored.
        /// </summary>
        public CannotResolveClassInfoException(string assemblyName, string typeName)
            : base(Res.GetString("MetaData_CannotResolveClassInfo", assemblyName, typeName)) {
            this.typeName = typeName;
            this.assemblyName = assemblyName;
        }
        public string TypeName { get { return typeName; } }
        string AssemblyName { get { return assemblyName; } }
    }
    [Serializable]
    public class XMLDictionaryException : Exception {
        /// <summary>
        /// The given text is not the whole message: it is passed as an argument to the XML-load
        /// resource string.
        /// </summary>
        public XMLDictionaryException(string message)
            : base(Res.GetString("MetaData_XMLLoadError", message)) {
        }
    }
    /// <summary>
    /// With the error flag set on Obsolete, any use of this type is a compile error. Because it
    /// derives from AssociationInvalidException, a handler for that type would also catch it.
    /// </summary>
    [Serializable, Obsolete("Use AssociationInvalidException instead", true)]
    public class PropertyTypeMismatchException : AssociationInvalidException {
        public PropertyTypeMismatchException(string message) : base(message) { }
    }
    [Serializable]
    public class AssociationInvalidException : Exception {
        /// <summary>
        /// The message is used as given, with no resource lookup.
        /// </summary>
        public AssociationInvalidException(string message) : base(message) { }
    }
    [Serializable]
    public class PropertyMissingException : Exception {
        private String objectType;
        private String propertyName;
        /// <summary>
        /// The arguments reach the resource in reverse order, propertyName first, while the
        /// properties keep each value under its own name.
        /// </summary>
        public PropertyMissingException(String objectType, String propertyName)
            : base(Res.GetString("MetaData_PropertyMissing", propertyName, objectType)) {
            this.objectType = objectType;
            this.propertyName = propertyName;
        }
        public String ObjectType { get { return objectType; } }
        public String PropertyName { get { return propertyName; } }
    }
    [Serializable]
    public class AssociationElementTypeMissingException : Exception {
        private String propertyName;
        public AssociationElementTypeMissingException(String propertyName)
            : base(Res.GetString("MetaData_AssociationElementTypeMissing", propertyName)) {
            this.propertyName = propertyName;
        }
        public String PropertyName { get { return propertyName; } }
    }
    [Serializable]
    public class RequiredAttributeMissingException : Exception {
        private String propertyName;
        private String attributeName;
        /// <summary>
        /// Both the property name and the missing attribute name are kept, so a handler can report
        /// exactly which attribute a property lacks.
        /// </summary>
        public RequiredAttributeMissingException(String propertyName, String attributeName)
            : base(Res.GetString("MetaData_RequiredAttributeMissing", propertyName, attributeName)) {
            this.propertyName = propertyName;
            this.attributeName = attributeName;
        }
        public String PropertyName { get { return propertyName; } }
        public String AttributeName { get { return attributeName; } }
    }
    [Serializable]
    public class NonPersistentReferenceFoundException : Exception {
        private String objectType;
        public NonPersistentReferenceFoundException(String objectType)
            : base(Res.GetString("MetaData_NonPersistentReferenceFound", objectType)) {
            this.objectType = objectType;
        }
        public String ObjectType { get { return objectType; } }
    }
    [Serializable]
    public class CannotFindAppropriateConnectionProviderException : Exception {
        /// <summary>
        /// The connection string goes into the message text but is not stored in any field.
        /// </summary>
        public CannotFindAppropriateConnectionProviderException(string connectionString)
            : base(Res.GetString("Session_WrongConnectionString", connectionString)) {
        }
    }
    [Serializable]
    public class DifferentObjectsWithSameKeyException : Exception {
        /// <summary>
        /// Takes no arguments; the message comes only from its resource key.
        /// </summary>
        public DifferentObjectsWithSameKeyException()
            : base(Res.GetString("Session_DifferentObjectsWithSameKey")) {
        }
    }
    [Serializable]
    public class CannotChangePropertyWhenSessionIsConnectedException : Exception {
        public CannotChangePropertyWhenSessionIsConnectedException(string propertyName)
            : base(Res.GetString("Session_CannotChangePropertyWhenSessionIsConnected", propertyName)) {
        }
    }
    [Serializable]
    public class CannotLoadObjectsException : Exception {
        /// <summary>
        /// The objects text is formatted into a message whose resource key refers to reloading
        /// purged objects.
        /// </summary>
        public CannotLoadObjectsException(string objects)
            : base(Res.GetString("Session_CannotReloadPurgedObject", objects)) {
        }
    }
    /// <summary>
    /// Unlike its neighbours it has no Serializable attribute; with the error flag set, any
    /// reference to it fails to compile.
    /// </summary>
    [Obsolete("Use CannotLoadObjectsException instead", true)]
    public class CannotReloadPurgedObjectException : Exception {
        public CannotReloadPurgedObjectException() : base() { }
    }
    [Serializable]
    public class TransactionSequenceException : Exception {
        /// <summary>
        /// The explanation is used as the message directly, with no resource lookup.
        /// </summary>
        public TransactionSequenceException(string explanation) : base(explanation) { }
    }
    [Serializable]
    public class SessionCtorAbsentException : Exception {
        string objectType;
        /// <summary>
        /// classInfo.FullName is read once for the message and again for the stored field, so a
        /// null classInfo throws before construction completes.
        /// </summary>
        public SessionCtorAbsentException(XPClassInfo classInfo) : base(Res.GetString("MetaData_SessionCtorAbsent", classInfo.FullName)) {
            this.objectType = classInfo.FullName;
        }
        public string ObjectType { get { return objectType; } }
    }
    [Serializable]
    public class SessionMixingException : Exception {
        Session session;
        object obj;
        /// <summary>
        /// The message names the runtime type of obj, so a null obj throws NullReferenceException.
        /// Both the session and the object are kept for inspection.
        /// </summary>
        public SessionMixingException(Session session, object obj) : base(Res.GetString("Session_SessionMixing", obj.GetType().FullName)) {
            this.session = session;this.obj = obj;
        }
        public Session Session { get { return session; } }
        public object Object { get { return obj; } }
    }
    [Serializable]
    public class ObjectCacheException : Exception {
        object obj;
		/// <summary>
		/// The arguments reach the resource in the order theObject, id, oldObject. Only theObject
		/// is kept, and it is exposed as Object.
		/// </summary>
		public ObjectCacheException(Object id, Object theObject, Object oldObject) : base(Res.GetString("Session_CannotAddObjectToObjectCache", theObject, id, oldObject)) {
			obj = theObject;
		}
        public object Object { get { return obj; } }
    }
    [Serializable]
    public class KeysAutogenerationNonSupportedTypeException : Exception {
        string typeName;
        /// <summary>
        /// The unsupported type name is stored so a handler can read it without parsing the
        /// message.
        /// </summary>
        public KeysAutogenerationNonSupportedTypeException(string typeName) : base(Res.GetString("ConnectionProvider_KeysAutogenerationNonSupportedTypeException", typeName)) {
            this.typeName = typeName;
        }
        public string TypeName { get { return typeName; } }
    }
    [Serializable]
    public class CannotLoadInvalidTypeException : Exception {
        string typeName;
        /// <summary>
        /// Keeps the type name that could not be loaded and exposes it as TypeName.
        /// </summary>
        public CannotLoadInvalidTypeException(string typeName) : base(Res.GetString("Session_CannotLoadInvalidType",typeName)) {
            this.typeName = typeName;
        }
        public string TypeName { get { return typeName; } }
    }
    [Serializable]
    public class SameTableNameException : Exception {
        /// <summary>
        /// Both classes' full names go into the message but neither is stored, and a null argument
        /// throws while the message is built.
        /// </summary>
        public SameTableNameException(XPClassInfo firstClass, XPClassInfo secondClass)
            : base(Res.GetString("Metadata_SameTableName", firstClass.FullName, secondClass.FullName)) {
        }
    }
}
