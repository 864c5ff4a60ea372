/*
 * Holds extension helpers. IsNullable decides nullability for the SQLite provider's column DDL,
 * and the other helpers are shorthand builders for criteria operators over an OperandProperty.
 */
using System;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.DB;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata.Helpers;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Data.Browsing;
using DevExpress.Xpo.DB.Helpers;
using DevExpress.Xpo.Helpers;

namespace DevExpress.Xpo {
    public static class XPOExtensions {

        internal static bool IsNullable(this XPMemberInfo mi) {
            // Reference-type storage is checked on StorageType, while Nullable<T> is checked on
            // MemberType. Examples: string gives true, int gives false, int? gives true, and an
            // int key gives true.
            return mi.IsKey || ((!mi.StorageType.IsValueType) || (mi.MemberType.IsGenericType && mi.MemberType.GetGenericTypeDefinition() == typeof(Nullable<>)));
        }

        #region WhereOperators

        public static BinaryOperator Like(this OperandProperty prop, string Valor) {
            return new BinaryOperator(prop, Valor, BinaryOperatorType.Like);
        }

        /// <summary>
        /// Compares with Equal against a boolean constant. IsTrue, IsFalse and EqualsBoolean differ
        /// only in that constant.
        /// </summary>
        public static BinaryOperator IsTrue(this OperandProperty prop) {
            return new BinaryOperator(prop, new OperandValue(true), BinaryOperatorType.Equal);
        }

        public static BinaryOperator IsFalse(this OperandProperty prop) {
            return new BinaryOperator(prop, new OperandValue(false), BinaryOperatorType.Equal);
        }

        public static BinaryOperator EqualsBoolean(this OperandProperty prop, Boolean Valor) {
            return new BinaryOperator(prop, new OperandValue(Valor), BinaryOperatorType.Equal);
        }

        /// <summary>
        /// The condition is evaluated against the elements of the collection property prop.
        /// </summary>
        public static ContainsOperator Contains(this OperandProperty prop, CriteriaOperator condition) {
            return new ContainsOperator(prop, condition);
        }
        #endregion
    }
}
