/*
 * Xamarin.Forms page that lists readings. LoadListView binds the list view's ItemsSource to the
 * given ObservableCollection, so later additions and removals show without another load.
 * ClearListView empties the list by setting ItemsSource to null.
 */
using System.Collections.ObjectModel;
using Raven.ScannerDiesel.Core.Model.TelasPersonalizadasAjustes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.TelasPersonalizadas
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	[ViewMapping(typeof(ILeiturasRequisitosIniciaisView))]
	public partial class LeiturasRequisitosIniciais : XFViewBase, ILeiturasRequisitosIniciaisView
	{
		public LeiturasRequisitosIniciais()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Explicit interface property that forwards to the page's own BindingContext, so a context
		/// set through IXFView reaches the XAML bindings.
		/// </summary>
		object IXFView.BindingContext
		{
			get { return base.BindingContext; }
			set { base.BindingContext = value; }
		}

		public void ClearListView()
		{
			listViewLeituras.ItemsSource = null;
		}

		public void LoadListView(ObservableCollection<ItemLeituraRequisitoInicial> leiturasRequisitos)
		{
			listViewLeituras.SetBinding(ListView.ItemsSourceProperty, new Binding { Source = leiturasRequisitos });
		}
	}
}
