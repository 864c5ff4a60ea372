/*
 * Shows a freeze-frame dialog for one fault code. It sets a localized title with the code
 * appended, copies the supplied items into Leituras, and sets TemGrupos when the items are reading
 * groups rather than plain readings. CloseCommand simply closes the view.
 */
namespace Raven.ScannerDiesel.Core.Presenter.Testes
{
    using Raven.ScannerDiesel.Core.Services;
    using Raven.ScannerDiesel.Core.ViewsXF.Testes;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    public class DialogoFreezeFramePresenter : BaseXFDialogPresenter<IDialogoFreezeFrameView>
    {
        private string _Titulo;
        public string Titulo { get => _Titulo; set => ChangeProperty(ref _Titulo, value); }

        private List<Object> _Leituras;
        public List<Object> Leituras { get => _Leituras; set => ChangeProperty(ref _Leituras, value); }
        
        private AsyncDelegateCommand _CloseCommand;
        public AsyncDelegateCommand CloseCommand { get => _CloseCommand; set => ChangeProperty(ref _CloseCommand, value); }

        private bool _TemGrupos;
        public bool TemGrupos { get => _TemGrupos; set => ChangeProperty(ref _TemGrupos, value); }

        public DialogoFreezeFramePresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            CloseCommand = new AsyncDelegateCommand(OnClose);
        }

        private Task OnClose()
        {
            CloseView();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Grupos must have at least one element, because only its first item's type decides
        /// TemGrupos for the whole list.
        /// </summary>
        public Task Show(string codFalhas, IList<Object> Grupos)
        {
            var strings = Aplicativo.Instance.GetService<IStringsService>();
            Titulo = strings.GetString("falhas_descricaoTelaFreezeFrame") + " - " + codFalhas;

            TemGrupos = Grupos[0]?.GetType() == typeof(Model.GrupoLeiturasFF);
            this.Leituras = Grupos.Cast<Object>().ToList();
            
            return ShowView(false);
        }
    }
}
