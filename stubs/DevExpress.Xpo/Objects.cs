// Stand-in for the ORM's persistent object base classes, collections and LINQ query, written from the callers in DevExpress.Xpo, DevExpress.Xpo.Extensions and RavenScannerDieselCore.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo
{
    public interface IXPSimpleObject
    {
        Session Session { get; }
        XPClassInfo ClassInfo { get; }
    }

    public abstract class PersistentBase : IXPSimpleObject
    {
        readonly Dictionary<string, object> lists = new Dictionary<string, object>();

        /// <summary>An object created in a session (not loaded by it) is new: the next commit inserts it.</summary>
        protected PersistentBase(Session session)
        {
            Session = session;
            session?.RegisterNew(this);
        }
        public Session Session { get; }
        public XPClassInfo ClassInfo => Session.Dictionary.GetClassInfo(GetType());
        public bool IsDeleted { get; private set; }
        internal bool IsLoading { get; set; }

        protected internal virtual void OnSaving() { }

        /// <summary>The next commit deletes the object.</summary>
        public void Delete()
        {
            IsDeleted = true;
            Session.MarkDeleted(this);
        }

        /// <summary>
        /// Unlike XPO, no OnChanged call or Changed event follows a change here; a differing value
        /// is only stored and, unless the object is being loaded, marks the object changed for the
        /// next commit.
        /// </summary>
        protected bool SetPropertyValue<T>(string propertyName, ref T propertyValueHolder, T newValue)
        {
            if (EqualityComparer<T>.Default.Equals(propertyValueHolder, newValue)) return false;
            propertyValueHolder = newValue;
            if (!IsLoading) Session?.MarkChanged(this);
            return true;
        }

        /// <summary>The association collection of the property, loaded on first use.</summary>
        protected XPCollection<T> GetCollection<T>(string propertyName)
        {
            lock (lists)
            {
                if (!lists.TryGetValue(propertyName, out object collection))
                    lists[propertyName] = collection = new XPCollection<T>(() => Session.LoadAssociation<T>(this, ClassInfo.FindMember(propertyName)));
                return (XPCollection<T>)collection;
            }
        }

        /// <summary>The association list of the property; with ManyToManyAlias, the references that the link objects of another list hold.</summary>
        protected IList<T> GetList<T>([CallerMemberName] string propertyName = null)
        {
            lock (lists)
            {
                if (lists.TryGetValue(propertyName, out object list)) return (IList<T>)list;
                XPMemberInfo member = ClassInfo.FindMember(propertyName);
                var alias = (ManyToManyAliasAttribute)member.FindAttributeInfo(typeof(ManyToManyAliasAttribute));
                List<T> result;
                if (alias == null) result = Session.LoadAssociation<T>(this, member);
                else
                {
                    XPMemberInfo links = ClassInfo.FindMember(alias.OneToManyCollectionName);
                    XPMemberInfo far = links.CollectionElementType.FindMember(alias.ReferenceInTheIntermediateTableName);
                    result = ((IEnumerable)links.GetValue(this)).Cast<object>().Select(l => (T)far.GetValue(l)).ToList();
                }
                lists[propertyName] = result;
                return result;
            }
        }

        /// <summary>Property names for criteria, nested under a prefix (e.g. "Montadora.Nome").</summary>
        public class FieldsClass
        {
            readonly string propertyName;
            public FieldsClass() { }
            public FieldsClass(string propertyName) { this.propertyName = propertyName; }
            protected string GetNestedName(string propertyName) =>
                string.IsNullOrEmpty(this.propertyName) ? propertyName : this.propertyName + "." + propertyName;
        }
    }

    public class XPBaseObject : PersistentBase
    {
        public XPBaseObject(Session session) : base(session) { }
    }

    /// <summary>Objects of a class (all of them, or the items of an association), loaded on first use.</summary>
    public class XPCollection<T> : IEnumerable<T>
    {
        readonly Func<List<T>> loader;
        List<T> items;

        public XPCollection(Session session) : this(session.GetObjects<T>) { }
        internal XPCollection(Func<List<T>> loader) { this.loader = loader; }
        /// <summary>Remove also deletes the object on the next commit.</summary>
        public bool DeleteObjectOnRemove { get; set; }
        public void Load() { if (items == null) items = loader(); }
        List<T> Items { get { Load(); return items; } }
        public int Count => Items.Count;
        public T this[int index] => Items[index];
        public void Remove(T item)
        {
            if (Items.Remove(item) && DeleteObjectOnRemove) ((PersistentBase)(object)item).Delete();
        }
        public IEnumerator<T> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public delegate void AsyncLoadObjectsCallback(ICollection[] result, Exception ex);

    /// <summary>LINQ to objects over the rows of the class, loaded when the query runs.</summary>
    public class XPQuery<T> : IOrderedQueryable<T>, IQueryProvider
    {
        readonly Session session;
        public XPQuery(Session session) { this.session = session; }
        /// <summary>
        /// The inTransaction argument is ignored in this stub, unlike XPO, where true makes the
        /// query also take in the session's uncommitted changes; here rows come only from the
        /// store, so new objects not yet committed are not returned.
        /// </summary>
        public XPQuery(Session session, bool inTransaction) : this(session) { }

        public Type ElementType => typeof(T);
        public Expression Expression => Expression.Constant(new EnumerableQuery<T>(Rows()));
        IEnumerable<T> Rows() { foreach (T item in this) yield return item; }
        public IQueryProvider Provider => this;
        public IEnumerator<T> GetEnumerator() => session.GetObjects<T>().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        IQueryable IQueryProvider.CreateQuery(Expression expression) =>
            (IQueryable)Activator.CreateInstance(typeof(EnumerableQuery<>).MakeGenericType(expression.Type.GetGenericArguments()[0]), expression);
        IQueryable<TElement> IQueryProvider.CreateQuery<TElement>(Expression expression) => new EnumerableQuery<TElement>(expression);
        object IQueryProvider.Execute(Expression expression) => ((IQueryProvider)new EnumerableQuery<T>(expression)).Execute(expression);
        TResult IQueryProvider.Execute<TResult>(Expression expression) => ((IQueryProvider)new EnumerableQuery<T>(expression)).Execute<TResult>(expression);

        public void EnumerateAsync(Type type, AsyncLoadObjectsCallback callback) =>
            Task.Run(() =>
            {
                List<T> result;
                try { result = session.GetObjects<T>(); }
                catch (Exception e) { callback(null, e); return; }
                callback(new ICollection[] { result }, null);
            });
    }
}
