using System.Collections.Generic;
using Raven.ScannerDiesel.Core.Services;
using SkiaSharp;

namespace Raven.ScannerDiesel.Core
{
    /// <summary>
    /// Imagens dos recursos (pasta "imagens") decodificadas uma vez e guardadas por nome; null se
    /// a imagem não existe.
    /// </summary>
    public static class SKBitmapCache
    {
        private static readonly Dictionary<string, SKBitmap> imagens = new Dictionary<string, SKBitmap>();

        public static SKBitmap GetBitmap(string Nome)
        {
            lock (imagens)
            {
                if (!imagens.TryGetValue(Nome, out var imagem))
                {
                    using (var stream = Aplicativo.Instance.GetService<ResourcesService>().GetResourceStream(@"imagens\" + Nome))
                        imagem = stream == null ? null : SKBitmap.Decode(stream);
                    imagens[Nome] = imagem;
                }
                return imagem;
            }
        }
    }
}
