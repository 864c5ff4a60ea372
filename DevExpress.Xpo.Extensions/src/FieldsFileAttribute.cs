using System;

namespace DevExpress.Xpo
{
    /// <summary>
    /// Set the suffix of design time fields on a class. Also, sets the Conditional attribute of this fields, use that options if you work with multiple persistence implementation.
    /// </summary>
    [AttributeUsage( AttributeTargets.Class, AllowMultiple = false, Inherited = false )]
    public class FieldsFileAttribute : Attribute
    {
        public string Suffix {get; private set;}
        /// <summary>
        /// Optional and not set by the constructor, so it stays null unless assigned as a named
        /// argument.
        /// </summary>
        public string ConditionalSymbol { get; set; }

        public FieldsFileAttribute( string Suffix ) {
            this.Suffix = Suffix;
        }
    }

}
