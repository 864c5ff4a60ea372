/*
 * Pairs a TipoLocal with a location string, both written through ChangeProperty.
 */
namespace Raven.ScannerDiesel.Core.Model.Conectar
{
    public class ItemConector :
        BaseNotifyPropertyChanged
    {

        private TipoLocal _Tipo;
        private string _Local;

        public TipoLocal Tipo
        {
            get => _Tipo;
            set => ChangeProperty(ref _Tipo, value);
        }

        public string Local
        {
            get => _Local;
            set => ChangeProperty(ref _Local, value);
        }

        /// <summary>
        /// Assigns through the properties rather than the fields, so both values pass through
        /// ChangeProperty.
        /// </summary>
        public ItemConector(TipoLocal Tipo, string Local)
        {
            this.Tipo = Tipo;
            this.Local = Local;
        }

    }
}
