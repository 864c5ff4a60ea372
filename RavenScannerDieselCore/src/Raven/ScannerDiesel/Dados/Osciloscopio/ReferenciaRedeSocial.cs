using DevExpress.Xpo;
using DevExpress.Data.Filtering;

namespace Raven.ScannerDiesel.Dados.Osciloscopio
{
    /// <summary>
    /// Like flag for a reference waveform, one record for each reference: the reference's id is
    /// its key.
    /// </summary>
    [FieldsFile("Fields", ConditionalSymbol = "!EDITOR_SCANNER_DIESEL")]
    [UserData]
    public class ReferenciaRedeSocial : XPBaseObject
    {

        int _Referencia;

        /// <summary>
        /// Holds the reference's id as a plain int, not an XPO association. Deleting the Referencia
        /// leaves this record in place.
        /// </summary>
        [Key]
        public int Referencia
        {
            get { return _Referencia; }
            set { SetPropertyValue("Referencia", ref _Referencia, value); }
        }

        bool _Gostei;
        public bool Gostei
        {
            get { return _Gostei; }
            set { SetPropertyValue("Gostei", ref _Gostei, value); }
        }

        public ReferenciaRedeSocial(Session session) : base(session) { }

        #region Access to fields metadata
        // This code allows you to obtain fields metadata in query predicates
        // through the following “smart” syntax: T_Account.Fields.Profile.Name. This is useful for refactoring. 
        // Add the FieldsFile attribute in order to enable this feature.

        public static FieldsClass Fields
        {
            get
            {
                // Lazy singleton without locking. A duplicate instance in a race is harmless.
                if (_Fields == null)
                    _Fields = new FieldsClass();
                return _Fields;
            }
        }
        static FieldsClass _Fields;

        public class FieldsClass : PersistentBase.FieldsClass
        {
            public FieldsClass() { }
            public FieldsClass(string propertyName) : base(propertyName) { }

            public OperandProperty Referencia
            {
                get { return new OperandProperty(GetNestedName("Referencia")); }
            }

            public OperandProperty Gostei
            {
                get { return new OperandProperty(GetNestedName("Gostei")); }
            }
        }
        #endregion
    }
}
