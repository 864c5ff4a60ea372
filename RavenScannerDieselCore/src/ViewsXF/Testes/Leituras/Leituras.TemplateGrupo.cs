/*
 * Builds the group-header template for the grouped list on the readings page. Each header is a
 * 50-high row holding a marker image, the group title bound through a converter, and a colored
 * underline, all placed in an outer grid inside a ViewCell. Converter, style and color come from
 * ObterRecurso, which looks in the page's resources before the application's.
 */
using DevExpress.Xpo.DB.Helpers;
using NLog;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Presenter.Testes.Leituras;
using Raven.ScannerDiesel.Core.Xaml.Controls;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Leituras
{
    /// <summary>
    /// Fixes the generic view base to LeiturasPresenter, so the partial page can inherit it without
    /// type arguments.
    /// </summary>
    public class LeiturasViewBase : XFViewBase<LeiturasPresenter> { }

    public partial class Leituras : LeiturasViewBase, ILeiturasView
    {

        private DataTemplate CriarTemplateGrupo()
        {
            // The factory runs for each header cell created, so every group gets its own set of
            // controls.
            return new DataTemplate(() =>
            {
                var grade = new Grid { HeightRequest = 50 };
                grade.ColumnDefinitions.Add(new ColumnDefinition { Width = 50 });
                grade.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var marcador = new CachedImage
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.End
                };
                marcador.SetValue(CachedImage.SourceProperty, "marcador.png");
                grade.Children.Add(marcador);

                var titulo = new Label();
                Grid.SetColumn(titulo, 1);
                // Binds to the group's "Grupo" value. If the converter resource is missing, the
                // cast gives null and the raw value is shown unconverted.
                titulo.SetBinding(Label.TextProperty, new Binding("Grupo", converter: ObterRecurso("stringsConverter") as IValueConverter));
                titulo.Style = ObterRecurso("TitleLabel") as Style;
                titulo.VerticalOptions = LayoutOptions.Center;
                titulo.HorizontalOptions = LayoutOptions.Start;
                grade.Children.Add(titulo);

                var linha = new BoxView
                {
                    HeightRequest = 2,
                    VerticalOptions = LayoutOptions.End
                };
                // Spanning both columns makes the underline run beneath both the image and the
                // title.
                Grid.SetColumnSpan(linha, 2);
                // The color is applied only when the resource exists and is a Color; otherwise the
                // BoxView keeps its default.
                if (ObterRecurso("corPadrao") is Color cor)
                    linha.Color = cor;
                grade.Children.Add(linha);

                var conteudo = new Grid
                {
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                conteudo.Children.Add(grade);

                return new ViewCell { View = conteudo };
            });
        }

        private object ObterRecurso(string chave)
        {
            // A page-level resource wins over an application resource with the same key, and null
            // is returned when neither has it.
            if (Resources != null && Resources.TryGetValue(chave, out var valor))
                return valor;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(chave, out valor))
                return valor;
            return null;
        }
    }
}
