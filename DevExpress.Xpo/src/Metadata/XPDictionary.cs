/*
 * Maps types and objects to class metadata through lookups that subclasses supply, and raises a
 * change event when class metadata is added or its cache is dropped. It also keeps a per-instance
 * cache of value converters keyed by member type. Schema generation takes three steps: collect
 * class infos from assemblies or types, expand them to referenced types while rejecting own-table
 * classes that share a table name, then gather the distinct tables and sort them by ordinal name.
 * Validate walks members only for the side effects of association lookup and alias expansion; its
 * results are discarded.
 */
namespace DevExpress.Xpo.Metadata {
	using System;
	using System.Data;
	using System.Collections;
	using System.Collections.Generic;
	using System.Reflection;
	using DevExpress.Xpo.DB;
	using System.ComponentModel;
	using DevExpress.Xpo.Exceptions;
	using DevExpress.Xpo.Metadata;
	using DevExpress.Xpo.Metadata.Helpers;
	using DevExpress.Data.Filtering;
	using DevExpress.Xpo.Helpers;

	public abstract class  XPDictionary : IXPDictionaryProvider {
		/// <summary>
		/// Caches the converter for each member type. A null entry is stored too, so a type with no
		/// converter is not examined again. RegisterValueConverter overwrites any entry.
		/// </summary>
		private Dictionary<Type, ValueConverter> converters = new Dictionary<Type, ValueConverter>();
		/// <summary>
		/// Each instance takes the next value of the shared counter; in this class only ToString
		/// reads it.
		/// </summary>
		private int seqNum = ++seq;
		protected XPDictionary() {
		}
		static readonly string xpoName = XPClassInfo.GetShortAssemblyName(typeof(XPDictionary).Assembly);
		static volatile int seq = 0;
        DevExpress.Data.Filtering.CustomFunctionCollection customFunctionCollection = new CustomFunctionCollection();
		/// <summary>
		/// Runs once, before the class is first used, so the criteria functions are registered
		/// before any dictionary exists.
		/// </summary>
		static XPDictionary() {
			IsExactTypeFunction.Register();
			IsInstanceOfTypeFunction.Register();
			XpoObjectInCriteriaProcessingHelper.Register();
		}
		public event ClassInfoEventHandler ClassInfoChanged {
			add { changed += value; }
			remove { changed -= value; }
		}
		private ClassInfoEventHandler changed;
		private void TriggerClassInfoChanged(XPClassInfo changedClassInfo) {
			if(changed != null) {
				changed(this, new ClassInfoEventArgs(changedClassInfo));
			}
		}
		/// <summary>
		/// Subscribers are notified before the dependent caches are dropped.
		/// </summary>
		internal void OnClassInfoCacheDropped(XPClassInfo changedClassInfo) {
			TriggerClassInfoChanged(changedClassInfo);
			DropDescendantsCache(changedClassInfo);
		}
		/// <summary>
		/// Only classes whose immediate BaseClass is the changed one are dropped here.
		/// </summary>
		protected virtual void DropDescendantsCache(XPClassInfo changedClassInfo) {
			foreach(XPClassInfo type in Classes) {
				if(type.BaseClass == changedClassInfo)
					type.DoDrop();
			}
		}
		public abstract System.Collections.ICollection Classes { get; }
		public abstract XPClassInfo QueryClassInfo(Type classType);
		public abstract XPClassInfo QueryClassInfo(string assemblyName, string className);
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
		public abstract bool CanGetClassInfoByType(Type classType);
		public void AddClassInfo(XPClassInfo info) {
			// A class info built for another dictionary is rejected before it is stored or
			// announced.
			if(this != info.Dictionary)
				throw new InvalidOperationException(Res.GetString("Metadata_DictionaryMixing", info.FullName));
			AddClassInfoCore(info);
			TriggerClassInfoChanged(info);
		}
		public XPClassInfo GetClassInfo(string assemblyName, string className) {
			XPClassInfo rv = QueryClassInfo(assemblyName, className);
			if(rv == null) {
				throw new CannotResolveClassInfoException(assemblyName, className);
			}
			return rv;
		}
		public XPClassInfo GetClassInfo(Type classType) {
			if(classType == null) throw new ArgumentNullException("classType");
			XPClassInfo rv = QueryClassInfo(classType);
			if(rv == null) {
				throw new CannotResolveClassInfoException(classType.Assembly.FullName, classType.FullName);
			}
			return rv;
		}
		/// <summary>
		/// Returns null for null input and for unknown types, where GetClassInfo throws. Objects
		/// that carry their own ClassInfo skip the type lookup.
		/// </summary>
		public XPClassInfo QueryClassInfo(object theObject) {
			if(theObject == null)
				return null;
			IXPSimpleObject simpleObject = theObject as IXPSimpleObject;
			if(simpleObject != null) {
				return simpleObject.ClassInfo;
			}
			return QueryClassInfo(theObject.GetType());
		}
		public XPClassInfo GetClassInfo(object theObject) {
			// The IXPSimpleObject check comes first, but a null argument still fails it and
			// reaches the null check below.
			IXPSimpleObject simpleObject = theObject as IXPSimpleObject;
			if(simpleObject != null) {
				return simpleObject.ClassInfo;
			}
			if(theObject == null)
				throw new ArgumentNullException("theObject");
			return GetClassInfo(theObject.GetType());
		}
		protected abstract void AddClassInfoCore(XPClassInfo info);
		/// <summary>
		/// The cache key is the original type, so int and int? get separate entries. Example: for
		/// MyEnum? the nullable wrapper is stripped, and an EnumsConverter for MyEnum is cached
		/// under MyEnum?. For int? the underlying int is not an enum, so null is cached and
		/// returned.
		/// </summary>
		public ValueConverter GetConverter(Type memberType) {
			if(memberType == null) {
				return null;
			}
			ValueConverter converter;
			if(converters.TryGetValue(memberType, out converter)) {
				return converter;
			}
			Type underlyingType = memberType;
			Type nullableArg = Nullable.GetUnderlyingType(underlyingType);
			if(nullableArg != null) {
				underlyingType = nullableArg;
			}
			if(underlyingType.IsEnum) {
				converter = new EnumsConverter(underlyingType);
				converters[memberType] = converter;
				return converter;
			}
			converters[memberType] = null;
			return null;
		}
		public void RegisterValueConverter(ValueConverter converter, Type memberType) {
			converters[memberType] = converter;
		}
		public object GetId(object obj) {
			return GetClassInfo(obj).GetId(obj);
		}
		protected virtual bool CanAssemblyContainPersistentClasses(Assembly assembly) {
			return true;
		}
		/// <summary>
		/// Skips assemblies that the filter excludes or whose GetTypes call throws. Types with no
		/// class info are dropped, and non-persistent ones are kept only when addNonPersistent is
		/// true.
		/// </summary>
		public XPClassInfo[] CollectClassInfos(bool addNonPersistent, params Assembly[] assemblies) {
			if(assemblies == null)
				throw new ArgumentNullException("assemblies");
			List<XPClassInfo> result = new List<XPClassInfo>();
			foreach(Assembly assembly in assemblies) {
				if(!CanAssemblyContainPersistentClasses(assembly))
					continue;
				Type[] types;
				try {
					types = assembly.GetTypes();
				} catch {
					continue;
				}
				foreach(Type type in types) {
					XPClassInfo ci = QueryClassInfo(type);
					if(ci != null) {
						if(addNonPersistent || ci.IsPersistent) {
							result.Add(ci);
						}
					}
				}
			}
			return result.ToArray();
		}
		public XPClassInfo[] CollectClassInfos(params Assembly[] assemblies) {
			return CollectClassInfos(false, assemblies);
		}
		/// <summary>
		/// Unlike the assembly overload, any type that cannot be resolved throws
		/// CannotResolveClassInfoException.
		/// </summary>
		public XPClassInfo[] CollectClassInfos(params Type[] types) {
			if(types == null)
				throw new ArgumentNullException("types");
			List<XPClassInfo> result = new List<XPClassInfo>();
			foreach(Type type in types) {
				result.Add(GetClassInfo(type));
			}
			return result.ToArray();
		}
		/// <summary>
		/// Ordinal name comparison gives the same table order whatever the culture.
		/// </summary>
		class DBTableComparer : IComparer {
			public int Compare(object x, object y) {
				DBTable tbl1 = (DBTable)x;
				DBTable tbl2 = (DBTable)y;
				return string.CompareOrdinal(tbl1.Name, tbl2.Name);
			}
		}
		/// <summary>
		/// Only classes mapped to their own table are compared. Each new type is checked against
		/// every new and already-ensured type except itself. Example: two OwnTable classes that
		/// both use table "Order" throw SameTableNameException.
		/// </summary>
		private static void CheckDuplicateNames(ICollection<XPClassInfo> newTypes, ICollection<XPClassInfo> alreadyEnsuredTypes) {
			List<XPClassInfo> allTypes = new List<XPClassInfo>(alreadyEnsuredTypes);
			allTypes.AddRange(newTypes);
			foreach(XPClassInfo type in newTypes) {
				if(type.TableMapType != MapInheritanceType.OwnTable)
					continue;
				foreach(XPClassInfo alreadyAdded in allTypes) {
					if(alreadyAdded == type)
						continue; 
					if(alreadyAdded.TableMapType != MapInheritanceType.OwnTable)
						continue;
					if(alreadyAdded.TableName == type.TableName) {
						throw new SameTableNameException(alreadyAdded, type);
					}
				}
			}
		}
		internal ICollection<XPClassInfo> ExpandTypesToEnsure(params XPClassInfo[] inputTypesToEnsure) {
			return ExpandTypesToEnsure(inputTypesToEnsure, new Dictionary<XPClassInfo, XPClassInfo>());
		}
		/// <summary>
		/// The result holds only the types that GetRefTypes returns for inputs not yet ensured,
		/// minus those already ensured. An input appears in it only if it is among those types. The
		/// result is the Keys view of a local dictionary.
		/// </summary>
		internal ICollection<XPClassInfo> ExpandTypesToEnsure(XPClassInfo[] inputTypesToEnsure, IDictionary<XPClassInfo, XPClassInfo> alreadyEnsuredTypes) {
			if(inputTypesToEnsure == null)
				throw new ArgumentNullException("inputTypesToEnsure");
			Dictionary<XPClassInfo, XPClassInfo> refTypesToEnsure = new Dictionary<XPClassInfo, XPClassInfo>();
			foreach(XPClassInfo type in inputTypesToEnsure) {
				if(type.Dictionary != this)
					throw new InvalidOperationException(Res.GetString("Metadata_DictionaryMixing", type.FullName));
				if(alreadyEnsuredTypes.ContainsKey(type))
					continue;
				foreach(XPClassInfo refType in type.GetRefTypes()) {
					if(!alreadyEnsuredTypes.ContainsKey(refType))
						refTypesToEnsure[refType] = refType;
				}
			}
			ICollection<XPClassInfo> result = refTypesToEnsure.Keys;
			if(result.Count > 0) {
				CheckDuplicateNames(result, alreadyEnsuredTypes.Keys);
			}
			return result;
		}
		/// <summary>
		/// The dictionary serves as a set, so classes that share one table give a single entry.
		/// Mixing dictionaries throws, and empty input yields an empty array. Key order is not
		/// defined, which is why GetDataStoreSchema sorts the result.
		/// </summary>
		internal static DBTable[] CollectTables(ICollection<XPClassInfo> classInfos) {
			Dictionary<DBTable, string> tmp = new Dictionary<DBTable, string>(classInfos.Count);
			XPDictionary metadata = null;
			foreach(XPClassInfo typeInfo in classInfos) {
				if(metadata == null) {
					metadata = typeInfo.Dictionary;
				} else if(metadata != typeInfo.Dictionary) {
					throw new InvalidOperationException(Res.GetString("Metadata_DictionaryMixing", typeInfo.FullName));
				}
				tmp[typeInfo.Table] = string.Empty;
			}
			return new List<DBTable>(tmp.Keys).ToArray();
		}
		public DBTable[] GetDataStoreSchema(params XPClassInfo[] types) {
			// Expansion comes before table collection so that the tables of referenced classes are
			// included.
			DBTable[] tables = CollectTables(ExpandTypesToEnsure(types));
			Array.Sort(tables, new DBTableComparer());
			return tables;
		}
		public DBTable[] GetDataStoreSchema(params Assembly[] assemblies) {
			return GetDataStoreSchema(CollectClassInfos(assemblies));
		}
		public DBTable[] GetDataStoreSchema(params Type[] types) {
			return GetDataStoreSchema(CollectClassInfos(types));
		}
		public override string ToString() {
			return base.ToString() + "(" + seqNum.ToString() + ")";
		}
		#region IXPDictionaryProvider Members
		XPDictionary IXPDictionaryProvider.Dictionary {
			get { return this; }
		}
		#endregion
		/// <summary>
		/// Passes criterion values through unchanged and reports case sensitivity. Validate uses it
		/// when expanding aliases.
		/// </summary>
		class DummyPersistentValuesSource : DevExpress.Xpo.Helpers.IPersistentValueExtractor {
			public object ExtractPersistentValue(object criterionValue) {
				return criterionValue;
			}
			public bool CaseSensitive {
				get { return true; }
			}
			public static readonly DevExpress.Xpo.Helpers.IPersistentValueExtractor Instance = new DummyPersistentValuesSource();
		}
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
		public void Validate(XPClassInfo[] inputInfos) {
			// Iterates over a copy of the input array. A null array throws from the List
			// constructor.
			foreach(XPClassInfo columnInfo in new List<XPClassInfo>(inputInfos)) {
				foreach(XPMemberInfo pi in columnInfo.Members) {
					if(pi.IsAssociation) {
						pi.GetAssociatedMember();
					} else if(pi.IsAliased) {
						// The attribute is looked up and its criteria expanded for every aliased
						// member. An invalid alias expression therefore fails here rather than
						// later.
						PersistentAliasAttribute attr = (PersistentAliasAttribute)pi.GetAttributeInfo(typeof(PersistentAliasAttribute));
						PersistentCriterionExpander.Expand(columnInfo, DummyPersistentValuesSource.Instance, attr.Criteria);
					}
				}
			}
		}
		/// <summary>
		/// Each dictionary holds its own function collection, created with the instance.
		/// </summary>
		public DevExpress.Data.Filtering.CustomFunctionCollection CustomFunctionOperators {
			get { return customFunctionCollection; }
		}
	}
}
