/*
 * Routes to the platform effect registered under this dotted resolution name, unchanged.
 */
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.Xaml.Effects
{
	public class ScrollViewCornerFixEffect : RoutingEffect
	{
		public ScrollViewCornerFixEffect() : base("Raven.ScannerDiesel.Effects.ScrollViewCornerFixEffect")
		{
			
		}
	}
}
