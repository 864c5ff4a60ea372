/*
 * Builds, in code, the template for one vertical ruler of the Grafico chart: a Grid shifted
 * sideways by a multi-value converter, holding a dashed and a solid line, two draggable icons and
 * two labels. Bindings without an explicit source read from the template's binding context, such
 * as Posicao, Tipo, Inverter, Icone, Texto and LinhaTracejada. Converters are found by key through
 * ObterRecurso, which searches parentValues in order and then application resources. Both icons
 * route drags to the root's pan handler, so root and parentValues must be set before
 * LoadDataTemplate is called.
 */
using Raven.ScannerDiesel.Core.Model.Osciloscopio;
using Raven.ScannerDiesel.Core.Xaml;
using Raven.ScannerDiesel.Core.Xaml.Controls;
using Raven.ScannerDiesel.Core.Xaml.Effects;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio.Controls
{
    public partial class Grafico : ContentView
    {
        private sealed partial class ReguaVerticalTemplateLoader
        {
            /// <summary>
            /// Owning chart; it supplies the gridReguaVertical element and the pan handler used by
            /// the icons.
            /// </summary>
            internal Grafico root;
            /// <summary>
            /// Candidate resource holders, searched in array order by ObterRecurso; the first one
            /// holding a key wins.
            /// </summary>
            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                var gridRegua = new Grid
                {
                    HorizontalOptions = LayoutOptions.Start
                };

                // The converter receives, in this order, the width of gridReguaVertical, the
                // ruler's own width, the whole context item and its Posicao, and returns the
                // horizontal offset.
                var posicao = new MultiBinding
                {
                    Converter = (IMultiValueConverter)ObterRecurso("reguaPosicaoVertical"),
                    Bindings =
                    {
                        new Binding("Width", source: root.FindByName("gridReguaVertical")),
                        new Binding("Width", source: RelativeBindingSource.Self),
                        new Binding("."),
                        new Binding("Posicao")
                    }
                };
                gridRegua.SetBinding(VisualElement.TranslationXProperty, posicao);

                // Linha tracejada
                var linhaTracejada = CriarLinha();
                // Dash and gap lengths are multiples of StrokeThickness, so with thickness 2 each
                // dash and gap is 4 units long.
                linhaTracejada.StrokeDashArray = new DoubleCollection { 2, 2 };
                linhaTracejada.SetBinding(VisualElement.IsVisibleProperty, new Binding("LinhaTracejada"));
                gridRegua.Children.Add(linhaTracejada);

                // Linha contínua
                var linhaContinua = CriarLinha();
                // Bound to the same LinhaTracejada value as the dashed line, but passed through
                // the booleanNot converter.
                linhaContinua.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("LinhaTracejada", converter: (IValueConverter)ObterRecurso("booleanNot")));
                gridRegua.Children.Add(linhaContinua);

                // Icons sit 50 and 100 units below the top and show only when Icone equals "1" or
                // "2" respectively, via the equals converter.
                gridRegua.Children.Add(CriarIcone("Osciloscopio.oscReguaVerticalIconePrincipal.png", 50d, "1"));
                gridRegua.Children.Add(CriarIcone("Osciloscopio.oscReguaVerticalIconeIntermediaria.png", 100d, "2"));

                // The "P" label is placed at the bottom and the "I" label at the top; each shows
                // only when Tipo matches its text.
                gridRegua.Children.Add(CriarRotulo(LayoutOptions.End, "P"));
                gridRegua.Children.Add(CriarRotulo(LayoutOptions.Start, "I"));

                return gridRegua;
            }

            /// <summary>
            /// Vertical line at x = 0 whose Y2 tracks the height of the nearest ancestor Grid, so
            /// it spans the ruler's full height; stroke colour comes from Tipo.
            /// </summary>
            private Line CriarLinha()
            {
                var linha = new Line
                {
                    X1 = 0d,
                    Y1 = 0d,
                    X2 = 0d,
                    StrokeThickness = 2d,
                    StrokeLineCap = PenLineCap.Flat,
                    WidthRequest = 1d
                };
                linha.SetBinding(View.HorizontalOptionsProperty,
                    new Binding("Inverter", converter: (IValueConverter)ObterRecurso("reguaVerticalOptions")));
                linha.SetBinding(Line.Y2Property,
                    new Binding("Height", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(Grid))));
                linha.SetBinding(Shape.StrokeProperty,
                    new Binding("Tipo", converter: (IValueConverter)ObterRecurso("reguaVerticalColor")));
                return linha;
            }

            /// <summary>
            /// TranslationX of -11 is half the 22-unit width, which centres the icon horizontally
            /// on the line.
            /// </summary>
            private Image CriarIcone(string recurso, double translacaoY, string icone)
            {
                var imagem = new Image
                {
                    Source = (ImageSource)((IMarkupExtension)new ImageResourceExtension { Source = recurso }).ProvideValue(null),
                    VerticalOptions = LayoutOptions.Start,
                    WidthRequest = 22d,
                    HeightRequest = 55d,
                    TranslationX = -11d,
                    TranslationY = translacaoY,
                    Aspect = Aspect.AspectFit
                };
                imagem.SetBinding(View.HorizontalOptionsProperty,
                    new Binding("Inverter", converter: (IValueConverter)ObterRecurso("reguaVerticalOptions")));
                imagem.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("Icone", converter: (IValueConverter)ObterRecurso("equals"), converterParameter: icone));
                imagem.Effects.Add(new PanGestureFixEffect());

                var arrastar = new PanGestureRecognizer();
                // Every icon subscribes the same root handler, so dragging either one moves
                // through a single code path.
                arrastar.PanUpdated += root.PanGestureRecognizer_ReguaVertical_PanUpdated;
                imagem.GestureRecognizers.Add(arrastar);
                return imagem;
            }

            private Grid CriarRotulo(LayoutOptions vertical, string tipo)
            {
                var grid = new Grid
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = vertical
                };
                grid.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("Tipo", converter: (IValueConverter)ObterRecurso("equals"), converterParameter: tipo));

                // Grid children with no row or column overlap, so this rounded gray box sits
                // behind the label and takes its size from the cell.
                grid.Children.Add(new BoxView
                {
                    BackgroundColor = Color.Gray,
                    CornerRadius = new CornerRadius(5),
                    HeightRequest = 0d
                });

                var texto = new Label
                {
                    TextColor = Color.Black,
                    Padding = new Thickness(5d),
                    HorizontalTextAlignment = TextAlignment.Center
                };
                texto.SetBinding(Label.TextProperty, new Binding("Texto"));
                grid.Children.Add(texto);
                return grid;
            }

            /// <summary>
            /// Throws KeyNotFoundException with the key as message when no holder has it, so a
            /// missing converter key makes building the template fail.
            /// </summary>
            private object ObterRecurso(string chave)
            {
                foreach (object pai in parentValues)
                {
                    // Uses an element's Resources when the entry is a VisualElement, otherwise the
                    // entry itself if it is a ResourceDictionary; anything else is skipped.
                    ResourceDictionary recursos = (pai as VisualElement)?.Resources ?? pai as ResourceDictionary;
                    if (recursos != null && recursos.TryGetValue(chave, out object valor))
                        return valor;
                }
                if (Application.Current != null && Application.Current.Resources.TryGetValue(chave, out object valorApp))
                    return valorApp;
                throw new KeyNotFoundException(chave);
            }
        }
    }
}
