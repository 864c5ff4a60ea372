/*
 * Plain auto-properties without ChangeProperty that carry nine trigger values with the same names
 * and types as DadosTrigger, for storage inside DadosHistorico.
 */
namespace Raven.ScannerDiesel.Core.Model.Osciloscopio
{
    public class DadosTriggerHistorico
    {
        public bool Modo { get; set; }
        public bool TipoPulso { get; set; }
        public bool InclinacaoDescida { get; set; }
        public bool QuandoPulsoMenor { get; set; }
        public int CanalSelecionado { get; set; }
        public bool CanalInvertido { get; set; }
        public int Status { get; set; }
        public float Tensao { get; set; }
        public int Tamanho { get; set; }
    }
}
