// Stand-in of Plugin.FilePicker: no file chooser here, so PickFile returns null as when the user cancels.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.FilePicker.Abstractions;

namespace Plugin.FilePicker.Abstractions
{
    public interface IFilePicker
    {
        Task<FileData> PickFile(string[] allowedTypes = null);
    }

    public class FileData
    {
        private readonly Func<Stream> abrir;

        public FileData(string filePath, string fileName, Func<Stream> streamGetter)
        {
            FilePath = filePath;
            FileName = fileName;
            abrir = streamGetter;
        }

        public string FilePath { get; }
        public string FileName { get; }

        public Stream GetStream() => abrir();
    }
}

namespace Plugin.FilePicker
{
    public static class CrossFilePicker
    {
        public static IFilePicker Current { get; } = new SemSeletor();

        private class SemSeletor : IFilePicker
        {
            /// <summary>
            /// allowedTypes is ignored here, since no chooser is opened.
            /// </summary>
            public Task<FileData> PickFile(string[] allowedTypes = null) => Task.FromResult<FileData>(null);
        }
    }
}
