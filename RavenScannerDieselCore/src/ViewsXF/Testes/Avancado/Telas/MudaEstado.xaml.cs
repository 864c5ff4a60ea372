/*
 * Xamarin.Forms page registered for IMudaEstadoView; the constructor loads its compiled XAML, and
 * IXFView.BindingContext forwards to the page's own.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.Telas
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
		[ViewMapping(typeof(IMudaEstadoView))]
		public partial class MudaEstado : XFViewBase, IMudaEstadoView, IXFSubView, ISubView, IView, IXFView
{
		public MudaEstado ()
				{
						InitializeComponent ();
		}

		/// <summary>
		/// Explicit implementation, so callers using IXFView share the page's binding data.
		/// </summary>
		global::System.Object IXFView.BindingContext { get { return this.BindingContext; } set { this.BindingContext = value; } }
	}
}
