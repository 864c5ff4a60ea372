using System;

namespace Raven.ScannerDiesel.Core
{
    /// <summary>
    /// Views envolvidas na troca de sub view; qualquer uma pode ser nula.
    /// </summary>
    public class BeforeShowSubViewEventArgs : EventArgs
    {
        public ISubView ViewAtual { get; private set; }
        public ISubView NovaView { get; private set; }

        public BeforeShowSubViewEventArgs(ISubView ViewAtual, ISubView NovaView)
        {
            this.ViewAtual = ViewAtual;
            this.NovaView = NovaView;
        }
    }
}
