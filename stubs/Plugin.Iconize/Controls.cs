// Stand-in for Plugin.Iconize controls: IconButton, IconLabel and IconImage, whose Text/Icon is an icon key such as "fas-edit".
using Xamarin.Forms;

namespace Plugin.Iconize
{
    /// <summary>A Button whose Text is an icon key.</summary>
    public class IconButton : Button { }

    /// <summary>A Label whose Text is an icon key.</summary>
    public class IconLabel : Label { }

    /// <summary>An image drawn from an icon key (Icon) in a colour (IconColor).</summary>
    public class IconImage : Image
    {
        public static readonly BindableProperty IconProperty =
            BindableProperty.Create(nameof(Icon), typeof(string), typeof(IconImage), null);

        public static readonly BindableProperty IconColorProperty =
            BindableProperty.Create(nameof(IconColor), typeof(Color), typeof(IconImage), Color.Default);

        public string Icon
        {
            get => (string)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        public Color IconColor
        {
            get => (Color)GetValue(IconColorProperty);
            set => SetValue(IconColorProperty, value);
        }
    }
}
