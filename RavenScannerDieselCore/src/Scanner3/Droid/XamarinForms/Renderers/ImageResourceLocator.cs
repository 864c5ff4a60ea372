namespace Scanner3.Droid.XamarinForms.Renderers
{
    /// <summary>
    /// Images are resources of the "imagens" folder, as ImageResourceExtension reads them.
    /// </summary>
    public static class ImageResourceLocator
    {
        public static string ResolveImageResourceName(string ImageResourceName)
        {
            return @"imagens\" + ImageResourceName;
        }
    }
}
