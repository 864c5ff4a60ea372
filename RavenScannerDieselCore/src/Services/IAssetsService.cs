/*
 * Declares a platform service for assets and working files. It exposes fixed folder paths, reads
 * an asset as a stream, extracts it or measures its size, creates and clears temporary files,
 * resizes an image and lets the user pick a file. It also creates PDF files and oscilloscope
 * reference files.
 */
using Raven.ScannerDiesel.Core.Model.Osciloscopio;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Raven.ScannerDiesel.Core.Services
{
    public interface IAssetsService : IService
    {
        string TempDownloadPath { get; }

        string BaseAssetsPath { get; }

        string RelatoriosPath { get; }

        string OsciloscopioReferenciasPath { get; }

        string OsciloscopioPerfilOnlinePath { get; }

        Stream GetAssetStream(string AssetName);

        void Extract(string AssetName);

        Stream ExtractAndOpen(string AssetName);

        long GetAssetSize(string AssetName);

        void ClearTempFiles();

        void ClearTempDownloadFiles();

        /// <summary>
        /// Two overloads: this one takes no name, and the next one takes a file name for the
        /// temporary stream.
        /// </summary>
        Stream CreateTempStream();

        Stream CreateTempStream(string FileName);

        void RedimencionarImagem(string caminhoOrigem, string caminhoDestino, int maxWidth, int maxHeight);

        Task<string> SelecionarArquivo(string Titulo, string Filtro);

        Stream CreatePdfFile(string FileName);

        /// <summary>
        /// Takes the values as a LinkedList&lt;Valor&gt;, so a caller holding a List must copy the
        /// values into a LinkedList first.
        /// </summary>
        void CreateOsciloscopioReferenciasFile(string FileName, string modelo, string descricao, LinkedList<Valor> listValores);
    }
}
