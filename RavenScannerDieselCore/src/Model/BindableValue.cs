namespace Raven.ScannerDiesel.Core.Model
{
    /// <summary>
    /// Representa um valor associado a uma propriedade com suporte a bindings.
    /// </summary>
    public class BindableValue<T> : BaseNotifyPropertyChanged
    {
        /// <summary>
        /// Assignment goes through ChangeProperty, so bindings on Value are notified through the
        /// base class rather than by the caller.
        /// </summary>
        private T _Value;

        /// <summary>
        /// Obtém ou define o valor do objeto.
        /// </summary>
        public T Value { get { return _Value; } set { ChangeProperty(ref _Value, value); } }
    }
}
