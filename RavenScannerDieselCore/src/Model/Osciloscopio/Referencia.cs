/*
 * Mutable data holder for an oscilloscope reference: identifiers, firmware and binary versions,
 * channel count, descriptive text fields, raw Dados bytes, a StatusReferencia and a registration
 * time.
 */
using Raven.ScannerDiesel.Dados.Osciloscopio;
using System;

namespace Raven.ScannerDiesel.Core.Model.Osciloscopio
{
    public class Referencia
    {
        public int Oid { get; set; }
        public int Serial { get; set; }
        public string VersaoFirmware { get; set; }
        public int VersaoBinario { get; set; }
        public int QtdCanais { get; set; }
        public string Marca { get; set; }
        public string Modelo { get; set; }
        public string Ano { get; set; }
        public string Descricao { get; set; }
        public string Sensor { get; set; }
        public string Outros { get; set; }
        public byte[] Dados { get; set; }
        public StatusReferencia Status { get; set; }
        public DateTime DataCadastro { get; set; }

        /// <summary>
        /// Holds a reference to the linked profile object; it is null unless some caller assigns
        /// it.
        /// </summary>
        public PerfilOnline PerfilOnline { get; set; }
    }
}
