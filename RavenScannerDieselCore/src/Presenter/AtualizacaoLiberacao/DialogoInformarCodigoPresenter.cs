/*
 * Shows a modal dialog that asks for a release code and returns Ok or Cancelar to the awaiting
 * caller. The constructor reads the app type from settings once and picks a matching pattern and
 * input mask. Scanner3 gets eight hyphen-separated groups of four hex characters, and every other
 * type gets four. Ok closes the dialog only when Codigo matches the chosen pattern. Otherwise it
 * shows an invalid-code message and leaves the dialog open. Callers read Codigo after an Ok
 * result.
 */
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.ViewsXF.AtualizacaoLiberacao;
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Raven.ScannerDiesel.Core.Presenter.AtualizacaoLiberacao
{
    public class DialogoInformarCodigoPresenter : BaseXFDialogPresenter<IDialogoInformarCodigoView, RespostaDialogoInformarCodigo>
    {
        /// <summary>
        /// Anchored on both ends and case-insensitive, so "1a2b-3C4D-5e6f-7A8B" matches. A code
        /// without hyphens, with a fifth group, or with a non-hex letter such as G fails.
        /// </summary>
        private readonly Regex regexCodigoDiesel = new Regex(@"^([0-9A-F]{4})(\-([0-9A-F]{4})){3}$", RegexOptions.IgnoreCase);
        private readonly Regex regexCodigoScanner3 = new Regex(@"^([0-9A-F]{4})(\-([0-9A-F]{4})){7}$", RegexOptions.IgnoreCase);

        Regex regexCodigo;

        public DialogoInformarCodigoPresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            OkCommand = new AsyncDelegateCommand(OnOk);
            CancelarCommand = new AsyncDelegateCommand(OnCancelar);

            if(Aplicativo.GetService<SettingsService>().App == TipoApp.Scanner3)
            {
                regexCodigo = regexCodigoScanner3;
                // The mask has the same group layout as the selected pattern: eight groups here,
                // four in the other branch.
                Mask = "AAAA-AAAA-AAAA-AAAA-AAAA-AAAA-AAAA-AAAA";
            }
            else
            {
                regexCodigo = regexCodigoDiesel;
                Mask = "AAAA-AAAA-AAAA-AAAA";
            }

        }

        private async Task OnOk()
        {
            // A null Codigo is tested as an empty string, which never matches, so the user sees
            // the error message instead of an exception.
            if (regexCodigo.IsMatch(Codigo ?? ""))
            {
                await CloseView(RespostaDialogoInformarCodigo.Ok);
            }
            else
            {
                var strings = Aplicativo.GetService<IStringsService>();
                await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("dialogoInformarCodigo_codigoInvalido"));
            }

        }

        private Task OnCancelar()
        {
            return CloseView(RespostaDialogoInformarCodigo.Cancelar);
        }

        public Task<RespostaDialogoInformarCodigo> Show()
        {
            // Codigo is cleared on every Show so that a code typed earlier does not carry over
            // into a new request.
            Codigo = null;
            return ShowViewForResult();
        }


        AsyncDelegateCommand _OkCommand;
        public AsyncDelegateCommand OkCommand
        {
            get { return _OkCommand; }
            set { ChangeProperty(ref _OkCommand, value); }
        }

        AsyncDelegateCommand _CancelarCommand;
        public AsyncDelegateCommand CancelarCommand
        {
            get { return _CancelarCommand; }
            set { ChangeProperty(ref _CancelarCommand, value); }
        }

        string _Mask;
        public string Mask
        {
            get { return _Mask; }
            set { ChangeProperty(ref _Mask, value); }
        }

        string _Codigo;
        public string Codigo
        {
            get { return _Codigo; }
            set { ChangeProperty(ref _Codigo, value); }
        }

    }


}
