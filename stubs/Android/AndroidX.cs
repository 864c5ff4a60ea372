// Stand-in for the AndroidX and Android.Resource members the app calls.
namespace AndroidX.Core.Content
{
    public static class FileProvider
    {
        /// <summary>
        /// The URI holds only the file name, unlike AndroidX.
        /// </summary>
        public static Android.Net.Uri GetUriForFile(Android.Content.Context context, string authority, Java.IO.File file)
            => Android.Net.Uri.Parse($"content://{authority}/{System.IO.Path.GetFileName(file.Path)}");
    }
}

namespace Android
{
    public static class Resource
    {
        public static class Color
        {
            public const int Transparent = 17170445;
        }
    }
}
