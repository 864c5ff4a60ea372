using System;
using System.Threading.Tasks;

namespace Raven.ScannerDiesel.Core
{
    /// <summary>
    /// Interface que indica que a View atual pode servir como anfitri de SubViews, 
    /// SubViews são visões suplementares, como por exemplo popups.
    /// Em SPs que exigem preenchimento de dados antes de continuar, os dados podem vir a ser preenchidos em uma popup.
    /// O host é responsável por tratar o controle das views em termo de ativar e desabilitar cliques dos botões
    /// de Continuar e Cancelar, a definição das visões e suas regras cabe ao InputController.
    /// </summary>
    public interface ISubViewHost
    {
        /// <summary>
        /// Raised before a sub view is shown, so listeners can react before it appears.
        /// </summary>
        event EventHandler<BeforeShowSubViewEventArgs> BeforeShowSubView;

        /// <summary>
        /// Solicita que a host passe a exibir o view de forma suplmentar.
        /// </summary>
        Task ShowSubView(ISubView View);
    }
}
