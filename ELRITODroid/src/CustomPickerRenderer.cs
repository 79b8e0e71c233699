/*
 * Replaces the Android renderer for every Xamarin.Forms Picker so that the native control shows an
 * arrow-down drawable at its end. The arrow is applied again after the element is attached and
 * after every property change.
 */
using Android.Graphics.Drawables;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Xamarin.Forms.Picker), typeof(ELRITO.Droid.CustomPickerRenderer))]
namespace ELRITO.Droid
{
    public class CustomPickerRenderer : PickerRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);

            SetControlStyle();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            SetControlStyle();
        }

        private void SetControlStyle()
        {
            // Control stays null until the base renderer has created the native view, so nothing
            // is styled before then.
            if (Control != null)
            {
                var imgArrowDown = Resources.GetDrawable(Resource.Drawable.icoArrowDown);
                imgArrowDown.SetBounds(5, 5, 5, 5);
                // The relative variant puts the arrow at the end side: the right in left-to-right
                // layouts and the left in right-to-left ones.
                Control.SetCompoundDrawablesRelativeWithIntrinsicBounds(null, null, imgArrowDown, null);
            }
        }
    }
}
