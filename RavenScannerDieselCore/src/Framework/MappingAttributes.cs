using System;

namespace Raven.ScannerDiesel.Core
{
    /// <summary>
    /// Diz qual interface de view a classe implementa; o presenter da interface cria esta classe.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ViewMappingAttribute : Attribute
    {
        public Type Tipo { get; private set; }

        public ViewMappingAttribute(Type Tipo)
        {
            this.Tipo = Tipo;
        }
    }

    /// <summary>
    /// Diz sob qual tipo (interface ou classe) o serviço é obtido por Aplicativo.GetService.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ServiceMappingAttribute : Attribute
    {
        public Type Tipo { get; private set; }

        public ServiceMappingAttribute(Type Tipo)
        {
            this.Tipo = Tipo;
        }
    }

    /// <summary>
    /// Marca a view como de tela cheia.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class FullScreenAttribute : Attribute
    {
    }

    /// <summary>
    /// Marca a view que define o próprio tamanho.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ManualSizingAttribute : Attribute
    {
    }
}
