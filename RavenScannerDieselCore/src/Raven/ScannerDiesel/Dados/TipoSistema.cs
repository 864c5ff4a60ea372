/*
 * Persists an engine-type record in XPO with a name, an injection flag and the one-to-many set of
 * Sistema rows that reference it. Integer constants name the type codes, and setters record
 * changes with SetPropertyValue. OnSaving runs VerificaNulls before the base save. Fields builds
 * criteria operands, which can also be reached nested from Sistema.Fields.TipoSistema.
 */
using DevExpress.Xpo;

namespace Raven.ScannerDiesel.Dados
{
    public class TipoSistema : XPBaseObject, IPrimaryKey
    {
        /// <summary>
        /// Engine types of a maker (Montadora.Tipo, Modelo.TipoSistema), grouped by the FiltroTipoSistema tabs.
        /// </summary>
        public const int Otto = 0, Diesel = 1, DieselLeve = 2, DieselNOx = 3, DieselPesado = 4;

        int _Oid;
        string _Nome;
        bool _Injecao;

        public TipoSistema(Session session) : base(session)
        {
        }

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
        /// The filter text compares the column, which replaces {0}, with bit 1, so the named index
        /// covers only rows where Injecao is true.
        /// </summary>
        [Indexed(Name = "IX_TipoSistema_Injecao_Unico"), FilteredIndex("{0} = CAST(1 AS BIT)") ]
        public bool Injecao
        {
            get => _Injecao;
            set => SetPropertyValue(nameof(Injecao), ref _Injecao, value);
        }

        /// <summary>
        /// This is the one-to-many end whose counterpart is the Sistema.TipoSistema reference. The
        /// collection lists every Sistema whose reference points at this type.
        /// </summary>
        [Association("TipoSistema_Sistemas", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<Sistema> Sistemas
        {
            get => GetCollection<Sistema>(nameof(Sistemas));
        }

        /// <summary>
        /// VerificaNulls runs ahead of base.OnSaving, so its effects are part of the saved state.
        /// </summary>
        protected override void OnSaving()
        {
            this.VerificaNulls();

            base.OnSaving();
        }

        /// <summary>
        /// Created on the first read and then shared by every later caller.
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

            public DevExpress.Data.Filtering.OperandProperty Injecao
            {
                get => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(Injecao)));
            }


            public DevExpress.Data.Filtering.OperandProperty Sistemas
            {
                get => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(Sistemas)));
            }

        }

        private static FieldsClass _Fields;
    }
}
