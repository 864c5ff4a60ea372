/*
 * Holds one program error record as an XPO persistent object bound to a Session. Each setter goes
 * through SetPropertyValue so the session tracks the change. OnSaving runs VerificaNulls before
 * the base save logic. The nested FieldsClass gives an OperandProperty for each stored property,
 * for building query criteria.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;

namespace Raven.ScannerDiesel.Dados.Estatisticas
{
    [UserData]
    public class ErroPrograma : XPBaseObject
    {


        Guid _Oid;
        /// <summary>
        /// Key(true) lets XPO generate the Guid when a new record is saved, so callers leave Oid
        /// unset.
        /// </summary>
        [Key(true)]
        public Guid Oid
        {
            get { return _Oid; }
            set { SetPropertyValue(nameof(Oid), ref _Oid, value); }
        }

        int _Serial;

        public int Serial
        {
            get { return _Serial; }
            set { SetPropertyValue(nameof(Serial), ref _Serial, value); }
        }

        string _Erro;
        /// <summary>
        /// Size(-1) asks XPO for an unlimited-length column, so long error text is not cut at the
        /// default string size.
        /// </summary>
        [Size(-1)]
        public string Erro
        {
            get { return _Erro; }
            set { SetPropertyValue<string>(nameof(Erro), ref _Erro, value); }
        }

        DateTime _Data;
        public DateTime Data
        {
            get { return _Data; }
            set { SetPropertyValue(nameof(Data), ref _Data, value); }
        }

        bool _DataOnline;
        public bool DataOnline
        {
            get { return _DataOnline; }
            set { SetPropertyValue(nameof(DataOnline), ref _DataOnline, value); }
        }

        string _VersaoApp;
        [Size(100)]
        public string VersaoApp
        {
            get { return _VersaoApp; }
            set { SetPropertyValue<string>(nameof(VersaoApp), ref _VersaoApp, value); }
        }

        public ErroPrograma(Session session) : base(session) { }

        protected override void OnSaving()
        {
            // VerificaNulls runs before base.OnSaving, so anything it changes on this object is
            // part of the data XPO then writes.
            this.VerificaNulls();
            base.OnSaving();
        }

        #region Access to fields metadata
        // This code allows you to obtain fields metadata in query predicates
        // through the following “smart” syntax: T_Account.Fields.Profile.Name. This is useful for refactoring. 
        // Add the FieldsFile attribute in order to enable this feature.

        public static FieldsClass Fields
        {
            get
            {
                // The instance is created on first access and reused after that, so every caller
                // gets the same one.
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

            public OperandProperty Oid
            {
                // GetNestedName prefixes the path given to the string constructor. The
                // parameterless instance from Fields yields just "Oid", while new
                // FieldsClass("Pai").Oid yields "Pai.Oid".
                get { return new OperandProperty(GetNestedName(nameof(Oid))); }
            }

            public OperandProperty Serial
            {
                get { return new OperandProperty(GetNestedName(nameof(Serial))); }
            }

            public OperandProperty Erro
            {
                get { return new OperandProperty(GetNestedName(nameof(Erro))); }
            }

            public OperandProperty Data
            {
                get { return new OperandProperty(GetNestedName(nameof(Data))); }
            }

            public OperandProperty DataOnline
            {
                // This uses a literal instead of nameof, so renaming the DataOnline property means
                // changing this string too, or criteria built from it will name a member that does
                // not exist.
                get { return new OperandProperty(GetNestedName("DataOnline")); }
            }

            public OperandProperty VersaoApp
            {
                get { return new OperandProperty(GetNestedName(nameof(VersaoApp))); }
            }
        }
        #endregion
    }
}
