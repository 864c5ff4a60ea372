// Stand-in for the ORM's criteria object model, written from its callers in DevExpress.Xpo, DevExpress.Xpo.Extensions and RavenScannerDieselCore.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DevExpress.Data.Filtering
{
    public abstract class CriteriaOperator
    {
        public static CriteriaOperator And(params CriteriaOperator[] operands) => new GroupOperator(GroupOperatorType.And, operands);
        public static BinaryOperator operator ==(CriteriaOperator left, CriteriaOperator right) => new BinaryOperator(left, right, BinaryOperatorType.Equal);
        public static BinaryOperator operator !=(CriteriaOperator left, CriteriaOperator right) => new BinaryOperator(left, right, BinaryOperatorType.NotEqual);
        public static GroupOperator operator &(CriteriaOperator left, CriteriaOperator right) => new GroupOperator(GroupOperatorType.And, left, right);
        public static implicit operator CriteriaOperator(string value) => new OperandValue(value);
        public static implicit operator CriteriaOperator(int value) => new OperandValue(value);
        public static implicit operator CriteriaOperator(Guid value) => new OperandValue(value);
    }

    public class OperandProperty : CriteriaOperator
    {
        public OperandProperty(string propertyName) { PropertyName = propertyName; }
        public string PropertyName { get; }
    }

    public class OperandValue : CriteriaOperator
    {
        public OperandValue(object value) { Value = value; }
        public object Value { get; }
    }

    /// <summary>
    /// XPO's BinaryOperatorType also has comparison and arithmetic kinds such as Greater and Less.
    /// This stub has only these three, and the store turns any other criteria shape into
    /// NotSupportedException.
    /// </summary>
    public enum BinaryOperatorType { Equal, NotEqual, Like }

    public class BinaryOperator : CriteriaOperator
    {
        public BinaryOperator(CriteriaOperator leftOperand, CriteriaOperator rightOperand, BinaryOperatorType type)
        {
            LeftOperand = leftOperand; RightOperand = rightOperand; OperatorType = type;
        }
        public CriteriaOperator LeftOperand { get; }
        public CriteriaOperator RightOperand { get; }
        public BinaryOperatorType OperatorType { get; }
    }

    /// <summary>
    /// XPO also has Or. Here every GroupOperator is a conjunction.
    /// </summary>
    public enum GroupOperatorType { And }

    public class GroupOperator : CriteriaOperator
    {
        public GroupOperator(GroupOperatorType type, params CriteriaOperator[] operands)
        {
            OperatorType = type;
            Operands = operands.Where(o => !(o is null)).ToList();
        }
        public GroupOperatorType OperatorType { get; }
        public List<CriteriaOperator> Operands { get; }
    }

    /// <summary>A condition on the items of a collection property (no SQL form in this stand-in).</summary>
    public class ContainsOperator : CriteriaOperator
    {
        public ContainsOperator(OperandProperty collectionProperty, CriteriaOperator condition)
        {
            CollectionProperty = collectionProperty; Condition = condition;
        }
        public OperandProperty CollectionProperty { get; }
        public CriteriaOperator Condition { get; }
    }

    /// <summary>Custom criteria functions; this stand-in registers none.</summary>
    public class CustomFunctionCollection { }

    public interface ICustomCriteriaOperatorQueryable
    {
        MethodInfo GetMethodInfo();
    }

    public abstract class CustomDictionaryCollection<TKey, T> : IEnumerable<T> where T : class
    {
        readonly Dictionary<TKey, T> items = new Dictionary<TKey, T>();
        protected abstract TKey GetKey(T item);
        public void Add(T item) => items[GetKey(item)] = item;
        public void Add(IEnumerable<T> newItems) { foreach (T item in newItems.ToList()) Add(item); }
        public bool Remove(T item) => items.Remove(GetKey(item));
        public T GetItem(TKey key) => items.TryGetValue(key, out T item) ? item : null;
        public int Count => items.Count;
        public IEnumerator<T> GetEnumerator() => items.Values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
