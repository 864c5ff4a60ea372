/*
 * Builds UPDATE statements for one object, or for a class with no object, with one statement per
 * table in the class's inheritance chain. GenerateUpdate joins the key criteria with any caller
 * criteria, makes a generator and calls GenerateSql. GenerateSql stores the property list in a
 * shared field, then switches ClassInfo to each table-owning class and asks the base generator for
 * a statement. While a statement is built, BuildFieldList adds each column to Root.Operands and
 * its value through AddParameter in the same step, so columns and parameters line up by position.
 */
#pragma warning disable 1591

namespace DevExpress.Xpo.Generators {
	using System;
	using System.Collections.Generic;
	using DevExpress.Xpo;
	using DevExpress.Data.Filtering;
	using DevExpress.Xpo.Exceptions;
	using DevExpress.Xpo.DB;
	using DevExpress.Xpo.Helpers;
	using DevExpress.Xpo.Metadata;
	using DevExpress.Xpo.Metadata.Helpers;

	/// <summary>
	/// Property operand that carries a member path instead of a property name; the base is built
	/// with no name and Path returns the stored collection.
	/// </summary>
	internal class MemberPathOperand : OperandProperty {
		MemberInfoCollection mic;
		public MemberPathOperand(MemberInfoCollection path)
			: base() {
			mic = path;
		}
		public MemberInfoCollection Path { get { return mic; } }
	}

	public abstract class BaseObjectQueryGenerator : BaseQueryGenerator {
		protected object theObject;
		protected MemberInfoCollection properties;
		protected List<ModificationStatement> GenerateSql(CriteriaOperator criteria, MemberInfoCollection properties) {
			return GenerateSql(criteria, properties, true);
		}
		/// <summary>
		/// A null property list means every persistent property of ClassInfo. GetClasses lists the
		/// most derived class first, so reverse puts base tables first. ClassInfo is left at the
		/// last class processed, and the stored collection is the caller's own, so a subclass that
		/// edits it changes it for every later class.
		/// </summary>
		protected List<ModificationStatement> GenerateSql(CriteriaOperator criteria, MemberInfoCollection properties, bool reverse) {
			if (properties == null) {
				properties = new MemberInfoCollection(ClassInfo);
				foreach (XPMemberInfo mi in ClassInfo.PersistentProperties) {
					properties.Add(mi);
				}
			}
			this.properties = properties;
			List<XPClassInfo> classes = GetClasses();
			if (reverse)
				classes.Reverse();
			List<ModificationStatement> result = new List<ModificationStatement>(classes.Count);
			for (int i = 0; i < classes.Count; ++i) {
				ClassInfo = classes[i];
				result.Add((ModificationStatement)(GenerateSql(criteria)));
			}
			return result;
		}
		/// <summary>
		/// Walks from ClassInfo up through BaseClass, while cx holds the class recorded for the
		/// next table found. For C (own table), then B (not persistent), then A (own table), C is
		/// added, cx skips B to A, and A is added at ci = A, giving [C, A]. If C does not own its
		/// table but its base B does, C is recorded for B's table.
		/// </summary>
		protected List<XPClassInfo> GetClasses() {
			List<XPClassInfo> result = new List<XPClassInfo>(4);
			XPClassInfo ci;
			XPClassInfo cx = ci = ClassInfo;
			do {
				if (ci.IsPersistent && ci.TableMapType == MapInheritanceType.OwnTable) {
					result.Add(cx);
					cx = ci.BaseClass;
					while (cx != null && !cx.IsPersistent)
						cx = cx.BaseClass;
				}
				ci = ci.BaseClass;
			} while (ci != null);
			return result;
		}
		/// <summary>
		/// A null object yields a null value. A reference member recurses into the referenced
		/// class's key with the referenced object. For a key member, the object passed in is the
		/// value itself and is not read from. The member's converter, if any, turns the value into
		/// its storage form.
		/// </summary>
		OperandValue GetMemberParameter(XPMemberInfo member, object theObject) {
			if (theObject == null)
				return new OperandValue(null);
			bool isKey = member.IsKey;
			if (member.ReferenceType != null) {
				return GetMemberParameter(member.ReferenceType.KeyProperty, member.GetValue(theObject));
			}
			object result = isKey ? theObject : member.GetValue(theObject);
			ValueConverter converter = member.Converter;
			if (converter != null) {
				result = converter.ConvertToStorageType(result);
			}
			return GetConstParameter(result);
		}
		/// <summary>
		/// Keeps only members mapped to the current ClassInfo, so each table's statement holds only
		/// its own columns.
		/// </summary>
		protected virtual bool ShoudPersist(XPMemberInfo member) {
			return member.IsMappingClass(ClassInfo);
		}
		/// <summary>
		/// Does nothing here; UpdateQueryGenerator overrides it to collect the statement's
		/// parameters.
		/// </summary>
		protected virtual void AddParameter(OperandValue parameter) {
		}
		protected void BuildFieldList() {
			int cnt = properties.Count;
			for (int i = 0; i < cnt; ++i) {
				XPMemberInfo mi = properties[i];
				if (!ShoudPersist(mi)) {
					continue;
				}
				string prefix;
				// A null list marks a plain member with one column. Otherwise each listed
				// sub-member is a column named by prefix plus its MappingField.
				List<XPMemberInfo> parents = GetMembers(mi, out prefix);
				if (parents == null) {
					Root.Operands.Add(new QueryOperand(((JoinNode)Root).GetColumn(mi.MappingField), null));
					AddParameter(GetMemberParameter(mi, theObject));
				} else {
					// Values come from the object itself unless the member is a reference whose
					// first sub-member is not the member; then they come from the referenced
					// value.
					object parent = mi.ReferenceType == null || parents[0] == mi ? theObject : mi.GetValue(theObject);
					int cntx = parents.Count;
					for (int ii = 0; ii < cntx; ++ii) {
						XPMemberInfo member = parents[ii];
						Root.Operands.Add(new QueryOperand(((JoinNode)Root).GetColumn(prefix + member.MappingField), null));
						AddParameter(GetMemberParameter(member, parent));
					}
				}
			}
		}
		/// <summary>
		/// Matches rows whose key property equals the object, which is passed as the operand value.
		/// </summary>
		protected static CriteriaOperator BuildKeyCriteria(XPDictionary dictionary, object theObject) {
			return new BinaryOperator(new OperandProperty(dictionary.GetClassInfo(theObject).KeyProperty.Name), new OperandValue(theObject), BinaryOperatorType.Equal);
		}
		protected override void InitData() {
			base.InitData();
			((JoinNode)Root).Alias = null;
		}
		protected BaseObjectQueryGenerator(XPDictionary dictionary, BatchWideDataHolder batchWideData, object theObject) : this(dictionary.GetClassInfo(theObject), batchWideData) {
			this.theObject = theObject;
		}
		protected BaseObjectQueryGenerator(XPClassInfo classInfo, BatchWideDataHolder batchWideData) : base(classInfo, batchWideData) {
		}
		/// <summary>
		/// No lock member adds no condition. A known version compares for equality (version 5 gives
		/// lock = 5), and no version matches rows where the lock column is null.
		/// </summary>
		public static CriteriaOperator GetLockingCriteria(int? dbVersion, XPMemberInfo optimisticLock) {
			if (optimisticLock == null)
				return null;
			OperandProperty pOptimisticLock = new OperandProperty(optimisticLock.Name);
			return dbVersion.HasValue ? (CriteriaOperator)(pOptimisticLock == dbVersion.Value) : pOptimisticLock.IsNull();
		}
	}

	public class UpdateQueryGenerator : BaseObjectQueryGenerator {
		readonly CriteriaOperator idClassCriteria;
		protected new UpdateStatement Root { get { return ((UpdateStatement)base.Root); } }
		protected override void InitData() {
			base.InitData();
			// Each statement is expected to touch exactly one row.
			Root.RecordsAffected = 1;
		}
		protected override void AddParameter(OperandValue parameter) {
			Root.Parameters.Add(parameter);
		}
		/// <summary>
		/// The id-class criteria applies only when the class shares its table with its IdClass.
		/// </summary>
		CriteriaOperator GetFeaturedCriteria(CriteriaOperator criteria) {
			if (ClassInfo.IdClass.TableName != ClassInfo.TableName)
				return criteria;
			else
				return CriteriaOperator.And(criteria, idClassCriteria);
		}
		protected override void InternalGenerateSql(CriteriaOperator criteria) {
			// The key appears in the WHERE part, not the SET list. This removes it from the shared
			// collection, so later classes never see it.
			properties.Remove(ClassInfo.KeyProperty);
			BuildFieldList();
			BuildAssociationTree(GetFeaturedCriteria(criteria));
		}
		UpdateQueryGenerator(XPDictionary dictionary, BatchWideDataHolder4Modification batchWideData, object theObject, CriteriaOperator idClassCriteria)
			: base(dictionary, batchWideData, theObject) {
			this.idClassCriteria = idClassCriteria;
		}
		UpdateQueryGenerator(XPClassInfo classInfo, BatchWideDataHolder4Modification batchWideData)
			: base(classInfo, batchWideData) {
		}
		public static List<ModificationStatement> GenerateUpdate(XPDictionary dictionary, BatchWideDataHolder4Modification batchWideData, object theObject, MemberInfoCollection properties, CriteriaOperator criteria, CriteriaOperator idClassCriteria) {
			CriteriaOperator clientCriteria = CriteriaOperator.And(BaseObjectQueryGenerator.BuildKeyCriteria(dictionary, theObject), criteria);
			UpdateQueryGenerator generator = new UpdateQueryGenerator(dictionary, batchWideData, theObject, idClassCriteria);
			return generator.GenerateSql(clientCriteria, properties);
		}
		[Obsolete("Use overload with BatchWideDataHolder instead")]
		public static List<ModificationStatement> GenerateUpdate(XPDictionary dictionary, object theObject, MemberInfoCollection properties, CriteriaOperator criteria, CriteriaOperator idClassCriteria) {
			return GenerateUpdate(dictionary, new BatchWideDataHolder4Modification(dictionary), theObject, properties, criteria, idClassCriteria);
		}
		/// <summary>
		/// No object is set, so plain members get null parameter values.
		/// </summary>
		public static List<ModificationStatement> GenerateUpdate(XPClassInfo classInfo, MemberInfoCollection properties, CriteriaOperator criteria, BatchWideDataHolder4Modification batchWideData) {
			UpdateQueryGenerator generator = new UpdateQueryGenerator(classInfo, batchWideData);
			return generator.GenerateSql(criteria, properties);
		}
		public static List<ModificationStatement> GenerateUpdate(XPDictionary dictionary, BatchWideDataHolder4Modification batchWideData, object theObject, MemberInfoCollection properties, CriteriaOperator criteria) {
			return GenerateUpdate(dictionary, batchWideData, theObject, properties, criteria, null);
		}
		public static List<ModificationStatement> GenerateUpdate(XPDictionary dictionary, BatchWideDataHolder4Modification batchWideData, object theObject, MemberInfoCollection properties) {
			return GenerateUpdate(dictionary, batchWideData, theObject, properties, null);
		}
		/// <summary>
		/// Creates the UpdateStatement that the Root property casts to.
		/// </summary>
		protected override BaseStatement CreateRootStatement(DBTable table, string alias) {
			return new UpdateStatement(table, alias);
		}
	}
}
