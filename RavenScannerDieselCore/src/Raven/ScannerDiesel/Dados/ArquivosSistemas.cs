/*
 * Maps one row of the Arquivos_Sistemas table, which pairs an ArquivoDeFalhas with a Sistema and
 * stores a Posicao integer for that pair. The two reference properties carry the association names
 * that the collections on the other classes must match, and ArquivoDeFalhas builds its Sistemas
 * alias on these rows. On save, VerificaNulls runs before the base logic. The nested FieldsClass
 * returns nested field classes for both references so that criteria paths can reach into them.
 */
namespace Raven.ScannerDiesel.Dados
{
    using DevExpress.Data.Filtering;
    using DevExpress.Xpo;

    /// <summary>
    /// Classe que faz o relacionamento de Arquivos de Sistemas e Sistemas.
    /// </summary>
    [PersistentAttribute("Arquivos_Sistemas")]
    public class ArquivosSistemas : XPBaseObject
    {
        #region Construtores
        public ArquivosSistemas(Session session) : base(session) { }
        #endregion

        #region Propriedades
        /// <summary>
        /// Id do ArquivosSistemas.
        /// </summary>
        private int _Oid;
        [Key(AutoGenerate = true)]
        public int Oid
        {
            get { return _Oid; }
            set { SetPropertyValue(nameof(Oid), ref _Oid, value); }
        }

        /// <summary>
        /// Posição atual identificada para a o arquivo.
        /// </summary>
        private int _Posicao;
        public int Posicao
        {
            get => _Posicao;
            set => SetPropertyValue(nameof(Posicao), ref _Posicao, value);
        }

        /// <summary>
        /// Referência ao sistema.
        /// </summary>
        private Sistema _Sistema;
        /// <summary>
        /// The property is named Sistemas even though it holds a single Sistema. The
        /// ManyToManyAlias on ArquivoDeFalhas refers to it by this name, so it cannot be renamed on
        /// its own.
        /// </summary>
        [Association("ArquivosSistemas_Sistemas")]
        public Dados.Sistema Sistemas
        {
            get => _Sistema;
            // SetPropertyValue gets the property name, not the backing field name, so change
            // tracking reports the change under Sistemas.
            set => SetPropertyValue(nameof(Sistemas), ref _Sistema, value);
        }

        /// <summary>
        /// Referência ao arquivo de falhas.
        /// </summary>
        private ArquivoDeFalhas _ArquivoDeFalhas;
        /// <summary>
        /// The name must equal the one on ArquivoDeFalhas.ArquivosSistemas
        /// ("ArquivosSistemas_Arquivos") so that XPO treats the two as the ends of one association.
        /// </summary>
        [Association("ArquivosSistemas_Arquivos")]
        public Dados.ArquivoDeFalhas ArquivosDeFalhas
        {
            get => _ArquivoDeFalhas;
            set => SetPropertyValue(nameof(ArquivosDeFalhas), ref _ArquivoDeFalhas, value);
        }
        #endregion

        protected override void OnSaving()
        {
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
            public OperandProperty Posicao { get { return new OperandProperty(GetNestedName(nameof(Posicao))); } }
            /// <summary>
            /// Building Sistema's FieldsClass with the prefix Sistemas lets a criterion go one
            /// level deeper, giving paths of the form Sistemas.Member.
            /// </summary>
            public Sistema.FieldsClass Sistemas { get { return new Sistema.FieldsClass(GetNestedName(nameof(Sistemas))); } }
            public ArquivoDeFalhas.FieldsClass ArquivosDeFalhas { get { return new ArquivoDeFalhas.FieldsClass(GetNestedName(nameof(ArquivosDeFalhas))); } }
        }
    }
}
