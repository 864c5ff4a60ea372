/*
 * Holds the values shown above and below the oscilloscope plot: flags for auto-set,
 * auto-calibration and trigger inversion, a trigger position, and preformatted strings for the
 * trigger, screens, history, three channels and time. The constructor sets nothing, so every
 * string starts as null, every flag as false and TriggerPos as 0 until a caller formats and
 * assigns them.
 */
namespace Raven.ScannerDiesel.Core.Model.Osciloscopio
{
    public class DadosGrafico : BaseNotifyPropertyChanged
    {
        #region SUPERIOR
        /// <summary>
        /// This flag is separate from DadosOsciloscopio.AutoSetEmExecucao, and setting one does not
        /// change the other. Code that shows both must write both.
        /// </summary>
        private bool _AutoSetEmExecucao;
        public bool AutoSetEmExecucao
        {
            get { return _AutoSetEmExecucao; }
            set { ChangeProperty(ref _AutoSetEmExecucao, value); }
        }


        private bool _AutoCalibracaoEmExecucao;
        public bool AutoCalibracaoEmExecucao
        {
            get { return _AutoCalibracaoEmExecucao; }
            set { ChangeProperty(ref _AutoCalibracaoEmExecucao, value); }
        }


        private bool _TriggerCanalInvertido;
        public bool TriggerCanalInvertido
        {
            get { return _TriggerCanalInvertido; }
            set { ChangeProperty(ref _TriggerCanalInvertido, value); }
        }

        
        /// <summary>
        /// This is stored as a double, while DadosTrigger.PosicaoCanal is a float. Assigning this
        /// value to PosicaoCanal needs an explicit cast; the reverse direction does not.
        /// </summary>
        private double _TriggerPos;
        public double TriggerPos
        {
            get { return _TriggerPos; }
            set { ChangeProperty(ref _TriggerPos, value); }
        }

        private string _DadosSuperiorTrigger;
        public string DadosSuperiorTrigger
        {
            get { return _DadosSuperiorTrigger; }
            set { ChangeProperty(ref _DadosSuperiorTrigger, value); }
        }


        private string _DadosSuperiorTelas;
        public string DadosSuperiorTelas
        {
            get { return _DadosSuperiorTelas; }
            set { ChangeProperty(ref _DadosSuperiorTelas, value); }
        }


        private string _DadosSuperiorHistorico;
        public string DadosSuperiorHistorico
        {
            get { return _DadosSuperiorHistorico; }
            set { ChangeProperty(ref _DadosSuperiorHistorico, value); }
        }
        #endregion

        #region INFERIOR
        /// <summary>
        /// There is one preformatted string per channel, fixed at three, matching the three channel
        /// records in DadosHistorico.
        /// </summary>
        private string _DadosInferiorCanal1;
        public string DadosInferiorCanal1
        {
            get { return _DadosInferiorCanal1; }
            set { ChangeProperty(ref _DadosInferiorCanal1, value); }
        }

        
        private string _DadosInferiorCanal2;
        public string DadosInferiorCanal2
        {
            get { return _DadosInferiorCanal2; }
            set { ChangeProperty(ref _DadosInferiorCanal2, value); }
        }

        
        private string _DadosInferiorCanal3;
        public string DadosInferiorCanal3
        {
            get { return _DadosInferiorCanal3; }
            set { ChangeProperty(ref _DadosInferiorCanal3, value); }
        }

        
        private string _DadosInferiorTempo;
        public string DadosInferiorTempo
        {
            get { return _DadosInferiorTempo; }
            set { ChangeProperty(ref _DadosInferiorTempo, value); }
        }
        #endregion

        public DadosGrafico()
        {
        }
    }
}
