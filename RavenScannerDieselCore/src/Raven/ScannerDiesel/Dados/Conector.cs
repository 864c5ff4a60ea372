using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;
using System.Drawing;

namespace Raven.ScannerDiesel.Dados
{
    /// <summary>
    /// Classe que representa a estrutura de dados de um Conector.
    /// </summary>
    [FieldsFile("Fields.Scanner", ConditionalSymbol = "!EDITOR_SCANNER_DIESEL")]
    public class Conector : XPBaseObject, IPrimaryKey
    {
        public Conector(Session session) : base(session) { }

        private int _Oid;
        /// <summary>
        /// Chave primária do Conector.
        /// </summary>
        [Key(AutoGenerate = true)]
        public int Oid
        {
            get { return _Oid; }
            set { SetPropertyValue(nameof(Oid), ref _Oid, value); }
        }

        private string _Arquivo;
        /// <summary>
        /// Nome do arquivo do conector. Não é feito verificação de existência
        /// no Scanner, utilizado somente para exibição ao usuário.
        /// </summary>
        [Size(100), NotNull]
        public string Arquivo
        {
            get { return _Arquivo; }
            set { SetPropertyValue(nameof(Arquivo), ref _Arquivo, value); }
        }

        /// <summary>
        /// The association name is used as the name of the link table so it stays short; renaming
        /// the association changes that table name.
        /// </summary>
        [Association("Modelo_Conectores", UseAssociationNameAsIntermediateTableName = true)]// ->O nome de intercessão era muito grande. Alterado para associação
        public XPCollection<Modelo> Modelos
        {
            get { return GetCollection<Modelo>("Modelos"); }
        }

        private Sistema _sistema;
        /// <summary>
        /// UseAssociationNameAsIntermediateTableName is set on a single-object reference here,
        /// unlike the collection above.
        /// </summary>
        [Association("Sistema_Conectores", UseAssociationNameAsIntermediateTableName = true)]
        public Dados.Sistema Sistema
        {
            get { return _sistema; }
            set { SetPropertyValue(nameof(Sistema), ref _sistema, value); }
        }

        protected override void OnSaving()
        {
            // Runs before the base save so that its changes are persisted; Arquivo is also NotNull
            // at the database level.
            this.VerificaNulls();
            base.OnSaving();
        }

        public static FieldsClass Fields => _Fields ?? (_Fields = new FieldsClass());
        static FieldsClass _Fields;
        public class FieldsClass : PersistentBase.FieldsClass
        {
            public FieldsClass() { }
            public FieldsClass(string propertyName) : base(propertyName) { }
            public OperandProperty Oid { get { return new OperandProperty(GetNestedName(nameof(Oid))); } }
            public OperandProperty Arquivo { get { return new OperandProperty(GetNestedName(nameof(Arquivo))); } }
            /// <summary>
            /// Modelos is a collection, so it is exposed as a plain operand; a condition across it
            /// needs an aggregate in the criteria.
            /// </summary>
            public OperandProperty Modelos { get { return new OperandProperty(GetNestedName(nameof(Modelos))); } }
            public Sistema.FieldsClass Sistema { get { return new Sistema.FieldsClass(GetNestedName(nameof(Sistema))); } }
        }
    }

    /// <summary>
    /// Attribute de utilizado para garantir que uma classe seja salva no banco de 
    /// dados do usuário. Para um banco criado pelo Scanner Software esta classe 
    /// deve ser ignorada.
    /// </summary>
    class UserDataAttribute : Attribute { }
}
