/*
 * Defines an XPO persistent record keyed by a generated Guid. It stores a serial, two timestamps,
 * an online flag, an optional duration, a connection count, a system name, vehicle make, model and
 * engine strings, a status code and an app version. It also stores VIN, DiagIdx, EcuID and SoftECU
 * strings, an unlimited ECU text and two boolean flags. All setters route through
 * SetPropertyValue, so the session tracks every change and only saves what it has seen modified.
 * OnSaving calls VerificaNulls before the base save. The nested FieldsClass mirrors each persisted
 * property as an OperandProperty, and the static Fields instance serves it for writing query
 * criteria against these columns.
 */
namespace Raven.ScannerDiesel.Dados.Estatisticas
{
    using System;
    using DevExpress.Xpo;
    using DevExpress.Data.Filtering;

    [UserData]
    public class UsoSistema : XPBaseObject
    {
        /// <summary>
        /// The session passed here owns this object and is the one that saves it, so every
        /// UsoSistema is created inside a live session.
        /// </summary>
        public UsoSistema(DevExpress.Xpo.Session session)
            : base(session)
        {
        }

        #region campos
        private Guid _Oid;
        private int _Serial;
        private DateTime _Data;
        private DateTime _DataAtualizacao;
        private bool _DataOnline;
        private TimeSpan? _Duracao;
        private int _Conexoes;
        private string _Sistema;
        private string _Montadora;
        private string _Modelo;
        private string _Motor;
        private int _Status;
        private string _VersaoApp;
        private string _VIN;
        private string _DiagIdx;
        private string _EcuID;
        private string _SoftECU;
        private bool _RelatorioFalhas;
        private string _ECU;
        private bool _BuscaAvancada;
        #endregion

        #region metodos default
        /// <summary>
        /// AutoGenerate makes XPO create a new Guid for an unsaved object whose key is still empty,
        /// so code creating records does not set Oid itself.
        /// </summary>
        [DevExpress.Xpo.Key(AutoGenerate = true)]
        public Guid Oid
        {
            get
            {
                return _Oid;
            }
            set
            {
                SetPropertyValue(nameof(Oid), ref _Oid, value);
            }
        }

        public int Serial
        {
            get
            {
                return _Serial;
            }
            set
            {
                SetPropertyValue(nameof(Serial), ref _Serial, value);
            }
        }

        public DateTime Data
        {
            get
            {
                return _Data;
            }
            set
            {
                SetPropertyValue(nameof(Data), ref _Data, value);
            }
        }

        public DateTime DataAtualizacao
        {
            get
            {
                return _DataAtualizacao;
            }
            set
            {
                SetPropertyValue(nameof(DataAtualizacao), ref _DataAtualizacao, value);
            }
        }

        public bool DataOnline
        {
            get
            {
                return _DataOnline;
            }
            set
            {
                SetPropertyValue(nameof(DataOnline), ref _DataOnline, value);
            }
        }

        /// <summary>
        /// Nullable, so a record can be saved with no duration at all; the column then holds NULL
        /// rather than a zero TimeSpan, and readers must handle the missing value.
        /// </summary>
        public TimeSpan? Duracao
        {
            get
            {
                return _Duracao;
            }
            set
            {
                SetPropertyValue(nameof(Duracao), ref _Duracao, value);
            }
        }

        /// <summary>
        /// DBDefaultValue("0") gives the database column a default of 0, which fills rows already
        /// in the table when XPO adds this column; a new object in memory starts at 0 anyway as an
        /// int.
        /// </summary>
        [DBDefaultValue("0")]
        public int Conexoes
        {
            get
            {
                return _Conexoes;
            }
            set
            {
                SetPropertyValue(nameof(Conexoes), ref _Conexoes, value);
            }
        }

        [DevExpress.Xpo.Size(100)]
        public string Sistema
        {
            get
            {
                return _Sistema;
            }
            set
            {
                SetPropertyValue(nameof(Sistema), ref _Sistema, value);
            }
        }

        /// <summary>
        /// Make, model and engine share a 50-character column limit, half of the 100 used for the
        /// other strings here.
        /// </summary>
        [DevExpress.Xpo.Size(50)]
        public string Montadora
        {
            get
            {
                return _Montadora;
            }
            set
            {
                SetPropertyValue(nameof(Montadora), ref _Montadora, value);
            }
        }

        [DevExpress.Xpo.Size(50)]
        public string Modelo
        {
            get
            {
                return _Modelo;
            }
            set
            {
                SetPropertyValue(nameof(Modelo), ref _Modelo, value);
            }
        }

        [DevExpress.Xpo.Size(50)]
        public string Motor
        {
            get
            {
                return _Motor;
            }
            set
            {
                SetPropertyValue(nameof(Motor), ref _Motor, value);
            }
        }

        public int Status
        {
            get
            {
                return _Status;
            }
            set
            {
                SetPropertyValue(nameof(Status), ref _Status, value);
            }
        }

        /// <summary>
        /// VersaoApp, VIN, DiagIdx, EcuID and SoftECU all map to 100-character columns when XPO
        /// builds the schema.
        /// </summary>
        [DevExpress.Xpo.Size(100)]
        public string VersaoApp
        {
            get
            {
                return _VersaoApp;
            }
            set
            {
                SetPropertyValue(nameof(VersaoApp), ref _VersaoApp, value);
            }
        }

        [DevExpress.Xpo.Size(100)]
        public string VIN
        {
            get
            {
                return _VIN;
            }
            set
            {
                SetPropertyValue(nameof(VIN), ref _VIN, value);
            }
        }

        [DevExpress.Xpo.Size(100)]
        public string DiagIdx
        {
            get
            {
                return _DiagIdx;
            }
            set
            {
                SetPropertyValue(nameof(DiagIdx), ref _DiagIdx, value);
            }
        }

        [DevExpress.Xpo.Size(100)]
        public string EcuID
        {
            get
            {
                return _EcuID;
            }
            set
            {
                SetPropertyValue(nameof(EcuID), ref _EcuID, value);
            }
        }

        [DevExpress.Xpo.Size(100)]
        public string SoftECU
        {
            get
            {
                return _SoftECU;
            }
            set
            {
                SetPropertyValue(nameof(SoftECU), ref _SoftECU, value);
            }
        }

        public bool RelatorioFalhas
        {
            get
            {
                return _RelatorioFalhas;
            }
            set
            {
                SetPropertyValue(nameof(RelatorioFalhas), ref _RelatorioFalhas, value);
            }
        }

        /// <summary>
        /// Size(int.MaxValue) lifts the length limit used on the other strings, so XPO picks a
        /// large text column type for ECU instead of a sized one.
        /// </summary>
        [DevExpress.Xpo.Size(int.MaxValue)]
        public string ECU
        {
            get
            {
                return _ECU;
            }
            set
            {
                SetPropertyValue(nameof(ECU), ref _ECU, value);
            }
        }

        public bool BuscaAvancada
        {
            get
            {
                return _BuscaAvancada;
            }
            set
            {
                SetPropertyValue(nameof(BuscaAvancada), ref _BuscaAvancada, value);
            }
        }

        /// <summary>
        /// VerificaNulls runs first so that whatever it sets on the object is present when
        /// base.OnSaving carries on with the save.
        /// </summary>
        protected override void OnSaving()
        {
            this.VerificaNulls();
            base.OnSaving();
        }

        #endregion

        #region Persistent Aliases

        /// <summary>
        /// Created lazily on the first read of Fields and reused by all later reads.
        /// </summary>
        private static UsoSistema.FieldsClass _Fields;
        public static UsoSistema.FieldsClass Fields
        {
            get
            {
                if (_Fields == null)
                    _Fields = new UsoSistema.FieldsClass();
                return _Fields;
            }
        }

        /// <summary>
        /// GetNestedName prefixes each name with the path given to the constructor, so Fields.VIN
        /// yields VIN, and new FieldsClass("Uso").VIN yields Uso.VIN for criteria that go through a
        /// reference property.
        /// </summary>
        public class FieldsClass : PersistentBase.FieldsClass
        {
            public FieldsClass()
                : base()
            {
            }

            public FieldsClass(string propertyName)
                : base(propertyName)
            {
            }

            /// <summary>
            /// Each getter returns a new OperandProperty on every read, so operands taken from
            /// Fields can be combined into separate criteria freely.
            /// </summary>
            public OperandProperty Oid { get { return new OperandProperty(GetNestedName(nameof(Oid))); } }

            public OperandProperty Serial { get { return new OperandProperty(GetNestedName(nameof(Serial))); } }

            public OperandProperty Data { get { return new OperandProperty(GetNestedName(nameof(Data))); } }

            public OperandProperty DataAtualizacao { get { return new OperandProperty(GetNestedName(nameof(DataAtualizacao))); } }

            public OperandProperty DataOnline { get { return new OperandProperty(GetNestedName(nameof(DataOnline))); } }

            public OperandProperty Duracao { get { return new OperandProperty(GetNestedName(nameof(Duracao))); } }

            public OperandProperty Conexoes { get { return new OperandProperty(GetNestedName(nameof(Conexoes))); } }

            public OperandProperty Sistema { get { return new OperandProperty(GetNestedName(nameof(Sistema))); } }

            public OperandProperty Montadora { get { return new OperandProperty(GetNestedName(nameof(Montadora))); } }

            public OperandProperty Modelo { get { return new OperandProperty(GetNestedName(nameof(Modelo))); } }

            public OperandProperty Motor { get { return new OperandProperty(GetNestedName(nameof(Motor))); } }

            public OperandProperty Status { get { return new OperandProperty(GetNestedName(nameof(Status))); } }

            public OperandProperty VersaoApp { get { return new OperandProperty(GetNestedName(nameof(VersaoApp))); } }

            public OperandProperty VIN { get { return new OperandProperty(GetNestedName(nameof(VIN))); } }

            public OperandProperty DiagIdx { get { return new OperandProperty(GetNestedName(nameof(DiagIdx))); } }

            public OperandProperty EcuID { get { return new OperandProperty(GetNestedName(nameof(EcuID))); } }

            public OperandProperty SoftECU { get { return new OperandProperty(GetNestedName(nameof(SoftECU))); } }

            public OperandProperty RelatorioFalhas { get { return new OperandProperty(GetNestedName(nameof(RelatorioFalhas))); } }

            public OperandProperty ECU { get { return new OperandProperty(GetNestedName(nameof(ECU))); } }

            /// <summary>
            /// Every persisted property above has a matching operand named by nameof, so a property
            /// added or renamed on the class also needs its operand here for criteria to reach the
            /// same column.
            /// </summary>
            public OperandProperty BuscaAvancada { get { return new OperandProperty(GetNestedName(nameof(BuscaAvancada))); } }
        }
        #endregion
    }
}
