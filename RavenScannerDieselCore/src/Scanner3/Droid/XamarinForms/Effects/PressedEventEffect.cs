/*
 * Android side of a pressed/released effect. When attached, it finds the element's own effect that
 * implements IPressedEventInvoker and hooks the Touch event of the native control, or of its
 * container when there is no control. It turns Down into InvokePressed and Up or Cancel into
 * InvokeReleased. OnDetached removes the handler and clears both fields.
 */
using Android.Content;
using Android.Runtime;
using Android.Views;

using Raven.ScannerDiesel.Core.Xaml.Effects;

using System.Linq;

using Xamarin.Forms.Platform.Android;
using RoutingEffects = Raven.ScannerDiesel.Core.Xaml.Effects;

[assembly: Xamarin.Forms.ResolutionGroupName( EffectIDs.ResolutionGroupName )]
[assembly: Xamarin.Forms.ExportEffect( typeof( Scanner3.Droid.XamarinForms.Effects.PressedEventEffect ), EffectIDs.PressedEventEffect )]

namespace Scanner3.Droid.XamarinForms.Effects {

	[Preserve( AllMembers = true )]
    public class PressedEventEffect : PlatformEffect {
		View nativeElement;
		IPressedEventInvoker invoker;

		protected override void OnAttached() {
			// Without an invoker among the element's effects, the effect does nothing and no
			// handler is attached.
			invoker = Element.Effects.OfType<IPressedEventInvoker>().FirstOrDefault();
			if( invoker == null ) {
				return;
			}
			if( Control != null || Container != null ) {
				nativeElement = Control ?? Container;
				nativeElement.Touch += NativeElement_Touch;
			}
		}

		void NativeElement_Touch( object sender, View.TouchEventArgs e ) {
			// Starts as unhandled so the native view keeps processing the touch unless the invoker
			// sets Handled.
			e.Handled = false;
			if( e.Event.ActionMasked == MotionEventActions.Down ) {
				var args = new PressedEventArgs( ( int )e.Event.GetX(), ( int )e.Event.GetY() );
				invoker.InvokePressed( args );
				if( args.Handled ) {
					e.Handled = true;
				}
				return;
			}
			// Move and other actions fall through and raise nothing.
			if( e.Event.ActionMasked == MotionEventActions.Up || e.Event.ActionMasked == MotionEventActions.Cancel ) {
				var args = new RoutingEffects.ReleasedEventArgs( ( int )e.Event.GetX(), ( int )e.Event.GetY(), e.Event.ActionMasked == MotionEventActions.Cancel );
				invoker.InvokeReleased( args );
				if( args.Handled ) {
					e.Handled = true;
				}
			}
		}

		protected override void OnDetached() {
			if( nativeElement != null ) {
				nativeElement.Touch -= NativeElement_Touch;
			}
			nativeElement = null;
			invoker = null;
		}


	}
}
