/*
 * Lets the user pick one state from a list of valid states sent by the scanner, then sends the
 * choice back over Bluetooth. ProcessaComando turns an underscore-separated hex argument string
 * into a title key and the estadosValidos list. The increment and decrement commands then step
 * through that list in a cycle, and each change of EstadoSelecionado reformats EstadoFormatado
 * using the state unit. Continuar passes the chosen state to the Bluetooth protocol and shows the
 * wait message. ProcessaComando must run before the step commands, because they index into
 * estadosValidos.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.ViewsXF;
using Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.Telas;
using Raven.ScannerDiesel.Core.Helpers;
using Raven.ScannerDiesel.Core.Kernel;

namespace Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.Telas
{
    public class MudaEstadoPresenter : BaseXFSubViewPresenter<IMudaEstadoView>, IContinuarHandler
    {
        private string _Titulo;
        public string Titulo
        {
            get { return _Titulo; }
            set { this.ChangeProperty(ref _Titulo, value); }
        }

        private string _EstadoFormatado;
        public string EstadoFormatado
        {
            get { return _EstadoFormatado; }
            set { this.ChangeProperty(ref _EstadoFormatado, value); }
        }

        private AsyncDelegateCommand _IncrementarCommand;
        public AsyncDelegateCommand IncrementarCommand
        {
            get { return _IncrementarCommand; }
            set { this.ChangeProperty(ref _IncrementarCommand, value); }
        }

        private AsyncDelegateCommand _DecrementarCommand;
        public AsyncDelegateCommand DecrementarCommand
        {
            get { return _DecrementarCommand; }
            set { this.ChangeProperty(ref _DecrementarCommand, value); }
        }

        private int _EstadoSelecionado;
        public int EstadoSelecionado
        {
            get { return _EstadoSelecionado; }
            // Every assignment recomputes EstadoFormatado with the state unit and zero decimal
            // places, so the displayed text always follows the stored value.
            set 
            { 
                _EstadoSelecionado = value;
                EstadoFormatado = LeiturasHelper.FormataValor(value, Raven.ScannerDiesel.Core.Kernel.Dados.Instance.IDUnidadeEstado, 0);
            }
        }

        public AsyncDelegateCommand ContinuarCommand { get; set; }

        protected override ISubViewHost Host => Aplicativo.GetPresenter<EfetuarAjustePresenter>().View;

        public MudaEstadoPresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            ContinuarCommand = new AsyncDelegateCommand(OnContinuar);
            IncrementarCommand = new AsyncDelegateCommand(() => AlterarEstado(true));
            DecrementarCommand = new AsyncDelegateCommand(() => AlterarEstado(false));
        }

        /// <summary>
        /// Filled only by ProcessaComando, in the order the arguments list the states, and the
        /// stepping order follows that order; IndexOf finds the first occurrence of a duplicate.
        /// </summary>
        List<int> estadosValidos;

        /// <summary>
        /// With states 1, 3, 5 and 5 selected, the next step gives index 3, which wraps to 0 and
        /// selects 1; the previous step from 1 gives -1, which wraps to the last index. A value not
        /// in the list gives IndexOf -1, so the next step lands on the first state and the previous
        /// step on the last.
        /// </summary>
        private Task AlterarEstado(bool Proximo)
        {
            int idx = estadosValidos.IndexOf(EstadoSelecionado) + (Proximo ? 1 : -1);
            if (idx >= estadosValidos.Count)
            {
                idx = 0; // estava no último, volta para o primeiro
            }
            else if (idx < 0)
            {
                idx = estadosValidos.Count - 1;
            }
            EstadoSelecionado = estadosValidos[idx];
            return Task.CompletedTask;
        }

        /// <summary>
        /// The protocol call is not awaited, and the returned task is the one that shows the wait
        /// message.
        /// </summary>
        private Task OnContinuar()
        {
            var bt = Aplicativo.GetService<BluetoothService>();
            bt.Protocolo.AjusteMudaEstado(EstadoSelecionado);
            return this.Aplicativo.GetPresenter<MessagePresenter>().ShowAguarde();
        }

        public Task Show()
        {
            return ShowView();
        }

        internal void ProcessaComando(string argumentos)
        {
            // Example: "X_1A_01_03_05" gives the title Prefixo + "textos_26" and valid states 1, 3
            // and 5; args[0] is ignored and the list is rebuilt on each call.
            var args = argumentos.Split('_');
            Titulo = Raven.ScannerDiesel.Core.Kernel.Dados.Instance.Prefixo + "textos_" + Convert.ToInt32(args[1], 16).ToString();
            estadosValidos = new List<int>();
            for (int i = 2; i < args.Length; i++)
            {
                estadosValidos.Add(Convert.ToInt32(args[i], 16));
            }
        }
    }
}
