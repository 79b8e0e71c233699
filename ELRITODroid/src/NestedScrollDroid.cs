/*
 * Replaces the Android renderer for every Xamarin.Forms ListView so that the native list takes
 * part in nested scrolling inside a scrolling parent.
 */
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ListView), typeof(ELRITO.Droid.NestedScrollDroid))]
namespace ELRITO.Droid
{
    public class NestedScrollDroid : ListViewRenderer
    {
        public NestedScrollDroid(Android.Content.Context context) : base(context)
        { }

        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            base.OnElementChanged(e);
            // NewElement is null when the renderer is detached, so Control is changed only when an
            // element is attached.
            if (e.NewElement != null)
            {
                Control.NestedScrollingEnabled = true;
            }
        }
    }
}
