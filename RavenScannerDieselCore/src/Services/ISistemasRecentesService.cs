namespace Raven.ScannerDiesel.Core.Services
{
    /// <summary>
    /// The recently chosen vehicles (the platform keeps them).
    /// </summary>
    public interface ISistemasRecentesService : IItensRecentes
    {
    }
}
