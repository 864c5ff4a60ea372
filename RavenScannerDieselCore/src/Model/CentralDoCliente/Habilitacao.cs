/*
 * Holds a name, two dates and an Ativo flag, each written through the inherited ChangeProperty
 * helper. Ativo is stored as given and is not derived from Validade, so a past Validade with Ativo
 * true is possible unless callers check it.
 */
using System;

namespace Raven.ScannerDiesel.Core.Model.CentralDoCliente
{
    public class Habilitacao :
        BaseNotifyPropertyChanged
    {

        private DateTime _Data;
        private string _Nome;
        private DateTime _Validade;
        private bool _Ativo;

        public DateTime Data
        {
            get => _Data;
            set => ChangeProperty(ref _Data, value);
        }

        public string Nome
        {
            get => _Nome;
            set => ChangeProperty(ref _Nome, value);
        }

        public DateTime Validade
        {
            get => _Validade;
            set => ChangeProperty(ref _Validade, value);
        }

        public bool Ativo
        {
            get => _Ativo;
            set => ChangeProperty(ref _Ativo, value);
        }

    }
}
