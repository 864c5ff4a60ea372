/*
 * Maps a vehicle model to the database through DevExpress XPO and exposes it for display, for
 * relations and for query criteria. Stored properties go through SetPropertyValue so the owning
 * session sees each change. Read-only properties build display text from stored values.
 * TipoSistema falls back to the maker's Tipo unless a value was set on the row. Relations to the
 * maker and to the Sistema, Diagrama and Conector collections are paired with their other ends by
 * association name. The static Fields object builds typed operands for criteria, including paths
 * that go through the maker.
 */
using DevExpress.Xpo;
namespace Raven.ScannerDiesel.Dados
{
    /// <summary>
    /// Derives from XPBaseObject rather than XPObject, so there is no inherited key and Oid below
    /// serves as the primary key.
    /// </summary>
    public class Modelo : DevExpress.Xpo.XPBaseObject, IPrimaryKey
    {
        int _Oid;
        string _NomeGenerico;
        string _Nome;
        int _AnoInicial;
        int _AnoFinal;
        string _Conector, _Motor, _LocalConector;
        Montadora montadora;
        /// <summary>
        /// Nullable on purpose: null means the row has no engine type of its own and TipoSistema
        /// reads the maker's.
        /// </summary>
        int? _TipoSistema;

        /// <summary>
        /// A summary row outside any session (SelecionarNomeModeloPresenter).
        /// </summary>
        public Modelo() : base(null)
        {
        }

        /// <summary>
        /// Used for rows that are loaded or created through a session and therefore tracked and
        /// saved by it.
        /// </summary>
        public Modelo(DevExpress.Xpo.Session session) : base(session)
        {
        }

        /// <summary>
        /// Key(true) lets XPO generate the value when the row is inserted, so new objects leave Oid
        /// at 0.
        /// </summary>
        [DevExpress.Xpo.Key(true)]
        public int Oid
        {
            get => _Oid;
            // SetPropertyValue records the change with the session and raises change notification,
            // which a plain field assignment would not do.
            set => base.SetPropertyValue(nameof(Oid), ref _Oid, value);
        }

        /// <summary>
        /// Size sets the column length and is the limit for values written to this column.
        /// </summary>
        [DevExpress.Xpo.Size(50)]
        public string NomeGenerico
        {
            get => _NomeGenerico;
            set => SetPropertyValue(nameof(NomeGenerico), ref _NomeGenerico, value);
        }

        [DevExpress.Xpo.Size(50)]
        public string Nome
        {
            get => _Nome;
            set => SetPropertyValue(nameof(Nome), ref _Nome, value);
        }

        /// <summary>
        /// Not stored in the database, so it cannot be used in a server-side criterion.
        /// </summary>
        [DevExpress.Xpo.NonPersistent()]
        public string AnoExibicao
        {
            // Two-digit year range, e.g. 2008 and 2015 give "08-15". Years are zero-padded to four
            // digits first, so an unset year of 0 shows as "00".
            get => AnoInicial.ToString().PadLeft(4, '0').Substring(2, 2) + "-" + AnoFinal.ToString().PadLeft(4, '0').Substring(2, 2);
        }

        /// <summary>
        /// An unset year stays 0, which AnoExibicao shows as "00".
        /// </summary>
        public int AnoInicial
        {
            get => _AnoInicial;
            set => base.SetPropertyValue(nameof(AnoInicial), ref _AnoInicial, value);
        }

        public int AnoFinal
        {
            get => _AnoFinal;
            set => base.SetPropertyValue(nameof(AnoFinal), ref _AnoFinal, value);
        }

        [DevExpress.Xpo.Size(20)]
        public string Conector
        {
            get => _Conector;
            set => SetPropertyValue(nameof(Conector), ref _Conector, value);
        }


        [DevExpress.Xpo.Size(50)]
        public string Motor
        {
            get => _Motor;
            set => SetPropertyValue(nameof(Motor), ref _Motor, value);
        }

        [DevExpress.Xpo.Size(100)]
        public string LocalConector
        {
            get => _LocalConector;
            set => SetPropertyValue(nameof(LocalConector), ref _LocalConector, value);
        }

        /// <summary>
        /// Not stored; built on read from the current Nome and Motor.
        /// </summary>
        [DevExpress.Xpo.NonPersistent]
        public string NomeMotor
        {
            // A null Nome or Motor concatenates as empty, leaving a leading or trailing space.
            get => Nome + " " + Motor;
        }

        /// <summary>
        /// Engine type: the maker's, unless set on a summary row.
        /// </summary>
        [DevExpress.Xpo.NonPersistent]
        public int TipoSistema
        {
            // With no value set and a maker whose Tipo is 2, this returns 2. With neither a value
            // nor a maker, it returns default, 0, which is TipoSistema.Otto.
            get => _TipoSistema ?? (Montadora != null ? Montadora.Tipo : default);
            // Assigns the field directly, so the change is not tracked. Once set, the maker's Tipo
            // is no longer read for this object, and nothing here sets the field back to null.
            set => _TipoSistema = value;
        }

        /// <summary>
        /// Montadora_Modelos is the same name used by Montadora.Modelos, which makes this the
        /// reference end of a one-to-many.
        /// </summary>
        [DevExpress.Xpo.Association("Montadora_Modelos", UseAssociationNameAsIntermediateTableName = true)]
        public Montadora Montadora
        {
            get => montadora;
            // Going through SetPropertyValue on an association property lets XPO keep the maker's
            // Modelos collection in step when the reference changes.
            set => base.SetPropertyValue(nameof(Montadora), ref montadora, value);
        }

        /// <summary>
        /// Association names here must match Sistema.Modelos and Diagrama.Modelos respectively, or
        /// XPO cannot pair the ends.
        /// </summary>
        [DevExpress.Xpo.Association("Sistemas_Modelos", UseAssociationNameAsIntermediateTableName = true)]
        public DevExpress.Xpo.XPCollection<Sistema> Sistemas
        {
            // GetCollection creates the collection on first read and keeps it bound to this
            // object, so later reads return the same instance.
            get => GetCollection<Sistema>(nameof(Sistemas));
        }


        [DevExpress.Xpo.Association("Modelo_Diagramas", UseAssociationNameAsIntermediateTableName = true)]
        public DevExpress.Xpo.XPCollection<Diagrama> Diagramas
        {
            get => GetCollection<Diagrama>(nameof(Diagramas));
        }

        [DevExpress.Xpo.Association("Modelo_Conectores", UseAssociationNameAsIntermediateTableName = true)]
        public DevExpress.Xpo.XPCollection<Conector> Conectores
        {
            get => GetCollection<Conector>(nameof(Conectores));
        }

        /// <summary>
        /// The check runs before base.OnSaving, so it sees the values that are about to be written.
        /// </summary>
        protected override void OnSaving()
        {
            this.VerificaNulls();

            base.OnSaving();
        }

        /// <summary>
        /// Built on first read and then shared by every caller. The parameterless FieldsClass gives
        /// operands with bare property names.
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
        /// Each property returns a new OperandProperty whose name GetNestedName prefixes with this
        /// instance's path. For example, Modelo.Fields.Montadora.Nome resolves to the path
        /// "Montadora.Nome".
        /// </summary>
        public class FieldsClass : DevExpress.Xpo.PersistentBase.FieldsClass
        {
            /// <summary>
            /// Called with a property path when a field set is nested under another class's field
            /// set.
            /// </summary>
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

            public DevExpress.Data.Filtering.OperandProperty NomeGenerico
            {
                get => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(NomeGenerico)));
            }

            public DevExpress.Data.Filtering.OperandProperty Nome
            {
                get => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(Nome)));
            }

            public DevExpress.Data.Filtering.OperandProperty AnoInicial
            {
                get => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(AnoInicial)));
            }

            public DevExpress.Data.Filtering.OperandProperty AnoFinal
            {
                get => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(AnoFinal)));
            }

            public DevExpress.Data.Filtering.OperandProperty Conector
            {
                get => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(Conector)));
            }

            public DevExpress.Data.Filtering.OperandProperty Motor
            {
                get => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(Motor)));
            }

            public DevExpress.Data.Filtering.OperandProperty LocalConector
            {
                get => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(LocalConector)));
            }

            /// <summary>
            /// Returns a nested field set, so criteria can reach into the maker, e.g.
            /// Fields.Montadora.Nome.
            /// </summary>
            public Montadora.FieldsClass Montadora
            {
                get => new Montadora.FieldsClass(GetNestedName(nameof(Montadora)));
            }

            /// <summary>
            /// Names the collection itself, for use in aggregate criteria such as counting or
            /// testing related Sistema rows.
            /// </summary>
            public DevExpress.Data.Filtering.OperandProperty Sistemas
            {
                get => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(Sistemas)));
            }

            public DevExpress.Data.Filtering.OperandProperty Diagramas
            {
                get => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(Diagramas)));
            }

            public DevExpress.Data.Filtering.OperandProperty Conectores
            {
                get => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(Conectores)));
            }
        }

        /// <summary>
        /// Holds the instance cached by Fields. It is null until the first read.
        /// </summary>
        private static FieldsClass _Fields;
    }

}
