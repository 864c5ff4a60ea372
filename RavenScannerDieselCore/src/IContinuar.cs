namespace Raven.ScannerDiesel.Core
{
    /// <summary>
    /// Indica que a ViewController deve ser notificada para tratar o click do botão continuar
    /// </summary>
    /// <remarks>
    /// Ao implementar essa interface não é necessário se preocupar com a validação de Enabled
    /// nem com qualquer outro comportamento do botão, este será cuidado pelo base da página.
    /// </remarks>
    public interface IContinuar
    {
        /// <summary>
        /// Called when the continue button is clicked; the base page handles whether the button is
        /// enabled.
        /// </summary>
        void Continuar();
    }
}
