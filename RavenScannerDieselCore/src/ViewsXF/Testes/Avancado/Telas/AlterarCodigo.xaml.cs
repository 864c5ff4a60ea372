/*
 * Shows the on-screen keyboard that matches the presenter's current alphabet. Once a binding
 * context is set, the view listens to the presenter's property changes. Each change of
 * AlfabetoTeclado builds the keyboard for that alphabet on first use, wraps it in a Grid added to
 * mainLayout, hides the previously shown grid and shows the new one. Every keyboard types into
 * txt.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XFViewBase = Raven.ScannerDiesel.Core.ViewsXF.XFViewBase;
using Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.Telas;
using Raven.ScannerDiesel.Core.Xaml.Controls;
using Raven.ScannerDiesel.Core.Xaml.Controls.Teclados;
using static Xamarin.Forms.Xaml.XamlCompilationOptions;


namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.Telas
{
	[XamlCompilation(Compile)]
	[ViewMapping(typeof(IAlterarCodigoView))]
	public partial class AlterarCodigo : XFViewBase, IAlterarCodigoView
	{
		private Grid tecladoAtual;
		/// <summary>
		/// Holds one Grid per alphabet, created on first request and reused after that, so
		/// switching back never rebuilds a keyboard; grids that are not shown stay in mainLayout
		/// with IsVisible false.
		/// </summary>
		private Dictionary<AlfabetoTeclado, Grid> teclados = new Dictionary<AlfabetoTeclado, Grid>();


		public AlterarCodigo()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Routes the interface property to the base BindingContext, so setting it through IXFView
		/// also fires OnBindingContextChanged.
		/// </summary>
		object IXFView.BindingContext
		{
			get { return base.BindingContext; }
			set { base.BindingContext = value; }
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			var bc = BindingContext as AlterarCodigoPresenter;
			bc.PropertyChanged += Bc_PropertyChanged;
		}

		private void Bc_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var bc = (AlterarCodigoPresenter)sender;
			if (e.PropertyName == nameof(bc.AlfabetoTeclado))
			{
				if (!teclados.TryGetValue(bc.AlfabetoTeclado, out var novoTeclado))
				{
					novoTeclado = new Grid();
					novoTeclado.Children.Add(CriarTeclado(bc.AlfabetoTeclado));
					teclados.Add(bc.AlfabetoTeclado, novoTeclado);
					mainLayout.Children.Add(novoTeclado);
				}

				// Hides the old grid only when it differs from the new one, so re-selecting the
				// same alphabet leaves it visible.
				if (tecladoAtual != null && tecladoAtual != novoTeclado)
				{
					tecladoAtual.IsVisible = false;
				}

				tecladoAtual = novoTeclado;
				novoTeclado.IsVisible = true;
			}
		}

		/// <summary>
		/// Sizes are fixed per alphabet, e.g. Hexadecimal gives a centered 500x100 keyboard; any
		/// other enum value throws InvalidEnumArgumentException.
		/// </summary>
		private View CriarTeclado(AlfabetoTeclado alfabetoTeclado)
		{
			switch (alfabetoTeclado)
			{
				case AlfabetoTeclado.Decimal:
					return new TecladoTipo1()
					{
						WidthRequest = 350,
						HeightRequest = 100,
						TargetInput = txt,
						HorizontalOptions = LayoutOptions.Center
					};
				case AlfabetoTeclado.Hexadecimal:
					return new TecladoTipo2()
					{
						WidthRequest = 500,
						HeightRequest = 100,
						TargetInput = txt,
						HorizontalOptions = LayoutOptions.Center
					};
				case AlfabetoTeclado.AlfaNumerico:
					return new TecladoTipo3()
					{
						WidthRequest = 650,
						HeightRequest = 150,
						TargetInput = txt,
						HorizontalOptions = LayoutOptions.Center
					};
				case AlfabetoTeclado.Especifico16:
					return new TecladoTipo16()
					{
						WidthRequest = 600,
						HeightRequest = 150,
						TargetInput = txt,
						HorizontalOptions = LayoutOptions.Center
					};
				default:
					throw new InvalidEnumArgumentException(nameof(alfabetoTeclado));
			}
		}
	}
}
