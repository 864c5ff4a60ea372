/*
 * Holds a bindable integer Posicao and boolean Inverter, each kept in a backing field and set
 * through ChangeProperty so that bound views are notified when they change.
 */
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.Presenter
{
    public class ModelReguaTeste : BaseNotifyPropertyChanged
    {
        public ModelReguaTeste()
        {
        }

        private int _Posicao;
        public int Posicao
        {
            get { return _Posicao; }
            set { ChangeProperty(ref _Posicao, value); }
        }

        private bool _Inverter;
        public bool Inverter
        {
            get { return _Inverter; }
            set { ChangeProperty(ref _Inverter, value); }
        }
    }
}
