using System;

namespace Raven.ScannerDiesel.Core.Model
{
    /// <summary>
    /// Representa as informações a respeito dos dados de um campo de liberacão da ECU.
    /// </summary>
    public class DadosLiberacao
    {
        /// <summary>
        /// Obtém o sistema de injeção que o campo de liberação representa.
        /// </summary>
        public SistemaLiberacao Sistema { get; set; }
        /// <summary>
        /// Obtém o data do bloqueio do campo de liberação como data completa.
        /// </summary>
        public DateTime DataBloqueio { get; set; }
        /// <summary>
        /// Obtém os bytes de flags do campo de liberação.
        /// </summary>
        public byte Flags { get; set; }
        /// <summary>
        /// Obtém o número de dias extras do campo de liberação.
        /// </summary>
        public byte DiasExtras { get; set; }
        /// <summary>
        /// Obtém o tipo de liberação do campo de liberação.
        /// </summary>
        public TipoLiberacao TipoLiberacao { get; set; }
        /// <summary>
        /// Obtém um valor que indica se no campo de liberacão possue algum dia extra liberado.
        /// </summary>
        public bool PossuiDiasExtras { get { return (Flags & 0x80) == 0x80; } }
        
        /// <summary>
        /// Obtém um valor que indica se o campo de liberação foi liberado
        /// </summary>
        public bool LiberacaoHabilitado
        {
            // Only the Habilitado and Temporario types count as enabled. The Extra types are
            // reported by LiberacaoExtra instead.
            get { return TipoLiberacao == TipoLiberacao.Habilitado || TipoLiberacao == TipoLiberacao.Temporario; }
        }

        /// <summary>
        /// Obtém um valor que indica se o campo de liberacão foi liberado com algum 
        /// dia extra
        /// </summary>
        public bool LiberacaoExtra
        {
            // True only for the Extra and TemporarioExtra types.
            get { return TipoLiberacao == TipoLiberacao.Extra || TipoLiberacao == TipoLiberacao.TemporarioExtra; }
        }
 
        /// <summary>
        /// Obtém um valor que indica se o campo de liberacão é do tipo temporario
        /// </summary>
        public bool Temporario
        {
            // True for TemporarioExtra as well as Temporario.
            get { return TipoLiberacao == TipoLiberacao.Temporario || TipoLiberacao == TipoLiberacao.TemporarioExtra; }
        }

        /// <summary>
        /// Obtém a validade do campo de liberação.
        /// </summary>
        public DateTime Validade { get { return DataBloqueio.AddDays(-this.DiasExtras); } }

        /// <summary>
        /// Obtém um valor que indica se o campo de liberação possui uma data de liberação válida.
        /// </summary>
        public bool Valido { get { return DateProvider.Now.Date < DataBloqueio; } }
    }
}
