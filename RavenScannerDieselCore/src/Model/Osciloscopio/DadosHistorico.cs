/*
 * Groups one saved capture: three channel records and a trigger record, plus the screen count,
 * time scale, time position, horizontal start position and an Index. The constructor creates all
 * four records, so Canal1, Canal2, Canal3 and Trigger are non-null until a caller assigns
 * something else.
 */
using System;

namespace Raven.ScannerDiesel.Core.Model.Osciloscopio
{
    public class DadosHistorico : BaseNotifyPropertyChanged
    {
        #region CANAIS
        private DadosCanalHistorico _Canal1;
        public DadosCanalHistorico Canal1
        {
            get { return _Canal1; }
            set { ChangeProperty(ref _Canal1, value); }
        }


        private DadosCanalHistorico _Canal2;
        public DadosCanalHistorico Canal2
        {
            get { return _Canal2; }
            set { ChangeProperty(ref _Canal2, value); }
        }


        private DadosCanalHistorico _Canal3;
        public DadosCanalHistorico Canal3
        {
            get { return _Canal3; }
            set { ChangeProperty(ref _Canal3, value); }
        }
        #endregion
            
        #region TRIGGER
        private DadosTriggerHistorico _Trigger;
        public DadosTriggerHistorico Trigger
        {
            get { return _Trigger; }
            set { ChangeProperty(ref _Trigger, value); }
        }
        #endregion
        
        /// <summary>
        /// TotalTelas and PosicaoInicialCanalHorizontal parallel the same-named properties on
        /// DadosOsciloscopio but are independent copies. Changing the live values does not alter a
        /// saved entry.
        /// </summary>
        private int _TotalTelas;
        public int TotalTelas
        {
            get { return _TotalTelas; }
            set { ChangeProperty(ref _TotalTelas, value); }
        }

        
        /// <summary>
        /// Because this is a byte, the time scale is limited to 0 to 255, the same type as
        /// DadosTempo.Escala and DadosReferencia.EscalaTempo.
        /// </summary>
        private byte _EscalaTempo;
        public byte EscalaTempo
        {
            get { return _EscalaTempo; }
            set { ChangeProperty(ref _EscalaTempo, value); }
        }


        private int _PosicaoTempo;
        public int PosicaoTempo
        {
            get { return _PosicaoTempo; }
            set { ChangeProperty(ref _PosicaoTempo, value); }
        }


        private int _PosicaoInicialCanalHorizontal;
        public int PosicaoInicialCanalHorizontal
        {
            get { return _PosicaoInicialCanalHorizontal; }
            set { ChangeProperty(ref _PosicaoInicialCanalHorizontal, value); }
        }


        /// <summary>
        /// Index is a plain stored number. Nothing here keeps it unique or in step with
        /// DadosOsciloscopio.IndexHistoricoSelecionado.
        /// </summary>
        private int _Index;
        public int Index
        {
            get { return _Index; }
            set { ChangeProperty(ref _Index, value); }
        }

        public DadosHistorico()
        {
            Canal1 = new DadosCanalHistorico();
            Canal2 = new DadosCanalHistorico();
            Canal3 = new DadosCanalHistorico();

            Trigger = new DadosTriggerHistorico();
        }
    }
}
