/*
 * Turns a page's own content into a modal layer drawn over a dimmed backdrop. On the first
 * OnAppearing it moves the existing Content into a scrolling, margined stack, places that stack
 * over a tappable translucent black layer, and makes the combined layout the new Content. The
 * stack is aligned by the HorizontalPosition and VerticalPosition bindable properties. A tap on
 * the backdrop goes through SendBackgroundClick, which asks the overridable OnBackgroundClicked
 * whether to close the page through the shared layer navigation.
 */
using System.Threading.Tasks;
using PrivaLix.debug;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Page = Xamarin.Forms.Page;
using ScrollView = Xamarin.Forms.ScrollView;

namespace PrivaLix.helper;

public class LayerPage : Xamarin.Forms.ContentPage
{
    /// <summary>
    /// Set once the content has been rewrapped, because Content is replaced by the wrapper and
    /// wrapping it again on a later appearance would nest the layout inside itself.
    /// </summary>
    private bool Layer_Added_Content=false;
    public LayerPage()
    {
        CoreLog.debug("LayerPage start");
    }

    protected override void OnAppearing()
    {
        CoreLog.debug("LayerPage OnAppearing");
        base.OnAppearing();
        if (!Layer_Added_Content)
        {
            Layer_Added_Content = true;

            BackgroundColor = Color.Transparent;
            // On iOS, OverFullScreen keeps the page underneath visible, so the transparent
            // background and dimmed layer show through.
            On<iOS>().SetModalPresentationStyle(UIModalPresentationStyle.OverFullScreen);
            
            // Backgrondlayer
            var absoluteLayout=new AbsoluteLayout();
            var background_layout = new RelativeLayout
            {
                BackgroundColor=Color.Black,
                Opacity = 0.4,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            var background_gesture = new TapGestureRecognizer();
            background_gesture.Tapped += (sender, e) =>
            {
                // The returned task is discarded, so the tap handler does not wait for the close
                // to finish.
                _ = SendBackgroundClick();
            };
            background_layout.GestureRecognizers.Add(background_gesture);
            // The proportional rectangle (0,0,1,1) with all flags set stretches the backdrop over
            // the whole page.
            absoluteLayout.Children.Add(background_layout,
                new Rectangle(0,0,1,1),
                AbsoluteLayoutFlags.All);
            
            // Content
            var content_stack=new StackLayout
            {
                Margin = new Thickness(20),
                HorizontalOptions = HorizontalPosition,
                VerticalOptions = VerticalPosition,
            };

            ScrollView _content_scrollView = new ScrollView()
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Always,
            };
            _content_scrollView.Content = Content;
            CoreLog.debug("LayerPage content before");
            content_stack.Children.Add(_content_scrollView);
            // Added after the backdrop, so the content is drawn above it.
            absoluteLayout.Children.Add(content_stack,
                new Rectangle(0,0,1,1),
                AbsoluteLayoutFlags.All);
            Content= absoluteLayout;
        }
        CoreLog.debug("LayerPage content now");
    }

    public static readonly BindableProperty HorizontalPositionProperty = BindableProperty.Create(nameof(HorizontalPosition),
        typeof(LayoutOptions), 
        typeof(LayerPage), 
        LayoutOptions.FillAndExpand,
        BindingMode.TwoWay);
    public LayoutOptions HorizontalPosition
    {
        set => SetValue(HorizontalPositionProperty, value);
        get => (LayoutOptions)GetValue(HorizontalPositionProperty);
    }
    public static readonly BindableProperty VerticalPositionProperty = BindableProperty.Create(nameof(VerticalPosition),
        typeof(LayoutOptions), 
        typeof(LayerPage), 
        LayoutOptions.FillAndExpand,
        BindingMode.TwoWay);
    public LayoutOptions VerticalPosition
    {
        set => SetValue(VerticalPositionProperty, value);
        get => (LayoutOptions)GetValue(VerticalPositionProperty);
    }
    public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty = BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked),
        typeof(bool), 
        typeof(LayerPage), 
        true,
        BindingMode.TwoWay);
    public bool CloseWhenBackgroundIsClicked
    {
        set => SetValue(CloseWhenBackgroundIsClickedProperty, value);
        get => (bool)GetValue(CloseWhenBackgroundIsClickedProperty);
    }

    /// <summary>
    /// Subclasses can override this to veto or handle a backdrop tap. Returning true closes the
    /// layer.
    /// </summary>
    protected virtual bool OnBackgroundClicked()
    {
        return CloseWhenBackgroundIsClicked;
    }
    internal async Task SendBackgroundClick()
    {
        if (OnBackgroundClicked())
        {
            await CoreViewmodel.CoreLayerNavigation_Instance.Close(this);
        }
    }

}
