/*
 * Carries four independent boolean flags, each read from its backing field and written through the
 * inherited ChangeProperty helper; no flag is derived from another.
 */
using Raven.ScannerDiesel.Core.Model;

namespace Raven.ScannerDiesel.Core.Model.CentralDoCliente
{
    public class DadosCadastro :
        BaseNotifyPropertyChanged
    {

        /// <summary>
        /// All four flags start false until a setter assigns them.
        /// </summary>
        private bool _TemporarioAtivo;
        private bool _PermitirLiberarTemporario;
        private bool _TemporarioUsado;
        private bool _CreditoRecorrente;

        public bool TemporarioAtivo
        {
            get => _TemporarioAtivo;
            set => ChangeProperty(ref _TemporarioAtivo, value);
        }

        public bool PermitirLiberarTemporario
        {
            get => _PermitirLiberarTemporario;
            set => ChangeProperty(ref _PermitirLiberarTemporario, value);
        }

        public bool TemporarioUsado
        {
            get => _TemporarioUsado;
            set => ChangeProperty(ref _TemporarioUsado, value);
        }

        public bool CreditoRecorrente
        {
            get => _CreditoRecorrente;
            set => ChangeProperty(ref _CreditoRecorrente, value);
        }
    }
}
