using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
#if NET
using System.Dynamic;
#endif
using DevExpress.Xpo.Helpers;

namespace DevExpress.Xpo {
	using DevExpress.Data.Filtering;
	using DevExpress.Data.Filtering.Helpers;
	using DevExpress.Data.Helpers;
	using DevExpress.Xpo.Metadata;
	using DevExpress.Xpo.Metadata.Helpers;
	using DevExpress.Xpo.DB;
	using DevExpress.Xpo.DB.Exceptions;


	public static class XPQueryExtensions {
		public delegate void AsyncEnumerateCallback(IEnumerable result, Exception ex);
		public delegate void AsyncEnumerateCallback<T>(IEnumerable<T> result, Exception ex);

		public static void EnumerateAsync<T>(this IQueryable<T> query, AsyncEnumerateCallback<T> callback) {
			XPQuery<T> xpQuery = query as XPQuery<T>;
			if (query as XPQuery<T> == null) throw new ArgumentException("query");
			xpQuery.EnumerateAsync(typeof(T), delegate(ICollection[] result, Exception ex) {
				if (ex != null) {
					callback(null, ex);
					return;
				}
				ICollection coll = result[0];
				List<T> resultList = new List<T>(coll.Count);
				foreach (T item in coll)
					resultList.Add(item);
				callback(resultList, ex);
			});
		}
		public static void EnumerateAsync<T>(this IQueryable<T> query, AsyncEnumerateCallback callback) {
			EnumerateAsync<T>(query, delegate(IEnumerable<T> result, Exception ex) {
				callback(result, ex);
			});
		}


		public static XPQuery<T> Query<T>(this Session session) {
			if (session == null) throw new NullReferenceException();
			return new XPQuery<T>(session);
		}
		public static XPQuery<T> QueryInTransaction<T>(this Session session) {
			if (session == null) throw new NullReferenceException();
			return new XPQuery<T>(session, true);
		}
	}
}

namespace DevExpress.Xpo {
    using DevExpress.Xpo.Metadata;
	using DevExpress.Data.Filtering;
	using DevExpress.Compatibility.System.Reflection;
	using IList = System.Collections.IList;
    using it = DevExpress.Xpo.Metadata.XPTypeInfo;
	using DevExpress.Data;
	using System.Reflection;
	using DevExpress.Data.Filtering.Exceptions;
	using DevExpress.Xpo.Helpers;
	public class CustomCriteriaCollection : DevExpress.Data.Filtering.CustomDictionaryCollection<MethodInfo, ICustomCriteriaOperatorQueryable> {
		public CustomCriteriaCollection() : base() { }
		protected override MethodInfo GetKey(ICustomCriteriaOperatorQueryable item) {
			return item.GetMethodInfo();
		}
	}
	public static class CustomCriteriaManager {
		static CustomCriteriaCollection registeredCustomCriteria = new CustomCriteriaCollection();
		public static void RegisterCriterion(ICustomCriteriaOperatorQueryable customCriterion) {
			lock(registeredCustomCriteria)
				registeredCustomCriteria.Add(customCriterion);
		}
		public static void RegisterCriteria(IEnumerable<ICustomCriteriaOperatorQueryable> customCriteria) {
			lock(registeredCustomCriteria)
				registeredCustomCriteria.Add(customCriteria);
		}
		public static bool UnregisterCriterion(ICustomCriteriaOperatorQueryable customCriterion) {
			lock(registeredCustomCriteria)
				return registeredCustomCriteria.Remove(customCriterion);
		}
		public static bool UnregisterCriterion(MethodInfo methodInfo) {
			lock(registeredCustomCriteria) {
				ICustomCriteriaOperatorQueryable item = registeredCustomCriteria.GetItem(methodInfo);
				if(item == null)
					return false;
				return registeredCustomCriteria.Remove(item);
			}
		}
		public static int RegisteredCriterionCount {
			get { return registeredCustomCriteria.Count; }
		}
		public static ICustomCriteriaOperatorQueryable GetCriteria(MethodInfo methodInfo) {
			return registeredCustomCriteria.GetItem(methodInfo);
		}
		public static CustomCriteriaCollection GetRegisteredCriteria() {
			CustomCriteriaCollection collection = new CustomCriteriaCollection();
			lock(registeredCustomCriteria)
				collection.Add(registeredCustomCriteria);
			return collection;
		}
	}
}

namespace DevExpress.Xpo.Metadata {
    using System;
    using System.Collections.Generic;
	using DevExpress.Data.Filtering;
	using DevExpress.Xpo.Metadata.Helpers;
	using System.Collections;
	using DevExpress.Data;
	using System.Reflection;
	using DevExpress.Data.Filtering.Exceptions;

	public abstract class ValueConverter {
		public abstract Type StorageType { get; }
		public abstract object ConvertToStorageType(object value);
		public abstract object ConvertFromStorageType(object value);
	}
	public class UtcDateTimeConverter : ValueConverter {
		public override object ConvertFromStorageType(object value) {
			if(value != null)
				return ((DateTime)value).ToLocalTime();
			return null;
		}
		public override object ConvertToStorageType(object value) {
			if(value != null)
				return ((DateTime)value).ToUniversalTime();
			return null;
		}
		public override Type StorageType { get { return typeof(DateTime); } }
	}
    public abstract class XPTypeInfo {
		Dictionary<string, Attribute> attributes;
		Dictionary<Type, Attribute> typedAttributes;

		static string GetAttributeName(Attribute attribute) {
			return attribute.GetType() == typeof(CustomAttribute) ? ((CustomAttribute)attribute).Name : attribute.GetType().Name;
		}

		public bool HasAttribute(Type attributeType) {
			return typedAttributes != null && typedAttributes.ContainsKey(attributeType);
		}
		public bool HasAttribute(string name) {
			return attributes != null && attributes.ContainsKey(name);
		}

		public Attribute FindAttributeInfo(Type attributeType) {
			if(typedAttributes == null)
				return null;
			Attribute result;
			if(!typedAttributes.TryGetValue(attributeType, out result))
				return null;
			return result;
		}
		public Attribute FindAttributeInfo(string attributeName) {
			if(attributes == null)
				return null;
			Attribute result;
			if(!attributes.TryGetValue(attributeName, out result))
				return null;
			return result;
		}
		public Attribute GetAttributeInfo(string name) {
			Attribute res = FindAttributeInfo(name);
			if(res == null) {
				throw new Exceptions.RequiredAttributeMissingException(ToString(), name);
			}
			return res;
		}
		public Attribute GetAttributeInfo(Type attributeType) {
			Attribute res = FindAttributeInfo(attributeType);
			if(res == null) {
				throw new Exceptions.RequiredAttributeMissingException(ToString(), attributeType.Name);
			}
			return res;
		}
		public void RemoveAttribute(Type attributeType) {
			if(typedAttributes != null) {
				typedAttributes.Remove(attributeType);
				attributes.Remove(attributeType.Name);
			}
		}
		public void AddAttribute(Attribute attribute) {
			if(attribute is MapToAttribute) {
				attribute = new PersistentAttribute(((MapToAttribute)attribute).MappingName);
			}
			if((attribute is PersistentAttribute) || (attribute is NonPersistentAttribute) || (attribute is PersistentAliasAttribute)) {
				RemoveAttribute(typeof(PersistentAttribute));
				RemoveAttribute(typeof(NonPersistentAttribute));
				RemoveAttribute(typeof(PersistentAliasAttribute));
			}
			string attributeName = GetAttributeName(attribute);
			if(attributes == null) {
				attributes = new Dictionary<string, Attribute>();
				typedAttributes = new Dictionary<Type, Attribute>();
			}
			Attribute currentAttribute;
			if(attributes.TryGetValue(attributeName, out currentAttribute)) {
				attributes.Remove(attributeName);
				typedAttributes.Remove(attribute.GetType());
			} else {
				attributeName = string.Intern(attributeName);
			}
			attributes.Add(attributeName, attribute);
			if(attribute.GetType() != typeof(CustomAttribute))
				typedAttributes.Add(attribute.GetType(), attribute);

			DropCache();
		}
		public Attribute[] Attributes {
			get {
				if(attributes == null)
					return new Attribute[0];
				Attribute[] result = new Attribute[attributes.Values.Count];
				attributes.Values.CopyTo(result, 0);
				return result;
			}
		}
		protected abstract bool CanPersist { get; }
		bool? _IsPersistent;
		public bool IsPersistent {
			get {
				if(_IsPersistent == null) {
					_IsPersistent = CanPersist;
				}
				return (bool)_IsPersistent;
			}
		}

		public bool IsVisibleInDesignTime {
			get {
				MemberDesignTimeVisibilityAttribute attr = (MemberDesignTimeVisibilityAttribute)FindAttributeInfo(typeof(MemberDesignTimeVisibilityAttribute));
				if(attr == null)
					return true;
				return attr.IsVisible;
			}
		}

		internal void DoDrop() {
			DropCache();
		}
		protected virtual void DropCache() {
			_IsPersistent = null;
		}

    }
}

namespace DevExpress.Xpo.Metadata {
	public class ClassInfoEventArgs : EventArgs {
		public ClassInfoEventArgs(XPClassInfo classInfo) : base() { ci = classInfo; }
		XPClassInfo ci;
		public XPClassInfo ClassInfo { get { return ci; } }
	}
}
