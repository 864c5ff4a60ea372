/*
 * Contract for raising pressed and released events, each with its own argument object.
 */
namespace Raven.ScannerDiesel.Core.Xaml.Effects
{
	public interface IPressedEventInvoker
	{
		void InvokePressed(PressedEventArgs args);
		void InvokeReleased(ReleasedEventArgs args);
	}
}
