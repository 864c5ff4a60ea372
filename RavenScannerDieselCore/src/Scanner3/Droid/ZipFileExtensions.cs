using System;
using System.IO;
using Ionic.Zip;

namespace Raven.ScannerDiesel.Core.Extensions
{
    public static class ZipFileExtensions
    {
        /// <summary>
        /// The expansion files are protected containers that are not read here: this always throws.
        /// </summary>
        public static void ExtractToStream(this ZipFile Zip, string Filename, Stream Destino)
        {
            throw new NotSupportedException("Os arquivos de expansão não são lidos aqui.");
        }
    }
}
