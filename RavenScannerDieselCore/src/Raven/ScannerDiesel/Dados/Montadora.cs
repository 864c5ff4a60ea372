/*
 * Maps a vehicle maker to the database through DevExpress XPO, with an explicit key, name, logo,
 * engine type and an optional state. Its Modelos collection is the collection end of the
 * one-to-many whose reference end is Modelo.Montadora, and ListaModelos returns a copy of it as a
 * list. Saving runs VerificaNulls before XPO's own saving step. A lazily cached Fields object
 * supplies criteria operands, and Modelo's field set nests it for paths such as Montadora.Nome.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;

namespace Raven.ScannerDiesel.Dados
{
    /// <summary>
    /// Has only a session constructor, so every maker belongs to a session, unlike Modelo, which
    /// can be built outside one.
    /// </summary>
    public class Montadora : XPBaseObject, IPrimaryKey
    {
        int _Oid;
        string _Nome;
        string _Logo;
        int _Tipo;
        string _Estadual;

        public Montadora(Session session) : base(session)
        {

        }

        /// <summary>
        /// Generated by XPO on insert, as in Modelo.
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

        [Size(100)]
        public string Logo
        {
            get => _Logo;
            set => SetPropertyValue(nameof(Logo), ref _Logo, value);
        }

        /// <summary>
        /// Engine type, one of the TipoSistema constants.
        /// </summary>
        public int Tipo
        {
            get => _Tipo;
            set => SetPropertyValue(nameof(Tipo), ref _Tipo, value);
        }

        /// <summary>
        /// State of a maker listed only there (SettingsService.Estado); null for every state.
        /// </summary>
        [Size(2)]
        public string Estadual
        {
            get => _Estadual;
            set => SetPropertyValue(nameof(Estadual), ref _Estadual, value);
        }

        [NonPersistent]
        public List<Modelo> ListaModelos => Modelos.ToList();

        /// <summary>
        /// Collection end of the one-to-many whose reference end is Modelo.Montadora.
        /// </summary>
        [Association("Montadora_Modelos", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<Modelo> Modelos
        {
            // The same collection instance is returned on later reads. Changing it also changes
            // the Montadora reference of the affected models.
            get => GetCollection<Modelo>(nameof(Modelos));
        }


        protected override void OnSaving()
        {
            // Runs before base.OnSaving so the check applies to the values about to be stored.
            this.VerificaNulls();

            base.OnSaving();
        }

        /// <summary>
        /// Root field set with no path prefix, so its operands name Montadora's properties
        /// directly.
        /// </summary>
        public static FieldsClass Fields
        {
            get
            {
                // Lazily built and cached for all callers; unguarded against concurrent first use.
                if (_fields == null)
                {
                    _fields = new FieldsClass();
                }
                return _fields;
            }
        }

        public class FieldsClass : DevExpress.Xpo.PersistentBase.FieldsClass
        {
            /// <summary>
            /// Used when the field set is nested, for example Modelo.Fields.Montadora, so that
            /// names get the "Montadora." prefix.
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

            public DevExpress.Data.Filtering.OperandProperty Nome
            {
                get => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(Nome)));
            }

            public DevExpress.Data.Filtering.OperandProperty Logo
            {
                get => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(Logo)));
            }

            /// <summary>
            /// Names the collection, for aggregate criteria over a maker's models.
            /// </summary>
            public DevExpress.Data.Filtering.OperandProperty Modelos
            {
                get => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(Modelos)));
            }
            /// <summary>
            /// Hides the inherited member with an operand on a property named Fields, which
            /// Montadora does not persist.
            /// </summary>
            new public DevExpress.Data.Filtering.OperandProperty Fields
            {
                get => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(Fields)));
            }
        }

        /// <summary>
        /// Holds the instance cached by Fields. It is separate from Modelo's cache.
        /// </summary>
        private static FieldsClass _fields;
    }

}
