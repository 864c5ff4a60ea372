using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core
{
    /// <summary>
    /// Declara que a view utiliza o BindingContext para diversos fins/comportamentos.
    /// </summary>
    public interface IXFView : IView
    {
        /// <summary>
        /// Matches the BindingContext property of Xamarin.Forms elements, so pages implement it
        /// with no extra code.
        /// </summary>
        object BindingContext { get; set; }
    }
}
