/*
 * Holds a single image Stream as given; this class never reads, copies or disposes it.
 */
using System.IO;

namespace Raven.ScannerDiesel.Core.Model
{
    public class PaginaDiagrama
    {
        public Stream Imagem { get; set; }

        public PaginaDiagrama(Stream Imagem)
        {
            this.Imagem = Imagem;
        }
    }
}
