namespace Raven.ScannerDiesel.Core
{
    /// <summary>
    /// View exibida dentro de um <see cref="ISubViewHost"/>.
    /// </summary>
    public interface ISubView
    {
    }

    public interface IXFSubView : ISubView, IXFView
    {
    }

    /// <summary>
    /// View exibida em modo de diálogo, sobre a view atual.
    /// </summary>
    public interface IDialogView
    {
    }

    public interface IXFDialogView : IDialogView, IXFView
    {
    }
}
