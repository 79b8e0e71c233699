// Stand-in for Plugin.Iconize.Fonts (FontAwesome modules): the three FontAwesome styles App.xaml.cs registers.
namespace Plugin.Iconize.Fonts
{
    public sealed class FontAwesomeRegularModule : IIconModule
    {
        public string Prefix => "far";
        public string FontFamily => "FontAwesome Regular";
    }

    public sealed class FontAwesomeSolidModule : IIconModule
    {
        public string Prefix => "fas";
        public string FontFamily => "FontAwesome Solid";
    }

    public sealed class FontAwesomeBrandsModule : IIconModule
    {
        public string Prefix => "fab";
        public string FontFamily => "FontAwesome Brands";
    }
}
