/*
 * Groups a name, a StatusSistema value and a list of Falha entries, all written through
 * ChangeProperty.
 */
using System.Collections.Generic;

namespace Raven.ScannerDiesel.Core.Model.RelatorioGeral
{
    public class Sistema :
        BaseNotifyPropertyChanged
    {

        private string _Nome;
        private StatusSistema _Status;
        private List<Falha> _Falhas;

        public string Nome
        {
            get => _Nome;
            set => ChangeProperty(ref _Nome, value);
        }

        public StatusSistema Status
        {
            get => _Status;
            set => ChangeProperty(ref _Status, value);
        }

        /// <summary>
        /// Only replacing the whole list goes through the setter; Add or Remove on the current list
        /// does not. Falhas is null until assigned.
        /// </summary>
        public List<Falha> Falhas
        {
            get => _Falhas;
            set => ChangeProperty(ref _Falhas, value);
        }

    }
}
