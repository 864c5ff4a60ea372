/*
 * Displays one connector's location and type in a dialog. Show copies both values from an
 * ItemConector into notifying properties and opens the view, and CloseCommand, built in the
 * constructor, closes it.
 */
namespace Raven.ScannerDiesel.Core.Presenter.Conectar
{
    using Raven.ScannerDiesel.Core.Model.Conectar;
    using Raven.ScannerDiesel.Core.ViewsXF.Conectar;
    using Raven.ScannerDiesel.Core;
    using System.Threading.Tasks;

    public class DialogoVisualizarConectorPresenter : BaseXFDialogPresenter<IDialogoVisualizarConectorView>
	{
		private string _Local;
		private Raven.ScannerDiesel.Core.Model.Conectar.TipoLocal _Tipo;

		public string Local
		{
			get => _Local;
			set => ChangeProperty(ref _Local, value, nameof(Local));
		}

		public Raven.ScannerDiesel.Core.Model.Conectar.TipoLocal Tipo
		{
			get => _Tipo;
			set => ChangeProperty(ref _Tipo, value, nameof(Tipo));
		}

		private AsyncDelegateCommand _CloseCommand;
		public AsyncDelegateCommand CloseCommand
		{
			get => _CloseCommand;
			set => ChangeProperty(ref _CloseCommand, value, nameof(CloseCommand));
		}

		public DialogoVisualizarConectorPresenter(Aplicativo Aplicativo)
			: base(Aplicativo)
		{
			// Created here so the command exists before any view binds to it; running it returns
			// the CloseView task from OnClose.
			CloseCommand = new AsyncDelegateCommand(OnClose);
		}

		private Task OnClose()
		{
			return this.CloseView();
		}

		public Task Show(ItemConector Item)
		{
			// Both values are set before ShowView so the dialog opens already showing this item.
			Local = Item.Local;
			Tipo = Item.Tipo;
			return this.ShowView(true);
		}
	}
}
