/*
 * Rewrites criteria operand values between persistent objects and XPObjectStub instances, and
 * reads property values from stubs during criteria evaluation. A generator built with a
 * NestedParentGuidMap replaces persistent objects in operands with stubs that carry only
 * identities. A generator built with a NestedGuidParentMap turns stubs back into parent-session
 * objects. Either way, enum operand values are first reduced to their underlying integer type. The
 * descriptor reads stub values by member index from the class info stub cache and follows dotted
 * paths into nested stubs.
 */
using System;
using System.Collections.Generic;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using System.Text;
using DevExpress.Data.Filtering;
using System.Runtime.Serialization.Formatters.Binary;
using DevExpress.Xpo.Metadata.Helpers;
using System.Collections;
using DevExpress.Xpo.Generators.ObjectMappers;
using DevExpress.Data.Filtering.Exceptions;
using System.Data;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Xpo.Helpers;
using System.Diagnostics;
namespace DevExpress.Xpo.Helpers {
    using DevExpress.Data.Filtering.Helpers;

	/// <summary>
	/// Each constructor sets only one of the two maps, and Visit picks the direction of conversion
	/// by checking which map is non-null.
	/// </summary>
	public class XPObjectStubCriteriaGenerator : ClientCriteriaVisitorBase {
		protected readonly Session session;
		protected readonly NestedParentGuidMap npgMap;
		protected readonly NestedGuidParentMap ngpMap;
		protected readonly XPObjectClassInfoStubCache ciCache;

		protected XPObjectStubCriteriaGenerator(Session session, NestedParentGuidMap map, XPObjectClassInfoStubCache ciCache) {
			this.session = session;
			this.npgMap = map;
			this.ciCache = ciCache;
		}

		protected XPObjectStubCriteriaGenerator(Session session, NestedGuidParentMap map, XPObjectClassInfoStubCache ciCache) {
			this.session = session;
			this.ngpMap = map;
			this.ciCache = ciCache;
		}

		/// <summary>
		/// Each operand of the processed criteria comes through here; the enum branch returns
		/// early, so enum values never reach the map handling below.
		/// </summary>
		protected override object Visit(OperandValue theOperand) {
			if(theOperand.Value is Enum) {
				object enumValue = null;
				// For a boxed enum, Convert.GetTypeCode reports the underlying type, and unboxing
				// to that type is legal; for example, an int-based enum value 3 becomes a boxed
				// int 3.
				switch(Convert.GetTypeCode(theOperand.Value)) {
					case TypeCode.SByte:
						enumValue = (sbyte)theOperand.Value;
						break;
					case TypeCode.Byte:
						enumValue = (byte)theOperand.Value;
						break;
					case TypeCode.Int16:
						enumValue = (short)theOperand.Value;
						break;
					case TypeCode.UInt16:
						enumValue = (ushort)theOperand.Value;
						break;
					case TypeCode.Int32:
						enumValue = (int)theOperand.Value;
						break;
					case TypeCode.UInt32:
						enumValue = (uint)theOperand.Value;
						break;
					case TypeCode.Int64:
						enumValue = (long)theOperand.Value;
						break;
					case TypeCode.UInt64:
						enumValue = (ulong)theOperand.Value;
						break;
				}
				// The result keeps the same kind of operand, so a ConstantValue stays a
				// ConstantValue.
				if(enumValue != null) {
					if(theOperand is ConstantValue)
						return new ConstantValue(enumValue);
					else
						return new OperandValue(enumValue);
				}
			}
			if(npgMap != null) {
				// When the value is not a persistent class instance, it is passed through
				// unchanged, except that any OperandValue subclass is reduced to a plain
				// OperandValue.
				if(session.Dictionary.QueryClassInfo(theOperand.Value) == null) {
                    Type constantOrOperandValue = theOperand.GetType();
                    if (constantOrOperandValue != typeof(OperandValue) && constantOrOperandValue != typeof(ConstantValue))
                        return new OperandValue(theOperand.Value);
                    else
                        return theOperand;
				}
				// The persistent object is replaced by a stub holding only its identity data, and
				// XPStubOperandValue records whether the operand was a constant.
				XPObjectStub stub = NestedStubWorksHelper.CreateParentStubObjectJustWithIdentities(session, npgMap, ciCache, theOperand.Value);
                if (theOperand is ConstantValue)
                    return new XPStubOperandValue(stub, true);
                else
                    return new XPStubOperandValue(stub, false);
            } else {
                if (ngpMap != null) {
                    // In the reverse direction, values that are not stubs pass through under the
                    // same rule as in the forward direction.
                    XPObjectStub stub = theOperand.Value as XPObjectStub;
                    if (stub == null) {
                        Type constantOrOperandValue = theOperand.GetType();
                        if (constantOrOperandValue != typeof(OperandValue) && constantOrOperandValue != typeof(ConstantValue))
                            return new OperandValue(theOperand.Value);
                        else
                            return theOperand;
                    }
				    // The stub's class info is looked up by ClassName, and the map is then used to
				    // resolve the matching parent-session object.
				    object parentObject = NestedStubWorksHelper.GetParentObject(session, ngpMap, ciCache.GetClassInfo(stub.ClassName), stub);
				    // An XPStubOperandValue carries its constant flag explicitly; for other
				    // operand types, a type test decides.
				    if(theOperand is XPStubOperandValue) {
					    if(((XPStubOperandValue)theOperand).IsConstant)
						    return new ConstantValue(parentObject);
					    else
						    return new OperandValue(parentObject);
				    } else {
					    if(theOperand is ConstantValue)
						    return new ConstantValue(parentObject);
					    else
						    return new OperandValue(parentObject);
				    }
				} else {
					// This is reached when a generator was created with a null map.
					throw new InvalidOperationException(Res.GetString("SerOLHelpers_NestedParentMapIsNull"));
				}
			}
		}
		/// <summary>
		/// Each call builds a new generator, and Process walks the whole criteria tree, calling
		/// Visit for every operand.
		/// </summary>
		public static CriteriaOperator GetStubCriteria(Session session, NestedParentGuidMap map, XPObjectClassInfoStubCache ciCache, CriteriaOperator op) {
			return new XPObjectStubCriteriaGenerator(session, map, ciCache).Process(op);
		}
		public static CriteriaOperator GetSessionCriteria(Session session, NestedGuidParentMap map, XPObjectClassInfoStubCache ciCache, CriteriaOperator op) {
			return new XPObjectStubCriteriaGenerator(session, map, ciCache).Process(op);
		}
	}
    public class EvaluatorContextDescriptorXpoStub : EvaluatorContextDescriptor {
        XPObjectClassInfoStubCache ciCache;
        /// <summary>
        /// A provider that is already an XPObjectClassInfoStubCache is reused; any other provider
        /// is wrapped in a new cache.
        /// </summary>
        public EvaluatorContextDescriptorXpoStub(Metadata.Helpers.IXPDictionaryProvider dictionaryProvider) {
            ciCache = dictionaryProvider as XPObjectClassInfoStubCache;
            if(ciCache == null) {
                ciCache = new XPObjectClassInfoStubCache(dictionaryProvider);
            }
        }
        /// <summary>
        /// The lookup runs in this order: an exact member name, then the key field name, then the
        /// "This" property, and finally a walk through dotted prefixes; a null source or a non-stub
        /// source yields null.
        /// </summary>
        public override object GetPropertyValue(object source, EvaluatorProperty propertyPath) {
            if(source == null) return null;
            XPObjectStub obj = source as XPObjectStub;
            if(obj == null) return null;
            XPClassInfoStub ci = ciCache.GetStub(obj.ClassName);
            int index = ci.GetMemberIndex(propertyPath.PropertyPath, false);
            if(index >= 0) {
                return obj.Data[index];
            } else {
				if(ci.KeyFieldName == propertyPath.PropertyPath)
					return obj.Key;
                if(EvaluatorProperty.GetIsThisProperty(propertyPath.PropertyPath)) {
                    return source;
                }
                string[] parts = propertyPath.PropertyPathTokenized;
                EvaluatorProperty insParts = propertyPath.SubProperty;
                // For "Owner.Name", the full path is not found as a member, so i=1 checks "Owner",
                // and insParts, which advances with i, then holds "Name" for the recursive lookup
                // on the nested stub.
                for(int i = 1; i < parts.Length; ++i) {
                    string examineProp = string.Join(".", parts, 0, i);
                    index = ci.GetMemberIndex(examineProp, false);
                    if(index >= 0) {
                        object examineObj = obj.Data[index];
                        // A null value anywhere along the path makes the whole result null.
                        if(examineObj == null) return null;
                        obj = examineObj as XPObjectStub;
                        if(obj != null) {
                            return XPObjectStub.GetEvaluatorContextDescriptor(ciCache).GetPropertyValue(obj, insParts);
                        }
                    }
                    insParts = insParts.SubProperty;
                }
                // This is thrown when no prefix of the path leads to a nested stub.
                throw new InvalidPropertyPathException(Res.GetString("MetaData_IncorrectPath", obj.ClassName, propertyPath.PropertyPath));
            }
        }
        /// <summary>
        /// Only a single member name is resolved here, with no dotted walk; a member whose value is
        /// null or not a stub gives a null context.
        /// </summary>
        public override EvaluatorContext GetNestedContext(object source, string propertyPath) {
            if(source == null) return null;
            XPObjectStub obj = source as XPObjectStub;
            if(obj == null) return null;
            XPClassInfoStub ci = ciCache.GetStub(obj.ClassName);
            int index = ci.GetMemberIndex(propertyPath, false);
            if(index >= 0) {
                XPObjectStub nestedObj = obj.Data[index] as XPObjectStub;
                if(nestedObj == null) return null;
                return new EvaluatorContext(XPObjectStub.GetEvaluatorContextDescriptor(ciCache), nestedObj);
            } else {
                throw new InvalidPropertyPathException(Res.GetString("MetaData_IncorrectPath", ci.ClassName, propertyPath));
            }
        }
        /// <summary>
        /// Collection and query contexts cannot be built over stubs, so both of these methods
        /// always throw.
        /// </summary>
        public override System.Collections.IEnumerable GetCollectionContexts(object source, string collectionName) {
            throw new NotSupportedException();
        }
        public override System.Collections.IEnumerable GetQueryContexts(object source, string queryTypeName, CriteriaOperator condition) {
            throw new NotSupportedException();
        }
    }
}
