/*
 * Declares calls that send left, right, delete and text input.
 */
namespace Raven.ScannerDiesel.Core.Services
{
    public interface IKeyboardService : IService
    {
        void SendLeft();

        void SendRight();

        void SendDel();

        void SendText(string Text);

    }
}
