using System;

namespace Raven.ScannerDiesel.Core
{
    /// <summary>
    /// Interface que todas as views do XF devem ter, para garantir que fiquem sincronizadas com a ResponseController
    /// visto que a mesma é responsável por disparar os eventos de descarregamento e carregamento das views.
    /// </summary>
    public interface IView
    {
        /// <summary>
        /// The ResponseController depends on these events to keep the view in step with loading and
        /// unloading.
        /// </summary>
        event EventHandler Appearing;
        event EventHandler Disappearing;
    }
}
