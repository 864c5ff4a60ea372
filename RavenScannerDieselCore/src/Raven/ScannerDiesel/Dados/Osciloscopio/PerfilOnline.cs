/*
 * Stores a profile record as an XPO persistent object. The record holds a name, company and site
 * tied to an integer Scanner value, with an Enviado flag, a status code and a registration date.
 * Setters go through SetPropertyValue so the Session tracks edits. OnSaving runs VerificaNulls
 * before the base save. The nested FieldsClass yields an OperandProperty per property for building
 * criteria.
 */
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using System;

namespace Raven.ScannerDiesel.Dados.Osciloscopio
{
    [FieldsFile("Fields", ConditionalSymbol = "!EDITOR_SCANNER_DIESEL")]
    [UserData]
    public class PerfilOnline : XPBaseObject
    {

        int _Oid;
        /// <summary>
        /// Key(true) on an int makes XPO generate the key for new objects, so callers leave Oid
        /// unset.
        /// </summary>
        [Key(true)]
        public int Oid
        {
            get { return _Oid; }
            // Oid, Scanner, Status and DataCadastro pass their names as literals instead of
            // nameof, so each string must be changed by hand if its property is renamed.
            set { SetPropertyValue("Oid", ref _Oid, value); }
        }

        int _Scanner;
        public int Scanner
        {
            get { return _Scanner; }
            set { SetPropertyValue("Scanner", ref _Scanner, value); }
        }

        string _Nome;
        /// <summary>
        /// Nome, Empresa and Site are each declared with Size(255), which sets the width of their
        /// generated columns.
        /// </summary>
        [Size(255)]
        public string Nome
        {
            get { return _Nome; }
            set { SetPropertyValue(nameof(Nome), ref _Nome, value); }
        }

        string _Empresa;
        [Size(255)]
        public string Empresa
        {
            get { return _Empresa; }
            set { SetPropertyValue(nameof(Empresa), ref _Empresa, value); }
        }

        string _Site;
        [Size(255)]
        public string Site
        {
            get { return _Site; }
            set { SetPropertyValue(nameof(Site), ref _Site, value); }
        }


        bool _Enviado;

        /// <summary>
        /// Enviado is a non-nullable bool, so a new profile starts with Enviado false until it is
        /// set.
        /// </summary>
        public bool Enviado
        {
            get { return _Enviado; }
            set { SetPropertyValue(nameof(Enviado), ref _Enviado, value); }
        }

        int _Status;
        public int Status
        {
            get { return _Status; }
            set { SetPropertyValue("Status", ref _Status, value); }
        }

        DateTime _DataCadastro;
        public DateTime DataCadastro
        {
            get { return _DataCadastro; }
            // DataCadastro is not nullable, so if it is never assigned it is saved as
            // DateTime.MinValue.
            set { SetPropertyValue("DataCadastro", ref _DataCadastro, value); }
        }

        public PerfilOnline(Session session) : base(session) { }

        protected override void OnSaving()
        {
            // VerificaNulls runs before base.OnSaving so whatever it adjusts is written in the
            // same save.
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
                // The instance is created once on first access and cached, so later calls share
                // it.
                if (_Fields == null)
                    _Fields = new FieldsClass();
                return _Fields;
            }
        }
        static FieldsClass _Fields;

        public class FieldsClass : PersistentBase.FieldsClass
        {
            public FieldsClass() { }
            /// <summary>
            /// The propertyName passed here becomes the prefix that GetNestedName adds, so new
            /// FieldsClass("Perfil").Nome gives "Perfil.Nome".
            /// </summary>
            public FieldsClass(string propertyName) : base(propertyName) { }

            public OperandProperty Oid
            {
                // Every operand in this class uses a string literal, so each literal must match
                // its property name exactly or the criteria will point at a missing member.
                get { return new OperandProperty(GetNestedName("Oid")); }
            }

            public OperandProperty Scanner
            {
                get { return new OperandProperty(GetNestedName("Scanner")); }
            }

            public OperandProperty Nome
            {
                get { return new OperandProperty(GetNestedName("Nome")); }
            }

            public OperandProperty Empresa
            {
                get { return new OperandProperty(GetNestedName("Empresa")); }
            }

            public OperandProperty Site
            {
                get { return new OperandProperty(GetNestedName("Site")); }
            }

            public OperandProperty Enviado
            {
                get { return new OperandProperty(GetNestedName("Enviado")); }
            }

            public OperandProperty Status
            {
                get { return new OperandProperty(GetNestedName("Status")); }
            }


            public OperandProperty DataCadastro
            {
                get { return new OperandProperty(GetNestedName("DataCadastro")); }
            }
        }
        #endregion
    }
}
