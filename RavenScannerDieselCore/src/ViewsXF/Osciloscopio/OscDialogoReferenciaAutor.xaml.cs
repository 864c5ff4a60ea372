/*
 * Shows a reference's author details as captioned labels in a two-column grid, between a title
 * panel and a back button bound to CancelarCommand. The nine value labels are created first, and
 * Field then places each one under its caption at a given cell.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Raven.ScannerDiesel.Core.ViewsXF;
using Raven.ScannerDiesel.Core.Presenter.Osciloscopio;
using Raven.ScannerDiesel.Core.Presenter;
using Raven.ScannerDiesel.Core.Xaml;
using Raven.ScannerDiesel.Core.Xaml.Controls;
namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio{
	public partial class OscDialogoReferenciaAutor :  XFDialogBase, IOscDialogoReferenciaAutorView{
		/// <summary>
		/// Builds the dialog in code: a three-row frame of title, scrolling details and a back
		/// button, scaled by a ViewBoxOsc. Value labels bind by path to the binding context, so
		/// they stay empty until it is set.
		/// </summary>
		private void InitializeComponent(){
			txtNome = ValueLabel("PerfilOnlineNome");
			txtEmpresa = ValueLabel("PerfilOnlineEmpresa");
			txtSite = ValueLabel("PerfilOnlineSite");
			txtMarca = ValueLabel("Marca");
			txtModelo = ValueLabel("Modelo");
			txtAno = ValueLabel("Ano");
			txtDescricao = ValueLabel("Descricao");
			txtSensor = ValueLabel("Sensor");
			txtOutros = ValueLabel("Outros");

			var OuterLayout = new Grid();
			if (Device.RuntimePlatform == Device.Android) {
				OuterLayout.WidthRequest = 1024;
				OuterLayout.HeightRequest = 550;
			}

			var border = new Grid();
			border.WidthRequest = 580;
			border.VerticalOptions = LayoutOptions.Center;
			border.HorizontalOptions = LayoutOptions.Center;
			border.RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto, Auto, Auto");
			border.RowSpacing = 5;

			var spacerContainerView = new BackgroundPanel();
			spacerContainerView.HeightRequest = 50;
			var titleLabel = new Label();
			titleLabel.Style = (Style)Application.Current.Resources["TitleLabel"];
			titleLabel.Text = Lang("oscReferenciaAutor");
			titleLabel.HorizontalOptions = LayoutOptions.Center;
			titleLabel.VerticalOptions = LayoutOptions.Center;
			spacerContainerView.SetValue(ContentView.ContentProperty, titleLabel);
			border.Children.Add(spacerContainerView);

			var ScrollViewOuterLayout = new BackgroundPanel();
			Grid.SetRow(ScrollViewOuterLayout, 1);
			var outerContainerView = new StackLayout();
			outerContainerView.Orientation = StackOrientation.Vertical;
			outerContainerView.Padding = new Thickness(5);

			var detailsGrid = new Grid();
			detailsGrid.WidthRequest = 580;
			detailsGrid.VerticalOptions = LayoutOptions.Center;
			detailsGrid.HorizontalOptions = LayoutOptions.Center;
			detailsGrid.RowSpacing = 5;
			detailsGrid.RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto, Auto, Auto, Auto, Auto, Auto, Auto");
			detailsGrid.ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("*, *");

			detailsGrid.Children.Add(Field(0, 0, "oscPerfilOnlineNome", txtNome));
			detailsGrid.Children.Add(Field(1, 0, "oscPerfilOnlineEmpresa", txtEmpresa));
			detailsGrid.Children.Add(Field(2, 0, "oscPerfilOnlineSite", txtSite));

			var lineforIcon = new StackLayout();
			Grid.SetRow(lineforIcon, 3);
			Grid.SetColumnSpan(lineforIcon, 3);
			lineforIcon.HorizontalOptions = LayoutOptions.Center;
			lineforIcon.WidthRequest = 560;
			var lineforIconFilter = new BoxView();
			lineforIconFilter.Color = (Color)Application.Current.Resources["corPadrao"];
			lineforIconFilter.HeightRequest = 1;
			lineforIcon.Children.Add(lineforIconFilter);
			detailsGrid.Children.Add(lineforIcon);

			detailsGrid.Children.Add(Field(4, 0, "oscDialogo_Marca", txtMarca));
			detailsGrid.Children.Add(Field(4, 1, "oscDialogo_Modelo", txtModelo));
			detailsGrid.Children.Add(Field(5, 0, "oscDialogo_Ano", txtAno));
			var descStack = Field(6, 0, "oscDialogo_Descricao", txtDescricao);
			Grid.SetColumnSpan(descStack, 2);
			detailsGrid.Children.Add(descStack);
			detailsGrid.Children.Add(Field(7, 0, "oscDialogo_Sensor", txtSensor));
			detailsGrid.Children.Add(Field(7, 1, "oscDialogo_Outros", txtOutros));

			outerContainerView.Children.Add(detailsGrid);
			ScrollViewOuterLayout.SetValue(ContentView.ContentProperty, outerContainerView);
			border.Children.Add(ScrollViewOuterLayout);

			var buttonsContainerView = new StackLayout();
			Grid.SetRow(buttonsContainerView, 2);
			buttonsContainerView.Orientation = StackOrientation.Horizontal;
			buttonsContainerView.HorizontalOptions = LayoutOptions.End;
			var cancelarButton = new SimpleButton();
			cancelarButton.WidthRequest = 90;
			cancelarButton.Text = Lang("voltar");
			cancelarButton.SetBinding(SimpleButton.CommandProperty, new Binding("CancelarCommand"));
			cancelarButton.SetValue(SimpleButton.FontSizeProperty, 13d);
			buttonsContainerView.Children.Add(cancelarButton);
			border.Children.Add(buttonsContainerView);

			OuterLayout.Children.Add(border);
			var viewBox = new ViewBoxOsc();
			viewBox.SetValue(ViewBox.ContentProperty, OuterLayout);
			Content = viewBox;
		}

		/// <summary>
		/// Resolves a localized caption at build time, so captions do not follow a later language
		/// change.
		/// </summary>
		private static string Lang(string key){
			return (string)((IMarkupExtension)new LangExtension { Source = key }).ProvideValue(null);
		}

		/// <summary>
		/// Each label binds Text to one path of the binding context. The fields assigned from it
		/// are the labels that AplicarBindings binds again.
		/// </summary>
		private static Label ValueLabel(string path){
			var label = new Label();
			label.SetBinding(Label.TextProperty, new Binding(path));
			label.FontSize = 13;
			return label;
		}

		/// <summary>
		/// Stacks a bold caption above its value label and places the stack at the given grid cell.
		/// </summary>
		private static StackLayout Field(int row, int column, string captionKey, Label valueLabel){
			// Start alignment keeps the caption and its value left-aligned in the cell. Row 6
			// later gets a column span of 2, so the description uses both columns.
			var stack = new StackLayout();
			Grid.SetRow(stack, row);
			Grid.SetColumn(stack, column);
			stack.HorizontalOptions = LayoutOptions.Start;
			stack.VerticalOptions = LayoutOptions.Start;
			stack.Orientation = StackOrientation.Vertical;
			var caption = new Label();
			caption.Text = Lang(captionKey);
			caption.FontAttributes = FontAttributes.Bold;
			caption.FontSize = 13;
			stack.Children.Add(caption);
			stack.Children.Add(valueLabel);
			return stack;
		}
	}
}
