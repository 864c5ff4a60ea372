/*
 * Routes to the platform effect registered under this dotted resolution name.
 */
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.Xaml.Effects
{
	public class AccessibilityEffect : RoutingEffect
	{
		public AccessibilityEffect() : base("Raven.ScannerDiesel.Effects.AccessibilityEffect")
		{
			
		}
	}
}
