namespace Raven.ScannerDiesel.Core
{
    /// <summary>
    /// Indica que a ViewController deve ser notificada quando ocorrer uma desconexão da Operação com o equipamento.
    /// </summary>
    public interface INotifyDiconected
    {
        /// <summary>
        /// Called when the operation loses its connection to the equipment.
        /// </summary>
        void NotifyDisconnected();
    }
}
