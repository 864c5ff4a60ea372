using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using NLog;
using Raven.ScannerDiesel.Core.Presenter.Testes.Avancado;
using Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.TelasPersonalizadas;
using Raven.ScannerDiesel.Core.ViewsXF;
using Raven.ScannerDiesel.Dados;
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core
{
    /// <summary>
    /// Núcleo do aplicativo: cria e guarda os serviços e os presenters (um de cada tipo), liga cada
    /// presenter à sua view e conduz a inicialização. A plataforma fornece a subclasse.
    /// </summary>
    public abstract partial class Aplicativo
    {
        private static readonly Logger logger = LogManager.GetLogger(typeof(Aplicativo).FullName);

        public static Aplicativo Instance { get; private set; }

        private readonly object sincronia = new object();
        private readonly Dictionary<Type, object> servicos = new Dictionary<Type, object>();
        private readonly Dictionary<Type, BasePresenter> presenters = new Dictionary<Type, BasePresenter>();
        private Dictionary<Type, Type> mapaServicos;
        private Dictionary<Type, Type> mapaViews;
        private readonly List<string> trace = new List<string>();

        public IMainView MainView { get; private set; }

        public Database Database { get; private set; }

        /// <summary>
        /// Verdadeiro quando o arquivo em <see cref="DebugKeyPath"/> existe e é um XML de raiz "debug".
        /// </summary>
        public bool DebugMode { get; private set; }

        public XDocument DebugKeyDoc { get; private set; }

        public bool SincroniaSugerida { get; set; }

        protected abstract string DebugKeyPath { get; }

        protected abstract Database InitializeDatabase();

        protected Aplicativo(IMainView View)
        {
            // Os serviços leem Instance já na sua criação.
            Instance = this;
            MainView = View;
            CarregarDebugKey();
        }

        /// <summary>
        /// Passos da plataforma antes do banco de dados; false encerra a inicialização.
        /// </summary>
        protected virtual Task<bool> InitializeAsync()
        {
            return Task.FromResult(true);
        }

        public virtual void Desligar()
        {
            MainView.Finish();
        }

        public virtual void RunOnUIThread(Action action)
        {
            Device.BeginInvokeOnMainThread(action);
        }

        /// <summary>
        /// Executa a ação na thread da interface; a tarefa termina quando a ação chama o Action
        /// que recebe.
        /// </summary>
        public Task RunOnUIThreadAsync(Func<Action, Task> Acao)
        {
            var concluido = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            RunOnUIThread(async () =>
            {
                try
                {
                    await Acao(() => concluido.TrySetResult(true));
                }
                catch (Exception e)
                {
                    concluido.TrySetException(e);
                }
            });
            return concluido.Task;
        }

        /// <summary>
        /// Lê o arquivo de depuração; sem ele, ou com ele inválido, DebugMode fica falso.
        /// </summary>
        private void CarregarDebugKey()
        {
            try
            {
                if (DebugKeyPath != null && File.Exists(DebugKeyPath))
                {
                    var doc = XDocument.Load(DebugKeyPath);
                    if (doc.Root?.Name == "debug")
                    {
                        DebugKeyDoc = doc;
                        DebugMode = true;
                    }
                }
            }
            catch (Exception e)
            {
                logger.Error(e, "Arquivo de depuração inválido");
            }
        }

        #region Serviços e presenters

        /// <summary>
        /// Tipos do assembly do núcleo e do assembly da subclasse (a plataforma).
        /// </summary>
        private IEnumerable<Type> TiposMapeados()
        {
            var assemblies = new[] { typeof(Aplicativo).Assembly, GetType().Assembly }.Distinct();
            foreach (var assembly in assemblies)
            {
                Type[] tipos;
                try
                {
                    tipos = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    tipos = e.Types.Where(t => t != null).ToArray();
                }
                foreach (var tipo in tipos)
                    yield return tipo;
            }
        }

        private Dictionary<Type, Type> Mapear<TAttribute>(Func<TAttribute, Type> chave) where TAttribute : Attribute
        {
            var mapa = new Dictionary<Type, Type>();
            foreach (var tipo in TiposMapeados())
            {
                if (tipo.IsAbstract)
                    continue;
                var attr = tipo.GetCustomAttribute<TAttribute>(false);
                if (attr != null)
                    mapa[chave(attr)] = tipo;
            }
            return mapa;
        }

        /// <summary>
        /// Devolve a instância única do serviço mapeado para T por <see cref="ServiceMappingAttribute"/>,
        /// criada no primeiro pedido com o construtor (Aplicativo) ou sem argumentos.
        /// </summary>
        public T GetService<T>()
        {
            lock (sincronia)
            {
                if (servicos.TryGetValue(typeof(T), out var servico))
                    return (T)servico;

                mapaServicos = mapaServicos ?? Mapear<ServiceMappingAttribute>(a => a.Tipo);
                if (!mapaServicos.TryGetValue(typeof(T), out var tipo))
                    throw new InvalidOperationException($"Nenhum serviço mapeado para {typeof(T).FullName}");

                servico = Criar(tipo);
                servicos[typeof(T)] = servico;
                return (T)servico;
            }
        }

        /// <summary>
        /// Troca a instância do serviço registrado sob T; null faz o próximo pedido criar a mapeada.
        /// </summary>
        protected void SetService<T>(T servico)
        {
            lock (sincronia)
            {
                if (servico == null)
                    servicos.Remove(typeof(T));
                else
                    servicos[typeof(T)] = servico;
            }
        }

        private object Criar(Type tipo)
        {
            var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var ctor = tipo.GetConstructor(flags, null, new[] { typeof(Aplicativo) }, null);
            try
            {
                if (ctor != null)
                    return ctor.Invoke(new object[] { this });
                return Activator.CreateInstance(tipo, true);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        /// <summary>
        /// Devolve o presenter único do tipo T, criado no primeiro pedido.
        /// </summary>
        public T GetPresenter<T>() where T : BasePresenter
        {
            lock (sincronia)
            {
                if (presenters.TryGetValue(typeof(T), out var presenter))
                    return (T)presenter;
                presenter = (BasePresenter)Criar(typeof(T));
                presenters[typeof(T)] = presenter;
                return (T)presenter;
            }
        }

        /// <summary>
        /// Devolve o presenter já criado cuja view é do tipo informado, ou null.
        /// </summary>
        public T GetPresenterByView<T>(Type ViewType) where T : BasePresenter
        {
            lock (sincronia)
                return presenters.Values.FirstOrDefault(p => p.ViewBase?.GetType() == ViewType) as T;
        }

        /// <summary>
        /// Devolve o presenter de tela personalizada marcado com <see cref="ComandoAjusteAttribute"/> da tag.
        /// </summary>
        internal ITelaBasePresenter GetPresenterTelaPersonalizada(string Tag)
        {
            var tipo = TiposMapeados().FirstOrDefault(t => !t.IsAbstract
                && typeof(ITelaBasePresenter).IsAssignableFrom(t)
                && t.GetCustomAttributes<ComandoAjusteAttribute>(false).Any(a => a.Comando == Tag));
            if (tipo == null)
                throw new InvalidOperationException($"Nenhuma tela personalizada para {Tag}");

            lock (sincronia)
            {
                if (!presenters.TryGetValue(tipo, out var presenter))
                {
                    presenter = (BasePresenter)Criar(tipo);
                    presenters[tipo] = presenter;
                }
                return (ITelaBasePresenter)presenter;
            }
        }

        /// <summary>
        /// Cria a view da classe marcada com [ViewMapping(typeof(TView))], liga-a ao presenter
        /// (BindingContext) e a entrega à janela principal (AddView).
        /// </summary>
        internal TView CriarView<TView>(BasePresenter Presenter) where TView : class
        {
            Type tipo;
            lock (sincronia)
            {
                mapaViews = mapaViews ?? Mapear<ViewMappingAttribute>(a => a.Tipo);
                // Sem [ViewMapping], vale a classe que implementa a interface.
                if (!mapaViews.TryGetValue(typeof(TView), out tipo))
                    tipo = TiposMapeados().FirstOrDefault(t => !t.IsAbstract && typeof(TView).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null);
                if (tipo == null)
                    throw new InvalidOperationException($"Nenhuma view mapeada para {typeof(TView).FullName}");
            }
            var view = (TView)Activator.CreateInstance(tipo);
            if (view is IXFView xfView)
                xfView.BindingContext = Presenter;
            MainView.AddView((IView)view);
            return view;
        }

        public Task ShowSubView(ISubView View, ISubViewHost Host)
        {
            return MainView.ShowSubView(View, Host);
        }

        #endregion

        #region Erros

        /// <summary>
        /// Marca a passagem por um ponto do código; as marcas acompanham o próximo erro notificado.
        /// </summary>
        public void Trace(string Info = null, [CallerMemberName] string Membro = null, [CallerLineNumber] int Linha = 0)
        {
            lock (trace)
                trace.Add($"{Membro}:{Linha} {Info}".TrimEnd());
        }

        public void ResetTrace()
        {
            lock (trace)
                trace.Clear();
        }

        public void NotificarErro(Exception e)
        {
            NotificarErro(e, null);
        }

        /// <summary>
        /// Registra o erro no log e no banco do usuário (ErroPrograma), de onde ele é enviado.
        /// </summary>
        public void NotificarErro(Exception e, string Mensagem)
        {
            var texto = new StringBuilder();
            if (Mensagem != null)
                texto.AppendLine(Mensagem);
            if (e != null)
                texto.AppendLine(e.ToString());
            lock (trace)
            {
                if (trace.Count > 0)
                    texto.AppendLine("Trace: " + string.Join(" | ", trace));
            }
            logger.Error(e, Mensagem ?? "Erro notificado");
            try
            {
                RegistrarErro(texto.ToString());
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Não foi possível registrar o erro");
            }
        }

        partial void RegistrarErro(string Texto);

        #endregion
    }
}
