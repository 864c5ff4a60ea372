using System;
using System.Threading.Tasks;

namespace Raven.ScannerDiesel.Core.ViewsXF
{
    /// <summary>
    /// Janela principal do sistema, exibe uma view de cada vez.
    /// </summary>
    public interface IMainView
    {
        /// <summary>
        /// Sets the view shown in the status bar; ExibirBarraDeStatus controls whether it is shown.
        /// </summary>
        void SetStatusBarView(IView StatusBarView);

        /// <summary>
        /// Diz se é para exibir a barra de status ou não.
        /// </summary>
        bool ExibirBarraDeStatus { get; set; }

        /// <summary>
        /// Adiciona a view à janela principal.
        /// </summary>
        /// <param name="View">A view a ser adicionada.</param>
        void AddView(IView View);

        /// <summary>
        /// Mostra uma view dentro da janela principal.
        /// </summary>
        /// <param name="View">A view a ser mostrada.</param>
        Task ShowView(IView View);

        /// <summary>
        /// Mostra uma view em modo de diálogo.
        /// </summary>
        /// <param name="View">A view a ser exibida em modo de diálogo.</param>
        Task ShowDialogView(IDialogView View);

        /// <summary>
        /// Fecha uma view que está sendo exibida através do método <see cref="ShowDialogView(IDialogView)"/>.
        /// </summary>
        /// <param name="View">A view a ser fechada.</param>
        Task CloseDialogView(IDialogView View);

        /// <summary>
        /// Finaliza a aplicação.
        /// </summary>
        void Finish();

        /// <summary>
        /// Raised before the current view is replaced.
        /// </summary>
        event EventHandler CurrentViewChanging;

        /// <summary>
        /// Shows view inside the given host instead of as the main view.
        /// </summary>
        Task ShowSubView(ISubView view, ISubViewHost host);
    }
}
