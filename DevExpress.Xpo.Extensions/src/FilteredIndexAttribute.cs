/*
 * Attribute for a property or field that stores a filter string, Filtro. The class only holds the
 * text.
 */
using System;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Metadata.Helpers;

namespace DevExpress.Xpo {
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
    public class FilteredIndexAttribute : Attribute {
        public string Filtro { get; private set; }
        public FilteredIndexAttribute(string Filtro) {
            this.Filtro = Filtro;
        }
    }

}
