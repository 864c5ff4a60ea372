/*
 * Routes to the platform effect registered under this dotted resolution name.
 */
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.Xaml.Effects
{
	public class PanGestureFixEffect : RoutingEffect
	{
		public PanGestureFixEffect() : base("Raven.ScannerDiesel.Effects.PanGestureFixEffect")
		{
			
		}
	}
}
