/*
 * Defines an XPO persistent object with a name of up to 100 characters and a Sintomas flag. It
 * links to Sistema records through ArquivosSistemas join objects. The ArquivosSistemas collection
 * is the real association, and Sistemas is a many-to-many alias over it. VerificaNulls runs before
 * the base save logic on each save.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace Raven.ScannerDiesel.Dados
{
    public class ArquivoDeFalhas : XPBaseObject
    {
        public ArquivoDeFalhas(Session session) : base(session) { }

        private int _Oid;
        [Key(AutoGenerate = true)]
        public int Oid
        {
            get { return _Oid; }
            set { SetPropertyValue(nameof(Oid), ref _Oid, value); }
        }

        private string _Nome;
        [Size(100)]
        public string Nome
        {
            get { return _Nome; }
            set { SetPropertyValue(nameof(Nome), ref _Nome, value); }
        }

        private bool _Sintomas;
        /// <summary>
        /// Verdadeiro se for relativo a sintomas.
        /// </summary>
        public bool Sintomas
        {
            get => _Sintomas;
            set => SetPropertyValue(nameof(Sintomas), ref _Sintomas, value);
        }

        /// <summary>
        /// XPO resolves this alias by reading the Sistemas reference of each object in the
        /// ArquivosSistemas collection, so renaming either property breaks the mapping.
        /// </summary>
        [ManyToManyAlias(nameof(ArquivosSistemas), nameof(Dados.ArquivosSistemas.Sistemas))]
        public IList<Sistema> Sistemas
        {
            get { return GetList<Sistema>(nameof(Sistemas)); }
        }

        /// <summary>
        /// The name must match the Association on ArquivosSistemas.ArquivosDeFalhas, which is how
        /// XPO pairs this collection with that reference.
        /// </summary>
        [AssociationAttribute("ArquivosSistemas_Arquivos")]
        public IList<ArquivosSistemas> ArquivosSistemas
        {
            get { return GetList<ArquivosSistemas>(nameof(ArquivosSistemas)); }
        }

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
            /// <summary>
            /// Each access builds a new operand, and GetNestedName adds the parent path, so
            /// ArquivosSistemas.Fields.ArquivosDeFalhas.Nome gives the path ArquivosDeFalhas.Nome.
            /// </summary>
            public OperandProperty Oid { get { return new OperandProperty(GetNestedName(nameof(Oid))); } }
            public OperandProperty Nome { get { return new OperandProperty(GetNestedName(nameof(Nome))); } }
            public OperandProperty Sintomas { get { return new OperandProperty(GetNestedName(nameof(Sintomas))); } }
            public OperandProperty Sistemas { get { return new OperandProperty(GetNestedName(nameof(Sistemas))); } }
            public OperandProperty ArquivosSistemas { get { return new OperandProperty(GetNestedName(nameof(ArquivosSistemas))); } }
        }
    }
}
