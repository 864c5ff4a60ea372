using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Raven.ScannerDiesel.Core
{
    public abstract class BaseNotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Grava o valor e avisa a propriedade que chamou; devolve false se o valor não mudou.
        /// </summary>
        protected bool ChangeProperty<T>(ref T Campo, T Valor, [CallerMemberName] string Propriedade = null)
        {
            return ChangeProperty(ref Campo, Valor, new[] { Propriedade });
        }

        /// <summary>
        /// Grava o valor e avisa cada propriedade listada; devolve false se o valor não mudou.
        /// </summary>
        protected bool ChangeProperty<T>(ref T Campo, T Valor, params string[] Propriedades)
        {
            if (EqualityComparer<T>.Default.Equals(Campo, Valor))
                return false;
            Campo = Valor;
            foreach (var propriedade in Propriedades)
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propriedade));
            return true;
        }
    }
}
