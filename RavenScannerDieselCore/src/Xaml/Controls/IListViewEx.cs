/*
 * Contract that lets a list view control receive its renderer object.
 */
namespace Raven.ScannerDiesel.Core.Xaml.Controls
{
    public interface IListViewEx
    {
        void SetRenderer(IListViewExRenderer renderer);
    }
}
