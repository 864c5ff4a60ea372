/*
 * Defines an XPO persistent object that holds one record, keyed by a generated Guid. The record
 * has an integer serial, two 100-character strings, two timestamps, a flag and an app version
 * string. Every setter goes through SetPropertyValue, so the owning session sees each change, and
 * OnSaving calls VerificaNulls before the base save logic runs. The nested FieldsClass and its
 * shared static instance Fields supply typed OperandProperty operands named after these same
 * properties, for building query criteria.
 */
namespace Raven.ScannerDiesel.Dados.Estatisticas
{
    using System;
    using DevExpress.Xpo;
    using DevExpress.Data.Filtering;

    [UserData]
    public class FalhaDesconhecida : XPBaseObject
    {
        /// <summary>
        /// The instance belongs to the session passed in here, which loads, tracks and saves it, so
        /// new objects are created against a live session.
        /// </summary>
        public FalhaDesconhecida(DevExpress.Xpo.Session session)
            : base(session)
        {
        }

        #region campos
        private Guid _Oid;
        private int _Serial;
        private string _Codigo;
        private string _Sistema;
        private DateTime _DataAtualizacao;
        private DateTime _Data;
        private bool _DataOnline;
        private string _VersaoApp;
        #endregion

        #region metodos default
        /// <summary>
        /// With AutoGenerate set, XPO assigns a fresh Guid when a new object is saved with an empty
        /// key, so callers normally leave Oid unset.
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

        /// <summary>
        /// Size(100) sets the column length XPO uses when it creates the schema; Sistema and
        /// VersaoApp below use the same 100-character limit.
        /// </summary>
        [DevExpress.Xpo.Size(100)]
        public string Codigo
        {
            get
            {
                return _Codigo;
            }
            set
            {
                SetPropertyValue(nameof(Codigo), ref _Codigo, value);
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

        /// <summary>
        /// VerificaNulls runs before base.OnSaving, so anything it changes on the object is already
        /// in place when the save continues.
        /// </summary>
        protected override void OnSaving()
        {
            this.VerificaNulls();
            base.OnSaving();
        }
        #endregion

        #region Persistent Aliases

        /// <summary>
        /// Built on the first read of Fields and then shared by every later caller.
        /// </summary>
        private static FalhaDesconhecida.FieldsClass _Fields;
        public static FalhaDesconhecida.FieldsClass Fields
        {
            get
            {
                if (_Fields == null)
                    _Fields = new FalhaDesconhecida.FieldsClass();
                return _Fields;
            }
        }

        /// <summary>
        /// Each operand is built from GetNestedName, so the parameterless instance gives paths such
        /// as Codigo, while new FieldsClass("Falha") gives Falha.Codigo, letting criteria reach
        /// these members through a reference property.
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

            public OperandProperty Oid { get { return new OperandProperty(GetNestedName(nameof(Oid))); } }


            public OperandProperty Serial { get { return new OperandProperty(GetNestedName(nameof(Serial))); } }

            public OperandProperty Codigo { get { return new OperandProperty(GetNestedName(nameof(Codigo))); } }


            public OperandProperty Sistema { get { return new OperandProperty(GetNestedName(nameof(Sistema))); } }

            public OperandProperty DataAtualizacao { get { return new OperandProperty(GetNestedName(nameof(DataAtualizacao))); } }

            public OperandProperty Data { get { return new OperandProperty(GetNestedName(nameof(Data))); } }

            public OperandProperty DataOnline { get { return new OperandProperty(GetNestedName(nameof(DataOnline))); } }

            public OperandProperty VersaoApp { get { return new OperandProperty(GetNestedName(nameof(VersaoApp))); } }
        }
        #endregion
    }
}
