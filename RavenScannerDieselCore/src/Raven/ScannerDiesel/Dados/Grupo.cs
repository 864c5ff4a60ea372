/*
 * Stores a group record through XPO: a unique URL name, two optional MegaBloco links, a TipoGrupo
 * kind with a database default of 0, and a many-to-many set of Sistema rows. Setters use
 * SetPropertyValue so the session sees each change at commit. OnSaving calls VerificaNulls before
 * the base save logic. The static Fields object builds criteria operands for queries on these
 * members.
 */
using DevExpress.Xpo;

namespace Raven.ScannerDiesel.Dados
{
    public class Grupo : XPBaseObject
    {
        int _Oid;
        string _Nome, _NomeUrl;
        MegaBloco? _MegaBloco;
        MegaBloco? _MegaBlocoRequerido;
        TipoGrupo _Tipo;

        public Grupo(Session session) : base(session)
        {
        }

        /// <summary>
        /// Key(true) lets the database generate Oid when the row is first inserted.
        /// </summary>
        [Key(true)]
        public int Oid
        {
            get => _Oid;
            set => SetPropertyValue(nameof(Oid), ref _Oid, value);
        }

        [Size(100)]
        public string Nome
        {
            get => _Nome;
            set => SetPropertyValue(nameof(Nome), ref _Nome, value);
        }

        /// <summary>
        /// The unique index makes a commit fail at the database when another group already holds
        /// the same NomeUrl.
        /// </summary>
        [Size(100)]
        [Indexed(Unique = true)]
        public string NomeUrl
        {
            get => _NomeUrl;
            set => SetPropertyValue(nameof(NomeUrl), ref _NomeUrl, value);
        }

        public MegaBloco? MegaBloco
        {
            get => _MegaBloco;
            set => SetPropertyValue(nameof(MegaBloco), ref _MegaBloco, value);
        }

        public MegaBloco? MegaBlocoRequerido
        {
            get => _MegaBlocoRequerido;
            set => SetPropertyValue(nameof(MegaBlocoRequerido), ref _MegaBlocoRequerido, value);
        }

        [DBDefaultValue("0")]
        public TipoGrupo Tipo
        {
            get => _Tipo;
            set => SetPropertyValue(nameof(Tipo), ref _Tipo, value);
        }

        /// <summary>
        /// Shares its association name with Sistema.Grupos, so the two collections are the ends of
        /// one many-to-many link kept in an intermediate table named Grupos_Sistemas.
        /// </summary>
        [Association("Grupos_Sistemas", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<Sistema> Sistemas
        {
            get => GetCollection<Sistema>(nameof(Sistemas));
        }

        /// <summary>
        /// VerificaNulls runs before base.OnSaving, so its effects on this object are in place for
        /// the save.
        /// </summary>
        protected override void OnSaving()
        {
            this.VerificaNulls();

            base.OnSaving();
        }

        /// <summary>
        /// Built once on the first read and reused after that.
        /// </summary>
        public static FieldsClass Fields
        {
            get
            {
                if (_Fields == null)
                {
                    _Fields = new FieldsClass();
                }
                return _Fields;
            }
        }

        /// <summary>
        /// Operand paths come from GetNestedName. Through Grupo.Fields each path is the bare member
        /// name. An instance built with a parent name P yields P.Nome and so on.
        /// </summary>
        public class FieldsClass : DevExpress.Xpo.PersistentBase.FieldsClass
        {
            public FieldsClass(string propertyName) : base(propertyName)
            {
            }

            public FieldsClass()
            {
            }

            public DevExpress.Data.Filtering.OperandProperty Oid
            {
                get => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(Oid)));
            }

            public DevExpress.Data.Filtering.OperandProperty Nome
            {
                get => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(Nome)));
            }

            public DevExpress.Data.Filtering.OperandProperty NomeUrl
            {
                get => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(NomeUrl)));
            }

            public DevExpress.Data.Filtering.OperandProperty MegaBloco
            {
                get => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(MegaBloco)));
            }

            public DevExpress.Data.Filtering.OperandProperty MegaBlocoRequerido
            {
                get => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(MegaBlocoRequerido)));
            }

            public DevExpress.Data.Filtering.OperandProperty Tipo
            {
                get => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(Tipo)));
            }


            public DevExpress.Data.Filtering.OperandProperty Sistemas
            {
                get => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(Sistemas)));
            }

        }

        private static FieldsClass _Fields;
    }
}
