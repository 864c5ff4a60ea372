/*
 * Builds the row template for a list of release entries: each row shows the system name, a colon
 * and the expiry date on one line. Both values come from binding to the row's item, through
 * converters found by key in the page's resources or, failing that, the application's resources.
 */
#pragma warning disable CS0105
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Presenter.Configuracoes;
using Raven.ScannerDiesel.Core.Xaml;
using Raven.ScannerDiesel.Core.Xaml.ValueConverters;
#pragma warning restore CS0105
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Diagnostics;

namespace Raven.ScannerDiesel.Core.ViewsXF.Configuracoes
{
	public partial class InformacoesSistema : XFViewBase, IInformacoesSistemaView
	{
		private DataTemplate CriarTemplateLiberacao()
		{
			// The factory runs once per displayed item, so each row gets its own labels, and the
			// converter lookups happen then rather than when this method is called.
			return new DataTemplate(() =>
			{
				var layout = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					Margin = new Thickness(15, 0, 5, 0)
				};

				var sistema = new Label();
				sistema.SetBinding(Label.TextProperty,
					new Binding(nameof(DadosLiberacao.Sistema),
						converter: ObterConversor("nomeLiberacao")));
				layout.Children.Add(sistema);

				layout.Children.Add(new Label
				{
					Text = ":",
					Margin = new Thickness(0, 0, 5, 0)
				});

				var validade = new Label();
				validade.SetBinding(Label.TextProperty,
					new Binding(nameof(DadosLiberacao.Validade),
						converter: ObterConversor("toString"),
						converterParameter: "{0:dd/MM/yyyy}"));
				layout.Children.Add(validade);

				return layout;
			});
		}

		private IValueConverter ObterConversor(string chave)
		{
			// Page resources are checked first, so a local converter with the same key overrides
			// the application-wide one. If neither dictionary has the key, the application lookup
			// throws.
			if (Resources != null && Resources.TryGetValue(chave, out var recurso))
			{
				return (IValueConverter)recurso;
			}
			return (IValueConverter)Application.Current.Resources[chave];
		}
	}
}
