namespace Raven.ScannerDiesel.Core
{
    /// <summary>
    /// Marca uma classe como serviço; o Aplicativo cria uma instância de cada serviço mapeado
    /// por <see cref="ServiceMappingAttribute"/>.
    /// </summary>
    public interface IService
    {
    }
}
