using System;
using Raven.ScannerDiesel.Core.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.Xaml
{
    /// <summary>
    /// Imagem lida dos recursos do aplicativo (pasta "imagens"): {ex:ImageResource nome.png}.
    /// </summary>
    [ContentProperty(nameof(Source))]
    public class ImageResourceExtension : IMarkupExtension<ImageSource>
    {
        public string Source { get; set; }

        public ImageSource ProvideValue(IServiceProvider serviceProvider)
        {
            return LoadImage(Source);
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }

        /// <summary>
        /// O arquivo só é aberto quando a imagem é desenhada.
        /// </summary>
        public static ImageSource LoadImage(string Nome)
        {
            if (string.IsNullOrEmpty(Nome))
                return null;
            return ImageSource.FromStream(() => Aplicativo.Instance.GetService<ResourcesService>().GetResourceStream(@"imagens\" + Nome));
        }
    }
}
