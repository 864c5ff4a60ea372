/*
 * Internal contract for checking whether a text box has focus and for giving it focus.
 */
namespace Raven.ScannerDiesel.Core.Xaml.Controls
{
    internal interface ITextBox
    {
        bool IsTextBoxFocused { get; }

        void FocusTextBox();
    }
}
