/*
 * Hands out language resource names, resource streams and sizes, and extracts resources to files.
 * It does so by forwarding each call to a loader created once, in the constructor, and kept for
 * the service's lifetime.
 */
using System.Collections.Generic;
using System.IO;

using Raven.ScannerDiesel.Core.Services.Resources;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.Services
{
    [ServiceMapping(typeof(ResourcesService))]
    public class ResourcesService : IService
    {
        IResourceLoader resourceLoader;

        public ResourcesService()
        {
            // The Android loader is fixed here, so the service has no path that selects another
            // platform.
            resourceLoader = new AndroidResourceLoader();
        }

        public string ResourceDataPath { get => resourceLoader.ResourceDataPath; }

        /// <summary>
        /// Close is forwarded to the loader, which is not replaced afterwards.
        /// </summary>
        public void Close()
        {
            resourceLoader.Close();
        }

        public List<string> GetLangResourceNames()
        {
            return resourceLoader.GetLangResourceNames();
        }

        public Stream GetResourceStream(string ResourceName)
        {
            return resourceLoader.GetResourceStream(ResourceName);
        }

        public long GetResourceSize(string ResourceName)
        {
            return resourceLoader.GetResourceSize(ResourceName);
        }

        public bool ExtractResource(string ResourceName, string DestFilename)
        {
            return resourceLoader.ExtractResource(ResourceName, DestFilename);
        }
    }
}
