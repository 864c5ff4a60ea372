/*
 * Provides the NotNullAttribute marker and VerificaNulls, which checks the public instance
 * properties marked with it on a PersistentBase. If any are null, it throws one
 * InvalidOperationException naming all of them. The marked-property list is cached per runtime
 * type in a static dictionary guarded by a lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace DevExpress.Xpo {
    public static class NotNullExtension {

        static readonly object SyncRoot = new object();
        static readonly Dictionary<Type, PropertyInfo[]> Properties = new Dictionary<Type, PropertyInfo[]>();
        public static void VerificaNulls(this PersistentBase dataObj) {
            PropertyInfo[] notNulls;

            // Every cache read and the Add run under SyncRoot, because Dictionary does not allow a
            // read while another thread adds.
            lock (SyncRoot) {
                if (!Properties.TryGetValue(dataObj.GetType(), out notNulls)) {
                    Type type = dataObj.GetType();
                    // Passing true to IsDefined also finds the attribute where it was declared on
                    // an inherited property.
                    notNulls = type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.IsDefined(typeof(NotNullAttribute), true)).ToArray();
                    Properties.Add(type, notNulls);
                }
            }
            StringBuilder erro = null;
            int quantAtributosNulos = 0;
            foreach (var prop in notNulls) {
                // A value-type property boxes to a non-null object, so marking it never fails.
                if (prop.GetValue(dataObj, null) == null) {
                    quantAtributosNulos++; 
                    // Builds a comma-separated list such as "A, B".
                    if (erro == null) erro = new StringBuilder(); else erro.Append(", ");
                    erro.Append(prop.Name);
                }
            }
            if (erro != null) {
                // With two null properties, quantAtributosNulos is 2, so {1} becomes "s" and {2}
                // becomes "m". With one, both are empty.
                throw new InvalidOperationException(String.Format("O{1} campo{1} '{0}' não pode{2} ser nulo{1}.",erro.ToString(), quantAtributosNulos > 1 ? "s" : "", quantAtributosNulos > 1 ? "m":"" ));
            }
        }
    }

    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class NotNullAttribute : Attribute {
    }
}
