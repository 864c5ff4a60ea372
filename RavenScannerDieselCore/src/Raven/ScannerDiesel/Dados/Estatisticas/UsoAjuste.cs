/*
 * Records one use of an adjustment as an XPO persistent object. It stores the system, adjustment,
 * maker, model and engine strings, two timestamps, a duration, a status code, the app version, a
 * flag, free-form data and an optional session Guid. Each setter routes through SetPropertyValue
 * so the owning Session sees the change. OnSaving calls VerificaNulls before XPO writes the row.
 * The nested FieldsClass exposes one OperandProperty per stored property for criteria.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Data;
using DevExpress.Data.Filtering;

namespace Raven.ScannerDiesel.Dados.Estatisticas
{
    [UserData]
    public class UsoAjuste : XPBaseObject
    {
        Guid _Oid;
        /// <summary>
        /// Key(true) makes XPO generate this Guid for a new record on save, so callers need not
        /// assign it.
        /// </summary>
        [Key(true)]
        public Guid Oid
        {
            get { return _Oid; }
            set { SetPropertyValue(nameof(Oid), ref _Oid, value); }
        }

        int _Serial;

        /// <summary>
        /// Serial is a non-nullable int, so a record saved without setting it stores 0.
        /// </summary>
        public int Serial
        {
            get { return _Serial; }
            set { SetPropertyValue(nameof(Serial), ref _Serial, value); }
        }

        DateTime _Data;
        /// <summary>
        /// Data is a non-nullable DateTime, so a value never assigned is saved as DateTime.MinValue
        /// rather than as NULL. The same holds for DataAtualizacao below.
        /// </summary>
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

        DateTime _DataAtualizacao;
        public DateTime DataAtualizacao
        {
            get { return _DataAtualizacao; }
            set { SetPropertyValue(nameof(DataAtualizacao), ref _DataAtualizacao, value); }
        }

        TimeSpan _Duracao;
        /// <summary>
        /// A TimeSpan that is never assigned stays TimeSpan.Zero.
        /// </summary>
        public TimeSpan Duracao
        {
            get { return _Duracao; }
            set { SetPropertyValue<TimeSpan>(nameof(Duracao), ref _Duracao, value); }
        }

        string _Sistema;
        /// <summary>
        /// Sistema, Ajuste, Montadora, Modelo, Motor and VersaoApp are each marked Size(100), so
        /// the schema XPO generates makes their columns 100 characters wide.
        /// </summary>
        [Size(100)]
        public string Sistema
        {
            get { return _Sistema; }
            set { SetPropertyValue<string>(nameof(Sistema), ref _Sistema, value); }
        }

        string _Ajuste;
        [Size(100)]
        public string Ajuste
        {
            get { return _Ajuste; }
            set { SetPropertyValue<string>(nameof(Ajuste), ref _Ajuste, value); }
        }

        string _Montadora;
        [Size(100)]
        public string Montadora
        {
            get { return _Montadora; }
            set { SetPropertyValue<string>(nameof(Montadora), ref _Montadora, value); }
        }

        string _Modelo;
        [Size(100)]
        public string Modelo
        {
            get { return _Modelo; }
            set { SetPropertyValue<string>(nameof(Modelo), ref _Modelo, value); }
        }

        string _Motor;
        [Size(100)]
        public string Motor
        {
            get { return _Motor; }
            set { SetPropertyValue<string>(nameof(Motor), ref _Motor, value); }
        }

        int _Status;
        public int Status
        {
            get { return _Status; }
            set { SetPropertyValue(nameof(Status), ref _Status, value); }
        }

        string _VersaoApp;
        [Size(100)]
        public string VersaoApp
        {
            get { return _VersaoApp; }
            set { SetPropertyValue<string>(nameof(VersaoApp), ref _VersaoApp, value); }
        }

        bool _BuscaAvancada;
        public bool BuscaAvancada
        {
            get { return _BuscaAvancada; }
            set { SetPropertyValue<bool>(nameof(BuscaAvancada), ref _BuscaAvancada, value); }
        }

        string _Dados;
        /// <summary>
        /// Size(-1) gives Dados an unlimited-length column, unlike the 100-character string columns
        /// above.
        /// </summary>
        [Size(-1)]
        public string Dados
        {
            get { return _Dados; }
            set { SetPropertyValue<string>(nameof(Dados), ref _Dados, value); }
        }

        Guid? _Sessao;
        /// <summary>
        /// Sessao is the only nullable property here. Leaving it null stores a database NULL, while
        /// the other value-type properties always store a value.
        /// </summary>
        public Guid? Sessao
        {
            get { return _Sessao; }
            set { SetPropertyValue<Guid?>(nameof(Sessao), ref _Sessao, value); }
        }

        public UsoAjuste(Session session) : base(session) { }

        protected override void OnSaving()
        {
            // VerificaNulls must run before base.OnSaving so its changes are included in the save.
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
                // Fields is built lazily on first use and cached in the static field below, so
                // later calls return that same instance.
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
            /// This constructor carries a property path prefix that GetNestedName puts in front of
            /// each name, so one FieldsClass can describe members reached through a reference.
            /// </summary>
            public FieldsClass(string propertyName) : base(propertyName) { }

            public OperandProperty Oid
            {
                get { return new OperandProperty(GetNestedName(nameof(Oid))); }
            }

            public OperandProperty Serial
            {
                get { return new OperandProperty(GetNestedName(nameof(Serial))); }
            }

            public OperandProperty Data
            {
                get { return new OperandProperty(GetNestedName(nameof(Data))); }
            }

            public OperandProperty DataOnline
            {
                // DataOnline is a hard-coded string, not nameof, so it must be kept equal to the
                // property name by hand when renaming.
                get { return new OperandProperty(GetNestedName("DataOnline")); }
            }

            public OperandProperty DataAtualizacao
            {
                get { return new OperandProperty(GetNestedName(nameof(DataAtualizacao))); }
            }

            public OperandProperty Duracao
            {
                get { return new OperandProperty(GetNestedName(nameof(Duracao))); }
            }

            public OperandProperty Sistema
            {
                get { return new OperandProperty(GetNestedName(nameof(Sistema))); }
            }

            public OperandProperty Ajuste
            {
                get { return new OperandProperty(GetNestedName(nameof(Ajuste))); }
            }

            public OperandProperty Montadora
            {
                get { return new OperandProperty(GetNestedName(nameof(Montadora))); }
            }

            public OperandProperty Modelo
            {
                get { return new OperandProperty(GetNestedName(nameof(Modelo))); }
            }

            public OperandProperty Motor
            {
                get { return new OperandProperty(GetNestedName(nameof(Motor))); }
            }

            public OperandProperty Status
            {
                get { return new OperandProperty(GetNestedName(nameof(Status))); }
            }

            public OperandProperty VersaoApp
            {
                get { return new OperandProperty(GetNestedName(nameof(VersaoApp))); }
            }

            public OperandProperty BuscaAvancada
            {
                get { return new OperandProperty(GetNestedName(nameof(BuscaAvancada))); }
            }

            public OperandProperty Dados
            {
                get { return new OperandProperty(GetNestedName(nameof(Dados))); }
            }

            public OperandProperty Sessao
            {
                // With the parameterless instance this yields "Sessao". An instance built with
                // "Uso" would yield "Uso.Sessao".
                get { return new OperandProperty(GetNestedName(nameof(Sessao))); }
            }
        }
        #endregion
    }
}
