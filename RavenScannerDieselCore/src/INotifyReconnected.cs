namespace Raven.ScannerDiesel.Core
{
    /// <summary>
    /// Indica que a ViewController deve ser notificada quando ocorrer uma reconexão da Operação com o equipamento.
    /// </summary>
    public interface INotifyReconnected
    {
        /// <summary>
        /// Called when the operation connects to the equipment again.
        /// </summary>
        void NotifyReconnected();
    }
}
