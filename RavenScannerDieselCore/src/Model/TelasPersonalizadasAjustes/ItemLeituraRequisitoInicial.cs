/*
 * Pairs a Leitura with a status key and a requirement text built from its limits. The constructor
 * evaluates the status at once, and Leitura must not be null because both methods dereference it.
 * Later changes to the reading's value leave Status stale until AtualizaStatus is called again.
 */
using Raven.ScannerDiesel.Core.Helpers;
using Raven.ScannerDiesel.Core.Kernel;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Model.Conectar;

namespace Raven.ScannerDiesel.Core.Model.TelasPersonalizadasAjustes
{
    using Dados = Raven.ScannerDiesel.Core.Kernel.Dados;
    public class ItemLeituraRequisitoInicial :
        BaseNotifyPropertyChanged
    {

        private Leitura _Leitura;
        private string _Status;

        public Leitura Leitura
        {
            get => _Leitura;
            set => ChangeProperty(ref _Leitura, value);
        }

        public string Status
        {
            get => _Status;
            set => ChangeProperty(ref _Status, value);
        }

        public string RequisitoFormatado => FormataRequisito();

        public ItemLeituraRequisitoInicial(Leitura Leitura)
        {
            this.Leitura = Leitura;
            AtualizaStatus();
        }

        /// <summary>
        /// For the state unit, the requirement is the formatted minimum alone. Otherwise the result
        /// depends on which formatted limits are blank: both blank gives an empty string, only the
        /// maximum gives "&lt; max", and only the minimum gives "&gt; min". Equal limits give a
        /// single value. Limits on either side of zero, such as -5 and 10, put a plus sign before
        /// the maximum. Any other pair is shown as "min - max". The text is rebuilt on each read of
        /// RequisitoFormatado.
        /// </summary>
        private string FormataRequisito()
        {
            string FormatedRequirement = string.Empty;
            if (Leitura.Unidade == Dados.Instance.IDUnidadeEstado)
            {
                FormatedRequirement = Leitura.ValorMinimoFormatado;
            }
            else
            {
                bool ValorMinimoFormatadoVazio = string.IsNullOrWhiteSpace(Leitura.ValorMinimoFormatado);
                bool ValorMaximoFormatadoVazio = string.IsNullOrWhiteSpace(Leitura.ValorMaximoFormatado);

                if (ValorMinimoFormatadoVazio && ValorMaximoFormatadoVazio)
                    return FormatedRequirement;
                else if (ValorMinimoFormatadoVazio && !ValorMaximoFormatadoVazio)
                    FormatedRequirement = "< " + Leitura.ValorMaximoFormatado;
                else if (!ValorMinimoFormatadoVazio && ValorMaximoFormatadoVazio)
                    FormatedRequirement = "> " + Leitura.ValorMinimoFormatado;
                else if (Leitura.ValorMinimo == Leitura.ValorMaximo)
                    FormatedRequirement = Leitura.ValorMinimoFormatado;
                else if ((Leitura.ValorMinimo < 0) && (Leitura.ValorMaximo > 0))
                    FormatedRequirement = Leitura.ValorMinimoFormatado + " -  +" + Leitura.ValorMaximoFormatado;
                else
                    FormatedRequirement = Leitura.ValorMinimoFormatado + " - " + Leitura.ValorMaximoFormatado;
            }

            return FormatedRequirement;
        }

        /// <summary>
        /// For the state unit, the value must equal ValorMinimo; otherwise it must lie in the
        /// inclusive range. A null Valor fails both checks, because lifted comparisons with null
        /// are false. Status receives one of two fixed key strings, not the result of a lookup.
        /// </summary>
        public void AtualizaStatus()
        {
            bool IsRequirementOk = false;

            if (Leitura.Unidade == Dados.Instance.IDUnidadeEstado)
            {
                if (Leitura.ValorMinimo == Leitura.Valor)
                    IsRequirementOk = true;
            }
            else if (Leitura.Valor >= Leitura.ValorMinimo && Leitura.Valor <= Leitura.ValorMaximo)
            {
                IsRequirementOk = true;
            }

            if (IsRequirementOk)
                Status = "ajuste_leiturasRequisitosIniciais_statusOK";
            else
                Status = "ajuste_leiturasRequisitosIniciais_statusNOK";
        }

    }
}
