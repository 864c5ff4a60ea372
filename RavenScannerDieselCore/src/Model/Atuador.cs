/*
 * Holds one actuator as a bindable model: every property setter goes through ChangeProperty, and
 * the constructor takes the identifier and mode from its arguments and the description from the
 * shared Dados instance.
 */
using Raven.ScannerDiesel.Core.Kernel;

namespace Raven.ScannerDiesel.Core.Model
{
    using Dados = Raven.ScannerDiesel.Core.Kernel.Dados;
    public class Atuador : BaseNotifyPropertyChanged
    {
        private int _Identificador;
        public int Identificador { get { return _Identificador; } set { ChangeProperty(ref _Identificador, value); } }

        private string _Descricao;
        public string Descricao { get { return _Descricao; } set { ChangeProperty(ref _Descricao, value); } }

        private ModoAtuador _Modo;
        public ModoAtuador Modo { get { return _Modo; } set { ChangeProperty(ref _Modo, value); } }

        private bool _Ativo;
        public bool Ativo { get { return _Ativo; } set { ChangeProperty(ref _Ativo, value); } }

        /// <summary>
        /// The description is looked up from Dados.Instance by Identificador at creation time.
        /// Ativo starts as false.
        /// </summary>
        public Atuador(int Identificador, ModoAtuador Modo)
        {
            this.Identificador = Identificador;
            this.Modo = Modo;
            // The description is read only here, so setting Identificador later leaves Descricao
            // unchanged.
            this.Descricao = Dados.Instance.GetDescricaoAtuador(Identificador);
        }
    }
}
