/*
 * Keeps the state of two cursor pairs over the trace, one group for amplitude and one for time,
 * plus screen coordinates for where each group's readings are drawn. Every property stores through
 * ChangeProperty, and none recomputes another. Code that moves a cursor must therefore write that
 * cursor's readings and the group's deltas itself. The only derived value is the FrequenciaDelta
 * that the constructor computes from the two cursor times, which are both still zero at that
 * point.
 */
using System;

namespace Raven.ScannerDiesel.Core.Model.Osciloscopio
{
    public class DadosCursor : BaseNotifyPropertyChanged
    {
        private CanalOrigem _Origem;
        public CanalOrigem Origem
        {
            get { return _Origem; }
            set { ChangeProperty(ref _Origem, value); }
        }

        #region AMPLITUDE
        /// <summary>
        /// In the amplitude group, positions are ints and readings are floats.
        /// CursorTensaoDeltaAmplitude is stored rather than computed from Cursor1TensaoAmplitude
        /// and Cursor2TensaoAmplitude, so it keeps its last assigned value until a caller writes it
        /// again.
        /// </summary>
        private bool _ExibirCursorAmplitude;
        public bool ExibirCursorAmplitude
        {
            get { return _ExibirCursorAmplitude; }
            set { ChangeProperty(ref _ExibirCursorAmplitude, value); }
        }


        private int _Cursor1PosicaoAmplitude;
        public int Cursor1PosicaoAmplitude
        {
            get { return _Cursor1PosicaoAmplitude; }
            set { ChangeProperty(ref _Cursor1PosicaoAmplitude, value); }
        }


        private int _Cursor2PosicaoAmplitude;
        public int Cursor2PosicaoAmplitude
        {
            get { return _Cursor2PosicaoAmplitude; }
            set { ChangeProperty(ref _Cursor2PosicaoAmplitude, value); }
        }

        
        /// <summary>
        /// The Alvo and Mover flags are separate booleans for each cursor. Nothing in this class
        /// keeps them consistent with each other or with the integer positions.
        /// </summary>
        private bool _Cursor1PosicaoAlvoAmplitude;
        public bool Cursor1PosicaoAlvoAmplitude
        {
            get { return _Cursor1PosicaoAlvoAmplitude; }
            set { ChangeProperty(ref _Cursor1PosicaoAlvoAmplitude, value); }
        }

        
        private bool _Cursor2PosicaoAlvoAmplitude;
        public bool Cursor2PosicaoAlvoAmplitude
        {
            get { return _Cursor2PosicaoAlvoAmplitude; }
            set { ChangeProperty(ref _Cursor2PosicaoAlvoAmplitude, value); }
        }

        
        private bool _Cursor1MoverAmplitude;
        public bool Cursor1MoverAmplitude
        {
            get { return _Cursor1MoverAmplitude; }
            set { ChangeProperty(ref _Cursor1MoverAmplitude, value); }
        }

        
        private bool _Cursor2MoverAmplitude;
        public bool Cursor2MoverAmplitude
        {
            get { return _Cursor2MoverAmplitude; }
            set { ChangeProperty(ref _Cursor2MoverAmplitude, value); }
        }


        /// <summary>
        /// Readings are floats while positions are ints, and no conversion between the two happens
        /// in this class.
        /// </summary>
        private float _Cursor1TensaoAmplitude;
        public float Cursor1TensaoAmplitude
        {
            get { return _Cursor1TensaoAmplitude; }
            set { ChangeProperty(ref _Cursor1TensaoAmplitude, value); }
        }

        
        private float _Cursor2TensaoAmplitude;
        public float Cursor2TensaoAmplitude
        {
            get { return _Cursor2TensaoAmplitude; }
            set { ChangeProperty(ref _Cursor2TensaoAmplitude, value); }
        }

        private float _CursorTensaoDeltaAmplitude;
        public float CursorTensaoDeltaAmplitude
        {
            get { return _CursorTensaoDeltaAmplitude; }
            set { ChangeProperty(ref _CursorTensaoDeltaAmplitude, value); }
        }
        #endregion

        #region TEMPO
        /// <summary>
        /// The time group mirrors the amplitude group. Each time cursor also carries a voltage
        /// reading, held in Cursor1TempoTensao and Cursor2TempoTensao.
        /// </summary>
        private bool _ExibirCursorTempo;
        public bool ExibirCursorTempo
        {
            get { return _ExibirCursorTempo; }
            set { ChangeProperty(ref _ExibirCursorTempo, value); }
        }


        private int _Cursor1PosicaoTempo;
        public int Cursor1PosicaoTempo
        {
            get { return _Cursor1PosicaoTempo; }
            set { ChangeProperty(ref _Cursor1PosicaoTempo, value); }
        }


        private int _Cursor2PosicaoTempo;
        public int Cursor2PosicaoTempo
        {
            get { return _Cursor2PosicaoTempo; }
            set { ChangeProperty(ref _Cursor2PosicaoTempo, value); }
        }

        private bool _Cursor1PosicaoAlvoTempo;
        public bool Cursor1PosicaoAlvoTempo
        {
            get { return _Cursor1PosicaoAlvoTempo; }
            set { ChangeProperty(ref _Cursor1PosicaoAlvoTempo, value); }
        }

        
        private bool _Cursor2PosicaoAlvoTempo;
        public bool Cursor2PosicaoAlvoTempo
        {
            get { return _Cursor2PosicaoAlvoTempo; }
            set { ChangeProperty(ref _Cursor2PosicaoAlvoTempo, value); }
        }

        
        private bool _Cursor1MoverTempo;
        public bool Cursor1MoverTempo
        {
            get { return _Cursor1MoverTempo; }
            set { ChangeProperty(ref _Cursor1MoverTempo, value); }
        }

        
        private bool _Cursor2MoverTempo;
        public bool Cursor2MoverTempo
        {
            get { return _Cursor2MoverTempo; }
            set { ChangeProperty(ref _Cursor2MoverTempo, value); }
        }


        /// <summary>
        /// Cursor1Tempo is the value the constructor reads, together with Cursor2Tempo, to compute
        /// FrequenciaDelta. Later changes to either time do not update that frequency.
        /// </summary>
        private float _Cursor1Tempo;
        public float Cursor1Tempo
        {
            get { return _Cursor1Tempo; }
            set { ChangeProperty(ref _Cursor1Tempo, value); }
        }

        private float _Cursor1TempoTensao;
        public float Cursor1TempoTensao
        {
            get { return _Cursor1TempoTensao; }
            set { ChangeProperty(ref _Cursor1TempoTensao, value); }
        }


        private float _Cursor2Tempo;
        public float Cursor2Tempo
        {
            get { return _Cursor2Tempo; }
            set { ChangeProperty(ref _Cursor2Tempo, value); }
        }

        private float _Cursor2TempoTensao;
        public float Cursor2TempoTensao
        {
            get { return _Cursor2TempoTensao; }
            set { ChangeProperty(ref _Cursor2TempoTensao, value); }
        }


        /// <summary>
        /// FrequenciaDelta, TempoDelta and CursorTensaoDeltaTipoTempo are independent stored
        /// fields. Only the constructor relates FrequenciaDelta to the cursor times.
        /// </summary>
        private float _FrequenciaDelta;
        public float FrequenciaDelta
        {
            get { return _FrequenciaDelta; }
            set { ChangeProperty(ref _FrequenciaDelta, value); }
        }

        
        private float _TempoDelta;
        public float TempoDelta
        {
            get { return _TempoDelta; }
            set { ChangeProperty(ref _TempoDelta, value); }
        }
        
        private float _CursorTensaoDeltaTipoTempo;
        public float CursorTensaoDeltaTipoTempo
        {
            get { return _CursorTensaoDeltaTipoTempo; }
            set { ChangeProperty(ref _CursorTensaoDeltaTipoTempo, value); }
        }

        #endregion

        public DadosCursor()
        {
            // Computes 1 / (|t2 - t1| / 1000000) in float arithmetic; for example, cursors at 0
            // and 1000 give 1 / 0.001 = 1000. At construction both times are 0, so the divisor is
            // 0f and the result is positive infinity, because float division by zero does not
            // throw.
            FrequenciaDelta = 1 / (Math.Abs(_Cursor2Tempo - _Cursor1Tempo) / 1000000);

            // These lines assign backing fields directly, so ChangeProperty is not called for
            // these two initial values. The amplitude readings start at X 0 and the time readings
            // at X 150, with both Y values left at 0.
            _DadosCursorAmplitudePosicaoX = 0;
            _DadosCursorTempoPosicaoX = 150;
        }

        private float _DadosCursorAmplitudePosicaoX;
        /// <summary>
        /// Posição X do display, das Amplitudes na tela
        /// </summary>
        public float DadosCursorAmplitudePosicaoX
        {
            get { return _DadosCursorAmplitudePosicaoX; }
            set { ChangeProperty(ref _DadosCursorAmplitudePosicaoX, value); }
        }

        private float _DadosCursorAmplitudePosicaoY;
        /// <summary>
        /// Posição Y do display, das Amplitudes na tela
        /// </summary>
        public float DadosCursorAmplitudePosicaoY
        {
            get { return _DadosCursorAmplitudePosicaoY; }
            set { ChangeProperty(ref _DadosCursorAmplitudePosicaoY, value); }
        }


        private float _DadosCursorTempoPosicaoX;
        /// <summary>
        /// Posição X do display, dos Tempo na tela
        /// </summary>
        public float DadosCursorTempoPosicaoX
        {
            get { return _DadosCursorTempoPosicaoX; }
            set { ChangeProperty(ref _DadosCursorTempoPosicaoX, value); }
        }

        private float _DadosCursorTempoPosicaoY;
        /// <summary>
        /// Posição Y do display, dos Tempo na tela
        /// </summary>
        public float DadosCursorTempoPosicaoY
        {
            get { return _DadosCursorTempoPosicaoY; }
            set { ChangeProperty(ref _DadosCursorTempoPosicaoY, value); }
        }
    }
}
