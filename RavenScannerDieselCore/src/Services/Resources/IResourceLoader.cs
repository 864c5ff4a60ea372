/*
 * Declares access to packaged resources by name: stream, size, extraction to a file with a success
 * result, language resource names, and Close.
 */
using System.Collections.Generic;
using System.IO;

namespace Raven.ScannerDiesel.Core.Services.Resources
{
    public interface IResourceLoader
    {
        string ResourceDataPath { get; }

        Stream GetResourceStream(string ResourceName);

        long GetResourceSize(string ResourceName);

        List<string> GetLangResourceNames();

        bool ExtractResource(string ResourceName, string DestFilename);

        void Close();
    }
}
