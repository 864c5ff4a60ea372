/*
 * Builds, in code, the data template for one system entry of the general report. The entry has a
 * title bound to Nome, a black rule, and three sections: a no-faults message, a connection-error
 * message and the Falhas list. All three sections start hidden, and a data trigger on Status
 * reveals the one that matches. Each fault row comes from a nested FalhaTemplateLoader, which
 * receives this loader's root and an extended parent chain.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Raven.ScannerDiesel.Core.Model.RelatorioGeral;
using Raven.ScannerDiesel.Core.Xaml;
using Raven.ScannerDiesel.Core.Xaml.Controls;

namespace Raven.ScannerDiesel.Core.ViewsXF {
	public partial class RelatorioGeral : XFViewBase, IRelatorioGeralView {
		private sealed partial class SistemaTemplateLoader {
			internal object LoadDataTemplate ()
			{
				// Resolves a localized string by calling LangExtension directly with a null
				// service provider.
				string Lang (string key) => (string)((IMarkupExtension)new LangExtension { Source = key }).ProvideValue (null);

				// The trigger only sets IsVisible to true. When Status stops matching, the element
				// falls back to its initial IsVisible of false, so a status matching none of the
				// three values shows no section.
				DataTrigger VisibleWhen (Type targetType, StatusSistema status)
				{
					var trigger = new DataTrigger (targetType) {
						Binding = new Binding ("Status"),
						Value = status
					};
					trigger.Setters.Add (new Setter {
						Property = VisualElement.IsVisibleProperty,
						Value = true
					});
					return trigger;
				}

				var layout = new StackLayout { Spacing = 0 };

				var titleLabel = new Label ();
				titleLabel.SetBinding (Label.TextProperty, new Binding ("Nome"));
				titleLabel.SetDynamicResource (VisualElement.StyleProperty, "TitleLabel");
				titleLabel.HeightRequest = 30;
				titleLabel.HorizontalOptions = LayoutOptions.Start;
				titleLabel.Margin = new Thickness (0, 5, 0, 0);
				layout.Children.Add (titleLabel);

				layout.Children.Add (new BoxView { Color = Color.Black, HeightRequest = 2 });

				var semFalhasLabel = new Label {
					IsVisible = false,
					Text = Lang ("relatorioGeral_nenhumaFalhaDetectada"),
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center,
					Margin = new Thickness (0, 15)
				};
				semFalhasLabel.Triggers.Add (VisibleWhen (typeof (Label), StatusSistema.SemFalhas));
				layout.Children.Add (semFalhasLabel);

				var erroConectarLabel = new Label {
					IsVisible = false,
					Text = Lang ("relatorioGeral_erroConectar"),
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center,
					Margin = new Thickness (0, 15)
				};
				erroConectarLabel.Triggers.Add (VisibleWhen (typeof (Label), StatusSistema.ErroConectar));
				layout.Children.Add (erroConectarLabel);

				var falhasStack = new StackLayout { IsVisible = false };
				falhasStack.SetBinding (BindableLayoutEx.ItemsSourceProperty, new Binding ("Falhas"));
				falhasStack.SetValue (BindableLayoutEx.AllowSelectionProperty, false);
				// Hands the element named "scroll" in root to the list extension.
				falhasStack.SetValue (BindableLayoutEx.ScrollViewProperty, root.FindByName ("scroll"));
				falhasStack.Spacing = 0;
				falhasStack.Triggers.Add (VisibleWhen (typeof (StackLayout), StatusSistema.FalhasEncontradas));

				var itemLoader = new FalhaTemplateLoader ();
				var itemTemplate = new DataTemplate (itemLoader.LoadDataTemplate);
				// Three new entries come first, followed by this loader's own parents. For
				// example, with 2 existing parents the array has 5 entries: the template,
				// falhasStack, layout, then the two old parents.
				var itemParents = new object[parentValues.Length + 3];
				Array.Copy (parentValues, 0, itemParents, 3, parentValues.Length);
				itemParents[0] = itemTemplate;
				itemParents[1] = falhasStack;
				itemParents[2] = layout;
				itemLoader.parentValues = itemParents;
				itemLoader.root = root;
				// The template calls itemLoader.LoadDataTemplate for each fault item, and that
				// call reads the parentValues and root assigned above.
				falhasStack.SetValue (BindableLayoutEx.ItemTemplateProperty, itemTemplate);
				layout.Children.Add (falhasStack);

				return layout;
			}
		}
	}
}
