/*
 * Renderer contract that returns the currently visible list items as a requested reference type.
 */
using System.Collections.Generic;

namespace Raven.ScannerDiesel.Core.Xaml.Controls
{
    public interface IListViewExRenderer
    {
        IEnumerable<T> GetVisibleItems<T>() where T : class;
    }
}
