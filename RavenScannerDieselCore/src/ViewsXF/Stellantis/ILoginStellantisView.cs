/*
 * Login dialog contract that raises Login with a string argument and can open a given URL.
 */
using System;

namespace Raven.ScannerDiesel.Core.ViewsXF.Stellantis
{
    public interface ILoginStellantisView : IXFDialogView
    {
        event EventHandler<string> Login;
        void OpenUrl(string Url);
    }
}
