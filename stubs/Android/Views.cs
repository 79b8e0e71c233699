// Stand-in for Android.Views, Android.Widget, Android.Graphics.Drawables and Android.Content.Res:
// the native views the renderers create and touch; they draw nothing.
namespace Android.Graphics.Drawables
{
    /// <summary>An image from the app's resources, known by its id.</summary>
    public class Drawable
    {
        public Drawable(int id) { Id = id; }
        public int Id { get; }
        public (int Left, int Top, int Right, int Bottom) Bounds { get; private set; }

        public void SetBounds(int left, int top, int right, int bottom) => Bounds = (left, top, right, bottom);
    }
}

namespace Android.Content.Res
{
    public class Resources
    {
        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => new Android.Graphics.Drawables.Drawable(id);
    }
}

namespace Android.Views
{
    public class View
    {
        public View(Android.Content.Context context) { Context = context; }

        public Android.Content.Context Context { get; }
        public Android.Content.Res.Resources Resources => Context?.Resources ?? new Android.Content.Res.Resources();
        public bool NestedScrollingEnabled { get; set; }
    }

    public class ViewGroup : View
    {
        public ViewGroup(Android.Content.Context context) : base(context) { }
    }
}

namespace Android.Widget
{
    public class TextView : Android.Views.View
    {
        public TextView(Android.Content.Context context) : base(context) { }

        /// <summary>Start, top, end and bottom drawables.</summary>
        public Android.Graphics.Drawables.Drawable[] CompoundDrawablesRelative { get; private set; } = new Android.Graphics.Drawables.Drawable[4];

        public void SetCompoundDrawablesRelativeWithIntrinsicBounds(Android.Graphics.Drawables.Drawable start, Android.Graphics.Drawables.Drawable top, Android.Graphics.Drawables.Drawable end, Android.Graphics.Drawables.Drawable bottom)
            => CompoundDrawablesRelative = new[] { start, top, end, bottom };
    }

    public class EditText : TextView
    {
        public EditText(Android.Content.Context context) : base(context) { }
    }

    public class ListView : Android.Views.ViewGroup
    {
        public ListView(Android.Content.Context context) : base(context) { }
    }
}
