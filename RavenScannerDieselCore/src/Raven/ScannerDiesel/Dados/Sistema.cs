/*
 * Maps a system record into XPO with these fields: name, enum names, firmware CRC text and size,
 * availability, minimum version and update time. It also links the record to models, diagrams,
 * connectors, groups, one TipoSistema and fault files. Most many-to-many links are XPO association
 * collections backed by intermediate tables named after the association. Fault files instead go
 * through ArquivosSistemas link objects, and a many-to-many alias exposes them directly. Setters
 * report changes to the session through SetPropertyValue, and OnSaving runs VerificaNulls ahead of
 * XPO's own save. Fields builds typed criteria operands and nests into TipoSistema's own field
 * set.
 */
using System;
using System.Collections.Generic;
using DevExpress.Xpo;

namespace Raven.ScannerDiesel.Dados
{
    public class Sistema : XPBaseObject, IPrimaryKey
    {
        int _Oid;
        string _Nome;
        string _Informacoes;
        string _NomeEnum;
        string _CRCFirmware;
        int _TamanhoFirmware;
        string _NomeEnumLegado;
        bool _Disponivel;
        string _VersaoMinima;
        DateTime _DataAtualizacao;
        TipoSistema _TipoSistema;
        Enumeracao _Enumeracao;

        public Sistema(Session session) : base(session)
        {

        }

        /// <summary>
        /// Key(true) makes Oid database-generated on the first insert.
        /// </summary>
        [Key(true)]
        public int Oid
        {
            get => _Oid;
            set => SetPropertyValue(nameof(Oid), ref _Oid, value);
        }

        /// <summary>
        /// Size sets the width of the database column XPO creates for this string, and the same
        /// rule holds for the other sized strings below.
        /// </summary>
        [Size(50)]
        public string Nome
        {
            get => _Nome;
            set => SetPropertyValue(nameof(Nome), ref _Nome, value);
        }

        [Size(50)]
        public string Informacoes
        {
            get => _Informacoes;
            set => SetPropertyValue(nameof(Informacoes), ref _Informacoes, value);
        }

        [Size(50)]
        public string NomeEnum
        {
            get => _NomeEnum;
            set => SetPropertyValue(nameof(NomeEnum), ref _NomeEnum, value);
        }

        [Size(8)]
        public string CRCFirmware
        {
            get => _CRCFirmware;
            set => SetPropertyValue(nameof(CRCFirmware), ref _CRCFirmware, value);
        }

        public int TamanhoFirmware
        {
            get => _TamanhoFirmware;
            set => SetPropertyValue(nameof(TamanhoFirmware), ref _TamanhoFirmware, value);
        }

        [Size(50)]
        public string NomeEnumLegado
        {
            get => _NomeEnumLegado;
            set => SetPropertyValue(nameof(NomeEnumLegado), ref _NomeEnumLegado, value);
        }

        public bool Disponivel
        {
            get => _Disponivel;
            set => SetPropertyValue(nameof(Disponivel), ref _Disponivel, value);
        }

        [Size(20)]
        public string VersaoMinima
        {
            get => _VersaoMinima;
            set => SetPropertyValue(nameof(VersaoMinima), ref _VersaoMinima, value);
        }

        /// <summary>
        /// A plain DateTime, so it cannot be null in code, and a new object holds DateTime.MinValue
        /// until it is set.
        /// </summary>
        public DateTime DataAtualizacao
        {
            get => _DataAtualizacao;
            set => SetPropertyValue(nameof(DataAtualizacao), ref _DataAtualizacao, value);
        }

        /// <summary>
        /// Many-to-many with Modelo through an intermediate table named Sistemas_Modelos; the
        /// matching end on Modelo must carry the same association name.
        /// </summary>
        [Association("Sistemas_Modelos", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<Modelo> Modelos
        {
            get => GetCollection<Modelo>(nameof(Modelos));
        }

        [Association("Sistema_Diagramas", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<Diagrama> Diagramas
        {
            get => GetCollection<Diagrama>(nameof(Diagramas));
        }

        [Association("Sistema_Conectores", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<Conector> Conectores
        {
            get => GetCollection<Conector>(nameof(Conectores));
        }

        /// <summary>
        /// Reference end of the TipoSistema_Sistemas association. XPO keeps both ends of an
        /// association in step, so assigning a TipoSistema here also places this object in that
        /// TipoSistema's Sistemas collection.
        /// </summary>
        [Association("TipoSistema_Sistemas", UseAssociationNameAsIntermediateTableName = true)]
        public TipoSistema TipoSistema
        {
            get => _TipoSistema;
            set => SetPropertyValue(nameof(TipoSistema), ref _TipoSistema, value);
        }

        /// <summary>
        /// ManyToManyAlias exposes the ArquivoDeFalhas objects reached by following each
        /// ArquivosSistemas link's ArquivosDeFalhas reference. The fault files therefore appear as
        /// a direct list, while the link objects hold the actual relation.
        /// </summary>
        [ManyToManyAlias("ArquivosSistemas", "ArquivosDeFalhas")]
        public System.Collections.Generic.IList<ArquivoDeFalhas> ArquivosDeFalhas
        {
            get => GetList<ArquivoDeFalhas>(nameof(ArquivosDeFalhas));
        }

        /// <summary>
        /// The alias above is built from this list, so the ArquivosSistemas links recorded here
        /// decide which fault files it shows.
        /// </summary>
        [Association("ArquivosSistemas_Sistemas")]
        public IList<ArquivosSistemas> ArquivosSistemas { get => GetList<ArquivosSistemas>(); }

        /// <summary>
        /// The column gets a database default of 0, and in code a new Sistema holds its type's
        /// default value until this property is set.
        /// </summary>
        [DBDefaultValue("0")]
        public Enumeracao Enumeracao
        {
            get => _Enumeracao;
            set => SetPropertyValue(nameof(Enumeracao), ref _Enumeracao, value);
        }

        /// <summary>
        /// This is the other end of Grupo.Sistemas. Both carry the Grupos_Sistemas name, so they
        /// share one intermediate table and an edit on either side shows on the other.
        /// </summary>
        [Association("Grupos_Sistemas", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<Grupo> Grupos
        {
            get => GetCollection<Grupo>(nameof(Grupos));
        }


        /// <summary>
        /// VerificaNulls is called before base.OnSaving, so its changes to this object are part of
        /// what gets saved.
        /// </summary>
        protected override void OnSaving()
        {
            this.VerificaNulls();

            base.OnSaving();
        }

        /// <summary>
        /// Built on the first read and reused by every later call.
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
        /// Each property wraps a member path from GetNestedName. The parameterless instance behind
        /// Fields yields bare names, and an instance created with a parent path adds that path as a
        /// prefix.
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

            public DevExpress.Data.Filtering.OperandProperty Informacoes
            {
                get => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(Informacoes)));
            }

            public DevExpress.Data.Filtering.OperandProperty NomeEnum
            {
                get => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(NomeEnum)));
            }

            public DevExpress.Data.Filtering.OperandProperty CRCFirmware
            {
                get => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(CRCFirmware)));
            }

            public DevExpress.Data.Filtering.OperandProperty TamanhoFirmware
            {
                get => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(TamanhoFirmware)));
            }

            public DevExpress.Data.Filtering.OperandProperty NomeEnumLegado
            {
                get => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(NomeEnumLegado)));
            }

            public DevExpress.Data.Filtering.OperandProperty Disponivel
            {
                get => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(Disponivel)));
            }

            public DevExpress.Data.Filtering.OperandProperty VersaoMinima
            {
                get => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(VersaoMinima)));
            }

            public DevExpress.Data.Filtering.OperandProperty DataAtualizacao
            {
                get => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(DataAtualizacao)));
            }

            public DevExpress.Data.Filtering.OperandProperty Modelos
            {
                get => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(Modelos)));
            }

            public DevExpress.Data.Filtering.OperandProperty Diagramas
            {
                get => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(Diagramas)));
            }

            public DevExpress.Data.Filtering.OperandProperty Conectores
            {
                get => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(Conectores)));
            }

            /// <summary>
            /// Returns TipoSistema's field set rooted at this path. So
            /// Sistema.Fields.TipoSistema.Nome gives the operand path TipoSistema.Nome, for
            /// filtering systems by their type's name.
            /// </summary>
            public TipoSistema.FieldsClass TipoSistema
            {
                get => new TipoSistema.FieldsClass(GetNestedName(nameof(TipoSistema)));
            }

            public DevExpress.Data.Filtering.OperandProperty ArquivosDeFalhas
            {
                get => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(ArquivosDeFalhas)));
            }

            public DevExpress.Data.Filtering.OperandProperty ArquivosSistemas
            {
                get => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(ArquivosSistemas)));
            }

            public DevExpress.Data.Filtering.OperandProperty Enumeracao
            {
                get => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(Enumeracao)));
            }

            public DevExpress.Data.Filtering.OperandProperty Grupos
            {
                get => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(Grupos)));
            }

        }

        private static FieldsClass _Fields;
    }

}
