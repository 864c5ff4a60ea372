using System.Threading.Tasks;
using Raven.ScannerDiesel.Core.ViewsXF;

namespace Raven.ScannerDiesel.Core
{
    /// <summary>
    /// Base dos presenters: um por tipo (Aplicativo.GetPresenter), com a sua view criada a partir
    /// da interface mapeada por <see cref="ViewMappingAttribute"/>.
    /// </summary>
    public abstract class BasePresenter : BaseNotifyPropertyChanged
    {
        private readonly AsyncLockObject travas = new AsyncLockObject();

        public Aplicativo Aplicativo { get; private set; }

        internal abstract IView ViewBase { get; }

        protected BasePresenter(Aplicativo Aplicativo)
        {
            this.Aplicativo = Aplicativo;
        }

        /// <summary>
        /// Tenta obter a trava sem esperar; devolve false se ela já está em uso.
        /// </summary>
        protected bool AsyncLock(string key = null) => travas.AsyncLock(key);

        protected void AsyncRelease(string key = null) => travas.AsyncRelease(key);
    }

    public abstract class BaseXFPresenter<TView> : BasePresenter where TView : class, IView
    {
        public TView View { get; private set; }

        internal override IView ViewBase => View;

        protected BaseXFPresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            View = Aplicativo.CriarView<TView>(this);
        }

        /// <summary>
        /// Exibe a view como a view principal.
        /// </summary>
        protected Task ShowView()
        {
            return Aplicativo.MainView.ShowView(View);
        }
    }

    public abstract class BaseXFSubViewPresenter<TView> : BasePresenter where TView : class, ISubView, IView
    {
        public TView View { get; private set; }

        internal override IView ViewBase => View;

        /// <summary>
        /// A view que hospeda esta sub view.
        /// </summary>
        protected abstract ISubViewHost Host { get; }

        protected BaseXFSubViewPresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            View = Aplicativo.CriarView<TView>(this);
        }

        protected Task ShowView()
        {
            return Aplicativo.ShowSubView(View, Host);
        }
    }
}
