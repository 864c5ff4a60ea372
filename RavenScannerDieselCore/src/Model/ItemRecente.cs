using System;

namespace Raven.ScannerDiesel.Core.Model
{
    /// <summary>
    /// Representa um item da lista de itens recentes exibidos na ferramenta.
    /// </summary>
    public class ItemRecente
    {
        /// <summary>
        /// Obtém o sistema diagnosticado.
        /// </summary>
        public String Sistema { get; set; }
        /// <summary>
        /// Obtém a montadora do veículo.
        /// </summary>
        public String Montadora { get; set; }
        /// <summary>
        /// Obtém a o logo da montadora.
        /// </summary>
        public String Logo { get; set; }
        /// <summary>
        /// Obtém o modelo do veículo.
        /// </summary>
        public String Modelo { get; set; }
        /// <summary>
        /// Obtém o motor do veículo.
        /// </summary>
        public String Motor { get; set; }
        /// <summary>
        /// Obtém o ano de início do modelo informado.
        /// </summary>
        public Int32 AnoInicial { get; set; }
        /// <summary>
        /// Obtém o ano de término do modelo informado.
        /// </summary>
        public Int32 AnoFinal { get; set; }
        /// <summary>
        /// Obtém o ano de fabricação/lançamento do modelo informado.
        /// </summary>
        public String AnoExibicao { get { return AnoInicial.ToString().PadLeft(4, '0').Substring(2, 2) + "-" + AnoFinal.ToString().PadLeft(4, '0').Substring(2, 2); } }

        /// <summary>
        /// Obtém modelo e motor.
        /// </summary>
        public String ModeloMotor { get { return Modelo + " " + Motor; } }
    }
}
