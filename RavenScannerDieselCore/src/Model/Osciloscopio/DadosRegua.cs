/*
 * Stores one ruler marker's angle, integer position, text, type, icon number, and inversion and
 * dashed-line flags, each through ChangeProperty. With no constructor, Texto and Tipo start as
 * null and the rest start at zero or false.
 */
namespace Raven.ScannerDiesel.Core.Model.Osciloscopio
{
    public class DadosRegua : BaseNotifyPropertyChanged
    {
        /// <summary>
        /// Angulo is a decimal, unlike the int and float positions elsewhere, so converting it to
        /// either of those needs an explicit cast.
        /// </summary>
        private decimal _Angulo;
        public decimal Angulo
        {
            get { return _Angulo; }
            set
            {
                ChangeProperty(ref _Angulo, value);
            }
        }

        private int _Posicao;
        public int Posicao
        {
            get { return _Posicao; }
            set { ChangeProperty(ref _Posicao, value); }
        }

        private string _Texto;
        public string Texto
        {
            get { return _Texto; }
            set { ChangeProperty(ref _Texto, value); }
        }

        private bool _Inverter;
        public bool Inverter
        {
            get { return _Inverter; }
            set { ChangeProperty(ref _Inverter, value); }
        }

        private int _Icone;
        public int Icone
        {
            get { return _Icone; }
            set { ChangeProperty(ref _Icone, value); }
        }

        private bool _LinhaTracejada;
        public bool LinhaTracejada
        {
            get { return _LinhaTracejada; }
            set { ChangeProperty(ref _LinhaTracejada, value); }
        }

        private string _Tipo;
        public string Tipo
        {
            get { return _Tipo; }
            set { ChangeProperty(ref _Tipo, value); }
        }
    }
}
