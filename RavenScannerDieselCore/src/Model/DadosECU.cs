/*
 * Bindable pair of an ECU identifier and its raw data string, with a display text looked up from
 * the shared Dados.Instance when the object is constructed.
 */
using Raven.ScannerDiesel.Core.Kernel;

namespace Raven.ScannerDiesel.Core.Model
{
    public class DadosECU : BaseNotifyPropertyChanged
    {
        private int _Identificacao;
        public int Identificacao { get { return _Identificacao; } set { ChangeProperty(ref _Identificacao, value); } }

        private string _Dados;
        public string Dados { get { return _Dados; } set { ChangeProperty(ref _Dados, value); } }

        private string _Texto;
        public string Texto { get { return _Texto; } set { ChangeProperty(ref _Texto, value); } }

        private bool _Invisivel;
        public bool Invisivel { get { return _Invisivel; } set { ChangeProperty(ref _Invisivel, value); } }

        public DadosECU(int Identificador, string Dados)
        {
            this.Identificacao = Identificador;
            this.Dados = Dados;
            // Written as Kernel.Dados because inside this constructor the bare name Dados means
            // the string parameter.
            this.Texto = Kernel.Dados.Instance.GetDescricaoECU(Identificador);
        }
    }
}
