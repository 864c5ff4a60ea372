/*
 * Pairs a class descriptor with a collection of key values, both fixed at construction and exposed
 * read-only, as one request to load objects by key.
 */
namespace DevExpress.Xpo {
	using System.Collections;
	using DevExpress.Xpo.Metadata;

	public class ObjectsByKeyQuery {
		public ObjectsByKeyQuery(XPClassInfo classInfo, ICollection idCollection) {
			this.classInfo=classInfo;
			this.idCollection=idCollection;
		}
		private XPClassInfo classInfo;
		public XPClassInfo ClassInfo {
			get {
				return classInfo;
			}
		}
		private ICollection idCollection;
		public ICollection IdCollection {
			get {
				return idCollection;
			}
		}
	}
}
