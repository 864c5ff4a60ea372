namespace Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.TelasPersonalizadas
{
    /// <summary>
    /// How the actuator screen may be cancelled, as the scanner sends it in "Ini_".
    /// </summary>
    public enum HabilitaCancelarEnum
    {
        Desabilitado = 0,
        HabilitadoAjuste = 1,
        HabilitadoAtuador = 2
    }
}
