/*
 * Stores a reference to another saved persistent object as its object type plus a text form of its
 * key, not as the object itself. Assigning Target records the type and key, and each read of
 * Target looks the object up again through Session.GetObjectByKey. The key is persisted as text.
 * KeyToString writes a single value or an IdList as comma-separated pairs of type-code token and
 * value token, and StringToKey parses that text back with CriteriaLexer. The obsolete TargetType_
 * and TargetKey_ properties are the persisted members that TargetType and TargetKey alias.
 */
using System;
using System.Globalization;
using System.Collections;
using System.IO;
using System.ComponentModel;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Xpo.DB.Exceptions;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Helpers;
namespace DevExpress.Xpo {
	[MemberDesignTimeVisibility(false)]
	public class XPWeakReference : XPCustomObject, IXPOServiceClass {
#pragma warning disable 169
		[Key(true)]
		public Guid Oid;
#pragma warning restore 169
		[NonPersistent]
		protected object TargetKeyValue;
		XPObjectType _TargetType;
		[NonPersistent]
		public bool IsAlive { get { return Target != null; } }
		[NonPersistent]
		public object Target {
			get {
				// Returns null when no key is stored or the stored type is no longer valid, so
				// IsAlive is false in both cases.
				if(TargetKeyValue == null)
					return null;
				if(!TargetType.IsValidType)
					return null;
				return Session.GetObjectByKey(TargetType.TypeClassInfo, TargetKeyValue);
			}
			set {
				if(value == null) {
					TargetType = null;
					TargetKeyValue = null;
				} else {
					if(Session.IsNewObject(value))
						throw new ArgumentException(Res.GetString("XPWeakReference_SavedObjectExpected"));
					TargetType = Session.GetObjectType(value);
					TargetKeyValue = Session.GetKeyValue(value);
				}
				OnChanged();
			}
		}
		public XPWeakReference() {}
		public XPWeakReference(Session session) : base(session) { }
		public XPWeakReference(Session session, object target) : base(session) {
			Target = target;
		}
		public XPWeakReference(IXPSimpleObject target) : this(target.Session, target) { }
		[MemberDesignTimeVisibility(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false), PersistentAttribute("TargetType"), Obsolete("For internal use only (Medium Trust)", true)]
		public XPObjectType TargetType_ { get { return TargetType; } set { TargetType = value; } }
		[MemberDesignTimeVisibility(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false), PersistentAttribute("TargetKey"), Obsolete("For internal use only (Medium Trust)", true)]
		public string TargetKey_ { get { return TargetKey; } set { TargetKey = value; } }
		[PersistentAlias("TargetType_")]
		protected XPObjectType TargetType {
			get {
				return _TargetType;
			}
			set {
				_TargetType = value;
			}
		}
		[PersistentAlias("TargetKey_")]
		protected virtual string TargetKey {
			get {
				return KeyToString(TargetKeyValue); 
			}
			set {
			   // Parsing collapses a one-member IdList to its bare value, so a single-part key
			   // reads back as a plain value, not a list.
			   TargetKeyValue = StringToKey(value); 
			}
		}
		public static string KeyToString(object key) {
			if(key == null)
				return null;
			// Any key that is not an IdList is treated as a one-element list. An empty IdList
			// yields null, the same as a null key.
			ICollection keys = key as IdList;
			if(keys == null)
				keys = new object[] { key };
			if(keys.Count == 0)
				return null;
			string ret = String.Empty;
			// For example, an IdList holding int 5 and a Guid becomes the Int32 token and the "5"
			// value token, a comma, then the Guid token and its value token.
			foreach(object member in keys) {
				string s = SimpleKeyToString(member);
				if(ret.Length > 0)
					ret += ",";
				ret += s;
			}
			return ret;
		}
		public static object StringToKey(string s) {
			if(s == null)
				return null;
			if(s.Length == 0)
				return null;
			// Each pair is a type-code name and its value text. One pair returns the bare value,
			// and several return an IdList in written order.
			ICollection pairs = SplitStringToSimplePairs(s);
			IdList ret = new IdList();
			foreach(object[] pair in pairs)
				ret.Add(SimpleStringToKey((string)pair[0], (string)pair[1]));
			if(ret.Count == 0)
				return null;
			else if(ret.Count == 1)
				return ret[0];
			else
				return ret;
		}
		static ICollection SplitStringToSimplePairs(string s) {
			ArrayList pairs = new ArrayList();
			CriteriaLexer lx = new CriteriaLexer(new StringReader(s));
			// Input with no tokens gives an empty list. After that, each pair must be a property
			// token followed by a value token, then either end of input or a comma and another
			// pair. A trailing comma or any other token throws ArgumentException.
			if(!lx.Advance())
				return pairs;
			do {
				OperandProperty typeProperty = lx.CurrentValue as OperandProperty;
				if(typeProperty == null)
					throw new ArgumentException();
				if(!lx.Advance())
					throw new ArgumentException();
				OperandValue value = lx.CurrentValue as OperandValue;
				if(value == null)
					throw new ArgumentException();
				pairs.Add(new object[] { typeProperty.PropertyName, value.Value });
				if(!lx.Advance())
					return pairs;
				if(lx.CurrentToken != ',')
					throw new ArgumentException();
			} while(lx.Advance());
			throw new ArgumentException();
		}
		static string SimpleKeyToString(object key) {
			if(key == null)
				throw new ArgumentNullException();
			string typeCode;
			string str;
			// Guid is checked separately because it is not IConvertible. Other convertible values
			// use their TypeCode name and invariant-culture text, so the stored key does not
			// depend on the current culture.
			if(key is Guid) {
				typeCode = "Guid";
				str = ((Guid)key).ToString();
			} else if(key is IConvertible) {
				typeCode = Type.GetTypeCode(key.GetType()).ToString();
				str = Convert.ToString(key, CultureInfo.InvariantCulture);
			} else {
				throw new ArgumentException();
			}
			OperandProperty typeProp = new OperandProperty(typeCode);
			OperandValue valueProp = new OperandValue(str);
			return typeProp.ToString() + valueProp.ToString();
		}
		static object SimpleStringToKey(string typeCodeString, string value) {
			if(typeCodeString == "Guid")
				return new Guid(value);
			else {
				// The type-code name is parsed case-sensitively. Invariant-culture conversion
				// mirrors SimpleKeyToString, so ("Int32", "5") returns int 5.
				TypeCode typeCode = (TypeCode)Enum.Parse(typeof(TypeCode), typeCodeString, false);
				return Convert.ChangeType(value, typeCode, CultureInfo.InvariantCulture);
			}
		}
	}
}
