namespace Raven.ScannerDiesel.Core
{
    /// <summary>
    /// Indica que a ViewController deve ser notificada quando for o processo a Operacao em questão for fechado, 
    /// normalmente significa que a página está sendo fechada.
    /// </summary>
    public interface INotifyClose
    {
        /// <summary>
        /// Called when the operation is closed, which usually means the page is closing.
        /// </summary>
        void NotifyClose();
    }
}
