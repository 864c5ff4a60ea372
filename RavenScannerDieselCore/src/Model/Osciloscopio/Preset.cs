/*
 * Mutable data holder pairing a Tipo label with integer EscalaTensao, EscalaTempo, AtenuacaoModo
 * and Atenuacao values.
 */
namespace Raven.ScannerDiesel.Core.Model.Osciloscopio
{  
    public class Preset
    {
        public string Tipo { get; set; }
        public int EscalaTensao { get; set; }
        public int EscalaTempo { get; set; }
        public int AtenuacaoModo { get; set; }
        public int Atenuacao { get; set; }
    }
}
