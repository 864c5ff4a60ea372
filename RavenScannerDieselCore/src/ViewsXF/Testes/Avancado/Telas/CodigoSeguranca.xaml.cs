/*
 * Shows an on-screen keyboard for typing a security code, and swaps the keyboard to match the
 * presenter's `AlfabetoTeclado` value. When the binding context is set, the view subscribes to the
 * presenter's `PropertyChanged`. Each alphabet change then builds that alphabet's keyboard on
 * first use, caches it in its own grid inside `mainLayout`, hides the previous grid and shows the
 * new one. Every keyboard writes into the same `txt` input.
 */
using Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.Telas;
using Raven.ScannerDiesel.Core.Xaml.Controls.Teclados;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.Telas
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(ICodigoSegurancaView))]
    public partial class CodigoSeguranca : XFViewBase, ICodigoSegurancaView
    {
        /// <summary>
        /// One grid per alphabet. Each is created on first use and then kept in `mainLayout`, so
        /// switching alphabets hides and shows grids instead of rebuilding them.
        /// </summary>
        Dictionary<AlfabetoTeclado, Grid> teclados = new Dictionary<AlfabetoTeclado, Grid>();
        /// <summary>
        /// The grid on screen now. It stays null until the first alphabet change arrives.
        /// </summary>
        Grid tecladoAtual = null;

        public CodigoSeguranca()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Explicit interface implementation that just forwards to the Xamarin.Forms binding
        /// context.
        /// </summary>
        object IXFView.BindingContext
        {
            get { return base.BindingContext; }
            set { base.BindingContext = value; }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // The context must be a `CodigoSegurancaPresenter`. A handler is attached every time
            // the context changes.
            var bc = BindingContext as CodigoSegurancaPresenter;
            bc.PropertyChanged += Bc_PropertyChanged;
        }

        private void Bc_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var bc = (CodigoSegurancaPresenter)sender;

            // Only alphabet changes matter here. For example, Decimal then Hexadecimal creates and
            // shows the Decimal grid, then creates the Hexadecimal grid and hides Decimal. Going
            // back to Decimal reuses its cached grid.
            if (e.PropertyName == nameof(CodigoSegurancaPresenter.AlfabetoTeclado))
            {
                if (!teclados.TryGetValue(bc.AlfabetoTeclado, out var grid))
                {
                    grid = new Grid();
                    grid.Children.Add(CriarTeclado(bc.AlfabetoTeclado));
                    teclados.Add(bc.AlfabetoTeclado, grid);
                    mainLayout.Children.Add(grid);
                }

                // Skipping the hide when the alphabet is picked again keeps the current keyboard
                // visible.
                if (tecladoAtual != null && tecladoAtual != grid)
                {
                    tecladoAtual.IsVisible = false;
                }

                tecladoAtual = grid;
                grid.IsVisible = true;
            }
        }

        /// <summary>
        /// Maps each alphabet to a keyboard control of fixed size, all bound to `txt`.
        /// </summary>
        private View CriarTeclado(AlfabetoTeclado alfabetoTeclado)
        {
            switch (alfabetoTeclado)
            {
                case AlfabetoTeclado.Decimal:
                    return new TecladoTipo1
                    {
                        WidthRequest = 350,
                        HeightRequest = 100,
                        TargetInput = this.txt,
                        HorizontalOptions = LayoutOptions.Center
                    };

                case AlfabetoTeclado.Hexadecimal:
                    return new TecladoTipo2
                    {
                        WidthRequest = 500,
                        HeightRequest = 100,
                        TargetInput = this.txt,
                        HorizontalOptions = LayoutOptions.Center
                    };

                case AlfabetoTeclado.AlfaNumerico:
                    return new TecladoTipo3
                    {
                        WidthRequest = 650,
                        HeightRequest = 150,
                        TargetInput = this.txt,
                        HorizontalOptions = LayoutOptions.Center
                    };

                case AlfabetoTeclado.Especifico16:
                    return new TecladoTipo16
                    {
                        WidthRequest = 600,
                        HeightRequest = 150,
                        TargetInput = this.txt,
                        HorizontalOptions = LayoutOptions.Center
                    };
            }

            // Any alphabet without a case throws here, inside the property-changed handler.
            throw new InvalidEnumArgumentException(nameof(alfabetoTeclado));
        }
    }
}
