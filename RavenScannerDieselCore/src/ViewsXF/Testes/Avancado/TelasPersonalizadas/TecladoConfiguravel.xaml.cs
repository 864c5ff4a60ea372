/*
 * Builds on-screen keyboards on demand, one per alphabet, and shows only the one requested, with
 * every keyboard typing into the same txt input. MostrarTeclado builds a keyboard through
 * CriarTeclado on first use, wraps it in a Grid added to mainLayout and caches it, then hides the
 * previous grid and passes the allowed characters on. The IXFView BindingContext forwards to the
 * base property.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.TelasPersonalizadas;
using Raven.ScannerDiesel.Core.Xaml.Controls.Teclados;
using Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.Telas;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.TelasPersonalizadas
{
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(ITecladoConfiguravelView))]
    public partial class TecladoConfiguravel : XFViewBase, ITecladoConfiguravelView, IXFSubView, ISubView, IView, IXFView
    {
        /// <summary>
        /// Grid shown at present; null until the first MostrarTeclado call.
        /// </summary>
        private Grid tecladoAtual;
        /// <summary>
        /// Each alphabet gets one grid, built once; grids stay in mainLayout and are only toggled
        /// through IsVisible.
        /// </summary>
        private Dictionary<AlfabetoTeclado, Grid> teclados = new Dictionary<AlfabetoTeclado, Grid>();
        
        public TecladoConfiguravel()
        {
            InitializeComponent();
        }

        private View CriarTeclado(AlfabetoTeclado alfabetoTeclado)
        {
            // Each alphabet has its own keyboard type and fixed size; any other value throws
            // InvalidEnumArgumentException.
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
                    return new TecladoTipo2() { WidthRequest = 500, HeightRequest = 100, TargetInput = txt, HorizontalOptions = LayoutOptions.Center };
                case AlfabetoTeclado.AlfaNumerico:
                    return new TecladoTipo3() { WidthRequest = 650, HeightRequest = 150, TargetInput = txt, HorizontalOptions = LayoutOptions.Center };
                case AlfabetoTeclado.Especifico16:
                    return new TecladoTipo16() { WidthRequest = 600, HeightRequest = 150, TargetInput = txt, HorizontalOptions = LayoutOptions.Center };
                default:
                    throw new InvalidEnumArgumentException(nameof(alfabetoTeclado));
            } 
        } 
        
        public void MostrarTeclado(AlfabetoTeclado alfabeto, string allowedChars)
        {
            if (!teclados.TryGetValue(alfabeto, out Grid teclado))
            {
                teclado = new Grid();
                teclado.Children.Add(CriarTeclado(alfabeto));
                teclados.Add(alfabeto, teclado);
                mainLayout.Children.Add(teclado);
            }
            
            // Showing the same alphabet twice leaves that grid visible instead of hiding it.
            if (tecladoAtual != null && tecladoAtual != teclado)
            {
                tecladoAtual.IsVisible = false;
            }

            tecladoAtual = teclado;
            teclado.IsVisible = true;
            // The keyboard is the grid's first child, put there when the grid was built.
            var tec = tecladoAtual.Children[0] as BaseTeclado;
            tec.AllowedChars = allowedChars;
        }

        /// <summary>
        /// Explicit interface member that reads and writes the base BindingContext.
        /// </summary>
        object IXFView.BindingContext
        {
            get
            {
                return base.BindingContext;
            }
            set
            {
                base.BindingContext = value;
            }
        }
	}
}
