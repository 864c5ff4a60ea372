/*
 * Holds one adjustment entry as a bindable object: each setter goes through ChangeProperty, and
 * the constructor fills the text fields from lookups on the shared Dados.Instance, keyed by the
 * identifier.
 */
using Raven.ScannerDiesel.Core.Kernel;

namespace  Raven.ScannerDiesel.Core.Model
{
    using Dados = Raven.ScannerDiesel.Core.Kernel.Dados;
    public class Ajuste : BaseNotifyPropertyChanged
    {
        private int _Identificador;
        public int Identificador { get { return _Identificador; } set { ChangeProperty(ref _Identificador, value); } }

        private int _Tipo;
        public int Tipo { get { return _Tipo; } set { ChangeProperty(ref _Tipo, value); } }

        private int _TextoAjuste;
        public int TextoAjuste { get { return _TextoAjuste; } set { ChangeProperty(ref _TextoAjuste, value); } }

        private string _Descricao;
        public string Descricao { get { return _Descricao; } set { ChangeProperty(ref _Descricao, value); } }

        private string _Mensagem;
        public string Mensagem { get { return _Mensagem; } set { ChangeProperty(ref _Mensagem, value); } }

        private string _Grupo;
        public string Grupo { get { return _Grupo; } set { ChangeProperty(ref _Grupo, value); } }

        public Ajuste(int Identificador, int Tipo, int TextoAjuste)
        {
            this.Identificador = Identificador;
            this.Tipo = Tipo;
            this.TextoAjuste = TextoAjuste;
            this.Descricao = Dados.Instance.GetDescricaoAjuste(Identificador);
            this.Grupo = Dados.Instance.GetGrupoAjuste(Identificador);
            // Stores a text key, not the text itself. For example, TextoAjuste 5 gives Prefixo
            // followed by "textos_5". Descricao and Grupo above are read from Dados.Instance using
            // Identificador.
            this.Mensagem = Dados.Instance.Prefixo + "textos_" + TextoAjuste;
        }
    }
}
