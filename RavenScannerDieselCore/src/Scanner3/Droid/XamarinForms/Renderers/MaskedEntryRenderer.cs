/*
 * Android renderer for MaskedEntry that hands the native control to a MaskController. It keeps the
 * controller's Mask in step with the element's Mask property, both when the element is attached
 * and whenever that property changes.
 */
using System.ComponentModel;

using Raven.ScannerDiesel.Core.Xaml.Controls;

using Scanner3.Droid.XamarinForms.Renderers.Mask;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(MaskedEntry), typeof(Scanner3.Droid.XamarinForms.Renderers.MaskedEntryRenderer))]

namespace Scanner3.Droid.XamarinForms.Renderers
{
    public class MaskedEntryRenderer : EntryRendererFix {
		readonly MaskController maskController = new MaskController();

		public MaskedEntryRenderer( Android.Content.Context context ) : base( context ) {
		}

		protected override void OnElementChanged( ElementChangedEventArgs<Entry> e ) {
			base.OnElementChanged( e );
			if( Control != null ) {
				// Initialization runs before UpdateMask, so the mask is set on an already
				// initialized controller.
				maskController.Initialize( Control );
			}
			UpdateMask();
		}

		protected override void OnElementPropertyChanged( object sender, PropertyChangedEventArgs e ) {
			if( e.PropertyName == MaskedEntry.MaskProperty.PropertyName ) {
				UpdateMask();
			}
			base.OnElementPropertyChanged( sender, e );
		}

		private void UpdateMask() {
			maskController.Mask = ( ( MaskedEntry )Element ).Mask;
		}

		internal void SetSelectionOnFocus() {
			maskController.SetSelectionOnFocus();
		}

    }

}
